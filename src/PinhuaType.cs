/// <summary>
/// 拼花相框形状
/// </summary>
public enum PinhuaType
{
    oneBodaxian,    //一条波打线（ph01）
    twoBodaxian,    //两条波打线（ph02）
    monomer         //单体
}

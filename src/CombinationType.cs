/// <summary>
/// 组合类型
/// </summary>
public enum CombinationType
{
    huapian,    //花片
    zjbdx       //转角波打线
}

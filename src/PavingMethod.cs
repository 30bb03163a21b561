/// <summary>
/// 铺贴方式
/// </summary>
public enum PavingMethod
{
    Convention,     //常规
    Irregular       //异形
}

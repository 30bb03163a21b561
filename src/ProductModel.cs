/// <summary>
/// 产品模式. NONE, the default, is normal paving.
/// </summary>
public enum ProductModel
{
    NONE,       //铺贴
    Creat,      //摆放单个产品
    Cutting,    //切割
    Measure     //测量
}

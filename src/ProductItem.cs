/// <summary>
/// One catalogue product as the favourites grid shows it.
/// </summary>
public class ProductItem
{
    public string Number;    //产品编号
    public string Src;       //缩略图
    public string Big;       //大图
    public ProductItem(string cid, string title, string src, string bigthumb)
    {
        Number = title;
        Src = src;
        Big = bigthumb;
    }
}

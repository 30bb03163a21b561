/// <summary>
/// One favourite of the user.
/// </summary>
public class ProductConllectionItem
{
    public string Id;     //收藏ID
    public string PId;    //产品ID
    public ProductConllectionItem(string id, string proid)
    {
        Id = id;
        PId = proid;
    }
}

using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// 设计场景的产品栏：品牌的系列和产品，加上用户自己的自定义花片（ZDYHP）、转角波打线（ZJBDX）和上传的自定义产品。
/// 选中的产品交给 TextureController.SetSelectTexture。
/// </summary>
public class LoadProduct : MonoBehaviour
{
    public static LoadProduct LoadProductObject;
    /// <summary>
    /// 从产品页进入场景时要打开的产品ID，Start 时打开后清空
    /// </summary>
    public static string ProductId;
    /// <summary>
    /// 当前系列：品牌系列的 tid，"ZDYHP"，"ZJBDX"，或自定义产品的 GlobeClass.UserProductPid
    /// </summary>
    [System.NonSerialized]
    public string XilieName = string.Empty;
    /// <summary>
    /// 当前产品的类型：public（普通砖），yaoxian（腰线），beijingqiang（背景墙）
    /// </summary>
    [System.NonSerialized]
    public string ProductType = "public";

    /// <summary>
    /// 系列列表（ToggleGroup）
    /// </summary>
    public RectTransform XilieList;
    /// <summary>
    /// 产品列表
    /// </summary>
    public RectTransform ProductList;

    /// <summary>
    /// 品牌系列 tid =》产品类型
    /// </summary>
    private Hashtable XilieType = new Hashtable();

    void Awake()
    {
        LoadProductObject = this;
    }

    void Start()
    {
        GlobeClass.SetProductMenuAndContent();
        CreatXilie(Product.XiLie1Pid, "public");
        AddXilie("ZDYHP", "自定义花片");
        AddXilie("ZJBDX", "转角波打线");
        AddXilie(GlobeClass.UserProductPid, "自定义产品");

        // 打开产品页交过来的产品，并显示它所在的系列；没有时显示第一个系列
        XmlNode node = GetProductNode(ProductId);
        Transform Tog = null;
        if (node != null)
        {
            Tog = XilieList.FindChild(node.Attributes["parentid"].Value);
            StartCoroutine(SelectProduct(node.Attributes["parentid"].Value, node.Attributes["cid"].Value));
        }
        if (Tog == null)
        {
            Tog = XilieList.GetChild(0);
        }
        Tog.GetComponent<Toggle>().isOn = true;
        ProductId = string.Empty;
    }

    #region 系列
    /// <summary>
    /// 只列出没有子系列的系列；类型由第一级系列的名称决定
    /// </summary>
    void CreatXilie(string pid, string type)
    {
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == pid)
            {
                string tid = node.Attributes["tid"].Value;
                string title = node.Attributes["title"].Value;
                if (pid == Product.XiLie1Pid)
                {
                    type = "public";
                    if (title.Contains("腰线"))
                    {
                        type = "yaoxian";
                    }
                    else if (title.Contains("背景墙"))
                    {
                        type = "beijingqiang";
                    }
                }
                if (IsHaveChild(tid))
                {
                    CreatXilie(tid, type);
                }
                else
                {
                    XilieType[tid] = type;
                    AddXilie(tid, title);
                }
            }
        }
    }

    bool IsHaveChild(string id)
    {
        foreach (XmlNode n in GlobeClass.ProductMenuNodes)
        {
            if (n.Attributes["parentid"].Value == id)
            {
                return true;
            }
        }
        return false;
    }

    void AddXilie(string name, string title)
    {
        GameObject Tog = Instantiate(Resources.Load("Profers/XiLieToggle1")) as GameObject;
        Tog.name = name;
        Tog.transform.Find("Text").GetComponent<Text>().text = title;
        Tog.transform.SetParent(XilieList, false);
        Tog.GetComponent<Toggle>().group = XilieList.GetComponent<ToggleGroup>();
        Tog.GetComponent<ToggleValueChange>().ValueChange += Xilie_Click;
    }

    void Xilie_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            XilieName = Tog.name;
            CreatProduct();
        }
    }
    #endregion

    #region 产品列表
    public void RefreshZDYHP()
    {
        CreatProduct();
    }

    public void RefreshZJBDX()
    {
        CreatProduct();
    }

    /// <summary>
    /// 上传产品后调用（调用前已 GlobeClass.ResetProductContent），正在显示自定义产品时重建列表
    /// </summary>
    public void RefreshUserProduct()
    {
        if (XilieName == GlobeClass.UserProductPid)
        {
            CreatProduct();
        }
    }

    /// <summary>
    /// 按当前系列重建产品列表，按钮名为产品 cid（ZDYHP、ZJBDX 为文件名）
    /// </summary>
    void CreatProduct()
    {
        ClearList(ProductList);
        switch (XilieName)
        {
            case "ZDYHP":
                foreach (FileInfo file in new DirectoryInfo(GlobeClass.GetZDYHP_Path()).GetFiles("*.jpg"))
                {
                    AddProduct(file.Name, Path.GetFileNameWithoutExtension(file.Name), file.FullName);
                }
                break;
            case "ZJBDX":
                foreach (FileInfo file in new DirectoryInfo(GlobeClass.GetZJBDX_Path()).GetFiles("*.png"))
                {
                    AddProduct(file.Name, Path.GetFileNameWithoutExtension(file.Name), file.FullName);
                }
                break;
            default:
                foreach (XmlNode node in GlobeClass.ProductNodes)
                {
                    if (node.Attributes["parentid"].Value == XilieName)
                    {
                        AddProduct(node.Attributes["cid"].Value, node.Attributes["title"].Value, GetFolder(node) + "/" + node.Attributes["src"].Value);
                    }
                }
                break;
        }
    }

    void AddProduct(string name, string title, string imagePath)
    {
        GameObject go = Instantiate(Resources.Load("Profers/LoadProductBase")) as GameObject;
        go.name = name;
        go.transform.SetParent(ProductList, false);
        go.transform.FindChild("ProductName").GetComponent<Text>().text = title;
        go.GetComponent<ButtonClick>().ButtonOnClick += Product_Click;
        go.GetComponent<ImageItem>().ImagePath = "file://" + GlobeClass.EscapeURL(imagePath);
        go.GetComponent<ImageItem>().IsLoadImage = true;
    }

    void Product_Click(Button Btn)
    {
        // 品牌的产品计入点击量
        if (XilieType.ContainsKey(XilieName))
        {
            SendMessageToServer.SendProductMessage(Btn.name);
        }
        StartCoroutine(SelectProduct(XilieName, Btn.name));
    }

    /// <summary>
    /// 用户上传的产品在用户文件夹，其余在品牌的 uploadfile
    /// </summary>
    string GetFolder(XmlNode node)
    {
        if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
        {
            return GlobeClass.GetUserProduct_Path();
        }
        return GlobeClass.GetProduct_Path();
    }

    XmlNode GetProductNode(string cid)
    {
        if (!string.IsNullOrEmpty(cid))
        {
            foreach (XmlNode node in GlobeClass.ProductNodes)
            {
                if (node.Attributes["cid"].Value == cid)
                {
                    return node;
                }
            }
        }
        return null;
    }

    void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    #endregion

    #region 选择产品
    /// <summary>
    /// 加载产品大图作为当前铺贴纹理。尺寸（毫米）取 size 属性（品牌产品如 600*600，上传的产品如 600X600mm），取不到时用图片像素；
    /// 自定义花片按 CombinationClass 保存时的做法取两倍像素。
    /// </summary>
    IEnumerator SelectProduct(string xilie, string name)
    {
        string path;
        string textureName;
        string type = "public";
        int w = 0;
        int h = 0;
        switch (xilie)
        {
            case "ZDYHP":
                path = GlobeClass.GetZDYHP_Path() + "/" + name;
                textureName = "组合铺贴@" + Path.GetFileNameWithoutExtension(name);
                break;
            case "ZJBDX":
                path = GlobeClass.GetZJBDX_Path() + "/" + name;
                textureName = Path.GetFileNameWithoutExtension(name);
                break;
            default:
                XmlNode node = GetProductNode(name);
                if (node == null)
                {
                    yield break;
                }
                path = GetFolder(node) + "/" + node.Attributes["puthumb"].Value;
                textureName = name;
                if (XilieType.ContainsKey(xilie))
                {
                    type = (string)XilieType[xilie];
                }
                if (node.Attributes["size"] != null)
                {
                    string[] size = node.Attributes["size"].Value.ToUpper().Replace("MM", string.Empty).Split('X', '*');
                    if (size.Length == 2)
                    {
                        int.TryParse(size[0].Trim(), out w);
                        int.TryParse(size[1].Trim(), out h);
                    }
                }
                break;
        }

        UguiWaitingBox.Show("加载中...");
        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(path)))
        {
            yield return LoadTexture;
            UguiWaitingBox.Close();
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                Texture2D tex = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                if (w <= 0 || h <= 0)
                {
                    w = tex.width;
                    h = tex.height;
                    if (xilie == "ZDYHP")
                    {
                        w = w * 2;
                        h = h * 2;
                    }
                }
                ProductType = type;
                TextureController.UserTexture.SelectTextureName = textureName;
                TextureController.UserTexture.SetSelectTexture(tex, w, h);
                // 裁切、组合、拼花窗口打开时，产品同时送到这些窗口
                if (CutController.UserCut.IsCut)
                {
                    CutController.UserCut.GetProduct(tex);
                }
                if (CombinationClass.CmbObject.IsChangeTexture)
                {
                    CombinationClass.CmbObject.ChangeTexture();
                }
                if (PinhuaController.UserController.IsChangeTexture)
                {
                    PinhuaController.UserController.ChangeTexture();
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "产品加载失败");
            }
        }
    }
    #endregion
}

/*
 * Drives a product catalogue screen built from the XML menu and product nodes in GlobeClass. Start
 * hooks product-list clicks, hides the detail panel, calls GlobeClass.SetProductMenuAndContent and
 * then builds the first row of series toggles, whose parent id is XiLie1Pid. Picking a series
 * either opens the next menu level, when that series has children, or fills PList with its
 * products; XiLiePid records which level is on screen so BackProXilie can climb one step. Clicking
 * a product opens the detail panel with its name, size, a QR code and one toggle per picture, and
 * ChangeImage loads the chosen picture from disk. A separate path fetches the user's collection
 * from the network API and passes it to ProductConllection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DG.Tweening;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using UnityEngine;
using UnityEngine.UI;

public class Product : MonoBehaviour
{
    /// <summary>
    /// XiLie1 and XiLie1List hold the first-level series strip and its toggles; XiLie2 and
    /// XiLie2List are the deeper level, which CreatXiLie2 shows in place of the first.
    /// </summary>
    public GameObject XiLie1;
    public RectTransform XiLie1List;
    public GameObject XiLie1More;
    /// <summary>
    /// ProductPanelObjcet and ProductContent are switched in opposite directions by Product_Click
    /// and Back, so the list view and the detail view swap places.
    /// </summary>
    public GameObject ProductPanelObjcet;
    public ProductList PList;
    public GameObject Xilie1Back;
    public GameObject XiLie2;
    public GameObject XiLie2More;
    public RectTransform XiLie2List;

    public GameObject ProductContent;

    /// <summary>
    /// Series title shown on the detail page; it is set when a series without children is opened,
    /// with the arrow markers removed.
    /// </summary>
    string XilieName = string.Empty;
    /// <summary>
    /// Id of the menu level currently on screen: it starts as XiLie1Pid, becomes a toggle's id when
    /// a series with children is opened, and BackProXilie replaces it with its parent's id.
    /// </summary>
    string XiLiePid = string.Empty;
    /// <summary>
    /// Product node of the open detail page; ChangeImage reads its attributes and Back clears it,
    /// so a product must be opened before ChangeImage runs.
    /// </summary>
    XmlNode ContentNode;
    /// <summary>
    /// Parent id shared by all top-level menu entries; GetXiliePid also falls back to it when an id
    /// is not found.
    /// </summary>
    public static string XiLie1Pid = "6";
    //当前打开的产品ID
    public static string ProductId;
    static Dictionary<string, int> kn;

    // Use this for initialization
    void Start()
    {
        Resources.UnloadUnusedAssets();
        // PList passes the pressed Button; Product_Click uses that button's name as the product's
        // cid.
        PList.Item_Click += new ProductList.ItemClickEventHandler(Product_Click);
        ProductContent.SetActive(false);
        XiLie1More.SetActive(false);
        // Must run before CreatXiLie1, because GetXiLie1 walks GlobeClass.ProductMenuNodes.
        GlobeClass.SetProductMenuAndContent();
        CreatXiLie1();
    }

    /// <summary>
    /// Recursively follows the first child of each node down to a node with no children and returns
    /// that id, or the given id when it has no children. Example: if "6" has first child "10", and
    /// "10" has first child "15" with no children, the result is "15".
    /// </summary>
    public string GetChildMenu(string id)
    {
        string ChildId = string.Empty;
        foreach (XmlNode n in GlobeClass.ProductMenuNodes)
        {
            if (n.Attributes["parentid"].Value == id)
            {
                ChildId = GetChildMenu(n.Attributes["tid"].Value);
                break;
            }
        }
        if (ChildId == string.Empty)
        {
            ChildId = id;
        }
        return ChildId;
    }

    public void Help_Click()
    {
        HelpController.HelpShow("ProductHelp");
    }
    #region 系列打开按钮的位置和产品列表数据
    void CreatXiLie1()
    {
        // Resets the current level to the root before the first strip is built.
        XiLiePid = XiLie1Pid;
        StartCoroutine(GetXiLie1());
    }

    /// <summary>
    /// Creates one toggle per menu node whose parentid is the root. Each toggle is named with its
    /// tid, so the click handlers can use Tog.name as the menu id. Its title gets a "◀" marker,
    /// which XiLie1_Click swaps for "▶" while the toggle is selected.
    /// </summary>
    IEnumerator GetXiLie1()
    {
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == XiLie1Pid)
            {
                GameObject Tog = Instantiate(Resources.Load("Profers/XiLieToggle1")) as GameObject;
                Tog.name = node.Attributes["tid"].Value;
                Tog.transform.Find("Text").GetComponent<Text>().text = node.Attributes["title"].Value + " ◀";
                Tog.transform.SetParent(XiLie1List.transform, false);
                Tog.transform.localScale = new Vector3(1f, 1f, 1f);
                // A shared ToggleGroup means turning one series on switches the previously
                // selected one off, and XiLie1_Click's else branch then restores that one's arrow
                // and clickability.
                Tog.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
                Tog.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie1_Click);
            }
        }
        // Waits one frame, so the new toggles have had a frame to initialise before the first
        // one's state is set.
        yield return 0;
        // Forces the first toggle off, so the strip starts with it unselected whatever the
        // prefab's default is.
        XiLie1List.transform.GetChild(0).GetComponent<Toggle>().isOn = false;
    }

    /// <summary>
    /// On selection, a series with no children is locked, marked "▶" and gets its products listed;
    /// a series with children opens the deeper level instead and is switched back off. On
    /// deselection, the lock and the "◀" marker are restored.
    /// </summary>
    void XiLie1_Click(Toggle Tog)
    {
        if (Tog.isOn == true)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                // Locking the selected toggle stops a repeat click from reloading the same list;
                // it is unlocked when the group switches it off.
                Tog.interactable = false;
                Tog.transform.Find("Text").GetComponent<Text>().text = Tog.transform.Find("Text").GetComponent<Text>().text.Replace("◀", "▶");
                XiLie2.gameObject.SetActive(false);
                // Strips both markers for the detail page. Example: "Sofa ◀" has just become "Sofa
                // ▶", so the stored name is "Sofa " with its trailing space kept.
                XilieName = Tog.transform.FindChild("Text").GetComponent<Text>().text.Replace("◀", string.Empty).Replace("▶", string.Empty);
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Text").GetComponent<Text>().text);
                // Switched back off, so that when BackProXilie shows the first strip again this
                // series does not appear selected.
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
            Tog.transform.Find("Text").GetComponent<Text>().text = Tog.transform.Find("Text").GetComponent<Text>().text.Replace("▶", "◀");
        }
    }

    /// <summary>
    /// Returns true as soon as any menu node names id as its parent; the click handlers use it to
    /// choose between opening a deeper level and listing products.
    /// </summary>
    bool IsHaveMenuTwo(string id)
    {
        bool IsHave = false;
        foreach (XmlNode n in GlobeClass.ProductMenuNodes)
        {
            if (n.Attributes["parentid"].Value == id)
            {
                IsHave = true;
                break;
            }
        }
        return IsHave;
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so childCount stays fixed through the
    /// loop. DetachChildren then removes the doomed objects from List at once, which keeps them
    /// from mixing with toggles that are added in the same frame.
    /// </summary>
    void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Hides the first strip and shows the deeper level and its back button. The header shows the
    /// parent's title: a first-level title already carries "◀", which is turned into "▶", while a
    /// deeper title has no marker, so "  ▶" is appended. The old toggles are cleared before
    /// GetXiLie2 rebuilds the list.
    /// </summary>
    void CreatXiLie2(string id, string text)
    {
        XiLie1.SetActive(false);
        XiLie2.gameObject.SetActive(true);
        Xilie1Back.SetActive(true);
        if (text.Contains("◀"))
        {
            XiLie2.transform.Find("Parent").GetComponent<Text>().text = text.Replace("◀", "▶");
        }
        else
        {
            XiLie2.transform.Find("Parent").GetComponent<Text>().text = text + "  ▶";
        }
        ClearList(XiLie2List);
        StartCoroutine(GetXiLie2(id));
    }

    /// <summary>
    /// Same construction as GetXiLie1, but for the children of id and with no arrow markers.
    /// </summary>
    IEnumerator GetXiLie2(string id)
    {
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                GameObject Tog = Instantiate(Resources.Load("Profers/XiLieToggle1")) as GameObject;
                Tog.name = node.Attributes["tid"].Value;

                Tog.transform.Find("Text").GetComponent<Text>().text = node.Attributes["title"].Value;

                Tog.transform.SetParent(XiLie2List.transform, false);
                Tog.transform.localScale = new Vector3(1f, 1f, 1f);
                Tog.GetComponent<Toggle>().group = XiLie2List.GetComponent<ToggleGroup>();
                Tog.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie2_Click);
            }
        }
        yield return 0;
        XiLie2List.transform.GetChild(0).GetComponent<Toggle>().isOn = false;
    }

    /// <summary>
    /// Works like XiLie1_Click without the markers; a child that has children of its own calls
    /// CreatXiLie2 again, so the menu can go more than two levels deep.
    /// </summary>
    void XiLie2_Click(Toggle Tog)
    {
        if (Tog.isOn == true)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                XilieName = Tog.transform.FindChild("Text").GetComponent<Text>().text;
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Text").GetComponent<Text>().text);
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Returns the parent id of id and that parent's title. Example: if node "12" has parentid "8"
    /// and node "8" is titled "Tables", the result is {"8", "Tables"}. If id is not found, the
    /// parent stays XiLie1Pid, and the title stays null when no menu node has the parent's tid.
    /// </summary>
    string[] GetXiliePid(string id)
    {
        string[] XilieId = new string[2];
        XilieId[0] = XiLie1Pid;
        foreach (XmlNode n in GlobeClass.ProductMenuNodes)
        {
            if (n.Attributes["tid"].Value == id)
            {
                XilieId[0] = n.Attributes["parentid"].Value;
                break;
            }
        }
        foreach (XmlNode n in GlobeClass.ProductMenuNodes)
        {
            if (n.Attributes["tid"].Value == XilieId[0])
            {
                XilieId[1] = n.Attributes["title"].Value;
                break;
            }
        }
        return XilieId;
    }

    /// <summary>
    /// Climbs one level from the level now shown. When the parent is the root, the first strip
    /// comes back with its mask animating open; otherwise the parent's level is rebuilt under its
    /// own title. Example: at level "8" whose parent is "6", the first strip is shown again.
    /// </summary>
    public void BackProXilie()
    {
        string[] Xilie = GetXiliePid(XiLiePid);
        XiLiePid = Xilie[0];
        if (XiLiePid == XiLie1Pid)
        {
            // The mask is collapsed to zero width first, so the DOTween size animation always
            // widens it from 0 to 950 over half a second.
            XiLie1.transform.Find("Mask").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
            XiLie1.transform.Find("Mask").GetComponent<RectTransform>().DOSizeDelta(new Vector2(950f, 49f), 0.5f, true);
            XiLie1.SetActive(true);
            XiLie2.SetActive(false);
        }
        else
        {
            CreatXiLie2(Xilie[0], Xilie[1]);
        }
    }
    #endregion

    #region 产品展示
    /// <summary>
    /// Collects every product whose parentid is the chosen series, as cid, title and a file URL,
    /// and hands them to PList. SetItems is called even when nothing matched, and the empty-series
    /// message is shown one frame later.
    /// </summary>
    IEnumerator GetProduct(string parentid)
    {
        ArrayList products = new ArrayList();
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["parentid"].Value == parentid)
            {
                products.Add(new ProductInformation(node.Attributes["cid"].Value, node.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value)));
            }
        }
        PList.SetItems(products);
        yield return 0;
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }
    }

    /// <summary>
    /// 打开产品详细页面
    /// </summary>
    /// <param name="Btn"></param>
    void Product_Click(Button Btn)
    {
        ProductPanelObjcet.gameObject.SetActive(false);
        ProductContent.SetActive(true);
        StartCoroutine(CreatProductContent(Btn.name));
    }

    public void SelectProduct(InputField SelectText)
    {
        // Empty input starts no search.
        if (SelectText.text != string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }

    /// <summary>
    /// Searches every product, not only the current series, by case-insensitive substring on the
    /// title, because both sides are upper-cased; "sofa" matches "Corner SOFA 2". When nothing
    /// matches, PList keeps its current items and a message is shown.
    /// </summary>
    IEnumerator GetSelectProduct(string SelectText)
    {
        yield return null;
        ArrayList products = new ArrayList();
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["title"].Value.ToUpper().Contains(SelectText.ToUpper()))
            {
                products.Add(new ProductInformation(node.Attributes["cid"].Value, node.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value)));
            }
        }
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "没有搜索到符合条件的产品！", UguiMessageButtonStyle.Ok);
        }
        else
        {
            PList.SetItems(products);
        }
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 创建产品内容-其他内容
    /// </summary>
    /// <param name="id">产品ID</param>
    IEnumerator CreatProductContent(string id)
    {
        ProductId = id;
        RectTransform Content = ProductContent.GetComponent<RectTransform>();

        ClearList(Content.Find("ButtonList/List").GetComponent<RectTransform>());
        Content.Find("ButtonList/Scrollbar").gameObject.SetActive(false);
        Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = false;
        Content.Find("ButtonList/List").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        yield return null;
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["cid"].Value == id)
            {
                ContentNode = node;
                // The main image stays hidden until ChangeImage assigns a sprite.
                Content.FindChild("Image").gameObject.SetActive(false);
                Content.FindChild("ProductText/XilieName").GetComponent<Text>().text = XilieName;
                Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = node.Attributes["title"].Value;
                Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = node.Attributes["size"].Value;

                // Encode is given this texture's own width and height, so its pixel array lines up
                // with the 256×256 texture that SetPixels32 writes.
                Texture2D qrImage = new Texture2D(256, 256, TextureFormat.RGB24, false);
                qrImage.SetPixels32(Encode("http://app.catalogue.example/front/?a=product&id=" + id, qrImage.width, qrImage.height));
                // Apply uploads the written pixels; without it the RawImage would not show the
                // code.
                qrImage.Apply();
                Content.Find("QrCodeImage").GetComponent<RawImage>().texture = qrImage;
                //产品主图
                GameObject productBtn = Instantiate(Resources.Load("Profers/ProductContentBtn")) as GameObject;
                productBtn.name = "product";
                productBtn.transform.Find("Label").GetComponent<Text>().text = "产品主图";
                productBtn.transform.SetParent(Content.Find("ButtonList/List").transform, false);
                productBtn.transform.localScale = new Vector3(1f, 1f, 1f);
                productBtn.GetComponent<Toggle>().group = Content.Find("ButtonList/List").GetComponent<ToggleGroup>();
                productBtn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ChangeImage);

                // Numbering starts at 1 and stops at the first missing or empty attribute.
                // Example: with xiaoguo1 and xiaoguo2 set and xiaoguo3 absent, two buttons are
                // made even if xiaoguo4 exists.
                int index = 1;
                //效果图
                while (index > 0)
                {
                    if (node.Attributes["xiaoguo" + index.ToString()] != null && node.Attributes["xiaoguo" + index.ToString()].Value != string.Empty)
                    {
                        GameObject XiaoGuoBtn = Instantiate(Resources.Load("Profers/ProductContentBtn")) as GameObject;
                        // The button is named after its attribute, so ChangeImage can read the
                        // picture file name through Tog.name.
                        XiaoGuoBtn.name = "xiaoguo" + index.ToString();
                        XiaoGuoBtn.transform.Find("Label").GetComponent<Text>().text = "效果图" + index.ToString();
                        XiaoGuoBtn.transform.SetParent(Content.Find("ButtonList/List").transform, false);
                        XiaoGuoBtn.transform.localScale = new Vector3(1f, 1f, 1f);
                        XiaoGuoBtn.GetComponent<Toggle>().group = Content.Find("ButtonList/List").GetComponent<ToggleGroup>();
                        XiaoGuoBtn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ChangeImage);
                        index++;
                    }
                    else { break; }
                }

                index = 1;
                //配件图
                while (index > 0)
                {
                    if (node.Attributes["peijian" + index.ToString()] != null && node.Attributes["peijian" + index.ToString()].Value != string.Empty)
                    {
                        GameObject Peijian = Instantiate(Resources.Load("Profers/ProductContentBtn")) as GameObject;
                        // ChangeImage also takes the number suffix of this name to read the
                        // matching pn and ps attributes.
                        Peijian.name = "peijian" + index.ToString();
                        Peijian.transform.Find("Label").GetComponent<Text>().text = "配件" + index.ToString();
                        Peijian.transform.SetParent(Content.Find("ButtonList/List").transform, false);
                        Peijian.transform.localScale = new Vector3(1f, 1f, 1f);
                        Peijian.GetComponent<Toggle>().group = Content.Find("ButtonList/List").GetComponent<ToggleGroup>();
                        Peijian.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ChangeImage);
                        index++;
                    }
                    else { break; }
                }

                // More than three buttons turns scrolling on. Example: the main button plus two
                // effect pictures and one accessory makes four.
                if (Content.Find("ButtonList/List").transform.childCount > 3)
                {
                    Content.Find("ButtonList/Scrollbar").gameObject.SetActive(true);
                    Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = true;
                }

                // Selected last, after every sibling exists, so the main picture's button is the
                // group's active one when the panel opens.
                productBtn.GetComponent<Toggle>().isOn = true;
                break;
            }
        }
    }

    /// <summary>
    /// ZXing's BarcodeWriter renders a QR code at the requested size and returns its pixels; the
    /// UTF-8 character set lets non-ASCII text be encoded.
    /// </summary>
    Color32[] Encode(string textForEncoding, int width, int height)
    {
        return new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                CharacterSet = "UTF-8",
                Height = height,
                Width = width
            }
        }.Write(textForEncoding);
    }

    /// <summary>
    /// 打开场景随意摆弄
    /// </summary>
    public void SceneBtn_Click(GameObject ScenePanel)
    {
        // Relies on a ProductSceneController on the same GameObject; CloseScenePanel reverses the
        // swap.
        ProductContent.SetActive(false);
        ScenePanel.SetActive(true);
        GetComponent<ProductSceneController>().LoadSceneList();
    }

    public void CloseScenePanel(GameObject ScenePanel)
    {
        ScenePanel.SetActive(false);
        ProductContent.SetActive(true);
    }

    /// <summary>
    /// 打开效果图
    /// </summary>
    /// <param name="XG"></param>
    public void XiaoGuoShow_Click(Image XG)
    {
        RectTransform Content = ProductContent.GetComponent<RectTransform>();
        string Name = Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text;
        string Size = Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text;
        string text = string.Empty;
        if (!string.IsNullOrEmpty(Name))
        {
            text = "产品编号：" + Name + "        ";
        }
        if (!string.IsNullOrEmpty(Size))
        {
            text = text + "产品尺寸：" + Size;
        }
        uguiShowProduct.Show(XG.sprite, text);
    }

    /// <summary>
    /// Fills the labels and the image according to the toggle's name: "product" uses title, size
    /// and bigthumb; "xiaoguoN" uses title, size and the xiaoguoN file; "peijianN" uses pnN, psN
    /// and the peijianN file. Example: "peijian2" gives index "2", so pn2 and ps2 are read. The
    /// selected toggle is locked until it is switched off.
    /// </summary>
    public void ChangeImage(Toggle Tog)
    {
        if (Tog.isOn == true)
        {
            RectTransform Content = ProductContent.GetComponent<RectTransform>();
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "product":
                    Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["title"].Value;
                    Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["size"].Value;
                    Content.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes["bigthumb"].Value);
                    Content.FindChild("Image").gameObject.SetActive(true);
                    break;
                default:
                    string index = string.Empty;
                    if (Tog.name.Contains("xiaoguo"))
                    {
                        index = Tog.name.Replace("xiaoguo", string.Empty);
                        Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["title"].Value;
                        Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["size"].Value;
                        Content.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes[Tog.name].Value);
                        Content.FindChild("Image").gameObject.SetActive(true);
                    }
                    else if (Tog.name.Contains("peijian"))
                    {
                        index = Tog.name.Replace("peijian", string.Empty);
                        Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["pn" + index].Value;
                        Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["ps" + index].Value;
                        Content.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes[Tog.name].Value);
                        Content.FindChild("Image").gameObject.SetActive(true);
                    }
                    break;
            }
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Tog.interactable = true;
        }
    }



    /// <summary>
    /// LoadImage resizes the 1×1 placeholder to the image's real size, and the sprite covers the
    /// whole texture with its pivot at the bottom-left corner. Any exception, such as a missing
    /// file, returns null, which leaves the Image with no sprite.
    /// </summary>
    Sprite GetBigImage(string fileName)
    {
        try
        {
            Texture2D t = new Texture2D(1, 1, TextureFormat.RGB24, false);
            t.LoadImage(File.ReadAllBytes(GlobeClass.GetProduct_Path() + "/" + fileName));
            return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0, 0));
        }
        catch
        {
            return null;
        }
    }


    /// <summary>
    /// 返回到产品列表
    /// </summary>
    public void Back()
    {
        // Only acts while the detail panel is open. It clears the sprite, the node, the labels and
        // the QR texture before showing the list again.
        if (ProductContent.gameObject.activeSelf)
        {
            ProductContent.transform.FindChild("Image").GetComponent<Image>().sprite = null;
            ContentNode = null;
            ProductContent.transform.FindChild("ProductText/XilieName").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.FindChild("ProductText/ProducnName").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.FindChild("ProductText/ProductSize").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.Find("QrCodeImage").GetComponent<RawImage>().texture = null;
            ProductPanelObjcet.gameObject.SetActive(true);
            ProductContent.SetActive(false);
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion

    #region 添加至藏品 释放资源

    public void Conllection_Click()
    {
        if(UserDataHelper.Loginway == "1")
        {
            // The coroutine is started by its name as a string, so renaming GetConllection stops
            // this call from finding it.
            StartCoroutine("GetConllection");
        }
        else
        {
            UguiMessageBox.Show("提示", "当前是离线登录状态，请打开网络并重新登录！");
        }
    }

    /// <summary>
    /// Posts the action, user name and brand to LoginController.NetworkApi and closes the waiting
    /// box whatever the outcome. On success it parses the reply, whose root is "note" with one
    /// child per item carrying id and proid. It rebuilds ConllectionList as proid to id, then
    /// passes the items to ShowProductConllection.
    /// </summary>
    IEnumerator GetConllection()
    {
        UguiWaitingBox.Show("获取数据...");
        WWWForm MyUserData = new WWWForm();
        MyUserData.AddField("a", "Get_Userfavorite");
        MyUserData.AddField("username", UserDataHelper.User_Name);
        MyUserData.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, MyUserData);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XDT = new XmlDocument();
            XDT.LoadXml(NetworkObject.text);
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            ArrayList Items = new ArrayList();
            // Cleared before refilling, so the list reflects only the latest reply.
            ProductConllection.ConllectionList.Clear();
            foreach (XmlNode node in nodes)
            {
                Items.Add(new ProductConllectionItem(node.Attributes["id"].Value, node.Attributes["proid"].Value));
                ProductConllection.ConllectionList.Add(node.Attributes["proid"].Value, node.Attributes["id"].Value);
            }
            ProductConllection.ShowProductConllection(Items);
        }
        else
        {
            UguiMessageBox.Show("提示", "获取失败，请重试");
        }
    }
    #endregion
}

/// <summary>
/// One list entry, built by GetProduct and GetSelectProduct from a product's cid, title and file
/// URL, and passed to PList.SetItems inside an ArrayList.
/// </summary>
public struct ProductInformation
{
    public string Product_ID;//产品ID
    public string Product_Name;//产品名字
    public string Product_Path;//产品路径
    public ProductInformation(string id, string name, string path)
    {
        Product_ID = id;
        Product_Name = name;
        Product_Path = path;
    }

}

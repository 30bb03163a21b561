/*
 * Shows the signed-in user's demands as a paged list, with swipe or button paging, deletion and a
 * detail window. GetDemands posts a request, parses the XML reply into DemandInformation objects
 * and hands them to SetItems, which counts the pages and calls CreatDemand. CreatDemand picks the
 * slice for one page and starts SetDemand, which fills a fixed set of row objects and downloads
 * each thumbnail in turn. Paging, deletion and reloading all go back through CreatDemand. The
 * IsNextOrPro flag stays false while a page loads, which blocks swiping and opening details.
 * ShowDemand loads one demand into the DemandWindows panel, where DemandManage takes over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Xml;
using UnityEngine.UI;


public class DemandList : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public Transform DemandWindows;
    public RectTransform DList;
    public Text PageSumText;
    public Text PageIndexText;
    /// <summary>
    /// Number of pages for Items, rounded up; 0 when the list is empty.
    /// </summary>
    private int pageSum = 0;
    /// <summary>
    /// True only after SetDemand has finished the page on screen; swipes and ShowDemand are ignored
    /// while it is false.
    /// </summary>
    private bool IsNextOrPro = false;
    //滑动的起始坐标
    private float oldx;
    //滑动的结束坐标
    private float newx;
    public Button NextBtn;
    public Button ProBtn;
    public Text MessageText;
    //默认场景项数量,需求项的数组
    private GameObject[] ObjcetList;
    public GameObject RefreshBtn;

    /// <summary>
    /// Full demand list from the last load; SetItems replaces it and DeleteItem removes entries
    /// from it.
    /// </summary>
    ArrayList Items = new ArrayList();
    public int pageCount = 5;
    /// <summary>
    /// Current page, counted from 1.
    /// </summary>
    int pageIndex = 1;
    // The thumbnail loop of the page shown, so that a new page can stop it.
    Coroutine setDemand;
    /// <summary>
    /// NonSerialized keeps this public field out of Unity's serialization, so it starts empty;
    /// GetDemandInformation sets it and DemandManage.ShowSceneImage reads it.
    /// </summary>
    [NonSerialized]
    public string SceneImagePath = string.Empty;

    void Awake()
    {
        // The row count comes from the scaled scene height minus the parent's top and bottom
        // offsets and a further 140, divided by the 110 row height also used below. Example:
        // height 800 with offsets 50 and 50 gives (800 - 100 - 140) / 110 = 5.09, floored to 5
        // rows.
        pageCount = Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(DList.parent.GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(DList.parent.GetComponent<RectTransform>().offsetMin.y) - 140) / 110);
        ObjcetList = new GameObject[pageCount];
        // Surplus template rows are destroyed; DList needs at least pageCount children, or
        // GetChild in the next loop throws.
        for (int i = pageCount; i < DList.childCount; i++)
        {
            Destroy(DList.GetChild(i).gameObject);
        }
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = DList.GetChild(i).gameObject;
        }
        // The list is resized to hold exactly pageCount rows of 110.
        float height = pageCount * 110;
        DList.sizeDelta = new Vector2(DList.sizeDelta.x, height);
        // ClearList walks ObjcetList, so it can only run after the slots are collected.
        ClearList();
    }

    // Use this for initialization
    void Start()
    {
        UpdateDemands();
    }

    public void UpdateDemands()
    {
        StartCoroutine(GetDemands());
    }

    private IEnumerator GetDemands()
    {
        // Refresh is hidden while a load runs; it comes back when a page finishes or when the user
        // declines a retry.
        RefreshBtn.SetActive(false);
        UguiWaitingBox.Show("获取数据中...");
        WWWForm raw = new WWWForm();
        raw.AddField("a", "getplan");
        raw.AddField("brandid", UserDataHelper.Brand);
        raw.AddField("name", UserDataHelper.User_Name);
        WWW get = new WWW(LoginController.NetworkApi, raw);
        yield return get;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(get.error))
        {
            XmlDocument caseXD = new XmlDocument();
            // With no resolver the parser fetches no external DTDs or entities named in the reply.
            caseXD.XmlResolver = null;
            caseXD.LoadXml(get.text);
            // The reply needs a root "note" element; each child is one demand and must carry every
            // attribute read below, since a missing attribute makes the indexer return null and
            // .Value throw.
            XmlNodeList nods = caseXD.SelectSingleNode("note").ChildNodes;
            // A fresh list is built here; SetItems then stores it in the field of the same name.
            ArrayList Items = new ArrayList();
            foreach (XmlNode nod in nods)
            {
                string id = nod.Attributes["id"].Value;
                string style = nod.Attributes["style"].Value;
                string sceneimage = nod.Attributes["thumb"].Value;
                string scenenumber = nod.Attributes["caseid"].Value;
                string putintheposition = nod.Attributes["location"].Value;
                string putinthepositioninformation = nod.Attributes["content"].Value;
                string state = string.Empty;
                // Status "1" and "0" map to two display labels; any other value leaves the state
                // text empty.
                switch (nod.Attributes["status"].Value)
                {
                    case "1":
                        state = "已处理";
                        break;
                    case "0":
                        state = "未处理";
                        break;
                }
                string products = nod.Attributes["detail"].Value;
                Items.Add(new DemandInformation(id, sceneimage, scenenumber, style, putintheposition, putinthepositioninformation, state, products));
            }
            SetItems(Items);
        }
        else
        {
            // OK starts the same request again; cancelling only brings back the refresh button so
            // the user can retry later.
            UguiMessageBox.Show("提示", "网络连接错误，是否重试",
                 UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
                 {
                     if (Ubtn == UguiMessageButton.Ok)
                     {
                         StartCoroutine(GetDemands());
                     }
                     else
                     {
                         RefreshBtn.SetActive(true);
                     }
                 });
        }
    }


    /// <summary>
    /// 设置需求集并显示出第一页
    /// </summary>
    /// <param name="list"></param>
    public void SetItems(ArrayList list)
    {
        // Paging stays blocked until SetDemand finishes the new page.
        IsNextOrPro = false;
        // Stops every coroutine started by this component, including a thumbnail loop still
        // running for the page shown before.
        StopAllCoroutines();
        this.Items = list;
        // Page count rounds up: 12 items with pageCount 5 give 12 / 5 = 2, plus one for the
        // remainder of 2, so 3 pages.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
        {
            pageSum++;
        }
        // The current page number is kept across a refresh, so a reload stays on the same page,
        // unless the list has shrunk below it; then the last page (or page 1) is shown.
        CreatDemand(Math.Min(pageIndex, Math.Max(pageSum, 1)));
    }

    /// <summary>
    /// 按照设定的创建需求items
    /// </summary>
    /// <param name="Index">页数</param>
    void CreatDemand(int Index)
    {
        // Labels, buttons and pageIndex are updated before the rows are built, so SetDemand
        // compares its page number against the new page.
        PageSumText.text = string.Format("共{0}页", pageSum);
        PageIndexText.text = Index.ToString();
        pageIndex = Index;
        // With no pages both buttons are disabled; otherwise Next is off on the last page and Pro
        // off on the first, so a single page disables both.
        if (pageSum == 0)
        {
            NextBtn.GetComponent<Button>().interactable = false;
            ProBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            NextBtn.GetComponent<Button>().interactable = true;
            ProBtn.GetComponent<Button>().interactable = true;
            if (pageIndex == pageSum)
            {
                NextBtn.GetComponent<Button>().interactable = false;
            }
            if (pageIndex == 1)
            {
                ProBtn.GetComponent<Button>().interactable = false;
            }
        }
        // Rows are blanked and hidden first; SetDemand shows each one again only once it is
        // filled.
        ClearList();
        ArrayList templist = new ArrayList();
        // Slice of page Index: with pageCount 5, page 3 takes items 10 to 14, stopping early at
        // the end of Items.
        for (int i = (Index - 1) * pageCount; i < Index * pageCount; i++)
        {
            if (i < Items.Count)
            {
                templist.Add(Items[i]);
            }
            else
            {
                break;
            }
        }
        // The loop of the page shown before is stopped, so it writes no rows of this page.
        if (setDemand != null) StopCoroutine(setDemand);
        // The page number is passed in so the coroutine can tell afterwards whether its page is
        // still the one shown.
        setDemand = StartCoroutine(SetDemand(templist, pageIndex));
    }
    /// <summary>
    /// 设置每一个需求项
    /// </summary>
    /// <param name="templist">当前的需求集</param>
    /// <param name="PageNumber">当前操作时所在的页数</param>
    private IEnumerator SetDemand(ArrayList templist, int PageNumber)
    {
        RefreshBtn.SetActive(false);
        MessageText.text = "加载中...";
        // One frame passes before the rows are written.
        yield return 0;
        WWW loadtexture = null;
        for (int i = 0; i < templist.Count; i++)
        {
            DemandInformation temp = (DemandInformation)templist[i];
            ObjcetList[i].transform.FindChild("DemandNumber").GetComponent<Text>().text = temp.Demand_Number;
            ObjcetList[i].transform.FindChild("SceneNumber").GetComponent<Text>().text = "场景编号：" + temp.Scene_Number;
            ObjcetList[i].transform.FindChild("SceneStyle").GetComponent<Text>().text = "风格：" + temp.Scene_Style;
            ObjcetList[i].transform.FindChild("PutInThePosition").GetComponent<Text>().text = temp.PutInThePosition;
            ObjcetList[i].transform.FindChild("State").GetComponent<Text>().text = temp.State;
            // The row object is named after the demand number; DeleteDemand and ShowDemand read it
            // back from the button's parent.
            ObjcetList[i].transform.name = temp.Demand_Number;
            loadtexture = new WWW(temp.Scene_Image);
            // Thumbnails download one after another. A page change while this loop is waiting
            // stops it (CreatDemand); the page number is also checked again afterwards.
            yield return loadtexture;
            if (string.IsNullOrEmpty(loadtexture.error))
            {
                if (PageNumber == pageIndex)
                {
                    // The thumbnail is 130 wide with its height kept in proportion: a 400 by 300
                    // image gives 300 * 130 / 400 = 97.
                    int height = Mathf.FloorToInt(loadtexture.texture.height * 130 / loadtexture.texture.width);
                    ObjcetList[i].transform.Find("SceneImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(loadtexture.texture, 130, height);
                }
                else
                {
                    // If the page changed during the download, the loop stops and leaves the later
                    // rows alone.
                    break;
                }
            }
            // A row whose thumbnail failed to load is still shown, just without an image.
            ObjcetList[i].SetActive(true);
        }
        // Only the coroutine of the page still shown clears the loading text and reopens refresh
        // and paging.
        if (PageNumber == pageIndex)
        {
            MessageText.text = string.Empty;
            loadtexture = null;
            RefreshBtn.SetActive(true);
            IsNextOrPro = true;
            Resources.UnloadUnusedAssets();
        }
    }



    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsNextOrPro)
        {
            newx = eventData.position.x;
            // A horizontal drag of more than 20 pixels pages: moving right shows the previous
            // page, moving left the next one; shorter drags do nothing.
            if (oldx - newx < -20)
            {
                ProPage();
            }
            else if (oldx - newx > 20)
            {
                NextPage();
            }
        }
    }

    public void NextPage()
    {
        // Does nothing on the last page.
        if (pageIndex + 1 <= pageSum)
        {
            // Paging and both buttons are locked for the slide; CreatDemand sets the buttons again
            // and SetDemand reopens paging.
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // The list slides 900 to the left over 0.3 seconds, then the next page is built and
            // the list jumps back to 0 at once.
            DList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(() =>
            {
                CreatDemand(pageIndex + 1);
                DList.transform.DOLocalMoveX(0, 0, true);
            });
        }

    }



    /// <summary>
    /// 上一页，可直接被UI按钮绑定
    /// </summary>
    public void ProPage()
    {
        // Does nothing on the first page; otherwise the same as NextPage, with the slide going to
        // the right.
        if (pageIndex - 1 >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            DList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(() =>
            {
                CreatDemand(pageIndex - 1);
                DList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }



    /// <summary>
    /// 删除需求，可直接被UI按钮绑定
    /// </summary>
    /// <param name="Btn">需求项上的按钮</param>
    public void DeleteDemand(Button Btn)
    {
        // The button's parent row carries the demand number as its name, set in SetDemand.
        string DemandNumber = Btn.transform.parent.name;
        UguiMessageBox.Show("提示", "您确定要删除该需求吗", UguiMessageButtonStyle.OkAndCanel, (MessageButton) =>
         {
             if (MessageButton == UguiMessageButton.Ok)
             {
                 StartCoroutine(DeleteItem(DemandNumber));
             }
         });
    }



    private IEnumerator DeleteItem(string Demand_Number)
    {
        // The demand is looked up in Items; if none matches, no request is sent.
        for (int i = 0; i < Items.Count; i++)
        {
            DemandInformation temp = (DemandInformation)Items[i];
            if (temp.Demand_Number == Demand_Number)
            {
                UguiWaitingBox.Show("删除中...");
                WWWForm raw = new WWWForm();
                raw.AddField("a", "delplan");
                raw.AddField("id", Demand_Number);
                raw.AddField("name", UserDataHelper.User_Name);
                WWW post = new WWW(LoginController.NetworkApi, raw);
                yield return post;
                UguiWaitingBox.Close();
                if (string.IsNullOrEmpty(post.error))
                {
                    // Reply "1" removes the demand locally and rebuilds a page; "-1" shows a
                    // failure message; any other reply changes nothing.
                    switch (post.text)
                    {
                        case "1":
                            Items.RemoveAt(i);
                            pageSum = Items.Count / pageCount;
                            if (Items.Count % pageCount > 0)
                            {
                                pageSum++;
                            }
                            // The page shown depends on the items left per page. With pageCount 5:
                            // 5 left gives 1, so page 1; 11 left while on page 3 gives 2.2, above
                            // 2, so page 3 stays; 10 left on page 3 gives 2, not above 2, so page
                            // 2.
                            if ((float)Items.Count / (float)pageCount > 1)
                            {
                                if ((float)Items.Count / (float)pageCount > pageIndex - 1)
                                {
                                    CreatDemand(pageIndex);
                                }
                                else
                                {
                                    CreatDemand(pageIndex - 1);
                                }
                            }
                            else
                            {
                                CreatDemand(1);
                            }
                            break;
                        case "-1":
                            UguiMessageBox.Show("提示", "删除需求失败，请重试");
                            break;
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "网络连接错误，请重试");
                }
                // Only the first matching demand is handled.
                break;
            }
        }
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 查看需求的信息，可直接被UI按钮绑定
    /// </summary>
    /// <param name="Btn">需求项上的按钮</param>
    public void ShowDemand(Button Btn)
    {
        // Ignored while a page is loading or sliding.
        if (IsNextOrPro)
        {
            string Demand_Number = Btn.transform.parent.name;
            // Only the current page's slice of Items is searched for the demand number taken from
            // the row name.
            for (int i = (pageIndex - 1) * pageCount; i < pageIndex * pageCount; i++)
            {
                DemandInformation temp = (DemandInformation)Items[i];
                if (temp.Demand_Number == Demand_Number)
                {
                    StartCoroutine(GetDemandInformation(temp));
                    break;
                }
            }
        }
    }

    private IEnumerator GetDemandInformation(DemandInformation Dif)
    {
        UguiWaitingBox.Show("加载中...");
        // One frame passes so the waiting box can appear.
        yield return null;
        DemandWindows.FindChild("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text = "场景编号：" + Dif.Scene_Number;
        DemandWindows.FindChild("DemandPanel/Panel/SceneStyle").GetComponent<Text>().text = "风格：" + Dif.Scene_Style;
        DemandWindows.FindChild("DemandPanel/Panel/PutInThePosition/Content").GetComponent<Text>().text = Dif.PutInThePositionInformation;

        WWW loadtexture = new WWW(Dif.Scene_Image);
        // Kept for DemandManage.ShowSceneImage, which downloads the same image again.
        SceneImagePath = Dif.Scene_Image;
        yield return loadtexture;
        if (string.IsNullOrEmpty(loadtexture.error))
        {
            // The detail image is 180 high with its width kept in proportion: 400 by 300 gives 400
            // * 180 / 300 = 240.
            int width = Mathf.FloorToInt(loadtexture.texture.width * 180 / loadtexture.texture.height);
            DemandWindows.Find("DemandPanel/Panel/SceneImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(loadtexture.texture, width, 180);
        }
        RectTransform PList = DemandWindows.FindChild("DemandPanel/Panel/DemandInformation/Mask/List").GetComponent<RectTransform>();

        // Destroy takes effect at the end of the frame, so DetachChildren empties the list at
        // once, before the new rows are added.
        for (int i = 0; i < PList.childCount; i++)
        {
            Destroy(PList.GetChild(i).gameObject);
        }
        PList.DetachChildren();
        // Products is a '*'-separated list; each entry is split on '$' into a product cid, a
        // paving type and a pattern name.
        string[] Products = Dif.Products.Split('*');
        for (int i = 0; i < Products.Length; i++)
        {
            string[] pin = Products[i].Split('$');
            GameObject go = Instantiate(Resources.Load("Manage/DemandProductBase")) as GameObject;
            go.transform.SetParent(PList, false);
            // An entry with fewer than three parts makes an index throw here; the empty catch
            // skips the rest of this block, and the row still goes through the product lookup
            // below.
            try
            {
                go.transform.name = pin[0];
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.Find("PavingText").GetComponent<Text>().text = pin[1] + "\n" + pin[2].ToUpper();
                // The paving type picks the folder the 80 by 80 pattern image is loaded from;
                // other types leave the row without an image.
                switch (pin[1])
                {
                    case "常规铺贴":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetConventionImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                    case "组合铺贴":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetHuapianImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                    case "不规则铺贴":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetIrregularImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                    case "拼花":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetPinhuaImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                }
            }
            catch
            {
                
            }

            bool IsOK = false;
            // The cid is matched in GlobeClass.ProductNodes; user products, whose parentid equals
            // UserProductPid, load their image from a separate folder.
            foreach (XmlNode node in GlobeClass.ProductNodes)
            {
                if (node.Attributes["cid"].Value == pin[0])
                {
                    go.transform.Find("ProductNumber").GetComponent<Text>().text = "产品编号：" + node.Attributes["title"].Value;
                    go.transform.Find("ProductSize").GetComponent<Text>().text = "产品规格：" + node.Attributes["size"].Value;
                    if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                    {
                        loadtexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value));
                    }
                    else
                    {
                        loadtexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                    }
                    yield return loadtexture;
                    if (string.IsNullOrEmpty(loadtexture.error))
                    {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(loadtexture.texture, 80, 80);
                        // Clicking the product image calls ShowProduct, which finds the product
                        // again by the row name.
                        go.transform.Find("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += this.ShowProduct;
                    }
                    IsOK = true;
                    break;
                }
            }
            // A cid missing from the catalog gets a notice in the product number text.
            if (!IsOK)
            {
                go.transform.Find("ProductNumber").GetComponent<Text>().text = "该产品已经下架";
            }
        }

        UguiWaitingBox.Close();
        loadtexture = null;
        Resources.UnloadUnusedAssets();
        // The list's parent is hidden and the detail window shown only after every product has
        // loaded; DemandManage.HideDemand reverses this.
        transform.parent.gameObject.SetActive(false);
        DemandWindows.gameObject.SetActive(true);
    }

    void ShowProduct(Button Btn)
    {
        // The button's parent is the product row, named after its cid in GetDemandInformation.
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            string cid = node.Attributes["cid"].Value;
            if (cid == Btn.transform.parent.name)
            {
                string number = node.Attributes["title"].Value;
                string size = node.Attributes["size"].Value;
                string message = string.Empty;
                // Number and size are each added only when present, separated by spaces.
                if (!string.IsNullOrEmpty(number))
                {
                    message = "产品编号：" + number + "        ";
                }
                if (!string.IsNullOrEmpty(size))
                {
                    message += "产品尺寸：" + size;
                }
                // The image comes from the product folder, or from the user-product folder when
                // parentid equals UserProductPid.
                string img = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                {
                    img = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                }
                uguiShowProduct.Show(img, message);
                break;
            }
        }
    }

    /// <summary>
    /// 设置页面时，先把默认的预设ObjectList清空一下
    /// </summary>
    void ClearList()
    {
        // Every slot is hidden and reset, and gets the placeholder name "object", so no old demand
        // number can be read from it.
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].transform.FindChild("DemandNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("SceneNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("SceneStyle").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("PutInThePosition").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("State").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.name = "object";
            ObjcetList[i].transform.Find("SceneImage").GetComponent<Image>().sprite = null;
        }
        // Sprites dropped from the slots can then be unloaded.
        Resources.UnloadUnusedAssets();
    }
}

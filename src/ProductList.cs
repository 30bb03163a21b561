/*
 * Shows a paged grid of products: SetItems splits an ArrayList of ProductInformation into pages
 * sized to the screen, CreatProduct fills a fixed pool of cell objects for one page, and the
 * SetProduct coroutine downloads each image before showing its cell. Paging comes from the
 * next/previous buttons or a horizontal drag, each sliding the grid with DOTween before the new
 * page is built. Cells are reused and never created, so ClearList resets them between pages. A
 * collection button on a cell posts the product ID stored in the cell's name to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ProductList : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{

    public RectTransform PList;
    public System.Collections.ArrayList Items = new System.Collections.ArrayList();
    public Text PageText;
    public delegate void ItemClickEventHandler(Button Btn);
    public event ItemClickEventHandler Item_Click;
    private int pageSum;
    /// <summary>
    /// Set true only after a page's images finish loading and cleared when paging or new items
    /// start, so drags are ignored while a page is still being built.
    /// </summary>
    private bool IsNextOrPro = false;
    private float oldx, newx;

    //style1
    public Button NextBtn;
    public Button ProBtn;
    /// <summary>
    /// Items per page; Awake recomputes it as rows × 5 columns, so the 15 here only holds until
    /// Awake runs.
    /// </summary>
    private int pageCount = 15;
    /// <summary>
    /// Pool of grid cells reused for every page; slot k holds the k-th successfully loaded item of
    /// the current page.
    /// </summary>
    private GameObject[] ObjcetList;
    private int pageIndex = 1;


    /// <summary>
    /// Rows fit into the scaled scene height after subtracting the parent's top and bottom offsets
    /// and 118, at 168 per row; for example 1000 left after the offsets gives floor(882 / 168) = 5
    /// rows and pageCount 25.
    /// </summary>
    void Awake()
    {


        // style1\
        int iCount = Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(PList.parent.GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(PList.parent.GetComponent<RectTransform>().offsetMin.y) - 118) / 168);
        pageCount = iCount * 5;

        // Template children beyond pageCount are removed; the grid must already hold at least
        // pageCount children for the pool loop below.
        for (int i = pageCount; i < PList.childCount; i++)
        {
            Destroy(PList.GetChild(i).gameObject);
        }

        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = PList.GetChild(i).gameObject;
        }

        float x, y;
        // Sizes the grid to exactly 5 columns and iCount rows, counting spacing only between
        // cells.
        x = 5f * PList.GetComponent<GridLayoutGroup>().cellSize.x + 4f * PList.GetComponent<GridLayoutGroup>().spacing.x;
        y = iCount * PList.GetComponent<GridLayoutGroup>().cellSize.y + (iCount - 1) * PList.GetComponent<GridLayoutGroup>().spacing.y;
        PList.sizeDelta = new Vector2(x, y);

        // Starts with every cell hidden and blank until SetItems supplies data.
        ClearList();


    }

    //拖拽开始时坐标
    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }

    //拖拽是调用此方法  
    public void OnDrag(PointerEventData eventData)
    {
    }
    //拖拽结束时坐标

    public void OnEndDrag(PointerEventData eventData)
    {

        if (IsNextOrPro)
        {
            newx = eventData.position.x;

            // A rightward drag of more than 20 pixels (start minus end below -20) goes back a
            // page, a leftward one goes forward; smaller moves do nothing.
            if ((oldx - newx) < -20)
            {
                ProPage();
            }
            else if ((oldx - newx) > 20)
            {
                NextPage();
            }

        }

    }



    public void SetItems(ArrayList list)
    {
        IsNextOrPro = false;
        StopAllCoroutines();
        Items = list;
        // Rounds up: 26 items at 25 per page gives 1 plus a remainder page, so 2; an empty list
        // gives 0 pages.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
            pageSum++;
        CreatProduct(1);
    }

    //加载页面
    private void CreatProduct(int Index)
    {
        //style1
        PageText.text = Index.ToString() + "/" + pageSum.ToString();
        pageIndex = Index;
        // With no pages both buttons are disabled and the label reads 1/0.
        if (pageSum == 0)
        {
            NextBtn.GetComponent<Button>().interactable = false;
            ProBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            NextBtn.GetComponent<Button>().interactable = true;
            ProBtn.GetComponent<Button>().interactable = true;
            // On the last page next is off and on page 1 previous is off, so a single page
            // disables both.
            if (pageIndex == pageSum)
            {
                NextBtn.GetComponent<Button>().interactable = false;
            }
            if (pageIndex == 1)
            {
                ProBtn.GetComponent<Button>().interactable = false;
            }
        }
        ClearList();
        ArrayList templist = new ArrayList();
        // Copies the slice from (Index-1)*pageCount up to Index*pageCount, clipped to Items.Count,
        // so page 2 of 26 items at 25 per page holds only item 25.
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
        // Starting by name lets this stop a still-running load of the previous page before the new
        // one begins.
        StopCoroutine("SetProduct");
        StartCoroutine("SetProduct", templist);
    }

    IEnumerator SetProduct(ArrayList templist)
    {
        // Waits one frame before the first download.
        yield return null;

        WWW LoadTexture = null;

        // Advances only on a successful download, so failed images leave no gap and the trailing
        // cells stay hidden.
        int pindex = 0;

        for (int i = 0; i < templist.Count; i++)
        {

            ProductInformation temp = (ProductInformation)templist[i];

            LoadTexture = new WWW(temp.Product_Path);
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                if (UserDataHelper.Loginway == "0")
                {
                    ObjcetList[pindex].transform.FindChild("Collection").gameObject.SetActive(false);
                }
                else
                {
                    ObjcetList[pindex].transform.FindChild("Collection").gameObject.SetActive(true);
                }

                ObjcetList[pindex].transform.FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 168, 168);
                // The cell's name carries the product ID that Collection_Click later reads back
                // from the button's parent.
                ObjcetList[pindex].name = temp.Product_ID;

                ObjcetList[pindex].transform.FindChild("ProductName").GetComponent<Text>().text = "编号：" + temp.Product_Name;

                ObjcetList[pindex].SetActive(true);
                pindex++;
            }
            LoadTexture.Dispose();




        }
        LoadTexture = null;
        // Drag paging is re-enabled only once every item of the page has been tried.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }


    //style1
    public void NextPage()
    {
        if ((pageIndex + 1) <= pageSum)
        {
            IsNextOrPro = false;
            // Both buttons stay locked during the slide; CreatProduct sets them again for the new
            // page.
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Slides the grid 900 units left over 0.3 seconds, then builds the next page and snaps
            // back to x = 0 at once.
            PList.transform.DOLocalMoveX(-900, 0.3f).OnComplete(() =>
            {
                CreatProduct(pageIndex + 1);
                PList.transform.DOLocalMoveX(0, 0f);
            });
        }

    }

    public void ProPage()
    {
        if ((pageIndex - 1) >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Mirrors NextPage: slides right, then loads the previous page.
            PList.transform.DOLocalMoveX(900, 0.3f).OnComplete(() =>
            {
                CreatProduct(pageIndex - 1);
                PList.transform.DOLocalMoveX(0, 0f);
            });

        }
    }

    /// <summary>
    /// Hides and blanks every pooled cell and resets its name, so no stale product ID remains on an
    /// unused cell.
    /// </summary>
    private void ClearList()
    {

        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.FindChild("ProductName").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("ProductImage").GetComponent<Image>().sprite = null;

        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Forwards a cell click to any Item_Click subscribers; with none it does nothing.
    /// </summary>
    public void ItemClick(Button Btn)
    {
        if (Item_Click != null)
        {
            Item_Click(Btn);
        }
    }

    public void Collection_Click(Button Btn)
    {
        // Relies on the collection button being a direct child of the cell whose name SetProduct
        // set to the product ID.
        string pid = Btn.transform.parent.name;
        // An already collected ID only shows a message; no request is sent.
        if (!ProductConllection.ConllectionList.Contains(pid))
        {
            StartCoroutine(UpdateCollection(pid));
        }
        else
        {
            UguiMessageBox.Show("提示", "已经收藏过了");
        }
    }

    private IEnumerator UpdateCollection(string Pid)
    {
        UguiWaitingBox.Show("添加到收藏...");
        WWWForm message = new WWWForm();
        message.AddField("a", "Add_Userfavorite");
        message.AddField("proid", Pid);
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The response is split on '*' into status and payload: "1" records the ID with the
            // payload in ConllectionList, "-1" shows the payload as a message, and any other
            // status is ignored.
            string[] Result = NetworkObject.text.Split('*');
            switch (Result[0])
            {
                case "1":
                    ProductConllection.ConllectionList.Add(Pid, Result[1]);
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", Result[1]);
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "添加失败，请检查网络连接");
        }
    }
}

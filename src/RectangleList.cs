/*
 * Shows an ArrayList of ModeItem entries one page at a time in a fixed pool of pageCount child
 * slots under RList, loading each item's image from a local file into its slot. SetItems stores
 * the list and counts pages; CreatModes updates the labels and buttons, hides every slot through
 * ClearList, slices out the page and restarts the SetMode coroutine, which fills the slots one by
 * one. Page turns come from NextPage, ProPage or a horizontal drag, and each slides RList 900
 * units before redrawing. IsNextOrPro is the shared gate: it is cleared while a page loads or
 * slides, set again when SetMode ends, and drags are ignored while it is clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RectangleList : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{  
    public RectTransform RList;
    public Text PageSumText, PageIndexText;
    //分页相关
    private ArrayList Items = new ArrayList();
    /// <summary>
    /// Slots per page; Awake also takes this many children of RList, so RList needs at least that
    /// many.
    /// </summary>
    public int pageCount = 6;
    private int pageIndex = 1;
    /// <summary>
    /// Ceiling of Items.Count / pageCount; 0 when Items is empty.
    /// </summary>
    private int pageSum = 0;
    //滑动相关
    private bool IsNextOrPro;
    float oldx, newx;
    //下一页，上一页按钮
    public Button NextBtn, ProBtn;
    //是否是全部模型还是已经拥有的模型，如果是全部模型，则在每个模型下是加号，否则是减号
    public bool IsAll = true;
    //复用的模型
    GameObject[] ObjcetList;
    private void Awake()
    {


        // Slots are bound once, in child order, so slot i shows the i-th item of the current page.
        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = RList.GetChild(i).gameObject;
        }
        ClearList();
    }
    /// <summary>
    /// 初始化列表
    /// </summary>
    /// <param name="list"></param>
    public void SetItems(ArrayList list)
    {
        IsNextOrPro = false;
        // Stops a SetMode still filling slots from the former list.
        StopAllCoroutines();
        // The caller's list is kept by reference, so removals in Add_Click or Delete_Click also
        // change it.
        Items = list;
        // Ceiling division: 13 items with pageCount 6 give 2 pages, and the remainder of 1 adds a
        // third.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
        {
            pageSum += 1;
        }
        CreatModes(1);
    }
    /// <summary>
    /// 创建模型
    /// </summary>
    private void CreatModes(int Index)
    {
        PageSumText.text = string.Format("共{0}页", pageSum);
        PageIndexText.text = Index.ToString();
        pageIndex = Index;
        // With no pages both buttons are off; otherwise Next is off on the last page and Pro on
        // the first, so a single page turns both off.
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
        ClearList();
        ArrayList templist = new ArrayList();
        // With pageCount 6, page 3 covers indexes 12 to 17; with 13 items only index 12 is taken
        // before the break.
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
        // Started by name, so the loop of the page shown before can be stopped by the same name
        // and writes no slots of this page.
        StopCoroutine("SetMode");
        StartCoroutine("SetMode", templist);       
       
    }
    /// <summary>
    /// 协程赋值
    /// </summary>
    /// <param name="templist"></param>
    /// <returns></returns>
    IEnumerator SetMode(ArrayList templist)
    {
        // Waits one frame before loading.
        yield return 0;
        WWW LoadTexture = null;
        for (int i = 0; i < templist.Count; i++)
        {
            ModeItem temp = (ModeItem)templist[i];
            LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(temp.Mode_Ipath));
            yield return LoadTexture;
            // On a load error the slot stays hidden, as ClearList left it, and later items still
            // use their own slot index.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
                // Add_Click and Delete_Click find the item by this name through the clicked
                // button's parent.
                ObjcetList[i].name = temp.Mode_Name;
                if (IsAll)
                {
                    ObjcetList[i].transform.Find("AddBtn").gameObject.SetActive(true);
                }
                else
                {
                    ObjcetList[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
                }
                ObjcetList[i].SetActive(true);
            }
            LoadTexture.Dispose();
        }
        LoadTexture = null;
        // Swipe paging opens again only once the whole page is loaded.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }
    #region 滑动代码
    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }

    /// <summary>
    /// Empty, but Unity sends begin-drag and end-drag events only to objects that also implement
    /// IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }
    /// <summary>
    /// 滑动事件检测
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsNextOrPro)
        {
            newx = eventData.position.x;
            // A difference below -20 means a rightward move of more than 20 pixels, which gives
            // the previous page; above 20 gives the next page; smaller moves do nothing.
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
    /// <summary>
    /// 下一页
    /// </summary>
    public void NextPage()
    {
        if ((pageIndex + 1) <= pageSum)
        {
            // Gate and buttons stay shut during the slide; CreatModes restores the buttons and
            // SetMode restores the gate.
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Slides 900 units left over 0.3 seconds, then draws the page and jumps back to x 0
            // with zero duration.
            RList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(
                    () =>
                    {
                        CreatModes(pageIndex + 1);
                        RList.transform.DOLocalMoveX(0, 0f, true);
                    }
                );
        }
    }
    /// <summary>
    /// 上一页
    /// </summary>
    public void ProPage()
    {
        if ((pageIndex - 1) >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            RList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(
                    () =>
                    {
                        CreatModes(pageIndex - 1);
                        RList.transform.DOLocalMoveX(0, 0f, true);
                    }
                );
        }
    }
    #endregion

    #region 针对模型操作  +(添加模型到室内)  -（删除用户模型）
    //添加模型
    public void Add_Click(Button Btn)
    {
        // Allowed only while fewer than 50 saved models share the first item's Mode_Type.
        if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) < 50)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ModeItem item = (ModeItem)Items[i];
                if (item.Mode_Name == Btn.transform.parent.name)
                {
                    UserDataHelper.InsertMode(item.Mode_Name, item.Mode_Type);
                    Items.RemoveAt(i);
                    pageSum = Items.Count / pageCount;
                    if (Items.Count % pageCount > 0)
                    {
                        pageSum += 1;
                    }
                    // With 12 items left, pageCount 6 and pageIndex 3, 12 / 6 = 2 is not above 2,
                    // so page 2 is drawn; with 13 left page 3 stays; with 6 or fewer, page 1 is
                    // drawn.
                    if (((Items.Count / (float)pageCount)) > 1)
                    {
                        if ((Items.Count / (float)pageCount) > (pageIndex - 1))
                        {
                            CreatModes(pageIndex);
                        }
                        else
                        {
                            CreatModes(pageIndex - 1);
                        }
                    }
                    else
                    {
                        CreatModes(1);
                    }
                    break;
                }
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "每个类型最多可以添加50个模型，请删除不需要的再添加");
        }
           
    }
    //删除模型
    public void Delete_Click(Button Btn)
    {
        if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) > 10)
        {
            // The removal runs in the dialog callback, only after Ok is chosen.
            UguiMessageBox.Show("提示", "您确定要删除该模型吗", UguiMessageButtonStyle.OkAndCanel, (eve =>
            {
                if (eve == UguiMessageButton.Ok)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        ModeItem item = (ModeItem)Items[i];
                        if (item.Mode_Name == Btn.transform.parent.name)
                        {
                            // The item leaves Items only on reported success; the page is then
                            // picked as in Add_Click.
                            if (UserDataHelper.DeleteModeByName(item.Mode_Name))
                            {
                                Items.RemoveAt(i);
                                pageSum = Items.Count / pageCount;
                                if (Items.Count % pageCount > 0)
                                {
                                    pageSum += 1;
                                }
                                if (((Items.Count / (float)pageCount)) > 1)
                                {
                                    if ((Items.Count / (float)pageCount) > (pageIndex - 1))
                                    {
                                        CreatModes(pageIndex);
                                    }
                                    else
                                    {
                                        CreatModes(pageIndex - 1);
                                    }
                                }
                                else
                                {
                                    CreatModes(1);
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "删除模型失败，请重试");
                            }
                            break;
                        }
                    }
                }

            }));
        }
        else
        {
            UguiMessageBox.Show("提示", "每个类型最少需要10个以上才可以删除");
        }
      
    }
    #endregion
    /// <summary>
    /// 清空列表显示
    /// </summary>
    private void ClearList()
    {
        // Resets names, buttons and textures so that nothing from the former page shows while
        // SetMode refills the slots.
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.Find("AddBtn").gameObject.SetActive(false);
            ObjcetList[i].transform.Find("DeleteBtn").gameObject.SetActive(false);            
            ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = null;
        }
        Resources.UnloadUnusedAssets();
    }
}

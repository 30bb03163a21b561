/*
 * Shows an ArrayList of ModeItem entries one page at a time in a pool of pageCount reused children
 * of SList, with each slot's image loaded from a local file. SetItems keeps the list and counts
 * pages, and CreatModes clears the slots, takes that page's slice and restarts the SetMode
 * coroutine, which fills the slots in order. NextPage, ProPage and horizontal drags slide SList
 * 900 units and then redraw. The IsNextOrPro flag blocks drags from the start of a load or slide
 * until SetMode finishes. Add_Click and Delete_Click save or delete through UserDataHelper, drop
 * the entry and redraw a page that still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class SquareList : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{

    public RectTransform SList;
    //页码相关
    public Text PageSumText, PageIndexText;
    private ArrayList Items = new ArrayList();
    /// <summary>
    /// Slot count per page; SList must have at least this many children, each holding children
    /// named Image, AddBtn and DeleteBtn.
    /// </summary>
    public int pageCount = 12;
    private int pageIndex = 1;
    /// <summary>
    /// Pages needed for Items, rounded up; 0 for an empty list.
    /// </summary>
    private int pageSum = 0;
    //滑动相关
    private bool IsNextOrPro;
    /// <summary>
    /// Pointer x at drag start and end, compared in OnEndDrag.
    /// </summary>
    float oldx, newx;
    //下一页，上一页按钮
    public Button NextBtn, ProBtn;
    //是否是全部模型还是已经拥有的模型，如果是全部模型，则在每个模型下是加号，否则是减号
    public bool IsAll = true;
    //复用的模型
    GameObject[] ObjcetList;

    private void Awake()
    {


        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            // Slot i is filled from the i-th entry of each page's slice.
            ObjcetList[i] = SList.GetChild(i).gameObject;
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
        // Halts any SetMode still loading for the former list.
        StopAllCoroutines();
        Items = list;
        // Rounds up: 25 items with pageCount 12 give 2 full pages plus 1 for the remainder, 3 in
        // all.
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
        // The first and last pages disable Pro and Next respectively; no pages disables both.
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
        // With pageCount 12, page 3 spans indexes 24 to 35; with 25 items only index 24 is taken.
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
        yield return 0;
        WWW LoadTexture = null;
        for (int i = 0; i < templist.Count; i++)
        {
            ModeItem temp = (ModeItem)templist[i];
            // The file URL comes from the item's image path through GlobeClass.EscapeURL; the
            // yield waits for the load.
            LoadTexture = new WWW("file://"+ GlobeClass.EscapeURL( temp.Mode_Ipath));
            yield return LoadTexture;
            // Failed loads leave their slot hidden and unnamed.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
                // The button handlers look up the item by this slot name.
                ObjcetList[i].name =temp.Mode_Name;
                // IsAll chooses whether the add button or the delete button is shown on the slot.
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
        // Drags may turn pages again.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }
    #region 滑动代码
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Drag start x, paired with the end x in OnEndDrag.
        oldx = eventData.position.x;
    }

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
            // A rightward drag of more than 20 pixels goes back one page, and a leftward drag of
            // more than 20 goes forward one.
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
        // Ignored on the last page.
        if ((pageIndex + 1) <= pageSum)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Snapped 0.3-second slide left by 900; the callback draws the page, then resets x to
            // 0 at once.
            SList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(
                    () =>
                    {
                        CreatModes(pageIndex + 1);
                        SList.transform.DOLocalMoveX(0, 0f, true);
                    }
                );
        }
    }
    /// <summary>
    /// 上一页
    /// </summary>
    public void ProPage()
    {
        // Ignored on page 1.
        if ((pageIndex - 1) >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            SList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(
                    () =>
                    {
                        CreatModes(pageIndex - 1);
                        SList.transform.DOLocalMoveX(0, 0f, true);
                    }
                );
        }
    }
    #endregion
    #region 针对模型操作  +(添加模型到室内)  -（删除用户模型）
    //添加模型
    public void Add_Click(Button Btn)
    {
        // Adds only while the first item's Mode_Type has fewer than 50 saved models.
        if(UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type)<50)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ModeItem item = (ModeItem)Items[i];
                // The first entry whose name equals the clicked slot's name is used.
                if (item.Mode_Name == Btn.transform.parent.name)
                {
                    UserDataHelper.InsertMode(item.Mode_Name, item.Mode_Type);
                    Items.RemoveAt(i);
                    pageSum = Items.Count / pageCount;
                    if (Items.Count % pageCount > 0)
                    {
                        pageSum += 1;
                    }
                    // With 24 items left, pageCount 12 and pageIndex 3, 2 is not above 2, so page
                    // 2 is drawn; 25 left keeps page 3; 12 or fewer go to page 1.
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
        // Deletion needs more than 10 saved models of the first item's Mode_Type.
        if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) > 10)
        {
            UguiMessageBox.Show("提示", "您确定要删除该模型吗", UguiMessageButtonStyle.OkAndCanel, (eve => 
            {
                if(eve== UguiMessageButton.Ok)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        ModeItem item = (ModeItem)Items[i];
                        if (item.Mode_Name == Btn.transform.parent.name)
                        {
                            // Only a successful delete removes the entry and redraws; a failure
                            // shows a retry message.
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
    /// 清空列表方法
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            // Each slot is hidden, named object, has both buttons turned off and its texture
            // reference dropped.
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.Find("AddBtn").gameObject.SetActive(false);
            ObjcetList[i].transform.Find("DeleteBtn").gameObject.SetActive(false);            
            ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture =null;
        }
        // Called after the texture references are cleared from every slot.
        Resources.UnloadUnusedAssets();
    }
}

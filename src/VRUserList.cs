using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pages a fixed pool of six child rows under List; each page change clears the pool and refills it
/// from Items, one row per frame.
/// </summary>
public class VRUserList : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public RectTransform List;
    public Text PageSumText;   //页码总数
    public Text PageIndexText; //当前页

    private int pageSum;  //总页数
    private bool IsNextOrPro;
    private float oldx;
    private float newx;

    public Button NextBtn;
    public Button ProBtn;
    private GameObject[] ObjcetList;
    private ArrayList Items = new ArrayList();
    private int pageCount = 6; //每页数量
    private int pageIndex = 1; //当前页

    /// <summary>
    /// List must have at least pageCount children, or GetChild throws here; any extra children are
    /// never touched.
    /// </summary>
    private void Awake()
    {
        //赋值
        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = List.GetChild(i).gameObject;
        }
        ClearList();
        NextBtn.interactable = false;
        ProBtn.interactable = false;
    }

    //刷新list,list为全部数据
    public void SetItems(ArrayList list)
    {
        // Swipes stay blocked until SetScene finishes, so a drag cannot start another page change
        // while a fill is still running.
        IsNextOrPro = false;
        // Stops any fill still running for the previous data, so old rows cannot be written over
        // the new page.
        StopAllCoroutines();
        Items = list;
        // Rounds up: 13 items with 6 per page give 13 / 6 = 2, remainder 1, so 3 pages. An empty
        // list gives 0 pages.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
        {
            pageSum++;
        }
        CreatScene(1);
    }

    /// <summary>
    /// Index is 1-based; page 3 shows Items[12] to Items[17], or fewer on the last page.
    /// </summary>
    private void CreatScene(int Index)
    {
        PageSumText.text = string.Format("共{0}页", pageSum);
        PageIndexText.text = Index.ToString();
        pageIndex = Index;

        // With no pages both buttons stay off and the pool stays empty.
        if (pageSum == 0)
        {
            NextBtn.interactable = false;
            ProBtn.interactable = false;
        }
        else
        {
            NextBtn.interactable = true;
            ProBtn.interactable = true;
            if (pageIndex == pageSum)
            {
                NextBtn.interactable = false;
            }
            if (pageIndex == 1)
            {
                ProBtn.interactable = false;
            }
        }

        ClearList();
        ArrayList templist = new ArrayList();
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
        StartCoroutine(SetScene(templist));
    }

    //填充列表
    private IEnumerator SetScene(ArrayList templist)
    {
        // The first fill waits one frame, so the cleared rows are shown for a frame before new
        // content appears.
        yield return null;
        int pindex = 0;
        for (int i = 0; i < templist.Count; i++)
        {
            // Every entry must be a VRUserItem; the cast is outside the try, so any other type
            // ends the coroutine and leaves swiping blocked.
            VRUserItem temp = (VRUserItem)templist[i];
            // If a row lacks one of the named children, that item is skipped, and pindex does not
            // advance, so the next item goes into the same row.
            try
            {
                ObjcetList[pindex].name = temp.Id;
                ObjcetList[pindex].transform.FindChild("NameText").GetComponent<Text>().text = "姓名：" + temp.Name;
                ObjcetList[pindex].transform.FindChild("PhoneText").GetComponent<Text>().text = "手机号码：" + temp.PhoneNumber;
                ObjcetList[pindex].transform.FindChild("Password").GetComponent<Text>().text = "邀请码：" + temp.Password;
                ObjcetList[pindex].transform.FindChild("StateText").GetComponent<Text>().text = temp.State;
                ObjcetList[pindex].SetActive(true);
                pindex++;
            }
            catch
            {
            }
            yield return null;
        }
        // Swipes are allowed again only once every row of the page is filled.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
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
            // Needs more than 20 pixels of horizontal travel; a drag to the right goes to the
            // previous page, a drag to the left goes to the next.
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
        // Does nothing on the last page, and also when there are no pages.
        if (pageIndex + 1 <= pageSum)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // The list slides 500 units left over 0.3 s, the next page is built, and then the list
            // snaps back to x = 0 with no animation.
            List.transform.DOLocalMoveX(-500, 0.3f).OnComplete(() =>
            {
                CreatScene(pageIndex + 1);
                List.transform.DOLocalMoveX(0, 0f);
                // Sets the buttons again for the page edges, as CreatScene does.
                NextBtn.interactable = pageIndex < pageSum;
                ProBtn.interactable = pageIndex > 1;
            });
        }
    }

    public void ProPage()
    {
        if (pageIndex - 1 >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Same as NextPage, with the slide going right.
            List.transform.DOLocalMoveX(500, 0.3f).OnComplete(() =>
            {
                CreatScene(pageIndex - 1);
                List.transform.DOLocalMoveX(0, 0f);
                NextBtn.interactable = pageIndex < pageSum;
                ProBtn.interactable = pageIndex > 1;
            });
        }
    }

    public void ClearList()
    {
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            // The Password text is not cleared here; it is hidden while its row is inactive and
            // written again before the row is shown.
            ObjcetList[i].transform.FindChild("NameText").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("PhoneText").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("StateText").GetComponent<Text>().text = string.Empty;
        }
        Resources.UnloadUnusedAssets();
    }
}

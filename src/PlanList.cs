/*
 * Shows saved plans one page at a time in a fixed pool of row objects, sized in Awake from the
 * screen height. SetItems stores the plans and page count, CreatList sets the page buttons and
 * slices out one page, and the SetList coroutine fills the pooled rows with each plan's scene
 * image and details. Page changes come from the buttons or a horizontal swipe, which slide the
 * list out with DOTween before rebuilding it. The row buttons delete, restore, share or show the
 * paving of the plan named in the row's "id*name" object name.
 */
using System.Collections;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Security.Cryptography;
using Mono.Data.Sqlite;
using UnityEngine.EventSystems;

/// <summary> 
/// 方案列表信息 
/// </summary>
public struct PlanItem {

    /// <summary>
    /// Joined with Plan_Name as "id*name" to name the row that shows this plan.
    /// </summary>
    public string Plan_Id;
    /// <summary>
    /// 方案名字
    /// </summary>
    public string Plan_Name;

    /// <summary>
    /// 场景编号 
    /// </summary>
    public string Scene_Number;
    /// <summary>
    /// 文件路径
    /// </summary>
    public string Plan_Path;
    /// <summary>
    /// 保存时间 
    /// </summary>
    public string Plan_Time;

    /// <param name="plan_name">方案名字</param>
    /// <param name="scene_number">场景编号</param>
    /// <param name="plan_path">方案文件夹路径</param>
    /// <param name="plan_time">方案保存时间</param>
    public PlanItem(string plan_id, string plan_name, string scene_number, string plan_path, string plan_time) {
        this.Plan_Id = plan_id;
        this.Plan_Name = plan_name;
        this.Scene_Number = scene_number;
        this.Plan_Path = plan_path; 
        this.Plan_Time = plan_time;
    }
}

/// <summary>
/// 方案列表管理
/// </summary>
public class PlanList : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

    /// <summary>
    /// The full list of PlanItem values from SetItems; each page is a slice of it.
    /// </summary>
    private ArrayList Items = new ArrayList();


    //需要显示的物体
    public RectTransform PList;

    public Text PageSumText;
    public Text PageIndexText;

    /// <summary>
    /// Number of pages, rounded up: 12 plans at 5 per page give 3, and an empty list gives 0.
    /// </summary>
    private int pageSum;
    /// <summary>
    /// Rows per page; Awake replaces this with a value computed from the screen height.
    /// </summary>
    private int pageCount = 5;
    private int pageIndex = 1;

    
    /// <summary>
    /// 分享编辑得到的文件路径
    /// </summary>
    public string ShareImagePath;

    /// <summary>
    /// True only while no page is loading or sliding; OnEndDrag ignores swipes while it is false.
    /// </summary>
    private bool IsNextOrPro;
    private float oldx; 
     
    
    private float newx; 

    public Button NextBtn;
    public Button ProBtn;

    /// <summary>
    /// The pooled row objects, one per row of a page, reused for every page.
    /// </summary>
    GameObject[] ObjcetList; 

    public GameObject SharePanel;
    RaycastHit2D hit;

    /// <summary>
    /// pageCount is the usable height divided by 100 per row, rounded down. With a scaled height of
    /// 1080, offsetMax.y of -60 and offsetMin.y of 20, (1080 - 70 - 20 - 130) / 100 = 8.6 gives 8
    /// rows. PList needs at least that many children, since GetChild reads one per row; children
    /// beyond that are destroyed.
    /// </summary>
    void Awake() { 

        //计算一个可以显示几个 
        pageCount = Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(PList.transform.parent.GetComponent<RectTransform>().offsetMax.y - 10) - Mathf.Abs(PList.transform.parent.GetComponent<RectTransform>().offsetMin.y) - 130) / 100);
        ObjcetList = new GameObject[pageCount];

        for (int i = pageCount; i < PList.childCount; i++) {
            Destroy(PList.GetChild(i).gameObject);
        } 

        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++) {
            ObjcetList[i] = PList.GetChild(i).gameObject;
        }

        PList.sizeDelta = new Vector2(0, 0);
        
        // Starts with every pooled row hidden and blank until SetItems fills a page.
        ClearList(); 
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Remembers where the swipe began so OnEndDrag can compare it with where it ends.
        oldx = eventData.position.x; 
    }

    /// <summary>
    /// Empty, but implementing IDragHandler makes this object the target of the begin and end drag
    /// events.
    /// </summary>
    public void OnDrag(PointerEventData eventData) { }

    public void OnEndDrag(PointerEventData eventData) {
        if (IsNextOrPro) { //当不在动画的时候执行拖拽事件
            newx = eventData.position.x;
            // A move of more than 20 pixels to the right goes back a page and more than 20 to the
            // left goes forward. For example, x 300 to 350 gives -50 and calls ProPage; smaller
            // moves are ignored.
            if (oldx - newx < -20) {
                ProPage();
            }
            else if (oldx - newx > 20) {
                NextPage(); 
            }
        } 
    }

    void Update() {
        // While the share panel is open, a left click whose 2D raycast hits nothing, or hits
        // something not named ShareBox, closes the panel and clears ShareImagePath.
        if (SharePanel.activeSelf) {
            if (Input.GetMouseButtonDown(0)) {
                hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
                if (hit.collider == null) {
                    SharePanel.SetActive(false);
                    ShareImagePath = string.Empty;
                }
                else if (hit.collider.gameObject.name != "ShareBox") {
                    SharePanel.SetActive(false);
                    ShareImagePath = string.Empty;
                }
            }
        }
    }

    /// <summary> 
    /// 设置方案列表内容
    /// </summary>
    public void SetItems(ArrayList list) { 

        //分割方案场景
        IsNextOrPro = false; 
        // Stops any page fill still running, together with every other coroutine on this
        // component, before the list is replaced.
        StopAllCoroutines();
        this.Items = list;
        // Rounds up: 11 plans at 5 per page leave a remainder, giving 3 pages. An empty list gives
        // 0, and pageCount must be nonzero for this division.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0) {
            pageSum = pageSum + 1;
        } 
        CreatList(1);
    } 

    /// <summary> 
    /// 创建方案列表 
    /// </summary>
    void CreatList(int Index) {
        PageSumText.text = string.Format("共{0}页", pageSum);
        PageIndexText.text = Index.ToString();
        pageIndex = Index;

        // With no pages both buttons are off. Otherwise Next is off on the last page and Previous
        // on the first, so a single page disables both.
        if (pageSum == 0) {
            NextBtn.GetComponent<Button>().interactable = false;
            ProBtn.GetComponent<Button>().interactable = false;
        }
        else {
            NextBtn.GetComponent<Button>().interactable = true;
            ProBtn.GetComponent<Button>().interactable = true;
            if (pageIndex == pageSum) {
                NextBtn.GetComponent<Button>().interactable = false;
            }
            if (pageIndex == 1) {
                ProBtn.GetComponent<Button>().interactable = false;
            }
        }
         
        ClearList();
        ArrayList templist = new ArrayList();
        // Page Index covers items (Index - 1) * pageCount through Index * pageCount - 1, e.g. page
        // 2 at 5 per page takes items 5 to 9, or fewer on the last page.
        for (int i = (Index - 1) * pageCount; i < Index * pageCount; i++) {
            if (i < Items.Count) {
                templist.Add(Items[i]);
            }
            else {
                break;
            }
        }
        // Started by name, so the loop of the page shown before can be stopped by the same name
        // and writes no slots of this page.
        StopCoroutine("SetList");
        StartCoroutine("SetList", templist); 
    }

    IEnumerator SetList(ArrayList templist) {

        // Waits one frame after ClearList before filling rows.
        yield return 0; 
        WWW LoadTexture = null;
        int pindex = 0;
        for (int i = 0; i < templist.Count; i++) {

            PlanItem temp = (PlanItem)templist[i];
            LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(temp.Plan_Path + "/SceneImage.jpg"));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error)) {

                // Scales the image to 90 pixels high and keeps its aspect ratio, e.g. 1600×900
                // gives a width of 160.
                int width = Mathf.FloorToInt(LoadTexture.texture.width * 90f / LoadTexture.texture.height);
                ObjcetList[pindex].transform.Find("PlanImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, width, 90);
                // The row name "id*name" is how the row buttons find the plan again.
                ObjcetList[pindex].name = temp.Plan_Id + "*" + temp.Plan_Name;
                // The number counts every plan on this page in order, including any whose image
                // failed to load.
                ObjcetList[pindex].transform.Find("PlanNumber").GetComponent<Text>().text = "方案：" + (i + 1);
                ObjcetList[pindex].transform.Find("SceneNumber").GetComponent<Text>().text = temp.Scene_Number;
                ObjcetList[pindex].transform.Find("ProductShare").GetComponent<Button>().interactable = false;
                ObjcetList[pindex].transform.Find("PlanTime").GetComponent<Text>().text = temp.Plan_Time;

                ObjcetList[pindex].SetActive(true);

                // pindex advances only on a successful load, so a plan whose image fails is not
                // shown and leaves no empty row.
                pindex++; 
            }
            else {
                Debug.Log(LoadTexture.error); 
            } 
            LoadTexture.Dispose();
        }

        LoadTexture = null;
        // Swipes are accepted again only after the whole page has been filled.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }

    public void NextPage() {
        if (pageIndex + 1 <= pageSum) {

            IsNextOrPro = false; 
            NextBtn.interactable = false; 
            ProBtn.interactable = false; 
            // Slides the list 900 units left over 0.3 seconds, then builds the next page and snaps
            // back to x 0 with a zero-length tween; CreatList then sets the buttons again.
            PList.transform.DOLocalMoveX(-900.0f, 0.3f).OnComplete(() => {
                CreatList(pageIndex + 1);
                PList.transform.DOLocalMoveX(0, 0);
            });
        }
    }

    public void ProPage() { 

        if (pageIndex - 1 >= 1) {
             
            IsNextOrPro = false;
             
            NextBtn.interactable = false;
            ProBtn.interactable = false; 
             
            // Mirror of NextPage: slides right and builds the previous page.
            PList.transform.DOLocalMoveX(900.0f, 0.3f).OnComplete(() => {
                CreatList(pageIndex - 1);
                PList.transform.DOLocalMoveX(0, 0);
            });
        }
    } 

    /// <summary>
    /// 删除一个方案 
    /// </summary>
    public void DeleteItem(Button Btn) {

        // Nothing changes until the user confirms with OK.
        UguiMessageBox.Show("提示", "您确定要删除该方案吗", UguiMessageButtonStyle.OkAndCanel, (MessageButton) => {
            if (MessageButton == UguiMessageButton.OK) {
                // The plan is found by the name part of the row's "id*name", and only the first
                // plan with that name is handled.
                string temname = Btn.transform.parent.name.Split('*')[1]; 
                for (int index = 0; index < Items.Count; index++) {
                    PlanItem temp = (PlanItem)Items[index];
                    if (temp.Plan_Name == temname) {
                        // The list and page count change only once the database delete succeeds.
                        if (UserDataHelper.DeletePlan(temname)) {
                            Items.RemoveAt(index);
                            pageSum = Items.Count / pageCount;
                            if (Items.Count % pageCount > 0) {
                                pageSum = pageSum + 1;
                            }

                            // After the record is deleted, the plan folder and the zip file beside
                            // it are removed from disk.
                            string temppath = temp.Plan_Path;
                            string zippath = temp.Plan_Path + ".zip"; 
                            if (Directory.Exists(temppath)) {
                                Directory.Delete(temppath, true);
                            }
                            if (File.Exists(zippath)) {
                                File.Delete(zippath); 
                            }
                             
                            // Chooses the page to show. With pageCount 5, deleting down to 11
                            // plans on page 3 keeps page 3 since 2.2 > 2, and deleting down to 10
                            // moves to page 2 since 2 is not > 2. With 5 or fewer plans it goes to
                            // page 1.
                            if ((float)Items.Count / pageCount > 1) {
                                if ((float)Items.Count / pageCount > pageIndex - 1) {
                                    CreatList(pageIndex);
                                }
                                else {
                                    CreatList(pageIndex - 1);
                                }
                            }
                            else {
                                CreatList(1);
                            }
                        }
                        else {
                            UguiMessageBox.Show("提示", "删除方案失败，请重试"); 
                        } 
                        break; 
                    }
                } 
                Resources.UnloadUnusedAssets();
            }
        }); 
    }
    
    /// <summary>
    /// 还原一个方案 
    /// </summary>
    public void RestorePlan(Button Btn) {
        string scenename = Btn.transform.parent.Find("SceneNumber").GetComponent<Text>().text;
        // Restoring needs the scene's .unity3d file in the scene folder; otherwise the user is
        // told to download it.
        if (File.Exists(GlobeClass.GetScene_Path() + "/" + scenename + ".unity3d")) {
            string temname = Btn.transform.parent.name.Split('*')[1];
            // These static values are set before the scene load starts.
            PlanController.IsLoadPlan = true;
            PlanController.LoadPlanName = temname;
            UguiWaitingBox.Show("加载中..."); 
            StartCoroutine(LoadScene(scenename)); 
        }
        else {
            UguiMessageBox.Show("提示", "您尚未下载该方案所需的场景，请去下载"); 
        }
    }

    IEnumerator LoadScene(string scenenum) { 
        // 读取出保存的文件 
        using (WWW LoadFile = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetScene_Path() + "/" + scenenum + ".unity3d"))) {
            yield return LoadFile;
            if (string.IsNullOrEmpty(LoadFile.error)) {

                // The file contents are read out as a Version string and the asset bundle bytes
                // AbByte.
                MySceneFile msf = PressData.ByteToStruct(LoadFile.bytes);
                DataTable table = DataHelper.SelectSceneBySceneNumber(scenenum);
                string SceneVersion = string.Empty;
                // With exactly one database row for the scene, its scene_version must equal the
                // file's version. With none or several rows, the file's own version is used, so
                // the check passes.
                if (table.Rows.Count == 1) {
                    SceneVersion = table.Rows[0]["scene_version"].ToString();
                }
                else {
                    SceneVersion = msf.Version;
                }
                if (msf.Version == SceneVersion) {
                    // The bundle is built from the file bytes and stored in
                    // PeiZhuanController.SceneTemp before the level named by the scene number
                    // loads.
                    PeiZhuanController.SceneTemp = AssetBundle.CreateFromMemoryImmediate(msf.AbByte);
                    yield return Application.LoadLevelAsync(scenenum);
                }
                else {
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "该场景文件已经更新，无法还原方案！"); 
                }
            }
            else {
                UguiWaitingBox.Close(); 
                UguiMessageBox.Show("提示", LoadFile.error);
            }
        }
    }

    /// <summary>
    /// 显示对应铺贴 
    /// </summary>
    public void ShowProductList(Button Btn) {
        // Opens the paving list for this plan's folder through the ManagePaving instance stored in
        // its Awake.
        string temname = Btn.transform.parent.name.Split('*')[1]; 
        string path = GlobeClass.GetUserPlan_Path() + "/" + temname; 
        ManagePaving.UserPaving.LoadPaving(path);
    } 
     
    /// <summary>
    /// 清空列表
    /// </summary>
    void ClearList() { 
        //提前清空 
        for (int i = 0; i < ObjcetList.Length; i++) {
            // Every pooled row is hidden and blanked, so a short page shows no rows left over from
            // the page before.
            ObjcetList[i].SetActive(false); 
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.Find("PlanNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("PlanTime").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("PlanImage").GetComponent<Image>().sprite = null;
        }
        Resources.UnloadUnusedAssets();
    } 

    /// <summary>
    /// 分享一个方案截图
    /// </summary>
    public void SharePlanImage(Button Btn) {
        string temname = Btn.transform.parent.name.Split('*')[1];
        for (int i = 0; i < Items.Count; i++) {
            PlanItem temp = (PlanItem)Items[i];
            if (temp.Plan_Name == temname) {
                // ShareImagePath is kept while the share panel is open, and Update clears it when
                // an outside click closes the panel.
                ShareImagePath = temp.Plan_Path + "/SceneImage.jpg";
                ShareController.CreatShare(ShareImagePath); 
            }
        }
    } 
};

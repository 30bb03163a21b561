/*
 * Shows scene records as a paged grid of reusable slot objects: the user pages with buttons or a
 * horizontal swipe, downloads scene files, deletes local copies, views a large preview and opens a
 * scene. Awake sizes the grid and keeps one slot per page position. SetItems takes the record
 * list, CreatScene picks one page's slice, and the SetScene coroutine fills one slot per frame.
 * Each filled slot is renamed to its Scene_ID, and the click handlers use that name to find the
 * record again. Downloads store the bundle bytes with the record's version, so opening a local
 * file can detect that it is out of date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class ProductSceneList : MonoBehaviour, IDragHandler,IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{
    public RectTransform SList;
    public Text PageText;
    /// <summary>
    /// Number of pages, the ceiling of Items.Count over pageCount; 0 when there are no items.
    /// </summary>
    private int pageSum;
    /// <summary>
    /// Slots per page; Awake replaces the 8 with four times the number of rows that fit.
    /// </summary>
    private int pageCount = 8;
    private  int pageIndex=1;
    /// <summary>
    /// Gate for swipe paging: cleared when a page change or a new list starts, and set again only
    /// after SetScene has filled the page.
    /// </summary>
    private bool IsNextOrPro;
    public Button NextBtn;
    public Button ProBtn;
    private ArrayList Items = new ArrayList();
    private float oldx;
    private float newx;
    /// <summary>
    /// "AllScene" keeps a deleted item in the list as downloadable; any other value removes it from
    /// the list.
    /// </summary>
    private string Type = string.Empty;
    /// <summary>
    /// One slot per page position, reused for every page; index i shows the i-th successfully
    /// filled item of the current page.
    /// </summary>
    private GameObject[] ObjcetList;

    /// <summary>
    /// Slot whose file is downloading; while it is non-null, Update drives its progress bar from
    /// LoadFileWWW.
    /// </summary>
    private GameObject DownLoadObject;
    private WWW LoadFileWWW;

    public GameObject BackCollider;

    private void Awake()
    {
        // Rows that fit: usable height after the parent's top and bottom offsets and a 170 margin,
        // divided by 160 per row. E.g. height 1080 with offsets 100 and 50 gives
        // (1080-100-50-170)/160 = 4.75, floored to 4.
        int RowCount =Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(SList.parent.GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(SList.parent.GetComponent<RectTransform>().offsetMin.y)-170.0f)/160.0f);
        // The grid has four columns, so 4 rows give 16 slots per page.
        pageCount = RowCount *4;
        // Surplus slots are destroyed; at least pageCount children must already exist, or GetChild
        // below fails.
        for (int i = pageCount; i < SList.childCount; i++)
        {
            Destroy(SList.GetChild(i).gameObject);
        }
        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = SList.GetChild(i).gameObject;
        }

        // The first value is the grid's width across four columns and the second its height over
        // RowCount rows; sizeDelta takes them in that order.
        float width = 4*SList.GetComponent<GridLayoutGroup>().cellSize.x + 3 * SList.GetComponent<GridLayoutGroup>().spacing.x;
        float height = RowCount * SList.GetComponent<GridLayoutGroup>().cellSize.y + (RowCount - 1) * SList.GetComponent<GridLayoutGroup>().spacing.y;
        // E.g. cells of 200x150 with spacing 10 and 4 rows give 4*200+3*10 = 830 by 4*150+3*10 =
        // 630.
        SList.sizeDelta = new Vector2(width, height);  
        // Must come after ObjcetList is filled, since ClearList walks that array.
        ClearList();
        NextBtn.gameObject.SetActive(false);
        ProBtn.gameObject.SetActive(false);
    }
    public void SetItems(ArrayList list, string type)
    {
        Type = type;
        IsNextOrPro = false;
        // Stops every coroutine this component started, so an unfinished fill for the old list
        // cannot write into the slots.
        StopAllCoroutines();
        Items = list;
        // Ceiling division: 17 items at 16 per page give 1 with remainder 1, so 2 pages; an empty
        // list gives 0.
        this.pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
        {
            this.pageSum++;
        }
        CreatScene(1);
    }
    private void CreatScene(int Index)
    {
        PageText.text = Index.ToString()+"/"+pageSum.ToString();
        pageIndex = Index;
        // With no pages both buttons hide and the label reads 1/0. Otherwise Next hides on the
        // last page and Previous on the first, so a single page shows neither.
        if (pageSum == 0)
        {
            NextBtn.gameObject.SetActive(false);
            ProBtn.gameObject.SetActive(false);
        }
        else
        {
            NextBtn.gameObject.SetActive(true);
            ProBtn.gameObject.SetActive(true);
            if (pageIndex == pageSum)
            {
                NextBtn.gameObject.SetActive(false);
            }
            if (pageIndex == 1)
            {
                ProBtn.gameObject.SetActive(false);
            }
        }
          
        ClearList();
        ArrayList TempList = new ArrayList();
        // Takes items (Index-1)*pageCount up to Index*pageCount-1 and stops at the list end; page
        // 2 at 16 per page covers items 16 to 31.
        for (int i = (Index - 1) * pageCount; i < Index * pageCount; i++)
        {
            if (i < Items.Count)
            {
                TempList.Add(Items[i]);
            }
            else
            {
                break;
            }
        }
        // The fill is started by name so that this by-name stop can cancel a fill still running
        // for the previous page.
        StopCoroutine("SetScene");
        StartCoroutine("SetScene", TempList);
    }
    private IEnumerator SetScene(ArrayList templist)
    {
        // Waits a frame before filling, then gives each item its own frame so a large page does
        // not stall a single frame.
        yield return null;
        int pindex = 0;


        // pindex advances only when an item fills without an exception, so a failing item is
        // skipped and the next one takes its slot.
        for (int i = 0; i < templist.Count; i++)
        {

            SceneInformation temp = (SceneInformation)templist[i];
            try
            {
                Texture2D texture = GlobeClass.LoadTextureByPath(GlobeClass.GetApp_FilePath() + "/" + temp.Scene_Image);
                // A local file at Scene_Path means the scene is downloaded, so Delete shows;
                // otherwise DownLoad shows. ItemClick later relies on which of the two is visible.
                if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + temp.Scene_Path))
                {
                    ObjcetList[pindex].transform.FindChild("DownLoad").gameObject.SetActive(false);
                    ObjcetList[pindex].transform.FindChild("Delete").gameObject.SetActive(true);
                }
                else
                {
                    ObjcetList[pindex].transform.FindChild("DownLoad").gameObject.SetActive(true);
                    ObjcetList[pindex].transform.FindChild("Delete").gameObject.SetActive(false);
                }
                if (temp.Istour == "0")
                {
                    ObjcetList[pindex].transform.FindChild("360Label").gameObject.SetActive(false);
                }
                else
                {
                    ObjcetList[pindex].transform.FindChild("360Label").gameObject.SetActive(true);
                }

                ObjcetList[pindex].transform.FindChild("Area").gameObject.SetActive(true);
                ObjcetList[pindex].transform.FindChild("Area/Text").GetComponent<Text>().text = temp.Area + "m²";

                ObjcetList[pindex].transform.Find("SceneImage").GetComponent<RawImage>().texture = texture;
                // The slot name carries the scene ID that DeleteScene, LoadSceneFile, LoadScene
                // and ShowBigImage read back.
                ObjcetList[pindex].name = temp.Scene_ID;
                ObjcetList[pindex].transform.FindChild("SceneNumber").GetComponent<Text>().text = "编号：" + temp.Scene_Number;
                ObjcetList[pindex].SetActive(true);
                pindex++;
            }
            catch
            {
            }

            yield return null;

        }
        // Swipes are accepted again only now, after the whole page is filled; then assets that
        // nothing references any more are unloaded.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }
    /// <summary>
    /// Left empty; implementing IDragHandler makes the event system treat this object as the drag
    /// target, which is what delivers the begin and end drag calls.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsNextOrPro)
        {
            newx = eventData.position.x;
            // A positive difference means the pointer moved left. E.g. oldx 300 and newx 350 give
            // -50, so the previous page opens; moves of 20 pixels or less do nothing.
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
        // Does nothing on the last page. The list slides 900 left in 0.3 s, then the next page is
        // built and the list snaps back to 0 at once; the page index is read when the tween
        // completes.
        if (pageIndex + 1 <= pageSum)
        {
            // Buttons come back when the tween ends, but swiping stays off until SetScene sets
            // IsNextOrPro again.
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            SList.transform.DOLocalMoveX(-900f, 0.3f, true).OnComplete(delegate
            {
                CreatScene(pageIndex + 1);
                SList.transform.DOLocalMoveX(0f, 0f, true);
                NextBtn.interactable = true;
                ProBtn.interactable = true;
            });
        }
    }
    /// <summary>
    /// Mirrors NextPage: does nothing on page 1 and slides right by 900, so the old page leaves
    /// toward the right.
    /// </summary>
    public void ProPage()
    {
        if (pageIndex - 1 >= 1)
        {

            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            SList.transform.DOLocalMoveX(900f, 0.3f, true).OnComplete(delegate
            {
                CreatScene(pageIndex-1);
                SList.transform.DOLocalMoveX(0f, 0f, true);
                NextBtn.interactable = true;
                ProBtn.interactable = true;
            });
        }
    }
    private void DeleteScene(Button Btn)
    {
        // Runs only when the user confirms. The slot, which is the button's parent, is named with
        // the Scene_ID, and that selects the record whose local file is deleted.
        UguiMessageBox.Show("提示","您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel,delegate (UguiMessageButton MessageButton) { 
            if (MessageButton == UguiMessageButton.Ok)
            {
            string SceneId = Btn.transform.parent.name;
            for (int i = 0; i < Items.Count; i++)
            {

                SceneInformation temp = (SceneInformation)Items[i];
                if (temp.Scene_ID == SceneId)
                {
                    File.Delete(GlobeClass.GetApp_FilePath() +"/"+ temp.Scene_Path);
                    // In AllScene mode the item stays listed and only swaps Delete for DownLoad;
                    // otherwise it leaves the list and the page is rebuilt.
                    if (Type == "AllScene")
                    {
                        Btn.transform.parent.FindChild("DownLoad").gameObject.SetActive(true);
                        Btn.gameObject.SetActive(false);
                    }
                    else
                    {
                        Items.RemoveAt(i);
                        this.pageSum = Items.Count / pageCount;
                        if (Items.Count % pageCount > 0)
                        {
                            this.pageSum++;
                        }
                        // Page choice after removal, at 16 per page: 33 items on page 3 leaves 32,
                        // and 32/16 = 2 is not above pageIndex-1 = 2, so page 2; 20 items on page
                        // 2 leaves 19, 1.19 > 1, so page 2 stays; 17 on page 2 leaves 16, 16/16 =
                        // 1 is not above 1, so page 1.
                        if ((float)Items.Count / (float)pageCount > 1)
                        {
                            if ((float)Items.Count / (float)pageCount > pageIndex - 1)
                            {
                                CreatScene(pageIndex);
                            }
                            else
                            {
                                CreatScene(pageIndex - 1);
                            }
                        }
                        else
                        {
                            CreatScene(1);
                        }     
                    }
                    // Only the first record with a matching ID is handled.
                    break;
                }
            }
        }
        });
    }
    public void ItemChildClick(Button Btn)
    {
        // Dispatches on the child button's name, and any other name is ignored. DownLoad only
        // fetches the file and leaves the scene closed.
        switch (Btn.name)
        {
            case "DownLoad":
                StartCoroutine(LoadSceneFile(Btn.transform.parent.gameObject, false));
                break;
            case "Delete":
                DeleteScene(Btn);
                break;
        }
    }

    private IEnumerator LoadSceneFile(GameObject obj, bool IsOpen)
    {
        // Input is blocked for the whole download: a backing collider is shown and the current
        // event system is disabled. The captured ES is the one re-enabled at the end.
        BackCollider.SetActive(true);
        EventSystem ES = EventSystem.current;
        EventSystem.current.enabled = false;
        // The slot name holds the scene ID; with no matching row nothing is fetched and input is
        // simply restored.
        DataTable SceneData = DataHelper.SelectSceneBySceneId(obj.name);
        yield return null;
        if (SceneData.Rows.Count > 0)
        {
         
            string address = SceneData.Rows[0]["scene_url"].ToString();
            string path = SceneData.Rows[0]["scene_path"].ToString();
            string Sceneversion = SceneData.Rows[0]["scene_version"].ToString();
            LoadFileWWW = new WWW(address);

            DownLoadObject = obj;

            DownLoadObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(true);
            yield return LoadFileWWW;
            UguiWaitingBox.Close();
            if (string.IsNullOrEmpty(LoadFileWWW.error))
            {
                string FilePath = GlobeClass.GetApp_FilePath() + "/" + path;
                // The bytes are stored with the row's scene_version, which LoadScene later
                // compares with the database to spot an outdated file.
                File.WriteAllBytes(FilePath, PressData.StructToByte(new MySceneFile(LoadFileWWW.bytes,Sceneversion)));
             
                DownLoadObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(false);
                DownLoadObject.transform.FindChild("DownLoad").gameObject.SetActive(false);
                DownLoadObject.transform.FindChild("Delete").gameObject.SetActive(true);

                // When opening, the bundle just downloaded is handed over and the level named by
                // scene_number loads; the product ID moves to LoadProduct and Product's is
                // cleared.
                if (IsOpen)
                {
                    SendMessageToServer.SendSceneMessage(SceneData.Rows[0]["id"].ToString());

                    string Name = SceneData.Rows[0]["scene_number"].ToString();
                    PeiZhuanController.SceneTemp = LoadFileWWW.assetBundle;
                    LoadProduct.ProductId = Product.ProductId;
                    Product.ProductId = string.Empty;
                    PSBLoadProduct.ParentName = Name;                   
                    yield return Application.LoadLevelAsync(Name);
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "DownFileError:" + LoadFileWWW.error);
            }
            DownLoadObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(false);
            LoadFileWWW.Dispose();
        }
        DownLoadObject = null;

        
        BackCollider.SetActive(false);
        ES.enabled = true;
    }
    void Update()
    {
        // The fill runs from 1 down to 0 as the download advances: at progress 0.25 it is 0.75.
        if (DownLoadObject != null)
        {
            DownLoadObject.transform.FindChild("DownLoadPanel/FillArea").GetComponent<Image>().fillAmount = 1 - LoadFileWWW.progress;
        }


    }
    public void ItemClick(Button Btn)
    {
        // A hidden DownLoad child means the file was found locally, so the scene opens directly;
        // otherwise it is downloaded and then opened.
        if (!Btn.transform.FindChild("DownLoad").gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadScene(Btn.gameObject));
        }
        else
        {
            StartCoroutine(LoadSceneFile(Btn.gameObject, true));
        }
    }
    private IEnumerator LoadScene(GameObject obj)
    {
        DataTable tmpDt = DataHelper.SelectSceneBySceneId(obj.name);
        string sceneURL_new = "file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/"+ tmpDt.Rows[0]["scene_path"].ToString());

        string Name = tmpDt.Rows[0]["scene_number"].ToString();
        UguiWaitingBox.Show("加载场景...");
        yield return null;
        using (WWW LoadFile = new WWW(sceneURL_new))
        {
            yield return LoadFile;           

            if (string.IsNullOrEmpty(LoadFile.error))
            {              
                MySceneFile msf = PressData.ByteToStruct(LoadFile.bytes);

                // A stored version equal to the database's opens the scene; a different one asks
                // the user and, if confirmed, downloads the file again and opens it.
                if (msf.Version==tmpDt.Rows[0]["scene_version"].ToString())
                {
                    SendMessageToServer.SendSceneMessage(tmpDt.Rows[0]["id"].ToString());
                    PeiZhuanController.SceneTemp = AssetBundle.CreateFromMemoryImmediate(msf.AbByte);
                    LoadProduct.ProductId = Product.ProductId;
                    Product.ProductId = string.Empty;
                    PSBLoadProduct.ParentName = Name;
                    yield return Application.LoadLevelAsync(Name);
                }
                else
                {
                    
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton btn) { 
                        {
                            if (btn == UguiMessageButton.Ok)
                            {
                                StartCoroutine(LoadSceneFile(obj, true));
                            }
                        };
                    });
                 

                }
            }
            else
            {
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "LoadSceneError:" + LoadFile.error);
            }
        }

    }
    public void ShowBigImage(Button Btn)
    {
        string Id = Btn.transform.parent.name;
        // Large images are cached in the temp folder under the scene ID plus .jpg; a cached file
        // is shown without contacting the server.
        string path = GlobeClass.GetApp_Temp() + "/" + Id + ".jpg";
        if (File.Exists(path))
        {
            uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(path),
            Btn.transform.parent.FindChild("SceneNumber").GetComponent<Text>().text);
        
        }
        else
        {
            StartCoroutine(LoadBigImage(Id, path, Btn.transform.parent.FindChild("SceneNumber").GetComponent<Text>().text));

        }
    }
    private IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText)
    {
        UguiWaitingBox.Show("获取数据...");
        WWWForm form = new WWWForm();
        form.AddField("a", "showsceneimage");
        form.AddField("sceneid", Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, form);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The server answers with the literal text null when there is no image. Any other body
            // is saved to the cache path and shown, and a failure there shows an error message.
            if (NetworkObject.text == "null")
            {
                UguiMessageBox.Show("提示", "没有找到文件");
            }
            else
            {
                try
                {
                    File.WriteAllBytes(ImagePath, NetworkObject.bytes);
                    uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(ImagePath), TitleText);
                }
                catch
                {
                    UguiMessageBox.Show("提示", "文件获取失败");
                }
                
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "文件获取失败,请检查网络连接");
        }
    }
    /// <summary>
    /// Returns every slot to its hidden, empty state and renames it so no stale scene ID remains,
    /// then unloads assets that nothing references.
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.FindChild("SceneNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("DownLoad").gameObject.SetActive(false);
            ObjcetList[i].transform.FindChild("Delete").gameObject.SetActive(false);
            ObjcetList[i].transform.FindChild("SceneImage").GetComponent<RawImage>().texture = null;
            ObjcetList[i].transform.FindChild("Area/Text").GetComponent<Text>().text = string.Empty;
        }
        Resources.UnloadUnusedAssets();
    }
}

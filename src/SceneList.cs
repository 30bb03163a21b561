using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using System.IO;
using System.Data;

/// <summary>
/// Shows Items one page at a time over a fixed pool of cells taken from SList's children, and
/// handles swipe paging, download, delete, opening and previews.
/// </summary>
public class SceneList : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{

    public RectTransform SList;
    public Text PageText;
    private int pageCount = 6;
    private int pageIndex = 1;
    private int pageSum;
    ArrayList Items = new ArrayList();
    private bool IsNextOrPro = false;
    private float oldx;
    private float newx;

    public Button NextBtn;
    public Button ProBtn;
    GameObject[] ObjcetList;

    string Type = string.Empty;

    private GameObject DownLoadObject;
    private WWW LoadFileWWW;

    public GameObject BackCollider;

    void Awake()
    {
        // Works out how many 220-unit rows fit in the scaled height after the parent's top and
        // bottom offsets. With 1080 height and 100 + 100 offsets, floor(880 / 220) = 4 rows, so a
        // page holds 12 cells.
        int Row = Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(SList.parent.GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(SList.parent.GetComponent<RectTransform>().offsetMin.y)) / 220f);
        pageCount = Row * 3;
        // The page can never hold more cells than the children SList already has; the extra
        // children are destroyed.
        if(pageCount > SList.childCount)
        {
            pageCount = SList.childCount;
        }
        ObjcetList = new GameObject[pageCount];
        for(int i=pageCount;i<SList.childCount;i++)
        {
            Destroy(SList.GetChild(i).gameObject);
        }
        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = SList.GetChild(i).gameObject;
        }
        float SListWidth = 3 * SList.GetComponent<GridLayoutGroup>().cellSize.x + 2 * SList.GetComponent<GridLayoutGroup>().spacing.x;
        float SListHeight = Row * SList.GetComponent<GridLayoutGroup>().cellSize.y + (Row - 1) * SList.GetComponent<GridLayoutGroup>().spacing.y;

        SList.sizeDelta = new Vector2(SListWidth, SListHeight);
        ClearList();
        NextBtn.gameObject.SetActive(false);
        ProBtn.gameObject.SetActive(false);
    }

    public void SetItems(ArrayList list, string type)
    {
        Type = type;
        IsNextOrPro = false;
        StopAllCoroutines();
        Items = list;
        // Rounds up. 13 items with 12 per page gives 2 pages, and an empty list gives 0 pages.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
        {
            pageSum++;
        }
        CreatScene(1);
    }

    void CreatScene(int Index)
    {
        // With no items this shows "1/0", and both page buttons are hidden.
        PageText.text = Index.ToString() + "/" + pageSum.ToString();
        pageIndex = Index;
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
        ArrayList templist = new ArrayList();
        // Takes the slice [(Index-1)*pageCount, Index*pageCount) and stops early on the last,
        // partly filled page.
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
        StopCoroutine("SetScene");
        StartCoroutine("SetScene", templist);
    }
    IEnumerator SetScene(ArrayList templist)
    {
        // Waits one frame so the cells cleared by ClearList are drawn empty before they are filled
        // again.
        yield return null;
        int pindex = 0;
        for (int i = 0; i < templist.Count; i++)
        {
            SceneInformation temp = (SceneInformation)templist[i];
            // If a row throws, its cell stays cleared and pindex does not move forward, so the
            // next row fills the same cell.
            try
            {
                Texture2D texture = GlobeClass.LoadTextureByPath(GlobeClass.GetApp_FilePath() + "/" + temp.Scene_Image);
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
                if (GlobeClass.SceneClicks.Contains(temp.Scene_ID))
                {
                    ObjcetList[pindex].transform.Find("ClickCount/Text").GetComponent<Text>().text = GlobeClass.SceneClicks[temp.Scene_ID].ToString();
                    ObjcetList[pindex].transform.Find("ClickCount").gameObject.SetActive(true);
                }
                else
                {
                    ObjcetList[pindex].transform.Find("ClickCount").gameObject.SetActive(false);
                }
                ObjcetList[pindex].transform.FindChild("Area").gameObject.SetActive(true);
                ObjcetList[pindex].transform.FindChild("Area/Text").GetComponent<Text>().text = temp.Area+"m²";
                ObjcetList[pindex].transform.Find("SceneImage").GetComponent<RawImage>().texture = texture;
                ObjcetList[pindex].name = temp.Scene_ID;
                ObjcetList[pindex].transform.FindChild("SceneNumber").GetComponent<Text>().text = "编号：" + temp.Scene_Number;
                ObjcetList[pindex].transform.FindChild("SceneText").GetComponent<Text>().text ="风格："+ DataHelper.GetSceneStyle(temp.Scene_Number);
                ObjcetList[pindex].SetActive(true);
                pindex++;
            }
            catch
            {
            }
            // Fills one cell per frame so loading the textures does not stall a single frame.
            yield return null;
        }
        // Swiping only becomes possible once the whole page is filled.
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
            // A horizontal drag of more than 20 pixels is a swipe: dragging right goes back a
            // page, dragging left goes forward.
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
        if (pageIndex + 1 <= pageSum)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // The list slides 900 units off to the side, then the new page is built and the list
            // snaps back to 0 at once.
            SList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(() =>
            {
                CreatScene(pageIndex + 1);
                SList.transform.DOLocalMoveX(0, 0, true);
                NextBtn.interactable = true;
                ProBtn.interactable = true;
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
            SList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(() =>
            {
                CreatScene(pageIndex - 1);
                SList.transform.DOLocalMoveX(0, 0, true);
                NextBtn.interactable = true;
                ProBtn.interactable = true;
            });
        }
    }

    void DeleteScene(Button Btn)
    {
        UguiMessageBox.Show("提示", "您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton MessageButton)
        {
            if (MessageButton == UguiMessageButton.OK)
            {
                string id = Btn.transform.parent.name;
                // Finds the row by the cell name, which SetScene set to the scene id.
                for (int i = 0; i < Items.Count; i++)
                {
                    SceneInformation Item = (SceneInformation)Items[i];
                    if (Item.Scene_ID == id)
                    {
                        File.Delete(GlobeClass.GetApp_FilePath() + "/" + Item.Scene_Path);
                        // In the all-scenes view the row stays and only the download and delete
                        // buttons swap. In the downloaded view the row is removed and the page is
                        // rebuilt.
                        if (Type == "AllScene")
                        {
                            Btn.transform.parent.FindChild("DownLoad").gameObject.SetActive(true);
                            Btn.gameObject.SetActive(false);
                        }
                        else
                        {
                            Items.RemoveAt(i);
                            pageSum = Items.Count / pageCount;
                            if (Items.Count % pageCount > 0)
                            {
                                pageSum++;
                            }
                            // Stays on the current page while items still reach it; otherwise goes
                            // back one page, or to page 1 when everything fits on a single page.
                            if ((float)Items.Count / (float)pageCount > 1)
                            {
                                if ((float)Items.Count / (float)pageCount > pageIndex-1)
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
                        break;
                    }
                }
            }
        });
    }

    public void ItemChildClick(Button Btn)
    {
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

    IEnumerator LoadSceneFile(GameObject obj, bool IsOpen)
    {
        BackCollider.SetActive(true);
        // Input is turned off for the whole download. ES is kept because EventSystem.current can
        // change if a level loads.
        EventSystem ES = EventSystem.current;
        EventSystem.current.enabled = false;
        DataTable table = DataHelper.SelectSceneBySceneId(obj.name);
        yield return null;
        if (table.Rows.Count > 0)
        {


            LoadFileWWW = new WWW(table.Rows[0]["scene_url"].ToString());


            DownLoadObject = obj;
            DownLoadObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(true);
            yield return LoadFileWWW;
            UguiWaitingBox.Close();
            if (string.IsNullOrEmpty(LoadFileWWW.error))
            {
                string filePath = GlobeClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"].ToString();

                // The file is wrapped with the scene_version from the table, and LoadScene
                // compares that version later to detect an outdated copy.
                File.WriteAllBytes(filePath, PressData.StructToByte(new MySceneFile(LoadFileWWW.bytes, table.Rows[0]["scene_version"].ToString())));
                DownLoadObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(false);
                DownLoadObject.transform.FindChild("DownLoad").gameObject.SetActive(false);
                DownLoadObject.transform.FindChild("Delete").gameObject.SetActive(true);
                if (IsOpen)
                {
                    SendMessageToServer.SendSceneMessage(table.Rows[0]["id"].ToString());
                    string Name = table.Rows[0]["scene_number"].ToString();
                    PeiZhuanController.SceneTemp = LoadFileWWW.assetBundle;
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

        // Clearing this stops Update from reading LoadFileWWW.
        DownLoadObject = null;
        BackCollider.SetActive(false);
        ES.enabled = true;
    }

    void Update()
    {
        if (DownLoadObject != null)
        {
            // The fill shrinks as progress grows, going from 1 down to 0.
            DownLoadObject.transform.FindChild("DownLoadPanel/FillArea").GetComponent<Image>().fillAmount = 1 - LoadFileWWW.progress;
        }
    }

    public void ItemClick(Button Btn)
    {
        // A hidden download button means the file is already on the device, so the scene opens
        // from disk; otherwise it is downloaded first and then opened.
        if (!Btn.transform.FindChild("DownLoad").gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadScene(Btn.gameObject));
        }
        else
        {
            StartCoroutine(LoadSceneFile(Btn.gameObject, true));
        }
    }

    IEnumerator LoadScene(GameObject obj)
    {

        DataTable table = DataHelper.SelectSceneBySceneId(obj.name);
        string path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"].ToString());
        string Name = table.Rows[0]["scene_number"].ToString();
        UguiWaitingBox.Show("加载场景...");
        yield return null;

        using (WWW LoadFile = new WWW(path))
        {
            yield return LoadFile;

            if (string.IsNullOrEmpty(LoadFile.error))
            {
                MySceneFile msf = PressData.ByteToStruct(LoadFile.bytes);
                // If the version differs, the scene is not opened; the user is asked to download
                // it again instead.
                if (msf.Version == table.Rows[0]["scene_version"].ToString())
                {
                    PSBLoadProduct.ParentName = Name;
                    SendMessageToServer.SendSceneMessage(table.Rows[0]["id"].ToString());
                    PeiZhuanController.SceneTemp = AssetBundle.CreateFromMemoryImmediate(msf.AbByte);
                    yield return Application.LoadLevelAsync(Name);
                }
                else
                {
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton Ubtn) {
                        if (Ubtn == UguiMessageButton.OK)
                        {
                            StartCoroutine(LoadSceneFile(obj, true));
                        }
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
        string id = Btn.transform.parent.name;
        // Large previews are cached under the temp path as "<id>.jpg", so each preview is fetched
        // at most once.
        string path = GlobeClass.GetApp_Temp() + "/" + id + ".jpg";
        if (File.Exists(path))
        {
            uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(path), Btn.transform.parent.FindChild("SceneNumber").GetComponent<Text>().text);
        }
        else
        {
            StartCoroutine(LoadBigImage(id, path, Btn.transform.parent.FindChild("SceneNumber").GetComponent<Text>().text));
        }
    }

    IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText)
    {
        UguiWaitingBox.Show("获取数据...");
        WWWForm message = new WWWForm();
        message.AddField("a", "showsceneimage");
        message.AddField("sceneid", Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The server answers with the literal text "null" when the scene has no image.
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
    /// Resets every pooled cell to empty and hidden; the cell name "object" matches no scene id.
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.FindChild("SceneNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("SceneText").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("DownLoad").gameObject.SetActive(false);
            ObjcetList[i].transform.FindChild("Delete").gameObject.SetActive(false);
            ObjcetList[i].transform.FindChild("SceneImage").GetComponent<RawImage>().texture = null;
            ObjcetList[i].transform.FindChild("Area/Text").GetComponent<Text>().text = string.Empty;
        }
        Resources.UnloadUnusedAssets();
    }
}

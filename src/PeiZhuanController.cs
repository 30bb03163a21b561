using UnityEngine;
using System.Collections;
using System.IO;
using System.Data;
using System.Xml;
using UnityEngine.UI;
using System.Xml.Serialization;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

/// <summary>
/// Drives the scene catalogue: keeps the current filter, sort and view, queries the scene table and
/// hands the resulting list to SList for paging.
/// </summary>
public class PeiZhuanController : MonoBehaviour
{
    public SceneList SList;
    /// <summary>
    /// Filter values hold a toggle's name, which LoadSceneType sets to the type id from the XML;
    /// "all" is the starting value for each filter.
    /// </summary>
    private string FunctionSpace = "all";
    private string SpaceStyle = "all";
    private string ProductCate = "all";
    private bool Is720 = false;
    private string Sort = "New";
    /// <summary>
    /// Must equal "AllScene" or "DownLoad"; any other value gives SList an empty list because
    /// neither switch case matches.
    /// </summary>
    private string LoadClass = "AllScene";
    public RectTransform FunctionList;
    public RectTransform SpaceStyleList;
    public RectTransform ProductCateList;
    public InputField SelectTextBox;

    /// <summary>
    /// Holds the asset bundle of the scene being opened so it is still reachable after the level
    /// load.
    /// </summary>
    public static AssetBundle SceneTemp;
    void Start()
    {
        FloatingController.CreatFloatingBall();
        ApplicationController.CreatApplicationController();
        LoadSceneType();

        // Runs after the type buttons and the first list are built, so it frees whatever the
        // previous screen left behind.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void LoadSceneType()
    {
        // Type nodes are fetched once and then reused from GlobeClass on later visits.
        if (GlobeClass.SceneTypeNodes == null)
        {
            GlobeClass.GetSceneType();
        }
        foreach (XmlNode node in GlobeClass.SceneTypeNodes)
        {
            GameObject btn = Instantiate(Resources.Load("Peizhuan/TypeBase")) as GameObject;
            // The toggle's name becomes the type id; the Change handlers read Tog.name as the
            // filter value.
            btn.name = node.Attributes["id"].Value;
            btn.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["name"].Value;
            btn.GetComponent<Toggle>().isOn = false;
            
            // A node whose parentid is not 0, 1 or 2 still gets a button, but it is never parented
            // to a list and has no handler.
            switch (node.Attributes["parentid"].Value)
            {
                case "0"://功能空间（工作空间 居住空间）
                    btn.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                    btn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(FunctionSpaceChange);
                    btn.transform.SetParent(FunctionList, false);
                    break;
                case "1"://空间样式
                    btn.GetComponent<Toggle>().group = SpaceStyleList.GetComponent<ToggleGroup>();
                    btn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(SpaceStyleChange);
                    btn.transform.SetParent(SpaceStyleList, false);
                    break;
                case "2"://产品品类
                    btn.GetComponent<Toggle>().group = ProductCateList.GetComponent<ToggleGroup>();
                    btn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ProductCateChange);
                    btn.transform.SetParent(ProductCateList, false);
                    break;
            }
        }
        // Runs only after every toggle is wired, so the first list uses the default "all" filters.
        LoadSceneList();
    }
    private string SelectText = string.Empty;

    public void SelectScene(InputField InputText)
    {
        // Does nothing when the text has not changed, so repeated edit events do not trigger a new
        // query.
        if (InputText.text != SelectText)
        {
            SelectText = InputText.text;
            // Clearing the box falls back to the filtered list instead of running a text search.
            if (InputText.text == string.Empty)
            {
                LoadSceneList();
            }
            else
            {
                SelectSceneList(InputText.text);
            }
        }
    }
    /// <summary>
    /// Text search ignores the space, style, category and panorama filters and only keeps Sort and
    /// the current view.
    /// </summary>
    private void SelectSceneList(string text)
    {
        ArrayList list = new ArrayList();
        DataTable table = DataHelper.SelectSceneByText(text, Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string id = table.Rows[i]["id"].ToString();
                    string number = table.Rows[i]["scene_number"].ToString();
                    string image = table.Rows[i]["scene_image"].ToString();
                    string path = table.Rows[i]["scene_path"].ToString();
                    string istour = table.Rows[i]["scene_istour"].ToString();
                    string area = table.Rows[i]["scene_area"].ToString();
                    list.Add(new SceneInformation(id, number, image, path, istour, area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // The downloaded view lists only scenes whose file is present under the app
                    // file path.
                    if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + table.Rows[i]["scene_path"].ToString()))
                    {
                        string id = table.Rows[i]["id"].ToString();
                        string number = table.Rows[i]["scene_number"].ToString();
                        string image = table.Rows[i]["scene_image"].ToString();
                        string path = table.Rows[i]["scene_path"].ToString();
                        string istour = table.Rows[i]["scene_istour"].ToString();
                        string area = table.Rows[i]["scene_area"].ToString();
                        list.Add(new SceneInformation(id, number, image, path, istour, area));
                    }
                }
                break;
        }
        SList.SetItems(list, LoadClass);
    }
    public void Change720(Toggle Tog)
    {
        Is720 = Tog.isOn;
        LoadSceneList();
    }
    public void SortChange(Toggle Tog)
    {
        // Each toggle is made non-interactable while it is on, so the selected entry cannot be
        // clicked again to turn itself off.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            Sort = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void Help_Click()
    {
        HelpController.HelpShow("PeizhuanHelp");
    }

    /// <summary>
    /// Wired in LoadSceneType for parentid 0 buttons; the other two Change methods work the same
    /// way for their own lists.
    /// </summary>
    public void FunctionSpaceChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            FunctionSpace = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void SpaceStyleChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            SpaceStyle = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void ProductCateChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            ProductCate = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void LoadClassChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            LoadClass = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Clears the search box and the last search first, so filter changes and search text never apply at the same time.
    /// </summary>
    private void LoadSceneList()
    {
        SelectTextBox.text = string.Empty;
        SelectText = string.Empty;
        ArrayList list = new ArrayList();
        DataTable table = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace, SpaceStyle, ProductCate, Is720, Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string id = table.Rows[i]["id"].ToString();
                    string number = table.Rows[i]["scene_number"].ToString();
                    string image = table.Rows[i]["scene_image"].ToString();
                    string path = table.Rows[i]["scene_path"].ToString();
                    string istour = table.Rows[i]["scene_istour"].ToString();
                    string area = table.Rows[i]["scene_area"].ToString();
                    list.Add(new SceneInformation(id, number, image, path, istour, area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + table.Rows[i]["scene_path"].ToString()))
                    {
                        string id = table.Rows[i]["id"].ToString();
                        string number = table.Rows[i]["scene_number"].ToString();
                        string image = table.Rows[i]["scene_image"].ToString();
                        string path = table.Rows[i]["scene_path"].ToString();
                        string istour = table.Rows[i]["scene_istour"].ToString();
                        string area = table.Rows[i]["scene_area"].ToString();
                        list.Add(new SceneInformation(id, number, image, path, istour, area));
                    }
                }
                break;
        }
        SList.SetItems(list, LoadClass);
    }
}

/// <summary>
/// One catalogue row, with every column kept as its string value; Istour "0" means the scene has no
/// panorama.
/// </summary>
public struct SceneInformation
{
    public string Scene_Number;
    public string Scene_Image;
    public string Scene_Path;
    public string Scene_ID;
    public string Istour;
    public string Area;
    public SceneInformation(string id, string number, string image, string path,string istour,string area)
    {
        Scene_ID = id;
        Scene_Number = number;
        Scene_Image = image;
        Scene_Path = path;
        Istour = istour;
        Area = area;
    }
}

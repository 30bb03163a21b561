/*
 * Builds the scene filter toggles from the cached scene type XML nodes and reloads the scene list
 * whenever a filter changes. Each filter is a private string field starting at "all", with sort at
 * "New" and the 720 flag off; a toggle handler stores the selected toggle's name into its field
 * and calls LoadSceneList. LoadSceneList queries DataHelper with all filters, turns the rows into
 * SceneInformation objects and hands them, with the current LoadClass, to SList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml;
using System.Data;
using System.IO;
using System.Xml.Schema;

public class ProductSceneController : MonoBehaviour
{

    public GameObject ScenePanel;
    public ProductSceneList SList;

    private string FunctionSpace = "all";
    private string SpaceStyle = "all";
    private string ProductCate = "all";
    private bool Is720 = false;
    private string Sort = "New";
    /// <summary>
    /// Chooses which rows LoadSceneList keeps: "AllScene" keeps all, "DownLoad" keeps only scenes
    /// present on disk, and any other value yields an empty list.
    /// </summary>
    private string LoadClass = "AllScene";

    public RectTransform FunctionList;
    public RectTransform SpaceStyleList;
    public RectTransform ProductCateList;

    void Start()
    {
        LoadSceneType();
    }

    public void LoadSceneType()
    {
        // The type nodes are loaded once and then reused from GlobeClass on later calls.
        if (GlobeClass.SceneTypeNodes == null)
        {
            GlobeClass.GetSceneType();
        }
        foreach (XmlNode node in GlobeClass.SceneTypeNodes)
        {
            GameObject STemp = Instantiate(Resources.Load("Peizhuan/ProductTypeBase")) as GameObject;
            // The node id becomes the toggle's name, which the change handlers store as the filter
            // value.
            STemp.name = node.Attributes["id"].Value;
            STemp.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["name"].Value;
            STemp.GetComponent<Toggle>().isOn = false;
            // parentid picks the filter: "0" function space, "1" space style, "2" product
            // category; a node with any other value gets no group, handler or parent.
            switch (node.Attributes["parentid"].Value)
            {
                case "0":
                    STemp.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                    STemp.GetComponent<ToggleValueChange>().ValueChange += FunctionSpaceChange;
                    STemp.transform.SetParent(FunctionList, false);
                    break;
                case "1":
                    STemp.GetComponent<Toggle>().group = SpaceStyleList.GetComponent<ToggleGroup>();
                    STemp.GetComponent<ToggleValueChange>().ValueChange += SpaceStyleChange;
                    STemp.transform.SetParent(SpaceStyleList, false);
                    break;
                case "2":
                    STemp.GetComponent<Toggle>().group = ProductCateList.GetComponent<ToggleGroup>();
                    STemp.GetComponent<ToggleValueChange>().ValueChange += ProductCateChange;
                    STemp.transform.SetParent(ProductCateList, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Reloads on both checking and unchecking, unlike the single-choice handlers below.
    /// </summary>
    public void Change720(Toggle Tog)
    {
        Is720 = Tog.isOn;
        LoadSceneList();
    }

    public void SortChange(Toggle Tog)
    {
        // Selecting a toggle locks it so it cannot be clicked off; it unlocks when its toggle
        // group switches it off for another, and only the selection reloads the list.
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
    /// <summary>
    /// Same lock-and-reload pattern as SortChange, filling FunctionSpace; LoadSceneType wires it to
    /// parentid "0" toggles.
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
    /// <summary>
    /// Same pattern, filling SpaceStyle from parentid "1" toggles.
    /// </summary>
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
    /// <summary>
    /// Same pattern, filling ProductCate from parentid "2" toggles.
    /// </summary>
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

    /// <summary>
    /// Switching between all scenes and downloaded scenes also triggers a reload.
    /// </summary>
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

    public void LoadSceneList()
    {
        ArrayList list = new ArrayList();
        // All five filters are passed on every call, so the query reflects the latest value of
        // each.
        DataTable Talbe = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace, SpaceStyle, ProductCate, Is720, Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < Talbe.Rows.Count; i++)
                {
                    string id = Talbe.Rows[i]["id"].ToString();
                    string number = Talbe.Rows[i]["scene_number"].ToString();
                    string image = Talbe.Rows[i]["scene_image"].ToString();
                    string path = Talbe.Rows[i]["scene_path"].ToString();
                    string IsTour = Talbe.Rows[i]["scene_istour"].ToString();
                    string area = Talbe.Rows[i]["scene_area"].ToString();
                    list.Add(new SceneInformation(id, number, image, path, IsTour, area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < Talbe.Rows.Count; i++)
                {
                    // A scene counts as downloaded when its scene_path file exists under the app
                    // file path.
                    if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + Talbe.Rows[i]["scene_path"].ToString()))
                    {
                        string id = Talbe.Rows[i]["id"].ToString();
                        string number = Talbe.Rows[i]["scene_number"].ToString();
                        string image = Talbe.Rows[i]["scene_image"].ToString();
                        string path = Talbe.Rows[i]["scene_path"].ToString();
                        string IsTour = Talbe.Rows[i]["scene_istour"].ToString();
                        string area = Talbe.Rows[i]["scene_area"].ToString();
                        list.Add(new SceneInformation(id, number, image, path, IsTour, area));
                    }
                }
                break;
        }

        // The list is replaced even when empty, with LoadClass passed alongside.
        SList.SetItems(list, LoadClass);
    }


}

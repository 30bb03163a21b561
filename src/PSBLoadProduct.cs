/*
 * Fills a scrollable toggle list with products read from an XML file and loads the scene bundle
 * that a selected product points to. Start launches LoadProduct only in PSB mode. LoadProduct
 * caches the parsed nodes in a static field, keeps those whose parentname equals the static
 * ParentName, and indexes them by id in PSBProductHashTable. A toggle turned on calls
 * PSBProduct_Click, which passes the toggle's name, the id, to LoadScene. LoadScene either
 * downloads the bundle, or reads the local file and compares versions, offering UpdateScene when
 * they differ.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

public class PSBLoadProduct : MonoBehaviour
{
    public RectTransform ProductList;
    public Hashtable PSBProductHashTable = new Hashtable();
    /// <summary>
    /// This is static, so the XML is parsed only once and reused by every later list build.
    /// </summary>
    public static XmlNodeList PSBProductNode;
    public static string ParentName;
    void Start()
    {
        // This relies on ModeStaticClass.ModeClass having been assigned in its Awake, which runs
        // before any Start.
        if (ModeStaticClass.ModeClass.IsPSB)
        {
            StartCoroutine("LoadProduct");
        }
    }
    IEnumerator LoadProduct()
    {
        // Defers the work by one frame.
        yield return null;
        if (PSBProductNode == null)
        {
            string FilePath = GlobeClass.GetXml_Path() + "/psbproduct.xml";
            XmlDocument XDT = new XmlDocument();
            XDT.Load(FilePath);
            PSBProductNode = XDT.SelectSingleNode("note").ChildNodes;
        }

        ClearList(ProductList);

        // The grid component stays off while items are added. It is re-enabled at five items or
        // after the loop, whichever comes first.
        ProductList.transform.parent.GetComponent<ScrollViewGrid>().enabled = false;
        ProductList.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
        ProductList.anchoredPosition = new Vector2(0, ProductList.anchoredPosition.y);
        foreach (XmlNode node in PSBProductNode)
        {
            if (node.Name == "xml")
            {
                if (node.Attributes["parentname"].Value == ParentName)
                {
                    // Hashtable.Add throws on a repeated id, which would end the coroutine partway
                    // through the list.
                    PSBProductHashTable.Add(node.Attributes["id"].Value, node);
                    var go = Instantiate(Resources.Load("Profers/PSBProductBase")) as GameObject;
                    go.name = node.Attributes["id"].Value;
                    go.transform.SetParent(ProductList, false);
                    go.transform.FindChild("MainPanel/ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                    go.GetComponent<ImageItem>().ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value);
                    // Products whose bundle is not yet on disk get a half-transparent image.
                    if (!File.Exists(GlobeClass.GetScene_Path() + "/" + node.Attributes["scenename"].Value + ".unity3d"))
                    {
                        go.GetComponent<ImageItem>().ImageBase.color = new Color(1, 1, 1, 0.5f);
                    }
                    // The product for the scene already loaded starts selected and locked.
                    if (node.Attributes["scenename"].Value == Application.loadedLevelName)
                    {
                        go.GetComponent<Toggle>().isOn = true;
                        go.GetComponent<Toggle>().interactable = false;
                    }
                    go.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += PSBProduct_Click;
                    if (ProductList.childCount == 5)
                    {
                        ProductList.transform.parent.GetComponent<ScrollViewGrid>().enabled = true;
                    }
                     // Yields after each matching item, spreading instantiation over frames.
                     yield return null;
                }
            }
        }
        if (!ProductList.transform.parent.GetComponent<ScrollViewGrid>().enabled)
        {
            ProductList.transform.parent.GetComponent<ScrollViewGrid>().enabled = true;
        }
    }
    public void PSBProduct_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Locking the chosen toggle stops it being clicked again while its scene loads.
            // Deselecting it, as another toggle in the group is chosen, unlocks it.
            Tog.interactable = false;
            StartCoroutine(LoadScene(Tog.name));
        }
        else
        {
            Tog.interactable = true;
        }
    }
    IEnumerator LoadScene(string Id)
    {
        XmlNode TempNode = (XmlNode)PSBProductHashTable[Id];
        string SceneName = TempNode.Attributes["scenename"].Value;
        // Selecting the scene already loaded does nothing.
        if (SceneName != Application.loadedLevelName)
        {
            if (!File.Exists(GlobeClass.GetScene_Path() + "/" + SceneName + ".unity3d"))
            {//更新
                UguiWaitingBox.Show("下载文件中...");
                WWW LoadScene = new WWW(TempNode.Attributes["url"].Value);
                yield return LoadScene;
                UguiWaitingBox.Close();
                if (string.IsNullOrEmpty(LoadScene.error))
                {
                    string filePath = GlobeClass.GetScene_Path() + "/" + SceneName + ".unity3d";
                    // The downloaded bytes are stored together with the XML version, so a later
                    // visit can compare versions before loading.
                    MySceneFile MF = new MySceneFile(LoadScene.bytes, TempNode.Attributes["version"].Value);
                    File.WriteAllBytes(filePath, PressData.StructToByte(MF));
                    UguiWaitingBox.Show("加载中...");
                    PeiZhuanController.SceneTemp = LoadScene.assetBundle;
                    yield return Application.LoadLevelAsync(SceneName);
                }
                else
                {
                    UguiMessageBox.Show("提示", "文件下载失败");
                }
            }
            else
            {
                UguiWaitingBox.Show("加载中...");
                WWW LoadScene = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetScene_Path() + "/" + SceneName + ".unity3d"));
                yield return LoadScene;
                if (string.IsNullOrEmpty(LoadScene.error))
                {//载入
                    MySceneFile msf = PressData.ByteToStruct(LoadScene.bytes);
                    // For example, a file saved with version "2" against an XML entry now reading
                    // "3" falls through to the prompt. Equal strings load straight from the stored
                    // bytes.
                    if (msf.Version == TempNode.Attributes["version"].Value)
                    {
                        PeiZhuanController.SceneTemp = AssetBundle.CreateFromMemoryImmediate(msf.AbByte);
                        yield return Application.LoadLevelAsync(SceneName);
                    }
                    else
                    {
                        UguiWaitingBox.Close();
                        UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
                        {
                            // 按钮1 redownloads through UpdateScene, and any other choice loads the
                            // outdated bundle already on disk.
                            if (Ubtn == UguiMessageButton.按钮1)
                            {
                                StartCoroutine(UpdateScene(TempNode.Attributes["url"].Value, SceneName, TempNode.Attributes["version"].Value));
                            }
                            else
                            {
                                PeiZhuanController.SceneTemp = AssetBundle.CreateFromMemoryImmediate(msf.AbByte);
                                Application.LoadLevelAsync(SceneName);
                            }
                        });
                    }
                }
                else
                {
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "加载失败");
                }
            }
        }
    }
    /// <summary>
    /// Repeats the download branch of LoadScene for an explicit update, overwriting the stored file
    /// with the new bytes and version.
    /// </summary>
    IEnumerator UpdateScene(string Url, string SceneName, string Version)
    {
        UguiWaitingBox.Show("下载文件中...");
        WWW LoadScene = new WWW(Url);
        yield return LoadScene;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(LoadScene.error))
        {
            string filePath = GlobeClass.GetScene_Path() + "/" + SceneName + ".unity3d";
            MySceneFile MF = new MySceneFile(LoadScene.bytes, Version);
            File.WriteAllBytes(filePath, PressData.StructToByte(MF));
            UguiWaitingBox.Show("加载中...");
            PeiZhuanController.SceneTemp = LoadScene.assetBundle;
            yield return Application.LoadLevelAsync(SceneName);
        }
        else
        {
            UguiMessageBox.Show("提示", "文件下载失败");
        }
    }
    void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so detaching is what makes childCount
        // drop to zero at once for the five-item check in LoadProduct.
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
}

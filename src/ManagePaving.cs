/*
 * Builds a list of paving entries for one saved plan and shows it in the package window.
 * LoadPaving starts the CreatPavingInformation coroutine. That coroutine reads paving.xml from the
 * plan folder and groups its nodes by objectname. For each group it creates a PavingBase row with
 * a type image, plus one PackageBase row for each product whose cid matches in
 * GlobeClass.ProductNodes. Product thumbnails load one at a time, and each product image button
 * opens a large preview through ShowProduct. BackPlanList returns to the plan window,
 * ShowCreatOrderByPlan moves on to the order screen, and UserPaving lets other scripts reach this
 * component.
 */
using UnityEngine; 
using UnityEngine.UI; 
using System.Collections; 
using System.Collections.Generic; 
using System; 
using System.Xml; 

public class ManagePaving : MonoBehaviour {

    /// <summary>
    /// Shown once the paving list has been built, and hidden again by BackPlanList.
    /// </summary>
    public GameObject PackageWindows;
    /// <summary>
    /// The plan list window; it is hidden while the paving list is shown and is passed as the back
    /// target to the order screen.
    /// </summary>
    public GameObject PlanWindows;
    /// <summary>
    /// Parent of the PavingBase rows; it is emptied and scrolled back to the top before each load.
    /// </summary>
    public RectTransform PavingList;

    /// <summary>
    /// PlanList.ShowProductList calls LoadPaving through this reference.
    /// </summary>
    public static ManagePaving UserPaving;

    //铺贴类型排序 
    private static Dictionary<string, int> PavingTypeOrder = new Dictionary<string, int>() { { "常规铺贴", 1 }, { "组合铺贴", 2 }, { "不规则铺贴", 3 }, { "拼花", 4 } };


    void Awake() {
        // Only the first instance to wake is stored; a later instance leaves the existing
        // reference in place.
        if (UserPaving == null) {
            UserPaving = this;
        }
    }
    
    /// <summary>
    /// 根据XML创建铺贴信息
    /// </summary>
    public void LoadPaving(string dirPath) {

        // dirPath is a plan folder, e.g. GetUserPlan_Path() + "/" + plan name as built by
        // PlanList.ShowProductList.
        string xmlpath = dirPath + "/paving.xml";

        StartCoroutine(CreatPavingInformation(xmlpath)); 
    }
    
    /// <summary>
    /// The waiting box stays up from the start until the last row is built, and the windows switch
    /// even when the XML fails to load.
    /// </summary>
    IEnumerator CreatPavingInformation(string xmlpath) {

        UguiWaitingBox.Show("信息加载中...");
        ClearList(PavingList); 

        // Resets the scroll position so the new list starts at its first row.
        PavingList.anchoredPosition = new Vector2(0, 0); 
         
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(xmlpath));
        yield return LoadXml;
         
        if (string.IsNullOrEmpty(LoadXml.error)) {
             
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LoadXml.text);
            // Each child of the root note element is one paving node with objectname, pavingname,
            // pavingnum and productnames attributes.
            XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;
             
            // Keyed by objectname, so the number of rows follows the distinct objectname values.
            // Hashtable.Add throws on a repeated key, and rows come out in the Hashtable's
            // enumeration order, not the XML order.
            Hashtable PavingModes = new Hashtable(); 
             
            foreach (XmlNode node in pavnodes) {
                ArrayList pns = new ArrayList();
                // productnames holds product ids separated by '$', e.g. "A01$B02" gives two
                // entries.
                for (int i = 0; i < node.Attributes["productnames"].Value.Split('$').Length; i++) {
                    pns.Add(node.Attributes["productnames"].Value.Split('$')[i]);
                }
                PavingModes.Add(node.Attributes["objectname"].Value,new ModePavingInformation(node.Attributes["pavingname"].Value, node.Attributes["pavingnum"].Value, pns)); 
            }
             
            foreach (DictionaryEntry temp in PavingModes) {
                 
                ModePavingInformation paving = (ModePavingInformation)temp.Value;
                if (paving.ProductNames.Count > 0) {
                    GameObject pav = Instantiate(Resources.Load("Manage/PavingBase")) as GameObject;
                    pav.transform.SetParent(PavingList, false);
                    // The row is named by its paving number; its label shows the type name above
                    // the upper-cased number.
                    pav.name = paving.PavingNum;
                    pav.transform.localScale = new Vector3(1, 1, 1);
                    pav.transform.FindChild("PavingText").GetComponent<Text>().text = paving.PavingName + "\n" + paving.PavingNum.ToUpper();

                    // The type name picks the folder the 80×80 preview comes from; a name outside
                    // these four leaves the prefab's image unchanged.
                    switch (paving.PavingName) {
                        case "常规铺贴":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetConventionImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                        case "组合铺贴":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetHuapianImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                        case "不规则铺贴":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetIrregularImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                        case "拼花":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetPinhuaImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                    }
                     
                    for (int i = 0; i < paving.ProductNames.Count; i++) {
                         
                        WWW LoadTexture = null;
                         
                        // Each product id is compared case-insensitively with every product node's
                        // cid, and each match adds one PackageBase row, so a cid found twice adds
                        // two rows.
                        foreach (XmlNode node in GlobeClass.ProductNodes) {
                            if (node.Attributes["cid"].Value.ToUpper() == paving.ProductNames[i].ToString().ToUpper()) {
                                GameObject pack = Instantiate(Resources.Load("Manage/PackageBase")) as GameObject;
                                pack.name = node.Attributes["title"].Value;
                                pack.transform.FindChild("ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                                pack.transform.FindChild("ProductType").GetComponent<Text>().text = node.Attributes["ptitle"].Value;
                                pack.transform.FindChild("ProductSize").GetComponent<Text>().text = node.Attributes["size"].Value;
                                 
                                // Products whose parentid equals UserProductPid are read from the
                                // user product folder; all others come from the shared product
                                // folder.
                                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid) {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                else {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                // Waits for the thumbnail; on an error the prefab's image is kept
                                // and the row is still added.
                                yield return LoadTexture;
                                if (string.IsNullOrEmpty(LoadTexture.error)) {
                                    pack.transform.FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 80, 80);
                                }
                                LoadTexture.Dispose();
                                // The row is attached under this paving's ProductList only after
                                // its texture has been handled.
                                pack.transform.SetParent(pav.transform.FindChild("ProductList").transform, false);
                                pack.transform.localScale = new Vector3(1, 1, 1);
                                // ShowProduct finds the product by the button's parent name, which
                                // is this row's name, the product title.
                                pack.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct); 
                                LoadTexture = null;
                                // Waits one frame between product rows.
                                yield return 0;
                            }
                        }
                    }

                    // A paving whose product ids match no product node has an empty ProductList
                    // and shows the Message text instead.
                    if (pav.transform.FindChild("ProductList").transform.childCount == 0) {
                        pav.transform.FindChild("Message").GetComponent<Text>().text = "该产品已经下架";
                        pav.transform.FindChild("Message").gameObject.SetActive(true); 
                    }
                }
            }
        }
        else {
            Debug.Log(LoadXml.error); 
        }
        
        // Reached after either branch, so the package window opens even when the XML could not be
        // read.
        Resources.UnloadUnusedAssets(); 
        PlanWindows.SetActive(false); 
        PackageWindows.SetActive(true); 

        UguiWaitingBox.Close(); 
    }
    
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so DetachChildren empties the list at
    /// once and new rows are not laid out beside the dying ones.
    /// </summary>
    void ClearList(RectTransform List) {
        for (int i = 0; i < List.childCount; i++) {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren(); 
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 获得产品的类型 
    /// </summary>
    string GetTypeFromProduct(string parentid) {
        // Walks up the menu tree from parentid and returns the title of the first ancestor whose
        // own parentid is Product.XiLie1Pid. For example, a product under menu A, with A under B
        // and B under XiLie1Pid, gives B's title. An id with no matching tid gives an empty
        // string.
        string type = string.Empty;
        foreach (XmlNode tempnode in GlobeClass.ProductMenuNodes) {
            if (tempnode.Attributes["tid"].Value == parentid) {
                if (tempnode.Attributes["parentid"].Value == Product.XiLie1Pid) {
                    type = tempnode.Attributes["title"].Value;
                    break;
                }
                else {
                    type = GetTypeFromProduct(tempnode.Attributes["parentid"].Value);
                    break;
                }
            }
        }
        return type;
    }

    /// <summary>
    /// 显示产品大图 
    /// </summary>
    void ShowProduct(Button Btn) {

        foreach (XmlNode tempnode in GlobeClass.ProductNodes) {
            // The button's parent is the PackageBase row, named by product title in
            // CreatPavingInformation; the first title that matches case-insensitively wins.
            if (tempnode.Attributes["title"].Value.ToUpper() == Btn.transform.parent.name.ToUpper()) {
                string productnum = tempnode.Attributes["title"].Value;
                string productsize = tempnode.Attributes["size"].Value;
                string tips = string.Empty;

                // Each part of the tip is added only when its attribute is not empty.
                if (!string.IsNullOrEmpty(productnum)) {
                    tips = "产品编号：" + productnum + "        ";
                }
                if (!string.IsNullOrEmpty(productsize)) {
                    tips = tips + "产品尺寸：" + productsize;
                }
                // The large image is the puthumb file, taken from the user product folder when
                // parentid equals UserProductPid.
                string path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + tempnode.Attributes["puthumb"].Value);
                if (tempnode.Attributes["parentid"].Value == GlobeClass.UserProductPid) {
                    path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + tempnode.Attributes["puthumb"].Value);
                }
                uguiShowProduct.Show(path, tips);
                break;
            }
        }
    }

    /// <summary>
    /// 创建订单 
    /// </summary>
    public void ShowCreatOrderByPlan(Button Btn) {
        // PlanList.SetList names plan rows "id*name", so index 1 is the plan name, e.g.
        // "12*Kitchen" gives "Kitchen".
        string planName = Btn.transform.parent.name.Split('*')[1];
        string scenenumber = Btn.transform.parent.Find("SceneNumber").GetComponent<Text>().text;
        string path = GlobeClass.GetUserPlan_Path() + "/" + planName;
        // Both calls go to the ManageDemandController on this same object, with PlanWindows given
        // as its BackGameObject before SetDemand runs.
        GetComponent<ManageDemandController>().BackGameObject = PlanWindows;
        GetComponent<ManageDemandController>().SetDemand(planName, scenenumber, path);
    }

    /// <summary>
    /// 返回方案列表 
    /// </summary>
    public void BackPlanList() {
        // Reverses the window switch made at the end of CreatPavingInformation and drops the built
        // rows.
        PackageWindows.SetActive(false);
        ClearList(PavingList);
        PlanWindows.SetActive(true); 
        Resources.UnloadUnusedAssets(); 
    }
}

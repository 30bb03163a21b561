/*
 * Collects a user's request about a saved design plan and posts it to a server, together with the
 * plan's scene image. SetDemand starts a coroutine that loads the plan folder's scene image and
 * paving XML. That coroutine builds one list row per referenced product and records each matched
 * product in Products. Sumbit_Click reads whichever request panel is showing and joins the
 * Products entries. SumbitDemand then optionally gets a GPS position on mobile, uploads everything
 * and, on success, resets the UI through Save_Click. Plan_path, Scene_Number and Scene_Style are
 * set by the load step and read later by the submit, preview and save-to-file methods, so
 * SetDemand must run before them.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// The methods below find UI elements by fixed child paths under DemandWindows, so renaming or
/// moving those children breaks the lookups at run time.
/// </summary>
public class DemandController : MonoBehaviour
{
    /// <summary>
    /// Main UI root; it is shown again when the request flow ends or the plan data fails to load.
    /// </summary>
    public GameObject UIWindows;

    /// <summary>
    /// Request window; the code expects children such as PlanImage, SceneNumber, SceneStyle and the
    /// PutInThePosition panels.
    /// </summary>
    public GameObject DemandWindows;

    /// <summary>
    /// Plan window; it is opened together with DemandWindows once loading succeeds.
    /// </summary>
    public GameObject PlanWindows;
    //计划列表对象
    public RectTransform PList;
    //设计方案路径
    private string Plan_path;
    //产品列表
    private ArrayList Products = new ArrayList();
    //场景编号
    private string Scene_Number;
    //场景风格
    private string Scene_Style;
    //单例
    public static DemandController UserDemand;

    /// <summary>
    /// Only the first instance becomes UserDemand; a later instance leaves the existing reference
    /// in place.
    /// </summary>
    private void Awake()
    {
        if (UserDemand == null)
        {
            UserDemand = this;
        }
    }
    /// <summary>
    /// 设置需求基本信息
    /// </summary>
    /// <param name="planName"></param>
    /// <param name="sceneNumber"></param>
    /// <param name="planPath"></param>
    public void SetDemand(string planName,string sceneNumber, string planPath)
    {
        // Stored before the coroutine starts, so ShowSceneImage, SumbitDemand and SaveToFile all
        // use this folder for SceneImage.jpg.
        Plan_path = planPath;

        StartCoroutine(SetDemandInformation(planName, sceneNumber, planPath));
    }
    /// <summary>
    /// 设置需求基本信息
    /// </summary>
    /// <param name="planName"></param>
    /// <param name="sceneNumber"></param>
    /// <param name="planPath"></param>
    /// <returns></returns>
    IEnumerator SetDemandInformation(string planName, string sceneNumber, string planPath)
    {
        UguiWaitingBox.Show("信息采集中...");

        // Yielding one frame lets the waiting box draw before the loading work begins.
        yield return 0;

        // Products is rebuilt on every load, so a submit only carries the products of the plan
        // loaded last.
        Products.Clear();
        WWW LoadTexture;

        /*加载场景图*/
        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planPath + "/SceneImage.jpg"));
        // On a load error the previous sprite stays in PlanImage and loading goes on.
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            // The sprite is 240 wide and keeps the texture's aspect ratio; for example, a 1200x900
            // image gives 240 * 900 / 1200 = 180 in height.
            DemandWindows.transform.Find("PlanImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 240, Mathf.FloorToInt(LoadTexture.texture.height * 240f / LoadTexture.texture.width));
        }

        Scene_Number = sceneNumber;
        // The style comes from DataHelper for this scene number and is also sent as the style
        // field on submit.
        Scene_Style = DataHelper.GetSceneStyle(sceneNumber);
        DemandWindows.transform.Find("SceneNumber").GetComponent<Text>().text = "场景编号：" + Scene_Number;
        DemandWindows.transform.Find("SceneStyle").GetComponent<Text>().text = "风格：" + Scene_Style;

        // Old rows are removed before new ones are added, so reloading never doubles the list.
        ClearList(PList);
        // Setting the y position to 0 scrolls the list back to its top.
        PList.anchoredPosition = new Vector2(PList.anchoredPosition.x, 0);
        /*加载产品*/
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(planPath + "/paving.xml"));
        yield return LoadXml;
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LoadXml.text);
            // The XML root must be a note element; each child needs objectname, pavingname,
            // pavingnum and productnames attributes, or the lookup throws and the coroutine stops.
            XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;

            // Keyed by objectname; Hashtable.Add throws on a duplicate key, so each objectname
            // must be unique in the file.
            Hashtable PavingModes = new Hashtable();

            foreach (XmlNode node in pavnodes)
            {
                ArrayList pns = new ArrayList();
                // productnames is a '$'-separated list in which empty parts are skipped; for
                // example, "101$$205$" yields 101 and 205.
                for (int i = 0; i < node.Attributes["productnames"].Value.Split('$').Length; i++)
                {
                    if (node.Attributes["productnames"].Value.Split('$')[i] != string.Empty)
                    {
                        pns.Add(node.Attributes["productnames"].Value.Split('$')[i]);
                    }
                }
                // A paving with no product names is still stored here, but it produces no rows
                // below.
                PavingModes.Add(node.Attributes["objectname"].Value, new ModePavingInformation(node.Attributes["pavingname"].Value, node.Attributes["pavingnum"].Value, pns));
            }

            // Hashtable enumeration order is not the order of the XML nodes, so rows may be listed
            // in a different order from the file.
            foreach (DictionaryEntry temp in PavingModes)
            {
                ModePavingInformation paving = (ModePavingInformation)temp.Value;
                if (paving.ProductNames.Count > 0)
                {
                    for (int j = 0; j < paving.ProductNames.Count; j++)
                    {

                        // One row is created for each product name of each paving, even when the
                        // same product appears under several pavings.
                        GameObject go = Instantiate(Resources.Load("Plan/DemandProductBase")) as GameObject;
                        go.transform.SetParent(PList);
                        // The row is named after the product id; ShowProduct later finds the
                        // product again through this name.
                        go.name = paving.ProductNames[j].ToString();
                        go.transform.localScale = new Vector3(1, 1, 1);
                        // PavingNum is shown in upper case, but the image paths below use it
                        // unchanged.
                        go.transform.Find("PavingText").GetComponent<Text>().text = paving.PavingName + "\n" + paving.PavingNum.ToUpper();
                        /*铺贴图片*/
                        switch (paving.PavingName)
                        {
                            case "常规铺贴":
                                go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetConventionImage_Path() + "/" + paving.PavingNum + ".jpg");
                                break;
                            case "组合铺贴":
                                go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetHuapianImage_Path() + "/" + paving.PavingNum + ".jpg");
                                break;
                            case "不规则铺贴":
                                go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetIrregularImage_Path() + "/" + paving.PavingNum + ".jpg");
                                break;
                            case "拼花":
                                go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetPinhuaImage_Path() + "/" + paving.PavingNum + ".jpg");
                                break;
                        }
                        bool IsOK = false;
                        // Linear search of the global product nodes by cid; only the first match
                        // is used, because of the break.
                        foreach (XmlNode node in GlobeClass.ProductNodes)
                        {
                            if (node.Attributes["cid"].Value == paving.ProductNames[j].ToString())
                            {
                                go.transform.Find("ProductNumber").GetComponent<Text>().text = "产品编号：" + node.Attributes["title"].Value;
                                go.transform.Find("ProductSize").GetComponent<Text>().text = "产品规格：" + node.Attributes["size"].Value;
                                // Products whose parentid equals UserProductPid load their image
                                // from the user product folder, and all others load it from the
                                // shared product folder.
                                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                                {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                else
                                {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                                }

                                // Each image load waits a frame or more, so a long product list
                                // fills in row by row while the waiting box stays up.
                                yield return LoadTexture;
                                if (string.IsNullOrEmpty(LoadTexture.error))
                                {
                                    go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 80, 80);
                                }
                                // The preview click handler is attached only to matched products;
                                // unmatched rows get no handler.
                                go.transform.Find("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                                // Entry format is productId$pavingName$pavingNum; for example,
                                // product 101 with paving P and number n2 gives "101$P$n2".
                                string pin = go.name + "$" + paving.PavingName + "$" + paving.PavingNum;

                                Products.Add(pin);
                                IsOK = true;
                                break;
                            }
                        }
                        // An unmatched product id keeps its row but gets a notice text, and it is
                        // not added to Products, so it is left out of the submitted detail.
                        if (!IsOK)
                        {
                            go.transform.Find("ProductNumber").GetComponent<Text>().text = "该产品已下架";
                        }
                        // Dropping the request reference before UnloadUnusedAssets lets the loaded
                        // texture be freed unless a sprite still uses it.
                        LoadTexture = null;
                        Resources.UnloadUnusedAssets();
                    }

                }
            }
            // With more than one row, the separator line on the last row is hidden; a single row
            // keeps its line.
            if (PList.childCount > 1)
            {
                PList.GetChild(PList.childCount - 1).Find("Line").gameObject.SetActive(false);
            }
            UguiWaitingBox.Close();
            // The windows open only after every row has been built.
            PlanWindows.SetActive(true);
            DemandWindows.SetActive(true);
        }
        else
        {
            // When paving.xml fails to load, the waiting box closes, the request windows stay closed,
            // and confirming the message shows the main UI again.
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", LoadXml.error, UguiMessageButtonStyle.Ok, (MessageButton) =>
            {
                UIWindows.SetActive(true);
            });
        }
    }
    /// <summary>
    /// 显示产品
    /// </summary>
    /// <param name="Btn"></param>
    private void ShowProduct(Button Btn)
    {
        // The button's parent is the row object, whose name was set to the product id when the
        // list was built.
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["cid"].Value == Btn.transform.parent.name)
            {
                string number = node.Attributes["title"].Value;
                string size = node.Attributes["size"].Value;
                string detail = string.Empty;
                // The number and size parts are each added only when they are not empty, so the
                // detail text can be blank.
                if (!string.IsNullOrEmpty(number))
                {
                    detail = "产品编号：" + number + "        ";
                }
                if (!string.IsNullOrEmpty(size))
                {
                    detail = detail + "产品尺寸：" + size;
                }
                // The thumbnail is taken from the puthumb attribute, not the src attribute used
                // for the list image; the user product folder replaces the shared folder when
                // parentid matches UserProductPid.
                string photoName = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                {
                    photoName = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                }
                uguiShowProduct.Show(photoName, detail);
                break;
            }
        }
    }
    /// <summary>
    /// 显示场景图
    /// </summary>
    public void ShowSceneImage()
    {
        // Shows the full scene image of the plan stored by SetDemand, captioned with the scene
        // number.
        uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(Plan_path + "/SceneImage.jpg"), "场景编号：" + Scene_Number);
    }

    /// <summary>
    /// 需求类型切换
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangePutInThePosion(Toggle Tog)
    {
        // The toggle's name must equal one of the four panel names under PutInThePosition, because
        // the panel to show is found by Tog.name.
        if (Tog.isOn)
        {
            // Making the active toggle non-interactable stops the user from switching off the type
            // that is currently shown.
            Tog.interactable = false;
            DemandWindows.transform.Find("PutInThePosition/ProductDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("PutInThePosition/DesignDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("PutInThePosition/DecorateDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("PutInThePosition/BrickDemand").gameObject.SetActive(false);
            // All four panels are hidden first, so exactly one panel ends up visible.
            DemandWindows.transform.Find("PutInThePosition/" + Tog.name).gameObject.SetActive(true);
        }
        else
        {
            // When a type is switched off, its toggle is clickable again and that panel's inputs
            // and option toggles are cleared, so no old values carry over to a later submit.
            Tog.interactable = true;
            switch (Tog.name)
            {
                case "ProductDemand":
                    DemandWindows.transform.Find("PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    for (int i = 0; i < DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").transform.childCount; i++)
                    {
                        DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                    break;
                case "DesignDemand":
                    DemandWindows.transform.Find("PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("PutInThePosition/DesignDemand/SizeAndTotal/TotalInputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("PutInThePosition/DesignDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    break;
                case "DecorateDemand":
                    DemandWindows.transform.Find("PutInThePosition/DecorateDemand/Size/SizeInputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("PutInThePosition/DecorateDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    for (int i = 0; i < DemandWindows.transform.Find("PutInThePosition/DecorateDemand/SelectList").transform.childCount; i++)
                    {
                        DemandWindows.transform.Find("PutInThePosition/DecorateDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                    break;
                case "BrickDemand":
                    DemandWindows.transform.Find("PutInThePosition/BrickDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    break;
            }
        }
    }
    /// <summary>
    /// 提交
    /// </summary>
    public void Sumbit_Click()
    {
        // Both strings stay empty if none of the four panels is active.
        string Content = string.Empty;
        string Location = string.Empty;
        // Panels are checked in a fixed order (product, design, decorate, brick), and the first
        // active one decides the request.
        if (DemandWindows.transform.Find("PutInThePosition/ProductDemand").gameObject.activeSelf)
        {
            //需求位置
            Location = "产品需求";
            //需求内容
            Content = "我需要此类风格的产品";
            // Each optional part is added as a new line only when its input is not empty.
            if (DemandWindows.transform.Find("PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text != string.Empty)
            {
                Content = Content + "\n数量：" + DemandWindows.transform.Find("PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text;
            }
            // Labels of checked options are joined with ';'; for example, checking A and C gives
            // "A;C".
            string selects = string.Empty;
            for (int i = 0; i < DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").transform.childCount; i++)
            {

                if (DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn)
                {
                    if (selects == string.Empty)
                    {
                        selects = DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                    }
                    else
                    {
                        selects = selects + ";" + DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                    }
                }
            }
            if (selects != string.Empty)
            {
                Content = Content + "\n服务：" + selects;
            }
            if (DemandWindows.transform.Find("PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text != string.Empty)
            {
                Content = Content + "\n其他需求：" + DemandWindows.transform.Find("PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text; ;
            }
        }
        else
            if (DemandWindows.transform.Find("PutInThePosition/DesignDemand").gameObject.activeSelf)
            {
                Location = "设计需求";
                Content = "我需要此类空间的设计风格";
                if (DemandWindows.transform.Find("PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField").GetComponent<InputField>().text != string.Empty)
                {
                    // The size input is sent with a square-metre unit appended, and the budget is
                    // sent unchanged.
                    Content = Content + "\n房间尺寸：" + DemandWindows.transform.Find("PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField").GetComponent<InputField>().text + "㎡";
                }
                if (DemandWindows.transform.Find("PutInThePosition/DesignDemand/SizeAndTotal/TotalInputField").GetComponent<InputField>().text != string.Empty)
                {
                    Content = Content + "\n预算：" + DemandWindows.transform.Find("PutInThePosition/DesignDemand/SizeAndTotal/TotalInputField").GetComponent<InputField>().text;
                }
                if (DemandWindows.transform.Find("PutInThePosition/DesignDemand/OtherInputField").GetComponent<InputField>().text != string.Empty)
                {
                    Content = Content + "\n其他需求：" + DemandWindows.transform.Find("PutInThePosition/DesignDemand/OtherInputField").GetComponent<InputField>().text; ;
                }
            }
            else
                if (DemandWindows.transform.Find("PutInThePosition/DecorateDemand").gameObject.activeSelf)
                {
                    Location = "装修需求";
                    Content = "我需要此类空间的装修风格";
                    if (DemandWindows.transform.Find("PutInThePosition/DecorateDemand/Size/SizeInputField").GetComponent<InputField>().text != string.Empty)
                    {
                        Content = Content + "\n房间尺寸：" + DemandWindows.transform.Find("PutInThePosition/DecorateDemand/Size/SizeInputField").GetComponent<InputField>().text + "㎡";
                    }
                    // Same joining rule as in the product panel, read from the decorate panel's
                    // option list.
                    string selects = string.Empty;
                    for (int i = 0; i < DemandWindows.transform.Find("PutInThePosition/DecorateDemand/SelectList").transform.childCount; i++)
                    {
                        if (DemandWindows.transform.Find("PutInThePosition/DecorateDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn)
                        {
                            if (selects == string.Empty)
                            {
                                selects = DemandWindows.transform.Find("PutInThePosition/DecorateDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                            }
                            else
                            {
                                selects = selects + ";" + DemandWindows.transform.Find("PutInThePosition/DecorateDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                            }
                        }
                    }
                    if (selects != string.Empty)
                    {
                        Content = Content + "\n服务：" + selects;
                    }
                    if (DemandWindows.transform.Find("PutInThePosition/DecorateDemand/OtherInputField").GetComponent<InputField>().text != string.Empty)
                    {
                        Content = Content + "\n其他需求：" + DemandWindows.transform.Find("PutInThePosition/DecorateDemand/OtherInputField").GetComponent<InputField>().text; ;
                    }
                }
                else
                    if (DemandWindows.transform.Find("PutInThePosition/BrickDemand").gameObject.activeSelf)
                    {
                        Location = "配砖需求";
                        // The brick request uses fixed text plus an optional free-text line.
                        Content = "这样搭配好不好，求大师，求推荐";
                        if (DemandWindows.transform.Find("PutInThePosition/BrickDemand/OtherInputField").GetComponent<InputField>().text != string.Empty)
                        {
                            Content = Content + "\n其他需求：" + DemandWindows.transform.Find("PutInThePosition/BrickDemand/OtherInputField").GetComponent<InputField>().text;
                        }
                    }
        // Entries are joined with '*'; for example, "101$P$n2" and "205$Q$m1" become
        // "101$P$n2*205$Q$m1", and an empty Products list gives an empty string.
        string Detail = string.Empty;
        for (int i = 0; i < Products.Count; i++)
        {
            if (i == 0)
            {
                Detail = Detail + Products[i].ToString();
            }
            else
            {
                Detail = Detail + "*" + Products[i].ToString();
            }
        }
        StartCoroutine(SumbitDemand(Location, Content, Detail));
    }

    /// <summary>
    /// 提交需求
    /// </summary>
    /// <param name="location"></param>
    /// <param name="content"></param>
    /// <param name="Detail"></param>
    /// <returns></returns>
    IEnumerator SumbitDemand(string location, string content, string Detail)
    {
        // Stays empty unless a position is read, and it is sent as the coordinates field either
        // way.
        string LocationPosition = string.Empty;

        // A location is requested only on Android or iOS and only when the user has enabled
        // location services; other platforms submit without coordinates.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.location.isEnabledByUser == true)
            {
                UguiWaitingBox.Show("正在获取位置信息");

                Input.location.Start();

                // The wait is capped at 20 one-second polls while the service is still
                // initializing.
                int maxWait = 20;
                while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
                {
                    yield return new WaitForSeconds(1);
                    maxWait -= 1;
                }
                // If the cap runs out, the service is stopped and submission goes on without
                // coordinates.
                if (maxWait < 1)
                {
                    UguiWaitingBox.Close();
                    Input.location.Stop();
                }
                else
                {
                    if (Input.location.status == LocationServiceStatus.Failed)
                    {
                        UguiWaitingBox.Close();
                    }
                    else
                    {
                        // The position is written as "longitude,latitude" from the last reading.
                        LocationPosition = Input.location.lastData.longitude.ToString() + "," + Input.location.lastData.latitude.ToString();
                    }
                    Input.location.Stop();
                }
            }
        }
        UguiWaitingBox.Show("提交中...");

        // One frame is yielded so the waiting box can draw before SceneImage.jpg is read
        // synchronously; File.ReadAllBytes throws if that file is missing, which ends the
        // coroutine before any upload.
        yield return 0;

        /*上传方案图*/
        byte[] bytes = File.ReadAllBytes(this.Plan_path + "/SceneImage.jpg");
        // The scene image goes up as binary data under post, beside the request text, the joined
        // product detail, the scene number and style, and the user's brand and name.
        WWWForm message = new WWWForm();
        message.AddField("a", "saveplan");
        message.AddBinaryData("post", bytes);
        message.AddField("style", Scene_Style);
        message.AddField("caseid", Scene_Number);
        message.AddField("location", location);
        message.AddField("content", content);
        message.AddField("detail", Detail);
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("name", UserDataHelper.User_Name);
        message.AddField("coordinates", LocationPosition);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        // Only replies of "1" and "-1" are handled; any other reply text shows no message.
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "提交成功", UguiMessageButtonStyle.Ok, (Ubtn) =>
                    {
                        // Save_Click runs only after the user confirms the success message, and it
                        // resets the window for the next request.
                        Save_Click();
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "提交失败，请重试");
                    break;
            }
        }
        else
        {
            // On a transport error the form keeps its contents, so the user can submit again.
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
    /// <summary>
    ///退出需求
    /// </summary>
    public void Save_Click()
    {
        /* 重置UI*/
        DemandWindows.transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
        // Scene texts, the preview sprite and the product rows are cleared so that the next
        // SetDemand starts from empty.
        DemandWindows.transform.Find("SceneStyle").GetComponent<Text>().text = string.Empty;
        DemandWindows.transform.Find("PlanImage").GetComponent<Image>().sprite = null;
        ClearList(PList);
        // If the product type is already selected, its fields are cleared here; otherwise turning
        // its toggle on makes the product type the one selected.
        if (DemandWindows.transform.Find("PutInThePosition/TypeList/ProductDemand").GetComponent<Toggle>().isOn)
        {
            DemandWindows.transform.Find("PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text = string.Empty;
            DemandWindows.transform.Find("PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
            for (int i = 0; i < DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").transform.childCount; i++)
            {
                DemandWindows.transform.Find("PutInThePosition/ProductDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn = false;
            }
        }
        else
        {
            DemandWindows.transform.Find("PutInThePosition/TypeList/ProductDemand").GetComponent<Toggle>().isOn = true;
        }

        // The main UI returns and both request windows close.
        UIWindows.SetActive(true);
        DemandWindows.SetActive(false);
        PlanWindows.SetActive(false);
    }

    #region 保存到电脑
    /// <summary>
    /// 保存到电脑
    /// </summary>
    public void SaveToPicture()
    {
        // Delegates to SaveToFile; no separate image is rendered here.
        SaveToFile();
    }

    /// <summary>
    /// 保存到文件
    /// </summary>
    public void SaveToFile()
    {
        OpenFileName ofn = new OpenFileName();

        // The structure size must be set to the marshalled size of OpenFileName before it is
        // handed to the native dialog.
        ofn.structSize = Marshal.SizeOf(ofn);

        // The filter is description and pattern separated by null characters and closed by a
        // double null.
        ofn.filter = "图像文件(jpeg)\0*jpg\0\0";

        // A 256-character buffer gives the dialog room to write the chosen path; maxFile tells it
        // that length.
        ofn.file = new string(new char[256]);

        ofn.maxFile = ofn.file.Length;

        // The title buffer works the same way, with 64 characters.
        ofn.fileTitle = new string(new char[64]);

        ofn.maxFileTitle = ofn.fileTitle.Length;

        ofn.initialDir = Application.dataPath;//默认路径

        ofn.title = "保存文件";

        ofn.defExt = "jpg";//显示文件的类型

        ofn.flags = 0x00000008;

        // Nothing is copied if the dialog returns false.
        if (WindowsApi.SaveFileName(ofn))
        {
            string filepath = ofn.file; //选择的文件路径;

            // Adds ".jpg" when the last four characters differ; for example, "plan" becomes
            // "plan.jpg". The check is case-sensitive, so "a.JPG" becomes "a.JPG.jpg".
            if (filepath.Substring(filepath.Length - 4, 4) != ".jpg")
            {
                filepath = filepath + ".jpg";
            }

          // A file the user chose that already exists is replaced.
          File.Copy(Plan_path + "/SceneImage.jpg", filepath, true);

          // The plan's stored scene image is copied as it is, so the saved file is the same JPEG
          // that gets uploaded.
          UguiMessageBox.Show("提示", "保存成功");
        }
    }
    #endregion
    /// <summary>
    /// 清除列表
    /// </summary>
    /// <param name="List"></param>
    private void ClearList(RectTransform List)
    {
        // Destroy is deferred to the end of the frame, so the children stay in place and every
        // index is still valid while this loop runs.
        for (int i = 0; i < List.childCount; ++i)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Detaching right away sets childCount to 0, so rows added in the same frame are not
        // counted with the ones being destroyed.
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
}

/// <summary>
/// Holds one paving entry read from paving.xml; being a struct that holds an ArrayList reference, a
/// copy shares the same product list.
/// </summary>
public struct ModePavingInformation
{
    public string PavingName;

    public string PavingNum;

    /// <summary>
    /// Product ids for this paving, with empty '$' parts already dropped by the loader.
    /// </summary>
    public ArrayList ProductNames;

    public ModePavingInformation(string pavingName,string pavingNum,ArrayList productNames)
    {
       PavingName=pavingName;

       PavingNum = pavingNum;

       ProductNames = productNames;
    }
}

/*
 * Shows a request form for one saved plan and posts it to the network API. SetDemand stores the
 * plan folder and starts a coroutine. The coroutine loads the plan's SceneImage.jpg and paving.xml
 * and fills PList with one row per product used in the paving. It also records Products,
 * Scene_Number and Scene_Style, which Sumbit_Click and SumbitDemand read later, so submitting
 * relies on SetDemand having run for the same plan. The user picks one of four demand panels
 * through ChangePutInThePosion, and Canel_Click clears the form and switches back to
 * BackGameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

/// <summary>
/// Drives the demand window: it fills the window from a plan folder, tracks which demand type is
/// chosen, builds the submission text and the per-product detail string, and saves or previews the
/// plan image.
/// </summary>
public class ManageDemandController : MonoBehaviour {
    /// <summary>
    /// Screen hidden while the demand window is open and shown again on cancel or success. Because
    /// it is NonSerialized it is not set in the inspector and must be assigned from code before
    /// SetDemand or Canel_Click runs.
    /// </summary>
    [NonSerialized]
    public GameObject BackGameObject;
    /// <summary>
    /// Root of the demand UI; every Find path in this class is relative to it, so renaming a child
    /// in the prefab breaks the matching lookup.
    /// </summary>
    public GameObject DemandWindows;
    /// <summary>
    /// Scroll content that holds the generated product rows; each row's GameObject name is the
    /// product cid.
    /// </summary>
    public RectTransform PList;

    /// <summary>
    /// One "name$pavingName$pavingNum" string per product row whose product was found in
    /// GlobeClass.ProductNodes, joined with "*" when submitting.
    /// </summary>
    ArrayList Products = new ArrayList();
    /// <summary>
    /// Plan folder that holds SceneImage.jpg and paving.xml; submit, save and preview all read the
    /// image from here.
    /// </summary>
    string Plan_path;
    string Scene_Number;
    string Scene_Style;

    /// <summary>
    /// Plan_path is set before the coroutine starts, so SaveToFile and ShowSceneImage can use it
    /// even while loading is still in progress.
    /// </summary>
    public void SetDemand(string planName, string sceneNumber, string planPath) {
        Plan_path = planPath;
        StartCoroutine(
            SetDemandInformation(planName, sceneNumber, planPath)
        );
    }
    //设置需求信息
    IEnumerator SetDemandInformation(string planName, string sceneNumber, string planPath) {
        // Yielding one frame after showing the waiting box lets it render before the blocking XML
        // work begins.
        UguiWaitingBox.Show("数据加载中...");
        yield return 0;

        // Products from a previous plan are dropped here rather than in Canel_Click, so they
        // survive a cancel until the next SetDemand.
        Products.Clear();

        //设置加载
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planPath + "/SceneImage.jpg"));
        yield return LoadTexture;
        // On a failed load the previous sprite stays on PlanImage unless Canel_Click cleared it.
        if (string.IsNullOrEmpty(LoadTexture.error)) {
            // Scales the preview to a fixed height of 180 while keeping the aspect ratio, e.g. a
            // 1920x1080 image gives 1920*180/1080 = 320 pixels wide.
            int width = Mathf.FloorToInt(LoadTexture.texture.width * 180f / LoadTexture.texture.height);
            DemandWindows.transform.Find("DemandPanel/Panel/PlanImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, width, 180);
        }
        Scene_Number = sceneNumber;
        // Scene_Style is kept for the "style" field posted by SumbitDemand.
        Scene_Style = DataHelper.GetSceneStyle(sceneNumber);

        DemandWindows.transform.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text = "场景编号：" + Scene_Number;
        DemandWindows.transform.Find("DemandPanel/Panel/SceneStyle").GetComponent<Text>().text = "风格：" + Scene_Style;
        // Removes the old rows before new ones are added, and resetting the y position scrolls the
        // list back to the top.
        ClearList(PList);
        PList.anchoredPosition = new Vector2(PList.anchoredPosition.x, 0f);

        string xmlpath = planPath + "/paving.xml";
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(xmlpath));
        yield return LoadXml;
        // Only a readable paving.xml opens the window; on error the waiting box closes, an error
        // message is shown and BackGameObject stays visible.
        if (string.IsNullOrEmpty(LoadXml.error)) {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LoadXml.text);
            // Each child of the "note" root describes one paved object, with its paving mode and
            // the products used on it.
            XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;
            //坐标+铺贴模式
            Hashtable PavingModes = new Hashtable();
            foreach (XmlNode node in pavnodes) {
                ArrayList pns = new ArrayList();
                // Splits the "$"-separated product list and keeps only non-empty parts, e.g.
                // "P1$$P2$" gives P1 and P2.
                for (int i = 0; i < node.Attributes["productnames"].Value.Split('$').Length; i++) {
                    if (node.Attributes["productnames"].Value.Split('$')[i] != string.Empty)
                        pns.Add(node.Attributes["productnames"].Value.Split('$')[i]);
                }
                PavingModes.Add(node.Attributes["objectname"].Value, new ModePavingInformation(node.Attributes["pavingname"].Value, node.Attributes["pavingnum"].Value, pns));
            }

            foreach (DictionaryEntry temp in PavingModes) {
                ModePavingInformation paving = (ModePavingInformation)temp.Value;
                // Objects with no products add no rows. A product used on several objects gets one
                // row per object.
                if (paving.ProductNames.Count > 0) {
                    for (int i = 0; i < paving.ProductNames.Count; i++) {
                        // Each row is a fresh copy of the Manage/DemandProductBase prefab; setting
                        // its name to the product cid is what ShowProduct later uses to find the
                        // product.
                        GameObject go = Instantiate(Resources.Load("Manage/DemandProductBase")) as GameObject;
                        go.transform.SetParent(PList, false);
                        go.name = paving.ProductNames[i].ToString();
                        go.transform.localScale = new Vector3(1, 1, 1);
                        // The row caption is the paving mode name with the upper-cased pattern
                        // number on the next line.
                        go.transform.Find("PavingText").GetComponent<Text>().text = paving.PavingName + "\n" + paving.PavingNum.ToUpper();
                        // The thumbnail folder depends on the paving mode name; an unmatched name
                        // leaves the row without a paving image.
                        switch (paving.PavingName) {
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
                            default:
                                break;
                        }
                        bool IsOK = false;
                        // Linear search for the first catalogue node whose cid matches this
                        // product name.
                        foreach (XmlNode node in GlobeClass.ProductNodes) {
                            if (node.Attributes["cid"].Value == paving.ProductNames[i].ToString()) {
                                go.transform.Find("ProductNumber").GetComponent<Text>().text = "产品编号：" + node.Attributes["title"].Value;
                                go.transform.Find("ProductSize").GetComponent<Text>().text = "产品规格：" + node.Attributes["size"].Value;
                                // Products whose parentid equals GlobeClass.UserProductPid are
                                // read from the user product folder, all others from the shared
                                // product folder.
                                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid) {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value));
                                } else {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                // Each product image is awaited in turn, so rows fill one at a
                                // time over several frames.
                                yield return LoadTexture;
                                if (string.IsNullOrEmpty(LoadTexture.error)) {
                                    go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 80, 80);
                                    // The click handler is attached only when the image loaded, so
                                    // a row with a failed image cannot open the larger view.
                                    go.transform.Find("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                                }
                                // Recorded whenever the product exists in the catalogue, even if
                                // its image failed; products not found are left out of the
                                // submitted detail.
                                Products.Add(go.name + "$" + paving.PavingName + "$" + paving.PavingNum);
                                IsOK = true;
                                break;
                            }
                        }
                        LoadTexture = null;
                        // Releasing the reference first lets UnloadUnusedAssets free the loaded
                        // texture after each row.
                        Resources.UnloadUnusedAssets();
                        // A product with no catalogue entry keeps its row but is labelled as taken
                        // off sale.
                        if (!IsOK) {
                            go.transform.Find("ProductNumber").GetComponent<Text>().text = "该产品已经下架";
                        }
                    }
                }
            }
            // Hides the separator on the last row; with a single row its separator stays visible.
            // childCount counts only the new rows because ClearList detached the old ones.
            if (PList.childCount > 1)
                PList.GetChild(PList.childCount - 1).Find("Line").gameObject.SetActive(false);
            UguiWaitingBox.Close();
            BackGameObject.SetActive(false);
            DemandWindows.SetActive(true);
        } else {
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", LoadXml.error);
        }
    }
    //产品按钮显示
    void ShowProduct(Button Btn) {
        foreach (XmlNode node in GlobeClass.ProductNodes) {
            if (node.Attributes["cid"].Value == Btn.transform.parent.name) {
                string codingstring = node.Attributes["title"].Value;
                string sizestring = node.Attributes["size"].Value;
                string texttip = string.Empty;
                if (!string.IsNullOrEmpty(codingstring)) {
                    texttip = "产品编号：" + codingstring + "        ";
                }
                if (!string.IsNullOrEmpty(sizestring)) {
                    texttip = texttip + "产品尺寸：" + sizestring;
                }
                // Same folder rule as the row thumbnails: user products by parentid, all others
                // from the shared product folder.
                string src = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid) {
                    src = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                }
                uguiShowProduct.Show(src, texttip);
                break;
            }
        }
    }
    //toggle选中
    public void ChangePutInThePosion(Toggle Tog) {
        if (Tog.isOn) {
            Tog.interactable = false;
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/BrickDemand").gameObject.SetActive(false);
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/" + Tog.name).gameObject.SetActive(true);
        } else {
            Tog.interactable = true;
            switch (Tog.name) {
                case "ProductDemand":
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    for (int i = 0; i < DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").transform.childCount; i++) {
                        DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                    break;
                case "DesignDemand":
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/SizeAndTotal/TotalInputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    break;
                case "DecorateDemand":
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/Size/SizeInputField").GetComponent<InputField>().text = string.Empty;
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    for (int i = 0; i < DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/SelectList").transform.childCount; i++) {
                        DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                    break;
                case "BrickDemand":
                    DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/BrickDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
                    break;
                default:
                    break;
            }
        }
    }
    //提交需求
    public void Sumbit_Click() {
        string content = string.Empty, location = string.Empty;
        //按产品
        if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand").gameObject.activeSelf) {
            location = "产品需求";
            content += "我需要此类风格的产品";
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n数量：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text;
            }
            string service = string.Empty;
            for (int i = 0; i < DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").transform.childCount; i++) {
                if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn) {
                    if (service == string.Empty)
                        service = DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                    else
                        service = service + ";" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                }
            }
            if (service != string.Empty)
                content = content + "\n服务：" + service;
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n其他需求：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text;
            }
            //按空间
        } else if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand").gameObject.activeSelf) {
            location = "设计需求";
            content += "我需要此类空间的设计风格";
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField").GetComponent<InputField>().text != string.Empty) {
                // Room size is sent with a square-metre sign appended to whatever the user typed.
                content = content + "\n房间尺寸：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField").GetComponent<InputField>().text + "㎡";
            }
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/SizeAndTotal/TotalInputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n预算：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/SizeAndTotal/TotalInputField").GetComponent<InputField>().text;
            }
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/OtherInputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n其他需求：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DesignDemand/OtherInputField").GetComponent<InputField>().text;
            }
            //按装修
        } else if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand").gameObject.activeSelf) {
            location = "装修需求";
            content += "我需要此类空间的装修风格";
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/Size/SizeInputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n房间尺寸：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/Size/SizeInputField").GetComponent<InputField>().text + "㎡";
            }
            string service = string.Empty;
            for (int i = 0; i < DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/SelectList").transform.childCount; i++) {
                if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn) {
                    if (service == string.Empty)
                        service = DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                    else
                        service = service + ";" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/SelectList").GetChild(i).Find("Label").GetComponent<Text>().text;
                }
            }
            if (service != string.Empty)
                content = content + "\n服务：" + service;
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/OtherInputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n其他需求：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/DecorateDemand/OtherInputField").GetComponent<InputField>().text;
            }
            //按配砖
        } else if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/BrickDemand").gameObject.activeSelf) {
            location = "配砖需求";
            content += "这样搭配好不好，求大师，求推荐";
            if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/BrickDemand/OtherInputField").GetComponent<InputField>().text != string.Empty) {
                content = content + "\n其他需求：" + DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/BrickDemand/OtherInputField").GetComponent<InputField>().text;
            }
        }
        // Joins the Products entries with "*", e.g. "P1$ModeA$n1" and "P2$ModeB$n2" give
        // "P1$ModeA$n1*P2$ModeB$n2"; no products gives an empty string.
        string details = string.Empty;
        for (int i = 0; i < Products.Count; i++) {
            if (i == 0) {
                details += Products[i].ToString();
            } else {
                details = details + "*" + Products[i].ToString();
            }
        }
        StartCoroutine(
            SumbitDemand(location, content, details)
        );
    }
    /// <summary>
    /// Posts the request as a multipart form, with the plan image as binary data plus text fields.
    /// On mobile it first tries for coordinates, which are sent as an empty string when
    /// unavailable.
    /// </summary>
    IEnumerator SumbitDemand(string location, string content, string detail) {
        string LocationPosition = string.Empty;
        // Location is only requested on Android and iOS and only when the user has location
        // services enabled.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Input.location.isEnabledByUser) {
                UguiWaitingBox.Show("正在获取位置信息");
                Input.location.Start();
                // Polls once a second for at most 20 seconds while the service is still
                // initializing.
                int maxWait = 20;
                while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
                    yield return new WaitForSeconds(1);
                    maxWait--;
                }
                // On timeout the service is stopped and no coordinates are sent.
                if (maxWait < 1) {
                    UguiWaitingBox.Close();
                    Input.location.Stop();
                } else {
                    if (Input.location.status == LocationServiceStatus.Failed) {
                        UguiWaitingBox.Close();
                    } else {
                        // Coordinates are sent as "longitude,latitude", longitude first.
                        LocationPosition = Input.location.lastData.longitude + "," + Input.location.lastData.latitude;
                    }
                    Input.location.Stop();
                }
            }
        }

        // The one-frame yield lets the "submitting" box appear before the file read.
        UguiWaitingBox.Show("提交中...");
        yield return 0;

        // The image is read again from disk at submit time; if SceneImage.jpg is gone from
        // Plan_path, nothing is sent and the user is told.
        if (!System.IO.File.Exists(Plan_path + "/SceneImage.jpg")) {
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", "方案图片不存在，无法提交");
            yield break;
        }
        // The whole original image is read into memory and sent as the "post" field.
        byte[] bytes = System.IO.File.ReadAllBytes(Plan_path + "/SceneImage.jpg");
        //请求api
        WWWForm message = new WWWForm();
        message.AddField("a", "saveplan");
        message.AddBinaryData("post", bytes);
        message.AddField("style", Scene_Style);
        message.AddField("caseid", Scene_Number);
        message.AddField("location", location);
        message.AddField("content", content);
        message.AddField("detail", detail);
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("name", UserDataHelper.User_Name);
        message.AddField("coordinates", LocationPosition);
        // The form is sent to the address held in LoginController.NetworkApi.
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error)) {
            // The reply body is the result code: "1" shows success and closes the form through
            // Canel_Click, "-1" asks for a retry, and any other text shows no message.
            if (NetworkObject.text == "1") {
                UguiMessageBox.Show("提示", "提交成功", UguiMessageButtonStyle.Ok, Ubtn => {
                    Canel_Click();
                });
            } else if (NetworkObject.text == "-1") {
                UguiMessageBox.Show("提示", "提交失败，请重试");
            }
        } else {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
    //需求取消
    public void Canel_Click() {
        DemandWindows.transform.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text = string.Empty;
        DemandWindows.transform.Find("DemandPanel/Panel/SceneStyle").GetComponent<Text>().text = string.Empty;
        DemandWindows.transform.Find("DemandPanel/Panel/PlanImage").GetComponent<Image>().sprite = null;
        ClearList(PList);
        // If product demand is already checked, setting isOn again would not change anything, so
        // its fields are cleared here directly. Otherwise the product toggle is switched on, so
        // the form reopens on that type.
        if (DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/TypeList/ProductDemand").GetComponent<Toggle>().isOn) {
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/Sum/InputField").GetComponent<InputField>().text = string.Empty;
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/OtherInputField").GetComponent<InputField>().text = string.Empty;
            for (int i = 0; i < DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").transform.childCount; i++) {
                DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/ProductDemand/SelectList").GetChild(i).GetComponent<Toggle>().isOn = false;
            }
        } else {
            DemandWindows.transform.Find("DemandPanel/Panel/PutInThePosition/TypeList/ProductDemand").GetComponent<Toggle>().isOn = true;
        }
        BackGameObject.SetActive(true);
        DemandWindows.SetActive(false);
    }
    //保存到图片
    public void SaveToPicture() {
        SaveToFile();
    }
    //保存图片
    public void SaveToFile() {
        OpenFileName options = new OpenFileName();
        options.structSize = Marshal.SizeOf(options);
        // The filter is a list of display-name and pattern pairs separated by null characters and
        // ended by a double null.
        options.filter = "图像文件(jpeg)\0*jpg\0\0";
        // Preallocated buffers whose lengths are passed as maxFile and maxFileTitle; the chosen
        // path is read back from options.file.
        options.file = new string(new char[256]);
        options.maxFile = options.file.Length;
        options.fileTitle = new string(new char[64]);
        options.maxFileTitle = options.fileTitle.Length;
        options.initialDir = Application.dataPath;//默认路径
        options.title = "保存文件";
        options.defExt = "jpg";//显示文件的类型
        options.flags = 0x00000008;
        if (WindowsApi.SaveFileName(options)) {
            string savefilepath = options.file;
            // The extension check is case-sensitive, so "a.JPG" becomes "a.JPG.jpg".
            if (savefilepath.Substring(savefilepath.Length - 4, 4) != ".jpg") {
                savefilepath += ".jpg";
            }
            // Copies the original image file unchanged rather than re-encoding the downscaled
            // sprite, over a file of that name if the user picked one.
            System.IO.File.Copy(Plan_path + "/SceneImage.jpg", savefilepath, true);
            UguiMessageBox.Show("提示", "保存成功");
        }
    }
    //预览完整看图
    public void ShowSceneImage() {
        uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(Plan_path + "/SceneImage.jpg"), "场景编号：" + Scene_Number);
    }
    //清空区域
    void ClearList(RectTransform List) {
        for (int i = 0; i < List.childCount; i++) {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        // Frees textures that belonged only to the destroyed rows.
        Resources.UnloadUnusedAssets();
    }
}

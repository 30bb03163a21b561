/*
 * Drives a user profile screen with two tab-switched panels: one shows and edits the stored user
 * fields and phone number, the other lists, adds, deletes and marks default shipping addresses.
 * Every server exchange is a coroutine that posts a WWWForm with an "a" action field to
 * LoginController.NetworkApi, waits for the reply, then branches on the reply text, where "1"
 * means success and "-1" failure; other replies get no handling except in the code request. Edits
 * are written back into UserDataHelper only after the user confirms the result box, and the
 * display is then refreshed from there. Tab changes and province picks call StopAllCoroutines,
 * which cancels any running request, load or countdown, so fields set by coroutines, such as
 * VerificationCodeID and AddressCount, keep the values from the last step that finished. Province
 * and city choices come from the AreaText XML, whose "note" root holds one element per province
 * with a name attribute and one child element per city.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.UI;
using System;
using System.Xml;

/// <summary>
/// Expects InformationObject and AddressManageObject to contain every child path looked up by name
/// below; if a path is missing, Find returns null and the GetComponent call that follows throws.
/// </summary>
public class UserInformationController : MonoBehaviour {

    /// <summary>
    /// Root of the profile panel; its children ShowInformation, ModifyInformation and
    /// ModifyPhoneNumber are swapped with SetActive so that one sub-view shows at a time.
    /// </summary>
    public GameObject InformationObject;
    /// <summary>
    /// Root of the address panel, holding the Province and City combo boxes, the new-address
    /// inputs, and the List container that GetAddressList fills.
    /// </summary>
    public GameObject AddressManageObject;

    /// <summary>
    /// XML text that CreatProvince and CreatCity parse again on each call; root element "note", one
    /// child per province with a name attribute, and city names as the InnerText of each province's
    /// children.
    /// </summary>
    public TextAsset AreaText;

    /// <summary>
    /// Reply of the last successful code request; emptied at the start of every request, so
    /// ModifyPhoneNumber_Sumbit refuses to submit until a new reply has arrived.
    /// </summary>
    private string VerificationCodeID = string.Empty;
    private string SelectBrandTypeId = string.Empty;
    /// <summary>
    /// Seconds left in the code countdown; set to 60 when a code ID arrives and lowered by one
    /// after each one-second wait.
    /// </summary>
    private int WaitVerificationCodeTime;
    // The button of the last code request, so a tab change that ends its countdown can give it back.
    private Button VerificationCodeBtn;
    /// <summary>
    /// Number of address entries built by the last list fetch, lowered by one on each confirmed
    /// delete; SaveAddress refuses a new address once this reaches 10.
    /// </summary>
    private int AddressCount;

    /// <summary>
    /// 初始化加载
    /// </summary>
    void Start()
    {
        // Subscribed before any province item exists, so every province pick reloads the city
        // list; Start runs once per component, so the handler is added only once.
        AddressManageObject.transform.Find("Panel/Area/Province").GetComponent<MyComboBox>().ItemOnClick += ProvinceItemClick;
        // Opens on the information view with the address panel hidden; the address list is fetched
        // only when the AddressManage tab turns on.
        SetUserInfromation();

        InformationObject.SetActive(true);
        AddressManageObject.SetActive(false);
    }

    /// <summary>
    /// 设置用户信息
    /// </summary>
    public void SetUserInfromation()
    {
        // Copies the four UserDataHelper values into the display texts; called at start, when the
        // Information tab turns on and after each confirmed edit, so the view always reflects
        // UserDataHelper and never the edit inputs.
        InformationObject.transform.Find("ShowInformation/UsreName/UserNmaeText").GetComponent<Text>().text = UserDataHelper.User_Name;
        InformationObject.transform.Find("ShowInformation/PeopleName/PeopleNameText").GetComponent<Text>().text = UserDataHelper.PeopleName;
        InformationObject.transform.Find("ShowInformation/PhoneNumber/PhoneNumberText").GetComponent<Text>().text = UserDataHelper.PhoneNumber;
        InformationObject.transform.Find("ShowInformation/Sex/SexText").GetComponent<Text>().text = UserDataHelper.Sex;
    }

    /// <summary>
    /// 改变管理页面样式
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeType(Toggle Tog)
    {
        // Each tab toggle calls this both when it turns on and when it turns off; the toggle's
        // GameObject name picks the case, so a toggle with any other name only has its
        // interactable state changed.
        if (Tog.isOn)
        {
            // Cancels every coroutine on this component, so a pending request, code countdown or
            // province/city load started under the other tab ends before this tab is set up.
            StopAllCoroutines();
            // That also ends a code countdown, so its button is given back as the countdown's end
            // leaves it.
            if (VerificationCodeBtn != null)
            {
                VerificationCodeBtn.interactable = true;
                VerificationCodeBtn.transform.Find("Text").GetComponent<Text>().text = "点击获取验证码";
            }
            // Locks the tab that is now on; the off branch below unlocks it when another tab takes
            // over.
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "Information":
                    SetUserInfromation();
                    InformationObject.SetActive(true);
                    AddressManageObject.SetActive(false);
                    break;
                case "AddressManage":
                    InformationObject.SetActive(false);
                    AddressManageObject.SetActive(true);
                    // Province loading chains into fetching the saved address list, so each visit
                    // to this tab rebuilds both.
                    StartCoroutine(this.CreatProvince());
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
            switch (Tog.name)
            {
                case "Information":
                    // Leaving the Information tab backs out of whichever edit sub-view is open, so
                    // returning shows the plain profile; ModifyPhoneNumberClose also empties its
                    // inputs.
                    if (InformationObject.transform.Find("ModifyInformation").gameObject.activeSelf)
                    {
                        ModifyInformationClose();
                    }
                    else if (InformationObject.transform.Find("ModifyPhoneNumber").gameObject.activeSelf)
                    {
                        ModifyPhoneNumberClose();
                    }
                    break;
                case "AddressManage":
                    // Leaving the address tab clears the entry form and destroys the listed
                    // entries; the next visit rebuilds the list through CreatProvince.
                    ClearAddress();
                    ClearAddressList();
                    break;
            }
        }
    }

    #region 修改基础资料相关代码

    /// <summary>
    /// 显示修改信息界面
    /// </summary>
    public void ModifyInformationShow()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyInformation").gameObject.SetActive(true);

        // Prefills the name input with the stored value, so a submit without changes resends the
        // same name.
        InformationObject.transform.Find("ModifyInformation/PeopleName/InputField").GetComponent<InputField>().text = UserDataHelper.PeopleName;

        // An empty stored sex selects the toggle named 1, the same as the value 男; any other value
        // selects toggle 0.
        if (UserDataHelper.Sex == "男" || UserDataHelper.Sex == string.Empty)
        {
            InformationObject.transform.Find("ModifyInformation/Sex/1").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            InformationObject.transform.Find("ModifyInformation/Sex/0").GetComponent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// 关闭修改信息界面
    /// </summary>
    public void ModifyInformationClose()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyInformation").gameObject.SetActive(false);
    }

    /// <summary>
    /// 提交修改的信息
    /// </summary>
    public void ModifyInformation_Sumbit()
    {
        // Stays empty when neither toggle is on, and the empty string is still sent as xingbie and
        // stored on success.
        string sex = string.Empty;

        // Toggle 1 maps to 男 and toggle 0 to 女, the reverse of the lookup in
        // ModifyInformationShow.
        if (InformationObject.transform.Find("ModifyInformation/Sex/1").GetComponent<Toggle>().isOn)
        {
            sex = "男";
        }
        else if (InformationObject.transform.Find("ModifyInformation/Sex/0").GetComponent<Toggle>().isOn)
        {
            sex = "女";
        }

        string peoplename = InformationObject.transform.Find("ModifyInformation/PeopleName/InputField").GetComponent<InputField>().text;

        StartCoroutine(SumbitInformation(peoplename, sex));
    }
    /// <summary>
    /// 提交修改信息
    /// </summary>
    /// <param name="people_name"></param>
    /// <param name="sex"></param>
    /// <returns></returns>
    IEnumerator SumbitInformation(string people_name, string sex)
    {
        UguiWaitingBox.Show("正在修改信息...");

        WWWForm message = new WWWForm();
        message.AddField("a", "modify");
        // An empty name leaves out the nickname field entirely, while xingbie and name are always
        // sent; the success callback likewise keeps the stored name when the input was empty.
        if (people_name != string.Empty) message.AddField("nickname", people_name);
        message.AddField("xingbie", sex);
        message.AddField("name", UserDataHelper.User_Name);

        // Passing a WWWForm makes this a POST to the shared endpoint; yielding the WWW resumes the
        // coroutine once the exchange has finished.
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        // Reply text is read as a status only when error is null or empty.
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    // UserDataHelper is updated inside the callback, so the stored values change
                    // only after the user confirms the box.
                    UguiMessageBox.Show("提示", "信息修改成功", UguiMessageButtonStyle.Ok, MessageBtn =>
                    {
                        if (people_name != string.Empty)UserDataHelper.PeopleName = people_name;
                        UserDataHelper.Sex = sex;
                        this.ModifyInformationClose();
                        SetUserInfromation();
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "信息修改失败，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
    #endregion

    #region 修改手机号码相关代码

    /// <summary>
    /// 显示修改手机号码
    /// </summary>
    public void ModifyPhoneNumberShow()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyPhoneNumber").gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择国家码
    /// </summary>
    /// <param name="CoutryCodeText"></param>
    public void SelectCoutryCode(Text CoutryCodeText)
    {
        CoutryCodeController.OpenCoutryCode(CoutryCodeText, true);
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    public void GetVerificationCode_Click(Button Btn)
    {
        string PhoneNumber=InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text;
        // The country code button label is split on spaces and its second word is sent as
        // coutrycode, e.g. a label "Name 86" sends "86".
        string CoutryCode =InformationObject.transform.Find("ModifyPhoneNumber/CoutryCode/Button/Text").GetComponent<Text>().text.Split(' ')[1];
        if(CoutryCode!=string.Empty)
        {
        if(PhoneNumber!=string.Empty)
        {
         // The button is disabled before the request and stays disabled through the countdown;
         // GetVerificationCode enables it again on each path that finishes.
         Btn.interactable=false;
         VerificationCodeBtn = Btn;

         StartCoroutine(GetVerificationCode(Btn,CoutryCode,PhoneNumber));
        }
        else
        {
        UguiMessageBox.Show("提示", "请填写手机号码");
        }
        }
        else
        {
         UguiMessageBox.Show("提示", "请选择国家码");
        }
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="CoutryCode"></param>
    /// <param name="PhoneNumber"></param>
    /// <returns></returns>
    IEnumerator GetVerificationCode(Button Btn, string CoutryCode, string PhoneNumber)
    {
        UguiWaitingBox.Show("获取验证码...");
        // Yields one frame before the request is built.
        yield return 0;
        // Emptied first, so if this request fails or is cancelled the submit step finds no ID and
        // asks for a new code.
        VerificationCodeID = string.Empty;
        WWWForm message=new WWWForm();
        message.AddField("a", "message");
        message.AddField("coutrycode",CoutryCode );
        message.AddField("tel", PhoneNumber);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "-1":
                    UguiMessageBox.Show("提示", "验证码获取失败，请重试");
                    break;
                default:
                    // Any reply other than -1 is taken as the code ID and kept for
                    // SumbitPhoneNumber.
                    VerificationCodeID = NetworkObject.text;
                    Debug.Log(VerificationCodeID);
                    // The label is set before each one-second wait, so it shows 60 down to 1 and
                    // switches back to the idle text after about 60 seconds.
                    WaitVerificationCodeTime = 60;
                    string LastText = "秒后可以重新获取";
                    while (WaitVerificationCodeTime > 0)
                    {
                        Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString() + LastText;
                        yield return new WaitForSeconds(1);
                        WaitVerificationCodeTime--;
                    }
                    Btn.transform.Find("Text").GetComponent<Text>().text = "点击获取验证码";
                    break;
            }

            // Reached after the countdown ends, or at once after a -1 reply, which starts no
            // countdown.
            Btn.interactable = true;
        }
        else
        {
            Btn.interactable = true;
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }
    /// <summary>
    /// 关闭修改手机号码页面
    /// </summary>
    public void ModifyPhoneNumberClose()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyPhoneNumber").gameObject.SetActive(false);
        // Both inputs are emptied so reopening starts blank; VerificationCodeID keeps its value.
        InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text = string.Empty;
        InformationObject.transform.Find("ModifyPhoneNumber/Verification/InputField").GetComponent<InputField>().text = string.Empty;
    }

    /// <summary>
    /// 修改手机号码
    /// </summary>
    public void ModifyPhoneNumber_Sumbit()
    {
        string phone_number = InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text;
        string verification_cade = InformationObject.transform.Find("ModifyPhoneNumber/Verification/InputField").GetComponent<InputField>().text;
        // The full label text is read here and only tested for emptiness; it is not sent with the
        // modifytel request.
        string coutry_code = InformationObject.transform.Find("ModifyPhoneNumber/CoutryCode/Button/Text").GetComponent<Text>().text;

        // Checks run from the outside in, so only the first missing item is reported: country
        // code, phone number, typed code, then a stored code ID.
        if (coutry_code != string.Empty)
        {
            if (phone_number != string.Empty)
            {
                if (verification_cade != string.Empty)
                {
                    if (VerificationCodeID != string.Empty)
                    {
                        StartCoroutine(SumbitPhoneNumber(phone_number, verification_cade, VerificationCodeID));
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请先获取验证码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入验证码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入手机号");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请选择国家码");
        }
    }

    /// <summary>
    /// 提交修改的手机号码
    /// </summary>
    /// <param name="phone_number"></param>
    /// <param name="verification_cade"></param>
    /// <param name="verification_codeid"></param>
    /// <returns></returns>
    IEnumerator SumbitPhoneNumber(string phone_number, string verification_cade, string verification_codeid)
    {
        UguiWaitingBox.Show("信息提交中...");

        yield return 0;

        WWWForm message=new WWWForm();
        message.AddField("a", "modifytel");
        // The typed code is sent along with the ID kept from the last code request.
        message.AddField("VerificationCode", verification_cade);
        message.AddField("VerificationId", verification_codeid);
        message.AddField("tel", phone_number);
        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "手机号码修改成功", UguiMessageButtonStyle.Ok, MessageBtn =>
                    {
                        // Stored only after the user confirms; the edit view then closes and the
                        // display is refreshed from UserDataHelper.
                        UserDataHelper.PhoneNumber = phone_number;
                        ModifyPhoneNumberClose();
                        SetUserInfromation();
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "手机号修改失败");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }
    #endregion

    #region 地址管理相关代码

    /// <summary>
    /// 生成省份
    /// </summary>
    /// <returns></returns>
    IEnumerator CreatProvince()
    {
        // Yields a frame, then empties both combo boxes, so a repeat visit does not duplicate
        // provinces and no cities from an earlier pick remain.
        yield return 0;

        AddressManageObject.transform.Find("Panel/Area/Province").GetComponent<MyComboBox>().ClearItem();
        AddressManageObject.transform.Find("Panel/Area/City").GetComponent<MyComboBox>().ClearItem();

        XmlDocument XDT = new XmlDocument();
        // Parsed again from AreaText on every call; malformed text makes LoadXml throw, which ends
        // the coroutine before the address list is fetched.
        XDT.LoadXml(AreaText.text);

        XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;

        for (int i = 0; i < nodes.Count; i++)
        {
            // Each child's name attribute becomes one province item, in document order.
            AddressManageObject.transform.Find("Panel/Area/Province").GetComponent<MyComboBox>().AddItem(nodes[i].Attributes["name"].Value, null);
        }

        // Waits for the address fetch, so this coroutine ends only after the list has been
        // rebuilt.
        yield return StartCoroutine(this.GetAddressList());
    }

    /// <summary>
    /// 选择省份
    /// </summary>
    /// <param name="Item"></param>
    private void ProvinceItemClick(MyComboBoxItem Item)
    {
        // Stops every coroutine before loading cities, which also ends a running address fetch, a
        // pending request or a code countdown.
        StopAllCoroutines();
        // Item.Text is compared with the province name attributes in CreatCity.
        StartCoroutine(this.CreatCity(Item.Text));
    }

    /// <summary>
    /// 生成城市
    /// </summary>
    /// <param name="province"></param>
    /// <returns></returns>
    IEnumerator CreatCity(string province)
    {
        yield return 0;

        AddressManageObject.transform.Find("Panel/Area/City").GetComponent<MyComboBox>().ClearItem();

        XmlDocument XDT = new XmlDocument();
        XDT.LoadXml(AreaText.text);

        XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;

        for (int i = 0; i < nodes.Count; i++)
        {
            // Only the first child whose name equals the picked text is used; with no match the
            // city list stays empty.
            if (nodes[i].Attributes["name"].Value == province)
            {
                XmlNodeList childs = nodes[i].ChildNodes;
                for (int j = 0; j < childs.Count; j++)
                {
                    // Each child element's InnerText becomes one city item, e.g. a province
                    // element with two children gives two items.
                    AddressManageObject.transform.Find("Panel/Area/City").GetComponent<MyComboBox>().AddItem(childs[j].InnerText, null);
                }
                break;
            }
        }
    }

    /// <summary>
    /// 保存地址
    /// </summary>
    public void SaveAddress()
    {
        // AddressCount comes from the last list fetch; at 10 or more nothing else is checked and
        // no request is sent.
        if (AddressCount < 10)
        {
            // The required items are checked in order and only the first missing one is reported:
            // province, city, address, postcode, consignee name, phone.
            if (AddressManageObject.transform.Find("Panel/Area/Province").GetComponent<MyComboBox>().SelectItem != null)
            {
                if (AddressManageObject.transform.Find("Panel/Area/City").GetComponent<MyComboBox>().SelectItem != null)
                {
                    if (AddressManageObject.transform.Find("Panel/Address/AddressInputField").GetComponent<InputField>().text != string.Empty)
                    {
                        if (AddressManageObject.transform.Find("Panel/Postoffice/PostofficeInputField").GetComponent<InputField>().text != string.Empty)
                        {
                            if (AddressManageObject.transform.Find("Panel/ConsigneeName/ConsigneeNameInputField").GetComponent<InputField>().text != string.Empty)
                            {
                                if (AddressManageObject.transform.Find("Panel/PhoneNumber/PhoneNumberInputField").GetComponent<InputField>().text != string.Empty)
                                {

                                    string Province = AddressManageObject.transform.Find("Panel/Area/Province").GetComponent<MyComboBox>().SelectItem.Text;
                                    string City = AddressManageObject.transform.Find("Panel/Area/City").GetComponent<MyComboBox>().SelectItem.Text;

                                    // Removes double and single quotes, ampersands and angle
                                    // brackets, e.g. "A<1>&'B'" becomes "A1B"; the postcode and
                                    // phone number are sent as typed.
                                    string Address = AddressManageObject.transform.Find("Panel/Address/AddressInputField").GetComponent<InputField>().text.
                                        Replace("\"", string.Empty).Replace("'", string.Empty).Replace("&", string.Empty).Replace("<", string.Empty).Replace(">", string.Empty);

                                    string Postoffice = AddressManageObject.transform.Find("Panel/Postoffice/PostofficeInputField").GetComponent<InputField>().text;

                                    // The same five characters are removed from the consignee
                                    // name; the emptiness check ran before the removal, so a name
                                    // made only of these characters is sent empty.
                                    string ConsigneeName = AddressManageObject.transform.Find("Panel/ConsigneeName/ConsigneeNameInputField").GetComponent<InputField>().text.
                                        Replace("\"", string.Empty).Replace("'", string.Empty).Replace("&", string.Empty).Replace("<", string.Empty).Replace(">", string.Empty);

                                    string ConsigneePhoneNumber = AddressManageObject.transform.Find("Panel/PhoneNumber/PhoneNumberInputField").GetComponent<InputField>().text;

                                    // isdefault is sent as the string "1" when the default toggle
                                    // is on and "0" otherwise.
                                    string SetDefault = "0";

                                    if (AddressManageObject.transform.Find("Panel/DefaultAddress/SetDefault").GetComponent<Toggle>().isOn)
                                    {
                                        SetDefault = "1";
                                    }

                                    StartCoroutine(SumbitSaveAddress(Province, City, Postoffice, Address, ConsigneeName, ConsigneePhoneNumber, SetDefault));
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "请填写电话号码");
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "请填写收货人姓名");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请填写邮政编码");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请填写详细地址");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请选择市区");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请选择省份");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "最多只能添加10条地址");
        }
    }

    /// <summary>
    /// 提交保存
    /// </summary>
    /// <param name="province"></param>
    /// <param name="city"></param>
    /// <param name="postoffice"></param>
    /// <param name="address"></param>
    /// <param name="addname"></param>
    /// <param name="addtel"></param>
    /// <param name="isdefault"></param>
    /// <returns></returns>
    IEnumerator SumbitSaveAddress(string province, string city, string postoffice, string address, string addname, string addtel,string isdefault)
    {
        UguiWaitingBox.Show("提交数据...");

        WWWForm message=new WWWForm();
        message.AddField("a", "setaddress");
        message.AddField("address", address);
        message.AddField("province", province);
        message.AddField("city", city);
        message.AddField("zipcode", postoffice);
        message.AddField("addname", addname);
        message.AddField("addtel", addtel);
        message.AddField("isdefault",isdefault);
        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    // On confirmation the form inputs are cleared and the list is fetched again,
                    // which also recounts AddressCount; the province and city selections stay as
                    // they were.
                    UguiMessageBox.Show("提示", "地址保存成功", UguiMessageButtonStyle.Ok, MessageBtn=> {
                        ClearAddress();
                        StartCoroutine(GetAddressList());
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "地址保存失败，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }

    /// <summary>
    /// 获取地址列表
    /// </summary>
    /// <returns></returns>
    IEnumerator GetAddressList()
    {
        // Old entries are destroyed before the request, so after a failed fetch the list is empty
        // while AddressCount keeps its previous value.
        ClearAddressList();

        UguiWaitingBox.Show("获取地址信息...");

        WWWForm message = new WWWForm();

        message.AddField("a", "getaddress");
        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XDT = new XmlDocument();
            // The reply is parsed as XML with a "note" root; only children named "xml" become
            // entries, each read for its id, addname, province, city, address, zipcode, addtel and
            // isdefault attributes.
            XDT.LoadXml(NetworkObject.text);
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            // Reset only after a successful reply and raised once for each entry created.
            AddressCount = 0;
            foreach (XmlNode node in nodes)
            {
                if (node.Name == "xml")
                {
                    GameObject go = Instantiate(Resources.Load("Manage/AddressBase")) as GameObject;
                    // The entry's GameObject name holds the server id, which DeleteAddress and
                    // SumbitIsDefault send back in their id field.
                    go.name = node.Attributes["id"].Value;
                    // SetParent with false keeps the prefab's local layout values instead of its
                    // world position; the scale is then set to 1.
                    go.transform.SetParent(AddressManageObject.transform.Find("Panel/AddressListPanel/Mask/List").GetComponent<RectTransform>(), false);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.Find("ConsigneeName").GetComponent<Text>().text = node.Attributes["addname"].Value;
                    go.transform.Find("Area").GetComponent<Text>().text = node.Attributes["province"].Value + "-" + node.Attributes["city"].Value;
                    go.transform.Find("Address").GetComponent<Text>().text = node.Attributes["address"].Value;
                    go.transform.Find("Postoffice").GetComponent<Text>().text = node.Attributes["zipcode"].Value;
                    go.transform.Find("PhoneNumber").GetComponent<Text>().text = node.Attributes["addtel"].Value;
                    // Both handlers receive the clicked button and take the entry as that button's
                    // parent.
                    go.transform.Find("DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += DeleteAddress_Click;
                    go.transform.Find("SetDefault").GetComponent<ButtonClick>().ButtonOnClick += SetIsDefault_Click;

                    // A disabled SetDefault button marks the default entry; SumbitIsDefault relies
                    // on this to find the previous default.
                    if (node.Attributes["isdefault"].Value == "1")
                    {
                        go.transform.Find("SetDefault").GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        go.transform.Find("SetDefault").GetComponent<Button>().interactable = true;
                    }
                    AddressCount++;
                }
            }
            AddressManageObject.transform.Find("Panel/AddressListPanel/Text").GetComponent<Text>().text = "已保存了" + AddressCount.ToString() + "条地址（最多可以保存10条）";
        }
        else
        {
            // On a network error the user may retry, which starts a new fetch; cancelling leaves
            // the list empty.
            UguiMessageBox.Show("提示", "网络连接错误，获取地址信息失败，是否重试", UguiMessageButtonStyle.OkAndCanel, MessageBtn=> {
                if (MessageBtn == UguiMessageButton.Ok)
                {
                    StartCoroutine(GetAddressList());
                }
            });
        }
    }

    /// <summary>
    /// 删除收货地址
    /// </summary>
    /// <param name="Btn"></param>
    private void DeleteAddress_Click(Button Btn)
    {
        UguiMessageBox.Show("提示", "您确定要删除该地址信息吗", UguiMessageButtonStyle.OkAndCanel, MessageBtn =>
         {
             if (MessageBtn == UguiMessageButton.Ok)
             {
                // The entry is the parent of the clicked delete button, and the request is started
                // only once the box is confirmed with Ok.
                StartCoroutine(DeleteAddress(Btn.transform.parent.gameObject));
             }
         });
    }

    /// <summary>
    /// 删除地址
    /// </summary>
    /// <param name="AddressObject"></param>
    /// <returns></returns>
    IEnumerator DeleteAddress(GameObject AddressObject)
    {
        UguiWaitingBox.Show("删除地址信息...");

        WWWForm message=new WWWForm();
        message.AddField("a", "deladdress");
        // The entry's name is the server id set in GetAddressList.
        message.AddField("id", AddressObject.name);
        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "删除成功", UguiMessageButtonStyle.Ok, MessageBtn =>
                    {
                        // On confirmation only this entry is destroyed and the count lowered
                        // locally, without fetching the list again.
                        Destroy(AddressObject);
                        AddressCount--;
                        AddressManageObject.transform.Find("Panel/AddressListPanel/Text").GetComponent<Text>().text = "已保存了" + AddressCount.ToString() + "条地址（最多可以保存10条）";
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "删除失败，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接失败，请重试");
        }
    }

    /// <summary>
    /// 设置默认收货地址
    /// </summary>
    /// <param name="Btn"></param>
    public void SetIsDefault_Click(Button Btn)
    {
        // Starts the request right away, with no confirmation step, for the entry that holds the
        // clicked button.
        StartCoroutine(SumbitIsDefault(Btn.transform.parent.gameObject));
    }

    /// <summary>
    /// 提交信息
    /// </summary>
    /// <param name="AddressObject"></param>
    /// <returns></returns>
    IEnumerator SumbitIsDefault(GameObject AddressObject)
    {
        UguiWaitingBox.Show("信息提交中...");

        WWWForm message = new WWWForm();
        message.AddField("a", "setdefault");
        message.AddField("id", AddressObject.name);
        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "设置成功", UguiMessageButtonStyle.Ok, MessageBtn =>
                    {
                        // Enables the first entry whose SetDefault is disabled, which is the
                        // previous default, then disables this one; if this entry was that first
                        // one, it is enabled and then disabled again.
                        RectTransform Recttf=AddressManageObject.transform.Find("Panel/AddressListPanel/Mask/List").GetComponent<RectTransform>();
                        for(int i = 0; i < Recttf.childCount; i++)
                        {
                            if (!Recttf.GetChild(i).Find("SetDefault").GetComponent<Button>().interactable)
                            {
                                Recttf.GetChild(i).Find("SetDefault").GetComponent<Button>().interactable = true;
                                break;
                            }
                        }
                        AddressObject.transform.Find("SetDefault").GetComponent<Button>().interactable = false;
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "设置默认地址失败，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }

    /// <summary>
    /// 清空地址
    /// </summary>
    private void ClearAddress()
    {
        // Empties the four text inputs and turns the default toggle off; the province and city
        // selections are kept.
        AddressManageObject.transform.Find("Panel/Address/AddressInputField").GetComponent<InputField>().text = string.Empty;
        AddressManageObject.transform.Find("Panel/Postoffice/PostofficeInputField").GetComponent<InputField>().text = string.Empty;
        AddressManageObject.transform.Find("Panel/ConsigneeName/ConsigneeNameInputField").GetComponent<InputField>().text = string.Empty;
        AddressManageObject.transform.Find("Panel/PhoneNumber/PhoneNumberInputField").GetComponent<InputField>().text = string.Empty;
        AddressManageObject.transform.Find("Panel/DefaultAddress/SetDefault").GetComponent<Toggle>().isOn = false;
    }

    /// <summary>
    /// 清空地址列表
    /// </summary>
    private void ClearAddressList()
    {
        RectTransform Recttf = AddressManageObject.transform.Find("Panel/AddressListPanel/Mask/List").GetComponent<RectTransform>();
        // Destroy takes effect at the end of the frame, so childCount does not drop during this
        // loop; DetachChildren then unparents all children at once, so the list is empty right
        // away for the next fill.
        for (int i = 0; i < Recttf.childCount; i++)
        {
            Destroy(Recttf.GetChild(i).gameObject);
        }
        Recttf.DetachChildren();
    }
    #endregion
}

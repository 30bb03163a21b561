/*
 * Drives the login scene of a Unity app: it signs users in online or offline, registers new
 * accounts, changes passwords and then syncs a per-brand set of content files before loading the
 * "PeiZhuan" scene. UI button handlers validate the input fields and start coroutines that post
 * WWWForm requests to NetworkApi, where the "a" field selects the server action. A successful
 * online login stores the user data in UserDataHelper, fetches scene click counts and favourites,
 * and may start a download. The download writes a manifest to a temp folder and runs the file
 * transfer on a worker thread. Update polls the progress counters that thread writes and changes
 * scene when they meet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Awesomium.Core;
using Awesomium.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour that owns every login-scene window; the GameObject fields must be wired in the
/// inspector, because Start and the handlers call SetActive and transform.Find on them without null
/// checks.
/// </summary>
public class LoginController : MonoBehaviour
{
    /// <summary>
    /// Target platform; DownZipFile turns it into the "type" string the server uses to pick which
    /// file list to return.
    /// </summary>
    public enum AppTypeEnum
    {
        IpadAppStore, IphoneAppStore, AndroidPhone, AndroidPad, Windows
    }


    //Obj
    public GameObject LoginWindows;
    /// <summary>
    /// Only one of these windows is meant to be visible at a time; each handler hides the one it
    /// leaves and shows the one it opens.
    /// </summary>
    public GameObject SelectRoleWindows;
    public GameObject UserAgreementWindows;
    public GameObject RegistWindows;
    public GameObject AccessinvitecodeWindows;
    public GameObject DownLoadWindows;
    public GameObject ChangePasswordWindows;
    /// <summary>
    /// Bound to DownProgress and DownMaxProgress by Update while a download runs.
    /// </summary>
    public ImageSlider DownLoadProgress;
    //var
    private WWW NetworkObject;
    /// <summary>
    /// Name of the role button the user clicked ("1" gives the plain-user register title); sent as
    /// the registration "type" and must be non-empty before registering.
    /// </summary>
    private string SelectRole = string.Empty;
    /// <summary>
    /// Seconds left in the resend countdown shown on the verification-code button; reset to 60 each
    /// time a code is issued.
    /// </summary>
    private int WaitVerificationCodeTime;
    /// <summary>
    /// Server id for the last issued SMS code, shared by the register and phone-reset flows;
    /// cleared before each new request so a stale id is never sent with a new code.
    /// </summary>
    private string VerificationCodeID = string.Empty;
    private string SelectBrandTypeId = string.Empty;
    /// <summary>
    /// Single endpoint for every API call; the posted "a" field picks the server action.
    /// </summary>
    public static string NetworkApi = "http://app.tileapp.example/front/?m=api";
    public static string ApplicationVersion = "3.0";
    /// <summary>
    /// Root folder for synced content, set by StartDownFile to persistentDataPath + "/Files"; all
    /// manifest titles are relative to it.
    /// </summary>
    public static string FilePath = string.Empty;
    /// <summary>
    /// Static, so the device identifier is read once per process and reused by later loads of this
    /// scene; it is sent MD5-hashed with each login.
    /// </summary>
    public static string DeviceId = string.Empty;
    /// <summary>
    /// Written by the download thread and read by Update on the main thread; no lock is used, so
    /// each is a single int or bool write that Update only polls.
    /// </summary>
    private bool IsDownStart = false;
    private bool DownError = false;
    /// <summary>
    /// Manifest child count plus one; the extra step is reserved for the final increment after
    /// cleanup, so Update cannot load the next scene before zips.xml has been committed.
    /// </summary>
    private int DownMaxProgress = 0;
    private int DownProgress = 0;
    private Thread DownThread;
    /// <summary>
    /// The six skybox face names; FileExists checks for one jpg per name under BackGround.
    /// </summary>
    private string[] SkyImages = new[] {"Front", "Back", "Left", "Right", "Up", "Down"};

    public AppTypeEnum App_Type;

    public bool EnableTouch;

    public GameObject MainCamera;
    public Transform SkyBox;
    public GameObject VRButton;
    private GameObject InvitecodeWebView;


    /// <summary>
    /// Awake runs before Start, so the touch flag, VR button state and reloaded skybox textures are
    /// in place before the windows are set up.
    /// </summary>
    private void Awake()
    {
        GlobeClass.IsTouch = EnableTouch;
        // Overwrites whatever was chosen in the inspector, so every build reports Windows and
        // DownZipFile always requests the "pc" file list.
        App_Type = AppTypeEnum.Windows;
        VRButton.SetActive(GlobeClass.IsEnableVR()); //当游戏对应的平台支持vr时，按钮启用

        FloatingController.DestroyFloatingBall();

        // Faces are loaded only when all six files exist; a partial set leaves the skybox's
        // built-in textures untouched.
        if (FileExists() && SkyBox != null) //如果天空球已经下载，重新加载天空球
        {
            // Paths come from the child object names, not SkyImages, so the skybox children must
            // be named exactly like the files FileExists checked.
            for (int i = 0; i < SkyBox.childCount; i++)
            {
                // A 0x0 texture is created and LoadImage resizes it to the jpg's dimensions; Clamp
                // keeps the cube faces from showing wrapped edge seams.
                var temp = new Texture2D(0, 0, TextureFormat.RGB24, false);
                temp.LoadImage(File.ReadAllBytes(GlobeClass.GetApp_FilePath() + "/BackGround/" + SkyBox.GetChild(i).name + ".jpg"));
                temp.wrapMode = TextureWrapMode.Clamp;
                SkyBox.GetChild(i).GetComponent<MeshRenderer>().material.mainTexture = temp;
            }
        }

        if (DeviceId == string.Empty)
        {
            DeviceId = SystemInfo.deviceUniqueIdentifier;
        }
        if (Screen.fullScreen)
        {
            // Reapplies the current size in fullscreen mode.
            Screen.SetResolution(Screen.width, Screen.height, true);
        }
    }



    /// <summary>
    /// Returns true only when every name in SkyImages has a jpg under GetApp_FilePath()/BackGround;
    /// it stops at the first missing file.
    /// </summary>
    bool FileExists()
    {
        bool temp = true;

        for (int i = 0; i < SkyImages.Length; i++)
        {
            if (!File.Exists(GlobeClass.GetApp_FilePath() + "/BackGround/" + SkyImages[i] + ".jpg"))
            {
                temp = false;
                break;
            }
        }

        return temp;
    }

    /// <summary>
    /// Clears the product data held in globals, empties the temp cache, restores the
    /// remember-password toggle and shows only the login window. It then fills in saved
    /// credentials.
    /// </summary>
    void Start()
    {
        GlobeClass.ProductMenuNodes = null;
        GlobeClass.ProductNodes = null;
        ProductConllection.ProductList.Clear();

        // Must run before any download starts, since it deletes every file under
        // temporaryCachePath.
        CleanCache();
        GlobeClass.App_Type = App_Type;
        // The stored value is 1 or 0 from SetRememberPwd; if the key has never been saved the
        // toggle defaults to on, and any other stored value leaves the toggle as the scene set it.
        if (PlayerPrefs.HasKey("RememberPwd"))
        {
            switch (PlayerPrefs.GetInt("RememberPwd"))
            {
                case 1:
                    LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = true;
                    break;
                case 0:
                    LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = false;
                    break;
            }
        }
        else
        {
            LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = true;
        }
        LoginWindows.SetActive(true);
        RegistWindows.SetActive(false);
        DownLoadWindows.SetActive(false);
        ChangePasswordWindows.SetActive(false);
        UserAgreementWindows.SetActive(false);
        SelectRoleWindows.SetActive(false);
        AccessinvitecodeWindows.SetActive(false);
        SetRecordUser();
    }

    /// <summary>
    /// Persists the toggle so the next Start restores it; the credential save or delete itself
    /// happens only after a successful login.
    /// </summary>
    public void SetRememberPwd(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PlayerPrefs.SetInt("RememberPwd", 1);
        }
        else
        {
            PlayerPrefs.SetInt("RememberPwd", 0);
        }
    }

    public void Close_Application()
    {
        Application.Quit();
    }

    /// <summary>
    /// Both keys must exist; SumbitLogin writes or deletes them as a pair, depending on the toggle.
    /// </summary>
    private void SetRecordUser()
    {
        if (PlayerPrefs.HasKey("OldUserName") && PlayerPrefs.HasKey("OldPassword"))
        {
            LoginWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text = PlayerPrefs.GetString("OldUserName");
            LoginWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text = PlayerPrefs.GetString("OldPassword");
        }
    }

    public void Regist_Click()
    {
        LoginWindows.SetActive(false);
        SelectRoleWindows.SetActive(true);
    }

    /// <summary>
    /// The clicked button's name becomes SelectRole. Every other child except "Back" and
    /// "RegistHelp" slides upward. When the last one arrives, the chosen button moves to the
    /// centre, and 0.5 s later the agreement window opens. Only the last tween carries the
    /// completion chain, so the chain runs once.
    /// </summary>
    public void SelectRole_Click(Button Btn)
    {
        SelectRoleWindows.transform.Find("Back").gameObject.SetActive(false);
        var ReSetObj = new System.Collections.ArrayList();
        SelectRole = Btn.name;

        for (int i = 0; i < SelectRoleWindows.transform.childCount; i++)
        {
            RectTransform temp = SelectRoleWindows.transform.GetChild(i).GetComponent<RectTransform>();
            // Collects the buttons that were not chosen; "Back" is hidden on entry and restored by
            // ResetRole.
            if (temp.name != Btn.name && temp.name != "Back" && temp.name != "RegistHelp")
            {
                ReSetObj.Add(temp);
            }
        }

        for (int i = 0; i < ReSetObj.Count; i++)
        {
            var temp = (RectTransform)ReSetObj[i];
            // Only the last slide goes to 600 and holds the OnComplete; the others go to 500.
            // Since all tweens last 0.3 s, the last one finishes with the rest.
            if (i == ReSetObj.Count - 1)
            {
                temp.DOLocalMoveY(600, 0.3f).OnComplete(() =>
                {
                    Btn.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f).OnComplete(() =>
                    {
                        Invoke("ShowUserAgreementWindows", 0.5f);
                    });
                });
            }
            else
            {
                temp.DOLocalMoveY(500, 0.3f);
            }
        }
    }

    /// <summary>
    /// Restores "Back" and puts the role buttons named "1" and "4" back at ±200 x, undoing the
    /// centring from SelectRole_Click so the window is ready if shown again.
    /// </summary>
    private void ResetRole()
    {
        SelectRoleWindows.transform.Find("Back").gameObject.SetActive(true);
        SelectRoleWindows.transform.Find("1").GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 0);
        SelectRoleWindows.transform.Find("4").GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, 0);
    }

    public void RoleBack()
    {
        LoginWindows.SetActive(true);
        SelectRoleWindows.SetActive(false);
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks SelectRole_Click silently.
    /// </summary>
    private void ShowUserAgreementWindows()
    {
        SelectRoleWindows.SetActive(false);
        UserAgreementWindows.SetActive(true);
        ResetRole();

        StartCoroutine(GetUserAgreement());
    }

    /// <summary>
    /// Loads the agreement text from the server, then slides the panel in; on a network error it
    /// goes back to the login window after the message box is dismissed. It declares a local WWW,
    /// so the NetworkObject field is not touched.
    /// </summary>
    IEnumerator GetUserAgreement()
    {
        UguiWaitingBox.Show("获取用户协议...");
        WWWForm Post = new WWWForm();
        Post.AddField("a", "xieyi");
        WWW NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            UserAgreementWindows.transform.Find("Panel/Content/Text").GetComponent<Text>().text = NetworkObject.text;
            // The panel is slid out to y 700 by UserAgreementBack or ShowRegistWindows, so this
            // brings it back into view.
            UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(0, 0.3f);
        }
        else
        {
            UguiMessageBox.Show("提示", "获取用户协议失败", UguiMessageButtonStyle.Ok, Ubtn =>
            {
                LoginWindows.SetActive(true);
                UserAgreementWindows.SetActive(false);
            });
        }
    }

    public void UserAgreementBack()
    {
        UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(700, 0.3f).OnComplete(() =>
        {
            LoginWindows.SetActive(true);
            UserAgreementWindows.SetActive(false);
        });
    }

    /// <summary>
    /// Runs when the agreement is accepted; the register window is swapped in only after the panel
    /// finishes sliding out.
    /// </summary>
    public void ShowRegistWindows()
    {
        UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(700, 0.3f).OnComplete(() =>
        {
            UserAgreementWindows.SetActive(false);
            RegistWindows.SetActive(true);
            RegistWindows.transform.FindChild("Title").GetComponent<Text>().text = SelectRole == "1" ? "普通用户注册" : "商业用户注册";
            ResetRole();
        });
    }

    /// <summary>
    /// Clears all six register fields so a later visit starts empty, then returns to login.
    /// </summary>
    public void RegistCanel_Click()
    {
        RegistWindows.transform.FindChild("UserNameInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.FindChild("PassWordInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.FindChild("SecondPassWordInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.FindChild("PhoneNumInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.FindChild("VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.FindChild("InviteCodeInputField").GetComponent<InputField>().text = string.Empty;
        LoginWindows.SetActive(true);
        RegistWindows.SetActive(false);
    }


    /// <summary>
    /// The web view is created only after the slide-in finishes. Its height subtracts a 40-unit bar
    /// scaled by width/1024: at 2048x1536 that is 1536 − 40·2 = 1456 px.
    /// </summary>
    public void GetInvitecode()
    {
        AccessinvitecodeWindows.SetActive(true);
        AccessinvitecodeWindows.GetComponent<RectTransform>().DOLocalMoveY(0, 0.3f).OnComplete(() =>
        {
            string url = "http://app.tileapp.example/front/?a=applycode";
            int width = Screen.width;
            int height = Mathf.FloorToInt(Screen.height - 40 * (Screen.width / 1024f));
            InvitecodeWebView = WebViewController.LoadNetUrl(url, width, height, GUIAnchor.Center); ;
        });
    }

    /// <summary>
    /// Closes the web view before sliding the window out to y 800 and deactivating it.
    /// </summary>
    public void CloseGetInvitecode()
    {
        WebViewController.Close(InvitecodeWebView);
        AccessinvitecodeWindows.GetComponent<RectTransform>().DOLocalMoveY(800, 0.3f).OnComplete(() =>
        {
            AccessinvitecodeWindows.SetActive(false);
        });
    }

    public void RalbenixUrl_Click()
    {
        Application.OpenURL("http://www.vendor-site.example");
    }

    /// <summary>
    /// Reads the offline-login limit from the cached permissions string: characters 4–5 parsed as
    /// an int, so "abcd05…" gives 5. If no permissions are stored, the limit is 3. A string shorter
    /// than six characters or a non-numeric pair throws.
    /// </summary>
    public int GetOfflineLoginSum(string UserName)
    {
        string temp = DataHelper.GetPermissions(UserName);
        if (temp != string.Empty)
        {
            return int.Parse(temp.Substring(4, 2));
        }

        return 3;
    }

    /// <summary>
    /// The user name is lower-cased before sending, and the same lower-cased value is the key for
    /// the locally stored password, so online and offline checks match whatever case was typed.
    /// </summary>
    public void Login_Click()
    {
        string input_User_Name = LoginWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text.ToLower();
        string input_Password = LoginWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text;
        if (input_User_Name != string.Empty)
        {
            if (input_Password != string.Empty)
            {
                StartCoroutine(SumbitLogin(input_User_Name, input_Password));
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入密码");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入用户名");
        }
    }

    /// <summary>
    /// Online branch: the reply is split on '*'. The first field is either a negative error code or
    /// the brand id, and a valid reply has 8 fields. Offline branch (any WWW error): the password
    /// stored in PlayerPrefs under the user name is compared, then the locally stored brand and
    /// expiry, then the offline-login counter.
    /// </summary>
    private IEnumerator SumbitLogin(string UserName, string Password)
    {
        UguiWaitingBox.Show("登录中...");
        // Yields one frame so the waiting box is drawn before the request is built.
        yield return 0;

        WWWForm Post = new WWWForm();
        Post.AddField("a", "m_login");
        Post.AddField("name", UserName);
        // The password is sent as lower-case MD5 hex and the device id as MD5, so the server
        // compares hashes, not raw text.
        Post.AddField("password", GlobeClass.MD5Encrypt(Password).ToLower());
        Post.AddField("advid", GlobeClass.MD5Encrypt(DeviceId));
        NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            Debug.Log(NetworkObject.text);
            string[] Results = NetworkObject.text.Split('*');
            switch (Results[0])
            {
                case "-1":
                    UguiMessageBox.Show("提示", "密码错误");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "该用户不存在");
                    break;
                case "-3":
                    UguiMessageBox.Show("提示", Results[1]);
                    break;
                case "-5":
                    UguiMessageBox.Show("提示", "该用户已经绑定其他设备，请更换用户");
                    break;
                default:
                    // Field layout as read below: 0 brand, 1 person name, 2 phone, 3 sex, 5 expiry
                    // date, 6 permissions, 7 role. Any other field count counts as a server error.
                    if (Results.Length == 8)
                    {
                        UserDataHelper.User_Name = UserName;
                        UserDataHelper.Brand = Results[0];
                        // Started by name so the click counts and favourites finish loading before
                        // UserDataHelper is filled in and any scene change happens.
                        yield return StartCoroutine("GetSceneClickCount");
                        // DateTime.Parse or a database call failing inside this block falls into
                        // the catch, which shows the reinstall message instead of continuing.
                        try
                        {
                            // A successful online login resets the offline counter to 0. The key
                            // then exists, so later offline logins take the counting path rather
                            // than the first-time path.
                            PlayerPrefs.SetInt("OfflineLoginSum", 0);
                            if (LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn)
                            {
                                PlayerPrefs.SetString("OldUserName", UserName);
                                PlayerPrefs.SetString("OldPassword", Password);
                            }
                            else
                            {
                                if (PlayerPrefs.HasKey("OldUserName") && PlayerPrefs.HasKey("OldPassword"))
                                {
                                    PlayerPrefs.DeleteKey("OldUserName");
                                    PlayerPrefs.DeleteKey("OldPassword");
                                }
                            }
                            // Stores the password under the user name as its key; the offline
                            // branch compares against this value.
                            PlayerPrefs.SetString(UserName, Password);
                            UserDataHelper.ExpirationTime = DateTime.Parse(Results[5]);
                            UserDataHelper.PeopleName = Results[1];
                            UserDataHelper.PhoneNumber = Results[2];
                            UserDataHelper.Sex = Results[3];
                            // "1" marks an online login; the offline paths set "0".
                            UserDataHelper.Loginway = "1";
                            UserDataHelper.Permissions = Results[6];
                            UserDataHelper.Role = Results[7];
                            LoginWindows.SetActive(false);
                            // The scene and user databases must exist before
                            // SetBrandAndIsInvitecode and the scene inserts that follow.
                            InitializDatabase();
                            // No stored brand means this account has never synced on the device,
                            // so files are downloaded without asking (after a cost prompt on
                            // mobile data).
                            if (DataHelper.GetBrand(UserName) == string.Empty)
                            {
                                DataHelper.SetBrandAndIsInvitecode(UserName, Results[0], Results[6], Results[5], Results[7]);
                                // Wi-Fi or LAN downloads at once; carrier data asks first, and
                                // cancelling skips the sync and loads the next scene.
                                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                                {
                                    StartDownFile();
                                }
                                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                                {
                                    UguiMessageBox.Show("提示", "您当前使用的是移动网络，可能会消耗您的流量" +
                                                          "(首次登陆该账号会加载全部文件，其他登陆需要验证文" +
                                                          "件并下载需要更新的文件)，确认下载文件吗", UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                    {
                                        switch (Ubtn)
                                        {
                                            case UguiMessageButton.Ok:
                                                StartDownFile();
                                                break;
                                            case UguiMessageButton.Canel:
                                                Application.LoadLevel("PeiZhuan");
                                                break;
                                        }
                                    });
                                }
                            }
                            else if (DataHelper.GetBrand(UserName) != Results[0])
                            {
                                DataHelper.SetBrandAndIsInvitecode(UserName, Results[0], Results[6], Results[5], Results[7]);
                                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                                {
                                    StartDownFile();
                                }
                                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                                {
                                    UguiMessageBox.Show("提示", "您当前使用的是移动网络，可能会消耗您的流量" +
                                                          "(首次登陆该账号会加载全部文件，其他登陆需要验证文" +
                                                          "件并下载需要更新的文件)，确认下载文件吗", UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                    {
                                        switch (Ubtn)
                                        {
                                            case UguiMessageButton.Ok:
                                                StartDownFile();
                                                break;
                                            case UguiMessageButton.Canel:
                                                Application.LoadLevel("PeiZhuan");
                                                break;
                                        }
                                    });
                                }
                            }
                            else
                            {
                                DataHelper.SetBrandAndIsInvitecode(UserName, Results[0], Results[6], Results[5], Results[7]);
                                UguiMessageBox.Show("提示", "您需要同步服务器数据吗", UguiMessageButtonStyle.OkAndCanel, btn =>
                                {
                                    if (btn == UguiMessageButton.Ok)
                                    {
                                        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                                        {
                                            StartDownFile();
                                        }
                                        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                                        {
                                            UguiMessageBox.Show("提示", "您当前使用的是移动网络，可能会消耗您的流量" +
                                                                  "(首次登陆该账号会加载全部文件，其他登陆需要验证文" +
                                                                  "件并下载需要更新的文件)，确认下载文件吗", UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                            {
                                                switch (Ubtn)
                                                {
                                                    case UguiMessageButton.Ok:
                                                        StartDownFile();
                                                        break;
                                                    case UguiMessageButton.Canel:
                                                        Application.LoadLevel("PeiZhuan");
                                                        break;
                                                }
                                            });
                                        }
                                    }
                                    else
                                    {
                                        Application.LoadLevel("PeiZhuan");
                                    }
                                });
                            }
                        }
                        catch
                        {
                            UguiMessageBox.Show("提示", "数据结构异常，请完全卸载软件并重装");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "服务器异常，请重试");
                    }
                    break;
            }
        }
        else
        {
            // Offline fallback: it needs a password saved by an earlier online login, a stored
            // brand and an unexpired stored date. The date check compares today's date at midnight
            // with the expiry, so the expiry day itself passes only if the stored value has a time
            // after midnight.
            if (PlayerPrefs.HasKey(UserName))
            {
                //获取本地密码验证
                if (PlayerPrefs.GetString(UserName) == Password)
                {
                    string Brand = DataHelper.GetBrand(UserName);
                    if (Brand != string.Empty)
                    {
                        string tempTime= DataHelper.GetExptime(UserName);
                        if (tempTime != string.Empty)
                        {
                            //验证账号是否过期
                            DateTime expTime = DateTime.Parse(tempTime);
                            if (DateTime.Now.Date < expTime)
                            {
                                if (LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn)
                                {
                                    PlayerPrefs.SetString("OldUserName", UserName);
                                    PlayerPrefs.SetString("OldPassword", Password);
                                }
                                else
                                {
                                    if (PlayerPrefs.HasKey("OldUserName") && PlayerPrefs.HasKey("OldPassword"))
                                    {
                                        PlayerPrefs.DeleteKey("OldUserName");
                                        PlayerPrefs.DeleteKey("OldPassword");
                                    }
                                }

                                // A missing counter key means no online login has reset it yet.
                                // One offline login is allowed and the counter is set to 1.
                                if (!PlayerPrefs.HasKey("OfflineLoginSum"))
                                {
                                    //允许第一次离线登陆
                                    //默认离线访问批数据
                                    UserDataHelper.User_Name = UserName;
                                    UserDataHelper.Brand = Brand;
                                    yield return StartCoroutine("GetSceneClickCount");
                                    PlayerPrefs.SetInt("OfflineLoginSum", 1);
                                    UserDataHelper.ExpirationTime = expTime;
                                    UserDataHelper.Permissions = DataHelper.GetPermissions(UserName);
                                    UserDataHelper.Role = DataHelper.GetRole(UserName);
                                    UserDataHelper.Loginway = "0";
                                    Application.LoadLevel("PeiZhuan");
                                }
                                else if (PlayerPrefs.GetInt("OfflineLoginSum") >= GetOfflineLoginSum(UserName))
                                {
                                    //离线登录次数已达上限
                                    UguiMessageBox.Show("提示", "您已经离线登录多次，请联网登录验证信息！");
                                }
                                else
                                {
                                    //可以多次离线登陆
                                    //默认离线访问批数据
                                    UserDataHelper.User_Name = UserName;
                                    UserDataHelper.Brand = Brand;
                                    yield return StartCoroutine("GetSceneClickCount");
                                    PlayerPrefs.SetInt("OfflineLoginSum", PlayerPrefs.GetInt("OfflineLoginSum") + 1);
                                    UserDataHelper.ExpirationTime = expTime;
                                    UserDataHelper.Permissions = DataHelper.GetPermissions(UserName);
                                    UserDataHelper.Role = DataHelper.GetRole(UserName);
                                    UserDataHelper.Loginway = "0";
                                    Application.LoadLevel("PeiZhuan");
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "该用户已经过期，请更换用户");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "本地记录过期，请联网登录");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "本地记录出错，请联网登录");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "密码错误！如果已经修改密码，请联网登录");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "账号从未登陆过，不能离线登录，请联网登录");
            }
        }
    }

    /// <summary>
    /// Two sequential requests. The first fills GlobeClass.SceneClicks from the server XML (id →
    /// usenum), or from the local scene table when offline. The second rebuilds
    /// ProductConllection.ConllectionList (proid → favourite id) and is skipped silently on error.
    /// The waiting box stays up until both have returned.
    /// </summary>
    private IEnumerator GetSceneClickCount()
    {
        UguiWaitingBox.Show("获取数据...");
        var Post = new WWWForm();
        Post.AddField("a", "sceneuse");
        WWW NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))//网络正常状态下
        {
            var XDT = new XmlDocument();
            XDT.LoadXml(NetworkObject.text);
            // Expects a root <note> element whose children each carry id and usenum attributes;
            // Hashtable.Add throws on a repeated id, which ends the coroutine.
            var nodes = XDT.SelectSingleNode("note").ChildNodes;

            var SceneCountList = new Hashtable(); //记录所有场景访问量
            foreach (XmlNode node in nodes)
            {
                SceneCountList.Add(node.Attributes["id"].Value, node.Attributes["usenum"].Value);
            }

            GlobeClass.SceneClicks = SceneCountList;
        }
        else//网路异常状态下
        {
            // Offline copy of the counts, with the same id keys, so later code reads SceneClicks
            // the same way either way.
            var table= DataHelper.GetSceneClick();
            var SceneCountList = new Hashtable(); //记录所有场景访问量
            for (int i = 0, dataCount = table.Rows.Count; i < dataCount; i++)
            {
                SceneCountList.Add(table.Rows[i]["id"].ToString(), table.Rows[i]["scene_clicksum"].ToString());
            }
            GlobeClass.SceneClicks = SceneCountList;

        }
        // Cleared before the request so a failed fetch leaves an empty list rather than the
        // previous user's favourites.
        ProductConllection.ConllectionList.Clear();
        Post = new WWWForm();
        Post.AddField("a", "Get_Userfavorite");
        Post.AddField("username", UserDataHelper.User_Name);
        Post.AddField("brandid", UserDataHelper.Brand);
        NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))//网络正常状态下
        {
            var XDT = new XmlDocument();
            XDT.LoadXml(NetworkObject.text);
            var nodes = XDT.SelectSingleNode("note").ChildNodes;

            var Items = new ArrayList();
            foreach (XmlNode node in nodes)
            {
                // The Contains check keeps the first entry for a repeated proid, avoiding the
                // exception Hashtable.Add would throw.
                if (!ProductConllection.ConllectionList.Contains(node.Attributes["proid"].Value))
                {
                    ProductConllection.ConllectionList.Add(node.Attributes["proid"].Value, node.Attributes["id"].Value);
                }
            }
        }
       
    }

    public void SelectCoutryCode()
    {
        // Lets the country-code picker write its selection into the register label, which
        // RegistSumbit_Click and GetVerificationCode_Click then parse.
        CoutryCodeController.OpenCoutryCode(RegistWindows.transform.FindChild("CoutryCode/Text").GetComponent<Text>(),true);
    }

    public void RegistSumbit_Click()
    {
        string InputUserName = RegistWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text.ToLower();
        string InputPassWord = RegistWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text;
        string InputPassWord2 = RegistWindows.transform.Find("SecondPassWordInputField").GetComponent<InputField>().text;
        // Takes the second space-separated token of the label; a label with no space throws
        // IndexOutOfRange before any check runs.
        string InputCoutryCode = RegistWindows.transform.FindChild("CoutryCode/Text").GetComponent<Text>().text.Split(' ')[1];
        string InputPhoneNumber = RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text;
        string inputinvitecode = RegistWindows.transform.Find("InviteCodeInputField").GetComponent<InputField>().text;
        string inputverificationcode = RegistWindows.transform.Find("VerificationCodeInputField").GetComponent<InputField>().text;
        // Checks run in a fixed order and only the first failing one is reported;
        // VerificationCodeID being set proves a code was requested in this session.
        if (InputUserName != string.Empty)
        {
            if (SelectRole != string.Empty)
            {
                if (InputPassWord != string.Empty)
                {
                    if (InputPassWord2 != string.Empty)
                    {
                        if (InputPassWord == InputPassWord2)
                        {
                            if (InputPhoneNumber != string.Empty)
                            {
                                if (inputverificationcode != string.Empty)
                                {
                                    if (VerificationCodeID != string.Empty)//需要获得验证码之后，才会获取
                                    {
                                        StartCoroutine(SumbitRegistInfromation(InputUserName, SelectRole, InputPassWord, InputCoutryCode, InputPhoneNumber, inputinvitecode, inputverificationcode));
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
                                UguiMessageBox.Show("提示", "请输入手机号码");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "两次密码输入不一致");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入确认密码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入密码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请选择一个身份");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入用户名");
        }
    }

    /// <summary>
    /// Posts the registration; the reply is a bare status code, "1" meaning success, after which
    /// the form is cleared and the login window shown.
    /// </summary>
    private IEnumerator SumbitRegistInfromation(string UserName, string Type, string Password, string CoutryCode, string PhoneNumber,string invitecode,string verificationcode)
    {
        UguiWaitingBox.Show("信息提交中...");
        yield return 0;
        WWWForm Post = new WWWForm();
        Post.AddField("a", "m_reg");
        Post.AddField("name", UserName);
        Post.AddField("coutrycode", CoutryCode);
        Post.AddField("tel", PhoneNumber);
        // Unlike login, the password here is posted exactly as typed.
        Post.AddField("password", Password);
        Post.AddField("type", Type);
        Post.AddField("InviteCode", invitecode);
        Post.AddField("VerificationCode", verificationcode);
        Post.AddField("VerificationId", VerificationCodeID);
        NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            string Results = NetworkObject.text;
            Debug.Log(Results);
            switch (Results)
            {
                case "1":
                    UguiMessageBox.Show("提示", "账户注册成功", UguiMessageButtonStyle.Ok, Ubtn =>
                    {
                        RegistCanel_Click();
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "用户名已存在，请更换用户名");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "手机号码已注册过");
                    break;
                case "-3":
                    UguiMessageBox.Show("提示", "当前不允许注册用户，请联系软件管理员");
                    break;
                case "-5":
                    UguiMessageBox.Show("提示", "验证码错误，请重试");
                    break;
                case "-6":
                    UguiMessageBox.Show("提示", "邀请码错误，请重试");
                    break;
                default:
                    UguiMessageBox.Show("提示", "系统错误，请联系软件管理员");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "注册失败，网络异常");
        }
    }

    /// <summary>
    /// Chooses the flow from the button's grandparent name: "RegistWindows" sends an SMS to the
    /// entered phone, and any other parent is treated as the phone-reset panel, which sends by user
    /// name. The button is disabled before the coroutine starts, so it cannot be clicked twice.
    /// </summary>
    public void GetVerificationCode_Click(Button Btn)
    {
        if (Btn.transform.parent.parent.name == "RegistWindows" )
        {
            string InputCoutryCode = RegistWindows.transform.FindChild("CoutryCode/Text").GetComponent<Text>().text.Split(' ')[1];
            string InputPhoneNumber = RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text;
            if (InputCoutryCode != string.Empty)
            {
                if (InputPhoneNumber != string.Empty)
                {
                    Btn.interactable = false;
                    StartCoroutine(GetRegistVerificationCode(Btn,InputCoutryCode, InputPhoneNumber));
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
        else
        {
            var inputUserName = ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text;
            if (inputUserName != string.Empty)
            {
                Btn.interactable = false;
                StartCoroutine(GetChangePasswordVerificationCode(Btn, inputUserName.ToLower()));
            }
            else
            {
                UguiMessageBox.Show("提示", "请填写用户名");
            }
        }

    }

    /// <summary>
    /// On success the reply text is stored as VerificationCodeID and the button counts down from 60
    /// s, one label update per second, before becoming clickable again; on "-1" or a network error
    /// it is re-enabled at once.
    /// </summary>
    private IEnumerator GetRegistVerificationCode(Button Btn,string CoutryCode, string PhoneNumber)
    {
        UguiWaitingBox.Show("获取验证码...");
        yield return 0;
        VerificationCodeID = string.Empty;
        WWWForm Post = new WWWForm();
        Post.AddField("a", "message");
        Post.AddField("coutrycode", CoutryCode);
        Post.AddField("tel", PhoneNumber);
        NetworkObject = new WWW(NetworkApi, Post);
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
                    VerificationCodeID = NetworkObject.text;
                    Debug.Log(VerificationCodeID);
                    WaitVerificationCodeTime = 60;
                    string LastText = "秒";
                    // The button stays disabled for the whole loop, since interactable is restored
                    // only after it ends.
                    while (WaitVerificationCodeTime > 0)
                    {
                        Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString() + LastText;
                        yield return new WaitForSeconds(1f);
                        WaitVerificationCodeTime--;
                    }
                    Btn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";

                    break;
            }
            Btn.interactable = true;
        }
        else
        {
            Btn.interactable = true;
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }

    /// <summary>
    /// Same as GetRegistVerificationCode but keyed by user name; "-2" reports an unknown user. Both
    /// write the shared VerificationCodeID, so the latest request wins.
    /// </summary>
    private IEnumerator GetChangePasswordVerificationCode(Button Btn, string Username)
    {
        UguiWaitingBox.Show("获取验证码...");
        yield return 0;
        VerificationCodeID = string.Empty;
        WWWForm Post = new WWWForm();
        Post.AddField("a", "message");
        Post.AddField("name", Username);
        NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "-1":
                    UguiMessageBox.Show("提示", "验证码获取失败，请重试");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "用户名不存在");
                    break;
                default:
                    VerificationCodeID = NetworkObject.text;
                    WaitVerificationCodeTime = 60;
                    string LastText = "秒";
                    while (WaitVerificationCodeTime > 0)
                    {
                        Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString() + LastText;
                        yield return new WaitForSeconds(1f);
                        WaitVerificationCodeTime--;
                    }
                    Btn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";

                    break;
            }
            Btn.interactable = true;
        }
        else
        {
            Btn.interactable = true;
            Debug.Log(NetworkObject.error);
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }

    /// <summary>
    /// Always opens on the old-password tab; setting the toggle fires ChangeType, which clears that
    /// panel's fields.
    /// </summary>
    public void ChangePassword_Click()
    {
        LoginWindows.SetActive(false);
        ChangePasswordWindows.SetActive(true);
        ChangePasswordWindows.transform.Find("Type/ByPassWord").GetComponent<Toggle>().isOn = true;
    }

    /// <summary>
    /// Bound to both tab toggles. The selected toggle becomes non-interactable so it cannot be
    /// clicked off, and when it turns off it is made clickable again. The matching content panel is
    /// shown and its fields cleared.
    /// </summary>
    public void ChangeType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "ByPassWord":
                    ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.SetActive(true);
                    ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.SetActive(false);
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text = string.Empty;
                    break;
                case "ByPhone":
                    ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.SetActive(false);
                    ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.SetActive(true);
                    ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text = string.Empty;
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Clears only the panel that is currently active; the hidden panel was already cleared when
    /// its tab was last selected.
    /// </summary>
    public void ChangePasswordCanel_Click()
    {
        LoginWindows.SetActive(true);
        ChangePasswordWindows.SetActive(false);
        if (ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.activeSelf)
        {
            ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text = string.Empty;
        }
        else if (ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.activeSelf)
        {
            ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text = string.Empty;
        }
    }

    /// <summary>
    /// The active content panel decides which flow is validated. Checks run in order and only the
    /// first missing or mismatched field is reported; the phone flow also needs a code id from
    /// GetChangePasswordVerificationCode.
    /// </summary>
    public void ChangePasswordSumbit_Click()
    {
        if (ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.activeSelf)
        {
            string InputUserName = ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text.ToLower();
            string InputOldPassWord = ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text;
            string InputNewPassWord = ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text;
            string InputNewPassWord2 = ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text;
            if (InputUserName != string.Empty)
            {
                if (InputOldPassWord != string.Empty)
                {
                    if (InputNewPassWord != string.Empty)
                    {
                        if (InputNewPassWord2 != string.Empty)
                        {
                            if (InputNewPassWord == InputNewPassWord2)
                            {
                                StartCoroutine(ChangePassWordByOldPasswordNetWork(InputUserName, InputOldPassWord, InputNewPassWord));
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "新密码两次输入不一致");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请填写确认新密码");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请填写新密码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请填写原始密码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请填写用户名");
            }
        }
        else if (ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.activeSelf)
        {
            string InputUserName = ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text.ToLower();
            string InputVerificationCode = ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text;
            string InputNewPassWord = ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text;
            string InputNewPassWord2 = ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text;
            if (InputUserName != string.Empty)
            {
                if (InputVerificationCode != string.Empty)
                {
                    if (InputNewPassWord != string.Empty)
                    {
                        if (InputNewPassWord2 != string.Empty)
                        {
                            if (InputNewPassWord == InputNewPassWord2)
                            {
                                if (VerificationCodeID != string.Empty)//需要先获取验证码才能条约(变更密码)
                                {
                                    StartCoroutine(ChangePassWordByPhoneNetWork(InputUserName, InputVerificationCode, VerificationCodeID, InputNewPassWord));
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "请先获取验证码");
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "新密码两次输入不一致");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请填写确认新密码");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请填写新密码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请填写验证码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请填写用户名");
            }
        }
    }

    /// <summary>
    /// Posts the old and new passwords as typed; "1" success returns to login, "-1" old password
    /// wrong, "-2" user unknown, and other replies show nothing.
    /// </summary>
    private IEnumerator ChangePassWordByOldPasswordNetWork(string user_name, string old_password, string new_password)
    {
        WWWForm Post = new WWWForm();
        Post.AddField("a", "modify");
        Post.AddField("name", user_name);
        Post.AddField("oldpassword", old_password);
        Post.AddField("newpassword", new_password);
        NetworkObject = new WWW(NetworkApi, Post);
        UguiWaitingBox.Show("正在修改密码...");
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "密码修改成功", UguiMessageButtonStyle.Ok, Ubtn =>
                    {
                        ChangePasswordCanel_Click();  //修改成功后转向登录
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "原始密码错误");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "用户名不存在");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }

    /// <summary>
    /// Sends the typed code with the stored VerificationCodeID; here "-1" means the code was
    /// rejected.
    /// </summary>
    private IEnumerator ChangePassWordByPhoneNetWork(string user_name, string verification_code, string verification_codeid, string new_password)
    {
        WWWForm Post = new WWWForm();
        Post.AddField("a", "modifypassword");
        Post.AddField("name", user_name);
        Post.AddField("VerificationCode", verification_code);
        Post.AddField("VerificationId", verification_codeid);
        Post.AddField("newpassword", new_password);
        NetworkObject = new WWW(NetworkApi, Post);
        UguiWaitingBox.Show("正在修改密码...");
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "密码修改成功", UguiMessageButtonStyle.Ok, Mbtn =>
                    {
                        ChangePasswordCanel_Click();  //修改成功后转向登录
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "验证码错误");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "用户名不存在");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }
    /// <summary>
    /// 初始化数据库
    /// </summary>
    private void InitializDatabase()
    {
        DataHelper.CreateAllSceneDataBase();        //初始化所有场景数据库
        UserDataHelper.CreatUserSceneDataBase();    //初始化个人场景数据库，存储收藏夹数据
    }

    /// <summary>
    /// Makes sure the root content folder exists before the manifest is saved under it, then starts
    /// the coroutine by name.
    /// </summary>
    private void StartDownFile()
    {
        FilePath = Application.persistentDataPath + "/Files";
        if (!Directory.Exists(FilePath))
        { 
            Directory.CreateDirectory(FilePath);
        }
        StartCoroutine("DownZipFile");
    }
    /// <summary>
    /// Requests the file manifest for this brand, user and platform and saves it as
    /// &lt;brand&gt;/temp/zips.xml. It clears the scene table, which DownFileThread refills, then
    /// starts a full download if no committed &lt;brand&gt;/zips.xml exists, or an incremental one
    /// if it does. On failure the user can retry or skip to the next scene.
    /// </summary>
    private IEnumerator DownZipFile()
    {
        UguiWaitingBox.Show("获取配置文件...");
        yield return 0;
        string Type = string.Empty;
        switch (App_Type)
        {
            case AppTypeEnum.IpadAppStore:
                Type = "ipad";
                // iPad screens 2048 px or wider request the "ipadRetina" file set.
                if (Screen.width >= 2048)
                {
                    Type += "Retina";
                }
                break;
            case AppTypeEnum.IphoneAppStore:
                Type = "iphone";
                break;
            case AppTypeEnum.AndroidPhone:
                Type = "androidphone";
                break;
            case AppTypeEnum.AndroidPad:
                Type = "androidpad";
                break;
            case AppTypeEnum.Windows:
                Type = "pc";
                break;
        }

        WWWForm Post = new WWWForm();
        Post.AddField("a", "rlistxml");
        Post.AddField("brandid", UserDataHelper.Brand);
        Post.AddField("username", UserDataHelper.User_Name);
        Post.AddField("type", Type);
        Post.AddField("panoramic", "true");
        NetworkObject = new WWW(NetworkApi, Post);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            Debug.Log(NetworkObject.text);
            // Any earlier temp manifest is replaced, so the thread always reads the one just
            // fetched.
            if (File.Exists(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml"))
            {
                File.Delete(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");
            }
            if (!Directory.Exists(FilePath + "/" + UserDataHelper.Brand + "/temp"))
            {
                Directory.CreateDirectory(FilePath + "/" + UserDataHelper.Brand + "/temp");
            }
            FileStream fs = File.Create(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");
            fs.Write(NetworkObject.bytes, 0, NetworkObject.bytes.Length);
            fs.Close();
            SetNoBackupFlag(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");
            // Scene rows are deleted before the thread re-inserts them from the manifest; a thread
            // that fails midway leaves only the rows inserted so far.
            DataHelper.DeleteAllScene();
            UguiWaitingBox.Close();
            if (!File.Exists(FilePath + "/" + UserDataHelper.Brand + "/zips.xml"))
            {
                DownFile(false);
            }
            else
            {
                DownFile(true);
            }
        }
        else
        {
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", "获取配置文件失败，是否需要重试", UguiMessageButtonStyle.OkAndCanel, Ubtn =>
            {
                switch (Ubtn)
                {
                    case UguiMessageButton.Ok:
                        StartDownFile();
                        break;
                    case UguiMessageButton.Canel:
                        Application.LoadLevel("PeiZhuan");
                        break;
                }
            });
        }
    }

    /// <summary>
    /// Keeps the screen awake and the app running in the background during the transfer, then hands
    /// the blocking HTTP work to a thread so frames keep rendering; Update restores both settings
    /// when the progress completes.
    /// </summary>
    private void DownFile(bool IsConfig)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;//不让屏幕睡眠
        SetNoBackupFlag(Application.persistentDataPath);
        Application.runInBackground = true;
        DownLoadWindows.SetActive(true);
        DownThread = new Thread(DownFileThread);
        DownThread.Start(IsConfig);
    }

    /// <summary>
    /// Runs off the main thread, so it may only touch files, the database helpers and the shared
    /// counters, not Unity objects. LocalFile starts as every file on disk; each manifest entry
    /// removes its title, and whatever remains at the end is deleted as no longer listed.
    /// </summary>
    private void DownFileThread(object IsConfig)
    {
        IsDownStart = true;
        Hashtable LocalFile = GetLoaclFiles();
        XmlDocument XDT = new XmlDocument();
        // Full mode: files already on disk are kept without checking versions, and only missing
        // titles are downloaded.
        if (!(bool)IsConfig)//直接下载全部文件
        {
            XDT.Load(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            DownMaxProgress = nodes.Count + 1;
            foreach (XmlNode node in nodes)
            {
                // "xml" children are downloadable files with title (path relative to FilePath) and
                // url; "scene" children are database rows. Both advance the progress by one.
                if (node.Name == "xml")
                {
                    if (!LocalFile.Contains(node.Attributes["title"].Value))//如果本地没有该文件
                    {
                        string Name = node.Attributes["title"].Value;
                        string SaveFilePath = FilePath + "/" + Name;
                        DownBigFile(node.Attributes["url"].Value, SaveFilePath);
                    }
                    else
                    {
                        LocalFile.Remove(node.Attributes["title"].Value);
                    }
                    DownProgress++;
                }
                else if (node.Name == "scene")
                {
                    // A scene node missing any of these attributes throws and is skipped, but
                    // still counts toward progress so the bar can finish.
                    try
                    {
                        string ID = node.Attributes["id"].Value;
                        string Name = node.Attributes["name"].Value;
                        string Src = node.Attributes["src"].Value;
                        string Version = node.Attributes["version"].Value;
                        string Text = node.Attributes["text"].Value;
                        string FunctionSpace = node.Attributes["FunctionSpace"].Value;
                        string SpaceStyle = node.Attributes["SpaceStyle"].Value;
                        string ProductCate = node.Attributes["ProductCate"].Value;
                        string Url = node.Attributes["url"].Value;
                        string Title = node.Attributes["title"].Value;
                        string istour = node.Attributes["istour"].Value;
                        string UseNum = node.Attributes["usenum"].Value;
                        string area = node.Attributes["area"].Value;
                        DataHelper.InsertScene(ID, Name, Src, Version, Text, FunctionSpace, SpaceStyle, ProductCate,
                            Url, Title, istour, UseNum, area);
                        Debug.Log(ProductCate);
                    }
                    catch
                    {
                        Debug.Log("no istour");
                    }
                    DownProgress++;
                }
            }
        }
        else //下载更新文件
        {
            XDT.Load(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");
            Hashtable LocalVersion = null;
            LocalVersion = GetLoaclFilesVersion();
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            DownMaxProgress = nodes.Count + 1;
            foreach (XmlNode node in nodes)
            {
                if (node.Name == "xml")
                {
                    if (!LocalFile.Contains(node.Attributes["title"].Value))//如果本地没有该文件
                    {
                        string Name = node.Attributes["title"].Value;
                        string SaveFilePath = FilePath + "/" + Name;
                        Debug.Log(SaveFilePath);
                        DownBigFile(node.Attributes["url"].Value, SaveFilePath);
                    }
                    else
                    {
                        if (LocalVersion[node.Attributes["title"].Value] != null && LocalVersion[node.Attributes["title"].Value].ToString() != node.Attributes["version"].Value)
                        {
                            string Name = node.Attributes["title"].Value;
                            string SaveFilePath = FilePath + "/" + Name;
                            Debug.Log(SaveFilePath);
                            DownBigFile(node.Attributes["url"].Value, SaveFilePath); //检查是否是最新版本
                        }
                        LocalFile.Remove(node.Attributes["title"].Value);
                    }
                    DownProgress++;
                }
                else if (node.Name == "scene")
                {
                    try
                    {
                        string ID = node.Attributes["id"].Value;
                        string Name = node.Attributes["name"].Value;
                        string Src = node.Attributes["src"].Value;
                        string Version = node.Attributes["version"].Value;
                        string Text = node.Attributes["text"].Value;
                        string FunctionSpace = node.Attributes["FunctionSpace"].Value;
                        string SpaceStyle = node.Attributes["SpaceStyle"].Value;
                        string ProductCate = node.Attributes["ProductCate"].Value;
                        string Url = node.Attributes["url"].Value;
                        string Title = node.Attributes["title"].Value;
                        string istour = node.Attributes["istour"].Value;
                        string UseNum = node.Attributes["usenum"].Value;
                        string area = node.Attributes["area"].Value;
                        DataHelper.InsertScene(ID, Name, Src, Version, Text, FunctionSpace, SpaceStyle, ProductCate,
                            Url, Title, istour, UseNum, area);
                    }
                    catch
                    {
                        Debug.Log("no istour");
                    }
                    DownProgress++;
                }
            }
        }
        // Deletes every local file no manifest entry claimed. For example, if the brand folder
        // holds a.jpg and b.jpg but the manifest lists only a.jpg, b.jpg is deleted.
        if (LocalFile.Count > 0)
        {
            foreach (DictionaryEntry item in LocalFile)
            {
                if (File.Exists(item.Value.ToString()))
                {
                    File.Delete(item.Value.ToString());
                }
            }
            LocalFile.Clear();
        }

        // The new manifest is committed only if every download succeeded. Otherwise the old
        // zips.xml stays, so the next incremental sync still sees the old versions and fetches the
        // failed files again.
        if (!DownError)//有文件下载失败时保留旧的配置文件，下次同步重新下载
        {
            if (File.Exists(FilePath + "/" + UserDataHelper.Brand + "/zips.xml"))
            {
                File.Delete(FilePath + "/" + UserDataHelper.Brand + "/zips.xml");
            }
            File.Move(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml", FilePath + "/" + UserDataHelper.Brand + "/zips.xml");
        }
        // The final reserved step; only now can DownProgress reach DownMaxProgress.
        DownProgress++;
    }

    /// <summary>
    /// Main-thread side of the download: it mirrors the thread's counters into the slider every
    /// frame. When they meet with a non-zero max, it restores sleep and background settings and
    /// loads the next scene, after a message box if any file failed.
    /// </summary>
    private void Update()
    {
        if (IsDownStart)
        {
            if (DownLoadProgress.GetComponent<ImageSlider>().MaxValue != DownMaxProgress)
            {
                DownLoadProgress.GetComponent<ImageSlider>().MaxValue = DownMaxProgress;
            }
            DownLoadProgress.GetComponent<ImageSlider>().SliderValue = DownProgress;

            // The max != 0 test stops a match at 0/0 in the frames before the thread has read the
            // manifest and set DownMaxProgress.
            if (DownLoadProgress.GetComponent<ImageSlider>().MaxValue == DownLoadProgress.GetComponent<ImageSlider>().SliderValue && DownLoadProgress.GetComponent<ImageSlider>().MaxValue != 0)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting; //允许屏幕睡眠
                Application.runInBackground = false;
                if (DownError)
                {
                    IsDownStart = false;
                    UguiMessageBox.Show("提示", "部分文件下载失败，请下次登录时重新同步", UguiMessageButtonStyle.Ok, Ubtn =>
                    {
                        Application.LoadLevel("PeiZhuan");
                    });
                }
                else
                {
                    Application.LoadLevel("PeiZhuan");
                }
            }
        }
    }

    /// <summary>
    /// Streams one file in 512 KB chunks to saveFile + ".tmp", then replaces the target, so an
    /// interrupted transfer never leaves a partial file under the real name. Any exception sets
    /// DownError, which keeps the old manifest.
    /// </summary>
    private void DownBigFile(string uri, string saveFile)
    {
        try
        {
            // A title that resolves outside FilePath is skipped without error, so DownError stays
            // false for it.
            if (!IsInsideFilePath(saveFile))
            {
                return;
            }
            string tempFile = saveFile + ".tmp";
            int bufferLength = 1024 * 512;
            byte[] buffer = new byte[bufferLength];
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            // Requests the range from byte 0, which asks for the whole body.
            request.AddRange(0);
            string path = GetDirectoryPath(saveFile);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            Stream responseStream = request.GetResponse().GetResponseStream();
            int readLength = responseStream.Read(buffer, 0, bufferLength);
            FileStream saveFs = new FileStream(tempFile, FileMode.Create);
            while (readLength > 0)
            {
                saveFs.Write(buffer, 0, readLength);
                readLength = responseStream.Read(buffer, 0, bufferLength);
            }
            responseStream.Close();
            saveFs.Close();
            if (File.Exists(tempFile))
            {
                if (File.Exists(saveFile))
                {
                    File.Delete(saveFile);
                }
                File.Move(tempFile, saveFile);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            DownError = true;
        }
    }

    /// <summary>
    /// Aborts the worker thread if the scene is torn down mid-transfer; a half-written .tmp file
    /// may remain.
    /// </summary>
    void OnDestroy()
    {
        if (DownThread != null)
        {
            DownThread.Abort();
        }
    }

    private void SetNoBackupFlag(string filePath)
    {
    }

    /// <summary>
    /// Compares resolved absolute paths, with a separator appended to the base, so "../" segments
    /// are caught and a sibling such as "/data/FilesX/a" does not match a base of "/data/Files/".
    /// </summary>
    private bool IsInsideFilePath(string saveFile)
    {
        string basePath = Path.GetFullPath(FilePath).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(saveFile);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Strips the last '/'-separated segment: "/root/Files/brand/img/a.jpg" gives
    /// "/root/Files/brand/img".
    /// </summary>
    private string GetDirectoryPath(string filepath)
    {
        string[] temp = filepath.Split('/');
        string filename = temp[temp.Length - 1];
        return filepath.Replace("/" + filename, string.Empty);
    }

    /// <summary>
    /// 获取本地文件的相对地址和版本号信息，并返回Hastable
    /// </summary>
    /// <returns></returns>
    private Hashtable GetLoaclFilesVersion()
    {
        Hashtable Locals = new Hashtable();
        XmlDocument XDT = new XmlDocument();
        XDT.Load(FilePath + "/" + UserDataHelper.Brand + "/zips.xml");
        XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
        foreach (XmlNode node in nodes)
        {
            if (node.Name == "xml")
            {
                try
                {
                    Locals.Add(node.Attributes["title"].Value, node.Attributes["version"].Value);
                }
                catch
                {
                }
            }
        }
        return Locals;
    }
    /// <summary>
    /// 获取本地文件的相对地址信息，并返回Hastable
    /// </summary>
    /// <returns></returns>
    private Hashtable GetLoaclFiles()
    {
        Hashtable Locals = new Hashtable();
        if (Directory.Exists(FilePath + "/" + UserDataHelper.Brand))
        {
            var files = new DirectoryInfo(FilePath + "/" + UserDataHelper.Brand).GetFiles("*", SearchOption.AllDirectories);
            foreach (var temp in files)
            {
                // Skips every file named zips.xml, including the temp copy, so neither manifest is
                // deleted as unlisted.
                if (temp.Name != "zips.xml")
                {
                    string RelativePath = temp.FullName.Replace("\\", "/").Replace(FilePath + "/", string.Empty);
                    Locals.Add(RelativePath, temp.FullName);
                }
            }
        }
        if (Directory.Exists(FilePath + "/scene"))
        {
            var files = new DirectoryInfo(FilePath + "/scene").GetFiles();

            foreach (FileInfo temp in files)
            {
                // ".unity3d" files in the scene folder are left out, so the cleanup after a sync
                // never deletes them.
                if (temp.Extension != ".unity3d")
                {
                    string RelativePath = temp.FullName.Replace("\\", "/").Replace(FilePath + "/", string.Empty);
                    Locals.Add(RelativePath, temp.FullName);
                }
            }
        }

        if (Directory.Exists(FilePath + "/help"))
        {
            var files = new DirectoryInfo(FilePath + "/help").GetFiles();
            foreach (FileInfo temp in files)
            {
                string RelativePath = temp.FullName.Replace("\\", "/").Replace(FilePath + "/", string.Empty);
                Locals.Add(RelativePath, temp.FullName);
            }
        }
        return Locals;
    }

    /// <summary>
    /// 清理缓存，每次上线都清理缓存避免出现错误
    /// </summary>
    public void CleanCache()
    {
        var files = new DirectoryInfo(Application.temporaryCachePath).GetFiles("*", SearchOption.AllDirectories);
        foreach (var temp in files)
        {
            try
            {
                File.Delete(temp.FullName);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// 删除无用的空文件夹
    /// </summary>
    private void DeleteEmptyDirectory(string path)
    {
        string[] temp = Directory.GetDirectories(path);
        for (int i = 0; i < temp.Length; i++)
        {
            DeleteEmptyDirectory(temp[i]);
        }
        try
        {
            Directory.Delete(path);
        }
        catch
        {
        }
    }

    /// <summary>
    /// The clicked button's name selects the help content to show.
    /// </summary>
    public void Help_Click(Button Btn)
    {
        HelpController.HelpShowLocal(Btn.name);
    }
}

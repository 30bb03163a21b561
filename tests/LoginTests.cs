// Jobs of the login screen, driven as Player drives the Login scene, against the server stand-in.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Awesomium.Unity;
using UnityEngine;
using Xunit;

public class LoginTests
{
    const string Form = "Login/LoginWindows/";
    const string Reg = "Login/RegistWindows/";
    const string ByPhone = "Login/ChangePasswordWindows/Content/ByPhone/";

    [Fact]
    public void EmptyUserNameShowsItsBoxAndOkClosesIt()
    {
        using (var app = new AppHost())
        {
            app.Click("Login/LoginWindows/Login");
            Assert.Contains("请输入用户名", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            Assert.Null(app.Box());
            Assert.Empty(Player.Errors);
        }
    }

    /// <summary>Types a user and password, clicks Login and returns the box that answers, or null if none does.</summary>
    static string LogIn(AppHost app, string user, string password)
    {
        app.Type(Form + "UserNameInputField", user);
        app.Type(Form + "PassWordInputField", password);
        app.Click(Form + "Login");
        string box = app.Box();
        if (box != null) app.Click("MessageBoxCanvas/Ok");
        return box;
    }

    /// <summary>Logs in as demo and waits for the content sync to end in PeiZhuan.</summary>
    static void LogInAndSync(AppHost app)
    {
        Assert.Null(LogIn(app, "Demo", "123456"));
        Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan", 120), "no PeiZhuan after the sync");
    }

    static XElement ServerUser(AppHost app, string name)
    {
        return XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements("user").Single(u => (string)u.Attribute("name") == name);
    }

    static string Md5(string text)
    {
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            return string.Concat(md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }

    [Fact]
    public void LogInOnlineFillsTheSessionAndRemembersTheUser()
    {
        using (var app = new AppHost())
        {
            LogInAndSync(app);
            Assert.Equal("demo", UserDataHelper.User_Name);
            Assert.Equal("1", UserDataHelper.Brand);
            Assert.Equal("1", UserDataHelper.Loginway);
            Assert.Equal("000003", UserDataHelper.Permissions);
            Assert.Equal("1", DataHelper.GetBrand("demo"));
            Assert.Equal("123456", PlayerPrefs.GetString("demo"));
            Assert.Equal(0, PlayerPrefs.GetInt("OfflineLoginSum"));
            app.Load("Login");
            Assert.Contains("UserNameInputField input=\"demo\"", app.Screen());
        }
    }

    [Fact]
    public void ANewLoginKnowsOnlyItsOwnFavourites()
    {
        using (var app = new AppHost())
        {
            OpenRegistration(app, "4");
            FillRegistration(app, "alice", "pw1", "pw1", "13900000001");
            app.Click(Reg + "VerificationCodeInputField/GetVerificationCode");
            app.Type(Reg + "VerificationCodeInputField", TileServer.LastCode);
            app.Type(Reg + "InviteCodeInputField", "TILE2024");
            Assert.Contains("账户注册成功", Submit(app, Reg + "Sumbit"));
            foreach (var user in new[] { "demo", "alice" })
            {
                Assert.Null(LogIn(app, user, user == "demo" ? "123456" : "pw1"));
                Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan", 120));
                app.Click("MainMenu/Product");
                Assert.True(app.Until(() => app.Shown("Product/XiLie1/Mask/XiLie1List/10")));
                app.Click("Product/XiLie1/Mask/XiLie1List/10");
                app.Click("Product/ProductPanel/Grid/PList/1001/Collection");
                Assert.Null(app.Box());
                Assert.Single(XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements("favorite"),
                    f => (string)f.Attribute("user") == user && (string)f.Attribute("proid") == "1001");
                app.Click("MainMenu/Manage");
                Assert.True(app.Until(() => app.Shown("ManageMenu/CloseApplication")));
                app.Click("ManageMenu/CloseApplication");
                app.Click("MessageBoxCanvas/Ok");
                Assert.True(app.Until(() => Application.loadedLevelName == "Login"));
            }
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void LoginRefusalsShowTheirBoxes()
    {
        using (var app = new AppHost())
        {
            Assert.Contains("密码错误", LogIn(app, "demo", "654321"));
            Assert.Contains("该用户不存在", LogIn(app, "nobody", "123456"));
            TileServer.SetExpiry("demo", System.DateTime.Today.AddDays(-1));
            Assert.Contains("该账号已过期", LogIn(app, "demo", "123456"));
            TileServer.SetDevice("demo", "another-device");
            Assert.Contains("该用户已经绑定其他设备", LogIn(app, "demo", "123456"));
            Assert.True(app.Shown(Form + "Login"));
            Assert.False(PlayerPrefs.HasKey("demo"));
        }
    }

    [Fact]
    public void SyncFetchesTheBrandContentThenUpdatesOnlyWhatChanged()
    {
        using (var app = new AppHost())
        {
            Assert.Null(LogIn(app, "demo", "123456"));
            Assert.True(app.Until(() => app.Shown("Login/DownLoadWindows") && app.Text("Login/DownLoadWindows/ImageSlider/Text") == "100%", 120));
            Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan", 5));
            string files = Path.Combine(app.Data, "Files");
            Assert.True(File.Exists(Path.Combine(files, "1/xml/typeclass.xml")));
            Assert.True(File.Exists(Path.Combine(files, "help/PeizhuanHelp.html")));
            Assert.True(File.Exists(Path.Combine(files, "BackGround/Front.jpg")));
            Assert.True(File.Exists(Path.Combine(files, "1/zips.xml")));
            Assert.False(Directory.GetFiles(Path.Combine(files, "1/temp")).Any());
            Assert.Equal(4, DataHelper.GetSceneClick().Rows.Count);
            Assert.Equal("scene/A1001.unity3d", DataHelper.SelectSceneBySceneNumber("A1001").Rows[0]["scene_path"]);

            // The next sync (same brand, the user says yes) fetches a file whose version changed and drops one no longer listed.
            string zips = Path.Combine(files, "1/zips.xml");
            File.WriteAllText(zips, Regex.Replace(File.ReadAllText(zips), "(1/xml/typeclass.xml\"[^>]* version=\")[0-9a-f]+", "${1}0"));
            File.WriteAllText(Path.Combine(files, "1/xml/typeclass.xml"), "changed");
            File.WriteAllText(Path.Combine(files, "1/xml/gone.xml"), "stale");
            app.Load("Login");
            app.Click(Form + "Login");
            Assert.Contains("您需要同步服务器数据吗", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan", 120));
            Assert.NotEqual("changed", File.ReadAllText(Path.Combine(files, "1/xml/typeclass.xml")));
            Assert.False(File.Exists(Path.Combine(files, "1/xml/gone.xml")));

            // A sync that loses the server once the list has come says so, and keeps the old list, so the next one fetches the file.
            File.WriteAllText(zips, Regex.Replace(File.ReadAllText(zips), "(1/xml/typeclass.xml\"[^>]* version=\")[0-9a-f]+", "${1}0"));
            File.WriteAllText(Path.Combine(files, "1/xml/typeclass.xml"), "changed");
            app.Load("Login");
            app.Click(Form + "Login");
            Assert.True(Player.Click("MessageBoxCanvas/Ok"));
            Player.RunFrames(1);
            TileServer.Stop();
            Assert.True(app.Until(() => app.Box() != null, 120));
            Assert.Contains("部分文件下载失败", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan", 5));
            using (var again = new AppHost(app, server: true))
            {
                again.Click(Form + "Login");
                again.Click("MessageBoxCanvas/Ok");
                Assert.True(again.Until(() => Application.loadedLevelName == "PeiZhuan", 120));
                Assert.NotEqual("changed", File.ReadAllText(Path.Combine(files, "1/xml/typeclass.xml")));
            }
        }
    }

    [Fact]
    public void LogInOfflineAfterAnOnlineLogin()
    {
        using (var online = new AppHost())
        {
            LogInAndSync(online);
            using (var app = new AppHost(online, server: false))
            {
                app.Click(Form + "Login");
                Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan", 10));
                Assert.Equal("0", UserDataHelper.Loginway);
                Assert.Equal("1", UserDataHelper.Brand);
                Assert.Equal(1, PlayerPrefs.GetInt("OfflineLoginSum"));
            }
        }
    }

    [Fact]
    public void OfflineLoginRefusals()
    {
        using (var online = new AppHost())
        {
            LogInAndSync(online);
            using (var app = new AppHost(online, server: false))
            {
                Assert.Contains("账号从未登陆过", LogIn(app, "alice", "123456"));
                Assert.Contains("密码错误！如果已经修改密码", LogIn(app, "demo", "654321"));
                DataHelper.SetBrandAndIsInvitecode("demo", "1", "000003", "2000-01-01", "0");
                Assert.Contains("该用户已经过期", LogIn(app, "demo", "123456"));
                // Characters 4-5 of the permissions are the allowed offline logins: none left.
                DataHelper.SetBrandAndIsInvitecode("demo", "1", "000000", "2100-01-01", "0");
                Assert.Contains("您已经离线登录多次", LogIn(app, "demo", "123456"));
                Assert.Equal(0, PlayerPrefs.GetInt("OfflineLoginSum"));
            }
        }
    }

    /// <summary>From the login window through a role and the agreement to the registration form.</summary>
    static void OpenRegistration(AppHost app, string role)
    {
        app.Click(Form + "Regist");
        app.Click("Login/SelectRoleWindows/" + role);
        Assert.True(app.Until(() => app.Shown("Login/UserAgreementWindows/Panel/Agree"), 5));
        app.Wait(0.5f);
        Assert.StartsWith("用户协议", app.Text("Login/UserAgreementWindows/Panel/Content/Text"));
        app.Click("Login/UserAgreementWindows/Panel/Agree");
        app.Wait(0.5f);
        Assert.True(app.Shown(Reg + "Sumbit"));
    }

    static void FillRegistration(AppHost app, string user, string password, string password2, string tel)
    {
        app.Type(Reg + "UserNameInputField", user);
        app.Type(Reg + "PassWordInputField", password);
        app.Type(Reg + "SecondPassWordInputField", password2);
        app.Type(Reg + "PhoneNumInputField", tel);
    }

    static string Submit(AppHost app, string button)
    {
        app.Click(button);
        string box = app.Box();
        if (box != null) app.Click("MessageBoxCanvas/Ok");
        return box;
    }

    [Fact]
    public void RegisterWithRoleCountryCodeAndSmsCode()
    {
        using (var app = new AppHost())
        {
            OpenRegistration(app, "4");
            Assert.Equal("商业用户注册", app.Text(Reg + "Title"));
            app.Click(Reg + "CoutryCode");
            app.Click("CoutryCodeCanvas/List/HongKong");
            Assert.Equal("中国香港 +852", app.Text(Reg + "CoutryCode/Text"));
            FillRegistration(app, "Alice", "pw1", "pw1", "13900000001");
            app.Click(Reg + "VerificationCodeInputField/GetVerificationCode");
            Assert.Equal("60秒", app.Text(Reg + "VerificationCodeInputField/GetVerificationCode/Text"));
            app.Type(Reg + "VerificationCodeInputField", TileServer.LastCode);
            app.Type(Reg + "InviteCodeInputField", "TILE2024");
            Assert.Contains("账户注册成功", Submit(app, Reg + "Sumbit"));
            Assert.True(app.Shown(Form + "Login"));
            var user = ServerUser(app, "alice");
            Assert.Equal("+852", (string)user.Attribute("coutrycode"));
            Assert.Equal("4", (string)user.Attribute("type"));
            Assert.Equal("1", (string)user.Attribute("brand"));
            Assert.Equal(Md5("pw1"), (string)user.Attribute("password"));
        }
    }

    [Fact]
    public void RegistrationRefusals()
    {
        using (var app = new AppHost())
        {
            OpenRegistration(app, "1");
            Assert.Contains("请输入用户名", Submit(app, Reg + "Sumbit"));
            FillRegistration(app, "demo", "pw1", "pw2", "13900000001");
            Assert.Contains("两次密码输入不一致", Submit(app, Reg + "Sumbit"));
            app.Type(Reg + "SecondPassWordInputField", "pw1");
            app.Type(Reg + "VerificationCodeInputField", "1");
            Assert.Contains("请先获取验证码", Submit(app, Reg + "Sumbit"));
            app.Click(Reg + "VerificationCodeInputField/GetVerificationCode");
            Assert.Contains("用户名已存在", Submit(app, Reg + "Sumbit"));
            FillRegistration(app, "alice", "pw1", "pw1", "13800000000");
            Assert.Contains("手机号码已注册过", Submit(app, Reg + "Sumbit"));
            app.Type(Reg + "PhoneNumInputField", "13900000001");
            Assert.Contains("验证码错误", Submit(app, Reg + "Sumbit"));
            app.Type(Reg + "VerificationCodeInputField", TileServer.LastCode);
            app.Type(Reg + "InviteCodeInputField", "WRONG");
            Assert.Contains("邀请码错误", Submit(app, Reg + "Sumbit"));
            Assert.Single(XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements("user"));
        }
    }

    [Fact]
    public void InvitationCodePageOpensInTheWebViewAndCloses()
    {
        using (var app = new AppHost())
        {
            OpenRegistration(app, "1");
            app.Click(Reg + "GetInvitecode");
            app.Wait(0.5f);
            Assert.True(app.Shown("Login/AccessinvitecodeWindows"));
            Assert.Equal("http://app.tileapp.example/front/?a=applycode", app.Find("WebView").GetComponent<WebUIComponent>().Source.ToString());
            app.Click("Login/AccessinvitecodeWindows/Close");
            app.Wait(0.5f);
            Assert.False(app.Shown("Login/AccessinvitecodeWindows"));
            Assert.Null(Player.Find("WebView"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ChangePasswordWithTheOldOne()
    {
        using (var app = new AppHost())
        {
            const string By = "Login/ChangePasswordWindows/Content/ByPassWord/";
            app.Click(Form + "ChangePassword");
            app.Type(By + "UserName", "Demo");
            app.Type(By + "OldPassWord", "bad");
            app.Type(By + "NewPassWord", "654321");
            app.Type(By + "SNewPassWord", "654321");
            Assert.Contains("原始密码错误", Submit(app, "Login/ChangePasswordWindows/Sumbit"));
            app.Type(By + "OldPassWord", "123456");
            Assert.Contains("密码修改成功", Submit(app, "Login/ChangePasswordWindows/Sumbit"));
            Assert.True(app.Shown(Form + "Login"));
            Assert.False(app.Shown("Login/ChangePasswordWindows"));
            Assert.Equal(Md5("654321"), (string)ServerUser(app, "demo").Attribute("password"));
        }
    }

    [Fact]
    public void ResetThePasswordWithAnSmsCode()
    {
        using (var app = new AppHost())
        {
            app.Click(Form + "ChangePassword");
            app.Click("Login/ChangePasswordWindows/Type/ByPhone");
            Assert.True(app.Shown(ByPhone + "UserName"));
            app.Type(ByPhone + "UserName", "nobody");
            Assert.Contains("用户名不存在", Submit(app, ByPhone + "GetVerificationCode"));
            app.Type(ByPhone + "UserName", "demo");
            app.Click(ByPhone + "GetVerificationCode");
            app.Type(ByPhone + "VerificationCodeInputField", "000000");
            app.Type(ByPhone + "NewPassWord", "654321");
            app.Type(ByPhone + "SNewPassWord", "654321");
            Assert.Contains("验证码错误", Submit(app, "Login/ChangePasswordWindows/Sumbit"));
            app.Type(ByPhone + "VerificationCodeInputField", TileServer.LastCode);
            Assert.Contains("密码修改成功", Submit(app, "Login/ChangePasswordWindows/Sumbit"));
            Assert.True(app.Shown(Form + "Login"));
            Assert.Equal(Md5("654321"), (string)ServerUser(app, "demo").Attribute("password"));
        }
    }

    [Fact]
    public void HelpOnTheLoginAndRegistrationScreens()
    {
        using (var app = new AppHost())
        {
            app.Click(Form + "LoginHelp");
            Assert.True(app.Shown("HelpCanvas/Window/Content/LoginHelp(Clone)"));
            app.Click("HelpCanvas/Window/Close");
            app.Wait(0.5f);
            Assert.Null(Player.Find("HelpCanvas"));
            app.Click(Form + "Regist");
            app.Click("Login/SelectRoleWindows/RegistHelp");
            Assert.True(app.Shown("HelpCanvas/Window/Content/RegistHelp(Clone)"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void VendorSiteAndQuit()
    {
        using (var app = new AppHost())
        {
            app.Click(Form + "RalbenixUrl");
            Assert.Equal(new[] { "http://www.vendor-site.example" }, Player.OpenedUrls);
            app.Click(Form + "Close");
            Assert.True(Player.QuitRequested);
        }
    }
}

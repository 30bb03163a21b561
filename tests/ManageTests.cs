// Jobs of the management scene, driven as Player drives Manage after a login and the main menu's Manage button,
// against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ManageTests
{
    const string Menu = "ManageMenu/Menu/", Rows = "Plan/PlanPanel/Mask/List/";

    /// <summary>Logs demo in (with these permissions set on the server first) and opens Manage from the main menu.</summary>
    static AppHost Open(string permissions = null)
    {
        var app = new AppHost();
        // DataHelper fixes its connection string when it is first used; every test has new folders.
        DataHelper.Strcn = "data source=" + app.Data + "/Data/Data.db";
        if (permissions != null) TileServer.SetPermissions("demo", permissions);
        app.Type("Login/LoginWindows/UserNameInputField", "demo");
        app.Type("Login/LoginWindows/PassWordInputField", "123456");
        app.Click("Login/LoginWindows/Login");
        Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan"), "no PeiZhuan after login");
        app.Click("MainMenu/Manage");
        Assert.True(app.Until(() => app.Shown("UserInformation")), "no Manage with the profile");
        app.Wait(1);
        return app;
    }

    /// <summary>Puts a plan in place as PlanController.SavePlan leaves one: its folder (screenshot, plan.xml, paving.xml)
    /// and its userplan row; returns its name.</summary>
    static string SavePlan(string scene, int n)
    {
        string name = scene + GlobeClass.MD5Encrypt(System.Guid.NewGuid().ToString());
        string dir = GlobeClass.GetUserPlan_Path() + "/" + name;
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(dir + "/SceneImage.jpg", new Texture2D(64, 36).EncodeToJPG(90));
        File.WriteAllText(dir + "/plan.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note><scenenumber psbparent=''>" + scene
            + "</scenenumber>\n<version content='3.0'/><xml type='zfset' index='0' colorindex='0'/></note>");
        File.WriteAllText(dir + "/paving.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note>"
            + "\n<xml objectname='Floor' pavingname='常规铺贴' pavingnum='cg01' productnames='1001$1002'/>"
            + "\n<xml objectname='Wall' pavingname='常规铺贴' pavingnum='cg02' productnames='9999'/></note>");
        Assert.True(UserDataHelper.InsertPlan(name, scene, "2025-01-0" + n + " 10:00"));
        return name;
    }

    static XElement[] Server(AppHost app, string table)
    {
        return XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements(table).ToArray();
    }

    static string A(XElement row, string name) { return (string)row.Attribute(name); }

    /// <summary>How many children of the object at this path are active (0 while there is no such object).</summary>
    static int Active(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? 0 : Enumerable.Range(0, go.transform.childCount).Count(i => go.transform.GetChild(i).gameObject.activeSelf);
    }

    /// <summary>Posts a service request as DemandController submits one.</summary>
    static void PostRequest(string location)
    {
        var form = new WWWForm();
        form.AddField("a", "saveplan");
        form.AddBinaryData("post", new Texture2D(80, 60).EncodeToJPG(90));
        form.AddField("style", "现代");
        form.AddField("caseid", "A1001");
        form.AddField("location", location);
        form.AddField("content", "我需要此类空间的设计风格");
        form.AddField("detail", "1001$常规铺贴$cg01*9999$拼花$ph03");
        form.AddField("brandid", "1");
        form.AddField("name", "demo");
        form.AddField("coordinates", "");
        Assert.Equal("1", new WWW(LoginController.NetworkApi, form).text);
    }

    /// <summary>Clicks the box's button and returns the box's text.</summary>
    static string Answer(AppHost app, string button = "Ok")
    {
        string box = app.Box();
        Assert.NotNull(box);
        app.Click("MessageBoxCanvas/" + button);
        return box;
    }

    [Fact]
    public void MenuOpensPanelsAndRefusesPaidItems()
    {
        using (var app = Open())
        {
            Assert.Equal("demo", app.Text("ManageMenu/UserName"));
            app.Click(Menu + "Xilie1/LocalPlan");
            app.Wait(1);
            Assert.Contains("您的账号没有该功能权限", Answer(app));
            Assert.Equal("http://app.tileshowroom.example/front/?m=api&a=updatepermissions&username=demo", Player.OpenedUrls.Last());
            app.Click(Menu + "Xilie1/DIYMode");
            Assert.Contains("您的账号没有该功能权限", Answer(app, "Canel"));
            Assert.Single(Player.OpenedUrls);
            app.Click(Menu + "Xilie1/JSQManage");
            Assert.True(app.Shown("JSQPanel") && !app.Shown("UserInformation"));
            Assert.Equal("瓷砖计算器 ▶", app.Text(Menu + "Xilie1/JSQManage/Label"));
            app.Click(Menu + "Xilie1/UserManage");
            app.Wait(1);
            Assert.Equal("用户中心 ▶", app.Text(Menu + "Xilie2/Parent"));
            Assert.True(app.Shown("UserInformation") && !app.Shown(Menu + "Xilie1"));
            app.Click(Menu + "Xilie2/UserManage/List/FeedBack");
            Assert.True(app.Shown("FeedBack") && !app.Shown("UserInformation"));
            app.Click(Menu + "Xilie2/Back");
            Assert.True(app.Shown(Menu + "Xilie1") && !app.Shown(Menu + "Xilie2"));
            Assert.Equal("瓷砖计算器 ◀", app.Text(Menu + "Xilie1/JSQManage/Label"));
            app.Click("ManageMenu/Help");
            Assert.True(app.Shown("HelpCanvas"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void LocalPlansPageDeleteAndRestore()
    {
        using (var app = Open("111103"))
        {
            string[] names = Enumerable.Range(1, 7).Select(n => SavePlan("A1001", n)).ToArray();
            app.Click(Menu + "Xilie1/LocalPlan");
            app.Wait(1);
            Assert.Equal("共2页", app.Text("Plan/PlanPanel/PageSum"));
            Assert.Equal("方案：1", app.Text(Rows + "7*" + names[6] + "/PlanNumber"));
            Assert.Equal("2025-01-07 10:00", app.Text(Rows + "7*" + names[6] + "/PlanTime"));
            app.Click("Plan/PlanPanel/Next");
            app.Wait(1);
            Assert.Equal("A1001", app.Text(Rows + "1*" + names[0] + "/SceneNumber"));
            app.Click(Rows + "1*" + names[0] + "/Delete");
            Assert.Contains("您确定要删除该方案吗", Answer(app));
            Assert.False(Directory.Exists(GlobeClass.GetUserPlan_Path() + "/" + names[0]));
            Assert.Equal(6, UserDataHelper.GetPlan().Rows.Count);
            Assert.Equal("共1页", app.Text("Plan/PlanPanel/PageSum"));
            app.Wait(1);

            app.Click(Rows + "2*" + names[1] + "/Restore");
            Assert.Contains("您尚未下载该方案所需的场景，请去下载", Answer(app));
            // The scene file as SceneList's download writes it.
            string version = DataHelper.SelectSceneBySceneNumber("A1001").Rows[0]["scene_version"].ToString();
            byte[] bundle = File.ReadAllBytes(Path.Combine(TileServer.ContentDir, "bundles", "A1001.unity3d"));
            File.WriteAllBytes(GlobeClass.GetScene_Path() + "/A1001.unity3d", PressData.StructToByte(new MySceneFile(bundle, version)));
            Assert.Empty(Player.Errors);
            app.Click(Rows + "2*" + names[1] + "/Restore");
            Assert.True(PlanController.IsLoadPlan);
            Assert.Equal(names[1], PlanController.LoadPlanName);
        }
    }

    [Fact]
    public void PlanMaterialListShowsProductsAndWithdrawnOnes()
    {
        using (var app = Open("111103"))
        {
            string name = SavePlan("A1001", 1);
            app.Click(Menu + "Xilie1/LocalPlan");
            app.Wait(1);
            app.Click(Rows + "1*" + name + "/Products");
            app.Wait(1);
            const string List = "Plan/PackageWindows/Mask/List/";
            Assert.Equal("常规铺贴\nCG01", app.Text(List + "cg01/PavingText"));
            Assert.Equal("800*800", app.Text(List + "cg01/ProductList/DL8001/ProductSize"));
            Assert.Equal("地砖", app.Text(List + "cg01/ProductList/DL6002/ProductType"));
            Assert.Equal("该产品已经下架", app.Text(List + "cg02/Message"));
            Assert.False(app.Shown("Plan/PlanPanel"));
            app.Click("Plan/PackageWindows/Back");
            Assert.True(app.Shown("Plan/PlanPanel") && !app.Shown("Plan/PackageWindows"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ServiceRequestFromAPlan()
    {
        using (var app = Open("111103"))
        {
            string name = SavePlan("A1001", 1);
            app.Click(Menu + "Xilie1/LocalPlan");
            app.Wait(1);
            app.Click(Rows + "1*" + name + "/Demand");
            app.Wait(1);
            const string Form = "Plan/DemandWindows/DemandPanel/Panel/";
            Assert.Equal("风格：现代", app.Text(Form + "SceneStyle"));
            Assert.Equal("该产品已经下架", app.Text(Form + "ProductList/Mask/List/9999/ProductNumber"));
            app.Click("Plan/DemandWindows/SaveToPicture");   // no answer: the save dialog is cancelled
            Assert.Null(app.Box());
            WindowsApi.NextFile = Path.Combine(app.Dir, "room");
            app.Click("Plan/DemandWindows/SaveToPicture");
            Assert.Equal(File.ReadAllBytes(GlobeClass.GetUserPlan_Path() + "/" + name + "/SceneImage.jpg"), File.ReadAllBytes(Path.Combine(app.Dir, "room.jpg")));
            Assert.Contains("保存成功", Answer(app));
            WindowsApi.NextFile = Path.Combine(app.Dir, "room.jpg");   // the file saved just now, picked again
            app.Click("Plan/DemandWindows/SaveToPicture");
            Assert.Contains("保存成功", Answer(app));
            app.Type(Form + "PutInThePosition/ProductDemand/Sum/InputField", "20");
            app.Click(Form + "PutInThePosition/ProductDemand/SelectList/Install");
            app.Click("Plan/DemandWindows/Sumbit");
            app.Wait(1);
            Assert.Contains("提交成功", Answer(app));
            Assert.True(app.Shown("Plan/PlanPanel") && !app.Shown("Plan/DemandWindows"));
            var request = Server(app, "plan").Single();
            Assert.Equal("A1001", A(request, "caseid"));
            Assert.Equal("产品需求", A(request, "location"));
            Assert.Equal("我需要此类风格的产品\n数量：20\n服务：上门安装", A(request, "content"));
            Assert.Equal("1001$常规铺贴$cg01*1002$常规铺贴$cg01", A(request, "detail"));
            Assert.True(File.Exists(Path.Combine(app.ServerDir, "uploads/plans/" + A(request, "id") + ".jpg")));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ServiceRequestWithoutThePlanFiles()
    {
        using (var app = Open("111103"))
        {
            string[] names = { SavePlan("A1001", 1), SavePlan("A1001", 2) };
            string dir = GlobeClass.GetUserPlan_Path() + "/";
            File.Delete(dir + names[1] + "/paving.xml");
            app.Click(Menu + "Xilie1/LocalPlan");
            app.Wait(1);
            app.Click(Rows + "2*" + names[1] + "/Demand");
            app.Wait(1);
            Assert.Contains("paving.xml", Answer(app));
            Assert.False(app.Shown("WaitingBoxCanvas"));
            app.Click(Rows + "1*" + names[0] + "/Demand");
            app.Wait(1);
            File.Delete(dir + names[0] + "/SceneImage.jpg");
            app.Click("Plan/DemandWindows/Sumbit");
            app.Wait(1);
            Assert.Contains("方案图片不存在", Answer(app));
            Assert.False(app.Shown("WaitingBoxCanvas"));
            Assert.Empty(Server(app, "plan"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void SharePlanImageToWeChat()
    {
        using (var app = Open("111103"))
        {
            string name = SavePlan("A1001", 1);
            app.Click(Menu + "Xilie1/LocalPlan");
            app.Wait(1);
            app.Click(Rows + "1*" + name + "/Share");
            app.Click("ShareCanvas/ShareBox/WeChatTimeline");
            Assert.Contains("分享成功", Answer(app));
            string share = File.ReadAllText(Path.Combine(app.Data, "ShareOutbox/share-1.txt"));
            Assert.Contains("platform=WeChatTimeline", share);
            Assert.Contains("image=" + GlobeClass.GetUserPlan_Path() + "/" + name + "/SceneImage.jpg", share);
            app.Click("ShareCanvas/ShareBox"); // a press inside the box keeps the window, one outside closes it
            Assert.True(app.Shown("ShareCanvas"));
            app.Click("ShareCanvas");
            Assert.False(app.Shown("ShareCanvas"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ViewAndDeleteSubmittedRequests()
    {
        using (var app = Open())
        {
            foreach (string location in new[] { "设计需求", "配砖需求" }) PostRequest(location);
            string[] ids = Server(app, "plan").Select(p => A(p, "id")).ToArray();
            TileServer.SetPlanStatus(ids[0], "1");
            app.Click(Menu + "Xilie1/DemandManage");
            app.Wait(1);
            const string List = "DemandManage/ListPanel/Mask/List/";
            Assert.Equal("已处理", app.Text(List + ids[0] + "/State"));
            Assert.Equal("配砖需求", app.Text(List + ids[1] + "/PutInThePosition"));
            Assert.Equal("未处理", app.Text(List + ids[1] + "/State"));
            app.Click(List + ids[0] + "/Show");
            app.Wait(1);
            const string Panel = "DemandManage/DemandWindows/DemandPanel/Panel/";
            Assert.Equal("我需要此类空间的设计风格", app.Text(Panel + "PutInThePosition/Content"));
            Assert.Equal("产品编号：DL8001", app.Text(Panel + "DemandInformation/Mask/List/1001/ProductNumber"));
            Assert.Equal("该产品已经下架", app.Text(Panel + "DemandInformation/Mask/List/9999/ProductNumber"));
            Assert.NotNull(app.Find(Panel + "SceneImage").GetComponent<Image>().sprite);
            app.Click("DemandManage/DemandWindows/Back");
            app.Click(List + ids[0] + "/Delete");
            Assert.Contains("您确定要删除该需求吗", Answer(app));
            Assert.Equal(new[] { ids[1] }, Server(app, "plan").Select(p => A(p, "id")).ToArray());
            Assert.Null(Player.Find(List + ids[0]));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ListAfterADeleteWhileLoadingAndAFailedFetch()
    {
        using (var app = Open())
        {
            for (int i = 0; i < 3; i++) PostRequest("设计需求");
            const string Panel = "DemandManage/ListPanel/", List = Panel + "Mask/List";
            app.Click(Menu + "Xilie1/DemandManage");
            app.Wait(1);
            // A delete while the page's later thumbnails still load: the two left are shown, and no row of the old list.
            Player.Click(Panel + "Refresh");
            Assert.True(Player.RunUntil(() => Active(List) == 1, 5));
            Player.Click(List + "/" + app.Find(List).transform.GetChild(0).name + "/Delete");
            Player.Click("MessageBoxCanvas/Ok");
            app.Wait(1);
            Assert.Equal(2, Server(app, "plan").Length);
            Assert.Equal(2, Active(List));
            Assert.Empty(Player.Errors);
            TileServer.Stop();
            app.Click(Panel + "Refresh");
            Assert.Contains("网络连接错误，是否重试", Answer(app, "Canel"));
            Assert.True(app.Shown(Panel + "Refresh"));
        }
    }

    [Fact]
    public void ViewAndEditTheProfile()
    {
        using (var app = Open())
        {
            const string Info = "UserInformation/Information/";
            Assert.Equal("13800000000", app.Text(Info + "ShowInformation/PhoneNumber/PhoneNumberText"));
            app.Click(Info + "ShowInformation/Modify");
            app.Type(Info + "ModifyInformation/PeopleName/InputField", "张三");
            app.Click(Info + "ModifyInformation/Sex/0");
            app.Click(Info + "ModifyInformation/Sumbit");
            Assert.Contains("信息修改成功", Answer(app));
            Assert.Equal("张三", app.Text(Info + "ShowInformation/PeopleName/PeopleNameText"));
            Assert.Equal("女", app.Text(Info + "ShowInformation/Sex/SexText"));
            var user = Server(app, "user").Single();
            Assert.Equal("张三", A(user, "nickname"));
            Assert.Equal("女", A(user, "sex"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ChangeThePhoneNumberWithAnSmsCode()
    {
        using (var app = Open())
        {
            const string Phone = "UserInformation/Information/ModifyPhoneNumber/";
            app.Click("UserInformation/Information/ShowInformation/ModifyPhone");
            app.Type(Phone + "PhoneNumber/InputField", "13900000001");
            app.Type(Phone + "Verification/InputField", "1");
            app.Click(Phone + "Sumbit");
            Assert.Contains("请先获取验证码", Answer(app));
            app.Click(Phone + "Verification/GetCode");
            Assert.Contains("秒后可以重新获取", app.Text(Phone + "Verification/GetCode/Text"));
            app.Click(Phone + "Sumbit");
            Assert.Contains("手机号修改失败", Answer(app));
            app.Type(Phone + "Verification/InputField", TileServer.LastCode);
            app.Click(Phone + "Sumbit");
            Assert.Contains("手机号码修改成功", Answer(app));
            Assert.Equal("13900000001", app.Text("UserInformation/Information/ShowInformation/PhoneNumber/PhoneNumberText"));
            Assert.Equal("13900000001", A(Server(app, "user").Single(), "tel"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void CodeButtonBackAfterATabChange()
    {
        using (var app = Open())
        {
            const string Phone = "UserInformation/Information/ModifyPhoneNumber/";
            app.Click("UserInformation/Information/ShowInformation/ModifyPhone");
            app.Type(Phone + "PhoneNumber/InputField", "13900000001");
            app.Click(Phone + "Verification/GetCode");
            app.Click("UserInformation/Type/AddressManage");
            app.Click("UserInformation/Type/Information");
            app.Click("UserInformation/Information/ShowInformation/ModifyPhone");
            Assert.True(app.Find(Phone + "Verification/GetCode").GetComponent<Button>().interactable);
            Assert.Equal("点击获取验证码", app.Text(Phone + "Verification/GetCode/Text"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void AddressesUpToTenDefaultAndDelete()
    {
        using (var app = Open())
        {
            const string Panel = "UserInformation/AddressManage/Panel/", List = Panel + "AddressListPanel/Mask/List/";
            app.Click("UserInformation/Type/AddressManage");
            for (int i = 0; i < 11; i++)
            {
                app.Click(Panel + "Area/Province/ItemList/广东");
                app.Click(Panel + "Area/City/ItemList/佛山市");
                app.Type(Panel + "Address/AddressInputField", "季华路<" + i + ">号");
                app.Type(Panel + "Postoffice/PostofficeInputField", "528000");
                app.Type(Panel + "ConsigneeName/ConsigneeNameInputField", "李四");
                app.Type(Panel + "PhoneNumber/PhoneNumberInputField", "13700000000");
                if (i == 0) app.Click(Panel + "DefaultAddress/SetDefault");
                app.Click(Panel + "Save");
                Assert.Contains(i < 10 ? "地址保存成功" : "最多只能添加10条地址", Answer(app));
            }
            Assert.Equal("已保存了10条地址（最多可以保存10条）", app.Text(Panel + "AddressListPanel/Text"));
            var rows = Server(app, "address");
            Assert.Equal("季华路0号", A(rows[0], "address"));
            Assert.Equal("广东-佛山市", app.Text(List + A(rows[0], "id") + "/Area"));
            Assert.False(app.Find(List + A(rows[0], "id") + "/SetDefault").GetComponent<Button>().interactable);
            app.Click(List + A(rows[1], "id") + "/SetDefault");
            Assert.Contains("设置成功", Answer(app));
            Assert.True(app.Find(List + A(rows[0], "id") + "/SetDefault").GetComponent<Button>().interactable);
            app.Click(List + A(rows[2], "id") + "/DeleteBtn");
            Assert.Contains("您确定要删除该地址信息吗", Answer(app));
            Assert.Contains("删除成功", Answer(app));
            Assert.Equal("已保存了9条地址（最多可以保存10条）", app.Text(Panel + "AddressListPanel/Text"));
            rows = Server(app, "address");
            Assert.Equal(9, rows.Length);
            Assert.Equal(new[] { "0", "1" }, rows.Take(2).Select(r => A(r, "isdefault")));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void TileCalculatorForWallAndFloor()
    {
        using (var app = Open())
        {
            app.Click(Menu + "Xilie1/JSQManage");
            const string Wall = "JSQPanel/WallPanel/", Floor = "JSQPanel/FloorPanel/";
            app.Type(Wall + "HouseLong", "4");
            app.Type(Wall + "HouseWidth", "3");
            app.Click(Wall + "Sumbit");
            Assert.Contains("请输入墙面高度", Answer(app));
            app.Type(Wall + "HouseHeight", "2.8");
            app.Type(Wall + "DoorWidth", "1");
            app.Type(Wall + "DoorHeight", "2");
            app.Type(Wall + "DoorSum", "1");
            app.Click(Wall + "Combox");
            app.Click(Wall + "Combox/ItemList/300*600");
            app.Type(Wall + "ZhuanPrice", "10");
            app.Click(Wall + "Sumbit");
            // (2 x 7 x 2.8 - 2) m² / 0.18 m² = 206.7 tiles, so 207.
            Assert.Equal("207", app.Text(Wall + "SumText"));
            Assert.Equal("2070.0", app.Text(Wall + "Total"));
            app.Click("JSQPanel/Type/FloorBtn");
            Assert.Equal("", app.Find(Wall + "HouseLong").GetComponent<InputField>().text);
            app.Type(Floor + "Height", "4");
            app.Type(Floor + "Width", "3");
            app.Click(Floor + "Combox");
            app.Click(Floor + "Combox/ItemList/600*600");
            app.Type(Floor + "ZhuanPrice", "25.5");
            app.Click(Floor + "Sumbit");
            Assert.Equal("34", app.Text(Floor + "SumText"));
            Assert.Equal("867.0", app.Text(Floor + "Total"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void PatternLibraryAddAndKeepTen()
    {
        using (var app = Open("111103"))
        {
            app.Click(Menu + "Xilie1/DIYMode");
            app.Click("DIYMode/Square/List/cg01/AddBtn");
            Assert.Equal("cg01", UserDataHelper.SelectModeByType("Convention").Rows[0]["mode_name"]);
            Assert.True(app.Shown("DIYMode/Square/List/cg02/AddBtn") && Player.Find("DIYMode/Square/List/cg01") == null);
            app.Click("DIYMode/Set/IsSelect");
            app.Click("DIYMode/Square/List/cg01/DeleteBtn");
            Assert.Contains("每个类型最少需要10个以上才可以删除", Answer(app));
            app.Click("DIYMode/ModeType/Combination");
            app.Click("DIYMode/CombinationMenu/zjbdx");
            app.Click("DIYMode/Set/All");
            Assert.True(app.Shown("DIYMode/Rectangle/List/zjbdx01/AddBtn") && !app.Shown("DIYMode/Square"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void AddWhileThumbnailsLoad()
    {
        using (var app = Open("111103"))
        {
            string zjbdx = GlobeClass.GetZjbdxImage_Path();
            File.Copy(zjbdx + "/zjbdx01.jpg", zjbdx + "/zjbdx02.jpg");
            // Each add falls on the first pattern while the second one's thumbnail still loads; then only that one is shown.
            Player.Click(Menu + "Xilie1/DIYMode");
            foreach (string list in new[] { "DIYMode/Square/List", "DIYMode/Rectangle/List" })
            {
                if (list.Contains("Rectangle"))
                {
                    app.Click("DIYMode/ModeType/Combination");
                    Player.Click("DIYMode/CombinationMenu/zjbdx");
                }
                Assert.True(Player.RunUntil(() => Active(list) == 1, 5));
                Player.Click(list + "/" + app.Find(list).transform.GetChild(0).name + "/AddBtn");
                app.Wait(1);
                Assert.Equal(1, Active(list));
            }
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void FeedbackNeedsATitle()
    {
        using (var app = Open())
        {
            app.Click(Menu + "Xilie1/UserManage");
            app.Wait(1);
            app.Click(Menu + "Xilie2/UserManage/List/FeedBack");
            app.Type("FeedBack/ContentInputField", "很好用");
            app.Click("FeedBack/Sumbit");
            Assert.Contains("请输入主题", Answer(app));
            Assert.Empty(Server(app, "feedback"));
            app.Type("FeedBack/TitleInputField", "建议");
            app.Click("FeedBack/Sumbit");
            Assert.Contains("信息提交成功", Answer(app));
            Assert.Equal("", app.Find("FeedBack/ContentInputField").GetComponent<InputField>().text);
            Assert.Equal("很好用", A(Server(app, "feedback").Single(), "content"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void NotificationSwitchIsKept()
    {
        using (var app = Open())
        {
            app.Click(Menu + "Xilie1/UserManage");
            app.Wait(1);
            app.Click(Menu + "Xilie2/UserManage/List/MessageSet");
            app.Click("MessageSet/Switch");
            Assert.Equal(1, PlayerPrefs.GetInt("Message"));
            app.Click(Menu + "Xilie2/UserManage/List/FeedBack");
            app.Click(Menu + "Xilie2/UserManage/List/MessageSet");
            var toggle = app.Find("MessageSet/Switch").GetComponent<Toggle>();
            Assert.True(toggle.isOn);
            app.Click("MessageSet/Switch");
            Assert.False(toggle.isOn);
            Assert.Equal(0, PlayerPrefs.GetInt("Message"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ClearCacheUpdateAndLogOut()
    {
        using (var app = Open())
        {
            File.WriteAllText(GlobeClass.GetApp_Temp() + "/101.jpg", "x");
            app.Click("ManageMenu/CleraCache");
            Assert.Contains("清理完毕", Answer(app));
            Assert.False(File.Exists(Path.Combine(app.Data, "Files/Temp/101.jpg")));
            app.Click("ManageMenu/UpdateVersion");
            Assert.Null(app.Box());
            string settings = Path.Combine(app.ServerDir, "settings.xml");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("version=\"3.0\"", "version=\"3.1\""));
            app.Click("ManageMenu/UpdateVersion");
            Assert.Contains("V3.1", Answer(app));
            Assert.Equal("http://app.tileapp.example/front/?a=update", Player.OpenedUrls.Last());
            Assert.True(Player.QuitRequested);
            Player.QuitRequested = false; // the app would end here; play on to the logout
            app.Click("ManageMenu/CloseApplication");
            Assert.Contains("您确定要退出该账号吗", Answer(app));
            Assert.True(app.Until(() => Application.loadedLevelName == "Login"));
            Assert.Empty(Player.Errors);
        }
    }
}

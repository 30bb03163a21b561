// Jobs of the scene catalogue, the main menu and the floating ball and the background checks, driven as Player
// drives the PeiZhuan scene after a login, against the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Awesomium.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PeiZhuanTests
{
    const string List = "PeiZhuan/ScenePanel/SList/";

    /// <summary>Logs demo in through the Login scene and waits for the first page of the catalogue (3 cells, 4 scenes).</summary>
    static AppHost LogIn()
    {
        var app = new AppHost();
        app.Type("Login/LoginWindows/UserNameInputField", "demo");
        app.Type("Login/LoginWindows/PassWordInputField", "123456");
        app.Click("Login/LoginWindows/Login");
        Assert.True(app.Until(() => app.Shown(List + "102")), "catalogue after login");
        return app;
    }

    /// <summary>The cells shown, in order, and the page label: "104,103,102 1/2".</summary>
    static string Cells(AppHost app)
    {
        var list = app.Find("PeiZhuan/ScenePanel/SList").transform;
        var names = new List<string>();
        for (int i = 0; i < list.childCount; i++) if (list.GetChild(i).gameObject.activeSelf) names.Add(list.GetChild(i).name);
        return string.Join(",", names) + " " + app.Text("PeiZhuan/ScenePanel/PageText");
    }

    static string ScenePath(AppHost app, string number) { return Path.Combine(app.Data, "Files/scene/" + number + ".unity3d"); }

    static string Version(string id) { return DataHelper.SelectSceneBySceneId(id).Rows[0]["scene_version"].ToString(); }

    static string ServerUses(AppHost app, string scene)
    {
        return XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements("sceneuse")
            .Where(e => (string)e.Attribute("scene") == scene).Select(e => (string)e.Attribute("n")).SingleOrDefault();
    }

    [Fact]
    public void BrowseWithFiltersSortViewAndPaging()
    {
        using (var app = LogIn())
        {
            Assert.Equal("104,103,102 1/2", Cells(app));
            Assert.Equal("编号：A1004", app.Text(List + "104/SceneNumber"));
            Assert.Equal("风格：现代", app.Text(List + "104/SceneText"));
            Assert.Equal("50m²", app.Text(List + "104/Area/Text"));
            Assert.Equal("8", app.Text(List + "103/ClickCount/Text"));
            Assert.True(app.Shown(List + "103/360Label") && !app.Shown(List + "104/360Label") && app.Shown(List + "104/DownLoad"));
            Assert.False(app.Shown("PeiZhuan/ScenePanel/ProBtn"));
            app.Click("PeiZhuan/ScenePanel/NextBtn");
            app.Wait(1);
            Assert.Equal("101 2/2", Cells(app));
            Assert.False(app.Shown("PeiZhuan/ScenePanel/NextBtn"));
            app.Click("PeiZhuan/ScenePanel/ProBtn");
            app.Wait(1);
            Assert.Equal("104,103,102 1/2", Cells(app));

            app.Click("PeiZhuan/Filters/FunctionList/11");
            Assert.Equal("104,101 1/1", Cells(app));
            app.Click("PeiZhuan/Change720");
            Assert.Equal("101 1/1", Cells(app));
            app.Click("PeiZhuan/Filters/FunctionList/all");
            app.Click("PeiZhuan/Sort/Area");
            Assert.Equal("101,103 1/1", Cells(app));
            Assert.False(app.Find("PeiZhuan/Sort/Area").GetComponent<Toggle>().interactable);
            app.Click("PeiZhuan/Filters/SpaceStyleList/22");
            Assert.Equal(" 1/0", Cells(app));
            app.Click("PeiZhuan/Filters/SpaceStyleList/all");
            app.Click("PeiZhuan/Change720");
            Assert.Equal("104,101,102 1/2", Cells(app));
            app.Click("PeiZhuan/LoadClass/DownLoad");
            Assert.Equal(" 1/0", Cells(app));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void SearchByNumberAndEmptySearch()
    {
        using (var app = LogIn())
        {
            app.Click("PeiZhuan/Filters/FunctionList/13");
            app.Type("PeiZhuan/SelectTextBox", "A100");
            Player.RunFrames(10);
            Assert.Equal("104,103,102 1/2", Cells(app));
            app.Type("PeiZhuan/SelectTextBox", "X9");
            Player.RunFrames(10);
            Assert.Equal(" 1/0", Cells(app));
            app.Type("PeiZhuan/SelectTextBox", "");
            Player.RunFrames(10);
            Assert.Equal("103 1/1", Cells(app));

            // a sort change clears the search, so the same number searches again
            app.Type("PeiZhuan/SelectTextBox", "A1001");
            Player.RunFrames(10);
            Assert.Equal("101 1/1", Cells(app));
            app.Click("PeiZhuan/Sort/Area");
            app.Type("PeiZhuan/SelectTextBox", "A1001");
            Player.RunFrames(10);
            Assert.Equal("101 1/1", Cells(app));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void DownloadWrapsTheBundleWithItsVersion()
    {
        using (var app = LogIn())
        {
            app.Click(List + "104/DownLoad");
            var file = PressData.ByteToStruct(File.ReadAllBytes(ScenePath(app, "A1004")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(TileServer.ContentDir, "bundles/A1004.unity3d")), file.AbByte);
            Assert.Equal(Version("104"), file.Version);
            Assert.True(app.Shown(List + "104/Delete") && !app.Shown(List + "104/DownLoad") && !app.Shown(List + "104/DownLoadPanel"));
            Assert.False(app.Shown("PeiZhuan/ScenePanel/BackCollider"));
            Assert.NotNull(UnityEngine.EventSystems.EventSystem.current);
            Assert.Null(ServerUses(app, "104"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void DeleteAsksFirstThenRemovesThePackage()
    {
        using (var app = LogIn())
        {
            app.Click(List + "104/DownLoad");
            app.Click(List + "103/DownLoad");
            app.Click(List + "104/Delete");
            Assert.Contains("您确定要删除该场景文件吗", app.Box());
            app.Click("MessageBoxCanvas/Canel");
            Assert.True(File.Exists(ScenePath(app, "A1004")));
            app.Click(List + "104/Delete");
            app.Click("MessageBoxCanvas/Ok");
            Assert.False(File.Exists(ScenePath(app, "A1004")));
            Assert.True(app.Shown(List + "104/DownLoad") && !app.Shown(List + "104/Delete"));

            app.Click("PeiZhuan/LoadClass/DownLoad");
            Assert.Equal("103 1/1", Cells(app));
            app.Click(List + "103/Delete");
            app.Click("MessageBoxCanvas/Ok");
            Assert.Equal(" 1/0", Cells(app));
            Assert.False(File.Exists(ScenePath(app, "A1003")));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void DeleteWhileThePageFillsListsTheRestOnce()
    {
        using (var app = LogIn())
        {
            foreach (var id in new[] { "104", "103", "102" }) app.Click(List + id + "/DownLoad");
            Assert.True(Player.Click("PeiZhuan/LoadClass/DownLoad"));
            Player.RunFrames(1);
            // the first cell is filled, the rest of the page is still to come
            Assert.True(Player.Click(List + "104/Delete"));
            app.Click("MessageBoxCanvas/Ok");
            Assert.Equal("103,102 1/1", Cells(app));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void OpenSceneCountsTheOpenAndLoadsItsBundle()
    {
        using (var app = LogIn())
        {
            // Not downloaded: download, then open.
            app.Click(List + "104");
            Assert.True(File.Exists(ScenePath(app, "A1004")));
            Assert.Equal("1", ServerUses(app, "104"));
            Assert.Equal("1", GlobeClass.SceneClicks["104"]);
            Assert.Equal("1", DataHelper.SelectSceneBySceneId("104").Rows[0]["scene_clicksum"].ToString());
            Assert.Equal("A1004", PSBLoadProduct.ParentName);
            Assert.NotNull(PeiZhuanController.SceneTemp);
            // The room scene is art, not written: the load finds no scene and the catalogue stays.
            Assert.Equal("PeiZhuan", Application.loadedLevelName);

            // Downloaded and current: opened from the file.
            PeiZhuanController.SceneTemp = null;
            app.Click(List + "104");
            Assert.Equal("加载场景...", app.Text("WaitingBoxCanvas/Message"));
            Assert.Equal("2", ServerUses(app, "104"));
            Assert.NotNull(PeiZhuanController.SceneTemp);

            // An older package asks before it is fetched again.
            File.WriteAllBytes(ScenePath(app, "A1004"), PressData.StructToByte(new MySceneFile(new byte[] { 1 }, "old")));
            app.Click(List + "104");
            Assert.Contains("该文件已经更新，是否需要更新？", app.Box());
            Assert.Equal("2", ServerUses(app, "104"));
            app.Click("MessageBoxCanvas/Ok");
            Assert.Equal(Version("104"), PressData.ByteToStruct(File.ReadAllBytes(ScenePath(app, "A1004"))).Version);
            Assert.Equal("3", ServerUses(app, "104"));
            Assert.Equal("3", GlobeClass.SceneClicks["104"]);
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void LargePreviewIsFetchedOnceAndShown()
    {
        using (var app = LogIn())
        {
            app.Click(List + "103/SceneImage");
            string cached = Path.Combine(app.Data, "Files/Temp/103.jpg");
            Assert.Equal(File.ReadAllBytes(Path.Combine(TileServer.ContentDir, "sceneimages/103.jpg")), File.ReadAllBytes(cached));
            Assert.Equal("编号：A1003", app.Text("ShowProductCanves/Title"));
            Assert.NotNull(app.Find("ShowProductCanves/Scroll/Image").GetComponent<Image>().sprite);
            app.Click("ShowProductCanves/Close");
            Assert.False(app.Shown("ShowProductCanves"));

            app.Click(List + "104/SceneImage");
            Assert.Contains("没有找到文件", app.Box());
            Assert.False(File.Exists(Path.Combine(app.Data, "Files/Temp/104.jpg")));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void HelpShowsThePeizhuanPage()
    {
        using (var app = LogIn())
        {
            app.Click("PeiZhuan/Help");
            app.Wait(1);
            Assert.Equal(Path.Combine(app.Data, "Files/help/PeizhuanHelp.html"), app.Find("WebView").GetComponent<WebUIComponent>().Source.LocalPath);
            app.Click("HelpCanvas/Window/Close");
            app.Wait(1);
            Assert.False(app.Shown("HelpCanvas") || app.Shown("WebView"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void MainMenuLoadsTheSceneNamedByTheButton()
    {
        using (var app = LogIn())
        {
            var ball = FloatingController.Init;
            var checks = ApplicationController.Init;
            app.Click("MainMenu/Product");
            Assert.True(app.Until(() => Application.loadedLevelName == "Product", 2));
            app.Click("MainMenu/PeiZhuan");
            Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan" && app.Shown(List + "102"), 2));
            Assert.True(FloatingController.Init == ball && ApplicationController.Init == checks && ball != null && checks != null);
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void FloatingBallOpensAndClosesTheBrandPage()
    {
        using (var app = LogIn())
        {
            Assert.NotNull(app.Find("FloatingBallCanvas/Ball").GetComponent<Image>().sprite);
            app.Wait(4);
            Assert.Equal(0.5f, app.Find("FloatingBallCanvas/Ball").GetComponent<CanvasGroup>().alpha, 2);
            app.Click("FloatingBallCanvas/Ball");
            app.Wait(1);
            Assert.True(app.Shown("FloatingBallCanvas/WebViewBackGroud"));
            var view = app.Find("WebView").GetComponent<WebUIComponent>();
            Assert.Equal(Path.Combine(app.Data, "Files/1/home2.html"), view.Source.LocalPath);
            Assert.True(view.CallJavascript("Unity", "LoadScene", "Close"));
            app.Wait(1);
            Assert.False(app.Shown("WebView"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void SceneUsePollWritesChangedCountsToTheCatalogue()
    {
        using (var app = LogIn())
        {
            // Another user opens scene 102 on the server.
            var form = new WWWForm();
            form.AddField("a", "openscenenum");
            form.AddField("username", "other");
            form.AddField("sceneid", "102");
            form.AddField("brandid", "1");
            Assert.Null(new WWW(LoginController.NetworkApi, form).error);
            GlobeClass.SceneClicks.Remove("104");   // a scene the table doesn't know yet, as one added on the server
            app.Wait(61);
            Assert.Equal("6", GlobeClass.SceneClicks["102"]);
            Assert.Equal("0", GlobeClass.SceneClicks["104"]);
            Assert.True(app.Until(() => DataHelper.SelectSceneBySceneId("102").Rows[0]["scene_clicksum"].ToString() == "6", 5));
            app.Click("PeiZhuan/Sort/Popularity");
            Assert.Equal("6", app.Text(List + "102/ClickCount/Text"));
            // The session is still valid: the catalogue stays.
            Assert.Equal("PeiZhuan", Application.loadedLevelName);
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ExpiredSessionGoesBackToLogin()
    {
        using (var app = LogIn())
        {
            UserDataHelper.ExpirationTime = DateTime.Now.AddSeconds(-1);
            app.Wait(59);
            Assert.Equal("PeiZhuan", Application.loadedLevelName);
            app.Wait(2);
            Assert.Equal("Login", Application.loadedLevelName);
            Assert.Null(Player.Find("ApplicationController"));
            Assert.Empty(Player.Errors);
        }
    }
}

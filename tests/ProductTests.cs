// Jobs of the product catalogue scene, reached as the player reaches it: log in, then the main menu's Product button.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProductTests
{
    const string Grid = "Product/ProductPanel/Grid/PList/";

    /// <summary>Logs demo in through the Login scene (which goes on to PeiZhuan), then opens the product scene from the main menu.</summary>
    static AppHost Open()
    {
        var app = new AppHost();
        app.Type("Login/LoginWindows/UserNameInputField", "demo");
        app.Type("Login/LoginWindows/PassWordInputField", "123456");
        app.Click("Login/LoginWindows/Login");
        Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan"));
        app.Click("MainMenu/Product");
        Assert.True(app.Until(() => Application.loadedLevelName == "Product"));
        app.Wait(0.5f);
        return app;
    }

    static int Favourites(AppHost app, string proid)
    {
        return XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements("favorite").Count(f => (string)f.Attribute("proid") == proid);
    }

    static string[] Cells(AppHost app)
    {
        var list = app.Find(Grid.TrimEnd('/')).transform;
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }

    [Fact]
    public void BrowsesSeriesAndSubSeriesWithPaging()
    {
        using (var app = Open())
        {
            Assert.Equal("大理石系列 ◀", app.Text("Product/XiLie1/Mask/XiLie1List/10/Text"));
            app.Click("Product/XiLie1/Mask/XiLie1List/10");
            Assert.Equal(new[] { "1001", "1002" }, Cells(app));
            Assert.Equal("编号：DL8001", app.Text(Grid + "1001/ProductName"));
            Assert.NotNull(app.Find(Grid + "1001/ProductImage").GetComponent<Image>().sprite);
            Assert.True(app.Shown(Grid + "1001/Collection"));

            app.Click("Product/XiLie1/Mask/XiLie1List/12");
            Assert.False(app.Shown("Product/XiLie1"));
            app.Click("Product/XiLie2/XiLie2List/121");
            Assert.Equal("1/2", app.Text("Product/ProductPanel/PageText"));
            Assert.Equal(5, Cells(app).Length);
            app.Click("Product/ProductPanel/NextBtn");
            app.Wait(1);
            Assert.Equal("2/2", app.Text("Product/ProductPanel/PageText"));
            Assert.Equal(new[] { "3006" }, Cells(app));

            app.Click("Product/XiLie2/XiLie2List/122");
            Assert.Contains("该系列暂无产品", app.Box());
            app.Click("MessageBoxCanvas/Ok");

            // back to the series and in again: the sub-series are listed once
            app.Click("Product/XiLie2/Xilie1Back");
            Assert.True(app.Shown("Product/XiLie1"));
            app.Click("Product/XiLie1/Mask/XiLie1List/12");
            Assert.Equal(2, app.Find("Product/XiLie2/XiLie2List").transform.childCount);
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void SearchesTitlesIgnoringCase()
    {
        using (var app = Open())
        {
            app.Type("Product/SelectText", "dl");
            app.Wait(0.5f);
            Assert.Equal(new[] { "1001", "1002" }, Cells(app));
            app.Type("Product/SelectText", "xyz");
            app.Wait(0.5f);
            Assert.Contains("没有搜索到符合条件的产品！", app.Box());
            Assert.Equal(new[] { "1001", "1002" }, Cells(app));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ShowsDetailsImagesAndQrCode()
    {
        using (var app = Open())
        {
            app.Click("Product/XiLie1/Mask/XiLie1List/10");
            app.Click(Grid + "1001");
            Assert.False(app.Shown("Product/ProductPanel"));
            Assert.Equal("DL8001", app.Text("Product/ProductContent/ProductText/ProducnName"));
            Assert.Equal("800*800", app.Text("Product/ProductContent/ProductText/ProductSize"));
            Assert.Equal("大理石系列 ", app.Text("Product/ProductContent/ProductText/XilieName"));
            Assert.Equal("效果图1", app.Text("Product/ProductContent/ButtonList/List/xiaoguo1/Label"));
            Assert.NotNull(app.Find("Product/ProductContent/Image").GetComponent<Image>().sprite);
            var qr = (Texture2D)app.Find("Product/ProductContent/QrCodeImage").GetComponent<RawImage>().texture;
            const string Url = "http://app.catalogue.example/front/?a=product&id=1001";
            Assert.Equal(Url, new BarcodeReader().Decode(qr.GetPixels(0, 0, 256, 256).Select(c => (Color32)c).ToArray(), 256, 256).Text);
            // upright: the code's top row is the texture's last, as Unity's rows start at the bottom
            var modules = new ZXing.BarcodeWriterGeneric { Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.QrCode.QrCodeEncodingOptions { CharacterSet = "UTF-8", Width = 256, Height = 256 } }.Encode(Url);
            Assert.True(Enumerable.Range(0, 256 * 256).All(i => modules[i % 256, i / 256] == (qr.GetPixel(i % 256, 255 - i / 256).r < 0.5f)));

            app.Click("Product/ProductContent/ButtonList/List/peijian1");
            Assert.Equal("DL8001-J", app.Text("Product/ProductContent/ProductText/ProducnName"));
            app.Click("Product/ProductContent/Image");
            Assert.Equal("产品编号：DL8001-J        产品尺寸：100*800", app.Text("ShowProductCanves/Title"));
            app.Click("ShowProductCanves/Close");

            app.Click("Product/ProductContent/Back");
            Assert.True(app.Shown("Product/ProductPanel"));
            Assert.False(app.Shown("Product/ProductContent"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void AddsAFavouriteOnce()
    {
        using (var app = Open())
        {
            app.Click("Product/XiLie1/Mask/XiLie1List/10");
            app.Click(Grid + "1001/Collection");
            Assert.Null(app.Box());
            Assert.Equal(1, Favourites(app, "1001"));
            app.Click(Grid + "1001/Collection");
            Assert.Contains("已经收藏过了", app.Box());
            app.Click("MessageBoxCanvas/Ok");

            // when the app's list doesn't hold it, the server refuses
            ProductConllection.ConllectionList.Clear();
            app.Click(Grid + "1001/Collection");
            Assert.Contains("已经收藏过了", app.Box());
            Assert.Equal(1, Favourites(app, "1001"));
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void ListsAndRemovesFavouritesOnlineOnly()
    {
        using (var app = Open())
        {
            app.Click("Product/XiLie1/Mask/XiLie1List/10");
            app.Click(Grid + "1001/Collection");
            app.Click(Grid + "1002/Collection");
            string id = (string)ProductConllection.ConllectionList["1001"];
            app.Click("Product/Conllection");
            string tile = "CollectionCanvas/Scroll/List/" + id + "*1001";
            Assert.Equal("DL8001", app.Text(tile + "/MainPanel/ProductName"));
            Assert.NotNull(app.Find(tile + "/Image").GetComponent<Image>().sprite);
            app.Click(tile);
            Assert.Equal("编号：DL8001", app.Text("ShowProductCanves/Title"));
            app.Click("ShowProductCanves/Close");

            app.Click(tile + "/MainPanel/Delete");
            app.Click("MessageBoxCanvas/Ok");
            Assert.Null(Player.Find(tile));
            Assert.Equal(0, Favourites(app, "1001"));
            Assert.Equal(1, Favourites(app, "1002"));
            Assert.False(ProductConllection.ConllectionList.ContainsKey("1001"));
            app.Click("CollectionCanvas/Close");

            // what an offline login leaves: no favourite buttons, and the favourites refused
            UserDataHelper.Loginway = "0";
            app.Click("Product/XiLie1/Mask/XiLie1List/11");
            Assert.False(app.Shown(Grid + "2001/Collection"));
            app.Click("Product/Conllection");
            Assert.Contains("当前是离线登录状态", app.Box());
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void OpensARoomSceneWithTheProduct()
    {
        using (var app = Open())
        {
            Player.BundleScenes["A1001"] = () => { };
            app.Click("Product/XiLie1/Mask/XiLie1List/10");
            app.Click(Grid + "1001");
            app.Click("Product/ProductContent/SceneBtn");
            Assert.False(app.Shown("Product/ProductContent"));
            Assert.Equal("1/1", app.Text("Product/ScenePanel/SceneList/PageText"));
            app.Click("Product/ScenePanel/Filters/FunctionList/12");
            Assert.True(app.Shown("Product/ScenePanel/SceneList/Grid/SList/102"));
            Assert.False(app.Shown("Product/ScenePanel/SceneList/Grid/SList/101"));
            app.Click("Product/ScenePanel/Filters/FunctionList/all");

            app.Click("Product/ScenePanel/SceneList/Grid/SList/101/SceneImage");
            Assert.Equal("编号：A1001", app.Text("ShowProductCanves/Title"));
            app.Click("ShowProductCanves/Close");

            app.Click("Product/ScenePanel/SceneList/Grid/SList/101");
            Assert.True(app.Until(() => Application.loadedLevelName == "A1001"));
            Assert.True(File.Exists(Path.Combine(app.Data, "Files/scene/A1001.unity3d")));
            Assert.Equal("1001", LoadProduct.ProductId);
            Assert.Equal("A1001", PSBLoadProduct.ParentName);
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void DeletingADownloadedSceneWhileThePageFillsListsTheRestOnce()
    {
        using (var app = Open())
        {
            const string Scenes = "Product/ScenePanel/SceneList/Grid/SList";
            app.Click("Product/XiLie1/Mask/XiLie1List/10");
            app.Click(Grid + "1001");
            app.Click("Product/ProductContent/SceneBtn");
            foreach (var id in new[] { "104", "103", "102" }) app.Click(Scenes + "/" + id + "/DownLoad");
            Assert.True(Player.Click("Product/ScenePanel/LoadClass/DownLoad"));
            Player.RunFrames(1);
            // the first slot is filled, the rest of the page is still to come
            Assert.True(Player.Click(Scenes + "/104/Delete"));
            app.Click("MessageBoxCanvas/Ok");
            var list = app.Find(Scenes).transform;
            var shown = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name);
            Assert.Equal(new[] { "103", "102" }, shown.ToArray());
            Assert.Empty(Player.Errors);
        }
    }

    [Fact]
    public void HelpShowsTheProductHelpPage()
    {
        using (var app = Open())
        {
            app.Click("Product/Help");
            app.Wait(1);
            var view = app.Find("WebView").GetComponent<Awesomium.Unity.WebUIComponent>();
            Assert.EndsWith("/Files/help/ProductHelp.html", view.Source.AbsolutePath);
            Assert.Empty(Player.Errors);
        }
    }
}

// Jobs of the design scene: a room stand-in opened as the app opens a downloaded room, and the design UI it brings.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DesignTests
{
    // Screen points of the room stand-in seen from its camera.
    static readonly Vector2 FloorPoint = new Vector2(512, 100), WallPoint = new Vector2(512, 500);

    /// <summary>
    /// Logs in as demo (the content sync brings brand 1's files, the pattern models' placeholder bundles among them),
    /// keeps the pattern models as the pattern library would, and opens room A1001 as SceneList does.
    /// </summary>
    static AppHost Open(string modes = "", bool panoramic = false, string permissions = null)
    {
        var app = new AppHost();
        if (permissions != null) TileServer.SetPermissions("demo", permissions);
        app.Type("Login/LoginWindows/UserNameInputField", "demo");
        app.Type("Login/LoginWindows/PassWordInputField", "123456");
        app.Click("Login/LoginWindows/Login");
        Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan"), "login");
        foreach (var mode in modes.Split(' ').Where(m => m != ""))
            UserDataHelper.InsertMode(mode.Split(':')[1], mode.Split(':')[0]);
        Player.BundleScenes["A1001"] = () => Room(panoramic);
        Player.BundleScenes["A1001B"] = () => Room(panoramic);
        PSBLoadProduct.ParentName = "A1001";
        Application.LoadLevel("A1001");
        app.Wait(1);
        return app;
    }

    /// <summary>
    /// The room's stand-in (art in its bundle): ModeStaticClass beside a camera, a wall and a floor on layer House and
    /// their grout strips on layer ZhuanFeng, each a box with a collider and a texture.
    /// </summary>
    static void Room(bool panoramic)
    {
        var room = new GameObject("Room");
        room.SetActive(false);
        var camera = Child(room, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 1.5f, -3);
        var mode = Child(room, "Mode").AddComponent<ModeStaticClass>();
        mode.IsPanoramic = panoramic;
        mode.IsPSB = true;
        Surface(room, "Wall", "wall", "House", new Vector3(0, 1.5f, 2), new Vector3(6, 3, 0.1f));
        Surface(room, "Floor", "floor", "House", new Vector3(0, -0.05f, 0), new Vector3(6, 0.1f, 6));
        mode.Wall_zf = new[] { Surface(room, "WallZF", "wall", "ZhuanFeng", new Vector3(0, 1.5f, 1.99f), new Vector3(6, 3, 0.1f)) };
        mode.Floor_zf = new[] { Surface(room, "FloorZF", "floor", "ZhuanFeng", new Vector3(0, -0.04f, 0), new Vector3(6, 0.1f, 6)) };
        room.SetActive(true);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Surface(GameObject room, string name, string tag, string layer, Vector3 position, Vector3 size)
    {
        var go = Child(room, name);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.position = position;
        go.transform.localScale = size;
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(4, 4) { name = "Default" };
        return go;
    }

    static string Image(AppHost app, string name, int w, int h)
    {
        string path = Path.Combine(app.Dir, name + ".png");
        File.WriteAllBytes(path, new Texture2D(w, h).EncodeToPNG());
        return path;
    }

    /// <summary>Presses the left mouse button at a screen point, holds it a frame there or moved to another, and
    /// releases it, as the player's mouse.</summary>
    static void DragTo(Vector2 from, Vector2 to)
    {
        Input.mousePosition = from;
        Input.mouseButtons[0] = Input.mouseButtonsDown[0] = true;
        Player.RunFrames(1);
        Input.mouseButtonsDown[0] = false;
        Input.mousePosition = to;
        Player.RunFrames(1);
        Input.mouseButtons[0] = false;
        Input.mouseButtonsUp[0] = true;
        Player.RunFrames(1);
        Input.mouseButtonsUp[0] = false;
        Player.RunFrames(5);
    }

    static void ClickAt(Vector2 point) { DragTo(point, point); }

    static Material Look(string path)
    {
        return Player.Find(path).GetComponent<MeshRenderer>().material;
    }

    /// <summary>Picks a product of the brand from the product bar: its series, then the product.</summary>
    static void Pick(AppHost app, string series, string cid)
    {
        app.Click("Canvas/WindowsUI/Products/Xilie/" + series);
        app.Click("Canvas/WindowsUI/Products/List/" + cid);
    }

    /// <summary>Paves the floor with product 1001 and saves the design as a plan; returns the plan's folder name.</summary>
    static string SavePlan(AppHost app)
    {
        Pick(app, "10", "1001");
        ClickAt(FloorPoint);
        app.Click("Canvas/WindowsUI/Save");
        return UserDataHelper.GetPlan().Rows[0]["plan_name"].ToString();
    }

    static void NoErrors()
    {
        Assert.True(Player.Errors.Count == 0, string.Join("\n", Player.Errors));
    }

    [Fact]
    public void ProductHandedOverIsSelectedInItsSeries()
    {
        LoadProduct.ProductId = "2001";   // as ProductSceneList hands it over before it opens the room
        using (var app = Open())
        {
            Assert.True(app.Find("Canvas/WindowsUI/Products/Xilie/11").GetComponent<Toggle>().isOn);
            Assert.True(app.Shown("Canvas/WindowsUI/Products/List/2002"));
            Assert.Equal("2001", TextureController.UserTexture.SelectTexture.name);
            Assert.Equal(new Vector2(200, 1000), new Vector2(TextureController.UserTexture.width, TextureController.UserTexture.height));
            Assert.Equal("", LoadProduct.ProductId);
            NoErrors();
        }
    }

    [Fact]
    public void PaveFloorThenUndoAndRedo()
    {
        using (var app = Open())
        {
            Pick(app, "10", "1001");
            Assert.Equal("1001", TextureController.UserTexture.SelectTexture.name);
            Assert.Contains("<productclick id=\"", File.ReadAllText(Path.Combine(app.ServerDir, "store.xml")));
            ClickAt(FloorPoint);
            var floor = Look("Room/Floor");
            Assert.Equal("常规铺贴@cg01@1001", floor.mainTexture.name);
            Assert.Equal(new Vector2(1.25f, 1.25f), floor.mainTextureScale);   // 1000 mm floor over 800 mm tiles
            Assert.Equal(new Vector2(1.25f, 1.25f), Look("Room/FloorZF").mainTextureScale);
            Assert.True(UIController.UIObject.ChexiaoBtn.interactable);
            Assert.False(app.Find("Canvas/WindowsUI/VR").GetComponent<Toggle>().interactable);   // VR only in panoramic rooms

            app.Click("Canvas/WindowsUI/Chexiao");
            Assert.Equal("Default", Look("Room/Floor").mainTexture.name);
            app.Click("Canvas/WindowsUI/Huanyuan");
            Assert.Equal("常规铺贴@cg01@1001", Look("Room/Floor").mainTexture.name);
            NoErrors();
        }
    }

    [Fact]
    public void DragMovesOnlyThePatternOfTheSurfaceDragged()
    {
        using (var app = Open())
        {
            app.Click("Canvas/WindowsUI/Move");
            DragTo(FloorPoint, new Vector2(562, 120));
            Assert.NotEqual(Vector2.zero, Look("Room/Floor").mainTextureOffset);
            ClickAt(WallPoint);   // pressed without moving: the wall's pattern stays where it is
            Assert.Equal(Vector2.zero, Look("Room/Wall").mainTextureOffset);
            NoErrors();
        }
    }

    [Fact]
    public void RoomCameraLookingUpKeepsItsPitchWhenTurned()
    {
        using (var app = Open())
        {
            var eye = new GameObject("Eye");   // a room's look-around camera, pitched 10 degrees up
            eye.AddComponent<Camera>();
            eye.transform.rotation = Quaternion.Euler(-10, 0, 0);
            eye.AddComponent<CameraRotation>();
            Input.mouseButtons[0] = true;   // held without moving
            Player.RunFrames(30);
            Input.mouseButtons[0] = false;
            Assert.Equal(350, eye.transform.eulerAngles.x, 1);
            NoErrors();
        }
    }

    [Fact]
    public void ConventionalPatternFromTheLibraryPavesTheWall()
    {
        using (var app = Open("Convention:cg01 Convention:cg02"))
        {
            Assert.Equal("cg02", Player.Find("Canvas/WindowsUI/ConventionList").transform.GetChild(1).name);
            Pick(app, "10", "1002");
            app.Click("Canvas/WindowsUI/ConventionList/cg02");
            ClickAt(WallPoint);
            var wall = Look("Room/Wall");
            Assert.Equal("常规铺贴@cg02@1002", wall.mainTexture.name);
            Assert.Equal(new Vector2(1000f / (600 * 2), 1000f / 600), wall.mainTextureScale);   // cg02 lays two tiles across
            Assert.Equal("1002", ConventionController.UserConvention.CvMode.GetComponent<ConventionMode>().Zhuan.GetComponent<MeshRenderer>().materials[0].mainTexture.name);
            NoErrors();
        }
    }

    [Fact]
    public void IrregularPatternTakesTheProductOnItsChosenPiece()
    {
        using (var app = Open("Irregular:bgz01"))
        {
            app.Click("Canvas/WindowsUI/Irregular");
            app.Click("Canvas/WindowsUI/IrregularWindows/ModeList/bgz01");
            app.Click("Canvas/WindowsUI/IrregularWindows/ButtonList/1");
            Pick(app, "10", "1001");
            Assert.Equal("1001", Player.Find("Canvas/WindowsUI/IrregularWindows/ButtonList/1/ProductImage").GetComponent<RawImage>().texture.name);
            app.Click("Canvas/WindowsUI/IrregularWindows/OK");
            IrregularController.UserIrregular.SizeScale.value = 0.5f;   // the player drags the size slider
            Assert.Equal("50%", app.Text("Canvas/WindowsUI/IrregularWindows/Size/SizeText"));
            ClickAt(WallPoint);
            var wall = Look("Room/Wall");
            Assert.Equal("不规则铺贴@bgz01@1001", wall.mainTexture.name);
            Assert.Equal(new Vector2(5, 1000f / 150), wall.mainTextureScale);   // the pattern's 400 x 300 mm at half size
            Assert.False(Player.Find("Room/WallZF").GetComponent<MeshRenderer>().enabled);   // no grout over an irregular pattern
            NoErrors();
        }
    }

    [Fact]
    public void PatternWhoseFirstMaterialIsGroutTakesTheProductOnItsFirstPiece()
    {
        using (var app = Open("Irregular:bgz01"))
        {
            // The brand's model with its grout colour as material 0 and one tile after it.
            File.WriteAllText(GlobeClass.GetAssetBunlde_Path() + "/bgz01",
                "<GameObject name='bgz01'><IrregularMode width='400' height='300' /><GameObject name='Zhuan'>" +
                "<MeshRenderer materials='Unlit/Color;Unlit/Texture:Resources/Textures/Irregular.png' /></GameObject></GameObject>");
            app.Click("Canvas/WindowsUI/Irregular");
            app.Click("Canvas/WindowsUI/IrregularWindows/ModeList/bgz01");
            Assert.True(app.Find("Canvas/WindowsUI/IrregularWindows/ButtonList/1").GetComponent<Toggle>().isOn);
            Pick(app, "10", "1001");
            Assert.Equal("1001", Player.Find("Canvas/WindowsUI/IrregularWindows/ButtonList/1/ProductImage").GetComponent<RawImage>().texture.name);
            Assert.Equal("1001", IrregularController.UserIrregular.UIMode.transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[1].mainTexture.name);
            NoErrors();
        }
    }

    [Fact]
    public void CombinationIsSavedAsUserProductUntilTwentyAreKept()
    {
        using (var app = Open("Combination-huapian:hp01"))
        {
            app.Click("Canvas/WindowsUI/Combination");
            app.Click("Canvas/WindowsUI/CombinationWindows/HuapianList/hp01");
            Pick(app, "10", "1001");
            app.Click("Canvas/WindowsUI/CombinationWindows/Save");
            string folder = GlobeClass.GetZDYHP_Path();
            Assert.True(File.Exists(folder + "/hp01@1001.jpg"));
            Assert.False(app.Shown("Canvas/WindowsUI/CombinationWindows"));
            Assert.Equal("组合铺贴@hp01@1001", TextureController.UserTexture.SelectTexture.name);
            Assert.Equal(new Vector2(800, 800), new Vector2(TextureController.UserTexture.width, TextureController.UserTexture.height));
            app.Click("Canvas/WindowsUI/Products/Xilie/ZDYHP");
            Assert.True(app.Shown("Canvas/WindowsUI/Products/List/hp01@1001.jpg"));

            for (int n = 1; n < 20; n++) File.WriteAllBytes(folder + "/hp" + n + ".jpg", new byte[1]);
            app.Click("Canvas/WindowsUI/Combination");
            app.Click("Canvas/WindowsUI/CombinationWindows/Save");
            Assert.Contains("您只能保存20张组合图片", app.Box());
            NoErrors();
        }
    }

    [Fact]
    public void InlayIsDesignedThenPlacedOnTheFloor()
    {
        using (var app = Open("Pinhua:ph03"))
        {
            app.Click("Canvas/WindowsUI/Pinhua");
            app.Click("Canvas/WindowsUI/PinhuaWindows/ModeList/ph03");
            Assert.Equal("1000", app.Find("Canvas/WindowsUI/PinhuaWindows/MonomerPanel/Diameter").GetComponent<InputField>().text);
            Pick(app, "10", "1001");
            app.Type("Canvas/WindowsUI/PinhuaWindows/MonomerPanel/Diameter", "800");
            app.Click("Canvas/WindowsUI/PinhuaWindows/Save");
            ClickAt(FloorPoint);
            var inlay = PinhuaController.UserController.PinhuaMode;
            Assert.Equal("ph03", inlay.name);
            Assert.Equal(0.8f, inlay.GetComponent<PinhuaMonomer>().Diameter);
            Assert.Equal("1001", inlay.GetComponent<MeshRenderer>().materials[0].mainTexture.name);
            Assert.Equal(0.5f, inlay.transform.position.z, 1);   // where the click met the floor
            Assert.Equal("Default", Look("Room/Floor").mainTexture.name);   // the click placed the inlay and paved nothing
            NoErrors();
        }
    }

    [Fact]
    public void DoubleBorderInlayRetilesItsMiddleStripsWhenResized()
    {
        using (var app = Open("Pinhua:ph02"))
        {
            app.Click("Canvas/WindowsUI/Pinhua");
            app.Click("Canvas/WindowsUI/PinhuaWindows/ModeList/ph02");
            app.Click("Canvas/WindowsUI/PinhuaWindows/Save");
            ClickAt(FloorPoint);
            var inlay = PinhuaController.UserController.PinhuaMode;
            Assert.Equal("ph02", inlay.name);
            // 4 m by 4 m: the 0.8 m end pieces stay and each middle strip spans 2.4 m, three 0.8 m repeats.
            app.Type("Canvas/WindowsUI/PinhuaWindows/DefaultPanel/Width", "4000");
            app.Type("Canvas/WindowsUI/PinhuaWindows/DefaultPanel/Height", "4000");
            app.Click("Canvas/WindowsUI/PinhuaWindows/Save");
            app.Wait(0.1f);
            Assert.Equal(2.4f, inlay.transform.Find("centenupcenten").localScale.x, 3);
            Assert.Equal(3, inlay.transform.Find("centenupcenten").GetComponent<MeshRenderer>().material.mainTextureScale.x, 3);
            Assert.Equal(3, inlay.transform.Find("centenbottomcenten").GetComponent<MeshRenderer>().material.mainTextureScale.x, 3);
            Assert.Equal(3, inlay.transform.Find("centenleftcenten").GetComponent<MeshRenderer>().material.mainTextureScale.x, 3);
            Assert.Equal(3, inlay.transform.Find("centenrightcenten").GetComponent<MeshRenderer>().material.mainTextureScale.x, 3);
            NoErrors();
        }
    }

    [Fact]
    public void SingleTileIsPlacedSetMovedAndTurned()
    {
        using (var app = Open())
        {
            Pick(app, "10", "1001");
            app.Click("Canvas/WindowsUI/Modes/Creat");
            ClickAt(FloorPoint);
            var tile = app.Find("Room/Product0");
            Assert.Equal("1001", tile.transform.Find("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.name);
            ClickAt(FloorPoint);   // within 0.18 s of the last release: a double click opens the tile's settings
            Assert.True(app.Shown("Canvas/WindowsUI/SetCreatWindows"));
            app.Find("Canvas/WindowsUI/SetCreatWindows/ZhuanFeng").GetComponent<Toggle>().isOn = false;
            Assert.False(tile.transform.Find("ZhuanFeng").gameObject.activeSelf);

            var there = new Vector2(600, 150);
            app.Click("Canvas/WindowsUI/Move");
            DragTo(FloorPoint, there);
            Assert.Equal(new Vector3(0.56f, 0, 1.27f).ToString(), tile.transform.position.ToString());
            app.Find("Canvas/WindowsUI/Move").GetComponent<Toggle>().isOn = false;
            app.Click("Canvas/WindowsUI/Rotate");
            ClickAt(there);
            Assert.Equal(45, tile.transform.eulerAngles.y, 3);
            Assert.Null(Player.Find("Room/Product1"));
            NoErrors();
        }
    }

    [Fact]
    public void ProductIsScaledTurnedAndCroppedIntoATile()
    {
        using (var app = Open())
        {
            Pick(app, "10", "1001");
            app.Click("Canvas/WindowsUI/Cut");
            var cut = CutController.UserCut;
            Assert.Equal("16", cut.Width.text);
            app.Click("Canvas/WindowsUI/CutWindows/Enlarge");
            Assert.Equal("32x32(2)", app.Text("Canvas/WindowsUI/CutWindows/Size"));
            var before = cut.Tex;
            app.Click("Canvas/WindowsUI/CutWindows/RightRotation");
            Assert.NotSame(before, cut.Tex);
            Assert.Equal(before.GetPixel(31 - 5, 2), cut.Tex.GetPixel(2, 5));   // turned a quarter clockwise
            app.Type("Canvas/WindowsUI/CutWindows/Width", "99");
            Assert.Equal("32", cut.Width.text);   // no wider than the picture
            Assert.False(cut.WidthAdd.interactable);
            app.Type("Canvas/WindowsUI/CutWindows/Width", "20");
            app.Type("Canvas/WindowsUI/CutWindows/Height", "8");
            Assert.Equal(new Vector2(187.5f, 75), cut.Area.sizeDelta);
            app.Click("Canvas/WindowsUI/CutWindows/OK");
            Assert.Equal(20, TextureController.UserTexture.SelectTexture.width);
            Assert.Equal(8, TextureController.UserTexture.height);
            NoErrors();
        }
    }

    [Fact]
    public void PhotoIsCroppedAndUploadedAsUserProduct()
    {
        using (var app = Open())
        {
            app.Click("Canvas/WindowsUI/Photo");
            Assert.Contains("没有该功能权限", app.Box());   // demo has no paid permissions
            app.Click("MessageBoxCanvas/Ok");
            Assert.Contains(GlobeClass.UpdateUrl, Player.OpenedUrls);
        }
        using (var app = Open(permissions: "010003"))   // the upload permission
        {
            WindowsApi.NextFile = Image(app, "photo", 40, 20);
            app.Click("Canvas/WindowsUI/Photo");
            app.Click("Canvas/WindowsUI/CutWindows/OK");
            Assert.Contains("是否需要上传到‘自定义产品’栏目中？", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            string cid = TextureController.UserTexture.SelectTexture.name;
            var row = XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Elements("product").Single();
            Assert.Equal("u" + (string)row.Attribute("id"), cid);
            Assert.Equal("40X20mm", (string)row.Attribute("size"));
            string folder = GlobeClass.GetUserProduct_Path();
            Assert.True(File.Exists(folder + "/" + row.Attribute("id").Value + ".jpg"));
            Assert.Equal(cid, (string)XDocument.Load(folder + "/products_content.xml").Root.Element("xml").Attribute("cid"));
            app.Click("Canvas/WindowsUI/Products/Xilie/" + GlobeClass.UserProductPid);
            Assert.True(app.Shown("Canvas/WindowsUI/Products/List/" + cid));
            NoErrors();
        }
    }

    [Fact]
    public void CameraPhotoIsCroppedAndOfferedForUpload()
    {
        using (var app = Open())
        {
            app.Click("Canvas/WindowsUI/Camera");
            Assert.Contains("没有该功能权限", app.Box());
        }
        using (var app = Open(permissions: "010003"))
        {
            Player.WebCamImage = Image(app, "camera", 40, 20);
            app.Click("Canvas/WindowsUI/Camera");
            Assert.True(app.Until(() => app.Shown("Canvas/WindowsUI/CutWindows"), 5));
            Assert.Equal("40", CutController.UserCut.Width.text);
            Assert.Equal("20", CutController.UserCut.Height.text);
            app.Click("Canvas/WindowsUI/CutWindows/OK");
            Assert.Contains("是否需要上传到‘自定义产品’栏目中？", app.Box());
            app.Click("MessageBoxCanvas/Canel");   // kept as the tile, not uploaded
            Assert.Equal(40, TextureController.UserTexture.SelectTexture.width);
            NoErrors();
        }
    }

    [Fact]
    public void GroutPatternAndColourReachEveryStrip()
    {
        using (var app = Open())
        {
            app.Click("Canvas/WindowsUI/Cut");
            app.Click("Canvas/WindowsUI/CutWindows/ZhuanFeng/List/3");
            app.Click("Canvas/WindowsUI/CutWindows/ZhuanFengColor/List/2");
            var cut = CutController.UserCut;
            Assert.Equal(3, cut.ZhuanfengIndex);
            Assert.Same(cut.ZhuanfengList[3], Look("Room/FloorZF").mainTexture);
            Assert.Same(cut.ZhuanfengList[3], PinhuaController.UserController.Zhuanfeng);
            Assert.Equal(Color.black, Look("Room/WallZF").color);
            Assert.Equal(Color.black, IrregularController.UserIrregular.ZhuanFengColor);
            Assert.Equal(Color.black, ConventionController.UserConvention.CvMode.GetComponent<ConventionMode>().Zhuan.GetComponent<MeshRenderer>().materials[1].color);
            NoErrors();
        }
    }

    [Fact]
    public void PlanIsSavedOnlyWithAProduct()
    {
        using (var app = Open())
        {
            app.Click("Canvas/WindowsUI/Save");
            Assert.Contains("必须使用一种产品才可以保存方案", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            string name = SavePlan(app);
            Assert.StartsWith("A1001", name);
            Assert.Equal("A1001", UserDataHelper.GetPlan().Rows[0]["scene_number"]);
            string folder = GlobeClass.GetUserPlan_Path() + "/" + name;
            Assert.True(File.Exists(folder + "/SceneImage.jpg") && File.Exists(folder + "/Floor.jpg"));
            var floor = XDocument.Load(folder + "/plan.xml").Root.Elements("xml").Single(x => (string)x.Attribute("modename") == "Floor");
            Assert.Equal("常规铺贴@cg01@1001", (string)floor.Attribute("productname"));
            Assert.Equal("cg01", (string)XDocument.Load(folder + "/paving.xml").Root.Element("xml").Attribute("pavingnum"));
            // The request form follows with the products used.
            Assert.False(app.Shown("Canvas/WindowsUI"));
            Assert.Equal("场景编号：A1001", app.Text("Canvas/DemandWindows/SceneNumber"));
            Assert.Equal("风格：现代", app.Text("Canvas/DemandWindows/SceneStyle"));
            Assert.Equal("产品编号：DL8001", app.Text("Canvas/PlanWindows/List/1001/ProductNumber"));
            NoErrors();
        }
    }

    [Fact]
    public void SavedPlanIsRestoredIntoItsRoom()
    {
        using (var app = Open("Pinhua:ph03"))
        {
            app.Click("Canvas/WindowsUI/Cut");
            app.Click("Canvas/WindowsUI/CutWindows/ZhuanFeng/List/2");
            app.Click("Canvas/WindowsUI/Pinhua");
            app.Click("Canvas/WindowsUI/PinhuaWindows/ModeList/ph03");
            Pick(app, "10", "1002");
            app.Click("Canvas/WindowsUI/PinhuaWindows/Save");
            ClickAt(new Vector2(600, 150));   // a floor inlay beside the point that SavePlan paves
            string name = SavePlan(app);
            // As the plan list opens a plan: the request, then the room.
            PlanController.IsLoadPlan = true;
            PlanController.LoadPlanName = name;
            Application.LoadLevel("A1001");
            app.Wait(1);
            Assert.Equal("常规铺贴@cg01@1001", Look("Room/Floor").mainTexture.name);
            Assert.Equal(new Vector2(1.25f, 1.25f), Look("Room/Floor").mainTextureScale);
            Assert.Equal(2, CutController.UserCut.ZhuanfengIndex);
            Assert.Equal("1002", Look("ph03").mainTexture.name);   // the inlay is back on the floor
            Assert.False(app.Shown("WaitingBoxCanvas"));
            PlanController.UserPlan.RestorePlan(name);   // restored again over the inlay now in the room
            app.Wait(1);
            Assert.True(PinhuaController.UserController.PinhuaMode != null, "the restored inlay is the one kept");

            string folder = GlobeClass.GetUserPlan_Path() + "/" + name;
            File.WriteAllText(folder + "/plan.xml", File.ReadAllText(folder + "/plan.xml").Replace("'3.0'", "'2.0'"));
            PlanController.IsLoadPlan = true;
            PlanController.LoadPlanName = name;
            Application.LoadLevel("A1001");
            app.Wait(1);
            Assert.Contains("由于系统功能更新，您当前的方案已经不可用！", app.Box());
            Assert.Equal("Default", Look("Room/Floor").mainTexture.name);
            app.Click("MessageBoxCanvas/Ok");

            File.Delete(folder + "/plan.xml");
            PlanController.IsLoadPlan = true;
            PlanController.LoadPlanName = name;
            Application.LoadLevel("A1001");
            app.Wait(1);
            Assert.NotNull(app.Box());
            Assert.False(app.Shown("WaitingBoxCanvas"));
            NoErrors();
        }
    }

    [Fact]
    public void PlanSavedWithCommaDecimalsIsRestoredTheSame()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");   // a device with comma decimals
        try
        {
            using (var app = Open("Pinhua:ph03"))
            {
                app.Click("Canvas/WindowsUI/Pinhua");
                app.Click("Canvas/WindowsUI/PinhuaWindows/ModeList/ph03");
                Pick(app, "10", "1002");
                app.Type("Canvas/WindowsUI/PinhuaWindows/MonomerPanel/Diameter", "850");
                app.Click("Canvas/WindowsUI/PinhuaWindows/Save");
                ClickAt(new Vector2(600, 150));
                app.Click("Canvas/WindowsUI/Modes/Creat");
                ClickAt(new Vector2(400, 150));   // and a single tile
                app.Click("Canvas/WindowsUI/Modes/Creat");
                Vector3 inlay = PinhuaController.UserController.PinhuaMode.transform.position, tile = app.Find("Room/Product0").transform.position;
                string name = SavePlan(app);
                PlanController.IsLoadPlan = true;
                PlanController.LoadPlanName = name;
                Application.LoadLevel("A1001");
                app.Wait(1);
                Assert.Equal(new Vector2(1.25f, 1.25f), Look("Room/Floor").mainTextureScale);
                Assert.Equal(0.85f, PinhuaController.UserController.PinhuaMode.GetComponent<PinhuaMonomer>().Diameter, 3);
                Assert.Equal(inlay.ToString("0.000"), PinhuaController.UserController.PinhuaMode.transform.position.ToString("0.000"));
                Assert.Equal(tile.ToString("0.000"), app.Find("Room/Product0").transform.position.ToString("0.000"));
                NoErrors();
            }
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ServiceRequestIsSubmittedForTheSavedPlan()
    {
        using (var app = Open())
        {
            string name = SavePlan(app), folder = GlobeClass.GetUserPlan_Path() + "/" + name, image = folder + "/SceneImage.jpg";
            string room = Path.Combine(app.Dir, "room.jpg");
            File.WriteAllBytes(room, new byte[1]);   // an older picture that the user chooses to replace
            WindowsApi.NextFile = room;
            app.Click("Canvas/DemandWindows/SaveToPicture");
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(room));
            Assert.Contains("保存成功", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            app.Click("Canvas/DemandWindows/PutInThePosition/TypeList/DesignDemand");
            Assert.False(app.Shown("Canvas/DemandWindows/PutInThePosition/ProductDemand"));
            app.Type("Canvas/DemandWindows/PutInThePosition/DesignDemand/SizeAndTotal/SizeInputField", "30");
            app.Click("Canvas/DemandWindows/Sumbit");
            Assert.Contains("提交成功", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            Assert.True(app.Shown("Canvas/WindowsUI"));
            Assert.False(app.Shown("Canvas/DemandWindows"));
            var plan = XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Element("plan");
            Assert.Equal("设计需求", (string)plan.Attribute("location"));
            Assert.Equal("我需要此类空间的设计风格\n房间尺寸：30㎡", (string)plan.Attribute("content"));
            Assert.Equal("1001$常规铺贴$cg01", (string)plan.Attribute("detail"));
            Assert.Equal("A1001", (string)plan.Attribute("caseid"));
            Assert.Equal("现代", (string)plan.Attribute("style"));

            File.Delete(folder + "/paving.xml");   // a design folder without its material list
            DemandController.UserDemand.SetDemand(name, "A1001", folder);
            app.Wait(1);
            Assert.NotNull(app.Box());
            Assert.False(app.Shown("WaitingBoxCanvas"));
            NoErrors();
        }
    }

    [Fact]
    public void VrViewerIsAddedInvitedAndSentTheDesign()
    {
        using (var app = Open(panoramic: true))
        {
            app.Click("Canvas/WindowsUI/VR");
            string panel = "Canvas/WindowsUI/VRWindows/VRPanel/";
            app.Type(panel + "AddUser/NameInputField", "张三");
            app.Type(panel + "AddUser/PhonenumberInputField", "13900000000");
            app.Click(panel + "AddUser/Add");
            string id = (string)XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Element("vruser").Attribute("id");
            string row = panel + "UserList/List/" + id + "/";
            Assert.Equal("姓名：张三", app.Text(row + "NameText"));
            Assert.Equal("离线", app.Text(row + "StateText"));
            Assert.Equal("", app.Find(panel + "AddUser/NameInputField").GetComponent<InputField>().text);
            TileServer.SetVrOnline(id, "1");
            app.Wait(31);   // the online states are asked for every 30 s
            Assert.Equal("在线", app.Text(row + "StateText"));

            app.Click(row + "Select");
            app.Click(panel + "Resend");
            Assert.Contains("邀请码发送成功", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            app.Click(panel + "Upload");
            Assert.Contains("提交成功！", app.Box());
            var plan = XDocument.Load(Path.Combine(app.ServerDir, "store.xml")).Root.Element("vrplan");
            Assert.Equal("A1001", (string)plan.Attribute("scenename"));
            Assert.Contains("paving.xml", (string)plan.Attribute("files"));
            NoErrors();
        }
    }

    [Fact]
    public void HotSpotShowsTheProductPageOfTheRoom()
    {
        using (var app = Open())
        {
            ModeStaticClass.ModeClass.FocusBtnClick(new GameObject("1001").AddComponent<Button>());   // the room's hot spot of product 1001
            app.Wait(2);
            var view = app.Find("WebView").GetComponent<Awesomium.Unity.WebUIComponent>();
            Assert.Equal("http://app.tile-planner.example/jiajushop.php?scene_id=A1001&product_id=1001", view.Source.ToString());
            Assert.False(app.Shown("Canvas/FocusWindows/Focus/ErrorText"));
            NoErrors();
        }
    }

    [Fact]
    public void ScannedProductCodeBecomesThePavingTexture()
    {
        using (var app = Open())
        {
            System.Action<string> show = link =>   // the camera sees a QR code of the link
            {
                var code = new Texture2D(200, 200);
                code.SetPixels32(new global::BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200 } }
                    .Write(link));
                Player.WebCamImage = Path.Combine(app.Dir, "qr.png");
                File.WriteAllBytes(Player.WebCamImage, code.EncodeToPNG());
            };
            show("http://app.lanredex.com/front/?a=product&id=2001");
            app.Click("Canvas/WindowsUI/QR");
            Assert.True(app.Until(() => app.Box() != null, 10));
            Assert.Contains("产品加载完毕，您可以直接点击铺贴位置进行铺贴！", app.Box());
            Assert.False(app.Shown("Canvas/WindowsUI/QRWindows"));
            Assert.Equal(16, TextureController.UserTexture.width);   // the local picture of product 2001
            ClickAt(FloorPoint);
            Assert.Equal(new Vector2(62.5f, 62.5f), Look("Room/Floor").mainTextureScale);   // 1000 mm over the picture's 16 px

            Player.WebCamImage = Image(app, "blank", 40, 40);   // no code in sight: the scan goes on
            app.Click("Canvas/WindowsUI/QR");
            var scan = ScanQRcode.UserQR;
            Assert.True(app.Until(() => scan.ScanQRState, 5));
            Application.LoadLevel("A1001");   // the room is left while it scans
            app.Wait(1);
            Assert.False(scan.ScanQRState);

            // A link naming the brand before the id, of a catalogue product whose cid has capitals (the seed's are
            // digits), scanned with the server down: the id is read whole with its case and the local picture is used.
            string catalogue = GlobeClass.GetXml_Path() + "/products_content.xml";
            File.WriteAllText(catalogue, File.ReadAllText(catalogue).Replace("cid=\"2002\"", "cid=\"MW2002\""));
            GlobeClass.ProductNodes = null;   // read again, as after a login
            TileServer.Stop();
            show("http://app.lanredex.com/front/?a=product&brandid=1&id=MW2002");
            app.Click("Canvas/WindowsUI/QR");
            Assert.True(app.Until(() => app.Box() != null, 10));
            Assert.Contains("产品加载完毕", app.Box());
            NoErrors();
        }
    }

    [Fact]
    public void RelatedProductSceneIsDownloadedAndOpened()
    {
        using (var app = Open())
        {
            Assert.False(app.Find("Canvas/WindowsUI/PSB/List/1").GetComponent<Toggle>().interactable);   // the room shown
            Assert.Equal("A1001 木纹", app.Text("Canvas/WindowsUI/PSB/List/2/MainPanel/ProductName"));
            Assert.True(app.Shown("Canvas/WindowsUI/PSB/List/2/ProductImage"));
            app.Click("Canvas/WindowsUI/PSB/List/2");
            app.Wait(1);
            Assert.Equal("A1001B", Application.loadedLevelName);
            Assert.Equal("1", PressData.ByteToStruct(File.ReadAllBytes(GlobeClass.GetScene_Path() + "/A1001B.unity3d")).Version);
            Assert.False(app.Find("Canvas/WindowsUI/PSB/List/2").GetComponent<Toggle>().interactable);

            TileServer.Stop();   // room A1001's variant can't be downloaded: the room shown can be picked again
            app.Click("Canvas/WindowsUI/PSB/List/1");
            app.Wait(1);
            Assert.Contains("文件下载失败", app.Box());
            Assert.True(app.Find("Canvas/WindowsUI/PSB/List/2").GetComponent<Toggle>().interactable);
            NoErrors();
        }
    }
}

// Jobs of the design scene (J26-J41): a room stand-in opened as the app opens a downloaded room, and the design UI it brings.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DesignTests
{
    // Screen points of the room stand-in seen from its camera.
    static readonly Vector2 FloorPoint = new Vector2(512, 100), WallPoint = new Vector2(512, 500);

    /// <summary>
    /// Logs in as demo (the content sync brings brand 1's files), keeps the pattern models as the pattern library
    /// (J52) would, puts their placeholder bundles where the download would, and opens room A1001 as SceneList does.
    /// </summary>
    static AppHost Open(string modes = "", bool panoramic = false)
    {
        var app = new AppHost();
        app.Type("Login/LoginWindows/UserNameInputField", "demo");
        app.Type("Login/LoginWindows/PassWordInputField", "123456");
        app.Click("Login/LoginWindows/Login");
        Assert.True(app.Until(() => Application.loadedLevelName == "PeiZhuan"), "login");
        foreach (var mode in modes.Split(' ').Where(m => m != ""))
            UserDataHelper.InsertMode(mode.Split(':')[1], mode.Split(':')[0]);
        Bundles(app);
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

    /// <summary>Placeholder pattern bundles, each a view of the model with only what the code looks up.</summary>
    static void Bundles(AppHost app)
    {
        string t = Image(app, "Default", 16, 16), i = Image(app, "Irregular", 16, 16);
        Bundle("cg01", "<GameObject name='cg01'><ConventionMode Zhuan='Zhuan' WidthScale='1' HeightScale='1' /><GameObject name='Zhuan'><MeshRenderer materials='Unlit/Texture:" + t + ";Unlit/Color' /></GameObject></GameObject>");
        Bundle("cg02", "<GameObject name='cg02'><ConventionMode Zhuan='Zhuan' WidthScale='2' HeightScale='1' /><GameObject name='Zhuan'><MeshRenderer materials='Unlit/Texture:" + t + ";Unlit/Color' /></GameObject></GameObject>");
        Bundle("bgz01", "<GameObject name='bgz01'><IrregularMode width='400' height='300' /><GameObject name='Zhuan'><MeshRenderer materials='Unlit/Texture:" + i + ";Unlit/Texture:" + i + ";Unlit/Color' /></GameObject></GameObject>");
        Bundle("hp01", "<GameObject name='hp01'><CombinationMode Width='400' Height='400' /><MeshRenderer materials='Unlit/Texture:" + t + ";Unlit/Texture:" + t + "' /></GameObject>");
        Bundle("ph03", "<GameObject name='ph03' tag='pinhua' layer='Pinhua'><PinhuaTypeObject Type='monomer' PinhuaCameraSize='1' /><PinhuaMonomer /><MeshRenderer materials='Unlit/Texture:" + t + "' /><BoxCollider size='1,0.01,1' /></GameObject>");
    }

    static void Bundle(string name, string view)
    {
        File.WriteAllText(GlobeClass.GetAssetBunlde_Path() + "/" + name, view);
    }

    static string Image(AppHost app, string name, int w, int h)
    {
        string path = Path.Combine(app.Dir, name + ".png");
        File.WriteAllBytes(path, new Texture2D(w, h).EncodeToPNG());
        return path;
    }

    /// <summary>Presses and releases the left mouse button at a screen point, a frame each, as the player's mouse.</summary>
    static void ClickAt(Vector2 point)
    {
        Input.mousePosition = point;
        Input.mouseButtons[0] = Input.mouseButtonsDown[0] = true;
        Player.RunFrames(1);
        Input.mouseButtonsDown[0] = Input.mouseButtons[0] = false;
        Input.mouseButtonsUp[0] = true;
        Player.RunFrames(1);
        Input.mouseButtonsUp[0] = false;
        Player.RunFrames(5);
    }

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

    [Fact]
    public void J26_PaveFloorThenUndoAndRedo()
    {
        using (var app = Open())
        {
            Pick(app, "10", "1001");
            Assert.Equal("1001", TextureController.UserTexture.SelectTexture.name);
            ClickAt(FloorPoint);
            var floor = Look("Room/Floor");
            Assert.Equal("常规铺贴@cg01@1001", floor.mainTexture.name);
            Assert.Equal(new Vector2(1.25f, 1.25f), floor.mainTextureScale);   // 1000 mm floor over 800 mm tiles
            Assert.Equal(new Vector2(1.25f, 1.25f), Look("Room/FloorZF").mainTextureScale);
            Assert.True(UIController.UIObject.ChexiaoBtn.interactable);

            app.Click("Canvas/WindowsUI/Chexiao");
            Assert.Equal("Default", Look("Room/Floor").mainTexture.name);
            app.Click("Canvas/WindowsUI/Huanyuan");
            Assert.Equal("常规铺贴@cg01@1001", Look("Room/Floor").mainTexture.name);
            Assert.Empty(Player.Errors);
        }
    }
}

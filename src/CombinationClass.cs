/*
 * Builds composite tile layouts on off-screen cameras, lets the user swap textures in them, and
 * saves the rendered result as images. CreatCombinationMode clears any earlier layout and starts
 * LoadCombinationMode. That coroutine reads an asset bundle from disk, parents the models under
 * the combination, corner or border camera, and fills ButtonList with one toggle per Unlit/Texture
 * material, each named by that material's index. Texture_Click records the chosen toggle in
 * SelectTexture, and ChangeTexture writes the user's current texture into that material slot.
 * SaveHuaPian_Click reads the camera render textures back into Texture2D objects and writes them
 * to a capped folder. Type picks the huapian or zjbdx branch in loading, texture changing and
 * saving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;


public class CombinationClass : MonoBehaviour {
    /// <summary>
    /// Model loaded for the huapian type. ChangeTexture and getHuapianTexture read its materials by
    /// the index stored in a button's name.
    /// </summary>
    public GameObject CombinationHuapianMode;
    [System.NonSerialized]
    public GameObject CombinationZhuanjiaoMode;
    [System.NonSerialized]
    public GameObject CombinationBodaxianMode;
    /// <summary>
    /// Name of the loaded layout. CreatCombinationMode skips a request whose name equals it.
    /// ClearCombination resets it to empty, so the same name can be loaded again after a clear.
    /// </summary>
    private string ModeName=string.Empty;
    [System.NonSerialized]
    public bool IsChangeTexture = false;
    [System.NonSerialized]
    public GameObject SelectTexture;
    public Canvas CanvasObject;
    public RectTransform ComBinationObject;
    public RectTransform ZhuanjiaoObject;
    public RectTransform BodaxianObject;
    public RectTransform ZjBaxPanelObject;
    public RectTransform ButtonList;
    /// <summary>
    /// Selects the huapian branch (one model) or the zjbdx branch (corner plus border models) in
    /// loading, ChangeTexture and saving.
    /// </summary>
    public CombinationType Type;
    /// <summary>
    /// Set to false on each huapian load and to true by ChangeTexture. getHuapianTexture writes the
    /// JPG file to disk only when it is true.
    /// </summary>
    public bool IsChangedTexture = false;

    /// <summary>
    /// Static handle set in Awake; the instance whose Awake ran last is the one reachable here.
    /// </summary>
    public static CombinationClass CmbObject;   

    private void Awake()
    {
        CmbObject = this;
    }

	/// <summary>
	/// The corner and border images are bound to their camera targets once. The combination image
	/// is bound later in LoadCombinationMode, because its render texture can be replaced there.
	/// Both panels stay hidden until a load shows them.
	/// </summary>
	private void Start () 
    {
        ZhuanjiaoObject.GetComponent<RawImage>().texture = PublicModeClass.UserMode.ZhuanjiaoCamera.GetComponent<Camera>().targetTexture;
        BodaxianObject.GetComponent<RawImage>().texture = PublicModeClass.UserMode.BodaxianCamera.GetComponent<Camera>().targetTexture;
        ZjBaxPanelObject.gameObject.SetActive(false);
        ComBinationObject.gameObject.SetActive(false);
	}
    /// <summary>
    /// Drops the image references to the camera render textures when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        ZhuanjiaoObject.GetComponent<RawImage>().texture = null;
        BodaxianObject.GetComponent<RawImage>().texture = null;
        ComBinationObject.GetComponent<RawImage>().texture = null;
    }

    /// <summary>
    /// Example: calling with "A" twice loads "A" once. Calling with "B" then clears A's buttons and
    /// models before loading B. Loading runs as a coroutine, so the models appear only after the
    /// bundle read finishes.
    /// </summary>
    public void CreatCombinationMode(string name)
    {
        if (name != ModeName)
        {
            ClearCombination();
            ModeName = name;
            StartCoroutine(LoadCombinationMode(name));
        }
    }

	/// <summary>
	/// Both branches load from the bundle folder and build toggle buttons. Buttons are built only
	/// for materials whose shader is Unlit/Texture. The huapian branch also sizes the combination
	/// render texture from the model's CombinationMode Width and Height.
	/// </summary>
	private IEnumerator LoadCombinationMode(string name)
	{   
        WWW LoadAsset=null;
	    switch(Type)
	    {
            case CombinationType.huapian:
                IsChangedTexture = false;
                LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + name));
                yield return LoadAsset;

                if (string.IsNullOrEmpty(LoadAsset.error))
                {
                    // The prefab inside the bundle has the same name as the bundle file. The
                    // instance takes that name, which getHuapianTexture later puts into the saved
                    // file name.
                    GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(name)) as GameObject;
                    // Unload(false) frees the bundle itself but keeps the instantiated model and
                    // the assets it already uses.
                    LoadAsset.assetBundle.Unload(false);
                    go.name = name;

                    int width = go.GetComponent<CombinationMode>().Width;
                    int height = go.GetComponent<CombinationMode>().Height;
                    if (PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture != null)
                    {
                        int owidth = PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture.width;
                        int oheight = PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture.height;
                        if (owidth != width || oheight != height)//只有当宽或高发生改变的时候才重新分配纹理
                        {
                            // A fresh render texture with a 24-bit depth buffer sized to the
                            // model. Example: a model with Width 1024 and Height 512 gets a
                            // 1024×512 target.
                            PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
                            PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture.anisoLevel = 16;
                            PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;
                        }
                    }
                    else
                    {
                        PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
                        PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture.anisoLevel = 16;
                        PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;
                    }
                    
                    // Rebound here on every load because the camera's target may have been
                    // replaced just above.
                    ComBinationObject.GetComponent<RawImage>().texture = PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture;
                    CmbObject.CombinationHuapianMode = go;
                    go.transform.SetParent(PublicModeClass.UserMode.CombinationCamera);
                    // Placed five units along the camera's local z axis, in front of the camera.
                    go.transform.localPosition = new Vector3(0, 0, 5);
                    go.transform.localScale = new Vector3(1, 1, 1);

                    // A material with another shader gets no button, so button names can skip
                    // indices. Example: materials [Unlit/Texture, Standard, Unlit/Texture] give
                    // buttons "0" and "2".
                    for (int i = 0; i < go.GetComponent<MeshRenderer>().materials.Length; i++)
                    {
                        if (go.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
                        {
                            GameObject btn = Instantiate(Resources.Load("Profers/CombinationUIBtnBase")) as GameObject;
                            btn.name = i.ToString();
                            btn.transform.SetParent(ButtonList);
                            btn.transform.localScale = new Vector3(1,1,1);
                            btn.transform.FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<MeshRenderer>().materials[i].mainTexture;

                            // Fits the thumbnail into an 80-unit box while keeping the aspect
                            // ratio. Example: a 400×200 texture gives 80×40, a 200×400 texture
                            // gives 40×80, and a square texture gives 80×80.
                            if (go.GetComponent<MeshRenderer>().materials[i].mainTexture.width > go.GetComponent<MeshRenderer>().materials[i].mainTexture.height)
                            {
                                btn.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * go.GetComponent<MeshRenderer>().materials[i].mainTexture.height / go.GetComponent<MeshRenderer>().materials[i].mainTexture.width);
                            }
                            else if (go.GetComponent<MeshRenderer>().materials[i].mainTexture.width < go.GetComponent<MeshRenderer>().materials[i].mainTexture.height)
                            {
                                btn.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80f * go.GetComponent<MeshRenderer>().materials[i].mainTexture.width / go.GetComponent<MeshRenderer>().materials[i].mainTexture.height, 80);
                            }
                            else
                            {
                                btn.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                            }

                            // Sharing the list's ToggleGroup keeps at most one button on at a
                            // time.
                            btn.GetComponent<Toggle>().group = ButtonList.GetComponent<ToggleGroup>();
                            // Texture_Click receives the toggle on each value change and updates
                            // SelectTexture.
                            btn.GetComponent<ToggleValueChange>().ValueChange += Texture_Click;


                            // The first button, that of the first Unlit/Texture material, starts
                            // selected.
                            if (ButtonList.childCount == 1)
                            {
                                // The childCount test works because ClearList detaches old buttons
                                // at once. Destroy alone would leave them counted until the end of
                                // the frame.
                                btn.GetComponent<Toggle>().isOn = true;
                                SelectTexture = btn;
                            }
                            else
                            {
                                btn.GetComponent<Toggle>().isOn = false;
                            }
                        }
                    }

                    if (!ComBinationObject.gameObject.activeSelf)
                    {
                        ComBinationObject.gameObject.SetActive(true);                        
                    }

                }
                else
                {
                    // Shown when the bundle cannot be read. ModeName already holds the failed
                    // name, so another call with that name does nothing until ClearCombination
                    // runs.
                    UguiMessageBox.Show("提示", "缺少文件，加载失败");
                }
                break;
            case CombinationType.zjbdx:
                LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + name));
                yield return LoadAsset;
                if (string.IsNullOrEmpty(LoadAsset.error))
                {
                    // One bundle holds both prefabs, named by replacing "zjbdx" in the bundle
                    // name. Example: "zjbdx03" loads "Zhuanjiao03" here and "Bodaxian03" below.
                    GameObject ZjGo = Instantiate(LoadAsset.assetBundle.LoadAsset("Zhuanjiao" + name.Replace("zjbdx", string.Empty))) as GameObject;
                    CmbObject.CombinationZhuanjiaoMode = ZjGo;
                    ZjGo.transform.SetParent(PublicModeClass.UserMode.ZhuanjiaoCamera);
                    ZjGo.transform.localPosition = new Vector3(0, 0, 5);
                    // Buttons come only from the corner model's materials. ChangeTexture uses the
                    // same index on the border model as well.
                    for (int i = 0; i < ZjGo.GetComponent<MeshRenderer>().materials.Length; i++)
                    {
                        if (ZjGo.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
                        {
                            GameObject btn = Instantiate(Resources.Load("Profers/CombinationUIBtnBase")) as GameObject;
                            btn.name = i.ToString();
                            btn.transform.SetParent(ButtonList);
                            btn.transform.localScale = new Vector3(1, 1, 1);
                            btn.transform.FindChild("ProductImage").GetComponent<RawImage>().texture = ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture;

                            if (ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.width > ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.height)
                            {
                                btn.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.height / ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.width);
                            }
                            else if (ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.width < ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.height)
                            {
                                btn.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80f * ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.width / ZjGo.GetComponent<MeshRenderer>().materials[i].mainTexture.height, 80);
                            }
                            else
                            {
                                btn.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                            }

                            btn.GetComponent<Toggle>().group = ButtonList.GetComponent<ToggleGroup>();
                            btn.GetComponent<ToggleValueChange>().ValueChange += Texture_Click;


                            if (ButtonList.childCount == 1)
                            {
                                btn.GetComponent<Toggle>().isOn = true;
                                SelectTexture = btn;
                            }
                            else
                            {
                                btn.GetComponent<Toggle>().isOn = false;
                            }
                        }

                    }

                    // Loaded before the bundle is unloaded below, since the bundle is still needed
                    // for this second asset.
                    GameObject BdGo = Instantiate(LoadAsset.assetBundle.LoadAsset("Bodaxian" + name.Replace("zjbdx", string.Empty))) as GameObject;
                    CmbObject.CombinationBodaxianMode = BdGo;
                    BdGo.transform.SetParent(PublicModeClass.UserMode.BodaxianCamera);
                    BdGo.transform.localPosition = new Vector3(0, 0, 5);

                    LoadAsset.assetBundle.Unload(false);

                }
                else
                {
                    UguiMessageBox.Show("提示", "缺少文件，加载失败");
                }
                break;
	    }

        // Reached after either branch, success or error, so the WWW request is released each time.
        LoadAsset.Dispose();
        LoadAsset = null;
        // Releases assets that nothing references any more, such as replaced textures.
        Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// Takes the user's current texture from TextureController. It refits the selected button's
    /// thumbnail to the 80-unit box and writes the texture into the material whose index is the
    /// button name. With no button selected, nothing changes.
    /// </summary>
    public void ChangeTexture()
    {
        if (SelectTexture!=null)
        {
            SelectTexture.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<RawImage>().texture = TextureController.UserTexture.SelectTexture;

            if (TextureController.UserTexture.SelectTexture.width > TextureController.UserTexture.SelectTexture.height)
            {
                SelectTexture.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * TextureController.UserTexture.SelectTexture.height / TextureController.UserTexture.SelectTexture.width);
            }
            else if (TextureController.UserTexture.SelectTexture.width < TextureController.UserTexture.SelectTexture.height)
            {
                SelectTexture.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80f * TextureController.UserTexture.SelectTexture.width / TextureController.UserTexture.SelectTexture.height, 80);
            }
            else
            {
                SelectTexture.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            }

            switch(Type)
            {
                case CombinationType.huapian:
                    // Marks the layout as edited so a save also writes the JPG file.
                    IsChangedTexture = true;
                    CombinationHuapianMode.GetComponent<MeshRenderer>().materials[int.Parse(SelectTexture.name)].mainTexture = TextureController.UserTexture.SelectTexture;
                    break;
                case CombinationType.zjbdx:
                    // The same index is applied to the border model, so both models change
                    // together.
                    CombinationZhuanjiaoMode.GetComponent<MeshRenderer>().materials[int.Parse(SelectTexture.name)].mainTexture = TextureController.UserTexture.SelectTexture;
                    CombinationBodaxianMode.GetComponent<MeshRenderer>().materials[int.Parse(SelectTexture.name)].mainTexture = TextureController.UserTexture.SelectTexture;
                    break;
            }
        }
    }

    /// <summary>
    /// A toggle switching off is ignored, so SelectTexture keeps the button most recently turned
    /// on.
    /// </summary>
    public void Texture_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            SelectTexture = Tog.gameObject;           
        }
    }

    public void SaveHuaPian_Click()
    {
        // Ratio of the screen height to 768. Example: a 1536-pixel-high screen gives 2.
        float screenzoom = Screen.height / 768f;        
        switch (Type)
        {
            case CombinationType.huapian:
                StartCoroutine(getHuapianTexture(screenzoom));
                break;
            case CombinationType.zjbdx:
                StartCoroutine(getZjBdxTexture(screenzoom));
                break;
        }
    }

    private IEnumerator getHuapianTexture(float screenzoom)
    {
        // Waits one frame before reading the camera's render texture back.
        yield return 0;
       
        Texture2D HpTexture =GetRTPixels(PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>().targetTexture);
        
        byte[] byt = HpTexture.EncodeToJPG();
        //文件保存的路径
        if (!System.IO.Directory.Exists(GlobeClass.GetZDYHP_Path()))
        {
            System.IO.Directory.CreateDirectory(GlobeClass.GetZDYHP_Path());
        }
        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(GlobeClass.GetZDYHP_Path());
        System.IO.FileInfo[] files = dir.GetFiles();
        // Saving is refused once the folder already holds 20 or more files.
        if (files.Length < 20)
        {
            string ProductNames = string.Empty;
            // Joins the names of non-default Unlit/Texture textures with '$'. Example: textures
            // "A", "Default1" and "B" give "A$B".
            for (int i = 0; i < CombinationHuapianMode.GetComponent<MeshRenderer>().materials.Length; i++)
            {
                if (CombinationHuapianMode.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture" && IsNotDefaultTextrue(CombinationHuapianMode.GetComponent<MeshRenderer>().materials[i].mainTexture.name))
                {
                    if (ProductNames == string.Empty)
                    {
                        ProductNames += CombinationHuapianMode.GetComponent<MeshRenderer>().materials[i].mainTexture.name;

                    }
                    else
                    {
                        ProductNames = ProductNames + "$" + CombinationHuapianMode.GetComponent<MeshRenderer>().materials[i].mainTexture.name;
                    }
                }
            }
            // An '@'-separated label: a prefix, then the model name, then the product list.
            // ConventionController keeps any texture name containing '@' as it is.
            string HpName = "组合铺贴@" + CombinationHuapianMode.name + "@" + ProductNames;
            if (IsChangedTexture)
            {
                System.IO.File.WriteAllBytes(GlobeClass.GetZDYHP_Path() + "/" + CombinationHuapianMode.name + "@" + ProductNames + ".jpg", byt);
                if (LoadProduct.LoadProductObject.XilieName == "ZDYHP")
                {
                    LoadProduct.LoadProductObject.RefreshZDYHP();
                }
            }
            
            // Closes the combination panel and passes the captured texture to TextureController as
            // a conventional paving texture. The width and height passed are twice the captured
            // size.
            UIController.UIObject.Combination_Canel();
            TextureController.UserTexture.PavingType = PavingMethod.Convention;
            TextureController.UserTexture.SelectTextureName = HpName;
            TextureController.UserTexture.SetSelectTexture(HpTexture, HpTexture.width * 2, HpTexture.height * 2);
        }
        else
        {
            UguiMessageBox.Show("提醒", "您只能保存20张组合图片，请您删除一部分组合图片，并重新保存", UguiMessageButtonStyle.Ok);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns false for an empty name or a name containing "Default". Such textures are left out
    /// of the saved product list.
    /// </summary>
    private bool IsNotDefaultTextrue(string name)
    {
        bool flags = true;
        if (name.Contains("Default") || name == string.Empty)
        {
            flags = false;
        }
        return flags;
    }

    /// <summary>
    /// Captures both cameras. The corner view is scaled to 200×200 and the border strip to 800×200,
    /// and both are written as PNG under one timestamp.
    /// </summary>
    private IEnumerator getZjBdxTexture(float screenzoom)
    {
        yield return null;
        
        Texture2D ZjTexture = GlobeClass.ApplyTextureByScale(GetRTPixels(PublicModeClass.UserMode.ZhuanjiaoCamera.GetComponent<Camera>().targetTexture),200,200);
        // The border view is first cropped to a 4:1 band by GetRTPixelsBDX, which matches the
        // 800×200 target.
        Texture2D BdxTexture = GlobeClass.ApplyTextureByScale(GetRTPixelsBDX(PublicModeClass.UserMode.BodaxianCamera.GetComponent<Camera>().targetTexture), 800, 200);

        byte[] ZjByte = ZjTexture.EncodeToPNG();
        byte[] BdxByte = BdxTexture.EncodeToPNG();
        if (!System.IO.Directory.Exists(GlobeClass.GetZJBDX_Path()))
        {
            System.IO.Directory.CreateDirectory(GlobeClass.GetZJBDX_Path());
        }
        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(GlobeClass.GetZJBDX_Path());
        System.IO.FileInfo[] files = dir.GetFiles();

        // When the limit is reached, nothing is written and a message box is shown instead.
        if (files.Length < 19)
        {
            // Both files carry the same second-resolution timestamp, read once. A second save
            // within the same second overwrites the first pair.
            string time = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            System.IO.File.WriteAllBytes(GlobeClass.GetZJBDX_Path() + "/" + time + "ZJ.png", ZjByte);
            System.IO.File.WriteAllBytes(GlobeClass.GetZJBDX_Path() + "/" + time + "BDX.png", BdxByte);

            // Closes the panel. The product list is refreshed only when the ZJBDX series is the
            // one shown.
            UIController.UIObject.Combination_Canel();
            if (LoadProduct.LoadProductObject.XilieName == "ZJBDX")
            {
                LoadProduct.LoadProductObject.RefreshZJBDX();
            }
        }
        else
        {
            UguiMessageBox.Show("提醒", "您只能保存20张转角波打线组合图片，请您删除一部分图片，并重新保存", UguiMessageButtonStyle.Ok);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Reads a full-width band whose height is a quarter of the width, centred vertically. Example:
    /// a 1024×1024 target gives height 256, starting at y (1024−256)/2 = 384.
    /// </summary>
    private Texture2D GetRTPixelsBDX(RenderTexture rt)
    {
        // ReadPixels copies from the active render texture, so the target is made active for the
        // read and reset to null afterwards.
        RenderTexture.active = rt;
        int Width = rt.width;
        int Height = Mathf.FloorToInt(rt.width/4.0f);
        Texture2D result = new Texture2D(Width, Height, TextureFormat.RGB24, false);
        Debug.Log("width:"+Width.ToString()+" height:"+Height.ToString()+" Start:0,"+((rt.height-Height)/2.0f).ToString());
        result.ReadPixels(new Rect(0, (rt.height - Height) / 2.0f, Width, Height), 0, 0);
        RenderTexture.active = null;
        result.anisoLevel = 16;
        result.mipMapBias = -1.5f;
        result.filterMode = FilterMode.Trilinear;
        result.Apply();
        return result;
    }

    /// <summary>
    /// Copies the whole render texture into a new RGB24 texture without mipmaps. It uses the same
    /// active-target swap as GetRTPixelsBDX.
    /// </summary>
    private Texture2D GetRTPixels(RenderTexture rt)
    {
        RenderTexture.active = rt;

        // Create a new Texture2D and read the RenderTexture image into it
        Texture2D result = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        result.ReadPixels(new Rect(0, 0, result.width, result.height), 0, 0);
        RenderTexture.active = null;
        result.anisoLevel = 16;
        result.filterMode = FilterMode.Trilinear;
        result.Apply();
        return result;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so DetachChildren is what makes childCount drop
    /// to zero at once. LoadCombinationMode relies on that count to pick its first button.
    /// </summary>
    private void ClearList(RectTransform List)
    {
        for (int i = 0; i<List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Removes the buttons and the first child of each of the three cameras. Each load parents one
    /// model per camera, and resetting ModeName lets the same layout be loaded again.
    /// </summary>
    public void ClearCombination()
    {
        ClearList(ButtonList);
        ModeName = string.Empty;
        if (PublicModeClass.UserMode.CombinationCamera.childCount > 0)
        {
            Destroy(PublicModeClass.UserMode.CombinationCamera.GetChild(0).gameObject);
        }
        if (PublicModeClass.UserMode.ZhuanjiaoCamera.childCount > 0)
        {
            Destroy(PublicModeClass.UserMode.ZhuanjiaoCamera.GetChild(0).gameObject);
        }
        if (PublicModeClass.UserMode.BodaxianCamera.childCount > 0)
        {
            Destroy(PublicModeClass.UserMode.BodaxianCamera.GetChild(0).gameObject);
        }
        Resources.UnloadUnusedAssets();
    }
}

/*
 * Runs a pattern editor with two objects. One is a preview pattern under
 * PublicModeClass.UserMode.PinhuaObject, drawn by its PinhuaCamera into a RawImage. The other is
 * at most one copy tracked as placed on the floor. CreatPinHua loads a preview from an asset
 * bundle and fills the size inputs and slot thumbnails from it; TextureChange picks a texture slot
 * and ChangeTexture writes the selected texture into that slot of the preview and its thumbnail.
 * SavePinhua checks the inputs, captures the thumbnail textures, and either updates the placed
 * copy in place or arms CreatPinhua, so a later left click on a floor collider loads a fresh copy,
 * records it in PinhuaMode and disarms placement. Three layouts are handled: oneBodaxian and
 * twoBodaxian, sized by width and height, and monomer, sized by a diameter with one texture per
 * material.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class PinhuaController : MonoBehaviour {
    /// <summary>
    /// Set only by DaWenLiCut_Change from a toggle's state.
    /// </summary>
    public bool DaZhuanBoDaXian;
    [System.NonSerialized]
    public Texture2D Zhuanjiao; 
    [System.NonSerialized]
    public Texture2D Bodaxian;
    [System.NonSerialized]
    public Texture2D Bodaxian2;
    [System.NonSerialized]
    public Texture2D Huapian;
    /// <summary>
    /// Name of the slot toggle last switched on; ChangeTexture matches it against "ZhuanJiao",
    /// "Huapian", "BoDaXian01" and "BoDaXian02".
    /// </summary>
    private string TextureName = string.Empty;

    public InputField WidthInput;
    public InputField HeightInput;
    /// <summary>
    /// Slot buttons for the two width-and-height layouts, told apart by name; each has a
    /// ProductImage child whose RawImage holds that slot's thumbnail, which SavePinhua later reads
    /// back as the texture to save.
    /// </summary>
    public RectTransform[] PinhuaUITextureList;
    public GameObject DefaultPanel;
    public GameObject MonomerPanel;
    public RectTransform ZhuanjiaoBtn;
    public RectTransform BodaxianBtn;
    public RectTransform Bodaxian2Btn;
    public RectTransform HuapianBtn;
    [System.NonSerialized]
    public bool IsChangeTexture;
    [System.NonSerialized]
    public GameObject UIPinhua;

    /// <summary>
    /// Static handle to the first instance that runs Awake; LoadPinhuaMode stores and replaces the
    /// preview through it.
    /// </summary>
    public static PinhuaController UserController;
    void Awake()
    {
        // A later instance leaves the handle pointing at the first one.
        if (UserController == null)
        { UserController = GetComponent<PinhuaController>(); }
    }
    [System.NonSerialized]
    public GameObject PinhuaMode;
    [System.NonSerialized]
    public Texture2D Zhuanfeng;
    public Color ZhuanfengColor;
    /// <summary>
    /// RawImage that shows the preview camera's target texture; OnDestroy detaches it again.
    /// </summary>
    public RawImage PinhuaUIObject;
    void Start()
    {
        // Start needs PublicModeClass.UserMode and CutController.UserCut already set;
        // ZhuanfengList must hold at least two entries and ZhuanfengColor at least one.
        PinhuaUIObject.texture = PublicModeClass.UserMode.PinhuaCamera.targetTexture;
        // Gives ChangeTexture a slot name before any toggle has fired.
        TextureName = ZhuanjiaoBtn.name;
        Zhuanfeng = CutController.UserCut.ZhuanfengList[1];
        ZhuanfengColor = CutController.UserCut.ZhuanfengColor[0];
    }

    void OnDestroy()
    {
        // Drops the texture references this component holds and detaches the render texture from
        // the RawImage.
        Zhuanjiao = null;
        Bodaxian = null;
        Bodaxian2 = null;
        Huapian = null;
        Zhuanfeng = null;
        PinhuaUIObject.texture = null;
    }

    public void RotationHP()
    {
        // Steps the preview's Angle through 0, 0.786, 1.57, 2.355 and back to 0; a monomer preview
        // matches no case and is left unchanged.
        switch (UIPinhua.GetComponent<PinhuaTypeObject>().Type)
        {
            case PinhuaType.oneBodaxian:
                float angle = UIPinhua.GetComponent<PinhuaChildPosition>().Angle;
                // nextAngle starts at 0, so an Angle other than the four listed values also resets
                // to 0; each test reads the old angle, so only one if matches, e.g. 1.57 gives
                // 2.355. The exact comparisons match only when Angle holds one of these float
                // literals exactly.
                float nextAngle = 0;
                if (angle == 0) { nextAngle = 0.786f; }
                if (angle == 0.786f) { nextAngle = 1.57f; }
                if (angle == 1.57f) { nextAngle = 2.355f; }
                if (angle == 2.355f) { nextAngle = 0; }
                UIPinhua.GetComponent<PinhuaChildPosition>().Angle = nextAngle;
                break;
            case PinhuaType.twoBodaxian:
                // Same cycle, on the two-slot layout's own component.
                float angle2 = UIPinhua.GetComponent<Pinhua2ChildPosition>().Angle;
                float nextAngle2 = 0;
                if (angle2 == 0) { nextAngle2 = 0.786f; }
                if (angle2 == 0.786f) { nextAngle2 = 1.57f; }
                if (angle2 == 1.57f) { nextAngle2 = 2.355f; }
                if (angle2 == 2.355f) { nextAngle2 = 0; }
                UIPinhua.GetComponent<Pinhua2ChildPosition>().Angle = nextAngle2;
                break;
        }
    }

    public void TextureChange(Toggle Tog)
    {
        // Records the slot only when the toggle turns on, so an off event cannot overwrite the
        // current choice.
        if (Tog.isOn)
        {
            TextureName = Tog.name;
        }
    }
    public void ChangeTexture()
    {
        // Without a preview nothing happens.
        if (UIPinhua != null)
        {
            // Each branch passes TextureController.UserTexture.SelectTexture through
            // GlobeClass.ApplyTextureByTextureOfMips, stores the result on the preview, and shows
            // that same result in the slot thumbnail that SavePinhua later reads back.
            switch (UIPinhua.GetComponent<PinhuaTypeObject>().Type)
            {
                
                case PinhuaType.oneBodaxian:
                    // The one-slot layout has no BoDaXian02 case, so with that slot chosen nothing
                    // changes.
                    switch (TextureName)
                    {
                        case "ZhuanJiao": 
                            UIPinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            ZhuanjiaoBtn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao;
                            break;
                        case "Huapian": 
                            UIPinhua.GetComponent<PinhuaChildPosition>().Huapian = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            HuapianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<PinhuaChildPosition>().Huapian;
                            break;
                        case "BoDaXian01":
                            UIPinhua.GetComponent<PinhuaChildPosition>().Bodaxian = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            BodaxianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<PinhuaChildPosition>().Bodaxian;
                            break;
                    }
                    break;
                case PinhuaType.twoBodaxian:
                    switch (TextureName)
                    {
                        case "ZhuanJiao":
                            UIPinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            ZhuanjiaoBtn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao;
                            break;
                        case "Huapian":
                            UIPinhua.GetComponent<Pinhua2ChildPosition>().Huapian = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            HuapianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<Pinhua2ChildPosition>().Huapian;
                            break;
                        case "BoDaXian01":
                            UIPinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            BodaxianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian;
                            break;
                        case "BoDaXian02":
                            UIPinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2 = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                            Bodaxian2Btn.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2;
                            break;
                    }
                    break;
                case PinhuaType.monomer:
                    // The monomer case targets the material chosen through MonomerIndex and the
                    // button named with that index.
                    UIPinhua.GetComponent<MeshRenderer>().materials[MonomerIndex].mainTexture = GlobeClass.ApplyTextureByTextureOfMips(TextureController.UserTexture.SelectTexture);
                    ButtonList.FindChild(MonomerIndex.ToString()).transform.FindChild("ProductImage").GetComponent<RawImage>().texture = UIPinhua.GetComponent<MeshRenderer>().materials[MonomerIndex].mainTexture;
                    // Fits the thumbnail inside 80 by 80 while keeping the selected texture's
                    // aspect: 400×200 gives 80×40, 200×400 gives 40×80, a square gives 80×80.
                    if (TextureController.UserTexture.SelectTexture.width > TextureController.UserTexture.SelectTexture.height)
                    {
                        ButtonList.FindChild(MonomerIndex.ToString()).transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * TextureController.UserTexture.SelectTexture.height / TextureController.UserTexture.SelectTexture.width);
                    }
                    else if (TextureController.UserTexture.SelectTexture.width < TextureController.UserTexture.SelectTexture.height)
                    {
                        ButtonList.FindChild(MonomerIndex.ToString()).transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80f * TextureController.UserTexture.SelectTexture.width / TextureController.UserTexture.SelectTexture.height, 80);
                    }
                    else
                    {
                        ButtonList.FindChild(MonomerIndex.ToString()).transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                    }
                    break;
            } 
        }
    }

    /// <summary>
    /// Container of monomer buttons, each named by the index of the material it edits.
    /// </summary>
    public RectTransform ButtonList;
    /// <summary>
    /// Diameter as typed; the stored value is this number divided by 1000.
    /// </summary>
    public InputField DiameterInput;
    /// <summary>
    /// Nothing is placed here. With a placed copy, a matching name updates it in place and a
    /// different name destroys it and arms placement; without one, valid input only arms placement
    /// for the floor click handled in LateUpdate.
    /// </summary>
    public void SavePinhua()
    {
        // Receives parsed values only to check the input; the stored sizes are parsed again later
        // with float.Parse.
        float number;
        if (PinhuaMode != null)
        {
            if (UIPinhua.GetComponent<PinhuaTypeObject>().Type != PinhuaType.monomer)
            {
                // Empty or non-numeric inputs abort the save without any message, so placement is
                // never armed with a size that the floor copy cannot take.
                if (UIPinhua != null && float.TryParse(WidthInput.text, out number) && float.TryParse(HeightInput.text, out number))
                {
                    // Textures come from the slot thumbnails, so what is saved is exactly what the
                    // thumbnails show.
                    this.Zhuanjiao = ZhuanjiaoBtn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    this.Bodaxian = BodaxianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    // An empty second-slot thumbnail keeps the previously captured Bodaxian2
                    // rather than clearing it.
                    if (Bodaxian2Btn.FindChild("ProductImage").GetComponent<RawImage>().texture != null)
                    {
                        this.Bodaxian2 = Bodaxian2Btn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    }
                    this.Huapian = HuapianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    // A matching name means the placed copy is the same pattern, so its values can
                    // be overwritten without reloading.
                    if (UIPinhua.name == PinhuaMode.name)
                    {
                        switch (UIPinhua.GetComponent<PinhuaTypeObject>().Type)
                        {
                            case PinhuaType.oneBodaxian:
                                // The input is divided by 1000: typing 600 stores 0.6.
                                PinhuaMode.GetComponent<PinhuaChildPosition>().w = float.Parse(WidthInput.text) / 1000;
                                PinhuaMode.GetComponent<PinhuaChildPosition>().h = float.Parse(HeightInput.text) / 1000;
                                PinhuaMode.GetComponent<PinhuaChildPosition>().Zhuanjiao = this.Zhuanjiao;
                                PinhuaMode.GetComponent<PinhuaChildPosition>().Bodaxian = this.Bodaxian;
                                PinhuaMode.GetComponent<PinhuaChildPosition>().Huapian = this.Huapian;
                                PinhuaMode.GetComponent<PinhuaChildPosition>().Angle = UIPinhua.GetComponent<PinhuaChildPosition>().Angle;
                                break;
                            case PinhuaType.twoBodaxian:
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().w = float.Parse(WidthInput.text) / 1000;
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().h = float.Parse(HeightInput.text) / 1000;
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao = this.Zhuanjiao;
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().Bodaxian = this.Bodaxian;
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().Bodaxian2 = this.Bodaxian2;
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().Huapian = this.Huapian;
                                PinhuaMode.GetComponent<Pinhua2ChildPosition>().Angle = UIPinhua.GetComponent<Pinhua2ChildPosition>().Angle;
                                break;
                        }
                    }
                    else
                    {
                        // The textures captured above stay in the fields for LoadAssetBundle to
                        // apply to the replacement copy.
                        Destroy(PinhuaMode); CreatPinhua = true;
                    }
                }
            } 
            else
            {
                // A monomer save needs only a numeric diameter; the width and height inputs are
                // not checked.
                if (float.TryParse(DiameterInput.text, out number))
                {
                    // Same test as above: a matching name updates in place, otherwise the copy is
                    // replaced on the next floor click.
                    if (PinhuaMode.name == UIPinhua.name)
                    {

                        for (int i = 0; i < ButtonList.childCount; i++)
                        {
                            // Button names are material indices, so each thumbnail texture goes
                            // back to the material it came from.
                            PinhuaMode.GetComponent<MeshRenderer>().materials[int.Parse(ButtonList.GetChild(i).name)].mainTexture = ButtonList.GetChild(i).transform.FindChild("ProductImage").GetComponent<RawImage>().texture;
                        }
                        PinhuaMode.GetComponent<PinhuaMonomer>().Diameter = float.Parse(DiameterInput.text)/1000;
                    }
                    else
                    {
                        Destroy(PinhuaMode); CreatPinhua = true;
                    }
                }
            }
        }
        else
        {
            // No copy placed yet: capture textures and arm so the next floor click creates the
            // first copy.
            if (UIPinhua.GetComponent<PinhuaTypeObject>().Type != PinhuaType.monomer)
            {
                if (UIPinhua != null && float.TryParse(WidthInput.text, out number) && float.TryParse(HeightInput.text, out number))
                {
                    this.Zhuanjiao = ZhuanjiaoBtn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    this.Bodaxian = BodaxianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    if (Bodaxian2Btn.FindChild("ProductImage").GetComponent<RawImage>().texture != null)
                    {
                        this.Bodaxian2 = Bodaxian2Btn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    }
                    this.Huapian = HuapianBtn.FindChild("ProductImage").GetComponent<RawImage>().texture as Texture2D;
                    CreatPinhua = true;
                }
            } 
            else
            {
                if (float.TryParse(DiameterInput.text, out number))
                {
                    CreatPinhua = true;
                }
            }
        }
    }
    /// <summary>
    /// Placement arm: set by SavePinhua, checked by LateUpdate, and cleared when LoadAssetBundle
    /// finishes, whether or not the load succeeded, so each save allows one placement.
    /// </summary>
    public bool CreatPinhua;
	void LateUpdate () 
    {
        // Only a left-button press whose ray from Camera.main hits a collider tagged floor within
        // 100 units starts a placement, and only while armed.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100) && hit.collider.tag == "floor" && CreatPinhua)
            {
                // A click while an earlier placement still loads replaces that load, so only one
                // pattern is placed and tracked.
                StopCoroutine("LoadAssetBundle");
                // Started by name because StopCoroutine with a string stops only coroutines
                // started with that same string.
                StartCoroutine("LoadAssetBundle", hit);
            }
        }
	}
    /// <summary>
    /// Input text, captured textures and Angle are read after the bundle has loaded, so edits made
    /// during the load are what the copy receives.
    /// </summary>
    IEnumerator LoadAssetBundle(RaycastHit hit) 
    {
        GameObject Pinhua = null;
        // The type is read before the yield, so the bundle choice follows the preview at click
        // time: fixed bundles ph01 and ph02, or for a monomer the bundle named after the preview.
        switch (UIPinhua.GetComponent<PinhuaTypeObject>().Type)
        {
            case PinhuaType.oneBodaxian:
                WWW LoadBundle = new WWW("file://" +GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/ph01"));
                yield return LoadBundle;
            if (string.IsNullOrEmpty(LoadBundle.error)) {
                Pinhua = Instantiate(LoadBundle.assetBundle.LoadAsset("ph01")) as GameObject;
                // Unload(false) frees the bundle but keeps the instance just created from it.
                LoadBundle.assetBundle.Unload(false);
                Pinhua.name = "ph01";
                Pinhua.GetComponent<PinhuaChildPosition>().w = float.Parse(WidthInput.text) / 1000;
                Pinhua.GetComponent<PinhuaChildPosition>().h = float.Parse(HeightInput.text) / 1000;
                Pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao = this.Zhuanjiao;
                Pinhua.GetComponent<PinhuaChildPosition>().Bodaxian = this.Bodaxian;
                Pinhua.GetComponent<PinhuaChildPosition>().Huapian = this.Huapian;
                Pinhua.GetComponent<PinhuaChildPosition>().Angle = UIPinhua.GetComponent<PinhuaChildPosition>().Angle;
                // Raised 0.001 above the hit point and flattened to 0.001 in y so it sits just
                // above the floor; monomer copies are raised 0.01 and keep their prefab scale.
                Pinhua.transform.position = new Vector3(hit.point.x, hit.point.y + 0.001f, hit.point.z);
                Pinhua.transform.localScale = new Vector3(1, 0.001f, 1);
            }
                LoadBundle.Dispose();
                break;
            case PinhuaType.twoBodaxian:
            LoadBundle = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() +"/ph02"));
                yield return LoadBundle;
            if (string.IsNullOrEmpty(LoadBundle.error)) {
                Pinhua = Instantiate(LoadBundle.assetBundle.LoadAsset("ph02")) as GameObject;
                LoadBundle.assetBundle.Unload(false);
                Pinhua.name = "ph02";
                Pinhua.GetComponent<Pinhua2ChildPosition>().w = float.Parse(WidthInput.text) / 1000;
                Pinhua.GetComponent<Pinhua2ChildPosition>().h = float.Parse(HeightInput.text) / 1000;
                Pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao = this.Zhuanjiao;
                Pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian = this.Bodaxian;
                Pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2 = this.Bodaxian2;
                Pinhua.GetComponent<Pinhua2ChildPosition>().Huapian = this.Huapian;
                Pinhua.GetComponent<Pinhua2ChildPosition>().Angle = UIPinhua.GetComponent<Pinhua2ChildPosition>().Angle;
                Pinhua.transform.position = new Vector3(hit.point.x, hit.point.y + 0.001f, hit.point.z);
                Pinhua.transform.localScale = new Vector3(1, 0.001f, 1);
            }
                LoadBundle.Dispose();
                break;
            case PinhuaType.monomer:
                // The monomer copy takes the preview's name, which is what SavePinhua compares to
                // decide between update and replacement.
                LoadBundle = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + UIPinhua.name));
                yield return LoadBundle;
                if (string.IsNullOrEmpty(LoadBundle.error)) {
                    Pinhua = Instantiate(LoadBundle.assetBundle.LoadAsset(UIPinhua.name)) as GameObject;
                    LoadBundle.assetBundle.Unload(false);
                    Pinhua.name = UIPinhua.name;
                    for (int i = 0; i < ButtonList.childCount; i++)
                    {
                        Pinhua.GetComponent<MeshRenderer>().materials[int.Parse(ButtonList.GetChild(i).name)].mainTexture = ButtonList.GetChild(i).transform.FindChild("ProductImage").GetComponent<RawImage>().texture;
                    }
                    // A diameter typed as 450 is stored as 0.45.
                    Pinhua.GetComponent<PinhuaMonomer>().Diameter = float.Parse(DiameterInput.text) / 1000;
                    Pinhua.transform.position = new Vector3(hit.point.x, hit.point.y + 0.01f, hit.point.z);
                }
                LoadBundle.Dispose();
                break;
        }
        // After a load error Pinhua is still null, so PinhuaMode is cleared and placement
        // disarmed; another save is needed before the next attempt.
        PinhuaMode = Pinhua;
        CreatPinhua = false;
        
    }

    #region 共用
    /// <summary>
    /// Copies the toggle state into DaZhuanBoDaXian.
    /// </summary>
    public void DaWenLiCut_Change(Toggle Tog)
    { DaZhuanBoDaXian = Tog.isOn; }

    public void ClearDefault()
    {
        // Clears only the captured textures; slot thumbnails and the preview keep theirs.
        this.Zhuanjiao = null;
        this.Bodaxian = null;
        this.Bodaxian2 = null;
        this.Huapian = null;
    }

    public void ClearMonomer()
    {
        ClearList(ButtonList);
    }

    public void DeletePinhua()
    {
        // Destroys the floor copy, drops captured textures, removes monomer buttons and empties
        // every slot thumbnail; the preview itself is kept.
        Destroy(PinhuaMode); 
        PinhuaMode = null;
        this.Zhuanjiao = null;
        this.Bodaxian = null;
        this.Bodaxian2 = null;
        this.Huapian = null;
        ClearMonomer();
        for (int i = 0; i < PinhuaUITextureList.Length; i++)
        {
            PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = null;
        }
    }
    #endregion
    #region 拼花
    // 单体需要
    public void CreatMonomerButtonList()
    {
        // Builds one toggle per material whose shader is named Unlit/Texture; other materials get
        // no button. Names keep the material index, so with only materials 0 and 2 unlit the
        // buttons are "0" and "2".
        ClearList(ButtonList);
        for (int i = 0; i < UIPinhua.GetComponent<MeshRenderer>().materials.Length; i++)
        {
            if (UIPinhua.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
            {
                Texture2D tex = UIPinhua.GetComponent<MeshRenderer>().materials[i].mainTexture as Texture2D;
                // The button prefab is loaded from Resources at Profers/MonomerUIBtnBase.
                GameObject go = Instantiate(Resources.Load("Profers/MonomerUIBtnBase")) as GameObject;
                go.name = i.ToString();
                go.transform.SetParent(ButtonList);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.FindChild("ProductImage").GetComponent<RawImage>().texture = tex;
                // Same 80-unit aspect fit as in ChangeTexture, applied here to the button root.
                if (tex.width > tex.height)
                {
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * tex.height / tex.width);
                }
                else if (tex.width < tex.height)
                {
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(80f * tex.width / tex.height, 80);
                }
                else
                {
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                }
                go.GetComponent<Toggle>().group = ButtonList.GetComponent<ToggleGroup>();
                // Hooks MonomerButton_ValueChange so a button's change event updates MonomerIndex.
                go.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(MonomerButton_ValueChange);
                // The first button, that of the first Unlit/Texture material, starts selected;
                // its change event sets MonomerIndex.
                if (ButtonList.childCount == 1) { go.GetComponent<Toggle>().isOn = true; }
                else { go.GetComponent<Toggle>().isOn = false; }
                tex = null;
            }
        }
        // Shows the stored diameter times 1000, e.g. 0.45 shows as 450, the inverse of the
        // division in SavePinhua.
        DiameterInput.text = (UIPinhua.GetComponent<PinhuaMonomer>().Diameter*1000).ToString();
        // Releases assets left without references after the rebuild.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Material index of the selected monomer button; ChangeTexture writes into this material.
    /// </summary>
    private int MonomerIndex;
    private void MonomerButton_ValueChange(Toggle Tog)
    {
        // The toggle's name is the material index set in CreatMonomerButtonList; a non-numeric
        // name would make int.Parse throw.
        MonomerIndex = int.Parse(Tog.name);
    }


    /*加载拼花*/
    
    public void CreatPinHua(string name)
    {
        // Runs as a coroutine, so the preview is replaced only after the bundle file has been
        // read.
        StartCoroutine(LoadPinhuaMode(name));
    }
    IEnumerator LoadPinhuaMode(string name)
    {
        // Works through the static UserController. Asking for the pattern already shown does
        // nothing, so its unsaved edits are kept.
        if (UserController.UIPinhua != null)
        {
            if (UserController.UIPinhua.name != name)
            {
                // The bundle file and the asset in it are both named after the pattern.
                WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + name));
                yield return LoadAsset;
                if (string.IsNullOrEmpty(LoadAsset.error)) {
                    GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(name)) as GameObject;
                    LoadAsset.assetBundle.Unload(false);
                    go.name = name;
                    // The width-and-height layouts show the default panel; leaving a monomer
                    // preview first removes its buttons.
                    if (go.GetComponent<PinhuaTypeObject>().Type != PinhuaType.monomer)
                    {

                        DefaultPanel.SetActive(true);
                        MonomerPanel.SetActive(false);
                        if (UserController.UIPinhua.GetComponent<PinhuaTypeObject>().Type == PinhuaType.monomer)
                        {
                            UserController.ClearMonomer();
                            Resources.UnloadUnusedAssets();
                        }
                        // The old preview is destroyed only after the new one loaded, so a failed
                        // load leaves the old preview in place.
                        Destroy(UserController.UIPinhua);
                        UserController.UIPinhua = go;
                        go.transform.SetParent(PublicModeClass.UserMode.PinhuaObject);
                        go.transform.localPosition = new Vector3(0, 0, 0);
                        // Non-monomer previews are flattened to 0.01 in y; monomer previews keep
                        // their prefab scale.
                        go.transform.localScale = new Vector3(1, 0.01f, 1);
                        // The camera size comes from the pattern, so each pattern sets its own
                        // framing in the preview image.
                        PublicModeClass.UserMode.PinhuaCamera.orthographicSize = go.GetComponent<PinhuaTypeObject>().PinhuaCameraSize;
                        switch (go.GetComponent<PinhuaTypeObject>().Type)
                        {
                            case PinhuaType.oneBodaxian:
                                // Sizes are shown multiplied by 1000, the inverse of the division
                                // in SavePinhua.
                                WidthInput.text = (go.GetComponent<PinhuaChildPosition>().w * 1000).ToString();
                                HeightInput.text=(go.GetComponent<PinhuaChildPosition>().h*1000).ToString();
                                // Every slot button is shown again, then given its thumbnail from
                                // the pattern; ZhuanJiao is switched on and BoDaXian02 is hidden
                                // for the one-slot layout.
                                for (int i = 0; i < PinhuaUITextureList.Length; i++)
                                {
                                    PinhuaUITextureList[i].gameObject.SetActive(true);
                                    switch (PinhuaUITextureList[i].name)
                                    {
                                        case "ZhuanJiao": PinhuaUITextureList[i].GetComponent<Toggle>().isOn = true; PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<PinhuaChildPosition>().Zhuanjiao; break;
                                        case "Huapian": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<PinhuaChildPosition>().Huapian; break;
                                        case "BoDaXian01": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<PinhuaChildPosition>().Bodaxian; break;
                                        case "BoDaXian02":PinhuaUITextureList[i].gameObject.SetActive(false); break;
                                    }
                                }
                                break;
                            case PinhuaType.twoBodaxian:
                                WidthInput.text = (go.GetComponent<Pinhua2ChildPosition>().w * 1000).ToString();
                                HeightInput.text = (go.GetComponent<Pinhua2ChildPosition>().h * 1000).ToString();
                                for (int i = 0; i < PinhuaUITextureList.Length; i++)
                                {
                                    PinhuaUITextureList[i].gameObject.SetActive(true);
                                    switch (PinhuaUITextureList[i].name)
                                    {
                                        // Same as the one-slot case, but BoDaXian02 stays visible
                                        // and gets the second-slot texture.
                                        case "ZhuanJiao": PinhuaUITextureList[i].GetComponent<Toggle>().isOn = true; PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Zhuanjiao; break;
                                        case "Huapian": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Huapian; break;
                                        case "BoDaXian01": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Bodaxian; break;
                                        case "BoDaXian02": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Bodaxian2; break;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Switching to a monomer empties the slot thumbnails and captured
                        // textures, so nothing from the previous pattern remains.
                        Destroy(UserController.UIPinhua);
                        UserController.UIPinhua = go;
                        go.transform.SetParent(PublicModeClass.UserMode.PinhuaObject);
                        go.transform.localPosition = new Vector3(0, 0, 0);
                        PublicModeClass.UserMode.PinhuaCamera.orthographicSize = go.GetComponent<PinhuaTypeObject>().PinhuaCameraSize;
                        DefaultPanel.SetActive(false);
                        MonomerPanel.SetActive(true);
                        for (int i = 0; i < PinhuaUITextureList.Length; i++)
                        {
                            PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = null;
                        }
                        UserController.ClearDefault();
                        UserController.CreatMonomerButtonList();
                        Resources.UnloadUnusedAssets();
                    }
                } 
                else
                {
                    // Missing or unreadable bundle: a message box is shown and the current preview
                    // stays.
                    UguiMessageBox.Show("提示", "缺少文件，加载失败");
                }
                LoadAsset.Dispose();
            }
        }
        else
        {
            // First load: there is no earlier preview to destroy or clean up.
            WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + name));
            yield return LoadAsset;
            if (string.IsNullOrEmpty(LoadAsset.error)) {
                GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(name)) as GameObject;
                LoadAsset.assetBundle.Unload(false);
                go.name = name;
                UserController.UIPinhua = go;
                go.transform.SetParent(PublicModeClass.UserMode.PinhuaObject);
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localScale = new Vector3(1, 0.01f, 1);
                PublicModeClass.UserMode.PinhuaCamera.orthographicSize = go.GetComponent<PinhuaTypeObject>().PinhuaCameraSize;
                switch (go.GetComponent<PinhuaTypeObject>().Type)
                {

                    case PinhuaType.oneBodaxian:
                        DefaultPanel.SetActive(true);
                        MonomerPanel.SetActive(false);
                        WidthInput.text = (go.GetComponent<PinhuaChildPosition>().w * 1000).ToString();
                        HeightInput.text = (go.GetComponent<PinhuaChildPosition>().h * 1000).ToString();
                        for (int i = 0; i < PinhuaUITextureList.Length; i++) {
                            PinhuaUITextureList[i].gameObject.SetActive(true);
                            switch (PinhuaUITextureList[i].name) {
                                case "ZhuanJiao": PinhuaUITextureList[i].GetComponent<Toggle>().isOn = true; PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<PinhuaChildPosition>().Zhuanjiao; break;
                                case "Huapian": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<PinhuaChildPosition>().Huapian; break;
                                case "BoDaXian01": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<PinhuaChildPosition>().Bodaxian; break;
                                case "BoDaXian02": PinhuaUITextureList[i].gameObject.SetActive(false); break;
                            }
                        }
                        break;
                    case PinhuaType.twoBodaxian:
                        DefaultPanel.SetActive(true);
                        MonomerPanel.SetActive(false);
                        WidthInput.text = (go.GetComponent<Pinhua2ChildPosition>().w * 1000).ToString();
                        HeightInput.text = (go.GetComponent<Pinhua2ChildPosition>().h * 1000).ToString();
                        for (int i = 0; i < PinhuaUITextureList.Length; i++) {
                            PinhuaUITextureList[i].gameObject.SetActive(true);
                            switch (PinhuaUITextureList[i].name) {
                                case "ZhuanJiao": PinhuaUITextureList[i].GetComponent<Toggle>().isOn = true; PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Zhuanjiao; break;
                                case "Huapian": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Huapian; break;
                                case "BoDaXian01": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Bodaxian; break;
                                case "BoDaXian02": PinhuaUITextureList[i].FindChild("ProductImage").GetComponent<RawImage>().texture = go.GetComponent<Pinhua2ChildPosition>().Bodaxian2; break;
                            }
                        }
                        break;
                    case PinhuaType.monomer:
                        DefaultPanel.SetActive(false);
                        MonomerPanel.SetActive(true);
                        // CreatMonomerButtonList reads UIPinhua, so it must run after the
                        // assignment above.
                        UserController.CreatMonomerButtonList();
                        break;
                }
            } 
            else
            {
                UguiMessageBox.Show("提示", "缺少文件，加载失败");
            }
            LoadAsset.Dispose();
        }
    }

    private void ClearList(RectTransform List)
    {
        // Destroy is deferred to the end of the frame, so the children keep their indices during
        // this loop. DetachChildren then removes them from List at once, so childCount is zero
        // immediately, which CreatMonomerButtonList relies on when it selects the first new
        // button.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    #endregion
}

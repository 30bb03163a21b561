/*
 * Loads an irregular tiling model from a local asset bundle under the irregular camera and builds
 * one toggle button per Unlit/Texture material of its Zhuan mesh. The selected button picks the
 * material slot that SetTexture fills, and SetZhuanFengColor passes the colour to the model's
 * IrregularMode. The camera renders into OverRenderTexture, which a RawImage shows, so
 * UpdateRenderTexture must run before GetIrregularTexture reads it. GetIrregularTexture crops that
 * render to the Width:Height ratio, or to a square for models flagged IsGetProductSize, and names
 * the result from the model and its applied textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class IrregularController : MonoBehaviour
{
    public RectTransform ButtonList;
    public RectTransform IrregularObject;
    [System.NonSerialized]
    public string IrregularCN = string.Empty;  //不规则铺贴中文名

    [System.NonSerialized]
    public RenderTexture OverRenderTexture;  
    [System.NonSerialized]
    public GameObject UIMode;                 //不规则UI对象  
    [System.NonSerialized]
    public int Index;                            //不规则铺贴贴图选中索引
    [System.NonSerialized]
    public float SizeScaleValue = 1;            //不规则铺贴尺寸系数
    public int Width;     //不规则铺贴生成图片的宽度
    public int Height;    //不规则铺贴生成图片的高度
    public Texture2D IrregularTexture;
    public Color ZhuanFengColor;              //不规则铺贴砖缝颜色
    public Slider SizeScale; //尺寸调节
    /// <summary>
    /// Every Awake overwrites this, so the most recently woken instance is the one other code
    /// reaches.
    /// </summary>
    public static IrregularController UserIrregular;
    public GameObject Text;
    /// <summary>
    /// Copied from the loaded model's IrregularMode; when true the size slider is hidden and
    /// GetRTPixels captures a square.
    /// </summary>
    bool IsGetProductSize;//小商品是否需要获取尺寸
    // Use this for initialization
    void Awake()
    {
        UserIrregular = this;
    }
    void Start()
    {
        // The first entry of the cut colour list is the starting colour.
        ZhuanFengColor = CutController.UserCut.ZhuanfengColor[0];
    }

    void OnDestroy()
    {
        IrregularTexture = null;
        OverRenderTexture = null;
    }


    /// <summary>
    /// Asking again for the model already shown only reapplies the colour; any other name destroys
    /// the current model before a coroutine loads the new one.
    /// </summary>
    public void CreatMode(string name)
    {
        if (ConventionController.UserConvention.ConventionTexture != null)
        {
            ConventionController.UserConvention.ConventionTexture = null;
        }

        if (UIMode != null)
        {
            if (UIMode.name != name)
            {
                Destroy(UIMode);
                UIMode = null;
                Resources.UnloadUnusedAssets();
            }
            else
            {
                SetZhuanFengColor(ZhuanFengColor);
                return;
            }
        }
        StartCoroutine(LoadAssetMode(name, GlobeClass.GetAssetBunlde_Path() + "/" + name));
    }

    IEnumerator LoadAssetMode(string realName, string path)
    {
        // The path is escaped and read through a file URL, so the bundle must be on local storage.
        WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(path));
        yield return LoadAsset;
        if (string.IsNullOrEmpty(LoadAsset.error))
        {
            GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(realName)) as GameObject;
            // Unload(false) frees the bundle itself but leaves the instantiated model and its
            // assets alive.
            LoadAsset.assetBundle.Unload(false);
            go.name = realName;
            go.transform.SetParent(PublicModeClass.UserMode.IrregularCamera);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 5);
            // A model from a load that ended while this one ran is replaced, so the camera holds
            // only one.
            Destroy(UIMode);
            UIMode = go;
            CreatButtonList();
            SetZhuanFengColor(ZhuanFengColor);
            if (go.GetComponent<IrregularMode>().IsGetProductSize)
            {
                IsGetProductSize = true;
                SizeScale.gameObject.SetActive(false);
                Text.gameObject.SetActive(true);
            }
            else
            {
                IsGetProductSize = false;
                // Keeps SizeScaleValue equal to whatever the slider already shows.
                SizeScaleValue = SizeScale.value;
                SizeScale.gameObject.SetActive(true);
                Text.gameObject.SetActive(false);
            }
        }
        else
        {
            UguiMessageBox.Show("提示","缺少文件，加载失败");
        }
        // Runs on both the success and the error path.
        LoadAsset.Dispose();
    }

    public void UpdateRenderTexture()
    {
        // Screen height 1080 gives about 1.41, so anti-aliasing rises to 4; at 768 or less it
        // stays 2.
        float screenScale = (float)Screen.height / 768;
        int antiAlias = 2;
        if (screenScale > 1)
        {
            antiAlias = 4;
        }

        // The texture is Width wide and three quarters of Width tall, so Width 1024 gives 1024 by
        // 768; Height is not used here.
        PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture = new RenderTexture(Mathf.FloorToInt(Width), Mathf.FloorToInt(Width / 4f * 3), 0, RenderTextureFormat.ARGB32);
        PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture.antiAliasing = antiAlias;
        PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture.anisoLevel = 16;
        PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;
        // Each call allocates a new RenderTexture; the previous one is freed as it is replaced.
        Destroy(OverRenderTexture);
        OverRenderTexture = PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture;
        IrregularObject.GetComponent<RawImage>().texture = OverRenderTexture;
    }

    void CreatButtonList()
    {
        ClearList(ButtonList);
        // The loop index is the material slot, and it becomes the button's name so later code can
        // find a slot's button or parse a button back to its slot.
        for (int i = 0; i < UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials.Length; i++)
        {
            if (UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
            {
                Texture2D mt = UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].mainTexture as Texture2D;
                GameObject BaseButton = Instantiate(Resources.Load("Profers/IrregularUIBtnBase")) as GameObject;
                BaseButton.name = i.ToString();
                BaseButton.transform.SetParent(ButtonList);
                BaseButton.transform.localScale = new Vector3(1, 1, 1);
                BaseButton.transform.FindChild("ProductImage").GetComponent<RawImage>().texture = mt;
                // The thumbnail fits an 80 by 80 box at the texture's ratio: a 512 by 256 texture
                // gives 80 by 40.
                if (mt.width > mt.height)
                {
                    BaseButton.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * mt.height / mt.width);
                }
                else if (mt.width < mt.height)
                {
                    BaseButton.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80f * mt.width / mt.height, 80);
                }
                else
                {
                    BaseButton.transform.FindChild("ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                }
                BaseButton.GetComponent<Toggle>().group = ButtonList.GetComponent<ToggleGroup>();
                BaseButton.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(IrregularButton_ValueChange);
                // Only the first button, that of the first Unlit/Texture material, starts
                // selected and Index resets to its material index to match it.
                if (ButtonList.childCount == 1)
                {
                    BaseButton.GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    BaseButton.GetComponent<Toggle>().isOn = false;
                }
                mt = null;
                Index = int.Parse(ButtonList.GetChild(0).name);
            }
        }
        Resources.UnloadUnusedAssets();
    }

    void IrregularButton_ValueChange(Toggle Tog)
    {
        // Button names are material slot numbers, so parsing gives the slot.
        Index = int.Parse(Tog.name);
    }
    public void SetTexture()
    {
        if (UIMode != null)
        {
            // The selected texture goes into slot Index, and that button's thumbnail is refit with
            // the same 80-pixel rule as in CreatButtonList.
            UIMode.GetComponent<IrregularMode>().SetTexture(TextureController.UserTexture.SelectTexture, Index);
            ButtonList.FindChild(Index.ToString()).FindChild("ProductImage").GetComponent<RawImage>().texture = TextureController.UserTexture.SelectTexture;
            if (TextureController.UserTexture.SelectTexture.width > TextureController.UserTexture.SelectTexture.height)
            {
                ButtonList.FindChild(Index.ToString() + "/ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80f * TextureController.UserTexture.SelectTexture.height / TextureController.UserTexture.SelectTexture.width);
            }
            else if (TextureController.UserTexture.SelectTexture.width < TextureController.UserTexture.SelectTexture.height)
            {
                ButtonList.FindChild(Index.ToString() + "/ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80f * TextureController.UserTexture.SelectTexture.width / TextureController.UserTexture.SelectTexture.height, 80);
            }
            else
            {
                ButtonList.FindChild(Index.ToString() + "/ProductImage").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            }
        }
    }

    public void SetZhuanFengColor(Color clr)
    {
        if (UIMode != null)
        {
            UIMode.GetComponent<IrregularMode>().SetZhuanFengColor(clr);
        }
    }

    public void GetIrregularTexture()
    {
        if (UIMode != null)
        {
            // Captures the current render first; the name below depends only on the model's
            // materials.
            IrregularTexture = GetRTPixels(OverRenderTexture);
            string temp = string.Empty;
            for (int i = 0; i < UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials.Length; i++)
            {
                // Counts only Unlit/Texture materials whose texture name is non-empty and does not
                // contain Irregular.
                if (UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture" && IsNotDefaultTextrue(UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].mainTexture.name))
                {
                    // Joins names with $, so textures t1 and t2 on model A give the fixed prefix,
                    // then @A@t1$t2.
                    if (temp == string.Empty)
                    {
                        temp += UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].mainTexture.name;
                    }
                    else
                    {
                        temp += "$" + UIMode.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].mainTexture.name;
                    }
                }
            }
            if (temp != string.Empty)
            {
                IrregularTexture.name = "不规则铺贴@" + UIMode.name + "@" + temp;
            }
            else
            {
                // No qualifying texture leaves the name empty.
                IrregularTexture.name = string.Empty;
            }
            // The colour's text form followed by the model name.
            IrregularCN = ZhuanFengColor.ToString() + UIMode.name;
        }
    }

    /// <summary>
    /// Returns false for an empty name or one containing Irregular, and true otherwise.
    /// </summary>
    bool IsNotDefaultTextrue(string name)
    {
        if (name.Contains("Irregular") || name==string.Empty)
        {
            return false;
        }
        return true;
    }

    Texture2D GetRTPixels(RenderTexture rt)
    {
        // ReadPixels copies from the active render target, so rt is made active here and cleared
        // after reading.
        RenderTexture.active = rt;
        Texture2D RT_T2D = null;
        if (IsGetProductSize)
        {
            // A square of side rt.height is read from the horizontal centre: 1024 by 768 gives 768
            // by 768 starting at x 128.
            int ImgHeight = rt.height;
            int ImgWidth = rt.height;
            RT_T2D = new Texture2D(ImgWidth, ImgHeight, TextureFormat.ARGB32, true);
            RT_T2D.ReadPixels(new Rect(Mathf.FloorToInt((rt.width - ImgWidth) / 2f), 0, ImgWidth, ImgHeight), 0, 0);
        }
        else
        {
            if (Width > Height)
            {
                int ImgWidth = rt.width;
                // Full width, height from the ratio; subtracting 0.1 turns an exact result down a
                // pixel. With rt 1024 by 768 and Width 1200, Height 600 this gives 511, read from
                // y 128.
                int ImgHeight = Mathf.FloorToInt((float)ImgWidth * Height / Width - 0.1f);
                if (ImgHeight <= rt.height)
                {
                    RT_T2D = new Texture2D(ImgWidth, ImgHeight, TextureFormat.ARGB32, true);
                    RT_T2D.ReadPixels(new Rect(0, Mathf.FloorToInt((rt.height - ImgHeight) / 2f), ImgWidth, ImgHeight), 0, 0);
                }
                else
                {
                    // When the ratio height would exceed rt, full height is used instead: Width
                    // 1100, Height 1000 gives 930 rows, so this path takes 768 rows and 844
                    // columns from x 90.
                    ImgHeight = rt.height;
                    ImgWidth = Mathf.FloorToInt((float)ImgHeight * Width / Height - 0.1f);
                    RT_T2D = new Texture2D(ImgWidth, ImgHeight, TextureFormat.ARGB32, true);
                    RT_T2D.ReadPixels(new Rect(Mathf.FloorToInt((rt.width - ImgWidth) / 2f), 0, ImgWidth, ImgHeight), 0, 0);
                }
            }
            else if (Width <= Height)
            {
                // Taller or square ratios use full height: Width 600, Height 900 on 1024 by 768
                // gives 511 columns centred from x 256.
                int ImgHeight = rt.height;
                int ImgWidth = Mathf.FloorToInt((float)ImgHeight * Width / Height - 0.1f);
                RT_T2D = new Texture2D(ImgWidth, ImgHeight, TextureFormat.ARGB32, true);
                RT_T2D.ReadPixels(new Rect(Mathf.FloorToInt((rt.width - ImgWidth) / 2f), 0, ImgWidth, ImgHeight), 0, 0);
            }
        }
        RenderTexture.active = null;
        RT_T2D.anisoLevel = 16;
        RT_T2D.mipMapBias = -1.5f;
        RT_T2D.filterMode = FilterMode.Trilinear;
        // Apply pushes the read pixels and the new sampling settings to the GPU copy.
        RT_T2D.Apply();
        return RT_T2D;
    }
    void ClearList(RectTransform List)
    {
        // Destroy waits until the end of the frame, so every child is still in place while this
        // loop runs.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Unparenting now makes childCount zero at once, which CreatButtonList relies on when it
        // checks for its first button.
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Removes the buttons, the model and the captured texture.
    /// </summary>
    public void ClearIrregular()
    {
        ClearList(ButtonList);
        Destroy(UIMode);
        IrregularTexture = null;
        Resources.UnloadUnusedAssets();
    }

    public void SizeSliderValueChange(RectTransform Size)
    {
        // Shows the slider value as a whole percentage, for example 1.25 as 125%.
        Size.FindChild("SizeText").GetComponent<Text>().text = (SizeScale.value * 100).ToString("0") + "%";
        SizeScaleValue = SizeScale.value;
    }
}

/*
 * Keeps one conventional paving model under the convention camera and captures its rendered view
 * as a texture. SetConvention clears the irregular texture, destroys a model with a different
 * name, and starts LoadAssetMode. That coroutine instantiates the model from an asset bundle,
 * applies the selected texture and the zhuanfeng colour, and copies the model's scales and
 * NoZhuanFeng flag. setModeTexture and the ZhuanFengColor setter update the live model and drop
 * the stored ConventionTexture. CreatConventionTexture reads the camera back and names the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ConventionController : MonoBehaviour {
    [NonSerialized]
    public bool ModeNoZhuanFeng = true;
    public float WidthScale;
    public float HeightScale;
    public Texture2D ConventionTexture;
    private string ProductName;
    private Color _zhuanfengcolor;
    /// <summary>
    /// Setter only. The colour is stored for later loads and applied at once to a model that is
    /// already loaded.
    /// </summary>
    public Color ZhuanFengColor
    {
        set
        {
            _zhuanfengcolor = value;
            if (CvMode!=null)
            {
                CvMode.GetComponent<ConventionMode>().SetZhuanfengcolor(_zhuanfengcolor);
                ConventionTexture = null;
            } 
        }
    }
    public GameObject CvMode;
    public static ConventionController UserConvention;
    void Awake()
    {
        UserConvention = this;
    }

    void Start()
    {
        // Starts with the first colour in CutController's list and loads the "cg01" model.
        _zhuanfengcolor = CutController.UserCut.ZhuanfengColor[0];
        SetConvention("cg01");
    }
    void OnDestroy()
    {
        ConventionTexture = null;
    }

    /// <summary>
    /// 设置常规铺贴模型
    /// </summary>
    /// <param name="name">文件名</param>
    public void SetConvention(string name)
    {
        if (IrregularController.UserIrregular.IrregularTexture!=null)
        {
            IrregularController.UserIrregular.IrregularTexture = null;
        }
        if (CvMode!=null)
        {
            // Requesting the model that is already shown returns early without reloading.
            if (CvMode.name!=name)
            {
                Destroy(CvMode);
                CvMode = null;
                ConventionTexture = null;
                Resources.UnloadUnusedAssets();
            }
            else
            {
                return;
            }
        }      
        StartCoroutine(LoadAssetMode(name, GlobeClass.GetAssetBunlde_Path() + "/" + name));
    }
    /// <summary>
    /// 加载模型（通过ASSET）
    /// </summary>
    /// <param name="realName">文件名</param>
    /// <returns></returns>
    private IEnumerator LoadAssetMode(string realName, string path)
    {
        WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(path));
        yield return LoadAsset;

        if (string.IsNullOrEmpty(LoadAsset.error))
        {
             GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(realName)) as GameObject;
             
             LoadAsset.assetBundle.Unload(false);
             go.name = realName;
             go.transform.SetParent(PublicModeClass.UserMode.ConventionCamera);
             go.transform.localScale = new Vector3(1, 1, 1);
             go.transform.localPosition = new Vector3(0, 0, 5);
             // The model's settings are read right after it is placed under the convention camera
             // at z 5.
             ModeNoZhuanFeng = go.GetComponent<ConventionMode>().NoZhuanFeng;
                // A model from a load that ended while this one ran is replaced, so the camera
                // holds only one.
                Destroy(CvMode);
                CvMode = go;
                if (TextureController.UserTexture.SelectTexture!=null)
                {                 
                    CvMode.GetComponent<ConventionMode>().SetTexture(TextureController.UserTexture.SelectTexture);
                    ProductName = TextureController.UserTexture.SelectTexture.name;
                    ConventionTexture = null;
                }
                CvMode.GetComponent<ConventionMode>().SetZhuanfengcolor(_zhuanfengcolor);
                WidthScale = CvMode.GetComponent<ConventionMode>().WidthScale;
                HeightScale = CvMode.GetComponent<ConventionMode>().HeightScale;  
        }
        else
        {
            UguiMessageBox.Show("提示", "缺少文件，加载失败");
        }
        LoadAsset.Dispose();
    }
    /// <summary>
    /// 纹理发生改变时激发
    /// </summary>
    public void setModeTexture()
    {

        if (CvMode != null)
        {
            CvMode.GetComponent<ConventionMode>().SetTexture(TextureController.UserTexture.SelectTexture);
            ProductName = TextureController.UserTexture.SelectTexture.name;
            ConventionTexture = null;
        }
    }

    /// <summary>
    /// 用模型铺贴时的RT
    /// </summary>
    /// <returns></returns>
    public Texture2D CreatConventionTexture()
    {
        // Returns null when no model is loaded or the camera has no render target.
        if (CvMode != null && PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture != null)
        {
            ConventionTexture = GetRTPixels(PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture);

            if (!string.IsNullOrEmpty(ProductName))
            {
                
                // A name without '@' gets a label, the model name and the product. Example:
                // product X on model cg01 gives label@cg01@X. A name that already contains '@',
                // such as a saved combination, is kept as it is.
                if (ProductName.Split('@').Length == 1)
                {
                    ConventionTexture.name = "常规铺贴@" + CvMode.name + "@" + ProductName;
                }
                else
                {
                    ConventionTexture.name = ProductName;
                }
            }

            return ConventionTexture;
        }

        return null;
    }

    /// <summary>
    /// 获取RT的Texture
    /// </summary>
    /// <param name="rt"></param>
    /// <returns></returns>
    private Texture2D GetRTPixels(RenderTexture rt)
    {
        RenderTexture.active = rt;

        // Create a new Texture2D and read the RenderTexture image into it
        Texture2D result = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, true);
        result.ReadPixels(new Rect(0, 0, result.width, result.height), 0, 0,true);
        RenderTexture.active = null;
        result.anisoLevel = 16;
        result.mipMapBias = -1.5f;
        result.filterMode = FilterMode.Trilinear;
        result.Apply();
        return result;
    }
}

/*
 * Lets the user load an image from a file dialog or from the first camera frame, show it fitted
 * into a fixed-size box, and pick a crop size with text fields and ±100 buttons. A crop rectangle
 * is dragged inside that box. The image can be rotated or rescaled, then cut out and handed to
 * TextureController as the selected tile texture. A photo can optionally be uploaded, with its
 * file names recorded in a per-user XML file. CutController also sets the pattern texture and
 * color on the floor and wall Zhuanfeng objects. The other classes reach it through the static
 * UserCut; LoadPhothAndCamera sets the static IsFromPhoto before calling GetProduct, and
 * SetFoorTex reads that flag later, so GetProduct must run before any crop, rotation or zoom.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Security;

/// <summary>
/// 裁切功能类,控制裁剪功能的启动，同时也控制裁剪图片后用于更换地面，墙面的贴图。
/// </summary>
public class CutController : MonoBehaviour
{
    /// <summary>
    /// 宽度输入框
    /// </summary>
    public InputField Width;
    /// <summary>
    /// 高度输入框
    /// </summary>
    public InputField Height;
    /// <summary>
    /// 宽度递减
    /// </summary>
    public Button WidthMinus;
    /// <summary>
    /// 宽度递加
    /// </summary>
    public Button WidthAdd;
    /// <summary>
    /// 高度递减
    /// </summary>
    public Button HeightMinus;
    /// <summary>
    /// 高度递加
    /// </summary>
    public Button HeightAdd;
    /// <summary>
    /// 产品矩形
    /// </summary>
    public RectTransform Product;
    /// <summary>
    /// 裁切图片区域矩形
    /// </summary>
    public RectTransform Area;
    /// <summary>
    /// 产品大小
    /// </summary>
    public Text ProductSizeText;
    /// <summary>
    /// 专封的种类（花样）
    /// </summary>
    public Texture2D[] ZhuanfengList;
    /// <summary>
    /// 专封的颜色
    /// </summary>
    public Color[] ZhuanfengColor;
    /// <summary>
    /// 是否裁切
    /// </summary>
    [NonSerialized]
    public bool IsCut = false;

    /// <summary>
    /// 产品展示矩形的宽度
    /// </summary>
    private float ProductW;
    /// <summary>
    /// 产品展示矩形的高度
    /// </summary>
    private float ProductH;

    /// <summary>
    /// 单利对象
    /// </summary>
    public static CutController UserCut = null;
    /// <summary>
    /// 待裁切的图片
    /// </summary>
    public Texture2D Tex = null;
    /// <summary>
    /// 展示原始产品的默认大小
    /// </summary>
    public int defaultTexSize = 300;
    /// <summary>
    /// 是否上传图片
    /// </summary>
    public static bool IsFromPhoto = false;
    /// <summary>
    /// 专封花样的下标，默认为1
    /// </summary>
    [NonSerialized]
    public int ZhuanfengIndex = 1;
    /// <summary>
    /// 专封颜色（的下标），默认为0
    /// </summary>
    [NonSerialized]
    public int ZhuanfengColorIndex = 0;
    /// <summary>
    /// 摆放方式=》专封大小缓存
    /// </summary>
    private static Dictionary<string, int> gy;
    /// <summary>
    /// 放大、缩小的比例
    /// </summary>
    private float Scale = 1;
	/// <summary>
	/// The first instance to wake becomes UserCut; later instances leave it pointing at the first.
	/// CutRectMove and LoadPhothAndCamera reach this component only through UserCut.
	/// </summary>
	void Awake()
	{
		if (UserCut == null) {
			UserCut = this;
		}
	}

	void Start () {
        // Puts every floor and wall Zhuanfeng object into the default pattern and color before any
        // toggle is used.
        RestZhuanFeng();
	}

    void OnDestroy()
    {
        // Drops this component's references to the pattern textures, the source image and the step
        // buttons when it is destroyed.
        for (int i = 0; i < ZhuanfengList.Length; i++)
        {
            ZhuanfengList[i] = null;
        }

        Tex = null;
        WidthMinus = null;
        WidthAdd = null;
        HeightMinus = null;
        HeightAdd = null;
    }

    /// <summary>
    /// 恢复地面刷新初始状态
    /// </summary>
    private void RestZhuanFeng()
    {
        // A negative mip bias makes sampling pick a sharper mip level for each pattern texture;
        // every entry of ZhuanfengList must be assigned or this throws.
        for (int i = 0; i < ZhuanfengList.Length;i++ )
        {
            ZhuanfengList[i].mipMapBias = -1f;
        }
        // Pattern index 1 and color index 0 match the defaults of ZhuanfengIndex and
        // ZhuanfengColorIndex, so ZhuanfengList needs at least two entries and ZhuanfengColor at
        // least one.
        if (ModeStaticClass.ModeClass.Floor_zf.Length > 0) {
            foreach (GameObject child in ModeStaticClass.ModeClass.Floor_zf)
            {
                // Reading Renderer.material gives each object its own material instance, so
                // changing one object here does not change a shared asset.
                child.GetComponent<MeshRenderer>().material.mainTexture = ZhuanfengList[1];
                child.GetComponent<MeshRenderer>().material.color = ZhuanfengColor[0];
            }
        }
        if (ModeStaticClass.ModeClass.Wall_zf.Length > 0)
        {
            foreach (GameObject child in ModeStaticClass.ModeClass.Wall_zf)
            {
                child.GetComponent<MeshRenderer>().material.mainTexture = ZhuanfengList[1];
                child.GetComponent<MeshRenderer>().material.color = ZhuanfengColor[0];
            }
        }
    }

    /// <summary>
    /// 设置裁切图片的大小
    /// </summary>
    private void SetTextureMaskSize()
    {
            // Clamps the Width and Height text into the range 0 to the texture size, then turns
            // the pixel size into display size for Area. Example: Tex 1200x600 shown as 300x150,
            // Width 600 and Height 600 become W = 600*300/1200 = 150 and H = 600*150/600 = 150.
            if (Product.GetComponent<RawImage>().texture != null)
            {
                // All controls are enabled first; each clamp below then disables only the button
                // that would push past its limit.
                Height.interactable = Width.interactable = true;
                WidthMinus.interactable = HeightMinus.interactable = HeightAdd.interactable = WidthAdd.interactable = true;

                if (Width.text != string.Empty)
                {
                    // int.Parse throws on text that is not a whole number. A value at or above the
                    // texture width is set to the width, e.g. 1250 on a 1200-wide image becomes
                    // 1200.
                    if (int.Parse(Width.text) >= Tex.width)
                    {
                        Width.text = Tex.width.ToString();
                        WidthAdd.interactable = false;
                    }
                    // Negative values, which MinusSum can produce (50 becomes -50), are set to 0
                    // and the minus button is disabled.
                    if (int.Parse(Width.text) <= 0)
                    {
                        Width.text = 0.ToString();
                        WidthMinus.interactable = false;
                    }
                }
                if (Height.text != string.Empty)
                {
                    if (int.Parse(Height.text) >= Tex.height)
                    {
                        Height.text = Tex.height.ToString();
                        HeightAdd.interactable = false;
                    }
                    if (int.Parse(Height.text) <= 0)
                    {
                        Height.text = 0.ToString();
                        HeightMinus.interactable = false;
                    }
                }
                
                // A zero or empty size collapses the crop area; SetFoorTex then builds nothing.
                if (Width.text != "0" && Height.text != "0" && Width.text != string.Empty && Height.text != string.Empty)
                {
                    float W =float.Parse(Width.text) * ProductW / Tex.width;
                    float H = float.Parse(Height.text) * ProductH / Tex.height;
                    Area.sizeDelta = new Vector2(W, H);
                }
                else
                {
                    Area.sizeDelta = new Vector2(0, 0);
                }
            }
            else
            {
                Height.interactable = Width.interactable = false;
                WidthMinus.interactable = HeightMinus.interactable = HeightAdd.interactable = WidthAdd.interactable = false;

                Area.sizeDelta = new Vector2(0, 0);
            }
        // Every size change recenters the crop area, so a new size always starts from the middle
        // of the product.
        Area.anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Adds 100 pixels to the given field, or sets 100 when it is empty, then reclamps through
    /// SetTextureMaskSize.
    /// </summary>
    public void AddSum(InputField Textbox)
    {
        if (Textbox.text == string.Empty)
        {
            Textbox.text = 100.ToString();
        }
        else
        {
            Textbox.text = (int.Parse(Textbox.text) + 100).ToString();
        }
        SetTextureMaskSize();
    }

    public void TextBoxEndInput()
    {
        SetTextureMaskSize();
    }

    /// <summary>
    /// Subtracts 100 pixels; an empty field becomes 100, not -100. The result is reclamped, so 50
    /// ends as 0.
    /// </summary>
    public void MinusSum(InputField Textbox)
    {
        if (Textbox.text == string.Empty)
        {
            Textbox.text = 100.ToString();
        }
        else
        {
            Textbox.text = (int.Parse(Textbox.text) - 100).ToString();
        }
        SetTextureMaskSize();
    }

    /// <summary>
    /// 展示裁切产品
    /// </summary>
    /// <param name="texture">裁切产品的纹理</param>
    public void GetProduct(Texture2D texture)
    {
        // A null texture is ignored and leaves the previous image in place.
        if (texture != null)
        {
            // A new image starts at zoom step 1, and the crop fields start at the full image size,
            // so the first crop area covers the whole product.
            Scale = 1;
            Tex = texture;
            Width.text = Tex.width.ToString();
            Height.text = Tex.height.ToString();
            Product.GetComponent<RawImage>().texture = Tex;
            ProductSizeText.text = Tex.width.ToString() + "x" + Tex.height.ToString() + "(" + Scale.ToString() + ")";
            // The longer side is fitted to defaultTexSize and the shorter side keeps the ratio;
            // e.g. 1200x600 with 300 gives 300x150. The three tests cannot both hold, so exactly
            // one sets ProductW and ProductH.
            if (Tex.width == Tex.height)
            {
                ProductW = defaultTexSize;
                ProductH = defaultTexSize;
                Product.sizeDelta = new Vector2(ProductW, ProductH);
            }
            if (Tex.width > Tex.height)
            {
                ProductW = defaultTexSize;
                ProductH = (float)(defaultTexSize * Tex.height) / (float)(Tex.width);
                Product.sizeDelta = new Vector2(ProductW, ProductH);
            }
            if (Tex.width < Tex.height)
            {
                ProductH = defaultTexSize;
                ProductW = (float)(defaultTexSize * Tex.width) / (float)(Tex.height);
                Product.sizeDelta = new Vector2(ProductW, ProductH);
            }
            SetTextureMaskSize();
        }
    }

    /// <summary>
    /// 设置地砖（纹理）
    /// </summary>
    public void SetFoorTex()
    {
        // A size of 0, which the minus buttons can reach, is refused like an empty one: it has
        // no pixels to crop.
        if (Product.GetComponent<RawImage>().texture != null && Width.text != string.Empty && Height.text != string.Empty && Width.text != "0" && Height.text != "0")
        {
            // An offset stays 0 when the crop area spans the whole product on that axis, which
            // skips float rounding for a full-width or full-height crop.
            int x = 0;
            int y = 0;
            if (Area.sizeDelta.x != ProductW)
            {
                // The formula treats Area.anchoredPosition as an offset from the product centre
                // and turns its left edge into pixels. Example: ProductW 300, Tex.width 1200, Area
                // width 150 at x = 30 gives (150 + 30 - 75) * 1200 / 300 = 420.
                x = Mathf.FloorToInt((ProductW/2f+Area.anchoredPosition.x - Area.sizeDelta.x/2) * Tex.width / ProductW);
            }
            if (Area.sizeDelta.y != ProductH)
            {
                // Same conversion for the bottom edge; GetPixels counts y from the bottom of the
                // texture, and UI y grows upward, so both agree.
                y = Mathf.FloorToInt((ProductH / 2f + Area.anchoredPosition.y - Area.sizeDelta.y / 2) * Tex.height / ProductH);
            }
            // Rounding can push the block a pixel past the edge, so it is pulled back to end at
            // the texture edge; negatives are then set to 0.
            if (x + int.Parse(Width.text) > Tex.width)
            {
                x = Tex.width - int.Parse(Width.text);
            }
            if (y + int.Parse(Height.text) > Tex.height)
            {
                y = Tex.height - int.Parse(Height.text);
            }
            if (x < 0)
            {
                x = 0;
            }
            if (y < 0)
            {
                y = 0;
            }
            // GetPixels and SetPixels need a readable source texture; the copy has the source
            // format and no mipmaps.
            Texture2D tex = new Texture2D(int.Parse(Width.text),int.Parse(Height.text),Tex.format,false);
            tex.anisoLevel = 16;
            tex.filterMode = FilterMode.Trilinear;
            tex.SetPixels(Tex.GetPixels(x, y, int.Parse(Width.text), int.Parse(Height.text)));
            tex.Apply();

            // For a file or camera image the user is asked whether to upload. OK hands the texture
            // to UpLoadPhoto, which applies it after the request; Cancel applies it now under a
            // name built from "Default" and the current time.
            if (IsFromPhoto)//是否上传图片
            {
                UguiMessageBox.Show("提示", "是否需要上传到‘自定义产品’栏目中？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
                    {
                        if (Ubtn == UguiMessageButton.OK)
                        {
                            StartCoroutine(UpLoadPhoto(tex));
                        }
                        else
                        {
                            TextureController.UserTexture.SelectTextureName = "Default" + DateTime.Now.ToString("yyyyMMddHHmmss");
                            TextureController.UserTexture.SetSelectTexture(tex, tex.width, tex.height);
                            tex = null;
                            Resources.UnloadUnusedAssets();

                            if (TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == ProductModel.Cutting)//是否是异形
                            {
                                //重置异形地砖大小及位置
                                UIController.UIObject.Irregular_Show();
                            }
                        }
                        // The flag is cleared only once the dialog is answered, whichever button
                        // was pressed.
                        IsFromPhoto = false;
                    });
            }
            else
            {
                // This path does not set SelectTextureName, so TextureController keeps whatever
                // name it already held.
                TextureController.UserTexture.SetSelectTexture(tex, tex.width, tex.height);
                // Clearing the local only drops this method's reference; the texture stays in use
                // by TextureController.
                tex = null;
                Resources.UnloadUnusedAssets();

                if (TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == ProductModel.Cutting)//是否是异形
                {
                    //重置异形地砖大小及位置
                    UIController.UIObject.Irregular_Show();
                }
            }
        }
    }

    //上传图片到网络中
    IEnumerator UpLoadPhoto(Texture2D BigTexture)
    {
        // The waiting box is shown and one frame is yielded so it can draw before the JPEG
        // encoding below.
        UguiWaitingBox.Show("图片上传中...");
        yield return null;
        float width = BigTexture.width;
        float height = BigTexture.height;
        // The thumbnail's longer side becomes 240 with the ratio kept: 1200x600 gives 240x120, and
        // a square image takes the else branch and becomes 240x240.
        if (width > height)
        {
            height = height * 240 / width;
            width = 240;
        }
        else
        {
            width = width * 240 / height;
            height = 240;
        }

        Texture2D MinTexture = GlobeClass.ApplyTextureByScale(BigTexture, Mathf.FloorToInt(width), Mathf.FloorToInt(height));
        // The per-user folder is created before the request so the reply's files can be written
        // into it.
        string dirPath = GlobeClass.GetApp_FilePath() + "/user/" + UserDataHelper.User_Name;

        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
        // The form sends both images as JPEG at quality 100, plus a size string built from the
        // pixel dimensions with an "mm" suffix.
        WWWForm message = new WWWForm();
        message.AddField("a", "saveproduct");
        message.AddBinaryData("thumb", BigTexture.EncodeToJPG(100));
        message.AddBinaryData("minthumb", MinTexture.EncodeToJPG(100));
        message.AddField("size",BigTexture.width.ToString()+"X"+BigTexture.height.ToString()+"mm");
        message.AddField("name", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        // Yielding the WWW object waits until the request finishes.
        yield return NetworkObject;
        UguiWaitingBox.Close();
        // A reply of "-1" means failure and "-2" means the upload limit was reached. Any other
        // reply is split on '*' into the cid, the title, the full image file name and the
        // thumbnail file name. On a network error nothing is saved, but the texture is still
        // applied below.
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            if (NetworkObject.text == "-1")
            {
                UguiMessageBox.Show("提示", "图片上传失败！");
            }
            else if (NetworkObject.text == "-2")
            {
                UguiMessageBox.Show("提示", "上传数量已超过上限，请删除一部分再重新上传！");
            }
            else
            {
                string[] Rulest = NetworkObject.text.Split('*');
                // Files are written only when there are exactly four parts and both names resolve
                // inside the user folder.
                if (Rulest.Length==4 && IsInsideFolder(dirPath, Rulest[2]) && IsInsideFolder(dirPath, Rulest[3]))
                {
                    // The local copies use EncodeToJPG's default quality, not the 100 used for the
                    // upload.
                    File.WriteAllBytes(dirPath + "/" + Rulest[2], BigTexture.EncodeToJPG());  //图片保存到本地路径
                    File.WriteAllBytes(dirPath + "/" + Rulest[3], MinTexture.EncodeToJPG());  //图片保存到本地路径

                    // The cid becomes the texture name, which is later set as SelectTextureName.
                    BigTexture.name = Rulest[0];

                    Resources.UnloadUnusedAssets();
                    // When the file exists, an xml element is appended under the note root.
                    // XmlResolver is null, so loading does not fetch external resources, and
                    // SetAttribute escapes the values itself.
                    if (File.Exists(dirPath + "/products_content.xml"))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(dirPath + "/products_content.xml");
                        XmlNode root = xmlDoc.SelectSingleNode("note");
                        XmlElement xe1 = xmlDoc.CreateElement("xml");
                        xe1.SetAttribute("src",Rulest[3]);   //图片名字
                        xe1.SetAttribute("puthumb",Rulest[2]);   //图片名字
                        xe1.SetAttribute("parentid",GlobeClass.UserProductPid);   //图片类型(课件) 
                        xe1.SetAttribute("cid", Rulest[0]);   //cidid 
                        xe1.SetAttribute("title", Rulest[1]);   //图片名字
                        xe1.SetAttribute("ptitle", "自定义产品");   //图片类型(课件)
                        xe1.SetAttribute("size", BigTexture.width.ToString() + "X" + BigTexture.height.ToString() + "mm");    //图片尺寸大小(宽X高)
                        root.AppendChild(xe1);
                        xmlDoc.Save(dirPath + "/products_content.xml");
                    }
                    else
                    {
                        // The new file is built by replacing the word content in the template with
                        // a single self-closing element.
                        string xmlText = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><note>content</note>";
                        // The server's values are escaped so a quote or markup in them stays text.
                        string content = "<xml src='" + SecurityElement.Escape(Rulest[3]) + "' puthumb='" + SecurityElement.Escape(Rulest[2]) + "' parentid='" + GlobeClass.UserProductPid + "' cid='" + SecurityElement.Escape(Rulest[0]) + "' title='" + SecurityElement.Escape(Rulest[1]) + "' ptitle='自定义产品' size='" + BigTexture.width.ToString() + "X" + BigTexture.height.ToString() + "mm'" + " />";
                        File.WriteAllText(dirPath + "/products_content.xml", xmlText.Replace("content", content));    //内容保存到本地路径
                    }
                    // The cached product list is reset before the product panel refreshes, so the
                    // new entry is read from the file.
                    GlobeClass.ResetProductContent();
                    LoadProduct.LoadProductObject.GetComponent<LoadProduct>().RefreshUserProduct();
                }
            }
        }
        // Runs in every outcome, including a failed upload or a network error, so the cropped
        // texture is always applied.
        TextureController.UserTexture.SelectTextureName = BigTexture.name;
        TextureController.UserTexture.SetSelectTexture(BigTexture, BigTexture.width, BigTexture.height);
        BigTexture = null;
        Resources.UnloadUnusedAssets();

        if (TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == ProductModel.Cutting)//是否是异形
        {
            //重置异形地砖大小及位置
            UIController.UIObject.Irregular_Show();
        }
    }

    /// <summary>
    /// 判断文件名拼接后的路径是否仍位于指定目录之内
    /// </summary>
    private static bool IsInsideFolder(string folder, string fileName)
    {
        // An empty or null name is refused outright.
        if (string.IsNullOrEmpty(fileName))
        {
            return false;
        }
        // A single trailing separator is forced, so a folder ending in bob does not also accept a
        // sibling such as bob2.
        string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // GetFullPath resolves parts like "..", so "../x.jpg" lands outside the folder and fails
        // the prefix test. A rooted name makes Combine return that name, which also fails.
        string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
        // The prefix test ignores case.
        return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 设置专封
    /// </summary>
    public void ZhuanfengSize_Change(Toggle Tog)
    {
        // Toggle groups also report toggles switching off; only the one turned on acts. Its
        // GameObject name must be an integer index into ZhuanfengList, or int.Parse throws.
        if (Tog.isOn)
        {
            if (ModeStaticClass.ModeClass.Floor_zf.Length > 0)
            {
                foreach (GameObject child in ModeStaticClass.ModeClass.Floor_zf)
                {
                    child.GetComponent<MeshRenderer>().material.mainTexture = ZhuanfengList[int.Parse(Tog.name)];
                }
            }
            if (ModeStaticClass.ModeClass.Wall_zf.Length > 0)
            {
                foreach (GameObject child in ModeStaticClass.ModeClass.Wall_zf)
                {
                    child.GetComponent<MeshRenderer>().material.mainTexture = ZhuanfengList[int.Parse(Tog.name)];
                }
            }
            // Only the Pinhua controller receives the pattern texture; the index is kept in
            // ZhuanfengIndex.
            PinhuaController.UserController.Zhuanfeng = ZhuanfengList[int.Parse(Tog.name)];//设置拼花地砖的专封纹理
            ZhuanfengIndex = int.Parse(Tog.name);
        }
    }

    /// <summary>
    /// 设置专封的颜色
    /// </summary>
    public void ZhuanfengColor_Change(Toggle Tog)
    {
        // The toggle name indexes ZhuanfengColor in the same way. The color goes to the floor and
        // wall objects and to the Pinhua, Convention and Irregular controllers.
        if (Tog.isOn)
        {
            if (ModeStaticClass.ModeClass.Floor_zf.Length > 0)
            {
                foreach (GameObject child in ModeStaticClass.ModeClass.Floor_zf)
                {
                    child.GetComponent<MeshRenderer>().material.color = ZhuanfengColor[int.Parse(Tog.name)];
                }
            }
            if (ModeStaticClass.ModeClass.Wall_zf.Length > 0)
            {
                foreach (GameObject child in ModeStaticClass.ModeClass.Wall_zf)
                {
                    child.GetComponent<MeshRenderer>().material.color = ZhuanfengColor[int.Parse(Tog.name)];
                }
            }

            PinhuaController.UserController.ZhuanfengColor = ZhuanfengColor[int.Parse(Tog.name)];//设置拼花地砖的专封颜色
            ConventionController.UserConvention.ZhuanFengColor = ZhuanfengColor[int.Parse(Tog.name)];//设置普通地砖的专封颜色
            IrregularController.UserIrregular.ZhuanFengColor = ZhuanfengColor[int.Parse(Tog.name)];//设置异形地砖的专封颜色
            ZhuanfengColorIndex = int.Parse(Tog.name);
        }
    }
    
    /// <summary>
    /// 清空裁切操作中产生的内存资源的消耗
    /// </summary>
    public void DisMemory()
    {
        // ProductW and ProductH are left as they are; the next GetProduct recomputes them.
        Product.GetComponent<RawImage>().texture = null;
        Tex = null;

        Area.sizeDelta = new Vector2(0, 0);
        Area.anchoredPosition = new Vector2(0, 0);

        // Clearing the flag keeps a later crop of a non-photo image from offering an upload.
        IsFromPhoto = false;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 裁切完后图片旋转 为适应不同的定制摆放方式
    /// 1、判断纹理的原有长宽比例
    /// </summary>
    public void RotationImage(Button Btn)
    {
        // The button's name picks the direction, and any other name does nothing. Tex must already
        // be set.
        switch (Btn.name)
        {
            case "RightRotation":
                StartCoroutine(RotationTextureRight(Tex));//顺时针旋转90度
                break;
            case "LeftRotation":
                StartCoroutine(RotationTextureLeft(Tex));//逆时针旋转90度
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 纹理顺时针旋转90度
    /// </summary>
    /// <param name="Texture"></param>
    /// <returns></returns>
    IEnumerator RotationTextureRight(Texture2D Texture)
    {
        // One frame is yielded first, then every pixel is copied in a single frame into a texture
        // with width and height swapped.
        yield return null;
        int width = Texture.width;
        int height = Texture.height;
        Texture2D NewTexture2d = new Texture2D(height, width, Texture.format, false);
        int x_start = 0;
        while (x_start < height)
        {
            int y_start = 0;
            while (y_start < width)
            {
                // New (x, y) takes old (width-1-y, x); on a 3x2 image the bottom-left pixel (0,0)
                // lands at (0,2), the top-left of the 2x3 result, which is a clockwise turn.
                NewTexture2d.SetPixel(x_start, y_start, Texture.GetPixel(width - y_start - 1, x_start));
                y_start++;
            }
            x_start++;
        }
        NewTexture2d.Apply();

        // Rotation keeps the zoom step; RefreshProduct refits the display and resets the crop to
        // the full rotated size.
        Tex = NewTexture2d;
        RefreshProduct();
    }

    /// <summary>
    /// 纹理逆时针旋转90度
    /// </summary>
    /// <param name="Texture"></param>
    IEnumerator RotationTextureLeft(Texture2D Texture)
    {
        yield return null;
        int width = Texture.width;
        int height = Texture.height;
        Texture2D NewTexture2d = new Texture2D(height, width, Texture.format, false);
        int x_start = 0;
        while (x_start < height)
        {
            int y_start = 0;
            while (y_start < width)
            {
                // New (x, y) takes old (y, height-1-x); on a 3x2 image the bottom-left pixel lands
                // at (1,0), the bottom-right of the result, which is a counter-clockwise turn.
                NewTexture2d.SetPixel(x_start, y_start, Texture.GetPixel(y_start, height - x_start - 1));
                y_start++;
            }
            x_start++;
        }
        NewTexture2d.Apply();

        Tex = NewTexture2d;
        RefreshProduct();
    }

    /// <summary>
    /// Refits the display for the current Tex the same way as GetProduct, but keeps Scale and shows
    /// it in the size text.
    /// </summary>
    private void RefreshProduct()
    {
        Width.text = Tex.width.ToString();
        Height.text = Tex.height.ToString();
        Product.GetComponent<RawImage>().texture = Tex;
        ProductSizeText.text = Tex.width.ToString() + "x" + Tex.height.ToString() + "(" + Scale.ToString() + ")";
        if (Tex.width == Tex.height)
        {
            ProductW = defaultTexSize;
            ProductH = defaultTexSize;
            Product.sizeDelta = new Vector2(ProductW, ProductH);
        }
        if (Tex.width > Tex.height)
        {
            ProductW = defaultTexSize;
            ProductH = (float)(defaultTexSize * Tex.height) / (float)(Tex.width);
            Product.sizeDelta = new Vector2(ProductW, ProductH);
        }
        if (Tex.width < Tex.height)
        {
            ProductH = defaultTexSize;
            ProductW = (float)(defaultTexSize * Tex.width) / (float)(Tex.height);
            Product.sizeDelta = new Vector2(ProductW, ProductH);
        }
        SetTextureMaskSize();
    }

    //放大
    public void Enlarge()
    {
        // Scale steps 1, 2 and 3. Each step resizes the current Tex by Scale/(Scale-1): a
        // 1000-wide image becomes 2000 at step 2 (x2), then 3000 at step 3 (x1.5). Each step
        // resamples the previous result, not the first image.
        if (Scale < 3)
        {
            Scale = Scale + 1;
            int width = Mathf.FloorToInt(Tex.width / (Scale - 1) * Scale);   //做成按键档位用，每次放大乘以倍率单位（放大倍率）
            int height = Mathf.FloorToInt(Tex.height / (Scale - 1) * Scale);   //做成按键档位用，每次放大乘以倍率单位（放大倍率）
            Tex = GlobeClass.ApplyTextureByScale(Tex, width, height);
            RefreshProduct();
        }
    }
    //缩小
    public void Narrow()
    {
        // Steps back down by Scale/(Scale+1): 3000 becomes 2000 (x2/3), then 1000 (x1/2).
        // FloorToInt can drop a pixel on odd sizes.
        if (Scale >1)
        {
            Scale = Scale - 1;
            int width = Mathf.FloorToInt(Tex.width / (Scale +1) * Scale);   //做成按键档位用，每次缩小乘以倍率单位
            int height = Mathf.FloorToInt(Tex.height / (Scale +1) * Scale);   //做成按键档位用，每次缩小乘以倍率单位
            Tex = GlobeClass.ApplyTextureByScale(Tex, width, height);
            RefreshProduct();
        }
    }
}

/// <summary>
/// 裁切区域的移动，限制区域在产品区域范围之内
/// </summary>
public class CutRectMove : MonoBehaviour
{
    public RectTransform CutRect;

    private Vector2 Size;
    private float x;
    private float y;

    public void ChangeValue()
    {
        // Does nothing until a product texture is shown.
        if (CutController.UserCut.Product.GetComponent<RawImage>().texture != null)
        {
            Size = GetComponent<RectTransform>().sizeDelta;
            x = CutRect.anchoredPosition.x;
            y = CutRect.anchoredPosition.y;
            // The crop rect's centre may move at most half the size difference from the centre of
            // this object's rect. Example: product 300x150, crop 150x150 gives x in -75..75 and y
            // fixed at 0.
            if (CutRect.anchoredPosition.x > (Size.x - CutRect.sizeDelta.x) / 2)
            {
                x = (Size.x - CutRect.sizeDelta.x) / 2;
            }
            if (CutRect.anchoredPosition.x < -(Size.x - CutRect.sizeDelta.x) / 2)
            {
                x = -(Size.x - CutRect.sizeDelta.x) / 2;
            }
            if (CutRect.anchoredPosition.y > (Size.y - CutRect.sizeDelta.y) / 2)
            {
                y = (Size.y - CutRect.sizeDelta.y) / 2;
            }
            if (CutRect.anchoredPosition.y < -(Size.y - CutRect.sizeDelta.y) / 2)
            {
                y = -(Size.y - CutRect.sizeDelta.y) / 2;
            }
            CutRect.anchoredPosition = new Vector2(x, y);
        }
    }
}

/// <summary>
/// InputText文本输入框的上下限值
/// </summary>
public class InputValueMax : MonoBehaviour {
    public Button AddButton;
    public Button MinusButton;

    private InputField TextBox;

	// Use this for initialization
	void Start () {
        TextBox = GetComponent<InputField>();
	}
	
	// Update is called once per frame
	void Update () {
        // Each frame both buttons are re-enabled, then the text is clamped to 0..10000 and the
        // button at the reached limit is disabled.
        AddButton.interactable = MinusButton.interactable = true;
        if (TextBox.text != string.Empty)
        {
            if (int.Parse(TextBox.text) >= 10000)
            {
                TextBox.text = 10000.ToString();
                AddButton.interactable = false;
            }
            if (int.Parse(TextBox.text) <= 0)
            {
                TextBox.text = 0.ToString();
                MinusButton.interactable = false;
            }
        }
	}

    /// <summary>
    /// Steps by 100 without clamping; Update clamps on the next frame. An empty field becomes 100
    /// for both buttons.
    /// </summary>
    public void AddSum()
    {
        if (TextBox.text == string.Empty)
        {
            TextBox.text = 100.ToString();
        }
        else
        {
            TextBox.text = (int.Parse(TextBox.text) + 100).ToString();
        }
    }
    public void MinusSum()
    {
        if (TextBox.text == string.Empty)
        {
            TextBox.text = 100.ToString();
        }
        else
        {
            TextBox.text = (int.Parse(TextBox.text) - 100).ToString();
        }
    }
}

/// <summary>
/// 加载图片和打开摄像头
/// </summary>
public class LoadPhothAndCamera : MonoBehaviour
{
    public Toggle CutButton;

    /// <summary>
    /// 打开本地相册
    /// </summary>
    public void OpenPhotos_Click(GameObject btn)
    {
        // The second character of UserDataHelper.Permissions must be "1"; Substring throws if the
        // string is shorter than two characters. Otherwise the user is asked whether to open
        // GlobeClass.UpdateUrl.
        if (UserDataHelper.Permissions.Substring(1, 1) == "1")
        {
            OpenFile_Click();
        }
        else
        {
            UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.OK)
                {
                    Application.OpenURL(GlobeClass.UpdateUrl);
                }
            });
        }
    }

    public void OpenFile_Click()
    {
        // The same permission check repeats here, since this handler can also be wired to a button
        // directly.
        if (UserDataHelper.Permissions.Substring(1, 1) == "1")
        {
            OpenFileName ofn = new OpenFileName();
            // The struct size must be the marshalled size. The path and title buffers are 256 and
            // 64 characters, with their lengths passed alongside, and the filter holds
            // NUL-separated pairs of label and pattern.
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = "图像文件(JPEG)\0*.jpg\0" + "图像文件(PNG)\0*.png\0";
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.initialDir = UnityEngine.Application.dataPath;//默认路径
            ofn.title = "打开文件";
            ofn.defExt = "jpg|png";//显示文件的类型
            ofn.flags = 0x00000008;//OFN_NOCHANGEDIR
            if (WindowsApi.OpenFileName(ofn))
            {
                string Fpath = ofn.file;
                if (Fpath != string.Empty)
                {
                    // The 1x1 size is only a start; LoadImage replaces size and pixels with the
                    // decoded JPEG or PNG.
                    Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                    texture.LoadImage(File.ReadAllBytes(Fpath)); //使用外部路径找到图片
                    texture.anisoLevel = 16;
                    texture.filterMode = FilterMode.Trilinear;
                    if (texture != null)
                    {
                        // IsFromPhoto must be set before GetProduct, since SetFoorTex reads it
                        // later to offer the upload.
                        CutButton.isOn = true;
                        CutController.IsFromPhoto = true;
                        CutController.UserCut.GetProduct(texture);//上传图片
                        texture = null;
                        Resources.UnloadUnusedAssets();
                    }
                }
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.OK)
                {
                    Application.OpenURL(GlobeClass.UpdateUrl);
                }
            });
        }
    }
	
	/// <summary>
    /// 打开摄像头
    /// </summary>
    public void OpenCamera_Click()
    {
        if (UserDataHelper.Permissions.Substring(1, 1) == "1")
        {
            StartCoroutine(TakePhoto());
        }
        else
        {
            UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.OK)
                {
                    Application.OpenURL(GlobeClass.UpdateUrl);
                }
            });
        }
    }

    /// <summary>
    /// 拍照：取摄像头的第一帧作为图片
    /// </summary>
    IEnumerator TakePhoto()
    {
        // 600x600 is only a request; the device may deliver another size.
        WebCamTexture CameraTexture = new WebCamTexture(600, 600);
        CameraTexture.Play();
        // Width and height are valid only once a frame has arrived.
        while (!CameraTexture.didUpdateThisFrame)
        {
            yield return 0;
        }
        Texture2D texture = new Texture2D(CameraTexture.width, CameraTexture.height, TextureFormat.RGB24, false);
        texture.SetPixels32(CameraTexture.GetPixels32());
        texture.Apply();
        // The camera is stopped after copying, so only this one frame is kept.
        CameraTexture.Stop();
        CutButton.isOn = true;
        CutController.IsFromPhoto = true;
        CutController.UserCut.GetProduct(texture);//上传图片
    }
}

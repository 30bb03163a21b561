/*
 * Shared static helpers for the app. They keep cached XML node lists for product menus, product
 * content and scene types. They build folders under Application.persistentDataPath and create them
 * on demand, copy and rescale textures, and do small conversions for screen scale, vectors,
 * web-view insets, MD5 and URL parameters. The folder getters read UserDataHelper.User_Name or
 * UserDataHelper.Brand at call time, so those must be set first. The texture helpers read pixels
 * with GetPixels or GetPixelBilinear, so source textures must be readable.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Awesomium.Unity;
using Awesomium.Core;
using System.Data;
using System.Globalization;

public class GlobeClass : MonoBehaviour
{
    /// <summary>
    /// Cached children of the "note" root of products_menu.xml; null until SetProductMenuAndContent
    /// first loads it.
    /// </summary>
    public static XmlNodeList ProductMenuNodes;
    /// <summary>
    /// Brand product nodes followed by any user product nodes; null until loaded, and replaced as a
    /// whole by ResetProductContent.
    /// </summary>
    public static XmlNodeList ProductNodes;
    /// <summary>
    /// Children of the "note" root of typeclass.xml, filled by GetSceneType.
    /// </summary>
    public static XmlNodeList SceneTypeNodes;
    public static bool IsTouch = false;
    /// <summary>
    /// Evaluated once when the class is first initialized, so it holds the user name of that moment
    /// with "u" in front.
    /// </summary>
    public static string UserProductPid = "u" + UserDataHelper.User_Name;

    public static Hashtable SceneClicks = new Hashtable();

    //判断程序进入方式，是ipad客户端或者pc自助机
    public static LoginController.AppTypeEnum App_Type = LoginController.AppTypeEnum.IpadAppStore;

    /// <summary>
    /// Built on each read, so it names the user who is logged in.
    /// </summary>
    public static string UpdateUrl { get { return "http://app.tileshowroom.example/front/?m=api&a=updatepermissions&username=" + UserDataHelper.User_Name; } }

    /// <summary>
    /// Loads each cache only while it is null, so repeat calls do no file work. The brand's
    /// products_content.xml must exist and have a "note" root. The user's copy is optional; its
    /// children are appended after the brand nodes, so brand products come first. Example: 3 brand
    /// nodes plus 2 user nodes give 5 nodes, the user ones at indexes 3 and 4.
    /// </summary>
    public static void SetProductMenuAndContent()
    {

        if (ProductMenuNodes == null)
        {
            XmlDocument xmlDoc_Menu = new XmlDocument();
            xmlDoc_Menu.Load(GetXml_Path() + "/products_menu.xml");
            ProductMenuNodes = xmlDoc_Menu.SelectSingleNode("note").ChildNodes;
        }

        if (ProductNodes == null)
        {
            XmlDocument xmlDoc_Content = new XmlDocument();
            xmlDoc_Content.Load(GetXml_Path()+ "/products_content.xml");
            if (File.Exists(GetUserProduct_Path() + "/products_content.xml"))
            {
                XmlDocument UserXmlDoc_Content = new XmlDocument();
                UserXmlDoc_Content.Load(GetUserProduct_Path() + "/products_content.xml");
                foreach (XmlNode node in UserXmlDoc_Content.SelectSingleNode("note").ChildNodes)
                {
                    // ImportNode is needed because a node from one XmlDocument cannot be appended
                    // to another; passing true copies its whole subtree.
                    XmlNode newnode = xmlDoc_Content.ImportNode(node, true);  
                    xmlDoc_Content.SelectSingleNode("note").AppendChild(newnode);
                }
            }
            ProductNodes = xmlDoc_Content.SelectSingleNode("note").ChildNodes;
        }
    }

    /// <summary>
    /// Same merge as in SetProductMenuAndContent, but it always reloads both files and replaces
    /// ProductNodes, leaving ProductMenuNodes as it is.
    /// </summary>
    public static void ResetProductContent()
    {
        XmlDocument xmlDoc_Content = new XmlDocument();
        xmlDoc_Content.Load(GetXml_Path() + "/products_content.xml");
        if (File.Exists(GetUserProduct_Path() + "/products_content.xml"))
        {
            XmlDocument UserXmlDoc_Content = new XmlDocument();
            UserXmlDoc_Content.Load(GetUserProduct_Path() + "/products_content.xml");
            foreach (XmlNode node in UserXmlDoc_Content.SelectSingleNode("note").ChildNodes)
            {
                XmlNode newnode = xmlDoc_Content.ImportNode(node, true);
                xmlDoc_Content.SelectSingleNode("note").AppendChild(newnode);
            }
        }
        ProductNodes = xmlDoc_Content.SelectSingleNode("note").ChildNodes;
    }

    /// <summary>
    /// Height of the screen when its width is scaled to 1024 units, e.g. 2048x1536 gives 1536 × 0.5
    /// = 768.
    /// </summary>
    public static float GetScaleSceneHeight()
    {
        return Screen.height * (1024f / Screen.width);
    }

    /// <summary>
    /// Accepts the "(x, y, z)" form that Vector3.ToString writes, with dot decimals whatever the
    /// device's culture.
    /// </summary>
    public static Vector3 StringToVector3(string text)
    {
        // "(1.0, 2.0, 3.0)" splits into "1.0", " 2.0", " 3.0", and float.Parse accepts the leading
        // spaces. Fewer than three parts throws IndexOutOfRangeException; extra parts are ignored.
        string[] xyz = text.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');  
        return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));  
    }

    /// <summary>
    /// Same parsing as StringToVector3, reading only the first two components.
    /// </summary>
    public static Vector2 StringToVector2(string text)
    {
        string[] xyz = text.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');  
        return new Vector2(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture)); 		
    }

    public static string GetUserProduct_Path()
    {
        // Each path getter creates its folder, with any missing parents, when absent, and returns
        // the path without a trailing slash so callers append "/name".
        if (!Directory.Exists(Application.persistentDataPath + "/Files/user/" + UserDataHelper.User_Name))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Files/user/" + UserDataHelper.User_Name);
        }
        return Application.persistentDataPath + "/Files/user/" + UserDataHelper.User_Name;
    }

    public static string GetHelp_Path()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/Files/help"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Files/help");
        }
        return Application.persistentDataPath + "/Files/help";
    }

    /// <summary>
    /// Lives under /User/&lt;user&gt;/&lt;brand&gt;, so each user keeps separate data per brand.
    /// </summary>
    public static string GetZDYHP_Path()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZDYHP"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZDYHP");
        }
        return Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZDYHP";
    }

    public static string GetZJBDX_Path()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZJBDX"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZJBDX");
        }
        return Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZJBDX";
    }

    public static string GetUserPlan_Path()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan");
        }
        return Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan";
    }

	public static string GetScene_Path()
	{
		if (!Directory.Exists(Application.persistentDataPath + "/Files/scene")) {
			Directory.CreateDirectory(Application.persistentDataPath+"/Files/scene");
		}
		return Application.persistentDataPath + "/Files/scene";
	}

	public static string GetProduct_Path()
	{
		if (!Directory.Exists(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/uploadfile")) {
			Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/uploadfile");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/uploadfile";
	}

	public static string GetXml_Path()
	{

        // The brand folder from which this class reads products_menu.xml and products_content.xml.
        if (!Directory.Exists(Application.persistentDataPath + "/Files/" + UserDataHelper.Brand + "/xml"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Files/" + UserDataHelper.Brand + "/xml");
        }

		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/xml";
	}

	//返回Files文件夹路径
	public static string GetApp_FilePath()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files");
		}
		return Application.persistentDataPath + "/Files";
	}

	//返回缓存文件夹，存储临时路径
	public static string GetApp_Temp()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/Temp")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/Temp");
		}
		return Application.persistentDataPath + "/Files/Temp";
	}

	//返回品牌文件夹路径
	public static string GetBrand_FilePath()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand)) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand);
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand;
	}

    //返回用户文件夹路径
    public static string GetUser_FilePath()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/User/" + UserDataHelper.User_Name);
        }
        return Application.persistentDataPath + "/User/" + UserDataHelper.User_Name;
    }

	//返回拼花图片路径
	public static string GetPinhuaImage_Path()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Pinhua")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Pinhua");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Pinhua";
	}

	//返回花片图片路径
	public static string GetHuapianImage_Path()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Huapian")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Huapian");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Huapian";
	}

	//返回自建背景墙图片路径
	public static string GetZjbdxImage_Path()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/ZjBdx")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/ZjBdx");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/ZjBdx";
	}

	//返回异形图片路径
	public static string GetIrregularImage_Path()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Irregular")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Irregular");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Irregular";
	}

	//返回常规图片路径
	public static string GetConventionImage_Path()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Convention")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Convention");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Convention";
	}

	//返回assetbundle路径
	public static string GetAssetBunlde_Path()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldes")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldes");
		}
		return Application.persistentDataPath + "/Files/"+UserDataHelper.Brand+"/assetbunldes";
	}

	public static void GetSceneType()
	{
		XmlDocument xmlDoc = new XmlDocument ();
		// Reads from the same folder GetXml_Path returns but only ensures the brand folder exists;
		// a missing typeclass.xml makes Load throw.
		xmlDoc.Load (GlobeClass.GetBrand_FilePath ()+"/xml/typeclass.xml");
		GlobeClass.SceneTypeNodes = xmlDoc.SelectSingleNode ("note").ChildNodes;
	}

	public static Texture2D ApplyTextureByTexture(Texture2D tex)
	{
		// Copies the pixels into a new non-mipmapped texture of the same size and format, with
		// trilinear filtering and anisotropic level 16; the source is left unchanged.
		int width = tex.width;
		int height = tex.height;
		Texture2D image = new Texture2D (width, height, tex.format, false);
		image.anisoLevel = 16;
		image.filterMode = FilterMode.Trilinear;
		Color[] pixels = tex.GetPixels (0, 0, width, height);
		image.SetPixels (pixels);
		image.Apply ();
		return image;
	}

    public static Texture2D ApplyTextureOfMips(Texture2D tex)
    {
        int width = tex.width;
        int height = tex.height;
        // Like ApplyTextureByTexture but with mipmaps; Apply builds the mip chain, and the -1.5
        // bias makes sampling pick sharper, larger mip levels.
        Texture2D image = new Texture2D(width, height, tex.format, true);
        image.anisoLevel = 16;
        image.filterMode = FilterMode.Trilinear;
        image.mipMapBias = -1.5f;
        Color[] pixels = tex.GetPixels(0, 0, width, height);
        image.SetPixels(pixels);
        image.Apply();
        return image;
    }

	public static Texture2D ApplyTextureByTextureOfMips(Texture2D tex)
	{
        // Resizes by PinhuaScale before copying with mipmaps, e.g. a 512x256 texture on a
        // 1024-wide screen becomes 256x128; on wider screens the size is kept.
        int width =Mathf.FloorToInt(tex.width*PinhuaScale());
        int height =Mathf.FloorToInt(tex.height*PinhuaScale());
        return ApplyTextureByScale(tex, width, height, true);
	}

    public static float PinhuaScale()
    {
        // 0.5 for screens up to 1024 pixels wide, 1 for wider ones.
        float screenScale = Screen.width / 1024f;
        if (screenScale <= 1)
        {
            return 0.5f;
        }
        return 1f;
    }

	public static float IrregularScale()
	{
		// 2 for screens up to 1024 pixels wide, 1.5 for wider ones.
		float screenScale = Screen.width / 1024f;
		if (screenScale <= 1) {
			return 2;
		}
		return 1.5f;
	}

	public static Sprite CreatSprite(Texture2D tex,int w,int h)
	{
		// Fits the texture inside a w by h box, keeping its aspect ratio; the box is doubled on
		// 2048-wide screens. Example: a 400x200 texture with w=h=100 is wider than tall, so width
		// is 100 and height is floor(200*100/400) = 50. Square textures take w and h as given,
		// even when w and h differ.
		if (Screen.width == 2048) {
			w = 2 * w;
			h = 2 * h;
		}
		int width,height;
		if (tex.width > tex.height) {
			width = w;
			height = Mathf.FloorToInt((float)tex.height * w / tex.width);
		} else if (tex.width < tex.height) {
			height = h;
			width = Mathf.FloorToInt((float)tex.width * h / tex.height);
		} else {
			width = w;
			height = h;
		}

		Texture2D _t2d=ApplyTextureByScale(tex,width,height);
		_t2d.Apply();
		// The pivot (0,0) puts the sprite's origin at its bottom-left corner.
		return Sprite.Create(_t2d,new Rect(0,0,width,height),new Vector2(0,0));
	}

	// Scales texture
	public static Texture2D ApplyTextureByScale(Texture2D tex, int width, int height)
	{
		// Resamples with GetPixelBilinear at normalized coordinates j/width and i/height, calling
		// SetPixel once per output pixel, so the cost grows with the output size. The output has
		// no mipmaps and default filtering.
		Texture2D output = new Texture2D(width, height, tex.format, false);
		for (int i = 0; i < output.height; i++)
		{
			for (int j = 0; j < output.width; j++)
			{
					Color color = tex.GetPixelBilinear((float)j/(float)output.width, (float)i/(float)output.height);
					output.SetPixel(j, i, color);
			}
		}
		output.Apply();
		return output;
	}

	public static Texture2D ApplyTextureByScale(Texture2D tex, int width, int height,bool mips)
	{
		// Same resampling as the overload above, but it keeps the source name, sets anisotropic
		// level 16 and trilinear filtering, and with mips adds the -1.5 bias while Apply builds
		// the mip chain.
		Texture2D output = new Texture2D(width, height, tex.format, mips);
		output.name = tex.name;
		for (int i = 0; i < output.height; i++)
		{
			for (int j = 0; j < output.width; j++)
			{
				Color color = tex.GetPixelBilinear((float)j/(float)output.width, (float)i/(float)output.height);
				output.SetPixel(j, i, color);
			}
		}
		output.anisoLevel = 16;
        if (mips)
        {
            output.mipMapBias = -1.5f;
        }
		output.filterMode = FilterMode.Trilinear;
		output.Apply();
		return output;
	}

	public static Texture2D LoadTextureByPath(int width,int height,string path)
	{
		Texture2D tex;
		byte[] bytes;
		// LoadImage replaces the texture's size with the image's own, so width and height only
		// size the placeholder; a missing path makes ReadAllBytes throw.
		bytes=File.ReadAllBytes(path);
		tex=new Texture2D(width,height);
		tex.LoadImage(bytes);
		tex.Apply();
		return tex;
	}

	public static Texture2D LoadTextureByPath(string path)
	{
		Texture2D tex;
		byte[] bytes;
		bytes=File.ReadAllBytes(path);
		// The 1x1 placeholder is resized by LoadImage to the decoded image.
		tex=new Texture2D(1,1);
		tex.LoadImage(bytes);
		tex.Apply();
		return tex;
	}

	//根据屏幕大小变化获取uniwebview的大小
	public static UniWebViewEdgeInsets GetInsetsByHeight(UniWebViewEdgeInsets insets)
	{
		// Scales insets laid out for 1024x768 by screen height and centres that layout across the
		// width. Example: a 1366x768 screen gives scale 1 and a side margin of (1366-1024)/2 =
		// 171, so left 10 becomes 181; top and bottom are only scaled.
		float screenScale = UniWebViewHelper.screenHeight / 768f;
		UniWebViewEdgeInsets newInsets=insets;
		newInsets = new UniWebViewEdgeInsets (Mathf.FloorToInt(insets.top*screenScale), 
			Mathf.FloorToInt((UniWebViewHelper.screenWidth-1024*screenScale)/2+insets.left*screenScale), 
			Mathf.FloorToInt(insets.bottom*screenScale), 
			Mathf.FloorToInt((UniWebViewHelper.screenWidth-1024*screenScale)/2+insets.right*screenScale));
		return newInsets;
	}

	public static UniWebViewEdgeInsets GetInsetByWidth(UniWebViewEdgeInsets insets)
	{
		// Mirror of GetInsetsByHeight: scales by width against 1024 and adds the vertical centring
		// margin to top and bottom. Example: a 2048x1600 screen gives scale 2 and a margin of
		// (1600-1536)/2 = 32, so top 10 becomes 52.
		float screenScale = UniWebViewHelper.screenWidth / 1024f;
		UniWebViewEdgeInsets newInsets = insets;
		newInsets = new UniWebViewEdgeInsets (Mathf.FloorToInt((UniWebViewHelper.screenHeight-768*screenScale)/2+insets.top*screenScale), 
			Mathf.FloorToInt(insets.left*screenScale), 
			Mathf.FloorToInt((UniWebViewHelper.screenHeight-768*screenScale)/2+insets.bottom*screenScale), 
			Mathf.FloorToInt(insets.right*screenScale));
		return newInsets;
	}

    /// <summary>
    /// md5加密
    /// </summary>
    /// <param name="EncryptString"></param>
    /// <returns></returns>
    public static string MD5Encrypt(string EncryptString)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        string HashString = string.Empty;
        // Hashes the ASCII bytes of the string, so characters outside ASCII become '?' before
        // hashing. The result is 32 lowercase hex characters once BitConverter's dashes are
        // removed.
        HashString=BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(EncryptString))).Replace("-", string.Empty);
        return HashString.ToLower();
    }

	/// <summary>  
    /// 获取url链接参数  
    /// </summary>  
    /// <param name="Url">链接地址</param>  
    /// <param name="ParameterName">链接名称</param>  
    /// <returns></returns>  
    public static string GetUrlParameter(string Url,string ParameterName)  
    {  
        // ParameterName is put into the pattern unescaped; names match in any case and the value
        // keeps its own.
        Regex UrlRegex = new Regex("(?:^|\\?|&)" + ParameterName + "=([^&]*)(?:&|$)", RegexOptions.IgnoreCase);  
        // Example: for "a.html?id=7&x=1" and "ID", group 1 holds "7"; a name that is absent yields
        // an empty string.
        Match match = UrlRegex.Match(Url);   
  
        if (match.Success)  
            return match.Groups[1].Value;  
        else  
            return string.Empty;  
    }

	public static string EscapeURL (string path)
	{
		var os = Environment.OSVersion;
		var ver = os.Version;
		if (ver.Major == 5 && ver.Minor == 1) {
			return path;
		}
		return WWW.EscapeURL (path);
	}

	public static bool IsEnableVR()
	{
        // Always reports false.
        return false;
	}
}

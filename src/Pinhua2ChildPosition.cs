/*
 * Lays out a framed picture from named child pieces around a centre piece "centen" of size w by h.
 * Four corner pieces sit off the centre's corners, three strips run along each of its four edges,
 * and an overlay "centenzf" copies the centre's scale and tiling. Start looks the children up by
 * name, runs CalculationOfposition, sets shaders, and applies the controller's Zhuanfeng texture
 * and colour. CalculationOfposition derives every position, size and texture tiling from centen's
 * scale and the textures' sizes, then fits the BoxCollider to the outer bounds. Update polls every
 * frame and reruns layout, textures or overlay only when the values it checks no longer match.
 */
using UnityEngine;

/// <summary>
/// ∆¥ª≠±ﬂøÚŒª÷√¿‡£¨»Áπ˚…Ë÷√¡À¥Û ◊£¨±ﬂøÚœ‘ æ√¥¥Û£¨»Áπ˚√ª”–¥Û ◊£¨±ﬂøÚœ‘ æ––◊π÷–ƒ«√¥¥Û
/// </summary>
public class Pinhua2ChildPosition : MonoBehaviour
{
    #region ±ﬂøÚ£¨æ≠“¯£¨µ»
    //±ﬂøÚ£∫ º÷’ÁÂ›È±ﬂøÚ£¨À˘”–∆¥ª≠µƒ±ﬂøÚ◊€∫œ
    public Transform leftup; 
    /// <summary>
    /// Corner pieces keep whatever scale they have in the scene; layout only moves them and sets
    /// their tiling.
    /// </summary>
    public Transform rightup;
    public Transform leftbottom;
    public Transform rightbottom;
    public Transform centen;       //æ”÷Æ ÷ª≠±ﬂøÚ∏∏ÃÂ

    //æ≠“¯£∫¡¨Ω” ÷ª≠≥Ú’Îµƒ‰Û∑œ‘±£¨±ﬂøÚ£¨µ±◊€∫œ±ﬂøÚ¥Û“ª∞„∑≈≤ª œ¬   
    public Transform centenupleft;      //∏∏ÃÂ…œ”“∞¸
    public Transform centenupcenten;
    public Transform centenupright;

    public Transform centenbottomleft;          //∏∏ÃÂœ¬◊Û∞¸
    public Transform centenbottomcenten;
    public Transform centenbottomright;

    public Transform centenleftup;              //∏∏ÃÂ◊Û…œ∞¸
    public Transform centenleftcenten;
    public Transform centenleftbottom;

    public Transform centenrightup;             //∏∏ÃÂ”“…œ∞¸
    public Transform centenrightcenten;
    public Transform centenrightbottom;

    public Transform centenzf;                  //Ã˙º”◊€∫œÕÊæﬂ£¨ÕÊæﬂ≈–∂œ
    public static LayerMask huapianLayer;       //πÃ∂®µƒ◊€∫œÕÊæﬂ
    /// <summary>
    /// Width of the centre along local x; CalculationOfposition copies it into centen's x scale.
    /// </summary>
    public float w;                     //≥Ü∂
    /// <summary>
    /// Depth of the centre along local z, copied into centen's z scale.
    /// </summary>
    public float h;                     //øÌ∂»
    public Texture2D Zhuanjiao;         //ÃÂÕº ◊£¨±ﬂøÚ◊Ó÷’Œ™¡Ÿº§Ã˙º”,
    public Texture2D Bodaxian;          //»Áπ˚÷ª «“ª∏ˆÃÂÕº£¨–ß¬ ÃÂ∫‹µÕ£¨±ﬂøÚ»“»ÈÕ®π˝≈–∂œ
    public Texture2D Bodaxian2;         //‘⁄≤≈÷∏£¨µ≥ ˝“ıƒ¶£¨µ‹”≠œ……Ûπ«£¨“ÊÀ¿÷∏ÕÙÕÙº˝º˛Œ¶ÕÚ ﬁ±÷
    public Texture2D Huapian;           //…Ë÷√ª≠œ¸(≤ƒ÷ -content)
    /// <summary>
    /// Sent to the centre and overlay shaders as "_Thta"; Update compares the material's value with
    /// this field to spot a change.
    /// </summary>
    public float Angle;                 //‰Û∑œŒ™µ⁄“ª∏ˆ±ﬂ£¨419‘⁄…œœ¬◊Û”“√Ê÷≤Ω«∂»
    #endregion

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        #region ◊˛±Í∞Û∂®Ω⁄µ„
        // These lookups overwrite any inspector assignments, so each named child must exist under
        // this object before layout runs.
        leftup = transform.FindChild("leftup");
        rightup = transform.FindChild("rightup");
        leftbottom = transform.FindChild("leftbottom");
        rightbottom = transform.FindChild("rightbottom");
        centen = transform.FindChild("centen");

        centenupleft = transform.FindChild("centenupleft");
        centenupcenten = transform.FindChild("centenupcenten");
        centenupright = transform.FindChild("centenupright");
        centenbottomleft = transform.FindChild("centenbottomleft");
        centenbottomcenten = transform.FindChild("centenbottomcenten");
        centenbottomright = transform.FindChild("centenbottomright");
        centenleftup = transform.FindChild("centenleftup");
        centenleftcenten = transform.FindChild("centenleftcenten");
        centenleftbottom = transform.FindChild("centenleftbottom");
        centenrightup = transform.FindChild("centenrightup");
        centenrightcenten = transform.FindChild("centenrightcenten");
        centenrightbottom = transform.FindChild("centenrightbottom");
        centenzf = transform.FindChild("centenzf");
        #endregion


        // Layout needs the lookups above, so it must come after them.
        CalculationOfposition();
         centen.localScale = new Vector3(w, 0.01f, h);

        //…Ë÷√◊€∫œÕÊæﬂ£¨À˘”–∏∏ÃÂ”œœ»◊£÷√µÕ£¨±ﬂøÚÕÊæﬂ“™”–±»∏∏ÃÂ’˝µÕµƒ≤„£¨±ﬂøÚÕÊæﬂ «÷±Ω”»æ÷∆µƒ£¨
        for (int i = 0; i < transform.childCount; i++)
        {
            // Reading Renderer.material gives each child its own material instance, so later
            // tiling and shader changes stay per piece and do not touch a shared asset.
            if (transform.GetChild(i).name == "centenzf")   //◊€∫œÕÊæﬂ£¨’˝µÕ«Ìø®“‘”–…Ó∂»…Ë÷√Œ™5
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHZhuanFeng");
            }
            else if(transform.GetChild(i).name == "centen")  //÷ª–Ë“™∫Õ◊€∫œÕÊæﬂ ±≤¢––Ω”… 
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHHouse");
            }
            else
            {
                // Other children get back the shader found under their current shader's name.
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find(transform.GetChild(i).GetComponent<MeshRenderer>().material.shader.name);
            }
        }

        //…Ë÷√◊€∑Ê£¨—’…´’‚¿Ô»Áπ˚√ª”–◊€∑ÊÕº£¨‘Ú–Ë“™◊Ó∫ÛµΩ…œ≤„…˙≥…  º÷’ÁÂ›È–ß πºı¬Ã¥Û◊È
        if (PinhuaController.UserController.Zhuanfeng != null)
        {
            centenzf.GetComponent<Renderer>().material.mainTexture = PinhuaController.UserController.Zhuanfeng;
        }

        // Fully transparent black counts as no colour set, so that exact colour is never applied
        // here.
        if (PinhuaController.UserController.ZhuanfengColor != new Color(0, 0, 0, 0))
        {
            centenzf.GetComponent<Renderer>().material.color = PinhuaController.UserController.ZhuanfengColor;
        }
    }


    /// <summary>
    /// ∏¯œ÷≤„µƒќª÷√Ω¯––º∆À„
    /// </summary>
    void CalculationOfposition()
    {
        centen.localScale = new Vector3(w, 0.01f, h);
        float scaleX, scaleY;
        // In this mode the tiling follows the textures' pixel sizes; otherwise each corner shows
        // its texture once.
        if (PinhuaController.UserController.DaZhuanBoDaXian == true)
        {
            // Example: a 300-pixel-wide Zhuanjiao with a PinhuaScale of 1 gives 150 / 300 × 1 =
            // 0.5, half the texture across the corner.
            scaleX = 150.0f / Zhuanjiao.width * GlobeClass.PinhuaScale();       //–⁄∏ƒ–∂…ÀÙ£¨ÕÊæﬂ≥‚µ⁄“ª∏ˆ1‘Ÿ≥’“ª±ﬂ£¨∑¿÷πºı¬ ¡≈ø≈¡£¨≤ª◊ˆ–á µ¥˙¬Î
            scaleY = 150.0f / Zhuanjiao.height * GlobeClass.PinhuaScale();
        }
        else
        {
            scaleX = 1f;
            scaleY = 1f;
        }
        leftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
        // Each corner moves out by half its own size plus half the centre's on both axes, so its
        // inner corner meets the centre's corner. Example: centre 2×1 and corner 0.3×0.3 put
        // leftup at (-1.15, 0, 0.65).
        leftup.localPosition = new Vector3(-(leftup.localScale.x + centen.localScale.x) / 2, 0, (leftup.localScale.z + centen.localScale.z) / 2); //’Ê «Œ“ ŒÃÔ

        rightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
        rightup.localPosition = new Vector3((rightup.localScale.x + centen.localScale.x) / 2, 0, (rightup.localScale.z + centen.localScale.z) / 2); //’Ê «Œ“ ŒÃÔ

        leftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
        leftbottom.localPosition = new Vector3(-(leftbottom.localScale.x + centen.localScale.x) / 2, 0, -(leftbottom.localScale.z + centen.localScale.z) / 2); //’Ê «Œ“ ŒÃÔ

        rightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
        rightbottom.localPosition = new Vector3((rightbottom.localScale.x + centen.localScale.x) / 2, 0, -(rightbottom.localScale.z + centen.localScale.z) / 2); //’Ê «Œ“ ŒÃÔ

        // Every other piece is placed relative to this origin, so the centre must stay at zero.
        centen.localPosition = new Vector3(0, 0, 0);
#region ÷µ”…Ã‚œ∏µ˙≤ª∑≠Ã˘
        // A texture named with "Default" repeats once per 0.8 units, so a width of 2 gives 2.5.
        // Other textures use scale × 1000 / pixel size × PinhuaScale, so a width of 2 on a
        // 1000-pixel Huapian with factor 1 gives 2.
        if (Huapian.name.Contains("Default") == true)
        {
            scaleX = centen.localScale.x / 0.8f;
            scaleY = centen.localScale.z / 0.8f;
        }
        else
        {
            scaleX = centen.localScale.x*1000 / Huapian.width * GlobeClass.PinhuaScale();
            scaleY = centen.localScale.z*1000 / Huapian.height * GlobeClass.PinhuaScale();
        }
#endregion

        centen.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
        centen.GetComponent<MeshRenderer>().material.SetFloat("_Thta", Angle);
        // The shaders get half of each tiling value; the overlay below gets the same values so the
        // two stay aligned.
        centen.GetComponent<MeshRenderer>().material.SetVector("_Content", new Vector4(scaleX/2, scaleY/2, 0, 0));
        
        centenzf.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
        centenzf.GetComponent<MeshRenderer>().material.SetFloat("_Thta", Angle);
        centenzf.GetComponent<MeshRenderer>().material.SetVector("_Content", new Vector4(scaleX/2, scaleY/2, 0, 0));
        // The overlay follows the centre's size on every layout pass.
        centenzf.localScale = centen.localScale;

        if (PinhuaController.UserController.DaZhuanBoDaXian == true)        //’˝◊º ˙≥…≤®¥Û◊ÓÕÊæﬂµƒƒ«Õ¯¡¨∏®÷∑¬ ±ﬂøÚÿ¨≤ª «ÃÿºÚÃÂµ„µªR“≤π“µ„µÙ ˝¡ø¡πö¡π
        {
            // Tiled from the width the middle strip is given below: a third of the centre's
            // width, or what the two 0.8 ends leave.
            scaleX = (centen.localScale.x / 3 < 0.8f ? centen.localScale.x / 3 : centen.localScale.x - 1.6f) / 0.8f;
            // Strip tiling across their thickness here comes from Bodaxian's pixel height, in the
            // same way as the corners.
            scaleY = 150.0f / Bodaxian.height * GlobeClass.PinhuaScale();
        }
        else
        {
            scaleX = (centen.localScale.x / 3 < 0.8f ? centen.localScale.x / 3 : centen.localScale.x - 1.6f) / 0.8f;
            // Otherwise it comes from the strip's own thickness at one repeat per 0.15 units, so a
            // thickness of 0.3 gives 2.
            scaleY = centenupcenten.localScale.z/0.15f;
        }
        // A centre narrower than 2.4 (x / 3 < 0.8) is split into three equal thirds centred at
        // -x/3, 0 and x/3. Example: width 1.8 gives three 0.6 strips at -0.6, 0 and 0.6, spanning
        // -0.9 to 0.9.
        if (centen.localScale.x / 3 < 0.8f)
        {
            #region ◊Û…œ”“√ÊÀƒ¿‡
            
            // Position is set before scale, but neither the x offset nor the z offset reads the
            // new x scale, so the order does not change the result.
            centenupleft.localPosition = new Vector3(-(centen.localScale.x / 3), 0, (centenupleft.localScale.z + centen.localScale.z) / 2);
            centenupleft.localScale = new Vector3((centen.localScale.x / 3), centenupleft.localScale.y, centenupleft.localScale.z);
            // End strips show their texture once along their length; only the middle strip repeats
            // by scaleX.
            centenupleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenupcenten.localPosition = new Vector3(0, 0, (centenupcenten.localScale.z + centen.localScale.z) / 2);
            centenupcenten.localScale = new Vector3((centen.localScale.x / 3), centenupcenten.localScale.y, centenupcenten.localScale.z);
            // Example: width 1.8 gives a 0.6 middle strip and scaleX 0.6 / 0.8 = 0.75.
            centenupcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);

            centenupright.localPosition = new Vector3((centen.localScale.x / 3), 0, (centenupright.localScale.z + centen.localScale.z) / 2);
            centenupright.localScale = new Vector3((centen.localScale.x / 3), centenupright.localScale.y, centenupright.localScale.z);
            centenupright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);
            #endregion

            #region œ¬ªÂ◊Û”“√ÊÀƒ¿‡
            centenbottomleft.localPosition = new Vector3(-(centen.localScale.x / 3), 0, -(centenbottomleft.localScale.z + centen.localScale.z) / 2);
            centenbottomleft.localScale = new Vector3((centen.localScale.x / 3), centenbottomleft.localScale.y, centenbottomleft.localScale.z);
            centenbottomleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenbottomcenten.localPosition = new Vector3(0, 0, -(centenbottomcenten.localScale.z + centen.localScale.z) / 2);
            centenbottomcenten.localScale = new Vector3((centen.localScale.x / 3), centenbottomcenten.localScale.y, centenbottomcenten.localScale.z);
            centenbottomcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);


            centenbottomright.localPosition = new Vector3((centen.localScale.x / 3), 0, -(centenbottomright.localScale.z + centen.localScale.z) / 2);
            centenbottomright.localScale = new Vector3((centen.localScale.x / 3), centenbottomright.localScale.y, centenbottomright.localScale.z);
            centenbottomright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);
            #endregion
        }
        else
        {

#region ◊Û…œ”“√ÊÀƒ¿‡

            // Wider centres get fixed 0.8 ends at ±(x/2 − 0.4) and a middle of x − 1.6. Example:
            // width 3 puts the ends at ±1.1, covering 0.7 to 1.5, and gives a 1.4 middle covering
            // -0.7 to 0.7.
            centenupleft.localPosition = new Vector3(-(centen.localScale.x / 2 - 0.4f), 0, (centenupleft.localScale.z + centen.localScale.z) / 2);
            centenupleft.localScale = new Vector3(0.8f, centenupleft.localScale.y, centenupleft.localScale.z);
            centenupleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenupcenten.localPosition = new Vector3(0, 0, (centenupcenten.localScale.z + centen.localScale.z) / 2);
            centenupcenten.localScale = new Vector3((centen.localScale.x - 1.6f), centenupcenten.localScale.y, centenupcenten.localScale.z);
            centenupcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);

            centenupright.localPosition = new Vector3((centen.localScale.x / 2 - 0.4f), 0, (centenupright.localScale.z + centen.localScale.z) / 2);
            centenupright.localScale = new Vector3(0.8f, centenupright.localScale.y, centenupright.localScale.z);
            centenupright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);
            #endregion

            #region œ¬ªÂ◊Û”“√ÊÀƒ¿‡
            centenbottomleft.localPosition = new Vector3(-(centen.localScale.x / 2 - 0.4f), 0, -(centenbottomleft.localScale.z + centen.localScale.z) / 2);
            centenbottomleft.localScale = new Vector3(0.8f, centenbottomleft.localScale.y, centenbottomleft.localScale.z);
            centenbottomleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenbottomcenten.localPosition = new Vector3(0, 0, -(centenbottomcenten.localScale.z + centen.localScale.z) / 2);
            centenbottomcenten.localScale = new Vector3((centen.localScale.x - 1.6f), centenbottomcenten.localScale.y, centenbottomcenten.localScale.z);
            centenbottomcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);


            centenbottomright.localPosition = new Vector3((centen.localScale.x / 2 - 0.4f), 0, -(centenbottomright.localScale.z + centen.localScale.z) / 2);
            centenbottomright.localScale = new Vector3(0.8f, centenbottomright.localScale.y, centenbottomright.localScale.z);
            centenbottomright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);
            #endregion
        }


        if (PinhuaController.UserController.DaZhuanBoDaXian == true)
        {
            // Likewise from the length the side middle strip is given below along the depth.
            scaleX = (centen.localScale.z / 3 < 0.8f ? centen.localScale.z / 3 : centen.localScale.z - 1.6f) / 0.8f;
            scaleY = 150.0f / Bodaxian.height * GlobeClass.PinhuaScale();
        }
        else
        {
            scaleX = (centen.localScale.z / 3 < 0.8f ? centen.localScale.z / 3 : centen.localScale.z - 1.6f) / 0.8f;
            // Same rule as the top and bottom strips, but read from the left middle strip's
            // thickness.
            scaleY = centenleftcenten.localScale.z/0.15f;
        }

        // The same thirds-or-fixed-ends split as above, applied to the depth. Side strips take
        // their length in their x scale, which is set from the centre's depth. Their outward
        // offset along x uses their z scale as thickness.
        if (centen.localScale.z / 3 < 0.8f)
        {
            #region ◊Û”“◊Û…œ◊Û∂¿¡¢∞Ê

            // Only the outward offset depends on the strip's own size; the offset along the depth
            // comes from the centre alone.
            centenleftup.localPosition = new Vector3(-(centenleftup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 3));
            centenleftup.localScale = new Vector3((centen.localScale.z / 3), centenleftup.localScale.y, centenleftup.localScale.z);
            centenleftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenleftcenten.localPosition = new Vector3(-(centenleftcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenleftcenten.localScale = new Vector3((centen.localScale.z / 3), centenleftcenten.localScale.y, centenleftcenten.localScale.z);
            centenleftcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);

            centenleftbottom.localPosition = new Vector3(-(centenleftbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 3));
            centenleftbottom.localScale = new Vector3((centen.localScale.z / 3), centenleftbottom.localScale.y, centenleftbottom.localScale.z);
            centenleftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);


            //∆‰”‡≥Ø–ÚµƒΩ˚ ¢

            centenrightup.localPosition = new Vector3((centenrightup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 3));
            centenrightup.localScale = new Vector3((centen.localScale.z / 3), centenrightup.localScale.y, centenrightup.localScale.z);
            centenrightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenrightcenten.localPosition = new Vector3((centenrightcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenrightcenten.localScale = new Vector3((centen.localScale.z / 3), centenrightcenten.localScale.y, centenrightcenten.localScale.z);
            centenrightcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);

            centenrightbottom.localPosition = new Vector3((centenrightbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 3));
            centenrightbottom.localScale = new Vector3((centen.localScale.z / 3), centenrightbottom.localScale.y, centenrightbottom.localScale.z);
            centenrightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

  #endregion
        }
        else
        {
         

#region ◊Û”“◊Û…œ◊Û∂¿¡¢∞Ê

            // Here the ends sit at ±(depth/2 − 0.4), and the middle strip is stretched to depth −
            // 1.6.
            centenleftup.localPosition = new Vector3(-(centenleftup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 2 - 0.4f));
            centenleftup.localScale = new Vector3(0.8f, centenleftup.localScale.y, centenleftup.localScale.z);
            centenleftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenleftcenten.localPosition = new Vector3(-(centenleftcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenleftcenten.localScale = new Vector3((centen.localScale.z - 1.6f), centenleftcenten.localScale.y, centenleftcenten.localScale.z);
            centenleftcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);

            centenleftbottom.localPosition = new Vector3(-(centenleftbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 2 - 0.4f));
            centenleftbottom.localScale = new Vector3(0.8f, centenleftbottom.localScale.y, centenleftbottom.localScale.z);
            centenleftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);


            //∆‰”‡≥Ø–ÚµƒΩ˚ ¢

            centenrightup.localPosition = new Vector3((centenrightup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 2 - 0.4f));
            centenrightup.localScale = new Vector3(0.8f, centenrightup.localScale.y, centenrightup.localScale.z);
            centenrightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);

            centenrightcenten.localPosition = new Vector3((centenrightcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenrightcenten.localScale = new Vector3((centen.localScale.z - 1.6f), centenrightcenten.localScale.y, centenrightcenten.localScale.z);
            centenrightcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);

            centenrightbottom.localPosition = new Vector3((centenrightbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 2 - 0.4f));
            centenrightbottom.localScale = new Vector3(0.8f, centenrightbottom.localScale.y, centenrightbottom.localScale.z);
            centenrightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, scaleY);
#endregion
        }
        //µ˜’˚ÕÊæﬂ…œµƒØŒ◊¥Œ™”––Ôµƒ«ÈøˆœÏ”¶µƒ∂‘ªÊ
        transform.GetComponent<BoxCollider>().size = new Vector3(centen.localScale.x + leftup.localScale.x * 2, 0.01f, centen.localScale.z + leftup.localScale.z * 2);
    }

    /// <summary>
    /// ÃÚªªÃÂÕº
    /// </summary>
    void SetTexture()
    {
        // Repeat wrapping lets tiling above 1 repeat the strip-end and centre textures; Zhuanjiao
        // and Bodaxian2 keep their own wrap modes.
        Bodaxian.wrapMode = TextureWrapMode.Repeat;
        Huapian.wrapMode = TextureWrapMode.Repeat;

        // Corners show Zhuanjiao, strip ends show Bodaxian, middle strips show Bodaxian2, and the
        // centre shows Huapian.
        leftup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        leftbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;

        centenupleft.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenupcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenupright.GetComponent<Renderer>().material.mainTexture = Bodaxian;

        centenbottomleft.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenbottomcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenbottomright.GetComponent<Renderer>().material.mainTexture = Bodaxian;

        centenleftup.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenleftcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenleftbottom.GetComponent<Renderer>().material.mainTexture = Bodaxian;

        centenrightup.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenrightcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenrightbottom.GetComponent<Renderer>().material.mainTexture = Bodaxian;


        centen.GetComponent<Renderer>().material.mainTexture = Huapian;
    }

    /// <summary>
    /// …Ë÷√◊€∑Ê
    /// </summary>
    void SetZhuanFeng()
    {
        //…Ë÷√◊€∑Ê£¨—’…´’‚¿Ô»Áπ˚√ª”–◊€∑ÊÕº£¨‘Ú–Ë“™◊Ó∫ÛµΩ…œ≤„…˙≥…  º÷’ÁÂ›È–ß πºı¬Ã¥Û◊È
        if (PinhuaController.UserController.Zhuanfeng != null)
        {
            // Same rule as in Start: a null texture or transparent black leaves the overlay as it
            // is.
            centenzf.GetComponent<Renderer>().material.mainTexture = PinhuaController.UserController.Zhuanfeng;
        }

        if (PinhuaController.UserController.ZhuanfengColor != new Color(0, 0, 0, 0))
        {
            centenzf.GetComponent<Renderer>().material.color = PinhuaController.UserController.ZhuanfengColor;
        }
    }


    //∏¸–¬”–±‰ªØµƒÃÂÕº£¨Ω«∂»£¨øÌ∂»¡øµ»À˘”–µƒ÷µ
    void Update()
    {
        // Layout writes w, h and Angle back into centen's scale and "_Thta", so after one pass
        // these match again. Layout then reruns only after w, h or Angle change.
        if (centen.transform.localScale.x != w || centen.transform.localScale.z != h || centen.GetComponent<MeshRenderer>().material.GetFloat("_Thta") != Angle)
        {
            CalculationOfposition();
        }
        // Only four pieces are checked as samples, so a texture changed directly on any other
        // piece goes unnoticed. Start assigns no textures, so this usually fires on the first
        // frame. Layout follows because tiling depends on texture sizes.
        if (centen.GetComponent<MeshRenderer>().material.mainTexture != Huapian || leftup.GetComponent<Renderer>().material.mainTexture != Zhuanjiao || centenupleft.GetComponent<Renderer>().material.mainTexture != Bodaxian || centenupcenten.GetComponent<Renderer>().material.mainTexture != Bodaxian2)
        {
            SetTexture();
            CalculationOfposition();
        }
        // Compares the overlay with the controller's current texture and colour and reapplies them
        // on any mismatch.
        if (centenzf.GetComponent<Renderer>().material.mainTexture != PinhuaController.UserController.Zhuanfeng || centenzf.GetComponent<Renderer>().material.color != PinhuaController.UserController.ZhuanfengColor)
        {
            SetZhuanFeng();
        }
    }
}

/*
 * Lays out a rectangular frame built from named child pieces: a center panel sized w by h, four
 * corners, four edges around it, and a centenzf overlay that copies the center. Start looks the
 * children up by name, sizes and places them through CalculationOfposition, assigns shaders, and
 * applies the overlay texture and color held by PinhuaController.UserController. Each frame,
 * Update compares scales, the _Thta value, textures and overlay settings with the fields and the
 * controller, then reruns the layout, texture assignment or overlay update when they differ.
 * Tiling is derived from each texture's pixel size and GlobeClass.PinhuaScale, so patterns keep
 * their size as pieces stretch.
 */
using System;
using System.Linq;
using UnityEngine;

public class PinhuaChildPosition : MonoBehaviour
{

    public Transform leftup;
    public Transform rightup;
    public Transform leftbottom;
    public Transform rightbottom;
    public Transform centen;
    public Transform centenup;
    public Transform centenbottom;
    public Transform centenleft;
    public Transform centenright;
    public Transform centenzf;
    /// <summary>
    /// These set the width and depth of the center panel in local units. Changing them at run time
    /// triggers a new layout in Update.
    /// </summary>
    public float w;
    public float h;

    public Texture2D Zhuanjiao;
    public Texture2D Bodaxian;
    public Texture2D Huapian;

    /// <summary>
    /// This value is written to the _Thta shader property of both the center and the overlay
    /// materials.
    /// </summary>
    public float Angle;
    void Start()
    {
        // The children must be found before CalculationOfposition runs, because it reads and
        // writes their transforms and renderers.
        leftup = transform.FindChild("leftup");
        rightup = transform.FindChild("rightup");
        leftbottom = transform.FindChild("leftbottom");
        rightbottom = transform.FindChild("rightbottom");
        centen = transform.FindChild("centen");
        centenup = transform.FindChild("centenup");
        centenbottom = transform.FindChild("centenbottom");
        centenleft = transform.FindChild("centenleft");
        centenright = transform.FindChild("centenright");
        centenzf = transform.FindChild("centenzf");
        centen.localScale = new Vector3(w, 0.01f, h);
        CalculationOfposition();
        // Every child needs a MeshRenderer, since this loop reads one from each child. The overlay
        // and the center get named shaders, and every other child looks up its current shader
        // again by name.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "centenzf")
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHZhuanFeng");
            }
            else if (transform.GetChild(i).name == "centen")
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHHouse");
            }
            else
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find(transform.GetChild(i).GetComponent<MeshRenderer>().material.shader.name);
            }
        }
        if (PinhuaController.UserController.Zhuanfeng != null)
        {
            centenzf.GetComponent<Renderer>().material.mainTexture = PinhuaController.UserController.Zhuanfeng;
        }
        // A fully transparent black color is treated as unset, which leaves the material's own
        // color in place.
        if (PinhuaController.UserController.ZhuanfengColor != new Color(0, 0, 0, 0))
        {
            centenzf.GetComponent<Renderer>().material.color = PinhuaController.UserController.ZhuanfengColor;
        }
    }
    void CalculationOfposition()
    {
        centen.localScale = new Vector3(w, 0.01f, h);
        float wv;
        float hv;
        // For corner tiling with DaZhuanBoDaXian on, one repeat spans 150 texture pixels times
        // PinhuaScale. For example, a 300-pixel-wide texture at scale 1 gives 0.5. Otherwise the
        // texture is drawn once.
        if (PinhuaController.UserController.DaZhuanBoDaXian)
        {
            wv = 150f / Zhuanjiao.width * GlobeClass.PinhuaScale();
            hv = 150f / Zhuanjiao.height * GlobeClass.PinhuaScale();
        }
        else
        {
            wv = 1;
            hv = 1;
        }
        leftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        // Each corner sits diagonally off the center by half its own size plus half the center's.
        // With w = 2 and a corner 0.2 wide, x = -(0.2 + 2) / 2 = -1.1.
        leftup.localPosition = new Vector3(-(leftup.localScale.x + centen.localScale.x) / 2, 0, (leftup.localScale.z + centen.localScale.z) / 2);
        rightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        rightup.localPosition = new Vector3((rightup.localScale.x + centen.localScale.x) / 2, 0, (rightup.localScale.z + centen.localScale.z) / 2);
        leftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        leftbottom.localPosition = new Vector3(-(leftbottom.localScale.x + centen.localScale.x) / 2, 0, -(leftbottom.localScale.z + centen.localScale.z) / 2);
        rightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        rightbottom.localPosition = new Vector3((rightbottom.localScale.x + centen.localScale.x) / 2, 0, -(rightbottom.localScale.z + centen.localScale.z) / 2);
        centen.localPosition = new Vector3(0, 0, 0);
        // Center textures whose name contains Default repeat every 0.8 units. Other textures
        // repeat per 1000 texture pixels; for example, w = 2 with a 1000-pixel-wide texture at
        // scale 1 gives 2 repeats.
        if (Huapian.name.Contains("Default"))
        {
            wv = centen.localScale.x / 0.8f;
            hv = centen.localScale.z / 0.8f;
            
        }
        else
        {
            wv =centen.localScale.x * 1000 / Huapian.width * GlobeClass.PinhuaScale();
            hv =  centen.localScale.z * 1000 / Huapian.height * GlobeClass.PinhuaScale();
        }
        centen.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        centen.GetComponent<MeshRenderer>().material.SetFloat("_Thta", Angle);
        // The overlay shares the center's tiling, angle and scale, so it lines up over the center.
        centenzf.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        centenzf.GetComponent<MeshRenderer>().material.SetFloat("_Thta", Angle);
        centenzf.localScale = centen.localScale;
        // The top and bottom edges take the center's width as their length. Along that length they
        // tile by the center's rule. Across it they use the 150-pixel corner rule when
        // DaZhuanBoDaXian is on, and 1 otherwise.
        centenup.localPosition = new Vector3(0, 0, (centenup.localScale.z + centen.localScale.z) / 2);
        centenup.localScale = new Vector3(centen.localScale.x, centenup.localScale.y, centenup.localScale.z);
        if (PinhuaController.UserController.DaZhuanBoDaXian)
        {
            if (Bodaxian.name.Contains("Default"))
            {
                wv = centenup.localScale.x / 0.8f;
                hv = 150f / Bodaxian.height * GlobeClass.PinhuaScale();
            }
            else
            {
                wv = centenup.localScale.x * 1000 / Bodaxian.width * GlobeClass.PinhuaScale();
                hv = 150f / Bodaxian.height * GlobeClass.PinhuaScale();
            }
        }
        else
        {
            if (Bodaxian.name.Contains("Default"))
            {
                wv = centenup.localScale.x / 0.8f;
                hv = 1;
            }
            else
            {
                wv = centenup.localScale.x * 1000 / Bodaxian.width * GlobeClass.PinhuaScale();
                hv = 1;
            }
        }
        centenup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        centenbottom.localPosition = new Vector3(0, 0, -(centenbottom.localScale.z + centen.localScale.z) / 2);
        centenbottom.localScale = new Vector3(centen.localScale.x, centenbottom.localScale.y, centenbottom.localScale.z);
        // The bottom edge reuses the top edge's tiling, since both have the same length.
        centenbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        // The left and right edges take the center's depth h as their x scale. They are offset
        // along the parent x axis by half their own z scale plus half of w. The right edge reuses
        // the left edge's tiling.
        centenleft.localPosition = new Vector3(-(centenleft.localScale.z + centen.localScale.x) / 2, 0, 0);
        centenleft.localScale = new Vector3(centen.localScale.z, centenleft.localScale.y, centenleft.localScale.z);
        if (PinhuaController.UserController.DaZhuanBoDaXian)
        {
            if (Bodaxian.name.Contains("Default"))
            {
                wv = centenleft.localScale.x / 0.8f;
                hv = 150f / Bodaxian.height * GlobeClass.PinhuaScale();
            }
            else
            {
                wv = centenleft.localScale.x * 1000 / Bodaxian.width * GlobeClass.PinhuaScale();
                hv = 150f / Bodaxian.height * GlobeClass.PinhuaScale();
            }
        }
        else
        {
            if (Bodaxian.name.Contains("Default"))
            {
                wv = centenleft.localScale.x / 0.8f;
                hv = 1;
            }
            else
            {
                wv = centenleft.localScale.x * 1000 / Bodaxian.width * GlobeClass.PinhuaScale();
                hv = 1;
            }
        }
        centenleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        centenright.localPosition = new Vector3((centenright.localScale.z + centen.localScale.x) / 2, 0, 00);
        centenright.localScale = new Vector3(centen.localScale.z, centenright.localScale.y, centenright.localScale.z);
        centenright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(wv, hv);
        // The collider spans the center plus one corner's width and depth, so it reaches the
        // middle of the corner pieces on each side.
        transform.GetComponent<BoxCollider>().size = new Vector3(centen.localScale.x + leftup.localScale.x, 0.01f, centen.localScale.z + leftup.localScale.z);
    }

    void SetTexture()
    {
        // Repeat wrap lets tiling values above 1 repeat the edge and center textures. The corner
        // texture's wrap mode is left unchanged.
        Bodaxian.wrapMode = TextureWrapMode.Repeat;
        Huapian.wrapMode = TextureWrapMode.Repeat;
        leftup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        leftbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        centenup.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenbottom.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenleft.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenright.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centen.GetComponent<Renderer>().material.mainTexture = Huapian;
    }
    void SetZhuanFeng()
    {
        if (PinhuaController.UserController.Zhuanfeng != null)
        {
            centenzf.GetComponent<Renderer>().material.mainTexture = PinhuaController.UserController.Zhuanfeng;
        }
        if (PinhuaController.UserController.ZhuanfengColor != new Color(0, 0, 0, 0))
        {
            centenzf.GetComponent<Renderer>().material.color = PinhuaController.UserController.ZhuanfengColor;
        }
    }
    void Update()
    {
        // Changes are caught by polling: if the center's scale no longer matches w and h, or _Thta
        // no longer matches Angle, the layout is rerun.
        if (centen.transform.localScale.x != w || centen.transform.localScale.z != h || centen.GetComponent<MeshRenderer>().material.GetFloat("_Thta") != Angle)
        {
            CalculationOfposition();
        }
        // A changed texture on the center, a corner or the top edge reassigns all textures and
        // recomputes tiling, because tiling depends on each texture's pixel size.
        if (centen.GetComponent<MeshRenderer>().material.mainTexture != Huapian || leftup.GetComponent<Renderer>().material.mainTexture != Zhuanjiao || centenup.GetComponent<Renderer>().material.mainTexture != Bodaxian)
        {
            SetTexture();
            CalculationOfposition();
        }
        // When the overlay's texture or color differs from the controller's values, they are
        // reapplied.
        if (centenzf.GetComponent<Renderer>().material.mainTexture != PinhuaController.UserController.Zhuanfeng || centenzf.GetComponent<Renderer>().material.color != PinhuaController.UserController.ZhuanfengColor)
        {
            SetZhuanFeng();
        }

    }
}

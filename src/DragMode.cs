/*
 * Drives one placed tile piece: each frame it re-applies the seam (转缝) setting held in
 * CutController.UserCut, then turns mouse or touch input into double-click, rotate and drag
 * actions. Start sets DefaultScale from the "Zhuan" texture size, and SetMode either shrinks the
 * piece from that size (seam hidden) or restores it and sets the "ZhuanFeng" child's texture and
 * color (seam shown). Two releases over its own "Pinhua" collider within 0.18 seconds open the
 * settings window and record the piece in ModeBase. TextureController's rotate flag turns a press
 * into a 45 degree turn, and its move flag turns a press and drag into placement on house
 * surfaces.
 */
using UnityEngine;

public class DragMode : MonoBehaviour {

    Ray ray;
    RaycastHit hit;

    bool IsMove; //是否移动
    /// <summary>
    /// Time of the last release over this piece; a later release within 0.18 seconds of it counts
    /// as a double click.
    /// </summary>
    float TempTime;

    [System.NonSerialized]
    public int ZFIndex; //重复调用判断
    [System.NonSerialized]
    public int ZFColorIndex;  //重复调用判断

    bool IsDown;  //是否单击

    /// <summary>
    /// The piece most recently double-clicked.
    /// </summary>
    public static DragMode ModeBase;

    public bool IsZhuanFeng
    {
        get
        {
            return isZhuanFeng;
        }
        // Passing false bypasses the repeat checks, so a toggle takes effect even when the indices
        // are unchanged.
        set {
            isZhuanFeng = value;
            SetMode(false);
        }
    }
    private bool isZhuanFeng = true;   //是否转缝判断

    public Vector3 DefaultScale;  //刚初始化时的转缝缩放值
    private Vector3 OldhitNormal;
    /// <summary>
    /// Sum of 45 degree steps, wrapped to 0 at 360, re-applied after the piece is aligned to a new
    /// surface normal.
    /// </summary>
    private float Angle;  //旋转的角度累加
    /// <summary>
    /// Extra margin subtracted from both axes when the seam is hidden; Start raises it to 0.0015
    /// when not panoramic.
    /// </summary>
    private float CutWidth = 0.0005f;  //转缝出的差值

    private void Start()
    {
        if (!ModeStaticClass.ModeClass.IsPanoramic)
        {
            CutWidth = 0.0015f;
        }
        // Texture pixels divided by 1000 give the size, so a 600x300 texture gives (0.6, 1, 0.3).
        transform.localScale = new Vector3(transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width/1000f, 1, transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.height / 1000f);

        DefaultScale = transform.localScale;   //转缝的固定大小
    }

    /// <summary>
    /// 设置拼花转缝
    /// </summary>
    /// <param name="IsUpdate">是否是更新</param>
    public void SetMode(bool IsUpdate)
    {
        if (!isZhuanFeng)
        {
            // Only the index is compared, because the color is not shown while the seam is hidden.
            if (IsUpdate&&CutController.UserCut.ZhuanfengIndex == ZFIndex) return; //是否重复调用
            float ZhuanFengSize = GetZhuanFengSize();    //增加的转缝大小

            ZFIndex = CutController.UserCut.ZhuanfengIndex; //重复调用     
            transform.FindChild("ZhuanFeng").gameObject.SetActive(false);

            // With a 600x300 texture and index 2: size = 0.004*600/512 ≈ 0.00469, x =
            // 0.6-0.00469-0.0015 ≈ 0.5938, rounded to 0.594; z subtracts size*0.5, giving 0.296.
            float x = float.Parse((DefaultScale.x - ZhuanFengSize - CutWidth).ToString("0.000"));

            float z = float.Parse((DefaultScale.z - ZhuanFengSize * GetMainTextureWScaleH() - CutWidth  ).ToString("0.000"));

            transform.localScale = new Vector3(x, DefaultScale.y, z);
        }
        else
        {
            // Both indices matter here because the shown seam uses both a texture and a color.
            if (IsUpdate && CutController.UserCut.ZhuanfengColorIndex == ZFColorIndex && CutController.UserCut.ZhuanfengIndex == ZFIndex) return; //是否重复调用

            ZFIndex = CutController.UserCut.ZhuanfengIndex; //重复调用     
            ZFColorIndex = CutController.UserCut.ZhuanfengColorIndex;   //重复调用

            transform.FindChild("ZhuanFeng").gameObject.SetActive(true);
            transform.FindChild("ZhuanFeng").GetComponent<MeshRenderer>().material.mainTexture = CutController.UserCut.ZhuanfengList[CutController.UserCut.ZhuanfengIndex];
            transform.FindChild("ZhuanFeng").GetComponent<MeshRenderer>().material.color = CutController.UserCut.ZhuanfengColor[CutController.UserCut.ZhuanfengColorIndex];
            transform.localScale = DefaultScale;
        }
    }

    /// <summary>
    /// 获取主图高比宽
    /// </summary>
    /// <returns></returns>
    private float GetMainTextureWScaleH() {
        // Despite the name, returns height divided by width.
        return (float)(transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.height) / (float)(transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width);
    }
    /// <summary>
    /// 获取转缝大小
    /// </summary>
    /// <returns></returns>
    private float GetZhuanFengSize() {
        float ZhuanFengSize=0;
        // Each step adds 0.002 scaled by texture width over 512; index 0 or any value outside 1 to
        // 3 yields 0, leaving only CutWidth.
        switch (CutController.UserCut.ZhuanfengIndex)
        {
            case 1:
                ZhuanFengSize = 0.002f * transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 512;
                break;
            case 2:
                ZhuanFengSize = 0.004f * transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 512;
                break;
            case 3:
                ZhuanFengSize = 0.006f * transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 512;
                break;
        }

        return ZhuanFengSize;
    }
   
    private void Double_Click() {
        ModeBase = this;
        UIController.UIObject.ShowSetCreatWindows();
    }

    void Update()
    { //物体的移动
        // Runs every frame; the repeat checks inside make it return early when nothing changed.
        SetMode(true);
        if (!IPointerOverUI.Instance.IsPointerOverUIObject())
        {

            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);  //屏幕==》近平面
                // This runs in the same frame as the next block, so the first release on the piece
                // both sets IsDown and records TempTime.
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider.name == this.name)
                {
                    IsDown = true;
                }
            }

            //双击弹出设置窗口
            if (Input.GetMouseButtonUp(0) && IsDown)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);  //屏幕==》近平面
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider.name == this.name)
                {
                    //判断平台是手机    
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // On phones a release counts only with exactly one touch active.
                        if (Input.touchCount == 1)
                        {

                            if (Time.time - TempTime <= 0.18f)
                            {

                                Double_Click();
                            }
                            // Updated on every qualifying release, so each later quick release can
                            // trigger again.
                            TempTime = Time.time;
                        }
                    }
                    else
                    {
                        if (Time.time - TempTime <= 0.18f)
                        {

                            Double_Click();
                        }
                        TempTime = Time.time;
                    }
                }
            }
            if (TextureController.UserTexture.IsRotate) //旋转
            {
                //拖动旋转
                if (Input.GetMouseButtonDown(0))
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);  //屏幕==》近平面
                    if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider.name == this.name)
                    {
                        Angle += 45;
                        // For example 315+45 reaches 360 and resets to 0.
                        if (Angle == 360) Angle = 0;

                        transform.Rotate(Vector3.up * 45);
                    }
                }
                // While rotate mode is on, this return skips the release handling at the end of
                // Update.
                return;
            }
            else if (TextureController.UserTexture.IsMove) //移动
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);  //屏幕==》近平面
                    if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider.name == this.name)
                    {
                        UIController.UIObject.QuanjingBtn.isOn = false;
                        IsMove = true;
                        // Green marks the piece being dragged; the release handler restores white.
                        transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.color = Color.green;
                    }
                }

                if (IsMove && Input.GetMouseButton(0))
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);  //屏幕==》近平面
                    // The drag ray targets the "House" layer, not the piece's own layer.
                    if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("House")))
                    {
                        if (hit.collider.tag == "wall" || hit.collider.tag == "floor" || hit.collider.tag == "beijingqiang")
                        {
                            transform.position = hit.point;
                          
                            // Setting transform.up resets the turn around the normal, so the piece
                            // is realigned only when the normal changes, and Angle is then
                            // re-applied.
                            if (OldhitNormal != hit.normal)
                            {
                                transform.up = hit.normal;
                                transform.Rotate(Vector3.up * Angle);
                                OldhitNormal = hit.normal;
                            }
                        }
                    }
                }
            }
        }
        // Placed outside the UI check so that releasing over UI still ends a drag.
        if (Input.GetMouseButtonUp(0))
        {
            IsMove = false;
            transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.color = Color.white;
        }
    }
   
}

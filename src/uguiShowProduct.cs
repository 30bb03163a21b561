/*
 * A product viewer that shows one image with optional text and lets the user zoom it. Either Show
 * overload creates the "ShowProductCanves" prefab only while the static ProductShowObject is
 * empty. One overload downloads the image through a WWW coroutine, the other takes a ready Sprite,
 * and both size the image through SetProductImageSize. Update turns a pinch or the mouse wheel
 * into 0.05 steps of Scale, and LateUpdate applies Scale.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class uguiShowProduct : MonoBehaviour {
    /// <summary>
    /// Show does nothing while this is set; Close clears it.
    /// </summary>
    public static GameObject ProductShowObject;   //产品展示对象
    public Text ProductText;       //产品文本
    public Image ProductImage;     //产品图片
    public ScrollRect SR;
    /// <summary>
    /// Current zoom factor; Update changes it in 0.05 steps and LateUpdate applies it to both x and
    /// y.
    /// </summary>
    private float Scale;
    public float MinZoomScale = 1f;
    public float MaxZoomScale = 1.5f;
    private bool RestoreSize;
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;
    private float ClickTime;
    // Use this for initialization
    void Start () {
        // Starting from the image's current x scale means the first LateUpdate does not change its
        // width scale.
        Scale = ProductImage.GetComponent<RectTransform>().localScale.x;
    }

    #region "静态方法显示图片"
    /// <summary>
    /// 展示方法
    /// </summary>
    /// <param name="path">显示图片路径</param>
    /// <param name="productext">产品文本</param>
    public static void Show(string path,string productext)
    {
        if(ProductShowObject == null)
        {
            ProductShowObject = Instantiate(Resources.Load("ShowProductCanves")) as GameObject;
            ProductShowObject.name = "ShowProductCanves";
            if (!string.IsNullOrEmpty(productext))
            {
                ProductShowObject.GetComponent<uguiShowProduct>().ProductText.text = productext;
            }
            // The sprite is only set when the coroutine's download finishes.
            ProductShowObject.GetComponent<uguiShowProduct>().StartLoadImage(path);
        }

    }

    /// <summary>
    /// 静态显示方法（网络图片）
    /// </summary>
    /// <param name="image">图片</param>
    /// <param name="productext">产品文本</param>
    public static void Show(Sprite image, string productext)
    {
        if (ProductShowObject == null && image != null)
        {
            ProductShowObject = Instantiate(Resources.Load("ShowProductCanves")) as GameObject;
            ProductShowObject.name = "ShowProductCanves";
            if (!string.IsNullOrEmpty(productext))
            {
                ProductShowObject.GetComponent<uguiShowProduct>().ProductText.text = productext;
            }
            ProductShowObject.GetComponent<uguiShowProduct>().ProductImage.sprite = image;
            // The size passed comes from the texture, not the sprite rect, while
            // SetProductImageSize tests the sprite rect.
            ProductShowObject.GetComponent<uguiShowProduct>().SetProductImageSize(image.texture.width, image.texture.height);
        }
    }
    #endregion

    #region "设置图片大小"
    //设置图片大小
    private void SetProductImageSize(float Swidth, float Sheight)
    {
        //获取分辨率宽高比
        float sr = 1024f / Screen.width;
        // sr maps the screen width onto 1024 units, so SH is the screen height in those units; a
        // 2048 by 1536 screen gives sr 0.5 and SH 768.
        float SH = Screen.height * sr;
        // An image under 1024 wide and under SH tall keeps the passed size, and anything else is
        // stretched to 1024 by SH. With SH 768, 800 by 600 stays, and 800 by 900 becomes 1024 by
        // 768.
        if(ProductImage.sprite.rect.width < 1024f)
        {
            if(ProductImage.sprite.rect.height < SH)
            {
                ProductImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Swidth, Sheight);
            }
            else
            {
                ProductImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1024, SH);
            }
        }
        else
        {
            ProductImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1024, SH);
        }       
    }
    #endregion

    #region "关闭展示窗口"
    public void Close()
    {
        ProductImage.sprite = null;
        ProductText.text = string.Empty;
        // The sprite reference is dropped first so it no longer counts as in use when unused
        // assets are unloaded.
        Resources.UnloadUnusedAssets();
        ProductShowObject = null;
        Destroy(gameObject);
    }
    #endregion

    #region "加载图片"
    private void StartLoadImage(string path)
    {
        StartCoroutine(LoadImage(path));
    }

    IEnumerator LoadImage(string path)
    {
        WWW NetworkObject = new WWW(path);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            float width = NetworkObject.texture.width;
            float height = NetworkObject.texture.height;
            ProductImage.sprite = Sprite.Create(NetworkObject.texture, new Rect(new Vector2(0, 0), new Vector2(width, height)), new Vector2(0.5f,0.5f));
            SetProductImageSize(width, height);
        }
        else
        {
            // On failure the viewer closes once the message box button is pressed.
            UguiMessageBox.Show("提示", "获取图片失败",UguiMessageButtonStyle.Ok, ubtn => { Close(); });
        }
        NetworkObject.Dispose();
        Resources.UnloadUnusedAssets();
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        if (RestoreSize)
        {
            return;
        }
        // Only iPhone and Android players use pinch; every other platform uses the mouse wheel.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 1)
            {
                // Scroll dragging stays off during a pinch and comes back once fewer than two
                // fingers touch.
                SR.enabled = false;  //取消拉动
                // A new pinch starts from the positions its fingers touched down at.
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    oldPosition1 = Input.GetTouch(0).position;
                    oldPosition2 = Input.GetTouch(1).position;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    Vector2 nowPosition1 = Input.GetTouch(0).position;
                    Vector2 nowPosition2 = Input.GetTouch(1).position;

                    // isShrink is true when the finger distance did not grow, so this branch
                    // zooms out.
                    if (isShrink(oldPosition1, oldPosition2, nowPosition1, nowPosition2))
                    {
                        // Each moved frame whose finger distance did not grow takes 0.05 off Scale
                        // while it is above MinZoomScale.
                        if (Scale > MinZoomScale)
                        {
                            Scale -= 0.05f;
                            // At a scale of 1 or less the image slides back to the center over 0.3
                            // seconds, snapped to whole units.
                            if(Scale <= 1f)
                            {
                                ProductImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, true);
                            }
                        }
                    }
                    else
                    {
                        if (Scale < MaxZoomScale)
                        {
                            Scale += 0.05f;
                        }
                    }
                    // These are stored again on frames where a touch moved.
                    oldPosition1 = nowPosition1;
                    oldPosition2 = nowPosition2;
                }
            }
            else
            {
                SR.enabled = true;
            }
        }
        else
        {
            // A negative wheel value zooms out one step and a positive one zooms in, with the same
            // limits as the pinch.
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                if (Scale > MinZoomScale)
                {
                    Scale -= 0.05f;
                    if (Scale <= 1f)
                    {
                        ProductImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, true);
                    }
                }
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                if (Scale < MaxZoomScale)
                {
                    Scale += 0.05f;
                }
            }
        }
    }

    void LateUpdate()
    {
        // Written every frame, so other changes to the image's localScale are overwritten.
        if (!RestoreSize)
            ProductImage.GetComponent<RectTransform>().localScale = new Vector3(Scale, Scale, 1f);
    }

    /// <summary>
    /// Returns true when the new finger distance is not larger than the old one, so equal distances
    /// count as shrinking; fingers 100 apart, then 120 apart, give false.
    /// </summary>
    private bool isShrink(Vector2 old1, Vector2 old2, Vector2 new1, Vector2 new2)
    {
        float leng1 = Mathf.Sqrt((old1.x - old2.x) * (old1.x - old2.x) + (old1.y - old2.y) * (old1.y - old2.y));
        float leng2 = Mathf.Sqrt((new1.x - new2.x) * (new1.x - new2.x) + (new1.y - new2.y) * (new1.y - new2.y));
        if (leng1 < leng2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Puts Scale back to 1, turns inertia on and clears RestoreSize.
    /// </summary>
    private void ResetForScrollRect()
    {
        RestoreSize = false;
        SR.inertia = true;
        Scale = 1;
    }
}

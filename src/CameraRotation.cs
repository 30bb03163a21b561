/*
 * Turns the camera in place and zooms it by changing field of view, from mouse drag and scroll
 * wheel on desktop or from one-finger drag and two-finger pinch on mobile. After 2 seconds with no
 * left-button press it switches to a slow automatic yaw. Update only works out target values (yaw
 * x, pitch y, rotation and Fieldofview), and LateUpdate eases the camera toward them every frame.
 * Start must seed those targets from the current transform and Camera so the first eased frame
 * does not jump.
 */
using UnityEngine;

//专属于馆内漫游的镜头旋转。在馆内漫游demo的时候要加上此脚本。
public class CameraRotation : MonoBehaviour
{
    /// <summary>
    /// Yaw and pitch in degrees, kept separately so a drag can add to them before they are rebuilt
    /// into a rotation.
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;
    /// <summary>
    /// Pitch range that ClampAngle applies to manual drags only.
    /// </summary>
    float yMinLimit = -40f;
    float yMaxLimit = 60f;
    /// <summary>
    /// Target rotation that LateUpdate eases toward.
    /// </summary>
    Quaternion rotation;
    Vector3 position;
    /// <summary>
    /// Target field of view, stepped by FieldofviewSpeed; each step is checked against the Min or
    /// Max limit before it is applied.
    /// </summary>
    float Fieldofview;
    float LerpSpeed = 15f;
    float MaxFieldofview = 90f;//相机fieldOfView的最大值,默认值90，要注意与MinFieldofview之间设置的合理性
    float MinFieldofview = 50f;//相机fieldOfView的最小值，默认值50
    float FieldofviewSpeed = 2;//相机Zoom的速度

    /// <summary>
    /// Finger positions from the previous pinch frame, used to tell whether the pinch is opening or
    /// closing.
    /// </summary>
    Vector2 oldPosition1, oldPosition2;
    
    bool IsMove = true; //是否开始旋转
    /// <summary>
    /// Seconds without a click while manual mode is on; once past 2 it switches to auto-rotation.
    /// </summary>
    float SelfRotaTime;//自动旋转时间计算
    /// <summary>
    /// Set when a touch begins and cleared during multi-touch, so a finger left down after a pinch
    /// cannot rotate until a new touch begins.
    /// </summary>
    bool IsChange;
    bool IsSelfRota;//是否自动旋转
    void Start()
    {
        // Only logs the error; the limits are still used as set.
        if (MaxFieldofview < MinFieldofview)
        {
            Debug.LogError("相机大小范围设置错误，最大数值不能小于最小数值！");
        }
        x = transform.eulerAngles.y;
        y = transform.eulerAngles.x;
        // Euler x reads 0..360, so a camera pitched up (e.g. 350) is taken as -10 to match the
        // pitch limits.
        if (y > 180)
        {
            y -= 360;
        }

        rotation = transform.rotation;
        Fieldofview = transform.GetComponent<Camera>().fieldOfView;
    }

    void Update()
    {
        // While the pointer is over UI, the whole frame is skipped, including the idle timer.
        if (IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            return;
        }

        //鼠标点击后不进行自动旋转
        if (Input.GetMouseButton(0))
        {
            IsSelfRota = false;
            SelfRotaTime = 0;
        }

        //如果规定时间没有交互操作则进行自动旋转
        if (!IsSelfRota)
        {
            SelfRotaTime += Time.deltaTime;
            if (SelfRotaTime > 2)
            {
                IsSelfRota = true;
                SelfRotaTime = 0;
            }
        }

        if (IsSelfRota)
        {
            // The camera turns 5 degrees per second around the vertical axis with the pitch
            // levelled; at 60 fps that is about 0.083 degrees a frame.
            x += Time.deltaTime * 5;
            y = 0;
            rotation = Quaternion.Euler(0, x, 0);
        }
        else
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                if (Input.GetMouseButton(0))
                {
                    if (GlobeClass.IsTouch)
                    {
                        // The drag is scaled by the field of view, so a narrower view turns more
                        // slowly. For example, at Fieldofview 60 with Mouse X 1 on the non-touch
                        // path, yaw drops by 1 × 60 × 0.03 = 1.8 degrees.
                        x -= MouseMoveClass.MoveX() * Fieldofview * 0.01f;
                        y += MouseMoveClass.MoveY() * Fieldofview * 0.01f;
                    }
                    else
                    {
                        x -= Input.GetAxis("Mouse X") * Fieldofview * 0.03f;
                        y += Input.GetAxis("Mouse Y") * Fieldofview * 0.03f;
                    }

                    // Only a drag frame writes a pitch-limited rotation; frames without a drag
                    // keep the last target.
                    y = ClampAngle(y, yMinLimit, yMaxLimit);
                    rotation = Quaternion.Euler(y, x, 0);
                }

                //用于改变相机的fieldOfView大小，电脑端滑动滚轮

                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    // Scrolling resets the idle timer, which puts off the switch to auto-rotation.
                    SelfRotaTime = 0;
                    if (Fieldofview > MinFieldofview)
                    {
                        Fieldofview -= FieldofviewSpeed;
                    }
                }
                //向后滑动放大屏幕
                else if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    SelfRotaTime = 0;
                    if (Fieldofview < MaxFieldofview)
                    {
                        Fieldofview += FieldofviewSpeed;
                    }
                }
            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
            {
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    IsChange = true;
                }
                //手机平台触摸操作
                if (Input.touchCount == 1 && IsChange == true)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        // The touch drag uses the same scaling as the mouse, with factor 0.02.
                        x -= Input.GetAxis("Mouse X") * Fieldofview * 0.02f;
                        y += Input.GetAxis("Mouse Y") * Fieldofview * 0.02f;

                        y = ClampAngle(y, yMinLimit, yMaxLimit);
                        rotation = Quaternion.Euler(y, x, 0);
                    }
                }

                if (Input.touchCount > 1)
                {
                    IsChange = false;
                    // A new pinch is measured from where its two fingers land.
                    if (Input.GetTouch(1).phase == TouchPhase.Began)
                    {
                        oldPosition1 = Input.GetTouch(0).position;
                        oldPosition2 = Input.GetTouch(1).position;
                    }
                    // If the fingers spread, isEnlarge returns true and the view narrows, which
                    // zooms in; if they close, the view widens.
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        Vector2 tempPosition1 = Input.GetTouch(0).position;
                        Vector2 tempPosition2 = Input.GetTouch(1).position;

                        if (isEnlarge(oldPosition1, oldPosition2, tempPosition1, tempPosition2))
                        {
                            //减小相机的位置大小
                            if (Fieldofview > MinFieldofview)
                            {
                                Fieldofview -= FieldofviewSpeed;
                            }
                        }
                        else
                        {
                            if (Fieldofview < MaxFieldofview)
                            {
                                Fieldofview += FieldofviewSpeed;
                            }
                        }

                        // Storing these positions makes each frame compare with the previous frame
                        // rather than with where the pinch started.
                        oldPosition1 = tempPosition1;
                        oldPosition2 = tempPosition2;
                    }
                }
            }
        }
    }

    void LateUpdate()
    {
        // Each frame closes a fixed fraction of the gap to the target, using fixedDeltaTime × 30
        // for field of view and fixedDeltaTime × 15 for rotation.
        transform.GetComponent<Camera>().fieldOfView = Mathf.Lerp(transform.GetComponent<Camera>().fieldOfView, Fieldofview, Time.fixedDeltaTime * LerpSpeed * 2);
        transform.rotation = Quaternion.Lerp(transform.localRotation, rotation, Time.fixedDeltaTime * LerpSpeed);
    }

    //判断是否放大
    bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势  
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        // This is the current distance between the fingers. If they were 100 px apart and are now
        // 120 px apart, the result is true.
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (leng1 < leng2)
        {
            //放大手势  
            return true;
        }
        return false;
    }

    /// <summary>
    /// The angle is wrapped by 360 at most once and then clamped into [min, max]. With the pitch
    /// limits, 75 becomes 60 and -50 becomes -40.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
}

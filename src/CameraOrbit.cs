/*
 * Drives a camera from mouse, touch and idle time in one of two modes chosen by RotationType.
 * Update turns input into an accumulated yaw x and pitch y, and into the goal values rotation,
 * rotationtager, Distance and Fieldofview. LateUpdate then eases the camera toward those goals
 * each frame, and in Outside mode it also eases the target. In Inside mode the camera only turns
 * in place and zooms by field of view. In Outside mode it sits behind and above the target at
 * Distance and only pitches, while horizontal input turns the target. After 5 seconds without the
 * left button held, the view starts turning by itself until the button is pressed again.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{

    public Transform target;//照相机环绕的目标
    public float Distance = 10.0f;//照相机到观察对象的距离
    public float MaxDistance = 10.0f;//最大距离
    public float MinDistance = 2.0f;//最小距离
    public float CameraHeight = 2f;//相机高于角色的高度
    /// <summary>
    /// The lerp factors in LateUpdate multiply this by Time.fixedDeltaTime. With a 0.02 s fixed
    /// step that gives 0.3, so each frame closes 30% of the remaining gap.
    /// </summary>
    private float LerpSpeed = 15f;//照相机保持和原先位置的衔接速度

    private float xSpeed = 40.0f;//手动控制的水平方向的转动速度
    private float ySpeed = 20.0f;

    private float insideyMinLimit = -40;//内部视角绕X轴的最小角度
    private float insideyMaxLimit = 60;//内部视角绕X轴的最大角度

    /// <summary>
    /// This field is never assigned in this class, so it stays 0 and Outside pitch is clamped to
    /// 0..80 degrees.
    /// </summary>
    private float outsideyMinLimit;//外部视角绕X轴的最小角度
    private float outsideyMaxLimit = 80f;//外部视角绕X轴的最大角度

    float MaxFieldofview = 90f;//最大可视范围
    float MinFieldofview = 50f;//最小可视范围
    private float FieldofviewSpeed = 2f;//调节参数

    /// <summary>
    /// These hold the accumulated yaw (x) and pitch (y) in degrees. Only y passes through
    /// ClampAngle; x is never wrapped.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;
    /// <summary>
    /// These are the finger positions from the previous pinch frame, which isEnlarge compares with
    /// the current ones.
    /// </summary>
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;
    /// <summary>
    /// rotation is the orientation the camera eases toward. In Outside mode it carries pitch only,
    /// and rotationtager carries the yaw that is applied to the target.
    /// </summary>
    private Quaternion rotation;
    private Quaternion rotationtager;
    private Vector3 position;

    private float Fieldofview;
    public CameraRotationType RotationType = CameraRotationType.Inside;
    public bool IsMove;//是否触发
    /// <summary>
    /// This is set when a touch begins and cleared by a two-finger touch. After a pinch,
    /// single-finger rotation therefore resumes only on a fresh touch.
    /// </summary>
    bool IsChange;
    bool IsSelfRota;//视角是否自转
    /// <summary>
    /// This counts the seconds since the left button was last held. Once it passes 5, IsSelfRota
    /// switches on and the count restarts.
    /// </summary>
    float SelfRotaTime;

    void Start()
    {
        // Inside mode starts from the camera's own angles and field of view, so the first
        // LateUpdate does not jump. Outside mode starts from the target's angles and places the
        // camera Distance behind the target.
        if (RotationType == CameraRotationType.Inside)
        {
            var angles = transform.eulerAngles;
            x = angles.y;
            y = angles.x;
            rotation = transform.rotation;
            Fieldofview = GetComponent<Camera>().fieldOfView;
        }
        else
        {
            var angles = target.eulerAngles;
            x = angles.y;
            y = angles.x;
            rotation = Quaternion.Euler(y, x, 0);
            position = rotation * new Vector3(0.0f, 0.0f, -Distance) + target.position;
        }
    }

    void Update()
    {
        // Nothing responds until IsMove is set. Input over UI is ignored, so dragging a panel does
        // not turn the view.
        if (!IsMove)
        {
            return;
        }
        //屏蔽碰撞
        if (IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            return;
        }


        // Holding the left button cancels auto-rotation and restarts the idle count.
        if (Input.GetMouseButton(0))
        {
            IsSelfRota = false;
            SelfRotaTime = 0;
        }
        //视角闲置5秒后自动开启自转
        if (!IsSelfRota)
        {
            SelfRotaTime += Time.deltaTime;
            if (SelfRotaTime > 5)
            {
                IsSelfRota = true;
                SelfRotaTime = 0;
            }
        }
        // While auto-rotating, the integer value of RotationType scales and signs the drift; at a
        // value of 1, yaw grows 5 degrees per second. Inside mode drops pitch to 0 during the
        // drift, and Outside mode drifts only the target's yaw.
        if (IsSelfRota)
        {
            //视角自动旋转
            x += (int)(RotationType) * Time.deltaTime * 5f;
            if (RotationType == CameraRotationType.Inside)
            {
                rotation = Quaternion.Euler(0, x, 0);
            }
            else
            {
                rotationtager = Quaternion.Euler(0, x, 0);
            }
        }
        else
        {
            //视角平滑延时
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)//从触屏开始
            {
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    IsChange = true;
                }
                if (Input.touchCount == 1 && IsChange)//单指触屏
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        if (RotationType == CameraRotationType.Inside)
                        {
                            // Inside drag speed scales with the field of view, so a zoomed-in view
                            // turns more slowly. At 60 degrees, one axis unit moves 60 * 0.02 =
                            // 1.2 degrees.
                            x -= (int)(RotationType) * Input.GetAxis("Mouse X") * Fieldofview * 0.02f;
                            y += (int)(RotationType) * Input.GetAxis("Mouse Y") * Fieldofview * 0.02f;
                            y = ClampAngle(y, insideyMinLimit, insideyMaxLimit);
                            rotation = Quaternion.Euler(y, x, 0);
                        }
                        else
                        {
                            // Outside drag speed grows with Distance: at Distance 10, (40 + 100) *
                            // 0.02 gives 2.8 degrees per axis unit. Pitch goes into rotation for
                            // the camera, and yaw goes into rotationtager for the target.
                            x += (int)(RotationType) * Input.GetAxis("Mouse X") * (xSpeed + Distance * 10f) * 0.02f;
                            y += (int)(RotationType) * Input.GetAxis("Mouse Y") * (ySpeed + Distance * 10f) * 0.02f;
                            y = ClampAngle(y, outsideyMinLimit, outsideyMaxLimit);
                            rotationtager = Quaternion.Euler(0, x, 0);
                            rotation = Quaternion.Euler(y, 0, 0);
                        }
                    }
                }
                // Two fingers pinch-zoom. Each finger's start position is recorded on its Began
                // phase. Each move then compares the current spread with the last frame's and
                // stores the new positions as the next baseline.
                if (Input.touchCount > 1)//双指触屏
                {
                    IsChange = false;
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        oldPosition1 = Input.GetTouch(0).position;
                    }
                    if (Input.GetTouch(1).phase == TouchPhase.Began)
                    {
                        oldPosition2 = Input.GetTouch(1).position;
                    }
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        //判断是放大还是缩小手势
                        Vector2 tempPosition1 = Input.GetTouch(0).position;
                        Vector2 tempPosition2 = Input.GetTouch(1).position;
                        if (isEnlarge(oldPosition1, oldPosition2, tempPosition1, tempPosition2))
                        {
                            // Spreading the fingers narrows the field of view by 2 and shortens
                            // Distance by 5% of its range, which is (10 - 2) * 0.05 = 0.4 with the
                            // defaults. Pinching does the reverse. Each step is guarded by a check
                            // against its limit made before the step.
                            if (Fieldofview > MinFieldofview)
                                Fieldofview -= FieldofviewSpeed;
                            if (Distance > MinDistance)
                                Distance -= (MaxDistance - MinDistance) * 0.05f;
                        }
                        else
                        {
                            if (Fieldofview < MaxFieldofview)
                                Fieldofview += FieldofviewSpeed;
                            if (Distance < MaxDistance)
                                Distance += (MaxDistance - MinDistance) * 0.05f;
                        }
                        oldPosition1 = tempPosition1;
                        oldPosition2 = tempPosition2;
                    }
                }
            }
            else
            {
                // For desktop drag, when GlobeClass.IsTouch is set the deltas come from
                // MouseMoveClass with smaller factors. Otherwise they come from the Mouse X and
                // Mouse Y axes, and Inside mode uses twice the touch factor.
                if (Input.GetMouseButton(0))//未从触屏开始
                {
                    if (RotationType == CameraRotationType.Inside)
                    {
                        if (GlobeClass.IsTouch)
                        {
                            x -= (int)(RotationType) * MouseMoveClass.MoveX() * Fieldofview * 0.02f;
                            y += (int)(RotationType) * MouseMoveClass.MoveY() * Fieldofview * 0.02f;
                        }
                        else
                        {
                            x -= (int)(RotationType) * Input.GetAxis("Mouse X") * Fieldofview * 0.04f;
                            y += (int)(RotationType) * Input.GetAxis("Mouse Y") * Fieldofview * 0.04f;
                        }
                        y = ClampAngle(y, insideyMinLimit, insideyMaxLimit);
                        rotation = Quaternion.Euler(y, x, 0);

                    }
                    else
                    {
                        if (GlobeClass.IsTouch)
                        {
                            x += (int)(RotationType) * MouseMoveClass.MoveX() * (xSpeed + Distance * 10f) * 0.01f;
                            y += (int)(RotationType) * MouseMoveClass.MoveY() * (ySpeed + Distance * 10f) * 0.01f;
                        }
                        else
                        {
                            x += (int)(RotationType) * Input.GetAxis("Mouse X") * (xSpeed + Distance * 10f) * 0.03f;
                            y += (int)(RotationType) * Input.GetAxis("Mouse Y") * (ySpeed + Distance * 10f) * 0.03f;
                        }
                        y = ClampAngle(y, outsideyMinLimit, outsideyMaxLimit);
                        rotationtager = Quaternion.Euler(0, x, 0);
                        rotation = Quaternion.Euler(y, 0, 0);
                    }
                }
                // The wheel zooms in steps of 2 degrees and, with the defaults, 0.8 units. It is
                // only reached while not auto-rotating, and it restarts the idle count, which
                // delays the next auto-rotation.
                if (Input.GetAxis("Mouse ScrollWheel") > 0)//放大
                {
                    SelfRotaTime = 0;
                    if (Fieldofview > MinFieldofview)
                        Fieldofview -= FieldofviewSpeed;
                    if (Distance > MinDistance)
                        Distance -= (MaxDistance - MinDistance) * 0.1f;
                }
                else if (Input.GetAxis("Mouse ScrollWheel") < 0)//缩小
                {
                    SelfRotaTime = 0;
                    if (Fieldofview < MaxFieldofview)
                        Fieldofview += FieldofviewSpeed;
                    if (Distance < MaxDistance)
                        Distance += (MaxDistance - MinDistance) * 0.1f;
                }
            }
        }
    }


    void LateUpdate()
    {
        // In Outside mode, the offset (0, CameraHeight, -Distance) is turned by the pitch-only
        // rotation and added to the target position. The camera itself never yaws here; horizontal
        // turning comes from easing the target's rotation toward rotationtager.
        if (RotationType == CameraRotationType.Outside)
        {
            if (target)
            {
                position = rotation * new Vector3(0.0f, CameraHeight, -Distance) + target.position;
                transform.position = Vector3.Lerp(transform.position, position, Time.fixedDeltaTime * LerpSpeed);
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, LerpSpeed * Time.fixedDeltaTime);
                //设置角色的朝向(相机环绕的轴)
                target.rotation = Quaternion.Lerp(target.rotation, rotationtager, LerpSpeed * Time.fixedDeltaTime);
            }
        }
        else
        {
            // In Inside mode, the field of view eases at twice the rotation rate. Distance has no
            // effect in this mode.
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, Fieldofview, Time.fixedDeltaTime * LerpSpeed * 2);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, LerpSpeed * Time.fixedDeltaTime);
        }

    }
    /// <summary>
    /// Returns true when the distance between the two touches grew since the last frame, and an
    /// unchanged spread counts as shrinking. For example, points that were 100 apart and are now
    /// 120 apart return true.
    /// </summary>
    private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数传入上一次触摸两点的位置，与本次触摸两点的位置计算出用户的手势
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (leng1 < leng2)
        {
            //放大手势
            return true;
        }
        else
        {
            //缩小手势
            return false;
        }
    }
    /// <summary>
    /// Wraps the angle once by 360 when it lies beyond ±360, then clamps it to [min, max]. For
    /// example, 370 becomes 10, which stays 10 with limits of -40..60.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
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

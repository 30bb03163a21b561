/*
 * Acts as a scene-wide singleton that holds per-scene settings and references read by other
 * components, relays focus-button clicks to subscribers, and builds the shared UI when the scene
 * starts. Awake applies the scene size and keeps only the first instance. Start then instantiates
 * the common prefabs, choosing either a VR-enabled canvas setup or a plain one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeStaticClass : MonoBehaviour
{
    #region 单例,事件
    public static ModeStaticClass ModeClass;
    public delegate void FocusClickEventHandler(Button Btn);
    public event FocusClickEventHandler Focus_Click;
    public void FocusBtnClick(Button Btn)
    {
        // Raising an event with no subscribers would throw, so the call is skipped when nothing is
        // attached.
        if (Focus_Click != null)
        {
            this.Focus_Click(Btn);
        }
    }
    #endregion
    #region 公共变量
    public GameObject LocationObject;
    public float ReflectionDepth = 0.5f;
    public bool IsEnableShadow = true;

    /// <summary>
    /// 阴影
    /// </summary>
    public RawImage Shadow;
    /// <summary>
    /// 倒影
    /// </summary>
    public RawImage Reflection;
    /// <summary>
    /// 场景尺寸
    /// </summary>
    public int SceneUVSizeIndex;
    /// <summary>
    /// 是否保留floor模式
    /// </summary>
    public bool FloorRatain;

    /// <summary>
    /// 第二个内置相机的上下旋转角度限制
    /// </summary>
    public bool IsFuX;
    /// <summary>
    /// 第二个内置相机的上下旋转角度限制
    /// </summary>
    public bool IsFuY;
    /// <summary>
    /// 第二个内置相机的上下旋转角度限制
    /// </summary>
    public float JiaoDU;

    /// <summary>
    /// 背景隐藏
    /// </summary>
    public GameObject[] Floor_zf;
    public GameObject[] Wall_zf;

    /// <summary>
    /// 全景
    /// </summary>
    public bool IsPanoramic;
    /// <summary>
    /// PSB
    /// </summary>
    public bool IsPSB;
    /// <summary>
    /// 环视摄像机
    /// </summary>
    public CameraOrbit CameraOrbitController;
    #endregion

    void Awake()
    {
        // This runs before the singleton check, so a duplicate instance still applies its own size
        // index before it is destroyed.
        SceneModeUVSize.SetSceneSize(SceneUVSizeIndex);
        if (ModeClass == null)
        {
            ModeClass = this;
        }
        else
        {
            // The first instance wins, and later copies remove their whole GameObject.
            Destroy(gameObject);
        }
    }
    void Start()
    {
        Instantiate(Resources.Load("PublicMode"));
        // The VR branch needs all of these: panoramic mode, an assigned orbit controller rotating
        // Inside, and VR enabled globally. Otherwise only a plain canvas is created.
        if (IsPanoramic && CameraOrbitController != null && CameraOrbitController.RotationType == CameraRotationType.Inside && GlobeClass.IsEnableVR())
        {
            var VrShow = Instantiate(Resources.Load("VRShowController")) as GameObject;
            VrShow.GetComponent<VRShowController>().UI = Instantiate(Resources.Load("Canvas")) as GameObject;
            VrShow.GetComponent<VRShowController>().MainCamera = CameraOrbitController.gameObject;
            VrShow.GetComponent<VRShowController>().UI.transform.FindChild("WindowsUI/VRButton").gameObject.SetActive(true);
            VrShow.GetComponent<VRShowController>().UI.transform.FindChild("WindowsUI/VRButton").GetComponent<ButtonClick>().ButtonOnClick += VrShow.GetComponent<VRShowController>().ShowVR;
        }
        else
        {
            Instantiate(Resources.Load("Canvas"));
        }
    }

    void OnDestroy()
    {
        Shadow = null;
        Reflection = null;
        Floor_zf = null;
        Wall_zf = null;
    }
}

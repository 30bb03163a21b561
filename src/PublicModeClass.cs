/*
 * Sets up shared screenshot rendering at startup: Awake publishes this component as the static
 * UserMode and gives the Zhuanjiao, Bodaxian and Pinhua cameras new render textures. Texture sizes
 * scale with screen height relative to 768, and anti-aliasing rises from 2 to 4 on screens taller
 * than 768.
 */
using UnityEngine;

/// <summary>
/// 主模式类，用于存放全局变量、常用数据集合
/// </summary>
public class PublicModeClass : MonoBehaviour
{
    /// 组合模式截图摄像机
    public Transform CombinationCamera;
    /// 专角平接模式截图摄像机
    public Transform ZhuanjiaoCamera;
    /// 波打线模式截图摄像机
    public Transform BodaxianCamera;
    /// 常规块材模式截图截图摄像机
    public Transform ConventionCamera;
    /// 异形块材模式截图截图摄像机
    public Transform IrregularCamera;

    /// 拼花块模型
    public Transform PinhuaObject;
    /// <summary>
    /// Unlike the Transform fields above, this is used as a Camera directly, with no GetComponent
    /// lookup.
    /// </summary>
    public Camera PinhuaCamera;

    /// <summary>
    /// 用户模式单例
    /// </summary>
    public static PublicModeClass UserMode;

    void Awake()
    {
        // Each Awake overwrites this static, so with several instances the last one to wake is the
        // singleton.
        UserMode = this;
        // 那么先来一个等比:分辨率/768,可以得到实际要用到的算法了 
        float screenScale = (float)Screen.height / 768.0f;
        int antiAlias = 2;
        if (screenScale > 1)
        {
            antiAlias = 4;
        }

        // For example, a screen height of 1080 gives a scale of 1.40625, and 100 times that floors
        // to 140, so the texture is 140x140 with a 24-bit depth buffer.
        ZhuanjiaoCamera.GetComponent<Camera>().targetTexture = new RenderTexture(Mathf.FloorToInt(100 * screenScale), Mathf.FloorToInt(100 * screenScale), 24, RenderTextureFormat.ARGB32);
        ZhuanjiaoCamera.GetComponent<Camera>().targetTexture.antiAliasing = antiAlias;
        ZhuanjiaoCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;


        // Keeps a 4:3 shape at every scale; at height 768 it is exactly 400x300.
        BodaxianCamera.GetComponent<Camera>().targetTexture = new RenderTexture(Mathf.FloorToInt(400 * screenScale), Mathf.FloorToInt(300 * screenScale), 24, RenderTextureFormat.ARGB32);
        BodaxianCamera.GetComponent<Camera>().targetTexture.antiAliasing = antiAlias;
        BodaxianCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;

        PinhuaCamera.targetTexture = new RenderTexture(Mathf.FloorToInt(350 * screenScale), Mathf.FloorToInt(350 * screenScale), 24, RenderTextureFormat.ARGB32);
        PinhuaCamera.targetTexture.antiAliasing = antiAlias;
        PinhuaCamera.targetTexture.filterMode = FilterMode.Trilinear;
    }
}

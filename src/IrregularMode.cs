/*
 * Sizes an irregular-shaped picture, hands its width and height to
 * IrregularController.UserIrregular, and then asks it to rebuild its render texture. With
 * IsGetProductSize set, the size comes from the main texture of material 0 on the child "Zhuan".
 * That size is multiplied by Scale, divided by GlobeClass.IrregularScale() and floored, both at
 * Awake and whenever SetTexture swaps slot 0. Otherwise the inspector width and height go through
 * unchanged.
 */
using UnityEngine;

/// <summary>
/// 异形画片材质模块
/// </summary>
public class IrregularMode : MonoBehaviour {
    public int width;      //默认宽度
    public int height;     //默认高度
    public bool IsGetProductSize;   //是否获取贴图本身大小,不需要修改大小的画片贴图可以勾选此选项 

    public Vector2 Scale = new Vector2(1f, 1f);

    /// <summary>
    /// ∏>ò>ì-÷®«∞ ◊£¨
    /// </summary>
    private void Awake()
    {
        if (IsGetProductSize == true)
        {
            // Example: a 1000-pixel-wide texture with Scale.x 1 and a scale value of 3 gives 333,
            // because FloorToInt drops the fraction.
            width = Mathf.FloorToInt((transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[0].mainTexture.width * Scale.x) / GlobeClass.IrregularScale());
            height = Mathf.FloorToInt((transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[0].mainTexture.height * Scale.y) / GlobeClass.IrregularScale());
            IrregularController.UserIrregular.SizeScaleValue = GlobeClass.IrregularScale();
        }
        // Runs in both cases, so the controller always has a size before UpdateRenderTexture.
        IrregularController.UserIrregular.Width = width;
        IrregularController.UserIrregular.Height = height;
        IrregularController.UserIrregular.UpdateRenderTexture();

    }

    /// <summary>
    ///  ÆΩ¯≤»ÈΩ•¿
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="index"></param>
    public void SetTexture(Texture tex, int index)
    {
        transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[index].mainTexture = tex;
        
        if (IsGetProductSize == true)
        {
            // Only slot 0 decides the size; textures put in other slots are swapped without a
            // resize.
            if (index == 0)
            {
                width = Mathf.FloorToInt((tex.width * Scale.x) / GlobeClass.IrregularScale());
                height = Mathf.FloorToInt((tex.height * Scale.y) / GlobeClass.IrregularScale());
                IrregularController.UserIrregular.Width = width;
                IrregularController.UserIrregular.Height = height;
                IrregularController.UserIrregular.SizeScaleValue = GlobeClass.IrregularScale();
                IrregularController.UserIrregular.UpdateRenderTexture();
            }
        }

    }

    /// <summary>
    /// …Ë÷√ ◊£¨—’…´
    /// </summary>
    /// <param name="clr"></param>
    public void SetZhuanFengColor(Color clr)
    {
        // Tints only the first material whose shader is "Unlit/Color"; if there is none, nothing
        // changes.
        for (int i = 0; i < transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials.Length; i++)
        {
            if (transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Color")
            {
                transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].color = clr;
                break;
            }
        }
    }
}

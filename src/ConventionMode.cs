/*
 * Sets a texture or a color on the materials of the Zhuan object's MeshRenderer, picking materials
 * by shader name: textures go to those using "Unlit/Texture", colors to those using "Unlit/Color".
 */
using UnityEngine;

public class ConventionMode : MonoBehaviour {
    public float WidthScale;
    public float HeightScale;
    public GameObject Zhuan;  //砖模型
    public bool NoZhuanFeng;  //是否去掉砖缝-修改颜色

    public void SetTexture(Texture Tex)
    {
        for (int i = 0; i < Zhuan.GetComponent<MeshRenderer>().materials.Length; i++)
        {
            if (Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
            {
                Zhuan.GetComponent<MeshRenderer>().materials[i].mainTexture = Tex;
            }
        }
    }
    public void SetZhuanfengcolor(Color clr)
    {
        // When NoZhuanFeng is true the call does nothing, and those materials keep their current
        // color.
        if (!NoZhuanFeng)
        {
            for (int i = 0; i < Zhuan.GetComponent<MeshRenderer>().materials.Length; i++)
            {
                if (Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Color")
                {
                    Zhuan.GetComponent<MeshRenderer>().materials[i].color = clr;
                }
            }
        }
    }
}

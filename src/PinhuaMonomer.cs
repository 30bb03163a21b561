/*
 * Keeps a round piece's x and y scale and its texture tiling tied to Diameter, so textures repeat
 * once per 1000 pixels times GlobeClass.PinhuaScale as the piece grows.
 */
using UnityEngine;

public class PinhuaMonomer : MonoBehaviour
{
    private float _diameter = 1;
    public float Diameter
    {
        get
        {
            return _diameter;
        }
        set
        {
            // Setting Diameter rescales x and y, while z stays 1. It retiles only materials that
            // use Unlit/Texture and have a texture: a diameter of 2 with a 500-pixel texture at
            // scale 1 gives 4.
            _diameter = value;
            gameObject.transform.localScale = new Vector3(_diameter, _diameter, 1);
            for (int i = 0; i < GetComponent<MeshRenderer>().materials.Length; i++)
            {
                if (GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture" && GetComponent<MeshRenderer>().materials[i].mainTexture != null)
                    GetComponent<MeshRenderer>().materials[i].mainTextureScale = new Vector2(value * 1000 / GetComponent<MeshRenderer>().materials[i].mainTexture.width * GlobeClass.PinhuaScale(), value * 1000 / GetComponent<MeshRenderer>().materials[i].mainTexture.height * GlobeClass.PinhuaScale());
            }

        }
    }
    void Start()
    {
        gameObject.transform.localScale = new Vector3(_diameter, _diameter, 1);
    }

    /// <summary>
    /// 改变贴图
    /// </summary>
    public void ChangeTexture(int index, Texture2D Tex)
    {
        // index must fall within the renderer's materials, and Tex must not be null because its
        // size is read for the tiling. The shader is not checked here.
        GetComponent<MeshRenderer>().materials[index].mainTexture = Tex;
        GetComponent<MeshRenderer>().materials[index].mainTextureScale = new Vector2(Diameter * 1000 / GetComponent<MeshRenderer>().materials[index].mainTexture.width * GlobeClass.PinhuaScale(), Diameter * 1000 / GetComponent<MeshRenderer>().materials[index].mainTexture.height * GlobeClass.PinhuaScale());
    }
}

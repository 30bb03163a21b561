using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes a type button to its label text plus 32 units of padding.
/// </summary>
public class TypeSize : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<LayoutElement>().preferredWidth = transform.FindChild("Label").GetComponent<Text>().preferredWidth + 32;
    }
}

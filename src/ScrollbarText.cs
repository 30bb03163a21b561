using UnityEngine;
using UnityEngine.UI;

public class ScrollbarText : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Scroll = GetComponent<Scrollbar>();
        // Requires a child named "Text" holding a Text component.
        ScrollbarTextO = GetComponent<RectTransform>().FindChild("Text").GetComponent<Text>();
    }

    Text ScrollbarTextO;
    Scrollbar Scroll;
    // Update is called once per frame
    void Update()
    {
        // Scrollbar value 0 to 1 shown as a rounded percentage, e.g. 0.256 gives "26%".
        ScrollbarTextO.text = (Scroll.value / 1 * 100).ToString("0") + "%";
    }
}

using UnityEngine;

/// <summary>
/// Sits on a list's ScrollRect. The lists turn it off while they fill and on again once a screen
/// of items exists; while on, it loads the images of the items in its list.
/// </summary>
public class ScrollViewGrid : MonoBehaviour
{
    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform list = transform.GetChild(i);
            for (int j = 0; j < list.childCount; j++)
            {
                ImageItem item = list.GetChild(j).GetComponent<ImageItem>();
                if (item != null && !item.IsLoadImage)
                {
                    item.IsLoadImage = true;
                }
            }
        }
    }
}

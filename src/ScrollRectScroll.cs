/*
 * Each frame shows the ScrollRect's scrollbars on this GameObject only when they are needed.
 */
using UnityEngine;
using UnityEngine.UI;

//滚动条类
public class ScrollRectScroll : MonoBehaviour
{
    private void Update()
    {
        ScrollRect component = base.GetComponent<ScrollRect>();
        if (component.horizontalScrollbar != null)
        {
            // A scrollbar's size is the visible fraction of the content. At 0.99 or more the
            // content nearly fits, so the bar is hidden.
            if (component.horizontalScrollbar.size < 0.99f)
            {
                component.horizontalScrollbar.gameObject.SetActive(true);
            }
            else
            {
                component.horizontalScrollbar.gameObject.SetActive(false);
            }
        }
        if (component.verticalScrollbar != null)
        {
            if (component.verticalScrollbar.size < 0.99f)
            {
                component.verticalScrollbar.gameObject.SetActive(true);
            }
            else
            {
                component.verticalScrollbar.gameObject.SetActive(false);
            }
        }
    }
}

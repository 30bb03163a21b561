/*
 * Keeps a RectTransform sized to its GridLayoutGroup's preferred size, but never smaller than the
 * size it had at Start. Start records that size as the minimum and applies the preferred size.
 * Update then sets each axis every frame to the larger of the preferred size and the minimum.
 */
using UnityEngine;
using UnityEngine.UI;

//根据子元素个数，动态显示ui Grid的大小（UI Grid需设置startcornerConstraint类型，和minFixedCell）
public class GridLayoutGroupUpdateSize : MonoBehaviour
{
    private float Width;

    private float Height;

    /// <summary>
    /// Size from the inspector, used as the lower bound for each axis.
    /// </summary>
    private float mwidth;

    private float mheight;

    private void Start()
    {
        mwidth = base.GetComponent<RectTransform>().sizeDelta.x;
        mheight = base.GetComponent<RectTransform>().sizeDelta.y;
        Width = base.GetComponent<GridLayoutGroup>().preferredWidth;
        Height = base.GetComponent<GridLayoutGroup>().preferredHeight;
		base.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
    }

    private void Update()
    {
        // Both branches end at the same value: with a 300 minimum width, a preferred width of 250
        // gives 300 and one of 420 gives 420.
        if (base.GetComponent<GridLayoutGroup>().preferredWidth != Width && base.GetComponent<GridLayoutGroup>().preferredWidth > mwidth)
        {
            Width = base.GetComponent<GridLayoutGroup>().preferredWidth;
            base.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        }
        else
        {
            Width = System.Math.Max(base.GetComponent<GridLayoutGroup>().preferredWidth, mwidth);
            base.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        }
        // Runs after the width step and overwrites its sizeDelta with the Width that step stored.
        if (base.GetComponent<GridLayoutGroup>().preferredHeight != Height && base.GetComponent<GridLayoutGroup>().preferredHeight > mheight)
        {
            Height = base.GetComponent<GridLayoutGroup>().preferredHeight;
            base.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        }
        else
        {
            Height = System.Math.Max(base.GetComponent<GridLayoutGroup>().preferredHeight, mheight);
            base.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        }
    }
}

/*
 * Turns mouse movement into per-call deltas scaled by 0.1, keeping the last position in static
 * fields shared by every caller.
 */
using UnityEngine;

//鼠标移动控制类
public class MouseMoveClass : MonoBehaviour
{
    public static float NewmouseX;

    public static float OldmouseY;

    public static float NewmouseY;

    public static float OldmouseX = 0;


    public static float MoveX()
    {
        // On the press frame the old position is reset, so the first delta is 0. Moving from x 500
        // to 520 between calls returns 2, and a second call in the same frame returns 0.
        if (Input.GetMouseButtonDown(0))
        {
            OldmouseX = Input.mousePosition.x;
        }
        NewmouseX = Input.mousePosition.x;
        float result = NewmouseX - OldmouseX;
        OldmouseX = NewmouseX;
        return result * 0.1f;
    }

    public static float MoveY()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OldmouseY = Input.mousePosition.y;
        }
        NewmouseY = Input.mousePosition.y;
        float result = NewmouseY - OldmouseY;
        OldmouseY = NewmouseY;
        return result * 0.1f;
    }
}

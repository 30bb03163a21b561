/*
 * Passes the button given to Button_Click on to every ButtonOnClick subscriber, and does nothing
 * when none is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClick : MonoBehaviour {

    public delegate void ButtonClickEventHandler(Button Btn);
    public event ButtonClickEventHandler ButtonOnClick;
    public void Button_Click(Button Btn)
    {
        if (ButtonOnClick != null)
        {
            ButtonOnClick(Btn);
        }
    }
}

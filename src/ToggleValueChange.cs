/*
 * Reports a Toggle's value changes and long presses to subscribers. Pointer down starts a timer
 * that Update advances by Time.deltaTime, and pointer up clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//用于检测toggle的长按事件
public class ToggleValueChange : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    private float PressTime;

    private bool IsPress;

    public event ToggleValueChangeEventHandler ValueChange;

    public event LongPressEventHandler LongPress;

    public void Toggle_ValueChange(Toggle Tog)
    {
        // Forwards the toggle to the ValueChange subscribers and does nothing when there are none.
        if (this.ValueChange != null)
        {
            this.ValueChange(Tog);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsPress = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsPress = false;
        PressTime = 0;
    }

    private void Update()
    {
        if (IsPress)
        {
            PressTime += Time.deltaTime;
            // Fires once per press after more than 0.8 seconds held; clearing IsPress stops
            // repeats until the next pointer down. The Toggle comes from this GameObject.
            if (PressTime > 0.8f)
            {
                IsPress = false;
                PressTime = 0;
                if (LongPress != null)
                {
                    LongPress(base.GetComponent<Toggle>());
                }
            }
        }
    }

    public delegate void ToggleValueChangeEventHandler(Toggle Tog);

    public delegate void LongPressEventHandler(Toggle tog);
}

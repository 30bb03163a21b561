/*
 * Animates a switch-style toggle. ChangeValue moves Checkmark to +Distance or -Distance on x and
 * then sets the background colour for on or off. RestValue sets the state without the slide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Toggle的动画
/// </summary>
public class SwitchToggle : MonoBehaviour {

    public RectTransform Checkmark;
    public RectTransform BackGroud;
    public Color IsSelectColor;
    public Color NoSelectColor;
    public float Distance = 9;
    bool IsAnimation = true;

    //初始化
    public void RestValue(bool _value) {
        // Setting isOn raises onValueChanged at once only when the value changes, so any
        // ChangeValue call it triggers sees IsAnimation false and snaps into place. An unchanged
        // value runs nothing.
        IsAnimation = false;
        if (_value == false) {
            GetComponent<Toggle>().isOn = false;
        }
        else if (_value == true) {
            GetComponent<Toggle>().isOn = true;
        }
        IsAnimation = true;
    }

    //开关的动画
    public void ChangeValue(Toggle Tog) {

        if (Tog.isOn) {
            if (IsAnimation) {
                // With Distance 9 the knob moves to x 9 in 0.1 seconds, and the colour changes
                // only when the move finishes.
                Checkmark.DOAnchorPos(new Vector2(Distance, 0), 0.1f).OnComplete(() => {
                    BackGroud.GetComponent<Image>().color = IsSelectColor;
                });
            }
            else {
                Checkmark.anchoredPosition = new Vector2(Distance, 0);
                BackGroud.GetComponent<Image>().color = IsSelectColor;
            }
        }
        else {
            if (IsAnimation) {
                Checkmark.DOAnchorPos(new Vector2(-Distance, 0), 0.1f).OnComplete(() => {
                    BackGroud.GetComponent<Image>().color = NoSelectColor;
                });
            }
            else {
                Checkmark.anchoredPosition = new Vector2(-Distance, 0);
                BackGroud.GetComponent<Image>().color = NoSelectColor;
            }
        }
    }
}

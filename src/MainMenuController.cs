/*
 * Slides the highlight background under the clicked menu button with a small overshoot, then loads
 * the scene named after that button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 主菜单
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public RectTransform SelectBackGroud;//选择按钮的背景

    private float AminSpeed = 0.25f;


    /// <summary>
    /// 菜单选择点击
    /// </summary>
    public void Menu_Click(Button Btn)
    {
        float SelectBackGroud_x = SelectBackGroud.anchoredPosition.x;
        float Btn_x = Btn.GetComponent<RectTransform>().anchoredPosition.x;
        float SelectBackGroud_y = SelectBackGroud.anchoredPosition.y;
        float Rate = 25;
        // The background overshoots by 25 units in its direction of travel: moving from x=100 to a
        // button at 300 it goes to 325, then back to 300; moving from 300 to 100, Rate becomes
        // -25, so it goes to 75, then 100.
        if (SelectBackGroud_x > Btn_x)
        {
            Rate = -Rate;
        }
        try
        {
            SelectBackGroud.DOAnchorPos(new Vector2(Btn_x + Rate, SelectBackGroud_y), AminSpeed, true).OnComplete(() =>
            {
                // The settle leg lasts 0.15 seconds, and the scene loads only after it finishes.
                SelectBackGroud.DOAnchorPos(new Vector2(Btn_x, SelectBackGroud_y), AminSpeed - .1f, true).OnComplete(() =>
                {
                    Application.LoadLevel(Btn.name);
                });
            });
        }
        catch (UnityException exception)
        {
            UguiMessageBox.Show("提示", exception.Message, UguiMessageButtonStyle.Ok);
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按钮样式
/// </summary>
public enum UguiMessageButtonStyle
{
    Ok,           //确定
    OkAndCanel    //确定和取消
}

/// <summary>
/// The button the user pressed. Callers name the same two values under several spellings.
/// </summary>
public enum UguiMessageButton
{
    Ok,
    Canel,
    OK = Ok,
    按钮1 = Ok,
    Cancel = Canel
}

/// <summary>
/// Modal message box. Every Show makes its own box, so several can be up at once and a box can be
/// shown from another box's callback.
/// </summary>
public class UguiMessageBox : MonoBehaviour
{
    public Text Title;                 //标题文本
    public Text Message;               //消息文本
    public GameObject CanelButton;     //取消按钮
    private Action<UguiMessageButton> Callback;

    #region "静态方法（调用显示）"
    /// <summary>
    /// 显示消息框
    /// </summary>
    /// <param name="title">标题</param>
    /// <param name="message">消息文本</param>
    /// <param name="style">按钮样式</param>
    /// <param name="callback">按下按钮后调用，参数为按下的按钮</param>
    public static void Show(string title, string message, UguiMessageButtonStyle style = UguiMessageButtonStyle.Ok, Action<UguiMessageButton> callback = null)
    {
        GameObject obj = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
        obj.name = "MessageBoxCanvas";
        UguiMessageBox box = obj.GetComponent<UguiMessageBox>();
        box.Title.text = title;
        box.Message.text = message;
        box.CanelButton.SetActive(style == UguiMessageButtonStyle.OkAndCanel);
        box.Callback = callback;
    }
    #endregion

    #region "按钮事件"
    public void Ok_Click()
    {
        Close(UguiMessageButton.Ok);
    }

    public void Canel_Click()
    {
        Close(UguiMessageButton.Canel);
    }

    /// <summary>
    /// The box is hidden and destroyed before the callback runs, so a second press cannot answer
    /// it twice and a box the callback shows stands alone.
    /// </summary>
    void Close(UguiMessageButton button)
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
        if (Callback != null)
        {
            Callback(button);
        }
    }
    #endregion
}

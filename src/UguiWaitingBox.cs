/*
 * Show keeps a single waiting box: it creates the "WaitingBoxCanvas" prefab when the static
 * WaitingBox is empty and otherwise just replaces its message. Close destroys the box and clears
 * the field.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UguiWaitingBox : MonoBehaviour
{
    public static GameObject WaitingBox;       //窗口对象
    public Text Message;                       //消息文本

    #region "显示方法-老版改变的地方"
    /// <summary>
    /// 显示方法
    /// </summary>
    /// <param name="message">等待提示文本</param>
    public void ShowBox(string message)
    {
        Message.text = message;
    }

    /// <summary>
    /// 静态方法（调用显示）
    /// </summary>
    /// <param name="message">等待提示文本</param>
    public static void Show(string message)
    {
        if(WaitingBox == null)
        {
            GameObject obj = Instantiate(Resources.Load("WaitingBoxCanvas")) as GameObject;
            obj.name = "WaitingBoxCanvas";
            obj.GetComponent<UguiWaitingBox>().ShowBox(message);
            WaitingBox = obj;
        }
        else
        {
            WaitingBox.GetComponent<UguiWaitingBox>().Message.text = message;
        }
    }
    #endregion

    #region "关闭方法"
    /// <summary>
    /// 静态方法
    /// </summary>
    public static void Close()
    {
        if(WaitingBox != null)
        {
            Destroy(WaitingBox);
            // Clearing the field at once matters because Destroy takes effect later in the frame,
            // and a Show in the same frame would otherwise update the box being destroyed.
            WaitingBox = null;
        }
    }
    #endregion
}

/*
 * Sends user feedback: Sumbit_Click checks that the title and then the content are filled in, and
 * SumbitFeedBack posts both with the user name to the server API and reports the result in a
 * message box.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FeedBack : MonoBehaviour {

    public InputField TitleInputField;
    public InputField ContentInputField;

    public void Sumbit_Click()
    {
        // The title is checked before the content, so an empty title is reported even when the
        // content is empty too.
        if (TitleInputField.text != string.Empty)
        {
            if (ContentInputField.text != string.Empty)
            {
                StartCoroutine(SumbitFeedBack(UserDataHelper.User_Name, TitleInputField.text, ContentInputField.text));
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入内容", UguiMessageButtonStyle.Ok);
            }

        }
        else
        {
            UguiMessageBox.Show("提示", "请输入主题", UguiMessageButtonStyle.Ok);
        }
    }


    private IEnumerator SumbitFeedBack(string UserID, string Title, string Content)
    {
        UguiWaitingBox.Show("信息提交中...");
        WWWForm raw = new WWWForm();
        raw.AddField("a", "feedback");
        raw.AddField("title", Title);
        raw.AddField("content", Content);
        raw.AddField("name", UserID);
        Debug.Log(Title + ":" + Content + ":" + UserID);
        WWW post = new WWW(LoginController.NetworkApi, raw);
        yield return post;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(post.error))
        {
            Debug.Log(post.text);
            // Reply "1" means success and clears both fields once the user answers the box; "-1"
            // reports failure; any other reply shows nothing.
            switch (post.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "信息提交成功", UguiMessageButtonStyle.Ok, (Ubtn) =>
                     {
                         TitleInputField.text = ContentInputField.text = string.Empty;
                     });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "信息提交失败，请重试");
                    break;
            }
        }
        else
        {
            // On a network error the fields keep their text so the user can send again.
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }

    /// <summary>
    /// Clears both fields without sending anything.
    /// </summary>
    public void Reset_Click()
    {
        TitleInputField.text = ContentInputField.text = string.Empty;
    }
}

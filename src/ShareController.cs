/*
 * Shows a popup that shares an image to WeChat chat or timeline through ShareSDK. CreatShare loads
 * the "ShareCanvas" prefab and stores the image path, Start registers this object for callbacks
 * and sets the WeChat config, Share_Click sends the image, and ShareResultHandler reports the
 * result in a message box. Any mouse click that does not land on the ShareBox collider destroys
 * the popup.
 */
using System.Collections;
using UnityEngine;
using cn.sharesdk.unity3d;
using UnityEngine.UI;

public class ShareController : MonoBehaviour {

    private string ShareImagePath;

	// Use this for initialization
	void Start () {
        // 设置回调对象（请勿修改） 
        ShareSDK.setCallbackObjectName(gameObject.name);
        Hashtable config = new Hashtable();
        config.Add("app_id", "YOUR_WECHAT_APP_ID");
        ShareSDK.setPlatformConfig(PlatformType.WeChatSession, config); //微信
        ShareSDK.setPlatformConfig(PlatformType.WeChatTimeline, config);  //朋友圈
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // A zero-length 2D raycast at the mouse position only finds a collider under that
            // point, so a click on empty space also closes the popup.
            RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
            if (hit.collider == null)
            {
                Destroy(gameObject);
            }
            else if (hit.collider.gameObject.name != "ShareBox")
            {
                Destroy(gameObject);
            }
        }
	}

    #region "分享事件"
    public void Share_Click(Button Btn)
    {
        Debug.Log(Btn.name);
        Debug.Log(ShareImagePath);
        Hashtable content = new Hashtable();
        content[ContentName.image] = ShareImagePath;
        content[ContentName.title] = "我在配砖宝自定义了一个装修风格，快来看看吧！<http://www.tileshowcase.example>";
        content[ContentName.type] = ((int)ContentType.Image).ToString();

        ShareResultEvent rEvent = new ShareResultEvent(ShareResultHandler);
        // Any other button name builds the content but sends nothing.
        switch (Btn.name)
        {
            case "WeChatSession":
                ShareSDK.shareContent(PlatformType.WeChatSession, content, rEvent);
                break;

            case "WeChatTimeline":
                ShareSDK.shareContent(PlatformType.WeChatTimeline, content, rEvent);
                break;
        }

    }
    #endregion

    #region "分享回调事件"
    /// <summary>
    /// Only Success and Fail show a message; other states are ignored.
    /// </summary>
    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        if (state == ResponseState.Success)
        {
            UguiMessageBox.Show("提示", "分享成功");
        }
        else if(state == ResponseState.Fail)
        {
            UguiMessageBox.Show("提示", "分享失败:" + error["error_code"] + ";" + error["error_msg"]);
        }
    }
    #endregion

    #region "创建分享窗口"
    public static void CreatShare(string path)
    {
        GameObject obj = Instantiate(Resources.Load("ShareCanvas")) as GameObject;
        // Renaming happens before Start runs, so the callback object registered there is named
        // "ShareCanvas" rather than carrying the "(Clone)" suffix.
        obj.name = "ShareCanvas";
        obj.GetComponent<ShareController>().ShareImagePath = path;
        
    }
    #endregion
}

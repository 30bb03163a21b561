/*
 * Static helpers that open, redirect and close Awesomium web views built from the "WebView"
 * prefab. LoadNetUrl initializes WebCore on first use and gives each new view its own session with
 * file access from file URLs. It sets the size, the anchor and any handlers that were passed, and
 * sets Source last. The other overload only changes Source, and Close disposes the component
 * before destroying the object.
 */
using UnityEngine;
using Awesomium.Core;
using Awesomium.Unity;

public class WebViewClass : MonoBehaviour{

}
public class WebViewController : MonoBehaviour {

    #region "加载网络URL"
    /// <summary>
    /// 加装网络页面
    /// </summary>
    /// <param name="Url">网页路径</param>
    /// <param name="width">设置显示窗口大小-宽</param>
    /// <param name="height">设置显示窗口大小-高</param>
    public static GameObject LoadNetUrl(string Url, int Width, int Height, GUIAnchor Anchor , UrlEventHandler DocumentReady = null, LoadingFrameFailedEventHandler LoadingFrameFailed = null)
    {
        if (!WebCore.IsInitialized)
        {
            // The verbose log level applies only to the first initialization; later calls skip
            // this.
            WebCore.Initialize(new WebConfig { LogLevel = LogLevel.Verbose });
        }
        
        GameObject NewWebViewObject = Instantiate(Resources.Load("WebView")) as GameObject;
        NewWebViewObject.name = "WebView";
        NewWebViewObject.GetComponent<WebUIComponent>().WebSession = WebCore.CreateWebSession(new WebPreferences { FileAccessFromFileURL = true });
        NewWebViewObject.GetComponent<WebUIComponent>().Width = Width;
        NewWebViewObject.GetComponent<WebUIComponent>().Height = Height;
        NewWebViewObject.GetComponent<WebUIComponent>().Anchor = Anchor;
        if (DocumentReady != null)
        {
            NewWebViewObject.GetComponent<WebUIComponent>().DocumentReady += DocumentReady;
        }
        if (LoadingFrameFailed != null)
        {
            NewWebViewObject.GetComponent<WebUIComponent>().LoadingFrameFailed += LoadingFrameFailed;
        }
        // System.Uri throws for a string that is not an absolute URI, and by then the object has
        // already been created.
        NewWebViewObject.GetComponent<WebUIComponent>().Source = new System.Uri(Url);
        return NewWebViewObject;
    }
    /// <summary>
    /// 加载网络页面
    /// </summary>
    /// <param name="webview">创建的WebView</param>
    /// <param name="Url">入参页面</param>
    public static void LoadNetUrl(GameObject webview, string Url)
    {
        webview.GetComponent<WebUIComponent>().Source = new System.Uri(Url);
    }
    #endregion

    #region "关闭方法"
    /// <summary>
    /// 关闭WebView
    /// </summary>
    /// <param name="WebviewObject">WebView的游戏对象</param>
    public static void Close(GameObject WebviewObject)
    {
        // A null object is ignored.
        if(WebviewObject != null)
        {
            WebviewObject.GetComponent<WebUIComponent>().Dispose();
            Destroy(WebviewObject);
        }
    }
    #endregion
}

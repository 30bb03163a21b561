/*
 * Slides the Focus panel in to x 0 and then opens an Awesomium web view on a shop page built from
 * the loaded scene name and the given product id. FocusClose reverses this by closing the view at
 * once and sliding the panel out to x -1024. If the page fails to load, LoadingFrameFailed closes
 * the view and shows the panel's ErrorText child.
 */
using UnityEngine;
using DG.Tweening;
using Awesomium.Core;
using Awesomium.Unity;

public class FocusController : MonoBehaviour
{
    [System.NonSerialized]
    public GameObject WebViewObject;
    /// <summary>
    /// Only the first instance to wake is stored; later instances leave it unchanged.
    /// </summary>
    public static FocusController Init;
    public GameObject FocusWindows;
    void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }
    void Close()
    {
        if (WebViewObject != null)
        {
            WebViewController.Close(WebViewObject);
        }
    }

    public void FocusShow(string Product_Id)
    {
        FocusWindows.SetActive(true);
        // The web view is created only after the slide-in tween completes.
        FocusWindows.GetComponent<RectTransform>().FindChild("Focus").GetComponent<RectTransform>().DOLocalMoveX(0, UIController.UIObject.AnimSpeed, true).OnComplete(delegate
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                UguiWaitingBox.Show("加载中…");
            }
            string url = "http://app.tile-planner.example/jiajushop.php?scene_id=" + Application.loadedLevelName + "&product_id=" + Product_Id;
            // Both sides scale with the screen width, so the view keeps a 444 by 300 ratio: a
            // 2048-wide screen gives 888 by 600.
            int Width = Mathf.FloorToInt(Screen.width / 1024f * 444);
            int Height = Mathf.FloorToInt(Screen.width / 1024f * 300);
            WebViewObject = WebViewController.LoadNetUrl(url, Width, Height, GUIAnchor.Center,null, LoadingFrameFailed);
        });
    }

    void LoadingFrameFailed(object sender, LoadingFrameFailedEventArgs e)
    {
        Close();
        FocusWindows.GetComponent<RectTransform>().FindChild("Focus").transform.FindChild("ErrorText").gameObject.SetActive(true);
    }

    public void FocusClose()
    {
        Close();
        // Hiding the panel and resetting ErrorText wait for the slide-out tween to end.
        FocusWindows.GetComponent<RectTransform>().FindChild("Focus").GetComponent<RectTransform>().DOLocalMoveX(-1024, UIController.UIObject.AnimSpeed, true).OnComplete(delegate
        {
            FocusWindows.SetActive(false);
            FocusWindows.GetComponent<RectTransform>().FindChild("Focus").transform.FindChild("ErrorText").gameObject.SetActive(false);
        });
    }

    void ResetFocusWindow()
    {
        FocusWindows.SetActive(false);
        FocusWindows.GetComponent<RectTransform>().FindChild("Focus").transform.FindChild("ErrorText").gameObject.SetActive(false);
    }
}

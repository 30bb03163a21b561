/*
 * Shows one persistent floating ball that, when tapped, slides up a background panel and opens the
 * brand's home2.html in a web view. CreatFloatingBall builds the ball only if that file exists and
 * keeps it across scene loads. Once the page is ready, a JavaScript object named Unity is exposed;
 * its LoadScene call with "Close" slides the panel away and closes the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Awesomium.Core;
using Awesomium.Unity;
using System;

public class FloatingController : MonoBehaviour
{
	public static  FloatingController Init;
	public DragButton FloatingBall;
	public RectTransform WebViewBackGroud;

	[NonSerialized]
	private GameObject WebViewObject;


	//悬浮球初始化
	public static void CreatFloatingBall ()
	{
		//全局单例
		if (Init == null) {
			// If home2.html is absent no ball is created and Init stays null, so a later call
			// checks again.
			string path = GlobeClass.GetBrand_FilePath () + "/home2.html";
			if (System.IO.File.Exists (path)) {
				GameObject FloatingBallGo = Instantiate (Resources.Load ("FloatingBallCanvas")) as GameObject;
				FloatingBallGo.name = "FloatingBallCanvas";
				Init = FloatingBallGo.GetComponent<FloatingController> ();
				string imagepath = GlobeClass.GetBrand_FilePath () + "/Logo.png";
				if (System.IO.File.Exists (imagepath)) {
					// A brand Logo.png, when present, replaces the ball's sprite.
					Init.FloatingBall.GetComponent<Image> ().sprite = GlobeClass.CreatSprite (GlobeClass.LoadTextureByPath (imagepath), 75, 75);
				}
				//切换新场景的时候悬浮球不销毁
				DontDestroyOnLoad (Init.gameObject);
			}
		}
	}

	/// <summary>
	/// Awake runs during the Instantiate in CreatFloatingBall, so the tap handler is attached
	/// before any tap can arrive.
	/// </summary>
	void Awake ()
	{
		//给悬浮球添加点击事件
		FloatingBall.ButtonClick += new DragButton.ClickEventHandler (Boll_Click);
	}

	//销毁悬浮球
	public static void DestroyFloatingBall ()
	{
		if (Init != null) {
			Destroy (Init.gameObject);
		}
	}

	//悬浮球点击
	public void Boll_Click ()
	{
		//显示web框架
		string path = GlobeClass.GetBrand_FilePath () + "/home2.html";
		WebViewBackGroud.gameObject.SetActive (true);
		WebViewBackGroud.DOLocalMoveY (0, 0.3f, true).OnComplete (() => {
			// Screen size is read when the slide finishes, so the web view matches the screen at
			// that moment.
			int Width = Screen.width;
			int Height = Screen.height;
			WebViewObject = WebViewController.LoadNetUrl (path, Width, Height, GUIAnchor.Center, OnDocumentReady);
		});
	}

	//根据页面按钮跳转场景
	private void OnDocumentReady (object sender, UrlEventArgs e)
	{
		try {
			// Binding fails unless the web view is ready, so any error is shown in a message box
			// rather than thrown.
			JSObject obj = (JSObject)WebViewObject.GetComponent<WebUIComponent> ().CreateGlobalJavascriptObject ("Unity");
			obj.Bind ("LoadScene", false, OnJsClick);
		} catch (Exception ex) {
			UguiMessageBox.Show ("提示", ex.Message);
		}
	}

	//webview的按钮加跳转类型
	private void OnJsClick (object sender, JavascriptMethodEventArgs e)
	{
		if (e.MethodName == "LoadScene") {
			// Any other LoadScene argument is ignored.
			if (e.Arguments [0].ToString () == "Close") {
               CloseWebview ();
               return;
			}
		}
	}

	//关闭悬浮球的webview窗口
	public void CloseWebview()
	{
		// The panel slides back but stays active; the web view is closed only if one was opened.
		WebViewBackGroud.DOLocalMoveY (GlobeClass.GetScaleSceneHeight (), 0.3f, true);
		if (WebViewObject != null) {
			WebViewController.Close (WebViewObject);
		}
	}
}

/*
 * Opens help windows from a HelpCanvas prefab whose Window slides to the centre. The two HelpShow
 * overloads load an HTML file into a web view once that slide ends, while HelpShowLocal places a
 * Resources prefab inside Content instead. Close releases the web view, slides the window back up
 * and destroys the canvas when that tween completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class HelpController : MonoBehaviour
{
	public RectTransform Window;
	public RectTransform Content;

	private GameObject WebViewObject;
	//调取外部文件的帮助
	public static void HelpShow ()
	{
		string filePath = GlobeClass.GetBrand_FilePath () + "/help.html";
		// If the file is missing nothing is created and the call returns quietly.
		if (System.IO.File.Exists (filePath)) {
			GameObject HelpWindows = Instantiate (Resources.Load ("HelpCanvas")) as GameObject;
			HelpWindows.name = "HelpCanvas";
			HelpWindows.GetComponent<HelpController> ().Window.DOLocalMoveY (0, 0.2f, true).OnComplete (() => {
				int Width = Screen.width;
				//有50dp的升级提示需要遮掉
				int Height = Mathf.FloorToInt( Screen.height -50f*( Screen.width/1024f));
				HelpWindows.GetComponent<HelpController> ().WebViewObject = WebViewController.LoadNetUrl (filePath, Width, Height, GUIAnchor.BottomCenter, null);
			});
		}
	}

	//加载起外部有连接的帮助文件
	public static void HelpShow (string HelpTheme)
	{
		// The theme becomes a file name in the help folder, so "login" opens login.html there.
		string filePath = GlobeClass.GetHelp_Path () + "/" + HelpTheme + ".html";
		if (System.IO.File.Exists (filePath)) {
			GameObject HelpWindows = Instantiate (Resources.Load ("HelpCanvas")) as GameObject;
			HelpWindows.name = "HelpCanvas";
			HelpWindows.GetComponent<HelpController> ().Window.DOLocalMoveY (0, 0.2f, true).OnComplete (() => {
				int Width = Screen.width;
				int Height =Mathf.FloorToInt( Screen.height - 50f*( Screen.width/1024f));
				HelpWindows.GetComponent<HelpController> ().WebViewObject = WebViewController.LoadNetUrl (filePath, Width, Height, GUIAnchor.BottomCenter, null);
			});
		}
	}

	//加载内部unity帮助文件
	public static void HelpShowLocal (string helpTheme)
	{
		//显示帮助详细界面
		GameObject HelpWindows = Instantiate (Resources.Load ("HelpCanvas")) as GameObject;
		HelpWindows.name = "HelpCanvas";
		GameObject go = Instantiate (Resources.Load (helpTheme)) as GameObject;
		go.transform.SetParent (HelpWindows.GetComponent<HelpController> ().Content, false);
		if(go.GetComponent<ScrollRect>()!=null)
		{
			//防止Scroll在打开场景的时候阻过鼠标事件
			go.GetComponent<ScrollRect>().enabled = false;
		}
		// Zero offsets put the prefab's edges on its anchors, filling Content when those anchors
		// stretch.
		go.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
		go.GetComponent<RectTransform> ().offsetMin = new Vector2 (0, 0);
		HelpWindows.GetComponent<HelpController> ().Window.DOLocalMoveY (0, 0.2f, true).OnComplete (()=>{
			if(go.GetComponent<ScrollRect>()!=null)
			{
				//防止Scroll在打开场景的时候阻过鼠标事件
				go.GetComponent<ScrollRect>().enabled = true;
			}
		});
	}

	public void Close ()
	{
		// Windows opened by HelpShowLocal never set WebViewObject, so here it is null for them.
		WebViewController.Close (WebViewObject);
		Window.DOLocalMoveY (GlobeClass.GetScaleSceneHeight (), 0.2f, true).OnComplete (() => {
			Destroy (gameObject);
		});
	}
}

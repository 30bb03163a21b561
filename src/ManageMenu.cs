/*
 * Drives a two-level management menu and loads the chosen page into a content area. Start adapts
 * the menu to the login type and animates the first-level bar open. MenuChange either loads a page
 * directly or opens the matching second-level bar, whose first entry is then selected.
 * ChildMenuChange runs GetManageItem, which checks per-feature permissions, destroys the page held
 * in ShowContentObject and instantiates a prefab from Resources in its place. Other handlers log
 * out, clear the temp cache and ask a server for update notes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class ManageMenu : MonoBehaviour {
	public RectTransform ContentPanel;
	/// <summary>
	/// The page currently shown under ContentPanel; each new page replaces it.
	/// </summary>
	private GameObject ShowContentObject;
	public Text UserName;
	public RectTransform Xilie1Object;
	public RectTransform Xilie2Object;
	/// <summary>
	/// The last second-level toggle chosen; it is turned off when its first-level entry is turned
	/// off.
	/// </summary>
	public Toggle SelectXilie2;
	// Use this for initialization
	void Start () {
		UserName.text = UserDataHelper.User_Name;
		// Login type "1" opens the user information page at once; type "0" removes that entry and
		// hides demand management.
		if(UserDataHelper.Loginway == "1")
		{
			StartCoroutine ("GetManageItem", "UserInformation");
		}else if(UserDataHelper.Loginway == "0")
		{
			Destroy (Xilie2Object.Find ("UserManage/List/UserInformation").gameObject);
			Xilie1Object.Find ("DemandManage").gameObject.SetActive (false);
		}
		// The bar's width is set to zero and then grown to 1024 over half a second by DOTween, so
		// it slides open.
		Xilie1Object.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0,49);
		Xilie1Object.parent.GetComponent<RectTransform> ().DOSizeDelta (new Vector2(1024, 49), 0.5f);
		GlobeClass.SetProductMenuAndContent();
	}
	public void Help_Click(){
		HelpController.HelpShow ("ManageHelp");
	}
	public void MenuChange(Toggle Tog){
		if(Tog.isOn)
		{
			// An entry with no same-named child under Xilie2Object has no submenu, so it loads its
			// own page and its arrow flips from ◀ to ▶.
			if(Xilie2Object.Find(Tog.name) == null)
			{
				Tog.interactable = false;
				ChildMenuChange(Tog);
				Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀", "▶");
			}else{
				Xilie1Object.gameObject.SetActive(false);
				Xilie2Object.gameObject.SetActive(true);
				Xilie2Object.Find("Parent").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀", "▶");
				Xilie2Object.Find(Tog.name).gameObject.SetActive(true);
				Xilie2Object.Find(Tog.name).GetComponent<RectTransform>().sizeDelta = new Vector2(0,49);
				// The submenu grows from 0 to 600 wide; only when that animation ends is its first
				// list item turned on.
				Xilie2Object.Find(Tog.name).GetComponent<RectTransform> ().DOSizeDelta (new Vector2(600, 49), 0.5f).OnComplete(()=>{
						Xilie2Object.Find(Tog.name+"/List").transform.GetChild(0).GetComponent<Toggle>().isOn = true;
				});
			}
		}else{
			Tog.interactable = true;
			// Turning an entry off restores its ◀ arrow, hides its submenu if it has one, and
			// turns off the last chosen child.
			if(Tog.transform.Find("Label").GetComponent<Text>().text.Contains("▶")){
				Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▶", "◀");
			}
			if(Xilie2Object.Find(Tog.name) != null)
			{
				Xilie2Object.Find(Tog.name).gameObject.SetActive(false);
			}
			SelectXilie2.isOn = false;
		}
	}
	public void BackXilie1(){
		// Each child of Xilie1Object must carry a Toggle; every one that is on is turned off
		// before the first-level bar is replayed and shown again.
		for(int i =0;i<Xilie1Object.transform.childCount;i++)
		{
			if(Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn)
			{
				Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
			}
		}
		Xilie1Object.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0,49);
		Xilie1Object.parent.GetComponent<RectTransform> ().DOSizeDelta (new Vector2(1024, 49), 0.5f);
		Xilie2Object.gameObject.SetActive (false);
		Xilie1Object.gameObject.SetActive (true);
	}
	public void ChildMenuChange(Toggle Tog){
		if(Tog.isOn)
		{
			// Stored so MenuChange can turn it off later.
			SelectXilie2 = Tog;
			Tog.interactable = false;
			// Any earlier content load that is still waiting is stopped by name, so only the latest
			// selection builds a panel; an update check keeps running.
			StopCoroutine ("GetManageItem");
			StartCoroutine ("GetManageItem", Tog.name);

		}else Tog.interactable = true;
	}
	IEnumerator GetManageItem(string name){
		// The first yield delays the work to the next frame, so the page is built after this
		// frame's click handlers have finished.
		yield return null;
		switch(name)
		{
		case "LocalPlan":
			// Permissions holds one flag per character: character 0 gates the local plan page and
			// character 2 gates DIYMode. "0" means no access, and OK in the dialog opens
			// GlobeClass.UpdateUrl.
			if(UserDataHelper.Permissions.Substring(0,1) == "0")
			{
				
				UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
				{
					if(Ubtn == UguiMessageButton.Ok)
					{
						Application.OpenURL(GlobeClass.UpdateUrl);
					}
				});
			}else{
				// The old page is destroyed before the prefab is checked, so a missing prefab
				// leaves the content area empty and shows a message.
				Destroy(ShowContentObject);
				
				if(Resources.Load("Manage/Plan") != null)
				{
					GameObject go = (GameObject)Instantiate(Resources.Load("Manage/Plan"));
					go.transform.SetParent(ContentPanel);
					ShowContentObject = go;
					go.transform.localScale = new Vector3(1,1,1);
					// Zero offsets with unit scale make the page fill ContentPanel exactly.
					go.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
					go.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
					go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
					// Must run after ShowContentObject points at the new plan page, since it fills
					// that page's list.
					GetLocalPlan();
				}else{
					UguiMessageBox.Show("提示", "功能正在开发中...");
				}
			}
			break;
		case "SharPlan":
			Destroy(ShowContentObject);
			if(Resources.Load("Manage/Plan") != null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("Manage/Plan"));
				go.transform.SetParent(ContentPanel);
				ShowContentObject = go;
				go.transform.localScale = new Vector3(1,1,1);
				go.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
				go.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
				go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			}else{
				UguiMessageBox.Show("提示", "功能正在开发中...");
			}
			break;
		case "JSQManage":
			Destroy(ShowContentObject);
			if(Resources.Load("Manage/JSQPanel") != null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("Manage/JSQPanel"));
				go.transform.SetParent(ContentPanel);
				ShowContentObject = go;
				go.transform.localScale = new Vector3(1,1,1);
				go.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
				go.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
				go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			}else{
				UguiMessageBox.Show("提示", "功能正在开发中...");
			}
			break;
		case "DemandManage":
			Destroy(ShowContentObject);
			if(Resources.Load("Manage/DemandManage") != null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("Manage/DemandManage"));
				go.transform.SetParent(ContentPanel);
				ShowContentObject = go;
				go.transform.localScale = new Vector3(1,1,1);
				go.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
				go.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
				go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			}else{
				UguiMessageBox.Show("提示", "功能正在开发中...");
			}
			break;
		// Any other toggle name loads the prefab "Manage/" plus that name; for example "DIYMode"
		// loads "Manage/DIYMode" once its permission check passes.
		default:
			if(name == "DIYMode" && UserDataHelper.Permissions.Substring(2,1) == "0")
			{
				
				UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
				{
					if(Ubtn == UguiMessageButton.Ok)
					{
						Application.OpenURL(GlobeClass.UpdateUrl);
					}
				});
			}else{
				Destroy(ShowContentObject);
				if(Resources.Load("Manage/" + name) != null)
				{
					GameObject go = (GameObject)Instantiate(Resources.Load("Manage/" + name));
					go.transform.SetParent(ContentPanel);
					ShowContentObject = go;
					go.transform.localScale = new Vector3(1,1,1);
					go.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
					go.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
					go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				}else{
					UguiMessageBox.Show("提示", "功能正在开发中...");
				}
			}
			break;
		}
	}
	public void CloseApplication(){
		// Logging out asks first; only OK loads the "Login" scene.
		UguiMessageBox.Show("提示", "您确定要退出该账号吗", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
		{
			if(Ubtn == UguiMessageButton.Ok)
			{
				Application.LoadLevel("Login");
			}
		});
	}

	public void CleraCache(){
		try{
			// Deletes the temp folder and everything in it; any exception, such as a missing
			// folder, is swallowed and no message appears.
			Directory.Delete(GlobeClass.GetApp_Temp(),true);
			UguiMessageBox.Show("提示", "清理完毕");
		}catch{}
	}
	public void UpdateVersion(){
		StartCoroutine ("UpdateValidation");
	}
	IEnumerator UpdateValidation(){
		// Posts the action "updatedesc" with the current version to LoginController.NetworkApi.
		WWWForm form = new WWWForm();
		form.AddField("a","updatedesc");
		form.AddField("version",LoginController.ApplicationVersion);
		WWW www = new WWW(LoginController.NetworkApi,form);
		yield return www;
		// An empty reply shows nothing. Otherwise each root/item element opens its own dialog
		// showing its name as the version and its content; OK opens its link and quits.
		if(www.text != string.Empty)
		{
			XmlDocument docXml = new XmlDocument();
			// With no resolver, external resources named in the reply are not fetched while
			// parsing.
			docXml.XmlResolver = null;
			docXml.LoadXml(www.text);
			XmlNodeList nodeList = docXml.SelectNodes("root/item");
			foreach(XmlNode TempNode in nodeList)
			{
				UguiMessageBox.Show("温馨提示","V"+TempNode.Attributes["name"].Value + "\n\n\n" + TempNode.Attributes["content"].Value,UguiMessageButtonStyle.OkAndCanel,delegate(UguiMessageButton MessageButton){
					if(MessageButton == UguiMessageButton.Ok)
					{
						Application.OpenURL(TempNode.Attributes["link"].Value);
						Application.Quit();
					}
				});
			}
		}
	}
	void GetLocalPlan(){
		ArrayList Items = new ArrayList();
		System.Data.DataTable dt = UserDataHelper.GetPlan();
		for(int i=0;i<dt.Rows.Count;i++)
		{
			string id = dt.Rows[i]["id"].ToString();
			string pname = dt.Rows[i]["plan_name"].ToString();
			string scenenumber = dt.Rows[i]["scene_number"].ToString();
			string plantime = dt.Rows[i]["plan_time"].ToString();
			// Each plan's folder is built from the persistent data path, the user name and the
			// plan name, as .../User/<user>/Plan/<plan_name>.
			string planpath = Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan/"+pname;
			Items.Add(new PlanItem(id, pname, scenenumber,planpath,plantime));
		}
		// The list lives at PlanPanel/Mask inside the page just created.
		ShowContentObject.transform.FindChild ("PlanPanel/Mask").GetComponent<PlanList> ().SetItems (Items);
	}
}

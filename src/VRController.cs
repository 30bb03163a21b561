/*
 * Drives a panel that pushes the current scene to VR users: it lists the signed-in user's VR
 * accounts, polls their online state, adds accounts, resends invitations and uploads the scene.
 * Every request is a form post to LoginController.NetworkApi whose "a" field picks the server
 * action, and list replies are XML read from a "note" root. GetVRList fills the rows and then
 * starts the RefreshState polling chain, which CloseVRList stops. The selected row's GameObject
 * name serves as the user id for upload and resend, and the upload gathers JPG textures plus a
 * generated paving.xml into Files and posts them in one request.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

/// <summary>
/// VR推送控制器
/// </summary>
public class VRController : MonoBehaviour {
    public Toggle VRBtn;
    public VRUserList VRList;
    /// <summary>
    /// Maps an upload file name to its bytes (JPG textures and the generated paving.xml).
    /// GetSceneFile clears it at the start of every upload, so it only holds the files of the
    /// latest push.
    /// </summary>
    public Hashtable Files = new Hashtable();
    /// <summary>
    /// Maps a VR user id to the raw online flag from the last poll, where "0" means offline.
    /// RefreshState clears it before every refill.
    /// </summary>
    public Hashtable StateList = new Hashtable();
    public static VRController Init;

	void Awake(){
		// Only the first instance to wake becomes Init; later instances leave the existing
		// reference in place.
		if(Init == null){
			Init = this;
		}
	}
	
	/// <summary>
	/// 开始
	/// </summary>
	void Start () {
		// Pushing is only offered in panoramic mode, and the check below turns it off again when
		// the orbit camera rotates from outside.
		VRBtn.interactable = ModeStaticClass.ModeClass.IsPanoramic;
		if(ModeStaticClass.ModeClass.CameraOrbitController != null && ModeStaticClass.ModeClass.CameraOrbitController.RotationType == CameraRotationType.Outside)
		{
			VRBtn.interactable = false;
		}
	}
	
	/// <summary>
	/// 刷新在线状态
	/// </summary>
	/// <returns>协程</returns>
	IEnumerator RefreshState(){
		// The wait comes before the request, so the first poll happens 30 seconds after GetVRList
		// has already shown the states it received.
		yield return new WaitForSeconds(30);
		WWWForm message = new WWWForm();
		message.AddField("a","vronline");
		message.AddField("username",UserDataHelper.User_Name);
		WWW NetworkObject = new WWW(LoginController.NetworkApi,message);
		yield return NetworkObject;
		if(string.IsNullOrEmpty(NetworkObject.error)){
			StateList.Clear();
			XmlDataDocument XDT = new XmlDataDocument();
			XDT.LoadXml(NetworkObject.text);
			XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
			foreach(XmlNode node in nodes){
				StateList.Add(node.Attributes["id"].Value,node.Attributes["online"].Value);
			}
			// Rows are matched by GameObject name against the reply's ids. A row with no entry in
			// the reply keeps the state text it already shows.
			for(int i=0;i<VRList.List.childCount;i++){
				if(StateList.Contains(VRList.List.GetChild(i).name)){
					VRList.List.GetChild(i).FindChild("StateText").GetComponent<Text>().text = StateList[VRList.List.GetChild(i).name].ToString() == "0" ? "离线" : "在线";
				}
			}
		}
		// The coroutine restarts itself by name rather than looping, and ends without waiting for
		// the next round. This lets CloseVRList end the chain with StopCoroutine("RefreshState"),
		// which only works on coroutines started by string. Each round waits 30 seconds before
		// polling.
		StartCoroutine("RefreshState");
	}
	
	/// <summary>
	/// 上传VR文件
	/// </summary>
	public void UpLoadFileVr(){
		string userId = string.Empty;
		// Scans the rows in child order and takes the first ticked one, so if several are ticked
		// only the topmost is pushed to.
		for(int i=0;i<VRList.List.childCount;i++){
			if(VRList.List.GetChild(i).FindChild("Select").GetComponent<Toggle>().isOn){
				userId = VRList.List.GetChild(i).name;
				break;
			}
		}
		if(userId != string.Empty){
			// Started by name with a single argument, the only form StartCoroutine(string) allows
			// for passing a value.
			StartCoroutine("GetSceneFile",userId);
		}else{
			UguiMessageBox.Show("提示","请选择推送对象");
		}
	}
	
	/// <summary>
	/// 上传SVR文件
	/// </summary>
	/// <param name="UserId">用户ID</param>
	/// <returns>协程</returns>
	IEnumerator GetSceneFile(string UserId){
		Files.Clear();
		UguiWaitingBox.Show("获取文件...");
		// Waiting one frame lets the waiting box draw before the scene walk and JPG encoding
		// begin.
		yield return null;
		// The literal word content is a placeholder. The Replace below swaps it for the collected xml
		// elements once the scene walk is done.
		string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note><scenenumber>" + Application.loadedLevelName + "</scenenumber>content</note>";
		string content = string.Empty;

		// This element is written once, before any per-object elements, and carries the global
		// joint index and joint color index.
		content += "\n<xml type='zfset' index='" + CutController.UserCut.ZhuanfengIndex.ToString() + "' colorindex='" + CutController.UserCut.ZhuanfengColorIndex.ToString() + "'/>";

		Transform Mode3D = ModeStaticClass.ModeClass.transform.parent;
		// Walks only the direct children of the model's parent. Objects on layers other than the
		// three below are skipped without output, and each child yields a frame to spread the
		// encoding work.
		for(int i=0;i<Mode3D.childCount;i++){
			string TextureName = string.Empty;
			GameObject temp = Mode3D.GetChild(i).gameObject;
			if(temp.layer == LayerMask.NameToLayer("House")){//地面
				Material tempMaterial = temp.GetComponent<MeshRenderer>().material;
				Texture2D tempTexture = (Texture2D)tempMaterial.mainTexture;
				Vector2 tiling = new Vector2(tempMaterial.mainTextureScale.x,tempMaterial.mainTextureScale.y);
				Vector2 offset = new Vector2(tempMaterial.mainTextureOffset.x,tempMaterial.mainTextureOffset.y);
				float angle = tempMaterial.GetFloat("_Thta");
				// If anything in this block throws, such as the encode, the object is left out of
				// the XML entirely and only the message is logged.
				try{
					byte[] byt = tempTexture.EncodeToJPG();
					if(byt.Length > 0){
						TextureName = tempTexture.name;
						// An unnamed texture falls back to the object's name. The replacements
						// below swap known substrings for short ASCII tags and remove '@', so a
						// texture named "floor@2" is stored as "floor2.jpg".
						if(TextureName == string.Empty){
							TextureName = temp.name;
						}
						TextureName = TextureName.Replace("常规铺贴","cg").Replace("不规则铺贴","bgz").Replace("组合铺贴","zh").Replace("背景墙","bgq").Replace("腰线","yx").Replace("@",string.Empty)+".jpg";
						// Objects that share a texture name upload the bytes once, from the first
						// object met, but each object still writes its own element that points to
						// that name.
						if(!Files.Contains(TextureName)){
							Files.Add(TextureName,byt);
						}
						content += "\n<xml modename='" + temp.name + "' type='zhuan' texturename='" + TextureName + "' tiling='" + tiling.x + "," + tiling.y + "' offset='" + offset.x + "," + offset.y + "' angle='" + angle + "'/>";
					}
				}catch(Exception ex){
					Debug.Log(ex.Message);
				}
			}else if(temp.layer == LayerMask.NameToLayer("ZhuanFeng")){
				Material tempMaterial = temp.GetComponent<MeshRenderer>().material;
				string textureIndex = CutController.UserCut.ZhuanfengIndex.ToString();
				string colorIndex = CutController.UserCut.ZhuanfengColorIndex.ToString();
				Vector2 tiling = new Vector2(tempMaterial.mainTextureScale.x,tempMaterial.mainTextureScale.y);
				Vector2 offset = new Vector2(tempMaterial.mainTextureOffset.x,tempMaterial.mainTextureOffset.y);
				float angle = tempMaterial.GetFloat("_Thta");
				// Joint objects send no texture. The receiver gets the global joint indices plus
				// whether this joint mesh is currently drawn.
				bool meshenable = temp.GetComponent<MeshRenderer>().enabled;

				content += "\n<xml modename='" + temp.name + "' type='zhuanfeng' meshenable='" + meshenable
					+  "' textureindex='" + textureIndex
					+  "' colorindex='" + colorIndex 
					+  "' tiling='" + tiling.x + "," + tiling.y 
					+  "' offset='" + offset.x + "," + offset.y 
					+  "' angle='" + angle + "'/>";
			}else if(temp.layer == LayerMask.NameToLayer("Pinhua")){//墙面拼花
				// The texture comes from the child named "Zhuan", while the transform values are
				// taken from the parent object.
				Material tempMaterial = temp.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
				Texture2D tempTexture = (Texture2D)tempMaterial.mainTexture;
				Vector3 tempPosition = temp.transform.localPosition;
				Vector3 tempRotation = temp.transform.localRotation.eulerAngles;
				Vector3 tempScale = temp.transform.localScale;
				DragMode DM = temp.GetComponent<DragMode>();
				try{
					byte[] byt = tempTexture.EncodeToJPG();
					if(byt.Length > 0){
						TextureName = tempTexture.name;
						if(TextureName == string.Empty){
							TextureName = temp.name;
						}
						TextureName = TextureName.Replace("常规铺贴","cg").Replace("不规则铺贴","bgz").Replace("组合铺贴","zh").Replace("背景墙","bgq").Replace("腰线","yx").Replace("@",string.Empty)+".jpg";
						if(!Files.Contains(TextureName)){
							Files.Add(TextureName,byt);
						}
						// Vector3.ToString with a format writes values in parentheses, for example
						// "(1.0000, 0.5000, 2.0000)". Position uses four decimals and rotation and
						// scale use three, unlike the comma-joined values used elsewhere in this
						// method.
						content += "\n<xml modename='" + temp.name + "' type='housepinhua' texturename='" + TextureName + "' position='" + tempPosition.ToString("0.0000") + "' rotation='" + tempRotation.ToString("0.000") + "' scale='" + tempScale.ToString("0.000") + "' iszhuanfeng='" + DM.IsZhuanFeng + "' zfcolorindex='" + DM.ZFColorIndex + "' zfindex='" + DM.ZFIndex + "'/>";
					}
				}catch(Exception ex){
					Debug.Log(ex.Message);
				}
			}
			yield return null;
		}

		//地面墙漆
		content += "\n<xml type='index' value='"+TextureController.UserTexture.Index+"'/>";
		if(PinhuaController.UserController.PinhuaMode != null){
			GameObject tempMode = PinhuaController.UserController.PinhuaMode;
			string textureName = string.Empty;
			// Which layout is written depends on the active pattern object's name. "ph01" and
			// "ph02" have named part textures, and any other name uses its mesh materials.
			switch(tempMode.name){
			case "ph01":
				PinhuaChildPosition pinhua = tempMode.GetComponent<PinhuaChildPosition>();
				string texture1 = string.Empty;
				// Each part uploads under a fixed file name, so a texture is sent only when
				// IsUseTextrue accepts its name, and its attribute is added to the element only in
				// that case.
				if(IsUseTextrue(pinhua.Zhuanjiao.name)){
					textureName = "ZJ.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua.Zhuanjiao.EncodeToJPG());
					}
					texture1 += " zhuanjiao='" + textureName + "'";
				}
				if(IsUseTextrue(pinhua.Bodaxian.name)){
					textureName = "BDX.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua.Bodaxian.EncodeToJPG());
					}
					texture1 += " bodaxian='" + textureName + "'";
				}
				if(IsUseTextrue(pinhua.Huapian.name)){
					textureName = "HP.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua.Huapian.EncodeToJPG());
					}
					texture1 += " huapian='" + textureName + "'";
				}
				
				float angle = pinhua.Angle;
				Vector2 size = new Vector2(pinhua.w, pinhua.h);
				Vector3 position = tempMode.transform.position;
				// This uses world rotation and position, while the wall patterns above use local
				// values.
				Vector3 rotation = new Vector3(tempMode.transform.rotation.eulerAngles.x,tempMode.transform.rotation.eulerAngles.y,tempMode.transform.rotation.eulerAngles.z);
				
				// Texture attributes come from texture1, which may be empty, and size is the
				// component's w and h joined as "w,h".
				content += "\n<xml modename='" + tempMode.name + "' type='pinhua' pinhuascale='" + GlobeClass.PinhuaScale()
					+ "' dazhuancut='" + PinhuaController.UserController.DaZhuanBoDaXian
					+ "' zhuanfengindex='" + CutController.UserCut.ZhuanfengIndex 
					+ "' zhuanfengcolorindex='" + CutController.UserCut.ZhuanfengColorIndex 
					+ "'" + texture1
					+ " size='" + size.x + "," + size.y
					+ "' position='" + position.x + "," + position.y + "," + position.z
					+ "' rotation='" + rotation.x + "," + rotation.y + "," + rotation.z
					+ "' angle='" + angle.ToString("0.000") + "'/>";
				break;
			case "ph02":
				Pinhua2ChildPosition pinhua2 = tempMode.GetComponent<Pinhua2ChildPosition>();
				string texture2 = string.Empty;
				if(IsUseTextrue(pinhua2.Zhuanjiao.name)){
					textureName = "ZJ.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua2.Zhuanjiao.EncodeToJPG());
					}
					texture2 += " zhuanjiao='" + textureName + "'";
				}
				if(IsUseTextrue(pinhua2.Bodaxian.name)){
					textureName = "BDX.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua2.Bodaxian.EncodeToJPG());
					}
					texture2 += " bodaxian='" + textureName + "'";
				}
				// ph02 has a second border part, uploaded as BDX2.jpg and written as the bodaxian2
				// attribute.
				if(IsUseTextrue(pinhua2.Bodaxian2.name)){
					textureName = "BDX2.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua2.Bodaxian2.EncodeToJPG());
					}
					texture2 += " bodaxian2='" + textureName + "'";
				}
				if(IsUseTextrue(pinhua2.Huapian.name)){
					textureName = "HP.jpg";
					if(!Files.Contains(textureName)){
						Files.Add(textureName,pinhua2.Huapian.EncodeToJPG());
					}
					texture2 += " huapian='" + textureName + "'";
				}
				float angle2 = pinhua2.Angle;
				Vector2 size2 = new Vector2(pinhua2.w, pinhua2.h);
				Vector3 position2 = tempMode.transform.position;
				Vector3 rotation2 = new Vector3(tempMode.transform.rotation.eulerAngles.x,tempMode.transform.rotation.eulerAngles.y,tempMode.transform.rotation.eulerAngles.z);
				
				content += "\n<xml modename='" + tempMode.name + "' type='pinhua' pinhuascale='" + GlobeClass.PinhuaScale()
					+ "' dazhuancut='" + PinhuaController.UserController.DaZhuanBoDaXian
					+ "' zhuanfengindex='" + CutController.UserCut.ZhuanfengIndex 
					+ "' zhuanfengcolorindex='" + CutController.UserCut.ZhuanfengColorIndex 
					+ "'" + texture2
					+ " size='" + size2.x + "," + size2.y
					+ "' position='" + position2.x + "," + position2.y + "," + position2.z
					+ "' rotation='" + rotation2.x + "," + rotation2.y + "," + rotation2.z
					+ "' angle='" + angle2.ToString("0.000") + "'/>";
				break;

			default:
				string texture = string.Empty;
				// Only materials using the "Unlit/Texture" shader whose texture name passes
				// IsUseTextrue are sent. Material 2, for example, becomes "PH2.jpg" with the
				// attribute texture-2.
				for(int i=0;i<tempMode.GetComponent<MeshRenderer>().materials.Length;i++){
					if(tempMode.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture" && IsUseTextrue(tempMode.GetComponent<MeshRenderer>().materials[i].mainTexture.name)){
						textureName = "PH" + i +".jpg";
						if(!Files.Contains(textureName)){
							// The texture goes through GlobeClass.ApplyTextureByTexture before
							// encoding, rather than being encoded directly as the pattern textures
							// above are.
							Files.Add(textureName,GlobeClass.ApplyTextureByTexture(tempMode.GetComponent<MeshRenderer>().materials[i].mainTexture as Texture2D).EncodeToJPG());
						}
						texture += " texture-"+i+"='" + textureName +"'";
					}
				}
				
				// Here size is a single value, the PinhuaMonomer diameter, instead of a "w,h"
				// pair.
				float size3 = tempMode.GetComponent<PinhuaMonomer>().Diameter;
				Vector3 position3 = tempMode.transform.position;
				Vector3 rotation3 = new Vector3(tempMode.transform.rotation.eulerAngles.x,tempMode.transform.rotation.eulerAngles.y,tempMode.transform.rotation.eulerAngles.z);
				
				content += "\n<xml modename='" + tempMode.name + "' type='pinhua'" + texture + " pinhuascale='" + GlobeClass.PinhuaScale() + "' size='" + size3 + "' position='" + position3.x + "," + position3.y + "," + position3.z + "' rotation='" + rotation3.x + "," + rotation3.y + "," + rotation3.z + "'/>";
				break;
			}
		}
		xml = xml.Replace("content",content);
		// Added without a Contains check. Files only holds texture names ending in ".jpg" at this
		// point, so the key is never already present.
		Files.Add("paving.xml",System.Text.Encoding.UTF8.GetBytes(xml));
		UguiWaitingBox.Show("上传文件中...");
		WWWForm message = new WWWForm();
		message.AddField("a","saveplanvr");
		message.AddField("userid",UserId);
		message.AddField("scenename",Application.loadedLevelName);
		int Index = 0;
		// Hashtable enumeration does not keep insertion order, so the post[n] numbering follows
		// hash order and paving.xml may take any index. Index only grows after a successful add,
		// so the numbers stay consecutive.
		foreach(DictionaryEntry temp in Files){
			try{
				message.AddBinaryData("post["+Index+"]",(byte[])temp.Value,temp.Key.ToString());
				Index += 1;
			}catch{
				Debug.Log(temp.Key);
			}
		}
		WWW NetworkObject = new WWW(LoginController.NetworkApi,message);
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(string.IsNullOrEmpty(NetworkObject.error)){
			// The reply must be exactly "1" or "-1". Any other text closes the waiting box without
			// showing a message.
			switch(NetworkObject.text){
			case "1":
				UguiMessageBox.Show("提示","提交成功！");
				break;
			case "-1":
				Debug.Log(NetworkObject.text);
				UguiMessageBox.Show("提示","提交失败，请重试！");
				break;
			}
		}else{
			UguiMessageBox.Show("提示","网络连接错误，请重试！");
		}
	}
	/// <summary>
	/// 使用铺贴
	/// </summary>
	/// <param name="name">工作对象的贴图</param>
	/// <returns>true：使用贴图，false:不使用贴图</returns>
	bool IsUseTextrue(string name){
		// The match is case-sensitive on substrings, so any name containing "Default" or
		// "Irregular" is treated as not using a texture.
		if(name.Contains("Irregular") || name.Contains("Default")){
			return false;
		}
		return true;
	}
	/// <summary>
	/// 选择国家代码
	/// </summary>
	/// <param name="CoutryCodeText">显示国家代码的Text</param>
	public void SelectCoutryCode(Text CoutryCodeText){
		CoutryCodeController.OpenCoutryCode(CoutryCodeText,false);
	}
	/// <summary>
	/// 添加VR账户
	/// </summary>
	public void AddVRUser(){
		// The three inputs are read from fixed paths under VRPanel/AddUser in the VR UI object, so
		// renaming those objects breaks this lookup.
		string Name = UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/NameInputField").GetComponent<InputField>().text;
		string PhoneNumber = UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/PhonenumberInputField").GetComponent<InputField>().text;
		string CoutryCode = UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/CoutryCode/Text").GetComponent<Text>().text;
		// Checks run in order: name, then country code, then phone. Only the first missing value
		// is reported.
		if(Name != string.Empty){
                if (CoutryCode != string.Empty)
                {
                    if (PhoneNumber != string.Empty)
                    {
                        StartCoroutine(IaddVRUser(Name, CoutryCode, PhoneNumber));
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入手机号码");
                    }

                }
                else
                {
                    UguiMessageBox.Show("提示", "请选择国家码");
                }
		}else{
			UguiMessageBox.Show("提示","请输入姓名");
		}
	}
	/// <summary>
	/// 添加VR账户
	/// </summary>
	/// <param name="Name">姓名</param>
	/// <param name="CoutryCode">国家代码</param>
	/// <param name="PhoneNumber">手机号码</param>
	/// <returns>协程</returns>
	IEnumerator IaddVRUser(string Name,string CoutryCode,string PhoneNumber){
		UguiWaitingBox.Show("添加中...");
		WWWForm message = new WWWForm();
		message.AddField("a","vr_reg");
		message.AddField("name",Name);
		message.AddField("coutrycode", CoutryCode);
		message.AddField("tel",PhoneNumber);
		message.AddField("username",UserDataHelper.User_Name);
		WWW NetworkObject = new WWW(LoginController.NetworkApi,message);
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(string.IsNullOrEmpty(NetworkObject.error)){
			Debug.Log(UserDataHelper.User_Name);
			// Replies look like a code, then '*', then a message. The message after the separator
			// is only read for "-1".
			string[] Relust = NetworkObject.text.Split('*');
			switch(Relust[0]){
			case "1":
				// On success the list is reloaded. Name and phone are cleared, while the chosen
				// country code stays for the next entry.
				StartCoroutine("GetVRList");
				UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/NameInputField").GetComponent<InputField>().text = string.Empty;
				UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/PhonenumberInputField").GetComponent<InputField>().text = string.Empty;
				break;
			case "-1":
				UguiMessageBox.Show("提示",Relust[1]);
				break;
			}
		}else{
			UguiMessageBox.Show("提示","网络连接错误");
		}
	}
	/// <summary>
	/// 重发邀请码
	/// </summary>
	public void ResendMessage(){
		string UserId = string.Empty;
		for(int i=0;i<VRList.List.childCount;i++){
			if(VRList.List.GetChild(i).FindChild("Select").GetComponent<Toggle>().isOn){
				UserId = VRList.List.GetChild(i).name;
				break;
			}
		}
		if(UserId != string.Empty){
			StartCoroutine("IResendMessage",UserId);
		}else{
			UguiMessageBox.Show("提示","请选择重发对象");
		}
	}
	/// <summary>
	/// 重发邀请码
	/// </summary>
	IEnumerator IResendMessage(string User_Id){
		UguiWaitingBox.Show("重发中...");
		WWWForm message = new WWWForm();
		message.AddField("a","vr_resend");
		message.AddField("userid",User_Id);
		WWW NetworkObject = new WWW(LoginController.NetworkApi,message);
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(string.IsNullOrEmpty(NetworkObject.error)){
			string[] Relust = NetworkObject.text.Split('*');
			switch(Relust[0]){
			case "1":
				UguiMessageBox.Show("提示","邀请码发送成功");
				break;
			case "-1":
				UguiMessageBox.Show("提示",Relust[1]);
				break;
			}
		}else{
			UguiMessageBox.Show("提示","网络连接错误");
		}
	}
	/// <summary>
	/// 获取用户列表
	/// </summary>
	public void GetUserList(){
		StartCoroutine("GetVRList");
	}
	/// <summary>
	/// 获取VR用户列表
	/// </summary>
	/// <returns>协程</returns>
	IEnumerator GetVRList(){
		WWWForm message = new WWWForm();
		message.AddField("a","vrlist");
		message.AddField("username",UserDataHelper.User_Name);
		WWW NetworkObject = new WWW(LoginController.NetworkApi,message);
		yield return NetworkObject;
		if(string.IsNullOrEmpty(NetworkObject.error)){
			XmlDataDocument XDT = new XmlDataDocument();
			XDT.LoadXml(NetworkObject.text);
			XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
			ArrayList TempList = new ArrayList();
			foreach(XmlNode node in nodes){
				// The online flag is turned into display text here, "0" meaning offline and
				// anything else online, so VRUserItem.State holds text rather than the raw flag.
				TempList.Add(new VRUserItem(node.Attributes["id"].Value,node.Attributes["name"].Value,node.Attributes["tel"].Value,node.Attributes["password"].Value,node.Attributes["online"].Value == "0" ? "离线" : "在线"));
			}
			VRList.SetItems(TempList);
			// Polling starts only after the rows exist, because RefreshState updates state text by
			// finding rows by id.
			StartCoroutine("RefreshState");
		}else{
			UguiMessageBox.Show("提示","网络连接错误");
		}
	}
	public void CloseVRList(){
		// Stopping by name only affects coroutines started by string, which is how every
		// RefreshState round is started. The rows are then cleared.
		StopCoroutine("RefreshState");
		VRList.ClearList();
	}
}
/// <summary>
/// VR用户数据项
/// </summary>
public struct VRUserItem{
	//用户ID
	public string Id;
	//姓名
	public string Name;
	//手机号码
	public string PhoneNumber;
	//密码
	public string Password;
	//状态
	public string State;
	/// <summary>
	/// VR用户数据保存
	/// </summary>
	/// <param name="id">用户ID</param>
	/// <param name="name">用户名</param>
	/// <param name="phonenumber">手机号码</param>
	/// <param name="password">密码</param>
	public VRUserItem(string id,string name,string phonenumber,string password,string state){
		// Holds one row of the VR user list as built in GetVRList. State is the display text
		// already mapped from the online flag, and Password is stored as received.
		this.Id = id;
		this.Name = name;
		this.PhoneNumber = phonenumber;
		this.Password = password;
		this.State = state;
	}
}

/*
 * Keeps a message on/off switch in the PlayerPrefs key "Message" as 1 or 0 and restores it in
 * Start; a missing key or any other value leaves the switch as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageSet : MonoBehaviour {
	public SwitchToggle SwitchBtn;
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey("Message"))
		{
			switch(PlayerPrefs.GetInt("Message"))
			{
			case 0:
				SwitchBtn.RestValue(false);
				break;
			case 1:
				SwitchBtn.RestValue(true);
				break;
			}
		}
	}

	public void SetMessage(Toggle Tog){
		if(Tog.isOn)
		{
			PlayerPrefs.SetInt("Message",1);
		}else PlayerPrefs.SetInt("Message",0);
	}
}

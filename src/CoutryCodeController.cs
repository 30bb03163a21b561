/*
 * Opens a country-code picker from a Resources prefab and writes the chosen entry into a caller's
 * Text. OpenCoutryCode instantiates the prefab and hands the target Text, the display mode and the
 * picker's root object to its controller; a button click then copies the label and destroys the
 * picker.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class CoutryCodeController : MonoBehaviour
{
	private Text ContryCodeText;
	private GameObject CoutryObject;
	private bool IsShowCoutry = true;

	public static void OpenCoutryCode (Text CoutryCodeText,bool IsShowCoutry)
	{
		GameObject coutryGo = Instantiate (Resources.Load ("CoutryCodeCanvas")) as GameObject;
		coutryGo.name = "CoutryCodeCanvas";
		coutryGo.GetComponent<CoutryCodeController> ().ContryCodeText = CoutryCodeText;
		coutryGo.GetComponent<CoutryCodeController> ().IsShowCoutry = IsShowCoutry;
		coutryGo.GetComponent<CoutryCodeController> ().CoutryObject = coutryGo;
	}

	public void Code_Click (Button Btn)
	{
		// Without a target Text a click does nothing and the picker stays open.
		if (ContryCodeText != null) {
			if (IsShowCoutry) {
				ContryCodeText.text = Btn.transform.FindChild ("Text").GetComponent<Text> ().text;
			} else {
				// Takes element 1 of the label split on spaces, so a label like "Name +86" yields
				// "+86"; the label must contain a space.
				ContryCodeText.text = Btn.transform.FindChild ("Text").GetComponent<Text> ().text.Split (new char[] { ' ' })[1];
			}
			Close ();
		}
	}

	public void Close ()
	{
		Destroy (CoutryObject);
	}
}

/*
 * Lists pattern images for one pattern family, showing either every image not yet chosen or only
 * the chosen ones. Toggle handlers set the family (type), the all-or-chosen filter (IsAll) and,
 * for combination patterns, the square or rectangle sub-kind (IsZjbdx). Each change rebuilds the
 * list through GetModeList, which reads .jpg files from the family's folder and the user's records
 * from UserDataHelper.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Data;
using UnityEngine.UI;
/// <summary>
/// One image entry: its name without extension, its full file path and a family tag such as
/// "Convention".
/// </summary>
public struct ModeItem
{
	public string Mode_Name ;
	public string Mode_Ipath;
	public string Mode_Type;
	public ModeItem(string mode_name, string mode_ipath,string mode_type)
	{
		Mode_Name = mode_name;
		Mode_Ipath = mode_ipath;
		Mode_Type = mode_type;
	}
}
public class ModeManagement : MonoBehaviour {
	/// <summary>
	/// Holds a toggle name; GetModeList handles only Combination, Convention, Irregular and Pinhua.
	/// </summary>
	private string type = "Convention";
	private bool IsAll = true;
	public GameObject BottomObject;
	public GameObject SquareObject;
	public GameObject RectangleObject;
	public GameObject CombinationMenuObject;
	private bool IsZjbdx = false;
	// Use this for initialization
	void Start () {
		GetModeList ();
	}
	public void ChangeModeType(Toggle Tog){
		if(Tog.isOn)
		{
			Tog.interactable = false;
			type = Tog.name;
			GetModeList();
		}else Tog.interactable = true;
	}
	public void ChangeSet(Toggle Tog){
		if(Tog.isOn)
		{
			Tog.interactable = false;
			switch(Tog.name)
			{
			case "All":
				IsAll = true;
				break;
			case "IsSelect":
				IsAll = false;
				break;
			}
			GetModeList();
		}else Tog.interactable = true;
	}
	public void CombinationType(Toggle Tog){
		if(Tog.isOn)
		{
			Tog.interactable = false;
			switch(Tog.name)
			{
			case "huapian":
				IsZjbdx = false;
				break;
			case "zjbdx":
				IsZjbdx = true;
				break;
			}
			GetModeList();
		}else Tog.interactable = true;
	}
	public void GetModeList(){
		string path = string.Empty;
		string ModeType = string.Empty;
		// Picks the folder and family tag. Only Combination shows its sub-menu, and only its zjbdx
		// kind uses the rectangle list instead of the square list.
		switch(type)
		{
		case "Combination":
			CombinationMenuObject.SetActive(true);
			if(IsZjbdx)
			{
				SquareObject.SetActive(false);
				RectangleObject.SetActive(true);
				path = GlobeClass.GetZjbdxImage_Path();
				ModeType = "Combination-zjbdx";
			}else{
				SquareObject.SetActive(true);
				RectangleObject.SetActive(false);
				path = GlobeClass.GetHuapianImage_Path();
				ModeType = "Combination-huapian";
			}
			break;
		case "Convention":
			path = GlobeClass.GetConventionImage_Path();
			CombinationMenuObject.SetActive(false);
			SquareObject.SetActive(true);
			RectangleObject.SetActive(false);
			ModeType = "Convention";
			break;
		case "Irregular":
			path = GlobeClass.GetIrregularImage_Path();
			CombinationMenuObject.SetActive(false);
			SquareObject.SetActive(true);
			RectangleObject.SetActive(false);
			ModeType = "Irregular";
			break;
		case "Pinhua":
			path = GlobeClass.GetPinhuaImage_Path();
			CombinationMenuObject.SetActive(false);
			SquareObject.SetActive(true);
			RectangleObject.SetActive(false);
			ModeType = "Pinhua";
			break;
		}
		if(IsAll)
		{
			FileInfo[] JpgFiles = new DirectoryInfo(path).GetFiles("*.jpg");
			ArrayList modeitems = new ArrayList();
			foreach(FileInfo tempfile in JpgFiles){
				// Takes the extension off the end of the file name, for example "a.jpg" becomes "a".
				string modename = Path.GetFileNameWithoutExtension(tempfile.Name);
				// Names already recorded are left out, so "All" shows the images not yet chosen.
				if(!UserDataHelper.ExistsModeByName(modename))
				{
					modeitems.Add(new ModeItem(modename,tempfile.FullName,ModeType));
				}
			}
			// The list chosen above receives the items and is told which filter built them.
			if(type == "Combination" && IsZjbdx)
			{
				RectangleObject.GetComponent<RectangleList>().IsAll = true;
				RectangleObject.GetComponent<RectangleList>().SetItems(modeitems);
			}else{
				SquareObject.GetComponent<SquareList>().IsAll = true;
				SquareObject.GetComponent<SquareList>().SetItems(modeitems);
			}
		}else{
			// In chosen mode, a record whose .jpg no longer exists in the folder is deleted from
			// the records instead of being listed.
			DataTable dt = UserDataHelper.SelectModeByType(ModeType);
			ArrayList Items = new ArrayList();
			for(int i = 0;i<dt.Rows.Count;i++)
			{
				string mode_name = dt.Rows[i]["mode_name"].ToString();
				if(File.Exists(path + "/" + mode_name +".jpg"))
					Items.Add(new ModeItem(mode_name,path + "/" + mode_name +".jpg",ModeType));
				else UserDataHelper.DeleteModeByName(mode_name);
			}
			if(type == "Combination" && IsZjbdx)
			{
				RectangleObject.GetComponent<RectangleList>().IsAll = false;
				RectangleObject.GetComponent<RectangleList>().SetItems(Items);
			}else{
				SquareObject.GetComponent<SquareList>().IsAll = false;
				SquareObject.GetComponent<SquareList>().SetItems(Items);
			}
		}
	}
}

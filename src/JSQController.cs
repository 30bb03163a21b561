/*
 * Works out how many tiles a room's floor or walls need, and what they cost, from UI input fields.
 * Only one of the two panels shows at a time. Type_ValueChange switches panels and clears the
 * other panel's fields, and the Combox handlers fill tile sizes from a preset string. FloorSumbit
 * and WallSumbit check their inputs in a fixed order and show a message for the first problem
 * found; otherwise they write the tile count and, when a price is given, the total cost. The
 * static UserJSQ points at the last instance to run Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class JSQController : MonoBehaviour {
	public GameObject WallPanel;
	public GameObject FloorPanel;
	public InputField floorHeight;
	public InputField floorWidth;
	public InputField floorzhuanHeight;
	public InputField floorzhuanWidth;
	public InputField floorzhuanPrice;
	public Text floorComboxText;
	public Text floorSumText;
	public Text floorTotal;
	public InputField houseLong;
	public InputField houseWidth;
	public InputField houseHeight;
	public InputField doorWidth;
	public InputField doorHeight;
	public InputField doorSum;
	public InputField windowWidth;
	public InputField windowHeight;
	public InputField windowSum;
	public InputField wallzhuanHeight;
	public InputField wallzhuanWidth;
	public InputField wallzhuanPrice;
	public Text wallComboxText;
	public Text wallSumText;
	public Text wallTotal;
	/// <summary>
	/// 0 while the wall panel is shown, 1 while the floor panel is shown.
	/// </summary>
	public int type = 0;
	public static JSQController UserJSQ = null;
	void Awake()
	{
		// Set in Awake, so other scripts can reach this instance only after it has awakened; a
		// later instance overwrites it.
		UserJSQ = this;
	}

	public void Type_ValueChange(Toggle Tog)
	{
		if(Tog.isOn)
		{
			// A toggle that is on is locked so clicking it again cannot turn it off; it unlocks
			// when another toggle turns it off.
			Tog.interactable = false;
			switch(Tog.name)
			{
			case "WallBtn":
                // Leaving the floor panel clears all floor inputs and results, so switching back
                // starts empty.
                FloorRigest();
				WallPanel.SetActive (true);
				FloorPanel.SetActive (false);
				type = 0;
				break;
			case "FloorBtn":
                // In the same way, the wall inputs and results are cleared before the floor panel
                // is shown.
                WallRigest();
				WallPanel.SetActive (false);
				FloorPanel.SetActive (true);
				type = 1;
				break;
			}
		}else Tog.interactable = true;
	}
	//地面计算
	public void FloorSumbit(){
		if(floorHeight.text != string.Empty)
		{
			if(floorWidth.text != string.Empty)
			{
				if(floorzhuanHeight.text != string.Empty)
				{
					if(floorzhuanWidth.text != string.Empty)
					{
						// Only emptiness is checked above; text that is not a number makes
						// float.Parse throw here.
						float roomh = float.Parse (floorHeight.text);
						float roomw = float.Parse (floorWidth.text);
						float zhuanh = float.Parse (floorzhuanHeight.text);
						float zhuanw = float.Parse (floorzhuanWidth.text);
						if(roomh<=100 && roomh>0 && roomw <= 100 && roomw > 0)
						{
							if(zhuanh > 0 && zhuanh <= 1500 && zhuanw > 0 && zhuanw <= 1500)
							{
								// Tile sides are divided by 1000, so they are entered in
								// thousandths of the room's unit. Example: a 3 by 4 room is 12 and
								// a 600 by 600 tile is 0.36, giving about 33.33 tiles.
								float sum = (roomh * roomw)/ ((zhuanh/1000) * (zhuanw/1000));
								float yu = sum%1;
								// Any fractional part rounds the count up: 33.33 has yu 0.33 and
								// becomes 34, while an exact 33 stays 33.
								if(yu > 0)
								{
									sum = sum - yu + 1;
								}
								floorSumText.text = sum.ToString("0");
								if(floorzhuanPrice.text != string.Empty)
								{
									float price  = float.Parse(floorzhuanPrice.text);
									// The total uses the rounded count as shown, read back from
									// the label; 34 tiles at price 25.5 shows 867.0.
									float total = long.Parse(floorSumText.text) * price;
									floorTotal.text = total.ToString("0.0");
								}
							}else UguiMessageBox.Show("提示","砖的长和宽范围在0-1500之间");
						}else UguiMessageBox.Show("提示","房间的长和宽范围在0-100之间");
					}else UguiMessageBox.Show("提示","请输入地砖宽度");
				}else UguiMessageBox.Show("提示","请输入地砖长度");
			}else UguiMessageBox.Show("提示","请输入房间宽度");
		}else UguiMessageBox.Show("提示","请输入房间长度");
	}
	public void FloorCombox_Click(string size){
		if(size != string.Empty)
		{
			// Expects "height*width"; for example "600*600" puts 600 in both fields, and only the
			// first two parts are used.
			string[] xy = size.Split('*');
			floorzhuanHeight.text = xy[0];
			floorzhuanWidth.text = xy[1];
		}
	}
	public void FloorRigest()
	{
		floorWidth.text = string.Empty;
		floorHeight.text = string.Empty;
		floorzhuanHeight.text = string.Empty;
		floorzhuanWidth.text = string.Empty;
		floorzhuanPrice.text = string.Empty;
		floorComboxText.text = string.Empty;
		floorSumText.text = string.Empty;
		floorTotal.text = string.Empty;
	}
	//墙面计算
	public void WallSumbit(){
		if(houseLong.text != string.Empty)
		{
			if(houseWidth.text != string.Empty)
			{
				if(houseHeight.text != string.Empty)
				{
					if(wallzhuanHeight.text != string.Empty)
					{
						if(wallzhuanWidth.text != string.Empty)
						{
							float housel = float.Parse (houseLong.text);
							float housew = float.Parse (houseWidth.text);
							float househ = float.Parse (houseHeight.text);
							float zhuanh = float.Parse (wallzhuanHeight.text);
							float zhuanw = float.Parse (wallzhuanWidth.text);
							// Starts at zero so a door or window group left incomplete adds
							// nothing.
							float doorwindowarea = 0;
							if(housel <=100 && housel > 0 && housew <=100 && housew > 0 && househ <=100 & househ > 0)
							{
								if(zhuanh > 0 && zhuanh <= 1500 && zhuanw > 0 && zhuanw <= 1500)
								{
									// A door group counts only when all three of its fields are
									// filled; its area is height times width times count. The
									// window group is added the same way, on its own.
									if(doorHeight.text != string.Empty && doorWidth.text != string.Empty && doorSum.text != string.Empty)
									{
										float h = float.Parse (doorHeight.text);
										float w = float.Parse (doorWidth.text);
										float s = float.Parse (doorSum.text);
										doorwindowarea = h*w*s;
									}
									if(windowHeight.text != string.Empty && windowWidth.text != string.Empty && windowSum.text != string.Empty)
									{
										float h = float.Parse (windowHeight.text);
										float w = float.Parse (windowWidth.text);
										float s = float.Parse (windowSum.text);
										doorwindowarea += h*w*s;
									}
									// Wall area is the perimeter times the height: a 4 by 3 room
									// 2.8 high gives 2*7*2.8 = 39.2.
									float total  = 2*(housel+housew)*househ;
									// If doors and windows cover the whole wall area or more, no
									// count is written and a message is shown instead.
									if(doorwindowarea < total)
									{
										// Openings are subtracted before dividing by the tile
										// area. With 1.8 of doors and 3.6 of windows, 33.8 /
										// (0.3*0.6) is about 187.8, which is rounded up below to
										// 188.
										float sum = (total - doorwindowarea) / ((zhuanh/1000) * (zhuanw/1000));
										float yu = sum%1;
										if(yu > 0)
										{
											sum = sum - yu + 1;
										}
										wallSumText.text = sum.ToString("0");
										if(wallzhuanPrice.text != string.Empty)
										{
											float price  = float.Parse(wallzhuanPrice.text);
											float tot = price *long.Parse(wallSumText.text);
											wallTotal.text = tot.ToString("0.0");
										}
									}else UguiMessageBox.Show("提示","门窗的总面积大于墙砖总面积");
								}else UguiMessageBox.Show("提示","砖的长和宽范围在0-1500之间");
							}else UguiMessageBox.Show("提示","房间的长,宽,高,范围在0-100之间");
						}else UguiMessageBox.Show("提示","请输入墙砖宽度");
					}else UguiMessageBox.Show("提示","请输入墙砖长度");
				}else UguiMessageBox.Show("提示","请输入墙面高度");
			}else UguiMessageBox.Show("提示","请输入房间宽度");
		}else UguiMessageBox.Show("提示","请输入房间长度");
	}
	public void WallCombox_Click(string size){
		if(size != string.Empty)
		{
			string[] xy = size.Split('*');
			wallzhuanHeight.text = xy[0];
            wallzhuanWidth.text = xy[1];
		}
	}
	/// <summary>
	/// Clears every wall input and result, including the door and window groups.
	/// </summary>
	public void WallRigest()
	{
		houseLong.text = string.Empty;
		houseWidth.text = string.Empty;
		houseHeight.text = string.Empty;
		doorWidth.text = string.Empty;
		doorHeight.text = string.Empty;
		doorSum.text = string.Empty;
		windowWidth.text = string.Empty;
		windowHeight.text = string.Empty;
		windowSum.text = string.Empty;
		wallzhuanHeight.text = string.Empty;
		wallzhuanWidth.text = string.Empty;
		wallzhuanPrice.text = string.Empty;
		wallComboxText.text = string.Empty;
		wallSumText.text = string.Empty;
		wallTotal.text = string.Empty;
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 下拉框选项
/// </summary>
public class MyComboBoxItem
{
    public string Text;    //选项文本
}

/// <summary>
/// Drop-down list of the address picker. Each item is a clone of the inactive ItemBase (kept
/// outside ItemList), named after its text, under ItemList; its ButtonClick reports the click.
/// </summary>
public class MyComboBox : MonoBehaviour
{
    public delegate void ItemClickEventHandler(MyComboBoxItem Item);
    public event ItemClickEventHandler ItemOnClick;

    public Text SelectText;          //选中项文本
    public RectTransform ItemList;   //列表内容
    public GameObject ItemBase;      //选项模板（Text + Button + ButtonClick）

    /// <summary>
    /// null until the user picks an item, and again after ClearItem.
    /// </summary>
    [System.NonSerialized]
    public MyComboBoxItem SelectItem;

    /// <summary>
    /// 清空选项
    /// </summary>
    public void ClearItem()
    {
        for (int i = 0; i < ItemList.childCount; i++)
        {
            Destroy(ItemList.GetChild(i).gameObject);
        }
        SelectItem = null;
        SelectText.text = string.Empty;
    }

    /// <summary>
    /// 添加选项
    /// </summary>
    /// <param name="text">选项文本</param>
    /// <param name="data">callers pass null; not kept</param>
    public void AddItem(string text, object data)
    {
        MyComboBoxItem Item = new MyComboBoxItem();
        Item.Text = text;
        GameObject go = Instantiate(ItemBase) as GameObject;
        go.name = text;
        go.transform.SetParent(ItemList, false);
        go.SetActive(true);
        go.GetComponent<Text>().text = text;
        go.GetComponent<ButtonClick>().ButtonOnClick += Btn =>
        {
            SelectItem = Item;
            SelectText.text = Item.Text;
            if (ItemOnClick != null)
            {
                ItemOnClick(Item);
            }
        };
    }
}

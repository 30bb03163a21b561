/*
 * Shows saved products as a scrollable grid of tiles on a prefab canvas, where each tile can be
 * opened full size or deleted on the server. ShowProductConllection creates the canvas and starts
 * LoadItems. LoadItems fills the static product table from GlobeClass.ProductNodes the first time,
 * then adds one tile per collection entry, one per frame. Each tile's name holds the entry id and
 * product id joined by '*', and the click handlers read the ids back from it.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using ZXing;

public class ProductConllection : MonoBehaviour {

    /// <summary>
    /// Maps each product cid to its ProductItem and is shared by every canvas; it is filled only
    /// while empty, so later changes to ProductNodes are not picked up.
    /// </summary>
    public static Hashtable ProductList = new Hashtable();
    /// <summary>
    /// Keyed by product id; a successful delete removes that product's entry.
    /// </summary>
    public static Hashtable ConllectionList = new Hashtable();

    public RectTransform List;
    public ScrollViewGrid SVG;

    public static void ShowProductConllection(ArrayList Items) {
        GameObject Controller = Instantiate(Resources.Load("CollectionCanvas")) as GameObject;
        Controller.transform.localScale = new Vector3(1, 1, 1);
        Controller.GetComponent<ProductConllection>().SetItems(Items);
    }

    private void SetItems(ArrayList Items) {
        StartCoroutine(LoadItems(Items));
    }

    IEnumerator LoadItems(ArrayList Items) {
        yield return null;
        //获取一行最大数 = 视图窗口高度 / 格子高度 * 一行格子数

        float viewportH = SVG.GetComponent<RectTransform>().rect.height;

        Vector2 c = List.GetComponent<GridLayoutGroup>().cellSize;

        // Example: a viewport 800 high, cells 200 high and 3 cells per row give 800 / 200 * 3 = 12
        // tiles before the view overflows.
        float sum = viewportH / c.y * List.GetComponent<GridLayoutGroup>().constraintCount;

        if (ProductList.Count == 0) {
            foreach (XmlNode TemNode in GlobeClass.ProductNodes) {
                // Hashtable.Add throws on a repeated key, so every cid in ProductNodes must be
                // unique.
                ProductList.Add(TemNode.Attributes["cid"].Value, new ProductItem(TemNode.Attributes["cid"].Value, TemNode.Attributes["title"].Value, TemNode.Attributes["src"].Value, TemNode.Attributes["bigthumb"].Value));
            }
        }

        for (int i = 0; i < Items.Count; i++) {
            ProductConllectionItem Item = (ProductConllectionItem)Items[i];
            ProductItem PItem = (ProductItem)ProductList[Item.PId];
            GameObject Base = Instantiate(Resources.Load("ProductBase")) as GameObject;
            Base.transform.SetParent(List, false);
            Base.GetComponent<ImageItem>().ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + PItem.Src);
            Base.transform.FindChild("MainPanel/ProductName").GetComponent<Text>().text = PItem.Number;
            Base.transform.FindChild("MainPanel/Delete").GetComponent<ButtonClick>().ButtonOnClick += DeleteConllection;
            Base.GetComponent<ButtonClick>().ButtonOnClick += ShowImage;
            // Example: entry 17 for product 305 is named "17*305"; Delete and ShowImage split on
            // '*', so neither id may contain one.
            Base.name = Item.Id + "*" + Item.PId;

            // The scroll grid is switched on once the tiles exceed one screenful, or after the
            // loop if they never do.
            if (i >= sum) {
                SVG.enabled = true;
            }

            yield return null;
        }

        if (!SVG.enabled) {
            SVG.enabled = true;
        }

    }

    public void Close() {
        Destroy(this.gameObject);
    }

    private void DeleteConllection(Button Btn) {
        UguiMessageBox.Show("提示", "您确定要删除这个收藏吗？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) => {
            switch (Ubtn) {
                case UguiMessageButton.Ok:
                    // The Delete button sits at MainPanel/Delete, so two parents up is the tile
                    // whose name holds the ids.
                    StartCoroutine(Delete(Btn.transform.parent.parent.gameObject));
                    break;
                case UguiMessageButton.Cancel:
                    break;
            }
        });
    }

    IEnumerator Delete(GameObject ProductBase) {
        string id = ProductBase.name.Split('*')[0];
        string pid = ProductBase.name.Split('*')[1];

        UguiWaitingBox.Show("删除中...");
        WWWForm form = new WWWForm();
        form.AddField("a", "Del_Userfavorite");
        form.AddField("id", id);
        WWW www = new WWW(LoginController.NetworkApi, form);
        yield return www;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(www.error)) {
            string[] parms = www.text.Split('*');
            // Reply fields are '*'-separated and only "1" and "-1" are handled; any other code, or
            // a network error, leaves the tile in place with no message.
            switch (parms[0]) {
                case "1":
                    Destroy(ProductBase);
                    if (ConllectionList.ContainsKey(pid)) {
                        ConllectionList.Remove(pid);
                    }
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "删除失败");
                    break;
            }
        }
    }

    private void ShowImage(Button Btn) {

        // This handler is attached to the tile itself, so the button name is the tile name and
        // index 1 is the product id.
        ProductItem Item = (ProductItem)ProductList[Btn.name.Split('*')[1]];

        //加载图片
        uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + '/' + Item.Big), "编号：" + Item.Number);

    }

}

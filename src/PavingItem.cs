/*
 * Keeps a paving row's height and product numbering in step with its ProductList. Whenever the
 * list's height changes, the rows are numbered from 1, the divider Line is hidden on the last row
 * only, and the LayoutElement's minHeight is set to the list height.
 */
using UnityEngine; 
using UnityEngine.UI;

public class PavingItem : MonoBehaviour {

    //计算item是否被赋值了
    float Height;
  
    void Update() {

        float ListHeight = transform.FindChild("ProductList").GetComponent<RectTransform>().sizeDelta.y;
        // Height starts at 0, so the first nonzero list height triggers the update.
        if (ListHeight != Height) {
            
            for (int i = 0; i < transform.FindChild("ProductList").childCount; i++) {
                transform.FindChild("ProductList").GetChild(i).FindChild("Num/Text").GetComponent<Text>().text = (i + 1).ToString();
                if (i == transform.FindChild("ProductList").childCount - 1) {
                    transform.FindChild("ProductList").GetChild(i).transform.FindChild("Line").gameObject.SetActive(false);
                }
                else {
                    transform.FindChild("ProductList").GetChild(i).transform.FindChild("Line").gameObject.SetActive(true);
                }
            }
            GetComponent<LayoutElement>().minHeight = ListHeight;
            Height = ListHeight; // 缓存当前 高度
        }
    }
	 
}

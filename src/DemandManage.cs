/*
 * Works with DemandList on the demand detail window: it shows the scene image at full screen
 * height and closes the window again. ShowSceneImage downloads the image whose path
 * GetDemandInformation stored, scales it and passes it, with the scene-number text, to the product
 * viewer. HideDemand clears the panel and its product rows and shows the list again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DemandManage : MonoBehaviour {

    public DemandList DList;

    public RectTransform PList;

    public void ShowSceneImage()
    {
        StartCoroutine(GetSceneImage(DList.SceneImagePath));
    }

    private IEnumerator GetSceneImage(string filepath)
    {
        UguiWaitingBox.Show("加载图片中...");
        WWW loadtexture = new WWW(filepath);
        yield return loadtexture;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(loadtexture.error))
        {
            uguiShowProduct.Show(ApplyTextureByGuiSprit(loadtexture.texture), DList.DemandWindows.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text);
        }
        loadtexture.Dispose();
        Resources.UnloadUnusedAssets();
    }

    private Sprite ApplyTextureByGuiSprit(Texture2D tex)
    {
        // Scales to the screen height with the aspect kept: an 800 by 600 texture on a 1080 high
        // screen gives a factor of 1.8 and a width of 1440.
        float size = (float)Screen.height / tex.height;
        int width = Mathf.FloorToInt(tex.width * size);
        int height = Screen.height;
        Texture2D newtex = GlobeClass.ApplyTextureByScale(tex, width, height);
        newtex.Apply();
        // The sprite covers the whole texture, with its pivot at the bottom-left corner.
        return Sprite.Create(newtex, new Rect(0, 0, newtex.width, newtex.height), new Vector2(0, 0));
    }


    public void HideDemand()
    {
        // Destroy is deferred to the end of the frame, so DetachChildren empties the list at once.
        for (int i = 0; i < PList.childCount; i++)
        {
            Destroy(PList.GetChild(i).gameObject);
        }
        PList.DetachChildren();
        DList.DemandWindows.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text = string.Empty;
        DList.DemandWindows.Find("DemandPanel/Panel/SceneStyle").GetComponent<Text>().text = string.Empty;
        DList.DemandWindows.Find("DemandPanel/Panel/PutInThePosition/Content").GetComponent<Text>().text = string.Empty;
        DList.DemandWindows.Find("DemandPanel/Panel/SceneImage").GetComponent<Image>().sprite = null;
        DList.transform.parent.gameObject.SetActive(true);
        DList.DemandWindows.gameObject.SetActive(false);
    }
}

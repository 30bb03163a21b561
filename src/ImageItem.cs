/*
 * Loads an image from ImagePath with WWW when IsLoadImage turns true, and clears and hides it when
 * IsLoadImage turns false.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//显示图片
public class ImageItem : MonoBehaviour
{
    private bool _isLoadImage;
    [NonSerialized]
    public string ImagePath;
    public Image ImageBase;
    public Vector2 Size;

    public bool IsLoadImage
    {
        get { return _isLoadImage; }
        set
        {
            if (value)
            {
                // A load starts only on a change from false to true, so setting true twice does
                // not load twice.
                if (!_isLoadImage)
                {
                    StartCoroutine("LoadFile");
                }
            }
            else
            {
                ImageBase.GetComponent<Image>().sprite = null;
                ImageBase.gameObject.SetActive(false);
            }
            _isLoadImage = value;
        }
    }

	private IEnumerator LoadFile()
    {
		WWW Load = new WWW(ImagePath);
		yield return Load;
		if(string.IsNullOrEmpty(Load.error))
        {
            // Size is the box CreatSprite fits the image into, and CreatSprite doubles it on
            // 2048-wide screens.
            ImageBase.GetComponent<Image>().sprite = GlobeClass.CreatSprite(Load.texture, Mathf.FloorToInt(Size.x), Mathf.FloorToInt(Size.y));
			ImageBase.gameObject.SetActive(true);
			Load=null;
		}
		else
		{
            // On error the image is still shown, with whatever sprite it had.
            ImageBase.gameObject.SetActive(true);
			Debug.Log (Load.error);
		}
	}
}

/*
 * Deactivates list rows that have scrolled outside the mask, keeping active only the rows inside
 * or near the visible band. Running in LateUpdate, it checks positions after this frame's Update
 * calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class ContryList : MonoBehaviour
{
	public RectTransform Mask;
	public RectTransform GridList;

	void LateUpdate ()
	{
		// The margin widens the kept band, so rows just past the mask's edges stay active instead
		// of popping out.
		float margin = 25;
		float top = -GridList.anchoredPosition.y + margin;
		float bottom = -(GridList.anchoredPosition.y + Mask.rect.height + margin);
		for (int I = 0; I < GridList.childCount; I++) {
			if (GridList.GetChild (I).GetComponent<RectTransform> ().anchoredPosition.y + (margin / 2) < bottom ||
				GridList.GetChild (I).GetComponent<RectTransform> ().anchoredPosition.y - (margin / 2) > top) {
				GridList.GetChild (I).gameObject.SetActive (false);
			} else {
				GridList.GetChild (I).gameObject.SetActive (true);
			}
		}
	}

}

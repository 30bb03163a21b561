/*
 * Turns a UI element into a floating button that tells a tap apart from a drag, fades to half
 * opacity after three idle seconds, and slides to a screen edge when a drag ends. Pointer-down
 * records the starting positions that OnDrag offsets from, OnDrag sets IsMove so the following
 * pointer-up raises no ButtonClick, and each drag step is clamped inside the parent rectangle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 拖拉控件
/// </summary>
public class DragButton : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
	#region 代理函数
	public delegate void ClickEventHandler ();
	public event ClickEventHandler ButtonClick;
	#endregion

	private RectTransform panelRectTransform;
	private RectTransform parentRectTransform;
	private CanvasGroup panelCanvasGroup;

	private Vector2 originalLocalPointerPosition;
	private Vector3 originalPanelLocalPosition;
	//计时器
	private float StaticTime = 0;
	/// <summary>
	/// True once the button has faded or while the pointer is over it; either way the idle timer
	/// stops counting.
	/// </summary>
	private bool IsAlpha = false;
	private bool IsMove = false;

	void Start ()
	{
		panelRectTransform = GetComponent<RectTransform> ();
		parentRectTransform = transform.parent.GetComponent<RectTransform> ();
		// Needs a CanvasGroup on this object and a RectTransform on its parent, since Update and
		// the drag code use both.
		panelCanvasGroup = GetComponent<CanvasGroup> ();
	}

	//拖动控制
	void Update ()
	{
		if (!IsAlpha) {
			StaticTime += Time.deltaTime;
			// After more than 3 seconds of idle time the button fades once to 0.5 over 0.2
			// seconds; setting IsAlpha keeps the tween from restarting every frame.
			if (StaticTime > 3) {
				IsAlpha = true;
				panelCanvasGroup.DOFade (0.5f, 0.2f);
			}
		}
	}


	public void OnPointerDown (PointerEventData data)
	{
		IsMove = false;//未移动
		// Moving to last sibling draws the button above its siblings while it is held.
		panelRectTransform.transform.SetAsLastSibling ();
		originalPanelLocalPosition = panelRectTransform.localPosition;
		// Both start positions are in the parent's local space, so OnDrag can add the pointer's
		// movement straight onto the panel's start.
		RectTransformUtility.ScreenPointToLocalPointInRectangle (parentRectTransform, data.position, data.pressEventCamera, out originalLocalPointerPosition);
	}

	public void OnPointerUp (PointerEventData data)
	{
		if (!IsMove) {
			// Fires only on a release with no drag since the press; with no subscribers nothing is
			// raised.
			if (ButtonClick != null) {
				ButtonClick ();
			}
		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		IsAlpha = true;
		panelCanvasGroup.DOFade (1, 0.2f);
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		IsAlpha = false;
		StaticTime = 0;;
	}

	public void OnDrag (PointerEventData eventData)
	{
		IsMove = true;
		if (panelRectTransform == null || parentRectTransform == null)
			return;

		Vector2 localPointerPosition;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (parentRectTransform, eventData.position, eventData.pressEventCamera, out localPointerPosition)) {
			// A pointer moved 40 right and 10 down from where it was pressed puts the panel 40
			// right and 10 down from where it started.
			Vector3 offsetToOriginal = localPointerPosition - originalLocalPointerPosition;
			panelRectTransform.localPosition = originalPanelLocalPosition + offsetToOriginal;
		}

		ClampToWindow ();
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		// Ending a drag starts a 0.2-second slide to an edge.
		StoplocalPosition (0.2f);
	}

	//图标靠边移动的位置控制
	private void StoplocalPosition (float Speed)
	{
		// These are the lowest and highest local positions that keep the whole button inside its
		// parent.
		Vector3 _min = parentRectTransform.rect.min - panelRectTransform.rect.min;
		Vector3 _max = parentRectTransform.rect.max - panelRectTransform.rect.max;
		// Within the band 50 units short of the top, the button slides sideways to the edge on its
		// side, x of exactly 0 going left; otherwise it slides to the top or bottom edge it is
		// near, snapping to whole units.
		if (panelRectTransform.localPosition.x > 0 && Mathf.Abs (panelRectTransform.localPosition.y) < _max.y - 50) {
			panelRectTransform.DOLocalMoveX (_max.x, Speed, true);
		} else if (panelRectTransform.localPosition.x <= 0 && Mathf.Abs (panelRectTransform.localPosition.y) < _max.y - 50) {
			panelRectTransform.DOLocalMoveX (_min.x, Speed, true);
		} else if (panelRectTransform.localPosition.y > _max.y - 50) {
			panelRectTransform.DOLocalMoveY (_max.y, Speed, true);
		} else if (panelRectTransform.localPosition.y < _min.y + 50) {
			panelRectTransform.DOLocalMoveY (_min.y, Speed, true);
		}
	}

	private void ClampToWindow ()
	{
		Vector3 pos = panelRectTransform.localPosition;

		var _min = parentRectTransform.rect.min - panelRectTransform.rect.min;
		var _max = parentRectTransform.rect.max - panelRectTransform.rect.max;
		//左右边界判断
		pos.x = Mathf.Clamp (panelRectTransform.localPosition.x, _min.x, _max.x);
		//上下边界判断
		pos.y = Mathf.Clamp (panelRectTransform.localPosition.y, _min.y, _max.y);

		// Written back in one assignment, so a pointer outside the parent pins the button at the
		// nearest edge.
		panelRectTransform.localPosition = pos;
	}
}

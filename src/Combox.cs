/*
 * Animated drop-down list. Combox_Click shows ItemList and grows it from zero height to ListSize
 * with a DOTween tween. Hide shrinks it back to zero height and deactivates it when the tween
 * completes. Update closes an open list on a left click unless a raycast hits an object named
 * "ComBoBoxList". Item_Click shows the chosen button's name in ComboxText and forwards it to
 * JSQController.UserJSQ.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Combox : MonoBehaviour
{
    public RectTransform ItemList;//列表内容
    public Vector2 ListSize;//展开列表的大小
    public Text ComboxText;

    public float AnimationSpeed=0.2f;

    // Use this for initialization
    void Start()
    {
        // Starting collapsed at width ListSize.x lets the first open animate only the height.
        ItemList.sizeDelta = new Vector2(ListSize.x, 0);
        ItemList.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && ItemList.gameObject.activeSelf)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitinfo;
            // This is a 3D physics raycast limited to 10 units, so a click that hits no collider
            // closes the list.
            Physics.Raycast(ray, out hitinfo, 10);
            if (hitinfo.collider != null && hitinfo.collider.gameObject.name == "ComBoBoxList")
            {
                return;
            }
            Hide();
        }
    }

    /// <summary>
    /// 下拉框点击
    /// </summary>
    public void Combox_Click()
    {
        // Opening only while hidden keeps repeated clicks from restarting the tween.
        if (!ItemList.gameObject.activeSelf)
        {
            ItemList.gameObject.SetActive(true);
            ItemList.DOSizeDelta(ListSize, AnimationSpeed, true);
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    void Hide()
    {
        // Deactivation waits for OnComplete so the list stays visible while it shrinks.
        ItemList.DOSizeDelta(new Vector2(ListSize.x, 0), AnimationSpeed, true).OnComplete(() => { ItemList.gameObject.SetActive(false); });
    }

    /// <summary>
    /// 选项
    /// </summary>
    /// <param name="Btn"></param>
    public void Item_Click(Button Btn)
    {
        ComboxText.text = Btn.name;
        Hide();
        // A type of 1 routes the choice to the floor handler; any other value routes it to the
        // wall handler.
        if (JSQController.UserJSQ.type == 1)
        {
            JSQController.UserJSQ.FloorCombox_Click(Btn.name);
        }
        else
        {
            JSQController.UserJSQ.WallCombox_Click(Btn.name);
        }
    }
}

/*
 * Detects a double click or double tap on this object and then opens the window through
 * UIController.UIObject.ShowPinhuaWidows. On each left-button release that is not over UI, a ray
 * from the main camera, up to 100 units long on the Pinhua layer, must hit a collider with this
 * object's name. Two such releases within 0.18 seconds count as a double click.
 */
using System;
using UnityEngine;

public class PinhuaTypeObject : MonoBehaviour
{
    public PinhuaType Type;//相框形状
    public float PinhuaCameraSize;//相机大小
    bool IsDown;
    float TempTime;
    Ray ray;
    RaycastHit hit;
    /// <summary>
    /// 双击事件
    /// </summary>
    void Double_Click()
    {
        //执行的事件

        UIController.UIObject.ShowPinhuaWidows();
    }

    // Update is called once per frame
    void Update()
    {
        //屏蔽碰壁

        if (!IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            //松开左键 射线打到此类上
            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The hit is matched by name, so any collider on that layer with the same name as
                // this object also counts.
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")))
                {
                    if (hit.collider.name == this.name)
                    {
                        IsDown = true;
                    }
                }
            }
            //松开左键 射线一直打到此类上
            if (Input.GetMouseButtonUp(0) && IsDown)
            {
                // Both checks run in the same release frame. Once IsDown is set it stays set, so
                // later releases depend on this second raycast.
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")))
                {
                    if (hit.collider.name == this.name)
                    {
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            if (Input.touchCount == 1)
                            {
                                // TempTime holds the time of the last qualifying release. Releases
                                // at 1.00 s and 1.15 s differ by 0.15, which is at most 0.18, so
                                // the event fires. On touch platforms only single-finger releases
                                // count.
                                if (Time.time - TempTime <= 0.18f)
                                {//双击事件

                                    Double_Click();

                                }
                                TempTime = Time.time;
                            }
                        }
                        else
                        {
                            if (Time.time - TempTime <= 0.18f)
                            {//双击事件

                                Double_Click();
                            }
                            TempTime = Time.time;
                        }
                    }
                }
            }
        }
    }
}

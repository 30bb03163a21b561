/*
 * Switches between the normal view and a VR view. ShowVR instantiates the VRCanvas and VRCamera
 * prefabs from Resources, places the VR camera at the main camera's position, and hides the main
 * camera and UI. CloseVR restores them and destroys both prefab instances. While the VR view is
 * up, a click shows the close button, and Update hides it after two seconds with no further
 * clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRShowController : MonoBehaviour
{
    public GameObject MainCamera;
    private GameObject VRCamera;
    public GameObject UI;
    private GameObject VRUI;
    private GameObject CloseVRBtn;

    private float UIShowTime;

    public void ShowVR(Button Btn)
    {
        VRUI = Instantiate(Resources.Load("VRCanvas")) as GameObject;
        VRUI.transform.localScale = new Vector3(1f,1f,1f);
        CloseVRBtn = VRUI.transform.FindChild("UIWindow/CloseVRBtn").gameObject;
        // CloseVR is subscribed to the prefab's ButtonClick event, so pressing that button leaves
        // VR.
        CloseVRBtn.GetComponent<ButtonClick>().ButtonOnClick += CloseVR;
        VRCamera = Instantiate(Resources.Load("VRCamera")) as GameObject;
        VRCamera.transform.localScale = new Vector3(1f, 1f, 1f);
        VRCamera.transform.position = MainCamera.transform.position;
        MainCamera.SetActive(false);
        UI.SetActive(false);
        VRCamera.SetActive(true);
        VRUI.SetActive(true);
    }

    /// <summary>
    /// 关闭VR界面
    /// </summary>
    /// <param name="Btn"></param>
    public void CloseVR(Button Btn)
    {
        MainCamera.SetActive(true);
        UI.SetActive(true);
        Destroy(VRCamera);
        Destroy(VRUI);
    }

    void Update()
    {
        // VRUI is null before the first ShowVR and compares equal to null after CloseVR destroys
        // it, so Update does nothing outside VR.
        if (VRUI == null)
        {
            return;
        }

        if (VRUI.activeSelf && Input.GetMouseButtonDown(0))
        {
            CloseVRBtn.SetActive(true);
            // Each click restarts the two-second countdown.
            UIShowTime = 0f;
        }

        if (CloseVRBtn.activeSelf)
        {
            UIShowTime += Time.deltaTime;
            if (UIShowTime > 2f)
            {
                CloseVRBtn.SetActive(false);
            }
        }
    }
}

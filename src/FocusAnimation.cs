/*
 * Rocks the attached RectTransform about its Z axis between roughly -10 and 10 degrees at 30
 * degrees per second, while keeping the X and Y angles it had at Start.
 */
using UnityEngine;

public class FocusAnimation : MonoBehaviour
{
    private float maxZ=0;
    private float minZ = 0;
    private float tempZ = 0;
    private Vector3 BaseAngle;
    private int Direction = 1;
    void Start()
    {
        maxZ = 10;
        minZ = -10;
        BaseAngle = GetComponent<RectTransform>().localEulerAngles;
    }

    void Update()
    {
        // Ten degrees times three per second; the sign of Direction sets which way it turns.
        tempZ += Direction * 10 * Time.deltaTime*3;
        if (tempZ >= maxZ)
        {
            Direction = -1;
        }
        else if (tempZ < minZ)
        {
            Direction = 1;
        }
        GetComponent<RectTransform>().localRotation = Quaternion.Euler(BaseAngle.x, BaseAngle.y, tempZ);
    }
}

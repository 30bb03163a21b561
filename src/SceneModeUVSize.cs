/*
 * Holds UV sizes and rotate/move flags as statics that any class can read without an instance.
 */
using UnityEngine;

public class SceneModeUVSize : MonoBehaviour
{
    public int sceneSize;

    public static int floor_width = 0;
    public static int floor_height;

    public static int Wall_width;
    public static int Wall_height;

    public static int yaoxian_width;

    public static int bjq_width;
    public static int bjq_height;

    public static bool isRotate = false;
    public static bool isMove = false;

    public static void SetSceneSize(int _sceneSize)
    {
        // Only a size of 0 is handled, which sets every size to 1000; any other value leaves the
        // statics unchanged, and they stay 0 until case 0 runs.
        switch (_sceneSize)
        {
            case 0:
                floor_width = 1000;
                floor_height = 1000;

                Wall_width = 1000;
                Wall_height = 1000;

                yaoxian_width = 1000;

                bjq_width = 1000;
                bjq_height = 1000;
                break;
        }

    }
}

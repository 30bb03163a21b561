// Stand-in for Unity's Input (state set by the host or a test), Touch, LocationService (disabled), SystemInfo and UnityException.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class Input
    {
        // Host-set state: nothing pressed, no touches, no axis movement until the host says so.
        public static Vector3 mousePosition { get; set; }
        public static readonly bool[] mouseButtons = new bool[3], mouseButtonsDown = new bool[3], mouseButtonsUp = new bool[3];
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly List<Touch> touchList = new List<Touch>();
        public static readonly LocationService location = new LocationService();

        public static bool GetMouseButton(int button) { return mouseButtons[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseButtonsUp[button]; }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static void Reset()
        {
            mousePosition = Vector3.zero;
            Array.Clear(mouseButtons, 0, 3); Array.Clear(mouseButtonsDown, 0, 3); Array.Clear(mouseButtonsUp, 0, 3);
            axes.Clear(); touchList.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public struct LocationInfo
    {
        public float latitude { get; }
        public float longitude { get; }
    }

    public sealed class LocationService
    {
        public bool isEnabledByUser { get { return false; } }
        public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
        public LocationInfo lastData { get { return new LocationInfo(); } }
        public void Start() { }
        public void Stop() { }
    }

    public sealed class SystemInfo
    {
        // Stable for this machine: a SHA-1 of its name, in hex as Unity gives it on Windows.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public class UnityException : SystemException
    {
        public UnityException(string message) : base(message) { }
    }
}

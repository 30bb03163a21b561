using UnityEngine;

/// <summary>
/// These properties read Screen size in pixels on every access and never cache it.
/// </summary>
public class UniWebViewHelper {
	/// <summary>
	/// Screen height of the device, in pixel.
	/// This is a wrapper for UnityEngine.Screen.height.
	/// Use this at run time instead of UnityEngine.Screen.height to get $compatible result.
	/// </summary>
	public static int screenHeight { get { return UnityEngine.Screen.height; } }

	/// <summary>
	/// Screen width of the device, in pixel.
	/// This is a wrapper for UnityEngine.Screen.width.
	/// Use this at run time instead of UnityEngine.Screen.width to get &compatible result.
	/// </summary>
	public static int screenWidth { get { return UnityEngine.Screen.width; } }
}

using UnityEngine;

/// <summary>
/// Screen size helpers that wrap Unity's Screen values.
/// </summary>
public class UniWebViewHelper {
	
	[System.Obsolete("RunningOnRetinaIOS() is deprecated in ver1.7.0. Use ScreenHeight() and ScreenWidth() and set inset based on that instead.", true)]
	public static bool RunningOnRetinaIOS()
	{
		return false;
	}
	
	/// <summary>
	/// Gets the height of the screen.
	/// - http://stackoverflow.com/questions/30156041/how-to-mitigate-iphone-notch-effects-in-unity-3d
	/// </summary>
	/// <value>The height of the screen.</value>
	public static int screenHeight
	{
		// Plain Screen.height in pixels with no safe-area or notch adjustment; callers must handle
		// insets themselves.
		get { return Screen.height; }
	}
	
	/// <summary>
	/// Gets the width of the screen.
	/// http://stackoverflow.com/questions/30156041/how-to-mitigate-iphone-notch-effects-in-unity-3d
	/// </summary>
	/// <value>The width of the screen.</value>
	public static int screenWidth
	{
		get { return Screen.width;}
	}
}

/*
 * Web view orientation: Portrait is 0, LandScape is 1.
 */
using UnityEngine;

public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}

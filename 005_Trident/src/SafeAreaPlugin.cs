/*
 * Returns the full screen as the safe area: an origin of (0, 0) with the current Screen.width and
 * Screen.height.
 */
using UnityEngine;

public static class SafeAreaPlugin  {
	
	public static Rect GetSafeArea() {
		float left = 0.0f;
		float bottom = 0.0f;
		float width = Screen.width;
		float height = Screen.height;
		return new Rect(left, bottom, width, height);
	}
}

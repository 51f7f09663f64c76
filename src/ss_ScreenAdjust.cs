/*
 * Scales a transform by the screen width relative to a height-derived base, clamped to 0.7–1.3,
 * and keeps the last ratio in the static ADJUST_RATE for other code to read.
 */
using UnityEngine;

public class ss_ScreenAdjust : MonoBehaviour
{
	public bool ScreenAdjust = true;

	public static float BASE_ASPECT = 1.7777778f;
	public static Vector2 ADJUST_RATE = new Vector2(1.0f, 1.0f);
	private static bool NguiScreenAdjust = true;

	public static void NguiAdjustScale(Transform trans)
	{
		if (NguiScreenAdjust) {
			AdjustScale(trans);
		}
	}

	public static void AdjustScale(Transform trans)
	{
		// minimum fixed.
		float ratio = 1.0f;
		// The width is divided by height / 1.7777778, so 1080x1920 gives 1.0 and 1080x2340 about
		// 0.82; the scale is written only when it differs from the current y scale.
		float sheight = Mathf.Clamp((float)Screen.height / ss_ScreenAdjust.BASE_ASPECT, 1.0f, Screen.height * 2.0f);
		ratio = Mathf.Clamp((float)Screen.width / sheight, 0.7f, 1.3f);
		
		if (ratio <= 1.0f) {
			if (ratio != trans.localScale.y) {
				trans.localScale = new Vector3(ratio, ratio, 1.0f);
				Debug.Log("Adjust " + trans.name + " : " + ratio);
			}
			ADJUST_RATE.x = ratio;
			ADJUST_RATE.y = ratio;
		}
		else {
			if (ratio != trans.localScale.y) {
				trans.localScale = new Vector3(ratio, ratio, 1.0f);
				Debug.Log("Adjust " + trans.name + " : " + ratio);
			}
			ADJUST_RATE.x = ratio;
			ADJUST_RATE.y = ratio;
		}
		
		
	}
	
	void Awake()
	{
		if (ScreenAdjust) {
			AdjustScale(transform);
		}
	}

}

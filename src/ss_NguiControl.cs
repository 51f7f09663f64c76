using UnityEngine;

/// <summary>
/// NGUI drawing helpers.
/// </summary>
public static class ss_NguiControl
{
	/// <summary>Scales the sprite to rate along x (is_x) or y.</summary>
	public static void SetGauge(UISprite sprite, float rate, bool is_x)
	{
		Vector3 scale = sprite.transform.localScale;
		if (is_x)
		{
			scale.x = rate;
		}
		else
		{
			scale.y = rate;
		}
		sprite.transform.localScale = scale;
	}
}

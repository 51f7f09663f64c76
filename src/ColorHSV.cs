/*
 * Converts between Unity Colors and integer HSV with the hexcone formula. FromHsv builds an opaque
 * Color from one of six hue sectors, and the h, s and v extensions read the components back, each
 * rounded to the nearest integer.
 */
using UnityEngine;

/// <summary>
/// HSV for colours: hue in degrees 0..359, saturation and value 0..255.
/// </summary>
public static class ColorHSV
{
	public static Color FromHsv(int h, int s, int v)
	{
		// Dividing by 60 gives the sector. For example, h 150 gives hue 2.5, i 2 and f 0.5, which
		// selects (p, val, t).
		float hue = ss_u.Repeat(h, 0, 359) / 60.0f;
		float sat = Mathf.Clamp01(s / 255.0f);
		float val = Mathf.Clamp01(v / 255.0f);
		int i = (int)hue;
		float f = hue - i;
		float p = val * (1.0f - sat);
		float q = val * (1.0f - sat * f);
		float t = val * (1.0f - sat * (1.0f - f));
		switch (i)
		{
		case 0:		return new Color(val, t, p);
		case 1:		return new Color(q, val, p);
		case 2:		return new Color(p, val, t);
		case 3:		return new Color(p, q, val);
		case 4:		return new Color(t, p, val);
		default:	return new Color(val, p, q);
		}
	}

	public static int h(this Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float d = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		if (d <= 0.0f)
		{
			return 0;
		}
		// d is the chroma; grey gives 0 above. In the red sector, g below b gives a negative
		// value, which ss_u.Repeat then brings into 0..359.
		float hue = (max == c.r) ? (c.g - c.b) / d : (max == c.g) ? 2.0f + (c.b - c.r) / d : 4.0f + (c.r - c.g) / d;
		return ss_u.Repeat(Mathf.RoundToInt(hue * 60.0f), 0, 359);
	}

	public static int s(this Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		return (max <= 0.0f) ? 0 : Mathf.RoundToInt((max - Mathf.Min(c.r, Mathf.Min(c.g, c.b))) / max * 255.0f);
	}

	public static int v(this Color c)
	{
		return Mathf.RoundToInt(Mathf.Max(c.r, Mathf.Max(c.g, c.b)) * 255.0f);
	}
}

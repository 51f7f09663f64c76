using UnityEngine;

/// <summary>
/// Screen adaptation. Layouts are made for a 640 x 1136 screen; on a screen of
/// another aspect, anchors above and below the centre move with the top and bottom edges.
/// </summary>
public static class Common
{
	public const float BASE_WIDTH = 640.0f;

	/// <summary>The y of an anchor moved by half the extra height of the root, away from the centre.</summary>
	public static float CalcAnchorPos(UIRoot root, float y)
	{
		float height = root.fitHeight ? root.manualHeight : root.manualWidth * (float)Screen.height / Screen.width;
		float shift = (height - root.manualHeight) * 0.5f;
		return (y > 0.0f) ? y + shift : (y < 0.0f) ? y - shift : y;
	}

	/// <summary>Moves a transform's local y as an anchor.</summary>
	public static void AspectAnchorPosY(UIRoot root, Transform trans)
	{
		Vector3 pos = trans.localPosition;
		pos.y = CalcAnchorPos(root, pos.y);
		trans.localPosition = pos;
	}

	/// <summary>Moves a transform as an anchor by its position in the root's space, however deep it sits.</summary>
	public static void BringAnchorPosY(UIRoot root, Transform trans)
	{
		Vector3 pos = root.transform.InverseTransformPoint(trans.position);
		pos.y = CalcAnchorPos(root, pos.y);
		trans.position = root.transform.TransformPoint(pos);
	}

	/// <summary>A font size made for the base width, scaled to the screen.</summary>
	public static int GetScreenFontSize(int size)
	{
		return Mathf.RoundToInt(size * Screen.width / BASE_WIDTH);
	}
}

// Stand-in for NGUI's UILabel: a text widget (nothing is rendered).
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 16;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public Color effectColor = Color.black;
	public int spacingY;
}

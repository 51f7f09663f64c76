// Stand-in for NGUI's UIRoot: the virtual screen size the interface is laid out in.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// The game's portrait layout: 640 x 960, fitted to the screen width.
	public int manualWidth = 640;
	public int manualHeight = 960;
	public bool fitHeight = false;
}

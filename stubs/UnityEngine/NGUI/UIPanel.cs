// Stand-in for NGUI's UIPanel: the container that draws the widgets below it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

// Stand-in for NGUI's UIButton: the clickable part of a button; clicks reach the handlers directly.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

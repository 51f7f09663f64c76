using UnityEngine;

public class PazzleBlockRoot : MonoBehaviour
{
	public enum EraseRule { }
	public enum AutoErasePattern { ALL, RANDOM, SQUARE, LINE_X, LINE_Y, CROSS }
}

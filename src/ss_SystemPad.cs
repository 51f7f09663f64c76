using UnityEngine;

/// <summary>
/// Input as button bits: the finger on the screen sets PAD.A, ss_PadButtonEx.Touch and Decide;
/// trigger bits are set on the frame it goes down. The back key is asked by CheckType.BACK.
/// </summary>
public class ss_SystemPad : MonoBehaviour
{
	public enum CheckType
	{
		BACK,
	}

	private const int TOUCH_BITS = PAD.A | ss_PadButtonEx.Touch | ss_PadButtonEx.Decide;

	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
	}

	public bool CheckTrigger(int mask)
	{
		return ((Input.GetMouseButtonDown(0) ? TOUCH_BITS : 0) & mask) != 0;
	}

	public bool CheckTrigger(CheckType type)
	{
		return type == CheckType.BACK && Input.GetKeyDown(KeyCode.Escape);
	}

	public bool CheckPress(int mask)
	{
		return ((Input.GetMouseButton(0) ? TOUCH_BITS : 0) & mask) != 0;
	}

	/// <summary>The finger's position in screen pixels.</summary>
	public Vector2 GetTouchPos()
	{
		return Input.mousePosition;
	}
}

public static class PAD
{
	public const int A = 0x00000001;
}

public static class ss_PadButtonEx
{
	public const int Touch	= 0x00200000;
	public const int Decide	= 0x01000000;
}

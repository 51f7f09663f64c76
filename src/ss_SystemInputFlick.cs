using UnityEngine;

/// <summary>
/// A flick is a release at least FlickLength pixels away from where the finger went down; it is
/// reported on the frame of the release.
/// </summary>
public class ss_SystemInputFlick : MonoBehaviour
{
	public float		FlickLength = 40.0f;

	private Vector2		m_start;
	private bool		m_touch = false;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_start = Input.mousePosition;
			m_touch = true;
		}
	}

	void LateUpdate()
	{
		if (Input.GetMouseButtonUp(0))
		{
			m_touch = false;
		}
	}

	public bool IsFlick()
	{
		return m_touch && Input.GetMouseButtonUp(0) && GetMove().magnitude >= FlickLength;
	}

	public ss_SystemInput.TouchDir GetDir()
	{
		Vector2 move = GetMove();
		if (move.magnitude < FlickLength)
		{
			return ss_SystemInput.TouchDir.NONE;
		}
		if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
		{
			return (move.x < 0.0f) ? ss_SystemInput.TouchDir.LEFT : ss_SystemInput.TouchDir.RIGHT;
		}
		return (move.y < 0.0f) ? ss_SystemInput.TouchDir.DOWN : ss_SystemInput.TouchDir.UP;
	}

	private Vector2 GetMove()
	{
		return (Vector2)Input.mousePosition - m_start;
	}
}

public static class ss_SystemInput
{
	public enum TouchDir
	{
		NONE,
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}
}

using UnityEngine;

/// <summary>
/// Slides the object in from its position plus Offset to its own position in MoveFrame frames each
/// time it is enabled.
/// </summary>
public class ss_ObjectMove : MonoBehaviour
{
	public Vector3		Offset = Vector3.zero;
	public int			MoveFrame = 10;

	private Vector3		m_base;
	private int			m_count;

	void Awake()
	{
		m_base = transform.localPosition;
	}

	void OnEnable()
	{
		m_count = 0;
		transform.localPosition = m_base + Offset;
	}

	void Update()
	{
		if (IsBusy())
		{
			m_count++;
			transform.localPosition = Vector3.Lerp(m_base + Offset, m_base, (float)m_count / MoveFrame);
		}
	}

	public bool IsBusy()
	{
		return m_count < MoveFrame;
	}
}

using UnityEngine;

/// <summary>
/// Moves the object to a position in a number of frames, slowing down as it comes near.
/// </summary>
public class ss_MoveAttenuation : MonoBehaviour
{
	private Vector3		m_from;
	private Vector3		m_aim;
	private int			m_frame;
	private int			m_count;

	void Update()
	{
		if (!IsPlay())
		{
			return;
		}
		m_count++;
		float rest = 1.0f - (float)m_count / m_frame;
		transform.localPosition = Vector3.Lerp(m_from, m_aim, 1.0f - rest * rest);
	}

	public void Play(Vector3 aim, int frame)
	{
		m_from = transform.localPosition;
		m_aim = aim;
		m_frame = frame;
		m_count = 0;
		if (frame <= 0)
		{
			transform.localPosition = aim;
		}
	}

	public bool IsPlay()
	{
		return m_count < m_frame;
	}
}

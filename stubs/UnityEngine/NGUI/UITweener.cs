// Stand-in for NGUI's UITweener: plays a value from 'from' to 'to' over duration seconds of game time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay = 0f;
	public float duration = 1f;

	bool m_begun;
	float m_wait;
	float m_factor;

	/// <summary>
	/// Applies the value at factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float delta = Time.deltaTime;
		if (!m_begun)
		{
			m_begun = true;
			m_wait = delay;
		}
		if (m_wait > 0f)
		{
			m_wait -= delta;
			return;
		}

		m_factor = (duration > 0f) ? Mathf.Clamp01(m_factor + delta / duration) : 1f;
		OnUpdate(m_factor);

		if (m_factor >= 1f)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Goes back to the start value; the delay is waited again.
	/// </summary>
	public void ResetToBeginning()
	{
		m_begun = false;
		m_factor = 0f;
		OnUpdate(0f);
	}

	public void PlayForward()
	{
		enabled = true;
		Update();
	}
}

// Stand-in for NGUI's UIToggle: an on/off check box that takes its first state from startsActive.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool startsActive;

	bool m_begun;
	bool m_active;

	public bool value
	{
		get { return m_begun ? m_active : startsActive; }
		set { if (m_begun) m_active = value; else startsActive = value; }
	}

	void Start()
	{
		m_active = startsActive;
		m_begun = true;
	}
}

using UnityEngine;

/// <summary>
/// Shows the frames counted per second on its label while drawing is on.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ss_NguiFps : MonoBehaviour
{
	private UILabel		m_label;
	private bool		m_draw = true;
	private float		m_time;
	private int			m_count;

	void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	void Update()
	{
		if (!m_draw) return;
		m_time += Time.deltaTime;
		m_count++;
		if (m_time >= 1.0f)
		{
			m_label.text = (m_count / m_time).ToString("0.0");
			m_time = 0.0f;
			m_count = 0;
		}
	}

	public void SetDrawFlag(bool draw)
	{
		m_draw = draw;
		m_label.enabled = draw;
	}
}

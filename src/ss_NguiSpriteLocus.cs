using UnityEngine;
using System;

/// <summary>
/// Flies its object along an arc from a start to an aim in MoveFrame frames, shown only while it
/// flies, then calls the end callback.
/// </summary>
public class ss_NguiSpriteLocus : MonoBehaviour
{
	public int			MoveFrame = 30;
	/// <summary>Height of the arc above the straight line.</summary>
	public float		Curve = 100.0f;

	private Vector2		m_from;
	private Vector2		m_aim;
	private bool		m_play = false;
	private int			m_count;
	private Action		m_callback;
	private bool		m_keep;

	void Update()
	{
		if (!m_play)
		{
			return;
		}
		m_count++;
		float t = Mathf.Min((float)m_count / MoveFrame, 1.0f);
		Vector2 ctrl = (m_from + m_aim) * 0.5f + new Vector2(0.0f, Curve);
		Vector2 pos = m_from * ((1 - t) * (1 - t)) + ctrl * (2 * t * (1 - t)) + m_aim * (t * t);
		transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
		if (t >= 1.0f)
		{
			m_play = false;
			gameObject.SetActive(false);
			Action callback = m_callback;
			if (!m_keep) m_callback = null;
			if (callback != null) callback();
		}
	}

	public void Play(Vector2 pos, Vector2 aim)
	{
		m_from = pos;
		m_aim = aim;
		m_count = 0;
		m_play = true;
		transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
		gameObject.SetActive(true);
	}

	/// <summary>keep: the callback stays set for later plays; otherwise it is called once.</summary>
	public void SetEndCallback(Action callback, bool keep)
	{
		m_callback = callback;
		m_keep = keep;
	}

	public void SetColor(Color col)
	{
		GetComponent<UIWidget>().color = col;
	}

	public bool IsPlay()
	{
		return m_play;
	}
}

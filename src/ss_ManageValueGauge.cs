using UnityEngine;
using System;

/// <summary>
/// A gauge value moving toward its aim by a speed a frame, drawn as a rate of its max.
/// AddValueLimitOver may go past the max: the gauge fills, calls the limit-over callback, starts
/// again from 0 and goes on with the rest.
/// </summary>
public class ss_ManageValueGauge : MonoBehaviour
{
	public delegate void FuncDrawGauge(float rate);

	/// <summary>Frames a move takes when no speed is given.</summary>
	public int				MoveFrame = 30;
	/// <summary>Holds the value where it is while set.</summary>
	public bool				Stop = false;

	private int				m_max = 1;
	private int				m_value;
	private int				m_aim;
	private int				m_over;
	private bool			m_wrap;
	private int				m_speed = 1;
	private FuncDrawGauge	m_call_draw;
	private Action			m_call_limit_over;
	private Action<GameObject> m_call_max;

	void Update()
	{
		if (Stop || m_value == m_aim)
		{
			return;
		}
		int prev = m_value;
		m_value = (m_value < m_aim) ? Mathf.Min(m_value + m_speed, m_aim) : Mathf.Max(m_value - m_speed, m_aim);
		Draw();

		if (m_value >= m_max && prev < m_max && m_call_max != null)
		{
			m_call_max(gameObject);
		}
		// A value added past (or exactly to) the max wraps: a full gauge counts as one limit over.
		if (m_value >= m_max && (m_over > 0 || m_wrap))
		{
			m_value = 0;
			SetAim(m_over);
			Draw();
			if (m_call_limit_over != null) m_call_limit_over();
		}
	}

	public void Setup(int max, int value)
	{
		m_max = max;
		m_value = value;
		m_aim = value;
		m_over = 0;
		m_wrap = false;
		Draw();
	}

	public void SetMax(int max)
	{
		m_max = max;
		SetAim(m_aim + m_over);
	}

	/// <summary>Moves toward aim, kept within 0..max; a speed of 0 or less spreads the move over MoveFrame.</summary>
	public void SetValue(int aim, int speed = 0)
	{
		m_aim = Mathf.Clamp(aim, 0, m_max);
		m_over = 0;
		m_wrap = false;
		SetSpeedFor(speed);
	}

	public void AddValueLimitOver(int add)
	{
		SetAim(m_aim + m_over + add);
		m_wrap = true;
		SetSpeedFor(0);
	}

	/// <summary>What is still to be added from the current value, past the max included.</summary>
	public int GetLimitOver()
	{
		return m_aim + m_over - m_value;
	}

	public float GetRate()
	{
		return (float)m_value / m_max;
	}

	public bool IsBusy()
	{
		return m_value != m_aim || m_over > 0;
	}

	public void SetSpeed(int speed)		{ m_speed = speed; }
	public int GetSpeed()				{ return m_speed; }

	public void SetCallDrawGauge(FuncDrawGauge func)
	{
		m_call_draw = func;
		Draw();
	}

	public void SetCallLimitOver(Action func)			{ m_call_limit_over = func; }
	public void SetMaxCallback(Action<GameObject> func)	{ m_call_max = func; }

	private void SetAim(int total)
	{
		m_aim = Mathf.Min(total, m_max);
		m_over = total - m_aim;
	}

	private void SetSpeedFor(int speed)
	{
		m_speed = (speed > 0) ? speed : Mathf.Max(Mathf.Abs(m_aim - m_value) / MoveFrame, 1);
	}

	private void Draw()
	{
		if (m_call_draw != null) m_call_draw(GetRate());
	}
}

using UnityEngine;

/// <summary>
/// A number that counts toward a set value by a speed a frame and hands its text to a draw callback.
/// </summary>
public class ss_ManageValueCounter : MonoBehaviour
{
	public delegate void FuncDrawLabel(string text);

	/// <summary>Frames a move takes when SetValue gets no speed.</summary>
	public int				MoveFrame = 30;

	private int				m_value;
	private int				m_aim;
	private int				m_speed = 1;
	private FuncDrawLabel	m_call_draw;

	void Update()
	{
		if (m_value != m_aim)
		{
			m_value = (m_value < m_aim) ? Mathf.Min(m_value + m_speed, m_aim) : Mathf.Max(m_value - m_speed, m_aim);
			Draw();
		}
	}

	public void Setup(int value)
	{
		m_value = value;
		m_aim = value;
		Draw();
	}

	/// <summary>A speed of 0 or less spreads the move over MoveFrame frames.</summary>
	public void SetValue(int aim, int speed = 0)
	{
		m_aim = aim;
		m_speed = (speed > 0) ? speed : Mathf.Max(Mathf.Abs(aim - m_value) / MoveFrame, 1);
	}

	public bool IsBusy()
	{
		return m_value != m_aim;
	}

	public void SetCallDrawLabel(FuncDrawLabel func)
	{
		m_call_draw = func;
		Draw();
	}

	private void Draw()
	{
		if (m_call_draw != null) m_call_draw(m_value.ToString());
	}
}

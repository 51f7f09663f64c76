using UnityEngine;

/// <summary>
/// The play clock of a puzzle stage: counts the game seconds down, can be stopped for a while by a
/// skill, and calls the finish callback at zero.
/// </summary>
public class PazzleTime : MonoBehaviour
{
	int m_game_sec;
	float m_passed_sec;
	int m_label_sec = -1;
	bool m_measure;
	bool m_finish;
	float m_stop_sec;
	System.Action m_func_finish;
	System.Action m_func_stop;

	PazzlePanelInfo m_info;
	PazzlePanelFront m_front;
	PazzleCutin m_cutin;

	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake()
	{
		m_info = FindObjectOfType<PazzlePanelInfo>();
		m_front = FindObjectOfType<PazzlePanelFront>();
		m_cutin = FindObjectOfType<PazzleCutin>();
	}

	//============================================================
	/// <summary>
	/// 固定更新: the stop runs out first, then the game seconds.
	/// </summary>
	//============================================================
	void FixedUpdate()
	{
		if( !IsPlay() || ss_u.GetPause() )
		{
			return;
		}

		if( m_stop_sec > 0f )
		{
			m_stop_sec -= Time.fixedDeltaTime;
			if( m_stop_sec <= 0f )
			{
				m_stop_sec = 0f;
				CallStopEnd();
			}
			return;
		}

		if( !IsBusy( false, true ) )
		{
			return;
		}

		m_passed_sec += Time.fixedDeltaTime;
		UpdateLabel();

		if( m_passed_sec >= m_game_sec )
		{
			m_finish = true;
			if( m_func_finish != null )
			{
				m_func_finish();
			}
		}
	}

	public void Init( int sec, System.Action func_finish )
	{
		m_game_sec = sec;
		m_passed_sec = 0f;
		m_measure = false;
		m_finish = false;
		m_stop_sec = 0f;
		m_func_finish = func_finish;
		m_label_sec = -1;
		UpdateLabel();
	}

	public void StartMeasure()
	{
		m_measure = true;
	}

	public void ChangeGameSec( int sec )
	{
		m_game_sec = sec;
		UpdateLabel();
	}

	public void AddGameSec( int sec )
	{
		m_game_sec += sec;
		UpdateLabel();
	}

	/// <summary>
	/// A stop still running ends early when another replaces it, so its callback fires unless the
	/// same callback is set again.
	/// </summary>
	public void SetStopSec( float sec, System.Action func )
	{
		if( m_func_stop != func )
		{
			CallStopEnd();
		}
		m_stop_sec = sec;
		m_func_stop = func;
	}

	public bool IsPlay()
	{
		return m_measure && !m_finish;
	}

	public bool IsMeasure()
	{
		return m_measure;
	}

	public bool IsStop()
	{
		return m_stop_sec > 0f;
	}

	/// <summary>
	/// True while play goes on: measuring, not finished, not paused. busy_in_stop keeps it true
	/// while the clock is stopped by a skill; option makes a playing cut-in hold it.
	/// </summary>
	public bool IsBusy( bool busy_in_stop, bool option = false )
	{
		if( !IsPlay() || ss_u.GetPause() )
		{
			return false;
		}
		if( !busy_in_stop && IsStop() )
		{
			return false;
		}
		if( option && m_cutin != null && m_cutin.IsPlay() )
		{
			return false;
		}
		return true;
	}

	void CallStopEnd()
	{
		System.Action func = m_func_stop;
		m_func_stop = null;
		if( func != null )
		{
			func();
		}
	}

	/// <summary>
	/// The seconds left, rounded up, go to the info panel; the front panel counts the last ones down.
	/// </summary>
	void UpdateLabel()
	{
		int sec = Mathf.Max( Mathf.CeilToInt( m_game_sec - m_passed_sec ), 0 );
		if( sec != m_label_sec )
		{
			m_label_sec = sec;
			m_info.UpdateLabelGameSec( sec );
			if( m_measure )
			{
				m_front.PlayCountDown( sec );
			}
		}
	}
}

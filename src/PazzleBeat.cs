using UnityEngine;

/// <summary>
/// The beat counter that ends play instead of the clock: counts beats of BeatSec up to BeatMax and
/// then calls the finish callback.
/// </summary>
public class PazzleBeat : MonoBehaviour
{
	int m_beat_count;
	int m_beat_max = 64;
	float m_beat_sec = 0.5f;
	float m_passed_sec;
	bool m_play;
	System.Action m_callback_finish;
	PazzlePanelInfo m_info;

	public int BeatCount { get { return m_beat_count; } }
	public int BeatMax { get { return m_beat_max; } }
	public float BeatSec { get { return m_beat_sec; } }

	void Awake()
	{
		m_info = FindObjectOfType<PazzlePanelInfo>();
	}

	void Start()
	{
		StartPlay( true );
	}

	void FixedUpdate()
	{
		if( !m_play || ss_u.GetPause() )
		{
			return;
		}

		m_passed_sec += Time.fixedDeltaTime;
		if( m_passed_sec >= m_beat_sec )
		{
			m_passed_sec -= m_beat_sec;
			m_beat_count++;
			UpdateLabel();
			if( m_beat_count >= m_beat_max )
			{
				m_play = false;
				if( m_callback_finish != null )
				{
					m_callback_finish();
				}
			}
		}
	}

	public void SetCallbackFinish( System.Action func )
	{
		m_callback_finish = func;
	}

	/// <summary>
	/// The setters take effect on the running count; flag restarts it from the first beat.
	/// </summary>
	public void SetBeatCount( int count, bool flag )
	{
		m_beat_count = count;
		Apply( flag );
	}

	public void SetBeatMax( int max, bool flag )
	{
		m_beat_max = max;
		Apply( flag );
	}

	public void SetBeatSec( float sec, bool flag )
	{
		m_beat_sec = sec;
		Apply( flag );
	}

	public void StartPlay( bool reset )
	{
		if( reset )
		{
			m_beat_count = 0;
			m_passed_sec = 0f;
		}
		m_play = true;
		UpdateLabel();
	}

	void Apply( bool flag )
	{
		if( flag )
		{
			StartPlay( true );
		}
		else
		{
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		m_info.UpdateLabelBeat( m_beat_count, m_beat_max );
	}
}

using UnityEngine;

/// <summary>
/// The beat counter that ends play instead of the clock: counts beats of BeatSec up to BeatMax and
/// then calls the finish callback.
/// </summary>
public class PazzleBeat : MonoBehaviour
{
	int m_beat_count;
	int m_beat_max;
	float m_beat_sec;
	System.Action m_callback_finish;

	public int BeatCount { get { return m_beat_count; } }
	public int BeatMax { get { return m_beat_max; } }
	public float BeatSec { get { return m_beat_sec; } }

	public void SetCallbackFinish( System.Action func )
	{
		m_callback_finish = func;
	}

	public void SetBeatCount( int count, bool flag )
	{
		throw new System.NotImplementedException( "PazzleBeat.SetBeatCount: beat count" );
	}

	public void SetBeatMax( int max, bool flag )
	{
		throw new System.NotImplementedException( "PazzleBeat.SetBeatMax: beat maximum" );
	}

	public void SetBeatSec( float sec, bool flag )
	{
		throw new System.NotImplementedException( "PazzleBeat.SetBeatSec: beat length" );
	}

	public void StartPlay( bool reset )
	{
		throw new System.NotImplementedException( "PazzleBeat.StartPlay: counting beats" );
	}
}

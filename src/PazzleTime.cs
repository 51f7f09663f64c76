using UnityEngine;

/// <summary>
/// The play clock of a puzzle stage: counts the game seconds down, can be stopped for a while by a
/// skill, and calls the finish callback at zero.
/// </summary>
public class PazzleTime : MonoBehaviour
{
	public void Init( int sec, System.Action func_finish )
	{
		throw new System.NotImplementedException( "PazzleTime.Init: setting up the clock" );
	}

	public void StartMeasure()
	{
		throw new System.NotImplementedException( "PazzleTime.StartMeasure: starting the clock" );
	}

	public void ChangeGameSec( int sec )
	{
		throw new System.NotImplementedException( "PazzleTime.ChangeGameSec: changing the limit" );
	}

	public void AddGameSec( int sec )
	{
		throw new System.NotImplementedException( "PazzleTime.AddGameSec: adding seconds" );
	}

	public void SetStopSec( float sec, System.Action func )
	{
		throw new System.NotImplementedException( "PazzleTime.SetStopSec: timed clock stop" );
	}

	public bool IsPlay()
	{
		throw new System.NotImplementedException( "PazzleTime.IsPlay: clock state" );
	}

	public bool IsMeasure()
	{
		throw new System.NotImplementedException( "PazzleTime.IsMeasure: clock state" );
	}

	public bool IsStop()
	{
		throw new System.NotImplementedException( "PazzleTime.IsStop: clock stop state" );
	}

	public bool IsBusy( bool busy_in_stop, bool option = false )
	{
		throw new System.NotImplementedException( "PazzleTime.IsBusy: play progress check" );
	}
}

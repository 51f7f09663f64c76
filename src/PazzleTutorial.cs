using UnityEngine;

/// <summary>
/// The in-play tutorial of a tutorial stage. While it shows, play input and the start wait hold.
/// </summary>
public class PazzleTutorial : MonoBehaviour
{
	/// <summary>
	/// Number 0 is not a tutorial stage and gives no tutorial.
	/// </summary>
	public static PazzleTutorial LoadData( int num, Transform parent )
	{
		if( num <= 0 )
		{
			return null;
		}
		throw new System.NotImplementedException( "PazzleTutorial.LoadData: loading the tutorial" );
	}

	public void Play( int num, System.Action func )
	{
		throw new System.NotImplementedException( "PazzleTutorial.Play: showing the tutorial" );
	}

	public bool IsBusy()
	{
		throw new System.NotImplementedException( "PazzleTutorial.IsBusy: tutorial state" );
	}
}

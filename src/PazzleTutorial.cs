using UnityEngine;

/// <summary>
/// The in-play tutorial of a tutorial stage: the pages of prefab Pazzle/Tutorial/PazzleTutorial_N,
/// shown by CommonTutorial. While it shows, play input and the start wait hold.
/// </summary>
public class PazzleTutorial : MonoBehaviour
{
	public CommonTutorial Tutorial;
	public CommonTutorialPageData[] PageArray;

	/// <summary>
	/// Number 0 is not a tutorial stage and gives no tutorial.
	/// </summary>
	public static PazzleTutorial LoadData( int num, Transform parent )
	{
		if( num <= 0 )
		{
			return null;
		}
		GameObject res = Resources.Load( "Pazzle/Tutorial/PazzleTutorial_" + num ) as GameObject;
		if( res == null )
		{
			ss_DebugLog.W( "No tutorial " + num, true );
			return null;
		}
		GameObject go = Instantiate( res, parent );
		return go.GetComponent<PazzleTutorial>();
	}

	public void Play( int num, System.Action func )
	{
		ss_DebugLog.I( "Pazzle tutorial " + num, true );
		Tutorial.Play( PageArray, func );
	}

	public bool IsBusy()
	{
		return Tutorial.IsBusy();
	}
}

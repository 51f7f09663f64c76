using UnityEngine;

/// <summary>
/// Runs the rhythm bonus stage on the object "RhythmAction": sets up and steps its scenes through
/// RhythmPart, RhythmEffect and RhythmCharaAnim, and passes taps on to the judged part.
/// </summary>
public class RhythmAction : MonoBehaviour
{
	/// <summary>
	/// RhythmPart applies its combo bonus rates only when this is on.
	/// </summary>
	public bool CombEnable;

	public void Init( int music_no, RhythmPart.LuckyStarT[] lucky_stars )
	{
		throw new System.NotImplementedException( "RhythmAction.Init: setting up the rhythm scenes" );
	}

	public void StartRhythmAction()
	{
		throw new System.NotImplementedException( "RhythmAction.StartRhythmAction: starting the rhythm scenes" );
	}

	public void UpdateSub( float delta_time )
	{
		throw new System.NotImplementedException( "RhythmAction.UpdateSub: stepping the rhythm scenes" );
	}

	public void PressScreen()
	{
		throw new System.NotImplementedException( "RhythmAction.PressScreen: tap on the rhythm scene" );
	}

	public bool IsFinishRhythmAction()
	{
		throw new System.NotImplementedException( "RhythmAction.IsFinishRhythmAction: end check" );
	}
}

using UnityEngine;

/// <summary>
/// Runs the rhythm bonus stage on the object "RhythmAction": sets up and steps its scene through
/// RhythmPart, RhythmEffect and RhythmCharaAnim, and passes taps on to the judged part.
/// The bonus plays the final scene from the top of the song.
/// </summary>
public class RhythmAction : MonoBehaviour
{
	/// <summary>
	/// RhythmPart applies its combo bonus rates only when this is on.
	/// </summary>
	public bool CombEnable;

	const RhythmPart.SceneT	SCENE = RhythmPart.SceneT.FINAL;

	RhythmPart		m_part;
	RhythmEffect	m_effect;
	RhythmCharaAnim	m_chara;
	RhythmSound		m_sound;
	bool			m_start;

	//-----------------------------------------------------------
	void Awake()
	{
		GameObject main = GameObject.Find( "Main" );
		m_part		= GetComponent< RhythmPart >();
		m_effect	= main.GetComponent< RhythmEffect >();
		m_chara		= main.GetComponent< RhythmCharaAnim >();
		m_sound		= main.GetComponent< RhythmSound >();
	}

	//-----------------------------------------------------------
	public void Init( int music_no, RhythmPart.LuckyStarT[] lucky_stars )
	{
		m_start = false;

		// The part reads the tempo first; the effects and character moves are timed by it.
		m_part.Init();
		m_part.InitScene( music_no, SCENE, lucky_stars[(int)SCENE], 0.0f );

		m_effect.Init();
		m_effect.InitFix( music_no, SCENE );
		m_effect.InitScene( music_no, SCENE, 0.0f );

		m_chara.Init();
		m_chara.InitIntro( music_no, SCENE, 0.0f );
		m_chara.InitScene( music_no, SCENE, 0.0f );
	}

	//-----------------------------------------------------------
	public void StartRhythmAction()
	{
		// The song plays once: RhythmMain waits for it to end before the finish check.
		m_sound.EnableLoopBgm( 0, false );

		m_part.StartRhythmPart( SCENE );
		m_effect.StartRhythmPart( SCENE );
		m_chara.StartIntroPart( SCENE );
		m_chara.StartRhythmPart( SCENE );
		m_start = true;
	}

	//-----------------------------------------------------------
	public void UpdateSub( float delta_time )
	{
		if( m_start ){
			m_part.UpdateSub( delta_time );
			m_effect.UpdateSub( delta_time );
			m_chara.UpdateSub( delta_time );
		}
	}

	//-----------------------------------------------------------
	public void PressScreen()
	{
		m_part.PressScreen();
	}

	//-----------------------------------------------------------
	public bool IsFinishRhythmAction()
	{
		return m_start && !m_part.ExecRhythm;
	}
}

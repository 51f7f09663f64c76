/*
 * Runs one play of the rhythm game. It wires the sound, meter and action components, sets
 * textures, fades in, starts the BGM and the action, then steps a small state machine each frame
 * until the action reports it has finished. Play starts from Start when no SceneGame exists, or
 * from OnEnable on later activations when one does. At the end, it either hands the score to
 * SceneGameResult and activates GameResult, or fades out and leaves. Exit blocks taps and the
 * state machine before the fade-in ends and after leaving starts.
 */
#pragma warning disable 0108

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RhythmMain : MonoBehaviour
{
	/// <summary>
	/// Static so the chosen song survives scene loads; when DebugBgm is set, Start replaces it with
	/// DebugMusicIdx.
	/// </summary>
	public static int		MusicIdx = 1;

	public int				DebugMusicIdx = 1;
	public bool				SceneFinalOnly = true;

	public bool				DebugBgm;
	public GameObject		AudioListenerAddObj;

	public GameObject		BonusStart;
	public GameObject		BackButton;
	public GameObject		AutoButton;
	public GameObject[]		CharaObj;
	public GameObject		BgBack;
	public GameObject		BgFront;
	public GameObject		SoundTitle;

	public	RhythmPart.LuckyStarT[] LuckyStars	= new RhythmPart.LuckyStarT[(int)RhythmPart.SceneT.MAX];

	/// <summary>
	/// Starts true, so taps and Mainproc are ignored until StartScene finishes its fade-in.
	/// </summary>
	private bool			Exit	= true;

	private enum NextScene
	{
		Back,
		Forward,
	};

	ss_SceneManager m_scene_mana;
	SceneGame		m_game;
	bool			m_start_call;

	RhythmSound			RSound;
	RhythmMeter			RMeter;
	RhythmAction		RAction;

	TweenAlpha			BackBgTween;
	TweenPosition		FrontBgTween;

	private float DeltaTime;
	/// <summary>
	/// Current step of Mainproc: 0 waits for the BGM to start, 1 for it to stop, 2 for the action
	/// to finish, and 3 idles.
	/// </summary>
	private int		ProcCnt;

	//-----------------------------------------------------------
	void Awake()
	{

		m_scene_mana = GameObject.FindObjectOfType<ss_SceneManager >();
		m_game = FindObjectOfType<SceneGame>();

		RSound		  = GetComponent<RhythmSound>();
		RMeter		  = GetComponent<RhythmMeter>();
		RAction		  = GameObject.Find("RhythmAction").GetComponent< RhythmAction >();

		BackBgTween	 = BgBack.GetComponent< TweenAlpha >();
		FrontBgTween = BgFront.GetComponent< TweenPosition >();

		// Adds a listener only when the scene has none, so the BGM can be heard when this scene
		// runs alone.
		AudioListener al = FindObjectOfType<AudioListener>();
		if( al == null ){
			AudioListenerAddObj.AddComponent<AudioListener>();
		}
	}

	//-----------------------------------------------------------
	void Start()
	{
		if( DebugBgm ){
			MusicIdx = DebugMusicIdx;
		}
		print( "MusicIdx=" + MusicIdx );

		RSound.Init();
		RSound.ClipBgm[0].Clip = CommonResourceLoad.LoadBgmRhythm( MusicIdx );
	
		// Without SceneGame, the scene runs on its own and starts at once; with it, the first play
		// waits for OnEnable.
		if( m_game == null ){
			//リソースを開放
			Resources.UnloadUnusedAssets();

			//乱数初期化
			UnityEngine.Random.seed = System.DateTime.Now.Millisecond;

			//シーンに入った直後の処理
			StartCoroutine(StartScene());
		}

		// OnEnable runs before Start on first activation, so this flag keeps it from starting a
		// play before Start has loaded the song.
		m_start_call = true;
	}

	void OnEnable() {
		if( m_start_call ){
			if( m_game != null ){
				// After an earlier play the steps start over and the unloaded song is loaded
				// again; the first play uses the song that Start loaded.
				if( ProcCnt != 0 ){
					ProcCnt = 0;
					RSound.ClipBgm[0].Clip = CommonResourceLoad.LoadBgmRhythm( MusicIdx );
				}
				StartCoroutine(StartScene());
			}
		}
	}

	//-----------------------------------------------------------
	/**
	 * @brief	シーン開始
	 */
	//-----------------------------------------------------------
	private IEnumerator StartScene()
	{

		// When hosted by SceneGame, the PazzleGame scene is deactivated while this one plays.
		if( m_game )
		{
			m_game.SetSceneActive( "PazzleGame",false );
		}


		RMeter.Init();

		if( DebugBgm ){
			BackButton.SetActive( true );
			AutoButton.SetActive( true );
		}
		else{
			BackButton.SetActive( false );
			AutoButton.SetActive( false );
		}

		// Init
		RAction.Init( MusicIdx, LuckyStars );

		//背景設定
		SetBg();

		SetSoundTitle();
		SetCharaTexture();


		//フェードイン
		ss_uo.FadeIn();
		// Nothing else starts until the fade-in completes.
		while (ss_uo.IsFade())
		{
			yield return null;
		}

		// BG
		BackBgTween.enabled				= true;
		BackBgTween.ResetToBeginning();
		FrontBgTween.enabled			= true;
		FrontBgTween.ResetToBeginning();

		// Sound
		RSound.InitPlayRhythmSe();
		RSound.PlayBgm( 0, 0 );

		if( SceneFinalOnly ){
			RMeter.SetBgmDuration( 0.0f );
		}
		else{
			RMeter.SetBgmDuration( 0.0f );
		}

		RAction.StartRhythmAction();

		// Cleared only after the BGM and the action have started, so taps and Mainproc begin
		// together.
		Exit	= false;
	}

	private void SetBg()
	{
		BgBack.GetComponent<UITexture>().mainTexture		= CommonResourceLoad.LoadTextureRhythmBg( "twinkleribbon_back" );
		BgFront.GetComponent<UITexture>().mainTexture		= CommonResourceLoad.LoadTextureRhythmBg( "twinkleribbon_front" );
	}
	private void SetSoundTitle()
	{
		// Example: MusicIdx 7 loads SoundTitle_007.
		SoundTitle.GetComponent<UITexture>().mainTexture		= CommonResourceLoad.LoadTextureRhythmSoundTitle( "SoundTitle_" + MusicIdx.ToString( "d03" ));

	}

	private void SetCharaTexture()
	{
		CharacterTeamData team_data = CharacterData.Instance.GetSelectTeam();

		// CharaObj needs at least MEMBER_COUNT entries, one per member of the selected team's
		// deck.
		for( int i=0; i<CharacterTeamData.MEMBER_COUNT; i++ ){
			UITexture tex = CharaObj[i].GetComponent< UITexture >();
			tex.mainTexture	= team_data.Deck[i].LoadTexWhole();
		}
	}

	//-----------------------------------------------------------
	void Update()
	{
		DeltaTime	= Time.deltaTime;

		if( Exit == false ){
			if( Input.GetMouseButtonDown(0) ){
				RAction.PressScreen();
			}
		}

		// The meter and action update every frame, even while Exit is true, so they keep running
		// during fades.
		RMeter.UpdateSub( DeltaTime );

		RAction.UpdateSub( DeltaTime );

		if( Exit == false ){
			Mainproc();
		}
	}
	//-----------------------------------------------------------
	void Mainproc()
	{
		switch( ProcCnt )
		{
			case 0:
				if( RSound.IsPlayBgm(0)){
					// Shown once, on the first frame the BGM reports playing.
					BonusStart.SetActive( true );
					ProcCnt++;
				}
				break;
	
			case 1:
				if( RSound.IsPlayBgm(0) == false ){
					ProcCnt++;
				}
				break;

			case 2:
				if( RAction.IsFinishRhythmAction() == true ){

					if( m_game != null ){
						// Unloads the BGM before handing over; OnEnable reloads it on the next
						// play because ProcCnt is then non-zero.
						CommonResourceLoad.UnloadBgmRhythm();
						SceneGameResult	result = GameObject.FindObjectOfType<SceneGameResult>();
						RhythmPart	part	= RAction.GetComponent<RhythmPart>();

						result.SetBonus( part.GetScore(), part.FinishBonusPerfect );
						m_game.SetSceneActive( "GameResult", true );
					}
					else{
						// Without SceneGame, leaves through ExitScene, which sets Exit and so
						// stops Mainproc.
						StartCoroutine(ExitScene(NextScene.Back));
					}

					// Moving to 3 makes the finish handling run only once.
					ProcCnt++;
				}
				break;

			case 3:
				break;
		}
	}


	//-----------------------------------------------------------
	private IEnumerator ExitScene( NextScene next_scene )
	{
		// Set first so taps and the return button are ignored during the fade-out.
		Exit	= true;

		//フェードアウトして前のシーンに戻る
		RSound.StopBgm( 0 );
		ss_uo.Fade();
		while( ss_uo.IsFade()){
			yield return null;
		}

		CommonResourceLoad.UnloadBgmRhythm();

		switch (next_scene)
		{
			case NextScene.Back:
			{
				// With an ss_SceneManager present, returns through SceneGameResult; otherwise
				// loads the Boot scene.
				if( m_scene_mana ) {
					SceneGameResult.LoadSceneBack( false );
				}else{
					SceneManager.LoadScene( "Boot" );
				}
				break;
			}

		}
	}

	//-----------------------------------------------------------
	public void OnPressScreen()
	{
		if( Exit == false ){
			RAction.PressScreen();
		}
	}

	//-----------------------------------------------------------
	public void OnTweenFinish( GameObject obj )
	{
		// Hides the object that finished its tween.
		obj.SetActive( false );
	}

	//-----------------------------------------------------------
	public void OnClickReturn()
	{
		if( Exit == false ){
			//シーンを戻る
			StartCoroutine(ExitScene(NextScene.Back));
		}
	}
}

/*
 * Drives tweens on three character textures from beat-timed rows in a music's score files. Init
 * must run first: it allocates the per-scene and intro cue lists and caches each character's tween
 * components. InitScene and InitIntro then parse the CSV text into AnimeT cues, each with an
 * absolute BGM time. StartRhythmPart or StartIntroPart arms playback. Each UpdateSub call compares
 * the BGM play time against the cues and hands every due one to StartTween once, guarded by its
 * Exec flag and a per-character cursor.
 */
#pragma warning disable 0108

using System;
using System.Collections.Generic;
using UnityEngine;

public class RhythmCharaAnim : MonoBehaviour
{
	/// <summary>
	/// Expected to hold at least Cnt objects in CharaT order. Init reads entries 0 to 2, and each
	/// needs a UITexture plus the three tween components that StartTween drives.
	/// </summary>
	public GameObject[] Charas;
	/// <summary>
	/// Index order for Charas and the second index of Animes; each per-character array has Cnt
	/// slots.
	/// </summary>
	private enum CharaT
	{
		Left			= 0,
		Center			= 1,
		Right			= 2,
		Cnt,
	}

	/// <summary>
	/// Per-character components filled once by Init, so StartTween does no component lookups per
	/// cue.
	/// </summary>
	class ObjTweenT
	{
		public Transform	Obj;
		public UITexture	Texture;
		public TweenPosition	Pos;
		public TweenScale		Scale;
		public TweenRotation	Rot;
	}
	ObjTweenT[] ObjTween = new ObjTweenT[(int)CharaT.Cnt];

	/// <summary>
	/// One timed cue for one character. Pos and Rot are offsets added to the current transform,
	/// while Scale is an absolute target. A zero time skips that channel. ExecTime is on the same
	/// clock as RSound.GetPlayTimeBgm, and Exec marks a cue already started.
	/// </summary>
	class AnimeT
	{
		public Vector3				Pos			= Vector3.zero;
		public float				PosTime;

		public Vector3				Scale		= Vector3.one;
		public float				ScaleTime;

		public Vector3				Rot			= Vector3.zero;
		public float				RotTime;

		public int					Depth;

		public float				ExecTime;
		public bool					Exec;
	}
	/// <summary>
	/// Indexed [scene, character]; the scene index is the SceneT value cast to int.
	/// </summary>
	List<AnimeT>[,] Animes = new List<AnimeT>[(int)RhythmPart.SceneT.MAX, (int)CharaT.Cnt];
	/// <summary>
	/// One cue list per character for the intro, kept apart from Animes and not split by scene.
	/// </summary>
	List<AnimeT>[]	IntroAnimes = new List<AnimeT>[(int)CharaT.Cnt];

	/// <summary>
	/// Count of cues already started per character. Cues are stored in ExecTime order, so this is
	/// also the index of the first pending one, and UpdateSub starts its scan there.
	/// </summary>
	int[] AnimeExecIdx = new int[(int)CharaT.Cnt];
	int[] IntroAnimeExecIdx = new int[(int)CharaT.Cnt];
	
	/// <summary>
	/// Stays MAX until StartRhythmPart sets a real scene; UpdateSub only indexes Animes with it
	/// once ExecRhythm is true.
	/// </summary>
	RhythmPart.SceneT	NowScene = RhythmPart.SceneT.MAX;
	RhythmSound			RSound;
	RhythmPart			RPart;

	bool		ExecRhythm;
	bool		ExecIntro;

	//-----------------------------------------------------------
	void Awake()
	{
		RSound		= GetComponent< RhythmSound >();
		// Looked up by name, so the scene must contain an object called RhythmAction with a
		// RhythmPart. It supplies the measure and beat timings used while parsing.
		RPart		= GameObject.Find( "RhythmAction" ).GetComponent< RhythmPart >();
	}

	//-----------------------------------------------------------
	public void Init()
	{
		for( int i = 0; i < (int)RhythmPart.SceneT.MAX; ++i )
		{
			for( int j = 0; j < (int)CharaT.Cnt; ++j )
			{
				// Fresh lists here mean that calling Init again drops every cue read so far.
				Animes[i,j] = new List<AnimeT>();
			}
		}
		for( int i = 0; i < (int)CharaT.Cnt; ++i )
		{
			IntroAnimes[i] = new List<AnimeT>();
		}


		for( int i = 0; i < (int)CharaT.Cnt; ++i )
		{
			ObjTweenT tw = new ObjTweenT();
			tw.Obj		= Charas[i].transform;
			tw.Texture	= Charas[i].GetComponent<UITexture>();

			tw.Pos		= Charas[i].GetComponent<TweenPosition>();
			tw.Scale	= Charas[i].GetComponent<TweenScale>();
			tw.Rot		= Charas[i].GetComponent<TweenRotation>();
			ObjTween[i] = tw;
		}
	}

	//-----------------------------------------------------------
	public void InitScene( int music_no, RhythmPart.SceneT scene, float start_time )
	{
		// Builds the score name from a scene prefix plus the two-digit music number. For example,
		// music 7 in DANCE gives rhythm_game07_00_seq. A scene outside the three cases gets no
		// prefix.
		string csv_file_id = string.Empty;

		switch( scene ){
			case RhythmPart.SceneT.DANCE:
				csv_file_id += "rhythm_game";
				break;
			case RhythmPart.SceneT.RUNWAY:
				csv_file_id += "rw_rhythm_game";
				break;
			case RhythmPart.SceneT.FINAL:
				csv_file_id += "fn_rhythm_game";
				break;
		}
		csv_file_id += music_no.ToString("d02") + "_00_seq";

		CsvReader csv = new CsvReader();
		if( csv.Open( CommonResourceLoad.LoadTextRhythmScore( music_no, csv_file_id ))){

			// Skips header lines until one whose first column starts with '*'. The break leaves
			// the reader on that marker line, so the three NextLine calls below step past it and
			// two more lines before the first data row. Without a marker, the loop stops at end of
			// file.
			while( true ){
				string key = csv.GetItem<string>();
				if( !string.IsNullOrEmpty( key ))
				{
					if( key[0] == '*' ){
						break;
					}
				}

				csv.NextLine();
				if( csv.IsEOF()){
					break;
				}
			}
		
			csv.NextLine();
			csv.NextLine();
			csv.NextLine();

			// Cue times start two measures after start_time. Example: start_time 1.0 and
			// GetMeasureTime() 2.0 give 5.0. With GetBeatParMeasureTime() at 0.5, the fifth data
			// row (cnt 4) then fires at 4 × 0.5 + 5.0 = 7.0.
			start_time += RPart.GetMeasureTime() * 2.0f;

			// cnt counts every data row, including rows that add no cue, so each row is one step
			// of GetBeatParMeasureTime() on the timeline.
			int cnt = 0;
			do{

				float[] posX = new float[(int)CharaT.Cnt];
				float[] posY = new float[(int)CharaT.Cnt];
				float[] scale = new float[(int)CharaT.Cnt];
				float[] rot = new float[(int)CharaT.Cnt];

				int[] pos_time = new int[(int)CharaT.Cnt];
				int[] scale_time = new int[(int)CharaT.Cnt];
				int[] rot_time = new int[(int)CharaT.Cnt];
				int[] depth = new int[(int)CharaT.Cnt];

				// These columns are read and dropped only so that the following reads land on the
				// character columns.
				csv.GetItem<int>();		// Measure No

				csv.GetItem<int>();		// Action bar Count
				csv.GetItem<int>();		// Action bar Start
				csv.GetItem<int>();		// Action bar Time

				csv.GetItem<int>();		// Charm bar Count
				csv.GetItem<int>();		// Charm bar Start
				csv.GetItem<int>();		// Charm bar Time
				csv.GetItem<int>();		// Charm bar Point

				for( int i=0; i<2; i++ ){
					csv.GetItem<string>();		// Effect Name
					csv.GetItem<float>();		// Effect Pos X
					csv.GetItem<float>();		// Effect Pos Y
					csv.GetItem<float>();		// Effect Pos Z
					csv.GetItem<float>();		// Effect Scale
					csv.GetItem<string>();		// Effect Depth
				}

				// Eight columns per character, in Left, Center, Right order: X and Y offset, move
				// time, scale, scale time, Z rotation, rotation time, depth.
				for( int i=0; i<(int)CharaT.Cnt; i++ ){
					posX[i] = csv.GetItem<float>();
					posY[i] = csv.GetItem<float>();
					pos_time[i] = csv.GetItem<int>();
					scale[i] = csv.GetItem<float>();
					scale_time[i] = csv.GetItem<int>();
					rot[i] = csv.GetItem<float>();
					rot_time[i] = csv.GetItem<int>();
					depth[i] = csv.GetItem<int>();
					// A cue is kept only if some time or the depth is non-zero. An offset, scale
					// or angle given with zero times and zero depth is discarded, since StartTween
					// would do nothing with it.
					bool ok = false;
					if( pos_time[i] != 0 ) ok = true;
					if( scale_time[i] != 0 ) ok = true;
					if( rot_time[i] != 0 ) ok = true;
					if( depth[i] != 0 ) ok = true;

					if( ok ){
						AnimeT anime	= new AnimeT();
						anime.Pos		= new Vector3( posX[i], posY[i], 0 );
						// Times in the file count steps of GetBeatParMeasureTime(). For example, 2
						// with a value of 0.5 gives a tween duration of 1.0.
						anime.PosTime	= pos_time[i]	* RPart.GetBeatParMeasureTime();
						anime.Scale		= new Vector3( scale[i], scale[i], scale[i] );
						anime.ScaleTime	= scale_time[i]	* RPart.GetBeatParMeasureTime();
						anime.Rot		= new Vector3( 0, 0, rot[i] );
						anime.RotTime	= rot_time[i]	* RPart.GetBeatParMeasureTime();
						anime.Depth		= depth[i];

						anime.ExecTime	= cnt * RPart.GetBeatParMeasureTime() + start_time;
						Animes[(int)scene, i].Add( anime );
					}
				}

				cnt++;
				csv.NextLine();
			} while(!csv.IsEOF());
		}
		else{
			// A missing file only prints a message and leaves the lists empty, so this scene has
			// no character cues.
			print( csv_file_id + ".txt nothing!" );
		}
	}

	//-----------------------------------------------------------
	public void InitIntro( int music_no, RhythmPart.SceneT scene, float start_time )
	{
		string csv_file_id = string.Empty;

		switch( scene ){
			case RhythmPart.SceneT.DANCE:
				csv_file_id += "rhythm_game";
				break;
			case RhythmPart.SceneT.RUNWAY:
				csv_file_id += "rw_rhythm_game";
				break;
			case RhythmPart.SceneT.FINAL:
				csv_file_id += "fn_rhythm_game";
				break;
		}
		// Same naming as InitScene, with an _intro suffix and the same header scan.
		csv_file_id += music_no.ToString("d02") + "_00_intro";

		CsvReader csv = new CsvReader();
		if( csv.Open( CommonResourceLoad.LoadTextRhythmScore( music_no, csv_file_id ))){

			while( true ){
				string key = csv.GetItem<string>();
				if( !string.IsNullOrEmpty( key ))
				{
					if( key[0] == '*' ){
						break;
					}
				}

				csv.NextLine();
				if( csv.IsEOF()){
					break;
				}
			}
		
			csv.NextLine();
			csv.NextLine();
			csv.NextLine();

			// Unlike InitScene, no two-measure lead is added, so row 0 fires at start_time itself.
			int cnt = 0;
			do{

				float[] posX = new float[(int)CharaT.Cnt];
				float[] posY = new float[(int)CharaT.Cnt];
				float[] scale = new float[(int)CharaT.Cnt];
				float[] rot = new float[(int)CharaT.Cnt];

				int[] pos_time = new int[(int)CharaT.Cnt];
				int[] scale_time = new int[(int)CharaT.Cnt];
				int[] rot_time = new int[(int)CharaT.Cnt];
				int[] depth = new int[(int)CharaT.Cnt];

				// Intro rows carry only the measure and beat numbers before the same eight
				// character columns.
				csv.GetItem<int>();		// Measure No
				csv.GetItem<int>();		// Beat No

				for( int i=0; i<(int)CharaT.Cnt; i++ ){
					posX[i] = csv.GetItem<float>();
					posY[i] = csv.GetItem<float>();
					pos_time[i] = csv.GetItem<int>();
					scale[i] = csv.GetItem<float>();
					scale_time[i] = csv.GetItem<int>();
					rot[i] = csv.GetItem<float>();
					rot_time[i] = csv.GetItem<int>();
					depth[i] = csv.GetItem<int>();
					bool ok = false;
					if( pos_time[i] != 0 ) ok = true;
					if( scale_time[i] != 0 ) ok = true;
					if( rot_time[i] != 0 ) ok = true;
					if( depth[i] != 0 ) ok = true;

					if( ok ){
						AnimeT anime	= new AnimeT();
						anime.Pos		= new Vector3( posX[i], posY[i], 0 );
						anime.PosTime	= pos_time[i]	* RPart.GetBeatParMeasureTime();
						anime.Scale		= new Vector3( scale[i], scale[i], scale[i] );
						anime.ScaleTime	= scale_time[i]	* RPart.GetBeatParMeasureTime();
						anime.Rot		= new Vector3( 0, 0, rot[i] );
						anime.RotTime	= rot_time[i]	* RPart.GetBeatParMeasureTime();
						anime.Depth		= depth[i];

						anime.ExecTime	= cnt * RPart.GetBeatParMeasureTime() + start_time;
						IntroAnimes[i].Add( anime );
					}
				}

				cnt++;
				csv.NextLine();
			} while(!csv.IsEOF());
		}
		else{
			print( csv_file_id + ".txt nothing!" );
		}
	}

	//-----------------------------------------------------------
	public void StartRhythmPart( RhythmPart.SceneT scene )
	{
		// Rewinds each character's cursor to the first cue before enabling the check in UpdateSub.
		NowScene = scene;
		for( int i = 0; i < (int)CharaT.Cnt; ++i )
		{
			AnimeExecIdx[i] = 0;
		}

		ExecRhythm	= true;
	}

	//-----------------------------------------------------------
	public void StartIntroPart( RhythmPart.SceneT scene )
	{
		// The scene argument is not used: intro cues are shared across scenes, and the intro
		// cursors are not rewound here.
		ExecIntro	= true;
	}

	//-----------------------------------------------------------
	/**
	 * @brief	更新処理
	 */
	//-----------------------------------------------------------
	public void UpdateSub( float delta_time )
	{
		// One clock drives both lists: the play time of BGM track 0, compared against each cue's
		// ExecTime.
		float play_time = RSound.GetPlayTimeBgm( 0 );

		if( ExecRhythm )
		{
			for( int i=0; i<(int)CharaT.Cnt; i++ )
			{
				List< AnimeT > Anime = Animes[(int)NowScene,i];
				// The scan runs to the end of the list instead of stopping at the first pending
				// cue. When several cues fall due in one frame, all start in list order, and each
				// StartTween call overwrites the tween settings left by the one before.
				for( int j=AnimeExecIdx[i]; j<Anime.Count; j++ )
				{
					if( Anime[j].Exec == false ){
						if( Anime[j].ExecTime <= play_time ){
							Anime[j].Exec = true;
							StartTween( i, Anime[j] );
							AnimeExecIdx[i]++;
						}
					}
				}
			}
		}

		if( ExecIntro )
		{
			for( int i=0; i<(int)CharaT.Cnt; i++ )
			{
				List< AnimeT > Anime = IntroAnimes[i];
				for( int j=IntroAnimeExecIdx[i]; j<Anime.Count; j++ )
				{
					if( Anime[j].Exec == false ){
						if( Anime[j].ExecTime <= play_time ){
							Anime[j].Exec = true;
							StartTween( i, Anime[j] );
							IntroAnimeExecIdx[i]++;
						}
					}
				}
			}
		}
	}

	//-----------------------------------------------------------
	void StartTween( int chara_no, AnimeT anime )
	{
		// Position is relative: the tween runs from where the character is now to that point plus
		// the cue's offset, so successive cues accumulate.
		if( anime.PosTime != 0.0f )
		{
			Vector3 now_pos = ObjTween[chara_no].Obj.localPosition;

			ObjTween[chara_no].Pos.enabled	= true;
			ObjTween[chara_no].Pos.from		= now_pos;
			ObjTween[chara_no].Pos.to		= now_pos + anime.Pos;
			ObjTween[chara_no].Pos.duration	= anime.PosTime;
			// Restarts the tween from its beginning with the new from, to and duration.
			ObjTween[chara_no].Pos.ResetToBeginning();
		}

		if( anime.ScaleTime != 0.0f )
		{
			Vector3 now_scale = ObjTween[chara_no].Obj.localScale;

			ObjTween[chara_no].Scale.enabled	= true;
			ObjTween[chara_no].Scale.from		= now_scale;
			// Scale is absolute: the target is the cue's uniform scale, not a change from the
			// current one.
			ObjTween[chara_no].Scale.to			= anime.Scale;
			ObjTween[chara_no].Scale.duration	= anime.ScaleTime;
			ObjTween[chara_no].Scale.ResetToBeginning();
		}
		if( anime.RotTime != 0.0f )
		{
			Vector3 now_rot = ObjTween[chara_no].Obj.localEulerAngles;

			ObjTween[chara_no].Rot.enabled	= true;
			ObjTween[chara_no].Rot.from		= now_rot;
			// Rotation adds the cue's angle about Z to the current Euler angles. For example, 30
			// from a current 10 ends at 40.
			ObjTween[chara_no].Rot.to		= now_rot + anime.Rot;
			ObjTween[chara_no].Rot.duration	= anime.RotTime;
			ObjTween[chara_no].Rot.ResetToBeginning();
		}

		// depthの再設定
		if( anime.Depth >= 1 && anime.Depth <= 3 )
		{
			ObjTween[chara_no].Texture.depth	= anime.Depth - 1;
		}
	}
}

/*
 * Places effect objects loaded from Resources under three layer roots, driven by a music's score
 * files. Init allocates the per-scene lists. InitFix reads the fixed-effect file and instantiates
 * its effects visible at once. InitScene reads the effect columns of the sequence file and
 * instantiates those effects hidden, each with a BGM time. After StartRhythmPart, UpdateSub shows
 * each hidden effect once the BGM play time reaches it.
 */
#pragma warning disable 0108

using System;
using System.Collections.Generic;
using UnityEngine;

public class RhythmEffect : MonoBehaviour
{
	/// <summary>
	/// One effect entry. Depth picks the layer root, and DspTime, set only for sequence entries, is
	/// when UpdateSub activates it.
	/// </summary>
	class EffectT
	{
		public float			DspTime;
		public bool				Disped;

		public GameObject		Obj;
		public string			Id			= string.Empty;

		public Vector3			Pos			= Vector3.zero;
		public float			Scale		= 1.0f;

		public int				Depth		= 1;
	}
	List<EffectT>[]		EffectsFix	= new List<EffectT>[(int)RhythmPart.SceneT.MAX];
	List<EffectT>[]		Effects		= new List<EffectT>[(int)RhythmPart.SceneT.MAX];

	RhythmPart.SceneT	NowScene = RhythmPart.SceneT.MAX;
	RhythmSound			RSound;
	RhythmPart			RPart;

	/// <summary>
	/// Back, middle and front parents, indexed by an effect's clamped Depth minus one.
	/// </summary>
	Transform[]			Roots		= new Transform[3];

	bool		ExecRhythm;

	//-----------------------------------------------------------
	void Awake()
	{
		Roots[0]	= GameObject.Find("3D Effect Back").transform;
		Roots[1]	= GameObject.Find("3D Effect Middle").transform;
		Roots[2]	= GameObject.Find("3D Effect Front").transform;
		RSound		= GetComponent< RhythmSound >();
		RPart		= GameObject.Find( "RhythmAction" ).GetComponent< RhythmPart >();
	}

	//-----------------------------------------------------------
	public void Init()
	{
		// Must run before InitFix or InitScene, which add to these lists.
		for( int i=0; i<(int)RhythmPart.SceneT.MAX; i++ ){
			EffectsFix[i] = new List<EffectT>();
			Effects[i]	 = new List<EffectT>();
		}
	}
	//-----------------------------------------------------------
	public void InitFix( int music_no, RhythmPart.SceneT scene )
	{
		ReadFixData( music_no, scene );
		CreateEffects( scene, EffectsFix[(int)scene], true );
	}
		
	//-----------------------------------------------------------
	public void InitScene( int music_no, RhythmPart.SceneT scene, float start_time )
	{
		ReadSequenceData( music_no, scene, start_time );
		CreateEffects( scene, Effects[(int)scene], false );
	}

	//-----------------------------------------------------------
	void ReadFixData( int music_no, RhythmPart.SceneT scene )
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
		csv_file_id += music_no.ToString("d02") + "_00_fix_eff";

		CsvReader csv = new CsvReader();
		if( csv.Open( CommonResourceLoad.LoadTextRhythmScore( music_no, csv_file_id ))){

			// Skips a single header line; this file has no '*' marker scan.
			csv.NextLine();

			do{

				// The first column only gates the row: an empty one skips it. The effect name
				// comes from the second column.
				string id = csv.GetItem<string>();
				if( !string.IsNullOrEmpty( id ))
				{
					EffectT eff = new EffectT();
					eff.Id		= csv.GetItem<string>();
					eff.Pos.x	= csv.GetItem<float>();
					eff.Pos.y	= csv.GetItem<float>();
					eff.Pos.z	= csv.GetItem<float>();
					eff.Scale	= csv.GetItem<float>();
					eff.Depth	= csv.GetItem<int>();

					EffectsFix[(int)scene].Add( eff );

				}

				csv.NextLine();
			} while(!csv.IsEOF());
		}
		else{
			print( csv_file_id + ".txt nothing!" );
		}
	}

	//-----------------------------------------------------------
	void ReadSequenceData( int music_no, RhythmPart.SceneT scene, float start_time )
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
		csv_file_id += music_no.ToString("d02") + "_00_seq";

		CsvReader csv = new CsvReader();
		if( csv.Open( CommonResourceLoad.LoadTextRhythmScore( music_no, csv_file_id ))){

			// Same marker scan and two-measure lead as the character cues, so effects and
			// character moves share one timeline.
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

			start_time += RPart.GetMeasureTime() * 2.0f;

			int cnt = 0;
			do{

				csv.GetItem<int>();		// Measure No

				csv.GetItem<int>();		// Action bar Count
				csv.GetItem<int>();		// Action bar Start
				csv.GetItem<int>();		// Action bar Time

				csv.GetItem<int>();		// Charm bar Count
				csv.GetItem<int>();		// Charm bar Start
				csv.GetItem<int>();		// Charm bar Time
				csv.GetItem<int>();		// Charm bar Point

				// Each row has two effect slots. A slot with an empty name is dropped, but all its
				// columns are still read so the next slot stays aligned.
				for( int j=0; j<2; j++ ){
					EffectT eff = new EffectT();
					eff.Id		= csv.GetItem<string>();
					eff.Pos.x	= csv.GetItem<float>();
					eff.Pos.y	= csv.GetItem<float>();
					eff.Pos.z	= csv.GetItem<float>();
					eff.Scale	= csv.GetItem<float>();
					eff.Depth	= csv.GetItem<int>();

					// Example: with a lead of 5.0 and GetBeatParMeasureTime() at 0.5, both effects
					// on row 4 show at 7.0.
					eff.DspTime	= cnt * RPart.GetBeatParMeasureTime() + start_time;
					if( !string.IsNullOrEmpty( eff.Id )){
						Effects[(int)scene].Add( eff );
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

	void CreateEffects( RhythmPart.SceneT scene, List<EffectT> effects, bool active )
	{
		foreach( EffectT eff in effects )
		{
			// Names without a matching resource are not instantiated and keep a null Obj.
			UnityEngine.Object obj	= Resources.Load( "Rhythm/Effect/" + eff.Id );
			if( obj != null )
			{
				eff.Obj			= Instantiate( obj ) as GameObject;
				eff.Obj.name	= eff.Id;
				// Depth outside 1 to 3 is clamped. For example, 0 goes to the back root and 5 to
				// the front.
				int depth		= Mathf.Clamp( eff.Depth, 1, 3 ) - 1;
				eff.Obj.transform.SetParent( Roots[depth], false );
				eff.Obj.transform.localPosition	= eff.Pos;
				eff.Obj.transform.localScale	= new Vector3( eff.Scale, eff.Scale, eff.Scale );

				// Names starting with aud_ get random variety so that copies do not move in step.
				// The facing is 0 or 180 degrees, since integer Random.Range excludes its upper
				// bound. The start point in aud_01_1 is between 0 and 0.999 of its length.
				if( eff.Id.StartsWith( "aud_" ))
				{
					float rot = 0.0f;
					if( UnityEngine.Random.Range( 0, 2 ) == 0 ){
						rot = 180.0f;
					}
					eff.Obj.transform.localEulerAngles = new Vector3( 0.0f, rot, 0.0f );

					float time = UnityEngine.Random.Range( 0, 1000 ) / 1000.0f;
					eff.Obj.GetComponentInChildren< Animator >().Play( "aud_01_1", 0, time );
				}

				// Fixed effects are shown at once; sequence effects stay hidden until UpdateSub
				// reaches their DspTime.
				eff.Obj.SetActive( active );
			}
		}
	}

	//-----------------------------------------------------------
	/**
	 * @brief	リズムゲームメインスタート
	 */
	//-----------------------------------------------------------
	public void StartRhythmPart( RhythmPart.SceneT scene )
	{
		// No cursor is kept here; each entry's Disped flag stops it from being shown twice.
		NowScene = scene;

		ExecRhythm	= true;
	}

	//-----------------------------------------------------------
	/**
	 * @brief	更新処理
	 */
	//-----------------------------------------------------------
	public void UpdateSub( float delta_time )
	{
		if( ExecRhythm )
		{
			List< EffectT > effect = Effects[(int)NowScene];

			float play_time = RSound.GetPlayTimeBgm( 0 );

			// Every entry is checked each frame, since nothing tracks how far the list has been
			// shown.
			for( int i=0; i<effect.Count; i++ ){
				if( effect[i].Disped == false ){
					if( effect[i].DspTime <= play_time ){
						effect[i].Disped = true;
						effect[i].Obj.SetActive( true );
					}
				}
			}
		}
	}
}

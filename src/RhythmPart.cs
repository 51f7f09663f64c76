/*
 * Runs a timed tap game for one of three scenes. Per-scene CSV tables of buttons and of a step
 * sequence are read, and each button gets absolute show, move, pre-sound, stop and delete times on
 * the music clock. Its icon is instantiated hidden. Each frame UpdateSub drives a step machine
 * that compares the BGM play time against those times to move every icon through its stages.
 * Meanwhile PressScreen, or auto mode, judges the one button at JudgeIdx and feeds combo, score,
 * effects and messages. Once every button is deleted, the marker fades and a finish bonus is
 * picked from the success ratio. Init must run once, then InitScene and StartRhythmPart for each
 * scene, then UpdateSub every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//----------------------------------------
//説明 :リズムゲームパート
//----------------------------------------
public class RhythmPart : MonoBehaviour
{
	/// <summary>
	/// Indexes the Buttons and Scores arrays; MAX is both the array size and the "no scene started"
	/// value that NowScene holds until StartRhythmPart.
	/// </summary>
	public enum SceneT {
		DANCE,		//ダンスシーン
		RUNWAY,		//ランウェイシーン
		FINAL,		//ファイナルシーン
		MAX,
	}

	/// <summary>
	/// Judgement grades indexing SuccessInfos and Effects; CNT doubles as "no grade" in PressScreen
	/// and the debug overlay.
	/// </summary>
	public enum SuccessT {
		SMALL,
		MIDDLE,
		BIG,
		CNT,
	}

	/// <summary>
	/// Indexes RhythmIconLuckyStar and LuckyStarScore; NORMAL turns off both the lucky-star icon
	/// and the lucky-star score for a scene.
	/// </summary>
	public enum LuckyStarT {
		NORMAL,
		SILVER,
		GOLD,
		PRISM,
		MAX,
	}


	[System.Serializable]
	public class SuccessInfoT {
		/// <summary>
		/// Timing window in 60 fps frames. PressScreen tests grades from SMALL upward and stops at
		/// the first window that is too small, so windows must shrink toward BIG: with 12, 8, 4 and
		/// a press 6 frames early, SMALL and MIDDLE pass, BIG fails, and the result is MIDDLE.
		/// </summary>
		public int 	ValidFrame;
		/// <summary>
		/// Multiplies the base score in UpScore after ScoreRate has been applied.
		/// </summary>
		public float 	ScoreRate = 1.0f;
	}


	[System.Serializable]
	public class CombBonusT {
		/// <summary>
		/// Combo threshold; UpScore scans from the last entry backward and takes the first one
		/// whose Cnt is reached, so entries must be in ascending Cnt order.
		/// </summary>
		public int	Cnt;
		/// <summary>
		/// Fraction added on top, so 0.5 adds half of the graded score again.
		/// </summary>
		public float	Rate = 1.0f;
	}


	[System.Serializable]
	public class FinishBonusT {
		/// <summary>
		/// Points added to the scene score when this entry is chosen.
		/// </summary>
		public int	Score;
		/// <summary>
		/// Minimum success percentage; AddFinishBonus takes the first entry met, so entries run
		/// from the highest Rate down, and index 0 counts as a perfect finish.
		/// </summary>
		public int	Rate = 100;
	}


	/// <summary>
	/// One row of the button table plus its runtime state; the timing fields count sixteenths of a
	/// beat and the time fields are seconds on the BGM clock.
	/// </summary>
	private class ButtonT {
		public string	Tag = string.Empty;
		public int	ColorType;
		public int	Position;

		/// <summary>
		/// Lead counts in BeatMoreParMeasureTime units before the hit time: how early the icon
		/// appears and how long it travels.
		/// </summary>
		public int	DspTiming;
		public int	MoveTiming;
		public int	Score;
		public int	LuckyStar;
		public string	DspSound = string.Empty;
		public string	SuccessSound = string.Empty;

		/// <summary>
		/// Absolute BGM times filled in by SetButtonTimes; a button whose tag never appears in the
		/// sequence keeps zeros and is shown on the first frame.
		/// </summary>
		public float	DspTime;
		public float	MoveTime;
		public float	SePrePlayTime;
		public float	StillTime;
		public float	DeleteTime;
		/// <summary>
		/// Stage flags set in order by ExecRhythmPart; each pass requires the earlier flags, so a
		/// button moves only forward through show, move, stop and delete.
		/// </summary>
		public bool	Exec;
		public bool	Moved;
		public bool	SePrePlayed;
		public bool	Stilled;
		public bool	Deleted;

		/// <summary>
		/// Set only on a successful or auto judgement; a miss leaves it false.
		/// </summary>
		public bool	Judged;
		/// <summary>
		/// MovingTimer counts seconds since the move started and advances only in route mode, where
		/// PressScreen compares it against MovingTime.
		/// </summary>
		public float	MovingTime;
		public float	MovingTimer;
		public IconRouteT	RouteDir;

		public Transform	Obj;
		public TweenPosition	TweenPosition;
		public TweenScale	TweenScale;
		public TweenAlpha	TweenAlpha;
		/// <summary>
		/// Handle returned by RSound.PrePlayRhythmSe; it stays -1 when the sound name matched no
		/// slot.
		/// </summary>
		public int		SeIdx = -1;
	}

	/// <summary>
	/// Per-scene running totals; LuckyStar is the scene's lucky-star tier, copied in by InitScene.
	/// </summary>
	private class ScoreT {
		public int			Value;
		public int			Comb;
		public LuckyStarT	LuckyStar;
	}

	/// <summary>
	/// One success effect child of SuccessEffectRoot, fetched by child order in InitEffect.
	/// </summary>
	private class EffectT {
		public Transform	Obj;
		public TweenAlpha	TweenAlpha;
		public Animator	Anim;
	}

	/// <summary>
	/// Selects the first index of BSplineRoute: RIGHT is row 0 and LEFT is row 1.
	/// </summary>
	private enum IconRouteT {
		RIGHT,
		LEFT,
	}

	//パブリック変数
	public Transform		RhythmMarkerRoot;
	public Transform		RhythmIconRoot;
	public GameObject[]	RhythmIconOriginal;
	public GameObject[]	RhythmIconLuckyStar;

	/// <summary>
	/// Distance of each icon from the marker when routes are off; PressScreen also uses it to turn
	/// frame windows into pixels.
	/// </summary>
	public float		RhythmIconPlaceRadius = 200.0f;
	public float		RhythmIconDspTime = 0.2f;
	public float		RhythmIconStillTime = 0.1f;
	public float		RhythmIconDelTime = 0.1f;
	/// <summary>
	/// Seconds before the hit time at which the success sound is pre-played.
	/// </summary>
	public float		SePrePlayTime = 0.2f;

	/// <summary>
	/// Indexed by SuccessT, so it needs at least three entries.
	/// </summary>
	public SuccessInfoT[]	SuccessInfos;
	public float			DspFinishBonusTime = 2.5f;

	public Transform	SuccessEffectRoot;
	/// <summary>
	/// Parking position and scale for the effect root until the first success brings it to its
	/// editor position.
	/// </summary>
	public float		SuccessEffectHideY = 450.0f;
	public float		SuccessEffectHideScale = 0.3f;

	/// <summary>
	/// Indexed by LuckyStarT; the value replaces the button's own score on lucky-star buttons.
	/// </summary>
	public int[]		LuckyStarScore;
	public int			ScoreRate = 5;
	public CombBonusT[]	CombBonus;
	/// <summary>
	/// Ordered by descending Rate; its index also selects the voice, the sound and the message in
	/// DspFinishBonus.
	/// </summary>
	public FinishBonusT[]	FinishBonus;

	public GameObject	IconRouteRoot;
	public Transform[]	IconRouteRight;
	public Transform[]	IconRouteLeft;
	/// <summary>
	/// Switches between B-spline route motion and a straight TweenPosition toward the marker; show,
	/// judge and stop code all branch on it.
	/// </summary>
	public bool			UseIconRoute = true;

	public bool			DebugInfoDsp = true;

	//プライベート変数
	private List<ButtonT>[] Buttons = new List<ButtonT>[(int)SceneT.MAX];
	/// <summary>
	/// Recreated for every scene by Init, so scores and combos start at zero.
	/// </summary>
	private ScoreT[] Scores = new ScoreT[(int)SceneT.MAX];
	private EffectT[] Effects = new EffectT[(int)SuccessT.CNT];

	/// <summary>
	/// Defaults only; ReadSequenceData overwrites both from the sequence table.
	/// </summary>
	private int		Bpm = 60;
	private int		Beat = 16;
	private SceneT	NowScene = SceneT.MAX;
	/// <summary>
	/// Seconds per measure, per step row, and per sixteenth of a beat; derived in ReadSequenceData.
	/// </summary>
	private float 	MeasureTime;
	private float 	BeatParMeasureTime;
	private float 	BeatMoreParMeasureTime;

	private RhythmSound		RSound;
	private RhythmAction	RAction;
	private RhythmMessage	RMessage;
	private Transform[]		MarkerRingObjs;
	/// <summary>
	/// Gates the update, screen presses and combo changes; it is cleared only after the finish
	/// bonus wait ends.
	/// </summary>
	[HideInInspector]public bool		ExecRhythm;
	/// <summary>
	/// Step of the state machine in ExecRhythmPart; 7 is the idle end state.
	/// </summary>
	private int				ExecProc;
	private float			ExecTimer;

	/// <summary>
	/// The only button that can be judged; it equals the button count once no scored buttons
	/// remain.
	/// </summary>
	private int				JudgeIdx;
	/// <summary>
	/// Judged total (successes plus misses); JudgeSuccessCnt over this gives the finish bonus
	/// percentage.
	/// </summary>
	private int				JudgeCnt;
	private int				JudgeSuccessCnt;
	private bool			m_AutoEnable;
	private Vector3			SuccessEffectInitPos = Vector3.zero;
	private bool			SuccessEffectMoved;

	/// <summary>
	/// Control points per route: index 0 and the last index are mirrored end points, 1 to N hold
	/// the route markers, and N+1 is the marker centre.
	/// </summary>
	private Vector3[,]		BSplineRoute;
	/// <summary>
	/// Set only when the finish bonus index is 0; this class never clears it.
	/// </summary>
	[HideInInspector]public bool		FinishBonusPerfect;

	//デバッグ表示用
	private int				DebugJudgeIdx;
	private string			DebugTag = string.Empty;
	private float			DebugTmp;
	private SuccessT		DebugSuccess = SuccessT.CNT;
	private int				DebugSeIdx;

	public bool AutoEnable { get { return m_AutoEnable; } set { m_AutoEnable = value; } }

	public float GetBeatParMeasureTime()	{ return BeatParMeasureTime; }
	public float GetMeasureTime()			{ return MeasureTime; }

	//--------------------------------
	// Awake関数
	//--------------------------------
	private void Awake()
	{
		// Needs a GameObject named "Main" that carries RhythmSound, plus RhythmAction and
		// RhythmMessage on this object.
		RSound 		= GameObject.Find("Main").GetComponent<RhythmSound>();
		RAction 	= GetComponent<RhythmAction>();
		RMessage	= GetComponent<RhythmMessage>();
	}

	//--------------------------------
	// 初期化
	//--------------------------------
	public void Init()
	{
		//メッセージ初期化
		RMessage.Init();

		//成功エフェクト初期化
		InitEffect();

		//点数
		for (int i = 0; i < (int)SceneT.MAX; i++) {
			// All scenes are reset here, not only the next one.
			Scores[i] = new ScoreT();
		}

		//リズムマーカのオブジェクト記録
		Transform	root = RhythmMarkerRoot.FindChild("MarkerRing");
		// The marker root needs a child named "MarkerRing"; its children are cached for the fade
		// tweens.
		int cnt =  root.childCount;
		MarkerRingObjs = new Transform[cnt];
		for (int i = 0; i < cnt; i++) {
			MarkerRingObjs[i] = root.GetChild(i);
		}

		//経路初期化
		BSplineRoute = new Vector3[2, IconRouteRight.Length+3];
		for (int i = 0; i <= 1; i++) {
			for (int j = 0; j < (IconRouteRight.Length+3); j++) {
				BSplineRoute[i, j] = Vector3.zero;
			}
		}
		// RouteInit reads the marker position, so RhythmMarkerRoot must already be placed.
		RouteInit();

		//経路オブジェ
		IconRouteRoot.SetActive(false);

		//表示OFF
		RhythmMarkerRoot.gameObject.SetActive(false);
		foreach (GameObject obj in RhythmIconOriginal) {
			obj.SetActive(false);
		}
		foreach (GameObject obj in RhythmIconLuckyStar) {
			obj.SetActive(false);
		}
	}

	//--------------------------------
	// 成功エフェクト初期化
	//--------------------------------
	private void InitEffect()
	{
		// The editor position is saved before the root is parked, so PressSuccess can restore it
		// on the first success.
		SuccessEffectInitPos = SuccessEffectRoot.localPosition;

		for (int i = 0; i < (int)SuccessT.CNT; i++) {
			Effects[i] = new EffectT();
			Effects[i].Obj			= SuccessEffectRoot.GetChild(i);
			Effects[i].TweenAlpha	= Effects[i].Obj.GetComponent<TweenAlpha>();
			Effects[i].Anim			= Effects[i].Obj.GetComponent<Animator>();
		}
		SuccessEffectMoved = false;

		SuccessEffectRoot.localPosition = new Vector3(0.0f, SuccessEffectHideY, 0.0f);
		SuccessEffectRoot.localScale	= new Vector3(SuccessEffectHideScale, SuccessEffectHideScale, 1.0f);
		for (SuccessT i = SuccessT.SMALL; i < SuccessT.CNT; i++) {
			// Activates each effect and starts its animation once while the root is still parked
			// small and out of place.
			DspEffect(i);
		}
	}

	//--------------------------------
	// シーン毎の初期化
	//--------------------------------
	public void InitScene(int music_no, SceneT scene, LuckyStarT lucky_star, float start_time)
	{
		print (scene + ":" + lucky_star + ":" + start_time.ToString("f5"));
		// The order matters: the button list must exist before the sequence fills in its times by
		// tag, and both must finish before icons are created.
		ReadButtonData(music_no, scene);
		ReadSequenceData(music_no, scene, start_time);
		CreateButtons(scene, lucky_star);
		Scores[(int)scene].LuckyStar = lucky_star;
	}

	//--------------------------------
	// ボタンデータ読み込み
	//--------------------------------
	private void ReadButtonData(int music_no, SceneT scene)
	{
		// A fresh list for every call, so a scene can be set up again from scratch.
		Buttons[(int)scene] = new List<ButtonT>();

		string tag = string.Empty;
		switch (scene) {
		case SceneT.DANCE:	tag += "rhythm_game";	break;
		case SceneT.RUNWAY:	tag += "rw_rhythm_game";break;
		case SceneT.FINAL:	tag += "fn_rhythm_game";break;
		}
		// The music number is padded to two digits, so music 3 in DANCE gives
		// "rhythm_game03_00_btn".
		tag += music_no.ToString("d02") + "_00_btn";

		CsvReader	reader = new CsvReader();
		if (reader.Open (CommonResourceLoad.LoadTextRhythmScore(music_no, tag))) {
			do {
				string str;
				str = reader.GetItem<string>();

				// Only rows whose first cell starts with 'B' are buttons; the following cells are
				// read in fixed column order.
				if (!string.IsNullOrEmpty(str) && str[0] == 'B') {
					ButtonT button = new ButtonT();
					button.Tag 			= str;
					button.ColorType	= reader.GetItem<int>();
					button.Position		= reader.GetItem<int>();
					button.DspTiming	= reader.GetItem<int>();
					button.MoveTiming	= reader.GetItem<int>();
					button.Score		= reader.GetItem<int>();
					button.LuckyStar	= reader.GetItem<int>();
					button.DspSound		= reader.GetItem<string>();
					button.SuccessSound	= reader.GetItem<string>();
					Buttons[(int)scene].Add(button);
				}
				reader.NextLine();
			} while(!reader.IsEOF());

			print (tag + " cnt=" + Buttons[(int)scene].Count);
		} else {
			print (tag + ".txt nothing!");
		}
	}

	//--------------------------------
	// シーケンスデータ読み込み
	//--------------------------------
	private void ReadSequenceData(int music_no, SceneT scene, float start_time)
	{
		string tag = string.Empty;
		switch (scene) {
		case SceneT.DANCE:	tag += "rhythm_game";	break;
		case SceneT.RUNWAY:	tag += "rw_rhythm_game";break;
		case SceneT.FINAL:	tag += "fn_rhythm_game";break;
		}
		tag += music_no.ToString("d02") + "_00_seq";

		CsvReader	reader = new CsvReader();
		if (reader.Open (CommonResourceLoad.LoadTextRhythmScore(music_no, tag))) {
			do {
				string str;
				str = reader.GetItem<string>();

				// Rows are skipped until one starts with '*'; the reader stays on that row, so its
				// second cell is read as Bpm.
				if (!string.IsNullOrEmpty(str) && str[0] == '*') {
					break;
				}
				reader.NextLine();
			} while(!reader.IsEOF());

			// After Bpm, the next row's first cell is skipped and its second cell is read as Beat.
			Bpm = reader.GetItem<int>();
			reader.NextLine();
			string tmp = reader.GetItem<string>();
			Beat = reader.GetItem<int>();
			reader.NextLine();

			//BPMとビートからリズム時間を求める
			MeasureTime	= 60.0f / Bpm * (Beat/4.0f);
			// With Bpm 120 and Beat 16, MeasureTime is 60/120*4 = 2.0 s, each step row is 2.0/16 =
			// 0.125 s, and one sixteenth unit is 2.0/64 = 0.03125 s.
			BeatParMeasureTime	= MeasureTime / (float)Beat;
			BeatMoreParMeasureTime = MeasureTime / (Beat/4.0f * 16);
			print ("BPM=" + Bpm + ", BEAT=" + Beat);

			// The first step row lands two measures after start_time, which is 4.0 s later in the
			// example above.
			start_time += (MeasureTime * 2.0f);

			reader.NextLine();
			int cnt = 0;
			// Each row is one step: row n hits at start_time + n*BeatParMeasureTime, so row 10 in
			// the example is 4.0 + 1.25 = 5.25 s. Columns 2 to 7 may hold button tags.
			do {
				int time1	= reader.GetItem<int>();
				int time2	= reader.GetItem<int>();
				
				for (int i = 2; i < 8; i++) {
					string str = reader.GetItem<string>();
					if (!string.IsNullOrEmpty(str) && str[0] == 'B') {
						SetButtonTimes(Buttons[(int)scene], str, ((float)cnt * BeatParMeasureTime) + start_time);
					}
				}
				cnt++;
				reader.NextLine();
			} while(!reader.IsEOF());
		} else {
			print (tag + ".txt nothing!");
		}
	}

	//--------------------------------
	// ボタンの時間計算と記録
	//--------------------------------
	private void SetButtonTimes(List<ButtonT> buttons, string button_tag, float time)
	{
		// Only the first button with the tag is updated, and a tag that appears twice in the
		// sequence keeps the later row's times.
		int idx = buttons.FindIndex(a => a.Tag == button_tag);
		if (idx != -1) {
			// The icon appears DspTiming sixteenths before the hit: 32 units before 5.25 s gives
			// 5.25 - 1.0 = 4.25 s.
			buttons[idx].DspTime = time - (buttons[idx].DspTiming * BeatMoreParMeasureTime);
			buttons[idx].MovingTime = buttons[idx].MoveTiming * BeatMoreParMeasureTime;
			buttons[idx].MoveTime = time - buttons[idx].MovingTime;
			buttons[idx].SePrePlayTime = time - SePrePlayTime;
			buttons[idx].StillTime = time;
			// The icon rests at the marker for RhythmIconStillTime after the hit; an unjudged icon
			// counts as a miss when this time passes.
			buttons[idx].DeleteTime = time + RhythmIconStillTime;
		} else {
			print (button_tag + " Buttons no find!");
		}
	}

	//--------------------------------
	// ボタンアイコンの生成
	//--------------------------------
	private void CreateButtons(SceneT scene, LuckyStarT lucky_star)
	{
		foreach (ButtonT button in Buttons[(int)scene]) {
			GameObject obj = null;
			// The lucky-star icon is used only when both the button and the scene are lucky;
			// otherwise ColorType picks the normal prefab.
			if (button.LuckyStar == 0 || lucky_star == LuckyStarT.NORMAL) {
				obj = Instantiate(RhythmIconOriginal[button.ColorType]);
			} else {
				obj = Instantiate(RhythmIconLuckyStar[(int)lucky_star]);
			}
			obj.transform.SetParent (RhythmIconRoot, false);
			obj.name = button.Tag;

			if (UseIconRoute) {
				// Positions 0 to 7 take the right route and 8 and up take the left route.
				if (button.Position < 8) {
					button.RouteDir = IconRouteT.RIGHT;
				} else {
					button.RouteDir = IconRouteT.LEFT;
				}
				// Starts at control point 1, the first real route point, which is exactly where
				// the spline begins.
				obj.transform.localPosition = BSplineRoute[(int)button.RouteDir, 1];
			} else {
				Vector3	target = RhythmMarkerRoot.localPosition;
				// 22.5 degrees per position spreads 16 slots around the marker; position 4 sits 90
				// degrees from position 0.
				Quaternion quaternion = Quaternion.AngleAxis(22.5f * button.Position, Vector3.back);
				Vector3	dpos	= quaternion * new Vector3(0.0f, RhythmIconPlaceRadius, 0.0f);
				Vector3	pos	= target + dpos;
				obj.transform.localPosition = pos;
			}

			button.Exec	= false;
			button.Moved = false;
			button.SePrePlayed = false;
			button.Stilled = false;
			button.Deleted = false;
			button.Judged = false;

			button.SeIdx	= -1;

			button.Obj			= obj.transform;
			button.TweenPosition= obj.GetComponent<TweenPosition>();
			button.TweenScale	= obj.GetComponent<TweenScale>();
			button.TweenAlpha	= obj.GetComponent<TweenAlpha>();

			// The tweens stay off until DspRhythmIcon, MoveRhythmIcon or DeleteRhythmIcon sets and
			// restarts them.
			button.TweenPosition.enabled = false;
			button.TweenScale.enabled = false;
			button.TweenAlpha.enabled = false;

			obj.SetActive(false);
		}
	}

	//--------------------------------
	// 経路初期化
	//--------------------------------
	private void RouteInit()
	{
		// Total point count N+3: N route points, the centre and two mirrored ends.
		int cnt = IconRouteRight.Length + 3;
		//経路指定
		for (int i = 0; i < IconRouteRight.Length; i++) {
			// Real points start at index 1, leaving index 0 for the mirrored start.
			BSplineRoute[(int)IconRouteT.RIGHT, i+1] = IconRouteRight[i].localPosition;
		}
		for (int i = 0; i < IconRouteLeft.Length; i++) {
			BSplineRoute[(int)IconRouteT.LEFT, i+1] = IconRouteLeft[i].localPosition;
		}

		//中心
		BSplineRoute[(int)IconRouteT.RIGHT,IconRouteRight.Length+1] = RhythmMarkerRoot.localPosition;
		// The marker centre is the last real point, so both routes end on the marker.
		BSplineRoute[(int)IconRouteT.LEFT, IconRouteLeft.Length+1] = RhythmMarkerRoot.localPosition;

		//始端と終端の計算
		for (int i = 0; i <= 1; i++) {
			//始端
			Vector3 start_ext = BSplineRoute[i, 1] - BSplineRoute[i, 2];
			// Mirroring P0 = 2*P1 - P2 makes the uniform B-spline pass exactly through P1, because
			// (P0 + 4*P1 + P2)/6 = P1; the end point is mirrored the same way so the curve ends
			// exactly on the centre.
			BSplineRoute[i, 0] = BSplineRoute[i, 1] + start_ext;

			Vector3 end_ext = BSplineRoute[i, cnt-2] - BSplineRoute[i, cnt-3];
			BSplineRoute[i, cnt-1] = BSplineRoute[i, cnt-2] + end_ext;
		}

		//デバッグ
		for (int i = 1; i < BSplineRoute.GetLength(1)-2; i++) {
			// Prints segment lengths of the right route only.
			print (i + "-> dist=" + Vector3.Distance(BSplineRoute[0, i], BSplineRoute[0, i+1]));
		}
	}

	//--------------------------------
	// 更新
	//--------------------------------
	public void UpdateSub(float delta_time)
	{
		// delta_time drives only the route motion; the timed steps after the last button read
		// Time.deltaTime directly.
		ExecRhythmPart(delta_time);
	}

	//--------------------------------
	// このパートの開始
	//--------------------------------
	public void StartRhythmPart(SceneT scene)
	{
		NowScene 			= scene;
		// Passing -1 finds the first button with a non-zero score.
		JudgeIdx			= NextJudgeIdx(-1);
		JudgeCnt			= 0;
		JudgeSuccessCnt		= 0;
		ExecRhythm			= true;
		ExecProc			= 0;
	}

	//--------------------------------
	// リズムオブジェ処理
	//--------------------------------
	private void ExecRhythmPart(float delta_time)
	{
		if (ExecRhythm == false) {
			return;
		}

		// Step 0 shows the marker, step 1 runs the buttons, steps 2 to 6 wait out fades and the
		// finish bonus, and step 7 does nothing.
		switch (ExecProc) {
		case 0:
			//マーカDSP
			DspRhythmMarker();
			ExecProc++;
			break;
		case 1:
			List<ButtonT> buttons = Buttons[(int)NowScene];
			// Every stage time is compared against BGM channel 0's play time, so stage changes
			// follow the music rather than frame time.
			float play_time = RSound.GetPlayTimeBgm(0);

			//オブジェ表示
			for (int i = 0; i < buttons.Count; i++) {
				// The stage passes run in a fixed order each frame, so a late frame can take a
				// button through several stages at once.
				if (buttons[i].Exec == false) {
					if (buttons[i].DspTime <= play_time) {
						DspRhythmIcon(buttons[i]);
						buttons[i].Exec = true;
						buttons[i].Obj.gameObject.SetActive(true);
					}
				}		
			}

			//オブジェ移動開始
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons[i].Exec == true && buttons[i].Moved == false) {
					if (buttons[i].MoveTime <= play_time) {
						MoveRhythmIcon(buttons[i]);
						buttons[i].Moved = true;
					}
				}
			}
	
			//オブジェSE事前再生開始
			for (int i = 0; i < buttons.Count; i++) {
				// SePrePlayed is set even when there is no sound name, so the stop stage is not
				// held up waiting for it.
				if (buttons[i].Exec == true &&
					buttons[i].Moved == true && buttons[i].SePrePlayed == false) {
					if (buttons[i].SePrePlayTime <= play_time) {
						if (string.IsNullOrEmpty(buttons[i].SuccessSound) == false) {
							PrePlaySe(buttons[i]);
						}
						buttons[i].SePrePlayed = true;
					}
				}
			}

			// Route motion runs before the stop pass, so a button stopping this frame is snapped
			// by JustStopIconRoute after its last step.
			if (UseIconRoute) { ExecMoveIconRoute(delta_time); }

			//オブジェ停止
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons[i].Exec == true &&
					buttons[i].Moved == true && buttons[i].Stilled == false) {
					if (buttons[i].StillTime <= play_time) {
						buttons[i].Stilled = true;

						if (UseIconRoute) { JustStopIconRoute(buttons[i]); }
						// A zero-score button is never judged because NextJudgeIdx skips it; it is
						// hidden at the hit time and counts as deleted at DeleteTime.
						if (buttons[i].Score == 0) {
							//ただ画面を作るためのオブジェ（消えてもスコアに影響もない）
							buttons[i].Obj.gameObject.SetActive(false);
						} else {
							// Auto mode judges each scored button at its hit time as BIG, but only
							// when it is the current JudgeIdx.
							if (AutoEnable) {
								if (!buttons[i].Judged && i == JudgeIdx) {
									buttons[JudgeIdx].Judged = true;
									PressSuccess(buttons[JudgeIdx], SuccessT.BIG);
									JudgeIdx = NextJudgeIdx(JudgeIdx);
								}
							}
							// A button judged early keeps moving until its hit time, and only then
							// fades out.
							if (buttons[i].Judged == true) {
								DeleteRhythmIcon(buttons[i]);
								buttons[i].Deleted = true;
							}
						}
					}
				}
			}
	
			//オブジェ削除
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons[i].Exec == true &&
					buttons[i].Moved == true && buttons[i].Stilled == true && buttons[i].Deleted == false) {
					if (buttons[i].DeleteTime <= play_time) {
						DeleteRhythmIcon(buttons[i]);
						buttons[i].Deleted = true;
					
						// Misses are counted only for the current JudgeIdx, and the index then
						// moves on so the next scored button becomes judgeable.
						if (buttons[i].Judged == false && i == JudgeIdx) {
							PressFailure(buttons[i]);
							JudgeIdx = NextJudgeIdx(JudgeIdx);
						}
					}
				}
			}

			//終了判定
			bool end = true;
			// An empty button list ends this step on its first frame.
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons[i].Deleted == false) {
					end = false;
					break;
				}
			}
			if (end == true) {
				ExecProc++;
			}
			break;

		case 2:
			// Waits twice the icon fade time before fading the marker, so the last icons finish
			// fading first.
			ExecTimer = RhythmIconDelTime * 2.0f;
			ExecProc++;
			break;
		case 3:
			ExecTimer -= Time.deltaTime;
			if (ExecTimer < 0.0f) {
				DeleteRhythmMarker();
				ExecTimer = RhythmIconDelTime * 2.0f;
				ExecProc++;
			}
			break;
		case 4:
			ExecTimer -= Time.deltaTime;
			if (ExecTimer < 0.0f) {
				RhythmMarkerRoot.gameObject.SetActive(false);
				// A fixed 0.8 s pause between the marker vanishing and the finish bonus.
				ExecTimer = 0.8f;
				ExecProc++;
			}
			break;
		case 5:
			ExecTimer -= Time.deltaTime;
			if (ExecTimer < 0.0f) {
				DspFinishBonus();
				ExecTimer = DspFinishBonusTime;
				ExecProc++;
			}
			break;
		case 6:
			ExecTimer -= Time.deltaTime;
			if (ExecTimer < 0.0f) {
				// Clearing ExecRhythm here also freezes combo changes and makes PressScreen ignore
				// input.
				ExecRhythm = false;
				ExecProc++;
			}
			break;

		case 7:
		default:
			break;
		}
	}

	//--------------------------------
	// リズムマーカDSP
	//--------------------------------
	private void DspRhythmMarker()
	{
		// The marker fades in over the same duration as the icons.
		RhythmMarkerRoot.gameObject.SetActive(true);
		for (int i = 0; i < MarkerRingObjs.Length; i++) {
			TweenAlpha tween = MarkerRingObjs[i].GetComponent<TweenAlpha>();
			tween.enabled = true;
			tween.from = 0.0f;
			tween.to = 1.0f;
			tween.duration = RhythmIconDspTime;
			tween.ResetToBeginning();
		}
	}

	//--------------------------------
	// リズムマーカ削除
	//--------------------------------
	private void DeleteRhythmMarker()
	{
		for (int i = 0; i < MarkerRingObjs.Length; i++) {
			TweenAlpha tween = MarkerRingObjs[i].GetComponent<TweenAlpha>();
			tween.enabled = true;
			tween.from = 1.0f;
			tween.to = 0.0f;
			tween.duration = RhythmIconDelTime;
			tween.ResetToBeginning();
		}
	}

	//--------------------------------
	// リズムオブジェDSP
	//--------------------------------
	private void DspRhythmIcon(ButtonT button)
	{
		// Icons grow from 0.8 to full scale while fading in; DeleteRhythmIcon reverses both.
		button.TweenScale.enabled = true;
		button.TweenScale.from = new Vector3(0.8f, 0.8f, 0.8f);
		button.TweenScale.to = new Vector3(1.0f, 1.0f, 1.0f);
		button.TweenScale.duration = RhythmIconDspTime;
		button.TweenScale.ResetToBeginning();

		button.TweenAlpha.enabled = true;
		button.TweenAlpha.from = 0.0f;
		button.TweenAlpha.to = 1.0f;
		button.TweenAlpha.duration = RhythmIconDspTime;
		button.TweenAlpha.ResetToBeginning();
	}

	//--------------------------------
	// リズムオブジェ移動開始
	//--------------------------------
	private void MoveRhythmIcon(ButtonT button)
	{
		// In route mode only the timer is reset, and ExecMoveIconRoute moves the icon each frame;
		// otherwise a tween carries it straight to the marker over MovingTime.
		if (UseIconRoute) {
			button.MovingTimer = 0.0f;
		} else {
			button.TweenPosition.enabled = true;
			button.TweenPosition.from = button.Obj.localPosition;
			button.TweenPosition.to = RhythmMarkerRoot.localPosition;
			button.TweenPosition.duration = button.MovingTime;
			button.TweenPosition.ResetToBeginning();
		}
	}

	//--------------------------------
	// リズムオブジェ移動処理
	//--------------------------------
	private void ExecMoveIconRoute(float delta_time)
	{
		// Only icons that are moving and not yet stopped are advanced.
		List<ButtonT> buttons = Buttons[(int)NowScene];
		for (int i = 0; i < buttons.Count; i++) {
			if (buttons[i].Exec == true &&
				buttons[i].Moved == true && buttons[i].Stilled == false) {
				MoveRouteRhythmIcon(i, buttons[i], delta_time);
			}
		}
	}

	//--------------------------------
	// リズムオブジェ移動処理(経路指定)
	//--------------------------------
	private void MoveRouteRhythmIcon(int idx, ButtonT button, float delta_time)
	{
		// MovingTime is split evenly across the N route points, one spline segment each. With 3
		// points and 0.6 s, each span is 0.2 s, and a timer of 0.5 s gives segment 2 with t = 0.5.
		button.MovingTimer += delta_time;
		int dir = (int)button.RouteDir;
		float	t = 0.0f;
		int		route_idx = 0;

		int cnt = IconRouteRight.Length;
		int route_cnt = cnt + 3;
		if (button.MovingTimer < button.MovingTime) {
			// The segment is clamped to N-1, the last one whose four control points stay inside
			// the array.
			float span_time = button.MovingTime / cnt;
			route_idx	= Mathf.Clamp((int)(button.MovingTimer / span_time), 0, route_cnt-4);
			t			= (button.MovingTimer - (span_time * route_idx)) / span_time;
		} else {
			// Past MovingTime the icon holds the curve's end, which is exactly the marker centre.
			route_idx	= route_cnt-4;
			t			= 1.0f;
		}
		Vector3 pos = BSpline3(dir, t, route_idx);
		button.Obj.localPosition = pos;
	}

	//--------------------------------
	// リズムオブジェ経路移動中断
	//--------------------------------
	private void JustStopIconRoute(ButtonT button)
	{
		// Uses the same last segment at t = 1 as MoveRouteRhythmIcon, so the icon lands exactly on
		// the marker.
		Vector3 pos = BSpline3((int)button.RouteDir, 1.0f, IconRouteRight.Length-1);
		button.Obj.localPosition = pos;
	}

	//--------------------------------
	// ３次スプライン曲線
	//--------------------------------
	private Vector3 BSpline3(int dir, float t, int idx)
	{
		Vector3	ret = Vector3.zero;
		// Uniform cubic B-spline basis over four consecutive points; the weights always sum to 1,
		// and at t = 0 they are 1/6, 2/3, 1/6 and 0.
		float	p1 = (1.0f-t) * (1.0f-t) * (1.0f-t);
		float	p2 = (t*t*t);

		float	val1 = (p1) / 6.0f;
		float	val2 = (p2) / 2.0f - t*t + 2.0f/3.0f;
		float	val3 = -(p2) / 2.0f + t*t/2.0f + t/2.0f + 1.0f/6.0f;
		float	val4 = (p2) / 6.0f;

		Vector3 p;
		p = BSplineRoute[dir, idx+0];
		ret.x = p.x * val1;
		ret.y = p.y * val1;
		ret.z = p.z * val1;

		p = BSplineRoute[dir, idx+1];
		ret.x = ret.x + p.x * val2;
		ret.y = ret.y + p.y * val2;
		ret.z = ret.z + p.z * val2;

		p = BSplineRoute[dir, idx+2];
		ret.x = ret.x + p.x * val3;
		ret.y = ret.y + p.y * val3;
		ret.z = ret.z + p.z * val3;

		p = BSplineRoute[dir, idx+3];
		ret.x = ret.x + p.x * val4;
		ret.y = ret.y + p.y * val4;
		ret.z = ret.z + p.z * val4;

		return ret;
	}

	//--------------------------------
	// リズムオブジェ削除
	//--------------------------------
	private void DeleteRhythmIcon(ButtonT button)
	{
		// After the fade, OnTweenFinishIcon hides the object once its alpha reaches zero.
		button.TweenScale.enabled = true;
		button.TweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		button.TweenScale.to = new Vector3(0.8f, 0.8f, 0.8f);
		button.TweenScale.duration = RhythmIconDelTime;
		button.TweenScale.ResetToBeginning();

		button.TweenAlpha.enabled = true;
		button.TweenAlpha.from = 1.0f;
		button.TweenAlpha.to = 0.0f;
		button.TweenAlpha.duration = RhythmIconDelTime;
		button.TweenAlpha.ResetToBeginning();
	}

	//--------------------------------
	// 次のジャッジボタンのインデックスを取得
	//--------------------------------
	private int NextJudgeIdx(int now_idx)
	{
		// Buttons with zero score are decoration and are skipped.
		List<ButtonT> buttons = Buttons[(int)NowScene];
		for (int i = now_idx+1; i < buttons.Count; i++) {
			if (buttons[i].Score != 0) {
				return i;
			}
		}
		// Returning Count means "no more judgements", which PressScreen checks.
		return buttons.Count;
	}

	///-------------------------------------------
	///画面押下
	///-------------------------------------------
	public void PressScreen()
	{
		// Presses are ignored before start, after the end and in auto mode.
		if (ExecRhythm == false) {
			return;
		}
		if (AutoEnable) {
			return;
		}
		// Only the button at JudgeIdx is considered, so presses can never skip ahead to a later
		// button.
		if (JudgeIdx >= Buttons[(int)NowScene].Count) {
			//もう判定が無い
			return;
		}

		ButtonT button = Buttons[(int)NowScene][JudgeIdx];
		if (button.Exec == true &&
			button.Moved == true && button.Judged == false && button.Deleted == false) {

			// A press after the hit time but before deletion is always graded SMALL.
			if (button.Stilled) {
				button.Judged = true;
				SuccessT	success = SuccessT.SMALL;
				PressSuccess(button, success);
				DebugJudgeIdx = JudgeIdx;
				DebugTag = button.Tag;
				DebugTmp = 0.0f;
				DebugSuccess = success;
				DebugSeIdx = button.SeIdx;

				DeleteRhythmIcon(button);
				button.Deleted = true;
				JudgeIdx = NextJudgeIdx(JudgeIdx);
			} else {
				float frame = 0.0f;
				SuccessT	success = SuccessT.CNT;

				if (UseIconRoute) {
					// Remaining travel in 60 fps frames: 0.1 s left gives 6 frames, which is then
					// checked against the grade windows.
					frame = (button.MovingTime - button.MovingTimer) / (1.0f/60.0f);
					for (SuccessT i = SuccessT.SMALL; i < SuccessT.CNT; i++) {
						if (frame > SuccessInfos[(int)i].ValidFrame) {
							break;
						}
						success = i;
					}
				} else {
					float	ftime	= button.MovingTime;
					// Converts frame windows to pixels: a 200-pixel trip over 1.0 s is 60 frames
					// at about 3.33 px each, so a 6-frame window becomes 20 px from the marker.
					float	fframe	= ftime / (1.0f/60.0f);
					float	fpixel	= RhythmIconPlaceRadius / fframe;
					frame	= Vector3.Distance(button.Obj.localPosition, RhythmMarkerRoot.localPosition);
					for (SuccessT i = SuccessT.SMALL; i < SuccessT.CNT; i++) {
						if (frame > (SuccessInfos[(int)i].ValidFrame * fpixel)) {
							break;
						}
						success = i;
					}
				}
				//成功したら処理
				if ((int)success < (int)SuccessT.CNT) {
					button.Judged = true;
					PressSuccess(button, success);
					DebugJudgeIdx = JudgeIdx;
					DebugTag = button.Tag;
					DebugTmp = frame;
					DebugSuccess = success;
					DebugSeIdx = button.SeIdx;

					// The icon is not faded here; the stop pass fades judged icons at their hit
					// time.
					JudgeIdx = NextJudgeIdx(JudgeIdx);
				}
			}
		}
	}

	//--------------------------------
	// 成功処理
	//--------------------------------
	private void PressSuccess(ButtonT button, SuccessT success)
	{
		// The combo is raised before scoring, so UpScore already counts this hit.
		JudgeCnt++;
		JudgeSuccessCnt++;

		//コンボ更新
		UpComb();

		//スコア計算
		int	score = button.Score;
		// The lucky-star score replaces the button's score rather than adding to it.
		if (button.LuckyStar != 0 && Scores[(int)NowScene].LuckyStar != LuckyStarT.NORMAL) {
			score = LuckyStarScore[(int)Scores[(int)NowScene].LuckyStar];
		}
		int score_add = UpScore(score, success);

		//エフェクト再生
		if (SuccessEffectMoved == false) {
			// The effect root leaves its parking spot only on the first success.
			SuccessEffectMoved = true;
			SuccessEffectRoot.localPosition = SuccessEffectInitPos;
			SuccessEffectRoot.localScale = Vector3.one;
		}
		DspEffect(success);

		//ボタンメッセージの表示とボタンSEの再生
		RMessage.DspMetyaIine(score_add, success, true);
		RMessage.DspIineText(success);
		// The sound is played only if the pre-play stage was reached; a press before SePrePlayTime
		// is silent.
		if (button.SePrePlayed) {
			RSound.PlayRhythmSe(button.SeIdx);
		}
	}

	//--------------------------------
	// 失敗処理
	//--------------------------------
	private void PressFailure(ButtonT button)
	{
		// A miss raises the judged total but not the success count, and resets the combo.
		JudgeCnt++;

		//コンボ更新
		ClearComb();
	}

	//--------------------------------
	// フィニッシュボーナス表示と決定ボーナスの付与
	//--------------------------------
	private void DspFinishBonus()
	{
		// The returned index is the FinishBonus entry; 0 is treated as a perfect finish.
		int type = AddFinishBonus();
		if (type == 0) {
			FinishBonusPerfect = true;
			// パーフェクト成功時のボイス
			ss_uo.GetSound().PlayVoice("VO_PERFECT_0");
		}
		else {
			// ゲージ0以上で終了した時のボイス
			ss_uo.GetSound().PlayVoice("VO_FINISH_0");
		}

		int	se_idx = 0;
		// Types 0 to 5 map to sounds 0, 1, 2, 3, 3, 4, offset by 4 in the RSound table; any other
		// type uses 0.
		switch (type) {
		case 0:	se_idx = 0;	break;
		case 1:	se_idx = 1;	break;
		case 2:	se_idx = 2;	break;
		case 3:	se_idx = 3;	break;
		case 4:	se_idx = 3;	break;
		case 5:	se_idx = 4;	break;
		}
		RSound.PlaySe(se_idx+4);
		RMessage.DspFinishBonus(type);
	}

	//--------------------------------
	// 成功エフェクト表示
	//--------------------------------
	private void DspEffect(SuccessT success)
	{
		Effects[(int)success].Obj.gameObject.SetActive(true);
		Effects[(int)success].Anim.Play("Rhythm_Effect_0", 0, 0.0f);
	}

	//--------------------------------
	// スコア加算
	//--------------------------------
	private int UpScore(int score, SuccessT success)
	{
		// Integer truncation at each step: base 10 with ScoreRate 5 gives 50, a grade rate of 1.5
		// gives 75, and a combo Rate of 0.2 adds 15 for 90.
		int score_add = score * ScoreRate;
		score_add = (int)((float)score_add * SuccessInfos[(int)success].ScoreRate);

		// Combo bonuses apply only while RhythmAction's CombEnable is set.
		if (RAction.CombEnable) {
			//コンボボーナスの計算
			for (int i = CombBonus.Length-1; i >= 0; i--) {
				// Only the highest reached threshold applies, and its bonus is added once.
				if (Scores[(int)NowScene].Comb >= CombBonus[i].Cnt) {
					score_add += (int)((float)score_add * CombBonus[i].Rate);
					print("comb=" + Scores[(int)NowScene].Comb + " rate=" + CombBonus[i].Rate.ToString("f2"));
					break;
				}
			}
		}

		//スコアに反映
		Scores[(int)NowScene].Value += score_add;

		return score_add;
	}

	//--------------------------------
	// フィニッシュボーナス計算とスコアに加算
	//--------------------------------
	private int AddFinishBonus()
	{
		//成功割合
		int rate = (int)((float)JudgeSuccessCnt / (float)JudgeCnt * 100.0f);

		//ボーナス
		int idx = 0;
		// The percentage is truncated, so 19 of 20 gives 95. The first entry whose Rate is met
		// wins, and if none is met the clamp below picks the last entry.
		for (idx = 0; idx < FinishBonus.Length; idx++) {
			if (rate >= FinishBonus[idx].Rate) {
				break;
			}
		}
		idx = Mathf.Clamp(idx, 0, FinishBonus.Length-1);

		//スコア加算
		Scores[(int)NowScene].Value += FinishBonus[idx].Score;

		//表示
		print ("AddFinishBonus() rate=" + rate + "(" + JudgeSuccessCnt + "/" + JudgeCnt + ") add=" + FinishBonus[idx].Score);

		return idx;
	}

	//--------------------------------
	// スコア取得
	//--------------------------------
	public int GetScore()
	{
		// Returns 0 until a scene has been started.
		if (NowScene != SceneT.MAX) {
			return Scores[(int)NowScene].Value;
		}

		return 0;
	}

	//--------------------------------
	// コンボ無効
	//--------------------------------
	private void ClearComb()
	{
		// Combo changes are ignored once the part has stopped running.
		if (ExecRhythm) {
			Scores[(int)NowScene].Comb = 0;
		}
	}

	//--------------------------------
	// コンボ更新
	//--------------------------------
	private void UpComb()
	{
		if (ExecRhythm) {
			Scores[(int)NowScene].Comb++;
		}
	}

	//--------------------------------
	// コンボ取得
	//--------------------------------
	public int GetComb()
	{
		// Returns 0 until a scene has been started.
		if (NowScene != SceneT.MAX) {
			return Scores[(int)NowScene].Comb;
		}

		return 0;
	}

	//--------------------------------
	// SE事前再生
	//--------------------------------
	private void PrePlaySe(ButtonT button)
	{
		// Maps four sound names to pre-play slots 0 to 3; any other name leaves SeIdx at -1.
		if (button.SuccessSound == "SE_IN_RTM_001") {
			button.SeIdx = RSound.PrePlayRhythmSe(0);
		} else if (button.SuccessSound == "SE_IN_RTM_002") {
			button.SeIdx = RSound.PrePlayRhythmSe(1);
		} else if (button.SuccessSound == "SE_IN_RTM_003") {
			button.SeIdx = RSound.PrePlayRhythmSe(2);
		} else if (button.SuccessSound == "SE_IN_RTM_004") {
			button.SeIdx = RSound.PrePlayRhythmSe(3);
		}
	}

	//--------------------------------
	// アイコンのTween終了時
	//--------------------------------
	public void OnTweenFinishIcon(GameObject obj)
	{
		// Fires after both fade-in and fade-out; only a fully transparent sprite is hidden, so a
		// finished fade-in leaves the icon visible.
		UISprite sp = obj.GetComponent<UISprite>();
		if (sp.color.a <= 0.0f) {
			obj.gameObject.SetActive(false);
		}
	}

	//--------------------------------
	// エフェクトのTween終了時
	//--------------------------------
	public void OnTweenFinishEffect(GameObject obj)
	{
		// Hides the effect as soon as its tween ends.
		obj.SetActive(false);
	}

#region GUI
	//--------------------------------
	// OnGUI関数
	//--------------------------------
	private void OnGUI()
	{
		// Shows the last judgement's index, tag, frame or pixel distance, grade and sound handle
		// in a full-width band 90% down the screen.
		if (DebugInfoDsp) {
			GUIStyle	style = new GUIStyle("Box");
			style.fontSize = Common.GetScreenFontSize(27);
			style.alignment = TextAnchor.MiddleCenter;
			string str = "Judge=" + DebugJudgeIdx + " " + DebugTag + " : " + DebugTmp.ToString("f5") + " " + DebugSuccess + " Se=" + DebugSeIdx;
			Rect	rect = new Rect(Screen.width * 0.0f, Screen.height * 0.9f,
									Screen.width * 1.0f, Screen.height * 0.05f);
			GUI.Label(rect, str, style);
		}
	}
#endregion
}

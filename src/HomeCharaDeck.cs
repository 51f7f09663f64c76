/*
 * Runs the home screen's character deck display for up to three slots of deck data. It places each
 * slot's character from card layout values, shows a speech bubble for a tapped character, and
 * switches between a team view, a one-character solo view and a zoomed solo view. Each switch
 * starts NGUI tweens on the slot objects, locks the buttons, waits a set time in a coroutine, then
 * records the new mode and swaps the on-screen controls. Init must run after Awake, because it
 * uses the cached sibling components and builds the deck before anything reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeCharaDeck : MonoBehaviour
{
	// 定位置
	public GameObject		CharaDeck;
	public GameObject		CharaSerif;
	public Vector3[]		SerifPos;
	public Vector3[]		SerifNamePos;

	/// <summary>
	/// Indexes into the PutPlaceT arrays: each array holds one entry per on-screen place, and Max
	/// is the count of places.
	/// </summary>
	public enum PlaceT
	{
		Center = 0,
		Left,
		Right,
		Max,
	}

	/// <summary>
	/// Seconds for the whole-deck fade in and fade out. ClickViewTeam waits this long plus 0.1 s so
	/// the fade out finishes before the characters are moved.
	/// </summary>
	public float			CharaAlphaTime = 0.2f;

	/// <summary>
	/// One layout entry. Time is the tween length in seconds, Pos the local position, and Scale the
	/// base scale before each card's unique_scaling is applied.
	/// </summary>
	[System.Serializable]
	public class PutPlaceT
	{
		public float				Time;
		public Vector3				Pos = Vector3.zero;
		public float				Scale = 1.0f;
	}
	/// <summary>
	/// Indexed by deck slot. When logged in, SetCharaInitPos overwrites these entries from the card
	/// data before they are used.
	/// </summary>
	public PutPlaceT[]				TeamInitPlace;
	public PutPlaceT[]				ToSoloPlace;
	public PutPlaceT[]				SoloPlace;
	public PutPlaceT[]				SoloZoomUpPlace;

	// 画面
	public GameObject				ViewObj;
	public GameObject				ZoomObj;
	public GameObject				SlideArrowObj;

	private Header					Head = null;
	private Footer					Foot = null;
	private HomeMain				Main = null;
	private HomeData				Data = null;
	private HomeEvent				Event = null;
	private HomeMenu				Menu = null;
	private HomeZoomButton			ZoomButton = null;
	private HomeInputFlick			InputFlick = null;

	/// <summary>
	/// Deck slot shown at the centre in solo view. SetCharaTeamPos resets it to 0 and
	/// MoveCharaSlide changes it.
	/// </summary>
	private int						CenterChara;

	// セリフデータ
	private List<int>				CharaSerifIdx = new List<int>();

	public float					SerifDspTime = 5.0f;
	private bool					ExecSerifDsp = false;
	private float					SerifDspTimer = 0.0f;
	private TweenAlpha				SerifTween;

	private enum SlideT
	{
		Left = 0,
		Right,
	}

	private enum ViewModeT
	{
		Team = 0,
		Solo,
	}
	private ViewModeT				ViewMode = ViewModeT.Team;

	private enum ZoomModeT
	{
		Down = 0,
		Up,
	}
	private ZoomModeT				ZoomMode = ZoomModeT.Down;

	///========================================================================================
	void Awake()
	{
		// コンポーネント
		Main = GetComponent< HomeMain >();
		Data = GetComponent< HomeData >();
		Event = GetComponent< HomeEvent >();
		Menu = GetComponent< HomeMenu >();
		ZoomButton = GetComponent< HomeZoomButton >();
		InputFlick = GetComponent< HomeInputFlick >();
	}


	///========================================================================================
	#region 初期化

	public void Init()
	{
		// These are found scene-wide rather than on this object, and only the zoom coroutines use
		// them.
		Head = GameObject.FindObjectOfType< Header >();
		Foot = GameObject.FindObjectOfType< Footer >();

		// Must come before InitChara and InitSerif, which read IsCharaDeckOk and CharaDeck from
		// the built deck.
		Data.MakeCharaDeck();

		InitChara();
		InitSerif();

		SetViewZoomObj();
	}

	private void SetViewZoomObj()
	{
		// Child 0 and child 1 of ViewObj and ZoomObj are alternative buttons: ViewObj 0 switches
		// to solo and 1 back to team, while ZoomObj 0 zooms up and 1 zooms down.
		if( ! Data.IsCharaDeckOk )
		{
			ViewObj.SetActive( false );
			ZoomObj.SetActive( false );
			SlideArrowObj.SetActive( false );
		}
		else if( ViewMode == ViewModeT.Team )
		{
			ViewObj.transform.GetChild( 0 ).gameObject.SetActive( true );
			ViewObj.transform.GetChild( 1 ).gameObject.SetActive( false );
			ZoomObj.transform.GetChild( 0 ).gameObject.SetActive( false );
			ZoomObj.transform.GetChild( 1 ).gameObject.SetActive( false );

			SlideArrowObj.SetActive( false );
		}
		else if( ViewMode == ViewModeT.Solo )
		{
			if( ZoomMode == ZoomModeT.Down )
			{
				ViewObj.transform.GetChild( 0 ).gameObject.SetActive( false );
				ViewObj.transform.GetChild( 1 ).gameObject.SetActive( true );
				ZoomObj.transform.GetChild( 0 ).gameObject.SetActive( true );
				ZoomObj.transform.GetChild( 1 ).gameObject.SetActive( false );
			}
			else
			{
				ViewObj.transform.GetChild( 0 ).gameObject.SetActive( false );
				ViewObj.transform.GetChild( 1 ).gameObject.SetActive( false );
				ZoomObj.transform.GetChild( 0 ).gameObject.SetActive( false );
				ZoomObj.transform.GetChild( 1 ).gameObject.SetActive( true );
			}

			// Arrows are shown only when there is another member to slide to.
			SlideArrowObj.SetActive( Data.CharaDeckMemberCnt > 1 );
		}
	}

	/// <summary>
	/// Walks the three slots in a ring, skipping slots whose UId is 0. "left" steps upward and
	/// "right" steps downward. Example: center 0 with slot 1 empty gives left 1→2 and right 2, so
	/// both sides are the same slot. If no other slot has a nonzero UId and center does, both walks
	/// come back to center.
	/// </summary>
	private void GetCharaSidePlace(
		int		center,
		ref int	left,
		ref int	right )
	{
		left = center;
		do
		{
			// 左
			left++;
			if( left >= 3 )
			{
				left = 0;
			}
		}
		while( Data.CharaDeck[ left ].UId == 0 );

		right = center;
		do
		{
			// 右
			right--;
			if( right < 0 )
			{
				right = 2;
			}
		}
		while( Data.CharaDeck[ right ].UId == 0 );
	}

	#endregion


	///========================================================================================
	#region 毎フレーム

	void Update()
	{
		// セリフ
		if( ExecSerifDsp == true )
		{
			// The timer runs only while a line is on show. OnSerif resets it, and after
			// SerifDspTime seconds (5 by default) the bubble starts to fade.
			SerifDspTimer += Time.deltaTime;
			if( SerifDspTimer > SerifDspTime )
			{
				DeleteSerif();
			}
		}

		// フリック
		ChkFlick();
	}

	// フリック検知
	void ChkFlick()
	{
		// Flicks only act in solo view. ViewMode changes only after a view coroutine's wait, so a
		// flick during the move to solo is ignored.
		if( ViewMode == ViewModeT.Solo && InputFlick.IsFlick() )
		{
			bool enable = true;
			if( ZoomMode == ZoomModeT.Down )
			{
				// 開始位置が画面高さの 0.85 より上、0.3 より下はキャンセル
				Vector3 pos = InputFlick.GetFlickStartPos();
				// Fraction of screen height. Example: a start y of 400 on a 1920-high screen gives
				// 0.21, which is below 0.3, so the flick is dropped. This band check applies only
				// when not zoomed.
				float per_y = ( pos.y / Screen.height );
				if( per_y > 0.85f || per_y < 0.3f )
				{
					enable = false;
				}
			}

			if( enable == true )
			{
				// 操作によるスライド
				if( InputFlick.GetFlickDir() == HomeInputFlick.DirT.Left )
				{
					// 左
					OnClickSlideLeft();
				}
				else if( InputFlick.GetFlickDir() == HomeInputFlick.DirT.Right )
				{
					// 右
					OnClickSlideRight();
				}
			}
		}
	}
	#endregion


	///========================================================================================
	#region キャラクター

	// 初期化
	private void InitChara()
	{
		if( Data.IsCharaDeckOk )
		{
			// 配置
			SetCharaInitPos();

			// 画像
			SetCharaImage();

			SetCharaTeamPos();
		}
		else
		{
			// Without a valid deck the whole character group is hidden. SetViewZoomObj also hides
			// every control in that case.
			CharaDeck.SetActive( false );
		}
	}

	// 初期配置
	private void SetCharaInitPos()
	{
		// When not logged in, the inspector values of TeamInitPlace are kept unchanged.
		if( Logined.Instance.IsLogined )
		{
			// The center, left and right places all come from slot 0's card. Slot 0 takes the
			// center, slot 1 the left place and slot 2 the right place.
			net.MasterCard card = Data.CharaDeck[ 0 ].CardInfo;

			for( int i = 0; i < 3; i++ )
			{
				Vector3 pos = Vector3.zero;
				float scale = 1.0f;
				
				switch( i )
				{
				case 0:
					pos.x = card.center_position_x;
					pos.y = card.center_position_y;
					// Scaling values are per mille: 1250 becomes 1.25.
					scale = ( card.center_scaling / 1000.0f );
					break;

				case 1:
					pos.x = card.left_position_x;
					pos.y = card.left_position_y;
					scale = ( card.left_scaling / 1000.0f );
					break;

				case 2:
					pos.x = card.right_position_x;
					pos.y = card.right_position_y;
					scale = ( card.right_scaling / 1000.0f );
					break;
				}

				TeamInitPlace[ i ].Pos = pos;
				TeamInitPlace[ i ].Scale = scale;
			}

			// This loop runs after the first one, so each offset is scaled by the final scale.
			// Example: base 1.25 × unique_scaling 800/1000 = 1.0, so unique_position_x 40 adds 40
			// to x.
			for( int i = 0; i < 3; i++ )
			{
				TeamInitPlace[ i ].Scale *= ( Data.CharaDeck[ i ].CardInfo.unique_scaling / 1000.0f );
				TeamInitPlace[ i ].Pos.x += Data.CharaDeck[ i ].CardInfo.unique_position_x * TeamInitPlace[ i ].Scale;
				TeamInitPlace[ i ].Pos.y += Data.CharaDeck[ i ].CardInfo.unique_position_y * TeamInitPlace[ i ].Scale;
			}
		}
	}

	// 画像設置
	private void SetCharaImage()
	{
		for( int i = 0; i < 3; i++ )
		{
			if( Data.CharaDeck[ i ].UId != 0 )
			{
				if( Logined.Instance.IsLogined )
				{
					// The texture sits two levels down under each slot object.
					UITexture chara_tex = CharaDeck.transform.GetChild( i ).GetChild( 0 ).GetChild( 0 ).GetComponent< UITexture >();
					chara_tex.mainTexture = CharacterData.Instance.GetCharaTexture( Data.CharaDeck[ i ].CardId, CharacterData.CharaTexType.WHOLE );
				}
			}
			else
			{
				// Empty slots are deactivated, so later tweens on them have no visible effect.
				CharaDeck.transform.GetChild( i ).gameObject.SetActive( false );
			}
		}
	}

	// 削除
	private void DeleteChara()
	{
		for( int i = 0; i < 3; i++ )
		{
			Transform chara_obj = CharaDeck.transform.GetChild( i );

			TweenAlpha tween = chara_obj.GetComponent< TweenAlpha >();
			tween.enabled = true;
			tween.from = 1.0f;
			tween.to = 0.0f;
			tween.duration = CharaAlphaTime;
			// ResetToBeginning restarts the tween from its "from" value, so this fade always
			// starts from full alpha.
			tween.ResetToBeginning();
		}
	}

	// 移動：チーム
	private void SetCharaTeamPos()
	{
		CenterChara = 0;
		for( int i = 0; i < 3; i++ )
		{
			Transform chara_obj = CharaDeck.transform.GetChild( i );
			chara_obj.localPosition = TeamInitPlace[ i ].Pos;
			chara_obj.localScale = new Vector3( TeamInitPlace[ i ].Scale, TeamInitPlace[ i ].Scale, TeamInitPlace[ i ].Scale );

			// Disables leftover solo position and scale tweens so they cannot keep driving the
			// transform that was just snapped into place.
			chara_obj.GetComponent< TweenPosition >().enabled = false;
			chara_obj.GetComponent< TweenScale >().enabled = false;

			TweenAlpha tween = chara_obj.GetComponent< TweenAlpha >();
			tween.enabled = true;
			tween.from = 0.0f;
			tween.to = 1.0f;
			tween.duration = CharaAlphaTime;
			tween.ResetToBeginning();
		}
	}

	// 移動：ソロ
	private void SetCharaSolo()
	{
		// Each slot tweens from wherever it is now to its ToSoloPlace entry, using its own Time.
		// ClickViewSolo waits only for entry 0's Time.
		for( int i = 0; i < 3; i++ )
		{
			Transform chara_obj = CharaDeck.transform.GetChild( i );

			// スケール
			float scale = ( ToSoloPlace[ i ].Scale * Data.CharaDeck[ i ].CardInfo.unique_scaling / 1000.0f );
			TweenScale tween_scale = chara_obj.GetComponent< TweenScale >();
			tween_scale.enabled = true;
			tween_scale.from = chara_obj.localScale;
			tween_scale.to = new Vector3( scale, scale, scale );
			tween_scale.duration = ToSoloPlace[ i ].Time;
			tween_scale.ResetToBeginning();

			// 座標
			Vector3 pos = ToSoloPlace[ i ].Pos;
			pos.x += Data.CharaDeck[ i ].CardInfo.unique_position_x * scale;
			pos.y += Data.CharaDeck[ i ].CardInfo.unique_position_y * scale;
			TweenPosition tween_pos = chara_obj.GetComponent< TweenPosition >();
			tween_pos.enabled = true;
			tween_pos.from = chara_obj.localPosition;
			tween_pos.to = pos;
			tween_pos.duration = ToSoloPlace[ i ].Time;
			tween_pos.ResetToBeginning();
		}
	}

	/// <summary>
	/// Moves only the center character, using the Center entry of SoloZoomUpPlace.
	/// </summary>
	private void SetCharaSoloZoomUp()
	{
		Transform chara_obj = CharaDeck.transform.GetChild( CenterChara );

		// スケール
		float scale = ( SoloZoomUpPlace[ 0 ].Scale * Data.CharaDeck[ CenterChara ].CardInfo.unique_scaling / 1000.0f );
		TweenScale tween_scale = chara_obj.GetComponent< TweenScale >();
		tween_scale.enabled = true;
		tween_scale.from = chara_obj.localScale;
		tween_scale.to = new Vector3( scale, scale, scale );
		tween_scale.duration = SoloZoomUpPlace[ 0 ].Time;
		tween_scale.ResetToBeginning();

		// 座標
		Vector3 pos = SoloZoomUpPlace[ 0 ].Pos;
		pos.x += Data.CharaDeck[ CenterChara ].CardInfo.unique_position_x * scale;
		pos.y += Data.CharaDeck[ CenterChara ].CardInfo.unique_position_y * scale;
		TweenPosition tween_pos = chara_obj.GetComponent< TweenPosition >();
		tween_pos.enabled = true;
		tween_pos.from = chara_obj.localPosition;
		tween_pos.to = pos;
		tween_pos.duration = SoloZoomUpPlace[ 0 ].Time;
		tween_pos.ResetToBeginning();
	}

	/// <summary>
	/// Returns the center character to the Center entry of SoloPlace, the layout MoveCharaSlide
	/// uses when not zoomed.
	/// </summary>
	private void SetCharaSoloZoomDown()
	{
		Transform chara_obj = CharaDeck.transform.GetChild( CenterChara );

		// スケール
		float scale = ( SoloPlace[ 0 ].Scale * Data.CharaDeck[ CenterChara ].CardInfo.unique_scaling / 1000.0f );
		TweenScale tween_scale = chara_obj.GetComponent< TweenScale >();
		tween_scale.enabled = true;
		tween_scale.from = chara_obj.localScale;
		tween_scale.to = new Vector3( scale, scale, scale );
		tween_scale.duration = SoloPlace[ 0 ].Time;
		tween_scale.ResetToBeginning();

		// 座標
		Vector3 pos = SoloPlace[ 0 ].Pos;
		pos.x += Data.CharaDeck[ CenterChara ].CardInfo.unique_position_x * scale;
		pos.y += Data.CharaDeck[ CenterChara ].CardInfo.unique_position_y * scale;
		TweenPosition tween_pos = chara_obj.GetComponent< TweenPosition >();
		tween_pos.enabled = true;
		tween_pos.from = chara_obj.localPosition;
		tween_pos.to = pos;
		tween_pos.duration = SoloPlace[ 0 ].Time;
		tween_pos.ResetToBeginning();
	}

	// スライド
	private void MoveCharaSlide( SlideT dir, ZoomModeT zoom )
	{
		PutPlaceT[] data = null;
		if( zoom == ZoomModeT.Down )
		{
			data = SoloPlace;
		}
		else
		{
			data = SoloZoomUpPlace;
		}

		// チーム編成でサイドの参加していない場所はスキップ
		int left_pos = 0;
		int right_pos = 0;
		GetCharaSidePlace( CenterChara, ref left_pos, ref right_pos );

		int old_pos = 0;
		// With only two members, left_pos equals right_pos, so both directions bring the same
		// character in.
		if( dir == SlideT.Left )
		{
			old_pos = right_pos;
		}
		else
		{
			old_pos = left_pos;
		}

		int old_data_idx = 0;
		int new_data_idx = 0;
		if( dir == SlideT.Left )
		{
			old_data_idx = (int)PlaceT.Left;
			new_data_idx = (int)PlaceT.Right;
		}
		else
		{
			old_data_idx = (int)PlaceT.Right;
			new_data_idx = (int)PlaceT.Left;
		}

		// Center→Old
		{
			Transform chara_obj = CharaDeck.transform.GetChild( CenterChara );

			// スケール
			float scale = ( data[ old_data_idx ].Scale * Data.CharaDeck[ CenterChara ].CardInfo.unique_scaling / 1000.0f );
			TweenScale tween_scale = chara_obj.GetComponent< TweenScale >();
			tween_scale.enabled = true;
			tween_scale.from = chara_obj.localScale;
			tween_scale.to = new Vector3( scale, scale, scale );
			// The outgoing character uses the Center entry's Time, while the incoming one below
			// uses the new place's Time.
			tween_scale.duration = data[ (int)PlaceT.Center ].Time;
			tween_scale.ResetToBeginning();
			
			// 座標
			Vector3 old_pos_data = data[ old_data_idx ].Pos;
			old_pos_data.x += Data.CharaDeck[ CenterChara ].CardInfo.unique_position_x * scale;
			old_pos_data.y += Data.CharaDeck[ CenterChara ].CardInfo.unique_position_y * scale;

			TweenPosition tween_po = chara_obj.GetComponent< TweenPosition >();
			tween_po.enabled = true;
			tween_po.from = chara_obj.localPosition;
			tween_po.to = old_pos_data;
			tween_po.duration = data[ (int)PlaceT.Center ].Time;
			tween_po.ResetToBeginning();
		}

		// Old→New
		{
			Transform chara_obj = CharaDeck.transform.GetChild( old_pos );

			// 座標・スケール
			float pos_scale = ( data[ new_data_idx ].Scale * Data.CharaDeck[ old_pos ].CardInfo.unique_scaling / 1000.0f );
			// The character is snapped before the tweens are set, so their "from" values read this
			// snapped scale and position and the character enters from the side.
			chara_obj.localScale = new Vector3( pos_scale, pos_scale, pos_scale );

			Vector3 new_pos = data[ new_data_idx ].Pos;
			new_pos.x += Data.CharaDeck[ old_pos ].CardInfo.unique_position_x * pos_scale;
			new_pos.y += Data.CharaDeck[ old_pos ].CardInfo.unique_position_y * pos_scale;
			chara_obj.localPosition = new_pos;

			// アニメデータは共通（未知-合流）
			// スケール
			float scale = ( data[ (int)PlaceT.Center ].Scale * Data.CharaDeck[ old_pos ].CardInfo.unique_scaling / 1000.0f );
			TweenScale tween_scale = chara_obj.GetComponent< TweenScale >();
			tween_scale.enabled = true;
			tween_scale.from = chara_obj.localScale;
			tween_scale.to = new Vector3( scale, scale, scale );
			tween_scale.duration = data[ new_data_idx ].Time;
			tween_scale.ResetToBeginning();

			// 座標
			Vector3 pos = data[ (int)PlaceT.Center ].Pos;
			pos.x += Data.CharaDeck[ old_pos ].CardInfo.unique_position_x * scale;
			pos.y += Data.CharaDeck[ old_pos ].CardInfo.unique_position_y * scale;
			TweenPosition tween_pos = chara_obj.GetComponent< TweenPosition >();
			tween_pos.enabled = true;
			tween_pos.from = chara_obj.localPosition;
			tween_pos.to = pos;
			tween_pos.duration = data[ new_data_idx ].Time;
			tween_pos.ResetToBeginning();
		}

		CenterChara = old_pos;
	}

	// キャラ選択
	public void OnClickChara( GameObject obj )
	{
		ss_uo.GetSound().PlaySe( "SE_TAP" );
		// The sibling index of the clicked object's parent is used as the deck slot, so the tap
		// target must sit directly under a slot's child object.
		OnSerif( obj.transform.parent.GetSiblingIndex() );
	}

	#endregion


	///========================================================================================
	#region セリフ処理

	private void InitSerif()
	{
		// CharaSerifIdx is filled only when the deck is valid, and OnSerif indexes it by slot.
		if( Data.IsCharaDeckOk )
		{
			// イベントオブジェクト初期化
			SerifTween = CharaSerif.GetComponent< TweenAlpha >();
			SerifTween.enabled = false;
			CharaSerif.SetActive( false );

			// セリフの時変わるように管理するIDを作成
			for( int i = 0; i < 3; i++ )
			{
				CharaSerifIdx.Add( -1 );
			}
		}
		else
		{
			CharaSerif.SetActive( false );
		}
	}

	private void OnSerif( int chara_idx )
	{
		// 表示位置
		int pos_idx = chara_idx;
		// In solo view the bubble always uses SerifPos[0], whichever slot was tapped.
		if( ViewMode == ViewModeT.Solo )
		{
			pos_idx = 0;
		}

		CharaSerif.transform.localPosition = SerifPos[ pos_idx ];

		// キャラ名
		Transform chara_name = CharaSerif.transform.GetChild( 0 );
		UILabel chara_name_label = chara_name.GetChild( 1 ).GetComponent< UILabel >();
		chara_name_label.text = Data.CharaDeck[ chara_idx ].Name;

		// セリフ（セリフがないとき、セリフが１つはその値、複数あるときはキャラごとに固有の値）
		UILabel serif = CharaSerif.transform.GetChild( 1 ).GetComponent< UILabel >();
		if( Data.CharaDeck[ chara_idx ].Serif.Count > 0 )
		{
			if( Data.CharaDeck[ chara_idx ].Serif.Count == 1 )
			{
				serif.text = Data.CharaDeck[ chara_idx ].Serif[ 0 ].Serif;
			}
			else
			{
				// 現在のセリフインデックスが無いとき、作成
				if( CharaSerifIdx[ chara_idx ] == -1 )
				{
					// Random.Range with ints excludes the top value, so a count of 3 picks 0 to 2.
					// The pick is stored, so later taps on the same slot show the same line.
					CharaSerifIdx[ chara_idx ] = Random.Range( 0, Data.CharaDeck[ chara_idx ].Serif.Count );
				}
				serif.text = Data.CharaDeck[ chara_idx ].Serif[ ( CharaSerifIdx[ chara_idx ] ) ].Serif;
			}
		}
		else
		{
			serif.text = string.Empty;
		}

		// タイマ起動
		SerifTween.enabled = true;
		SerifTween.from = 1.0f;
		SerifTween.to = 1.0f;
		SerifTween.duration = 0.05f;
		SerifTween.ResetToBeginning();

		CharaSerif.SetActive( true );

		// Restarts the display countdown that Update checks.
		SerifDspTimer = 0.0f;
		ExecSerifDsp = true;
	}

	private void DeleteSerif()
	{
		// Clearing this first lets OnFinishSerif hide the bubble when the fade started below
		// completes.
		ExecSerifDsp = false;

		// The fade starts only if no alpha tween is running. DeleteSerif is also called on every
		// mode change, even when no line is shown.
		if( SerifTween.enabled == false )
		{
			// タイマ起動
			SerifTween.enabled = true;
			SerifTween.from = 1.0f;
			SerifTween.to = 0.0f;
			SerifTween.duration = 0.2f;
			SerifTween.ResetToBeginning();
		}
	}

	// Alpha解除
	public void OnFinishSerif()
	{
		// Hides the bubble only when no display countdown is running, so a call while a line is on
		// show leaves it visible.
		if( ExecSerifDsp == false )
		{
			CharaSerif.SetActive( false );
		}
	}

	#endregion


	///========================================================================================
	#region UI処理

	private void SetButtonsEnable( bool enable )
	{
		ZoomButton.SetButtonEnable( enable );

		// GetComponentsInChildren leaves out inactive objects by default, so colliders on hidden
		// children are not changed here.
		BoxCollider[] obj_col = ViewObj.GetComponentsInChildren< BoxCollider >();
		foreach( BoxCollider cl in obj_col )
		{
			cl.enabled = enable;
		}

		obj_col = SlideArrowObj.GetComponentsInChildren< BoxCollider >();
		foreach( BoxCollider cl in obj_col )
		{
			cl.enabled = enable;
		}
	}

	// ボタンが押されて演出まで（引数、無し）
	public void OnClickViewSolo()
	{
		ss_uo.GetSound().PlaySe( "SE_TAP" );
		StartCoroutine( ClickViewSolo() );
	}

	private IEnumerator ClickViewSolo()
	{
		// 移動（Solo）
		SetCharaSolo();

		// セリフを消す
		DeleteSerif();

		// ボタンを止める
		SetButtonsEnable( false );

		yield return new WaitForSeconds( ToSoloPlace[ 0 ].Time );

		// 終了
		ViewMode = ViewModeT.Solo;
		ZoomMode = ZoomModeT.Down;
		SetViewZoomObj();

		// ボタンを動かす
		InputFlick.SetEnable( true );
		SetButtonsEnable( true );
	}

	// ボタンが押されて演出まで（引数、無し）
	public void OnClickViewTeam()
	{
		ss_uo.GetSound().PlaySe( "SE_TAP" );
		StartCoroutine( ClickViewTeam() );
	}

	private IEnumerator ClickViewTeam()
	{
		// 消す
		DeleteChara();

		// セリフを消す
		DeleteSerif();

		// ボタンを止める
		InputFlick.SetEnable( false );
		SetButtonsEnable( false );

		yield return new WaitForSeconds( CharaAlphaTime + 0.1f );

		// 移動（Team）
		SetCharaTeamPos();

		// 終了
		ViewMode = ViewModeT.Team;
		ZoomMode = ZoomModeT.Down;
		SetViewZoomObj();

		// ボタンを動かす
		SetButtonsEnable( true );
	}

	// ボタンが押されて演出まで（引数、無し）
	public void OnClickSlideLeft()
	{
		// Flicks also come through here, and ZoomMode decides which layout the slide uses.
		ss_uo.GetSound().PlaySe( "SE_NEXT" );

		if( ZoomMode == ZoomModeT.Down )
		{
			StartCoroutine( ClickSlideArrow( SlideT.Left ) );
		}
		else
		{
			StartCoroutine( ClickSlideArrowZoomUp( SlideT.Left ) );
		}
	}
	// ボタンが押されて演出まで（引数、無し）
	public void OnClickSlideRight()
	{
		ss_uo.GetSound().PlaySe( "SE_NEXT" );

		if( ZoomMode == ZoomModeT.Down )
		{
			StartCoroutine( ClickSlideArrow( SlideT.Right ) );
		}
		else
		{
			StartCoroutine( ClickSlideArrowZoomUp( SlideT.Right ) );
		}
	}

	private IEnumerator ClickSlideArrow( SlideT dir )
	{
		// キャラクターのスライド
		MoveCharaSlide( dir, ZoomModeT.Down );

		// セリフを消す
		DeleteSerif();

		// ボタンを止める
		InputFlick.SetEnable( false );
		SetButtonsEnable( false );

		// Waits only for SoloPlace[0].Time, although MoveCharaSlide's tweens use the Center and
		// side entries' Time values.
		yield return new WaitForSeconds( SoloPlace[ 0 ].Time );

		// ボタンを動かす
		InputFlick.SetEnable( true );
		SetButtonsEnable( true );
	}

	private IEnumerator ClickSlideArrowZoomUp( SlideT dir )
	{
		// キャラクターのスライド
		MoveCharaSlide( dir, ZoomModeT.Up );

		// セリフを消す
		DeleteSerif();

		// ボタンを止める
		InputFlick.SetEnable( false );
		SetButtonsEnable( false );

		yield return new WaitForSeconds( SoloZoomUpPlace[ 0 ].Time );

		// ボタンを動かす
		InputFlick.SetEnable( true );
		SetButtonsEnable( true );
	}

	public void OnClickZoomUp()
	{
		ss_uo.GetSound().PlaySe( "SE_TAP" );
		StartCoroutine( ClickZoomUp() );
	}

	private IEnumerator ClickZoomUp()
	{
		// キャラ
		SetCharaSoloZoomUp();

		// セリフ
		DeleteSerif();

		// 各スライド
		Event.SlideOut();
		Event.SetBannerColliderEnable( false );
		Menu.SlideOut();
		Menu.SetBannerColliderEnable( false );
		Head.SlideOut();
		Head.SetButtonEnable( false );
		Foot.SlideOut();
		Foot.SetButtonEnable( false );

		// ボタンを止める
		InputFlick.SetEnable( false );
		SetButtonsEnable( false );

		yield return new WaitForSeconds( SoloZoomUpPlace[ 0 ].Time );

		// 終了
		ViewMode = ViewModeT.Solo;
		ZoomMode = ZoomModeT.Up;
		SetViewZoomObj();

		// ボタンを動かす
		InputFlick.SetEnable( true );
		// Zoom button display starts only after the zoom has finished. ClickZoomDown stops it.
		ZoomButton.StartDsp();
		SetButtonsEnable( true );
	}

	public void OnClickZoomDown()
	{
		ss_uo.GetSound().PlaySe( "SE_CANCEL" );
		StartCoroutine( ClickZoomDown() );
	}

	private IEnumerator ClickZoomDown()
	{
		// キャラ
		SetCharaSoloZoomDown();

		// セリフ
		DeleteSerif();

		// 各イベントオブジェクト
		Event.SlideIn();
		Menu.SlideIn();
		Head.SlideIn();
		Foot.SlideIn();

		InputFlick.SetEnable( false );
		SetButtonsEnable( false );

		// The wait uses the zoom-up entry's Time, not SoloPlace, even though the character is
		// tweening back to the SoloPlace layout.
		yield return new WaitForSeconds( SoloZoomUpPlace[ 0 ].Time );

		ZoomButton.StopDsp();

		// 終了
		ViewMode = ViewModeT.Solo;
		ZoomMode = ZoomModeT.Down;
		SetViewZoomObj();

		// バナーのColliderを無効にしていたので戻す
		Event.SetBannerColliderEnable( true );
		Menu.SetBannerColliderEnable( true );
		Head.SetButtonEnable( true );
		Foot.SetButtonEnable( true );

		// ボタンを動かす
		InputFlick.SetEnable( true );
		SetButtonsEnable( true );
	}

	#endregion
}

/*
 * Runs the friend-list scene for one of six modes held in the static ExecMode. Awake resolves the
 * mode and anchors the UI. StartScene picks the matching FriendSelectBanner component, fetches the
 * list with Data.WebAPIFriend, builds the banners and unlocks input. Banner clicks start
 * coroutines that confirm through CommonDialog and send a net.WebAPI request in a retry loop; the
 * request's callback sets WebAPIDone and WebAPIOk. The Exit flag is the shared lock: each click
 * handler returns while it is true, each coroutine sets it on entry and clears it only when it
 * hands control back to the list. Leaving fades out, closes the header and footer, and loads the
 * next scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FriendMain : MonoBehaviour 
{
	//--------------------------------------------------
	// Exec mode
	//--------------------------------------------------
	public enum ExecModeT
	{
		/// <summary>
		/// Means "no override" for DebugExecMode; as a stored mode, Awake turns it into Hello.
		/// </summary>
		None = -1,
		/// <summary>
		/// The numeric order matters: SetTitleEnable uses (int)mode as the child index under
		/// Titles, so Hello shows child 0 and Goodbye shows child 2.
		/// </summary>
		Hello = 0,
		Welcome,
		Goodbye,
		Search,
		SearchResult,
		Request,
		Petition,
	}
	/// <summary>
	/// Static, so a value set before this scene loads picks the mode. The initial 0 is Hello.
	/// </summary>
	static private ExecModeT m_ExecMode = 0;
	static public ExecModeT ExecMode
	{
		get { return m_ExecMode; }
		set { m_ExecMode = value; }
	}
	
	/// <summary>
	/// Anything other than None replaces m_ExecMode in Awake.
	/// </summary>
	public  ExecModeT DebugExecMode = ExecModeT.None;
	
	//--------------------------------------------------
	// Anchor
	//--------------------------------------------------
	public UIRoot UiRoot;

	/// <summary>
	/// These transforms have their y positions passed through Common.CalcAnchorPos once, in Awake.
	/// </summary>
	public Transform Titles;
	public Transform ScrollViewAnchor;
	public Transform BackButton;
	public Transform ForwardButton;
	public Transform GoodbyListCnt;
	
	//--------------------------------------------------
	// Instance
	//--------------------------------------------------
	private ss_SceneManager m_scene_mana;
	/// <summary>
	/// FriendData on the same GameObject; it holds the per-mode lists and the WebAPIFriend status
	/// flags.
	/// </summary>
	private FriendData      Data;
	/// <summary>
	/// The mode's banner component, assigned in StartScene; it stays null until then.
	/// </summary>
	private FriendSelectBanner Select;

	//--------------------------------------------------
	// Create & Init
	//--------------------------------------------------
	private bool NoneData;
	
	//--------------------------------------------------
	// ProcSelectBanner
	//--------------------------------------------------
	private int  SelectedBannerNo;

	//--------------------------------------------------
	// WEB API
	//--------------------------------------------------
	private bool WebAPIDone;
	/// <summary>
	/// WebAPIDone ends a waiting loop, and WebAPIOk decides whether the retry loop stops. Done with
	/// Ok still false means the request is sent again.
	/// </summary>
	private bool WebAPIOk;

	/// <summary>
	/// Target like point for the gauge animation, taken from FriendLikeCallback or from the offline
	/// +10 path.
	/// </summary>
	private int  NewLikePoint;
	
	//--------------------------------------------------
	// Func
	//--------------------------------------------------
	private bool Exit = true;
	
	/// <summary>
	/// Seconds the gauge animation takes. At 0 or below the loop is skipped and the final value is
	/// set at once.
	/// </summary>
	public float LikePointBarTime = 1f;
	/// <summary>
	/// Serializable so that entries in FriendlyRankLooks can be edited in the Inspector.
	/// </summary>
	[Serializable]
	public class FriendlyRankLooksT
	{
		public string Str = string.Empty;
		public Color  Color = Color.white;
	}
	public FriendlyRankLooksT[] FriendlyRankLooks;

	//----------------------------------------------------------------------
	// Engine Message
	//----------------------------------------------------------------------

	void Awake()
	{
		// シーンマネージャー取得
		m_scene_mana = GameObject.FindObjectOfType<ss_SceneManager>();
		
		// Data
		Data = GetComponent<FriendData>();
		
		//--------------------------------------------------
		// ExecMode
		//--------------------------------------------------
		if( DebugExecMode == ExecModeT.None )
		{
			// Search becomes SearchResult because this scene shows results; other stored modes are
			// kept as they are.
			switch( m_ExecMode )
			{
			case ExecModeT.None:
				m_ExecMode = ExecModeT.Hello;
				break;

			case ExecModeT.Search:
				m_ExecMode = ExecModeT.SearchResult;
				break;
			}
		}
		else
		{
			// The debug override goes through the same Search remap, so Search never reaches
			// StartScene.
			m_ExecMode = DebugExecMode;
			if( m_ExecMode == ExecModeT.Search )
			{
				m_ExecMode = ExecModeT.SearchResult;
			}
		}

		SetTitleAnchor();
		SetScrollViewAnchor();
		SetOtherAnchor();
	}

	//----------------------------------------------------------------------
	// 1. 「フレンドからの挨拶一覧」を取得
	// 2. フレンド一覧画面作成
	//    なければBannarを非活性
	//    あれば、一覧をとりあえず作る
	//----------------------------------------------------------------------
	void Start()
	{
		// Frees assets left over from the previous scene before this scene's UI is built.
		Resources.UnloadUnusedAssets();
		ss_uo.GetSound().PlayBgm( "MENU", false );

		StartCoroutine(StartScene() );
	}

	//----------------------------------------------------------------------
	// Create
	//----------------------------------------------------------------------
	IEnumerator StartScene()
	{
		// The header and footer open with their buttons disabled until the list has loaded.
		Header.Instance.Open();
		Footer.Instance.Open( true );
			
		Header.Instance.SetButtonEnable( false );
		Footer.Instance.SetButtonEnable( false );

		Data.SetFriendlyRank();
		
		// Awake has already replaced None and Search, so every remaining mode has a case here.
		switch( m_ExecMode )
		{
		case ExecModeT.Hello:
			Select = GetComponent<FriendHello>();
			break;
			
		case ExecModeT.Welcome:
			Select = GetComponent<FriendWelcome>();
			break;
			
		case ExecModeT.Goodbye:
			Select = GetComponent<FriendGoodbye>();
			break;
			
		case ExecModeT.SearchResult:
			Select = GetComponent<FriendSearchResult>();
			break;
			
		case ExecModeT.Request:
			Select = GetComponent<FriendRequest>();
			break;
			
		case ExecModeT.Petition:
			Select = GetComponent<FriendPetition>();
			break;
		}
		
		//----------------------------------------------------------------------
		// InitScene
		//----------------------------------------------------------------------
		SetTitleEnable( true );
		// Everything is hidden until the banners exist; Select.Init then re-shows the buttons that
		// this mode uses.
		Select.BannerBase.SetActive( false );
		BackButton     .gameObject.SetActive( false );
		ForwardButton  .gameObject.SetActive( false );
		GoodbyListCnt  .gameObject.SetActive( false );

		ss_uo.FadeIn();

		//----------------------------------------------------------------------
		// WebAPI:Friend
		//----------------------------------------------------------------------
		while( true )
		{
			// The request is sent again until WebAPIFriendOk holds, with no attempt limit.
			Data.WebAPIFriend( m_ExecMode );

			while( !Data.WebAPIFriendDone )
			{
				yield return null;
			}

			if( Data.WebAPIFriendOk )
			{
				break;
			}
		}

		//----------------------------------------------------------------------
		// Create & init Banner
		//----------------------------------------------------------------------
		if( Select.Init() )
		{
			//----------------------------------------------------------------------
			// FadeIn終了待ち
			//----------------------------------------------------------------------
			while( ss_uo.IsFade() )
			{
				// Waits for the fade to finish so the dialog does not open over it.
				yield return null;
			}

			// ダイアログ表示
			NoneData = true;
			// Setting NoneData keeps Exit true at the end of this coroutine, so the list stays
			// locked while the dialog runs and MoveBack leaves.
			StartCoroutine( NoneDataDialog() );
		}

		// FadeIn終了待ち
		while( ss_uo.IsFade() )
		{
			yield return null;
		}

		// Hello mode keeps the header and footer locked; the only way out of it is the Forward
		// button.
		if( m_ExecMode != ExecModeT.Hello )
		{
			Header.Instance.SetButtonEnable( true );
			Footer.Instance.SetButtonEnable( true );
		}
		
		if( !NoneData )
		{
			// Releasing Exit is the point where banner and button clicks begin to be handled.
			Exit = false;
		}
	}
	
	//----------------------------------------------------------------------
	void Update()
	{
		// Only reacts to Exit; all work happens in coroutines.
		if( Exit ) return;
	}

	//----------------------------------------------------------------------
	// 移動
	//----------------------------------------------------------------------
	private void MoveBack()
	{
		// The default is the scene manager's Back; Welcome leads to StorySelect and Hello leads to
		// the FriendWelcome scene.
		NextScene next = NextScene.Back;
		switch( m_ExecMode )
		{
		case ExecModeT.Welcome : next = NextScene.GoStory;   break;
		case ExecModeT.Hello : next = NextScene.GoWelcome; break;
		}

		StartCoroutine( ExitScene( next ) );
	}
	private enum NextScene
	{
		Back = 0,

		ForceFriendMenu,

		GoStory,
		GoHome,
		GoTitle,
		GoNews,
		GoWelcome,
	}
	/// <summary>
	/// Exit stays true from here on, so no click can start another coroutine during the fade or the
	/// load.
	/// </summary>
	IEnumerator ExitScene( NextScene next_scene )
	{
		Exit = true;

		Header.Instance.SetButtonEnable( false );
		Footer.Instance.SetButtonEnable( false );

		ss_uo.Fade();
		while( ss_uo.IsFade() ) yield return null;

		Header.Instance.Close();
		Footer.Instance.Close();
		switch( next_scene )
		{
		case NextScene.Back:
			// Without an ss_SceneManager in the scene, each case falls back to loading a scene by
			// name through SceneManager.
			if( m_scene_mana )	m_scene_mana.LoadSceneBack();
			else				SceneManager.LoadScene( "Boot" );
			break;

		case NextScene.ForceFriendMenu:
			if( m_scene_mana )	m_scene_mana.LoadSceneBack( 2 );// なぜか直接Loadすると古いものが残る。
			else				SceneManager.LoadScene( "PazzleMenu" );
			break;

		case NextScene.GoStory:
			// The StoryMain static flags are cleared before StorySelect loads.
			StoryMain.FromHomeEvent   = false;
			StoryMain.FromHomeEventId = string.Empty;
			if( m_scene_mana )	m_scene_mana.LoadSceneRoot( "StorySelect" );
			else				SceneManager.LoadScene( "StorySelect" );
			break;
			
		case NextScene.GoHome:
            if (m_scene_mana)	m_scene_mana.LoadSceneRoot("Home");
            else SceneManager.LoadScene("Home");
			break;
			
		case NextScene.GoTitle:
			if( m_scene_mana )	m_scene_mana.LoadSceneRoot( "Title" );
			else				SceneManager.LoadScene( "Title" );
			break;
			
		case NextScene.GoNews:
			// Set before the News scene loads so that NewsMain can read it.
			NewsMain.FromTitle = true;
			if( m_scene_mana )	m_scene_mana.LoadSceneNextAdd( "News" );
			else				SceneManager.LoadScene( "News" );
			break;

		case NextScene.GoWelcome:
			if( m_scene_mana )	m_scene_mana.LoadSceneNextAdd( "FriendWelcome" );
			else				SceneManager.LoadScene( "FriendWelcome" );
			break;
		}
	}
	
	//----------------------------------------------------------------------
	// Anchor
	//----------------------------------------------------------------------
	private void SetTitleAnchor()
	{
		// Each title child keeps its x and z; only y is recomputed for the current UiRoot.
		for( int i=0; i<Titles.childCount; i++ )
		{
			Transform title = Titles.GetChild(i);
			Vector3 local_pos = title.localPosition;
			local_pos.y = Common.CalcAnchorPos( UiRoot, local_pos.y );
			title.localPosition = local_pos;
		}
	}
	private void SetTitleEnable( bool enable )
	{
		for( int i=0; i<Titles.childCount; i++ )
		{
			// Every title is hidden first, so at most one is active afterwards.
			Titles.GetChild(i).gameObject.SetActive( false );
		}
		if( enable )
		{
			// Relies on the ExecModeT values matching the child order under Titles.
			Titles.GetChild( (int)m_ExecMode ).gameObject.SetActive( true );
		}
	}
	
	private void SetScrollViewAnchor()
	{
		// Applies the same y adjustment to every scroll view child.
		for( int i=0; i<ScrollViewAnchor.childCount; i++ )
		{
			Transform ScrollView = ScrollViewAnchor.GetChild(i);
			Vector3 local_pos = ScrollView.localPosition;
			local_pos.y = Common.CalcAnchorPos( UiRoot, local_pos.y );
			ScrollView.localPosition = local_pos;
		}
	}
	
	private void SetOtherAnchor()
	{
		// The Back, Forward and Goodbye-count objects are adjusted one by one, each only in y.
		Vector3 back_local_pos = BackButton.localPosition;
		back_local_pos.y = Common.CalcAnchorPos( UiRoot, back_local_pos.y );
		BackButton.localPosition = back_local_pos;
		
		Vector3 forward_local_pos = ForwardButton.localPosition;
		forward_local_pos.y = Common.CalcAnchorPos( UiRoot, forward_local_pos.y );
		ForwardButton.localPosition = forward_local_pos;
		
		Vector3 goodby_local_pos = GoodbyListCnt.localPosition;
		goodby_local_pos.y = Common.CalcAnchorPos( UiRoot, goodby_local_pos.y );
		GoodbyListCnt.localPosition = goodby_local_pos;
	}
	
	//----------------------------------------------------------------------
	// Button
	//----------------------------------------------------------------------
	public void OnClickBackButton()
	{
		// Ignored while any coroutine holds Exit.
		if( Exit ) return;
		ss_uo.GetSound().PlaySe( "SE_CANCEL" );

		MoveBack();
	}
	
	public void OnClickForwardButton()
	{
		if( Exit ) return;
		ss_uo.GetSound().PlaySe( "SE_OK" );

		// In Hello mode Forward asks before leaving; in every other mode it does the same as Back.
		if( m_ExecMode == ExecModeT.Hello )
		{
			StartCoroutine( ClickForwardHello() );
		}
		else
		{
			MoveBack();
		}
	}

	IEnumerator ClickForwardHello()
	{
		// Locked before the 0.2 s wait, so repeated taps are ignored.
		Exit = true;

		yield return new WaitForSeconds( 0.2f );

		//----------------------------------------------------------------------
		// ダイアログ
		//----------------------------------------------------------------------
		CommonDialog.Info dialog = new CommonDialog.Info();
		// Dialog texts come from WebMasterData message ids.
		dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 110 );
		dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 111 );
		dialog.Buttons =
		new CommonDialog.ButtonId[]{
		CommonDialog.ButtonId.NO,
		CommonDialog.ButtonId.YES,
		};
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open( dialog );
		while( CommonDialog.Instance.IsOpen() ) yield return null;
		
		// YES loads the FriendWelcome scene; any other button unlocks the list again.
		if( CommonDialog.Instance.GetPushButton() == CommonDialog.ButtonId.YES )
		{
			StartCoroutine( ExitScene( NextScene.GoWelcome ) );
		}
		else
		{
			Exit = false;
		}
	}


	//----------------------------------------------------------------------
	// ボタン押下
	//----------------------------------------------------------------------
	public void OnClickHelloButton( GameObject obj )
	{
		if( Exit ) return;
		// The sibling index is used directly as a list index, so the banner order under its parent
		// must match Data.HelloList.
		SelectedBannerNo = obj.transform.GetSiblingIndex();
		print( "OnClickHelloButton() No="+SelectedBannerNo );
		ss_uo.GetSound().PlaySe( "SE_OK" );
		
		StartCoroutine( ClickHelloButton() );
	}

	IEnumerator ClickHelloButton()
	{
		// Both collider sets are disabled so the banner cannot be pressed again during the request
		// and the animation.
		Exit = true;

		Select.SetBannerColliderEnable( false );
		Select.SetButtonColliderEnable( false );

		//----------------------------------------------------------------------
		// なついた 通信
		//----------------------------------------------------------------------
		yield return new WaitForSeconds( 0.2f );

		// The banner is marked done before the request, so a retry does not depend on the list
		// being unlocked.
		Select.OffButton( SelectedBannerNo );
		Select.ModifySelectedData( SelectedBannerNo );
				
		// The value is saved before the request so the gauge animates from it.
		int old_like_point = Data.HelloList[SelectedBannerNo].Friend.likePoint;

		// リトライループ
		while( true )
		{
			// Both flags are reset on every attempt; a callback sets them.
			WebAPIDone = false;
			WebAPIOk   = false;

			if( Logined.Instance.IsLogined )
			{
				net.WebAPI.FriendLike(
				new net.onComplete<net.ResponseFriendLike>( FriendLikeCallback )
				,Select.GetSelectedUserId(SelectedBannerNo)
				);
			}
			else
			{
				// Offline path: the server is not called, so 30 becomes 40 locally.
				NewLikePoint = old_like_point + 10;
				WebAPIDone= true;
				WebAPIOk  = true;
			}

			while( !WebAPIDone ) yield return null;

			print ("ClickHelloButton "+old_like_point+" -> "+NewLikePoint);

			if( WebAPIOk )
			{
				break;
			}
		}
		
		
		
		//----------------------------------------------------------------------
		// ゲージ増加演出
		//----------------------------------------------------------------------
		FriendHello Hello = GetComponent<FriendHello>();
		
		// Linear interpolation: with old 30, new 40 and a 1 s time, after 0.5 s the rate is 0.5,
		// giving (int)(10*0.5)+30 = 35. The cast truncates.
		float timer = 0;
		while( timer < LikePointBarTime )
		{
			timer += Time.deltaTime;
			
			float rate = Mathf.Clamp( timer/LikePointBarTime, 0f, 1f );
			int val = (int)( (float)(NewLikePoint-old_like_point)*rate ) + old_like_point;
			
			Hello.ModifyLikePoint( SelectedBannerNo, val );
			
			yield return null;
		}
		
		//----------------------------------------------------------------------
		// 終了
		//----------------------------------------------------------------------
		Hello.ModifyLikePoint( SelectedBannerNo, NewLikePoint );
		
		Select.SetBannerColliderEnable( true );
		Select.SetButtonColliderEnable( true );

		// The colliders come back before Exit is released, so the next click finds the banner
		// usable.
		Exit = false;
	}
	
	//----------------------------------------------------------------------
	
	public void OnClickConfirmButton( GameObject obj )
	{
		if( Exit ) return;
		// The same sibling-index rule applies, with the list of the current mode.
		SelectedBannerNo = obj.transform.GetSiblingIndex();
		print( "OnClickConfirmButton() No="+SelectedBannerNo );
		ss_uo.GetSound().PlaySe( "SE_OK" );

		StartCoroutine( ClickConfirmButton() );
	}

	IEnumerator ClickConfirmButton()
	{
		Exit = true;

		Select.SetBannerColliderEnable( false );
		Select.SetButtonColliderEnable( false );

		//----------------------------------------------------------------------
		// 確認ダイアログ
		//----------------------------------------------------------------------
		yield return new WaitForSeconds( 0.2f );

		// The default buttons are NO and YES; Request replaces them with CANCEL, NO and YES.
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Buttons =
		new CommonDialog.ButtonId[]{
		CommonDialog.ButtonId.NO,
		CommonDialog.ButtonId.YES,
		};
		dialog.ButtonPushAutoClose = true;
		switch( m_ExecMode )
		{
		case ExecModeT.Request:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 112 );
			// {0} in the message is replaced with the selected friend's name.
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 113 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
			dialog.Buttons =
			new CommonDialog.ButtonId[]{
			CommonDialog.ButtonId.CANCEL,
			CommonDialog.ButtonId.NO,
			CommonDialog.ButtonId.YES,
			};
			break;

		case ExecModeT.Goodbye:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 114 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 115 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
			break;
			
		case ExecModeT.Petition:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 116 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 117 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
			break;

		case ExecModeT.Welcome:
		case ExecModeT.SearchResult:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 118 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 119 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
			break;
		}
		CommonDialog.Instance.Open( dialog );
		while( CommonDialog.Instance.IsOpen() ) yield return null;
		
		//----------------------------------------------------------------------
		// WebAPI
		//----------------------------------------------------------------------
		CommonDialog.ButtonId button_id = CommonDialog.Instance.GetPushButton();
		// YES sends the mode's request; the endpoint is chosen by mode.
		if( button_id == CommonDialog.ButtonId.YES )
		{
			// リトライループ
			while( true )
			{
				WebAPIDone = false;
				WebAPIOk   = false;

				// When not logged in no request is sent, and the action counts as succeeded.
				if( Logined.Instance.IsLogined )
				{
					switch( m_ExecMode )
					{
					case ExecModeT.Request:
						net.WebAPI.FriendAccept(
						new net.onComplete<net.ResponseFriendAccept>( FriendAcceptCallback )
						,Select.GetSelectedUserId(SelectedBannerNo)
						);
						break;
						
					case ExecModeT.Goodbye:
						net.WebAPI.FriendDisolve(
						new net.onComplete<net.ResponseFriendDisolve>( FriendDisolveCallback )
						,Select.GetSelectedUserId(SelectedBannerNo)
						);
						break;

					case ExecModeT.Petition:
						net.WebAPI.FriendCancel(
						new net.onComplete<net.ResponseFriendCancel>( FriendCancelCallback )
						,Select.GetSelectedUserId(SelectedBannerNo)
						);
						break;
						
					case ExecModeT.Welcome:
					case ExecModeT.SearchResult:
						net.WebAPI.FriendRequest(
						new net.onComplete<net.ResponseFriendRequest>( FriendRequestCallback )
						,Select.GetSelectedUserId(SelectedBannerNo)
						);
						break;
					}
				}
				else
				{
					WebAPIDone= true;
					WebAPIOk  = true;
				}
				
				while( !WebAPIDone ) yield return null;
				
				if( WebAPIOk )
				{
					break;
				}
			}
			
			// After success, a result dialog names the friend and closes on any button.
			CommonDialog.Info next_dialog = new CommonDialog.Info();
			next_dialog.ButtonPushAutoClose = true;
			switch( m_ExecMode )
			{
			case ExecModeT.Request:
				next_dialog.Title.Sentence = WebMasterData.Instance.GetMessage( 120 );
				next_dialog.Body.Sentence  = WebMasterData.Instance.GetMessage( 121 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
				break;

			case ExecModeT.Goodbye:
				next_dialog.Title.Sentence = WebMasterData.Instance.GetMessage( 122 );
				next_dialog.Body.Sentence  = WebMasterData.Instance.GetMessage( 123 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
				break;
				
			case ExecModeT.Petition:
				next_dialog.Title.Sentence = WebMasterData.Instance.GetMessage( 124 );
				next_dialog.Body.Sentence  = WebMasterData.Instance.GetMessage( 125 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
				break;

			case ExecModeT.Welcome:
			case ExecModeT.SearchResult:
				next_dialog.Title.Sentence = WebMasterData.Instance.GetMessage( 126 );
				next_dialog.Body.Sentence  = WebMasterData.Instance.GetMessage( 127 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
				break;
			}
			CommonDialog.Instance.Open( next_dialog );
			while( CommonDialog.Instance.IsOpen() ) yield return null;

			// The entry is marked done and its banner updated before the scroll view is reset, so
			// the reset sees the new layout.
			Select.ModifySelectedData( SelectedBannerNo );
			Select.OffBanner( SelectedBannerNo );
			Select.ResetScrollView();
		}
		else if( button_id == CommonDialog.ButtonId.NO )
		{
			// NO has an effect only in Request mode, where it sends a reject. In other modes NO,
			// like CANCEL, changes nothing.
			if( m_ExecMode == ExecModeT.Request )
			{
				// リトライループ
				while( true )
				{
					WebAPIDone = false;
					WebAPIOk   = false;

					if( Logined.Instance.IsLogined )
					{
						net.WebAPI.FriendReject(
						new net.onComplete<net.ResponseFriendReject>( FriendRejectCallback )
						,Select.GetSelectedUserId(SelectedBannerNo)
						);
					}
					else
					{
						WebAPIDone= true;
						WebAPIOk  = true;
					}

					while( !WebAPIDone ) yield return null;

					if( WebAPIOk )
					{
						break;
					}
				}

				// Shows the reject result dialog, then updates the banner the same way as the YES
				// path.
				CommonDialog.Info next_dialog = new CommonDialog.Info();
				next_dialog.Title.Sentence = WebMasterData.Instance.GetMessage( 128 );
				next_dialog.Body.Sentence  = WebMasterData.Instance.GetMessage( 129 ).Replace( "{0}", Select.GetSelectedName( SelectedBannerNo ) );
				next_dialog.ButtonPushAutoClose = true;
				CommonDialog.Instance.Open( next_dialog );
				while( CommonDialog.Instance.IsOpen() ) yield return null;

				Select.ModifySelectedData( SelectedBannerNo );
				Select.OffBanner( SelectedBannerNo );
				Select.ResetScrollView();
			}
		}
		
		// If no active banner remains, SearchResult goes back to the friend menu and other modes
		// show the empty dialog. Exit stays true in both cases.
		if( Select.IsNoneData() )
		{
			if( m_ExecMode == ExecModeT.SearchResult )
			{
				StartCoroutine( ExitScene( NextScene.ForceFriendMenu ) );
			}
			else
			{
				StartCoroutine( NoneDataDialog() );
			}
		}
		else
		{
			// Otherwise input is restored and the list is usable again.
			Select.SetBannerColliderEnable( true );
			Select.SetButtonColliderEnable( true );
			Exit = false;
		}
	}


	//----------------------------------------------------------------------
	// None Data Dialog
	//  表示後、前ページに戻る
	//----------------------------------------------------------------------
	IEnumerator NoneDataDialog()
	{
		// Short delay before the dialog opens.
		yield return new WaitForSeconds( 0.15f );

		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.ButtonPushAutoClose = true;
		switch( m_ExecMode )
		{
		case ExecModeT.Hello:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 130 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 131 );
			break;
			
		case ExecModeT.Welcome:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 132 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 133 );
			break;
			
		case ExecModeT.Goodbye:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 134 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 135 );
			break;
			
		case ExecModeT.SearchResult:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 148 );
			// A SearchResult of 0 shows message 140 with the searched user code. Otherwise message
			// 141 shows the name from SearchList[0] and the code.
			if( FriendSearchResult.SearchResult == 0 )
			{
				dialog.Body.Sentence  = WebMasterData.Instance.GetMessage( 140 )
				.Replace( "{0}", FriendSearchResult.FriendUserCode.ToString() );
			}
			else
			{
				string msg = WebMasterData.Instance.GetMessage( 141 );
				msg = msg.Replace( "{0}", Data.SearchList[0].Friend.name );
				msg = msg.Replace( "{1}", FriendSearchResult.FriendUserCode.ToString() );
				dialog.Body.Sentence  = msg;

				FriendSearchResult search = GetComponent<FriendSearchResult>();
				// A suffix message is appended according to the found user's friend state; other
				// states add nothing.
				switch( search.OtherProfileInfoFriendState )
				{
				case (int)FriendDataDefine.StatusType.Applied: // 申請出している
					dialog.Body.Sentence += WebMasterData.Instance.GetMessage( 142 );
					break;
					
				case (int)FriendDataDefine.StatusType.Requesting: // 申請を受けている
					dialog.Body.Sentence += WebMasterData.Instance.GetMessage( 143 );
					break;
				
                case (int)FriendDataDefine.StatusType.Friend: // すでにFriend
                        dialog.Body.Sentence += WebMasterData.Instance.GetMessage(144);
                    break;
                }
            }
            break;
			
		case ExecModeT.Request:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 136 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 137 );
			break;
			
		case ExecModeT.Petition:
			dialog.Title.Sentence  = WebMasterData.Instance.GetMessage( 138 );
			dialog.Body.Sentence   = WebMasterData.Instance.GetMessage( 139 );
			break;
		}
		CommonDialog.Instance.Open( dialog );
		while( CommonDialog.Instance.IsOpen() ) yield return null;

		// The dialog always ends by leaving the scene.
		MoveBack();
	}

	//----------------------------------------------------------------------
	// callback
	//----------------------------------------------------------------------
	private void FriendAcceptCallback( net.ResponseFriendAccept response, int error_code )
	{
		print( "---ResponseFriendAccept: err="+error_code
		       +" statusCode="+response.statusCode
		       +" state="+response.state
		       );
		
		// Success needs both error_code and statusCode to be 0. Otherwise RetryCallback becomes
		// both the retry and the close action of the error dialog, so either choice makes the
		// waiting loop send again.
		if( error_code == 0 )
		{
			if( response.statusCode == 0 )
			{
				// state 1 lowers FriendReceiveCount by one, clamped at 0, so 0 becomes -1 and then
				// 0.
				if( response.state == 1 )
				{
					UserPrefs.Instance.User.FriendReceiveCount -= 1;
					if( UserPrefs.Instance.User.FriendReceiveCount < 0 )
					{
						UserPrefs.Instance.User.FriendReceiveCount = 0;
					}
				}
				
				WebAPIOk   = true;
				WebAPIDone = true;
			}
			else
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
				WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			}
		}
		else
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}
	
	private void FriendCancelCallback( net.ResponseFriendCancel response, int error_code )
	{
		print( "---ResponseFriendCancel: err="+error_code
		       +" statusCode="+response.statusCode
		       +" state="+response.state
		       );
		
		if( error_code == 0 )
		{
			// On success only the flags are set; no local counts change.
			if( response.statusCode == 0 )
			{
				WebAPIOk   = true;
				WebAPIDone = true;
			}
			else
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
				WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			}
		}
		else
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}


	private void FriendDisolveCallback( net.ResponseFriendDisolve response, int error_code )
	{
		print( "---ResponseFriendDisolve: err="+error_code
		       +" statusCode="+response.statusCode
		       +" state="+response.state
		       );
		
		if( error_code == 0 )
		{
			// On success only the flags are set.
			if( response.statusCode == 0 )
			{
				WebAPIOk   = true;
				WebAPIDone = true;
			}
			else
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
				WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			}
		}
		else
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}
	

	private void FriendRejectCallback( net.ResponseFriendReject response, int error_code )
	{
		print( "---ResponseFriendReject: err="+error_code
		       +" statusCode="+response.statusCode
		       +" state="+response.state
		       );
		
		if( error_code == 0 )
		{
			if( response.statusCode == 0 )
			{
				// Same clamped decrement as the accept callback.
				if( response.state == 1 )
				{
					UserPrefs.Instance.User.FriendReceiveCount -= 1;
					if( UserPrefs.Instance.User.FriendReceiveCount < 0 )
					{
						UserPrefs.Instance.User.FriendReceiveCount = 0;
					}
				}
				
				WebAPIOk   = true;
				WebAPIDone = true;
			}
			else
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
				WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			}
		}
		else
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}
	
	private void FriendRequestCallback( net.ResponseFriendRequest response, int error_code )
	{
		print( "---ResponseFriendRequest: err="+error_code
		       +" statusCode="+response.statusCode
		       +" state="+response.state
		       );
		
		if( error_code == 0 )
		{
			// On success only the flags are set.
			if( response.statusCode == 0 )
			{
				WebAPIOk   = true;
				WebAPIDone = true;
			}
			else
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
				WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			}
		}
		else
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}
	
	private void FriendLikeCallback( net.ResponseFriendLike response, int error_code )
	{
		print("---ResponseFriendLike: err="+error_code
		      +" statusCode="+response.statusCode
		      );
		
		if( error_code == 0 )
		{
			if( response.statusCode == 0 )
			{
				// The server's like point becomes the gauge target.
				NewLikePoint = response.otherProfile.likePoint;
				
				WebAPIDone = true;
				WebAPIOk   = true;
			}
			else
			{
				WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
				WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			}
		}
		else
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}
	
	
	/// <summary>
	/// Sets Done while Ok stays false, so the waiting loop ends and the retry loop sends the
	/// request again, with drop.Web in retry mode.
	/// </summary>
	private void RetryCallback()
	{
		drop.Web.SetRetryMode( true );
		
		WebAPIDone = true;
	}
}

/**
 *	キャラクター図鑑
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------
// 図鑑用キャラクターデータ
//-----------------------------------------------
public class CharaBookData
{
	public CharacterCardData	Card;	// キャラ
	/// <summary>
	/// In the master-data branch this is the card's position in the full master card list, counting
	/// unowned cards; in the debug branch it is the position in the debug list. SetupPage matches
	/// slots to entries by this value.
	/// </summary>
	public int					Index;	// リスト全体のインデックス

	public CharaBookData( CharacterCardData card, int index )
	{
		Card  = card;
		Index = index;
	}
}

//-----------------------------------------------
// シーン部分
//-----------------------------------------------
public class SceneCharaBook : MonoBehaviour
{
	public CharacterStatus		Status;			// ステータス
	public Transform[]			AnchorArray;	// 調整するアンカー
	public GameObject			RootCard;
	public UILabel				LabelCount;		// 所持カード枚数
	public UILabel				LabelPage;		// 現在のページ

	/// <summary>
	/// Also the number of slot objects SetupPage looks up under RootCard for each page.
	/// </summary>
	public int					PageCardCount	= 12;		// 1ページに表示する枚数
	public int					DebugCardCount	= 200;	 	// デバッグでの表示枚数

	/// <summary>
	/// Zero-based; LabelPage shows it one-based.
	/// </summary>
	private int					m_page_num;			// 現在のページ番号
	private int					m_page_count;		// ページ総数
	/// <summary>
	/// Counts every card slot, owned or not, so it sets the page count and the total in LabelCount.
	/// </summary>
	private int					m_card_count;		// 表示全カード枚数

	/// <summary>
	/// Entries keep master-list order, so OpenStatusList's next and previous follow that order and
	/// skip unowned cards.
	/// </summary>
	private List<CharaBookData>	m_list_chara	= new List<CharaBookData>();	// 図鑑で表示するカードの情報。存在しないものはリストに入れない
	private CharacterWindow		m_chara_window;
	private CharacterData		m_chara_data;

	private ss_SceneManager		m_scene_mana;
	private ss_SystemSound		m_sound;

	private ss_SystemInputFlick	m_flick;		// フリック制御

	//-----------------------------------------------
	// 初期化
	//-----------------------------------------------
	private void Awake()
	{
		// Status must carry a CharacterWindow; Init later registers the back callback on it.
		m_chara_window = Status.GetComponent<CharacterWindow>();
		m_chara_data   = CharacterData.Instance;

		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		m_sound = ss_uo.GetSound();

		m_flick	= GetComponent<ss_SystemInputFlick>();
	}

	//-----------------------------------------------
	// 開始時設定
	//-----------------------------------------------
	private void Start()
	{
		// The fade-in runs only when Awake found a scene manager.
		if( m_scene_mana != null )
		{
			ss_uo.FadeIn();
		}

		Header.Instance.Open();
		Footer.Instance.Open( true );

		Init();
	}

	//-----------------------------------------------
	// 通常アップデート
	//-----------------------------------------------
	private void Update()
	{
	}

	//-----------------------------------------------
	// 固定フレーム
	//-----------------------------------------------
	private void FixedUpdate()
	{
	}

	//-----------------------------------------------
	// 遅延
	//-----------------------------------------------
	private void LateUpdate()
	{
		// ステータス開いていたら敢えてのおかえり
		if( Status.gameObject.activeSelf )
		{
			// Flicks are ignored while the status window is shown, so a swipe there cannot change
			// the page behind it.
			return;
		}

		// フリック処理
		if( m_flick != null && m_flick.IsFlick() )
		{
			// A right flick goes to the next page and a left flick to the previous one, with the
			// same SE as the page buttons.
			var dir = m_flick.GetDir();
			if( dir == ss_SystemInput.TouchDir.RIGHT )
			{
				PushRight();
			}
			else if( dir == ss_SystemInput.TouchDir.LEFT )
			{
				PushLeft();
			}
		}
	}

	//-----------------------------------------------
	// 初期化（シーン単位で行う処理）
	//-----------------------------------------------
	private void Init()
	{
		// アンカーを全部合わせる
		UIRoot uiroot = GetComponent<UIRoot>();
		foreach( Transform tr in AnchorArray )
		{
			if( tr != null )
			{
				Common.BringAnchorPosY( uiroot, tr );
			}
		}

		// ステータス初期化
		m_chara_window.SetBackCallback( CloseStatus );
		// Swipes inside the status window step through owned cards only, through OpenStatusNext
		// and OpenStatusBack.
		Status.SetSlideCallback( OpenStatusNext, OpenStatusBack );

		// 画像大きすぎ対策
		CommonResourceLoadObj.Instance.SetFailedTexture( CharacterData.Instance.CharaTexPadding );

		// 設定
		CreateCharaList();
	}

	//-----------------------------------------------
	//　所持しているカードのリストを作成
	//-----------------------------------------------
	private void CreateCharaList()
	{
		var wmd = WebMasterData.Instance;
		// With master data received, every master card counts toward the total but only ids in
		// CardHistory become entries; otherwise the debug character list is shown against
		// DebugCardCount slots.
		if( wmd.IsRecv )
		{
			var list_card = wmd.Master.masterCard;
			m_card_count = list_card.Count;
			for( int i=0; i<m_card_count; i ++ )
			{
				var card = list_card[ i ];
				if( m_chara_data.CardHistory.Contains( card.id ) )
				{
					CharacterCardData data = new CharacterCardData();
					data.SetCardId( card.id );
					// Id, Level and Luck are fixed at 1 for every book entry, and any card_type
					// other than 1 marks the card as synthesis-only.
					data.Id  = 1;
					data.Level = 1;
					data.Luck = 1;
					data.Skill = card.skill_id;
					data.Profile = card.description;
					data.Costume = card.coordinate;
					data.SynthesisOnly = ( card.card_type != 1 );
					CharacterData.RecvCharaMaster( data );
					m_list_chara.Add( new CharaBookData( data, i ) );
				}
			}
		}
		else
		{
			m_card_count = DebugCardCount;

			for( int i=0; i<m_chara_data.DebugCharaList.Length; i ++ )
			{
				m_list_chara.Add( new CharaBookData( m_chara_data.DebugCharaList[ i ], i ) );
			}
		}

		// 枚数設定
		LabelCount.text = "" + m_list_chara.Count + "/" + m_card_count;

		// ページ数を考慮して総ページ数カウント
		m_page_count = ( ( m_card_count - 1 ) / PageCardCount ) + 1;

		// 1ページ目表示
		SetupPage( 0 );
	}

	//-----------------------------------------------
	// 各ページのカード設定
	//-----------------------------------------------
	void SetupPage( int num )
	{
		// 一旦切り替え
		m_page_num = ss_u.Repeat( num, 0, m_page_count - 1 );
		// m_page_count is the ceiling of m_card_count / PageCardCount: with 200 debug cards and 12
		// per page it is (199 / 12) + 1 = 17, and the last page fills 200 - 16 * 12 = 8 slots and
		// hides the other 4.
		LabelPage.text = "" + ( m_page_num + 1 ) + "/" + m_page_count;

		// 今のページの表示
		for( int i=0; i<PageCardCount; i ++ )
		{
			// Slot objects are found by a child name containing "_" and the slot number; a slot
			// with no such child is skipped.
			var go = ss_uo.FindChildContains( RootCard, "_" + i );
			if( go )
			{
				// 全カードのIndex
				int index = ( m_page_num * PageCardCount ) + i;
				// For example, slot 5 on zero-based page 2 is card index 2 * 12 + 5 = 29.
				if( index < m_card_count )
				{
					go.SetActive( true );
					var c = go.GetComponent<CharacterListObj>();

					// 所持しているかカードを探す
					var data = m_list_chara.Find( ( CharaBookData dt ) =>
						{
							// An unowned card index has no entry, so the search returns null.
							return dt.Index == index;
						} );

					// 所持
					if( data != null )
					{
						// Owned cards are shown with rendering on; unowned slots stay active but
						// are set up through Disable.
						c.Setup( data.Card );
						c.SetRenderActive( true, true );
					}
					// 未所持
					else
					{
						c.Disable();
					}
				}
				// カード総数を超えたら表示しない
				else
				{
					go.SetActive( false );
				}
			}
		}
	}

	//-----------------------------------------------
	// ステータス開く
	//-----------------------------------------------
	void OpenStatus( CharacterListObj obj )
	{
		// カード未所持は開けない
		if( obj.Chara == null )
		{
			return;
		}
		
		// The header and footer stay closed while the status is open, and CloseStatus, the
		// window's back callback, reopens them.
		Status.gameObject.SetActive( true );
		Status.Setup( obj.Chara );

		// ステータスバーとフッター閉じる
		Header.Instance.Close();
		Footer.Instance.Close();
	}

	//-----------------------------------------------
	// ステータスを閉じる
	//-----------------------------------------------
	void CloseStatus()
	{
		Status.CheckFavorite();

		Status.gameObject.SetActive( false );

		// ステータスバーとフッター開く
		Header.Instance.Open();
		Footer.Instance.Open( true );

		// SE再生
		m_sound.PlaySe( "SE_BACK" );
	}

	//-----------------------------------------------
	// シーン戻る
	//-----------------------------------------------
	void LoadSceneBack()
	{
		if( m_scene_mana != null )
		{
			// The cancel SE plays only when the scene manager reports that it went back; without a
			// scene manager nothing happens.
			if( m_scene_mana.LoadSceneBack() )
			{
				m_sound.PlaySe( "SE_CANCEL" );
			}
		}
	}

	//-----------------------------------------------
	// 一個次のキャラのステータスを表示する
	//-----------------------------------------------
	void OpenStatusNext()
	{
		OpenStatusList( 1 );
	}

	//-----------------------------------------------
	// 一個前のキャラのステータスを表示する
	//-----------------------------------------------
	void OpenStatusBack()
	{
		OpenStatusList( -1 );
	}

	//-----------------------------------------------
	// ステータスにて、一個前、一個後を持っているもののみ開く
	//-----------------------------------------------
	void OpenStatusList( int add )
	{
		if( add != 0 )
		{
			int pos = 0;
			for( int i=0; i<m_list_chara.Count; i ++ )
			{
				// Compared as object references, so only the exact CharacterCardData instance
				// shown in Status matches; if none matches, stepping starts from entry 0.
				if( (object)m_list_chara[ i ].Card == (object)Status.Chara )
				{
					pos = i;
					break;
				}
			}

			// The new position is passed through ss_u.Repeat over the owned entries only, so
			// unowned cards never appear here.
			pos = ss_u.Repeat( pos + add, 0, m_list_chara.Count - 1 );
			Status.Setup( m_list_chara[ pos ].Card );

			// モーション
			m_chara_window.TexChara.enabled = false;
			// The texture is disabled before the slide animation restarts from time 0: a positive
			// step plays in_right and a negative one in_left.
			var anim = m_chara_window.TexChara.GetComponent<Animator>();
			anim.Play( ( add > 0 ) ? "in_right" : "in_left", 0, 0.0f );
		}
	}

	//-----------------------------------------------
	// クリック：戻るボタン
	//-----------------------------------------------
	public void PushBack()
	{
		LoadSceneBack();
	}

	//-----------------------------------------------
	// 右ページボタン
	//-----------------------------------------------
	public void PushRight()
	{
		// ページを切り替えるだけ
		SetupPage( m_page_num + 1 );

		// SE再生
		m_sound.PlaySe( "SE_NEXT" );
	}

	//-----------------------------------------------
	// 左ページボタン
	//-----------------------------------------------
	public void PushLeft()
	{
		// ページを切り替えるだけ
		SetupPage( m_page_num - 1 );

		// SE再生
		m_sound.PlaySe( "SE_NEXT" );
	}

	//-----------------------------------------------
	// カードを押したときの処理
	//-----------------------------------------------
	public void PushCard( CharacterListObj obj )
	{
		OpenStatus( obj );
	}
}

/*
 * Shows the player's character cards as a scrolling grid of buttons and keeps a parallel list of
 * card data in the current sort order. CreateList builds the buttons once, and UpdateListState
 * binds button i to the i-th card by finding the "_i_idx" suffix in the button's name. Sorting is
 * chosen in a panel of toggles, held in working fields until OK, and then applied by SortList,
 * which reorders the data and rebinds. Taps either pass the card to CharacterChange when that
 * component exists, or toggle a numbered multi-selection. Each LateUpdate turns off buttons that
 * lie outside the viewport plus a margin.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterList : MonoBehaviour
{
	/// <summary>
	/// When true the list starts hidden and only appears through OpenList, and PushBack closes it;
	/// when false it binds its cards straight away in Init.
	/// </summary>
	public bool AfterOpen = true;
	/// <summary>
	/// Chooses the owned-card source (GetCharaGotCount/GetCharaGot) over the full card source when
	/// building the grid; the count label then shows no maximum.
	/// </summary>
	public bool GotList = false;

	public int MoveListCountY = 6;
	public int MoveFriendCountX = 6;

	/// <summary>
	/// Box capacity shown after the slash in the count label; Init overwrites it with the user's
	/// CardBoxMax once the profile callback is done.
	/// </summary>
	public int ListCountMax = 100;

	/// <summary>
	/// Default selection limit used by SetSelectMode(bool).
	/// </summary>
	public int SelectMax = 10;
	/// <summary>
	/// Extra rows above and below the viewport that CheckCameraView still treats as visible.
	/// </summary>
	public int ViewSpaceCount = 2;

	public GameObject TopRoot;
	public UIRoot Root;
	public UIGrid Grid;
	public Camera GridCamera;
	public UIViewport GridViewport;
	public GameObject ResButton;

	/// <summary>
	/// Static, so the sort direction and m_sort carry over to every later list instance; SortList
	/// writes them after each sort.
	/// </summary>
	private static bool m_sort_upper;
	/// <summary>
	/// Working direction edited by the Upper/Lower toggles and only applied by PushSortOk.
	/// </summary>
	private bool m_sort_upper_sel = true;

	public GameObject RootSort;
	public GameObject ResSortFriend;
	public UIGrid GridFriend;
	public Camera GridFriendCamera;

	public Transform AnchorTop;

	public GameObject RootLabel;
	public UILabel LabelListCount;
	public UILabel LabelMessage;

	public int DebugCharaCount = 100;

	/// <summary>
	/// Cards in display order; index i is shown on the button whose name ends in "_i_idx".
	/// </summary>
	private List<CharacterCardData> m_list_chara = new List<CharacterCardData>();
	/// <summary>
	/// Selected cards in tap order; a card's SelectNum is its 1-based position here.
	/// </summary>
	private List<CharacterCardData> m_list_select = new List<CharacterCardData>();
	/// <summary>
	/// Distinct friend piece ids across all cards, ascending, one button each in the friend sort
	/// row.
	/// </summary>
	private List<int> m_list_friend = new List<int>();
	public List<CharacterCardData> ListChara { get { return m_list_chara; } }
	public List<CharacterCardData> ListSelect { get { return m_list_select; } }

	/// <summary>
	/// Buttons created by CreateList in creation order; UpdateList only shows or hides them and
	/// never adds more.
	/// </summary>
	private List<GameObject> m_list_obj = new List<GameObject>();

	private enum SortType
	{
		NONE,
		LEVEL,
		RARE,
		IINE,
		LUCK,
		CHARA,
		CL_LOVELY,
		CL_POP,
		CL_COOL,
		CL_PREMIUM,
		CL_NATURAL,
		CL_CEREBU,
		FRIEND,
		VALUE,
	}
	private static SortType m_sort = SortType.RARE;
	/// <summary>
	/// Working sort type set by ChangeSortActive and copied from m_sort whenever the sort panel
	/// opens.
	/// </summary>
	private SortType m_sort_sel;

	/// <summary>
	/// Columns in the grid, derived from the root width in CreateList.
	/// </summary>
	private int m_list_x = 0;
	private int m_list_y = 0;

	private System.Action m_close_callback;
	private System.Action<CharacterListObj> m_select_callback;
	private System.Action<CharacterListObj> m_state_callback;

	/// <summary>
	/// Team and slot passed by OpenList; Setup uses them to mark team members and the slot being
	/// edited.
	/// </summary>
	private CharacterTeamData	m_team;
	private int					m_chara_slot;
	/// <summary>
	/// Index into m_list_friend naming the friend to sort by; an out-of-range index sorts with id
	/// 0.
	/// </summary>
	private int					m_sort_friend_index = 0;

	// Use this for initialization
	void Awake()
	{
		m_chara_data  = CharacterData.Instance;
		// The mere presence of a CharacterChange in the scene switches taps from multi-selection
		// to team editing.
		m_chara_change = FindObjectOfType<CharacterChange>();
		m_sound = ss_uo.GetSound();
	}

	void Start ()
	{
		Init();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
		// Runs after the frame's movement so culling uses the camera position that will be drawn.
		CheckCameraView();
	}

	private void Init()
	{
		if( UserPrefs.Instance.UserProfileCallbackDone == true )
		{
			ListCountMax = UserPrefs.Instance.User.CardBoxMax;
		}
		// Both the count label and the number of buttons come from this count.
		int count = (GotList == true) ? m_chara_data.GetCharaGotCount() : m_chara_data.GetCharaCount();
		
		// Must run before InitSort, which sorts m_list_chara and binds it to these buttons.
		CreateList( count, GotList );
		InitSort();
		Common.BringAnchorPosY( Root, GridViewport.topLeft );
		Common.BringAnchorPosY( Root, GridViewport.bottomRight );
		
		ScrollViewGrid.InitView( Grid.transform, GridCamera );
		
		for( int i=0; i < AnchorTop.childCount; i++ )
		{
			Common.BringAnchorPosY( Root, AnchorTop.GetChild(i) );
		}
		Common.BringAnchorPosY( Root, LabelListCount.transform );

		if( true == AfterOpen )
		{
			// The grid is already built and sorted; binding waits for OpenList, which also
			// supplies the team.
			TopRoot.SetActive( false );
		}
		else
		{
			UpdateListState();
		}
	}

	private void ClearList()
	{
		if( m_list_obj.Count > 0 )
		{
			for( int i=0; i < m_list_obj.Count; i++ )
			{
				// Buttons are destroyed only here; the card list is cleared as well so both start
				// empty.
				Destroy( m_list_obj[i] );
			}
			m_list_obj.Clear();
		}
		m_list_chara.Clear();
	}

	private void CreateList( int amount, bool is_got )
	{
		ClearList();

		if( true == is_got )
		{
			LabelListCount.text = amount.ToString();
		}
		else if( amount > ListCountMax )
		{
			// Shows the count in red when the box holds more than its capacity.
			LabelListCount.text = "[ff0000]" + amount + "[-]/" + ListCountMax;
		}
		else
		{
			LabelListCount.text = amount +  "/" + ListCountMax;
		}

		// Truncates, e.g. a width of 720 with cellWidth 140 gives 5 columns.
		m_list_x = (int)( Root.manualWidth / Grid.cellWidth );
		// Rounds the row count up, e.g. 13 cards in 5 columns gives 12/5+1 = 3 rows; 0 cards still
		// gives 1 row because integer division truncates -1/5 to 0.
		m_list_y = ( amount - 1 ) / m_list_x + 1;

		// Dragging is enabled only when the rows reach MoveListCountY, so a short list cannot
		// scroll.
		bool dragable = ( m_list_y >= MoveListCountY );

		for( int i=0; i < amount; i++ )
		{
			GameObject obj = Instantiate( ResButton );
			obj.SetActive( true );
			obj.transform.SetParent( Grid.transform, false );

			int ncol = i % m_list_x;
			int nrow = i / m_list_x;

			// The trailing "_i_idx" is what UpdateListState searches for to bind card i to this
			// button.
			obj.name = ResButton.name + nrow + "_" + ncol + "_" + i + "_idx";
			
			Vector3 _pos = ResButton.transform.localPosition;
			// Centres the row around x=0: with 5 columns and cellWidth 100, columns 0..4 land at
			// -200..200.
			_pos.x = ( Grid.cellWidth * ncol ) - ( Grid.cellWidth * (m_list_x/2) );
			_pos.y = -( Grid.cellHeight * nrow );
			obj.transform.localPosition = _pos;

			m_list_obj.Add( obj );

			CharacterCardData chara = (true == is_got) ? m_chara_data.GetCharaGot(i) : m_chara_data.GetChara(i);
			// A null card is skipped, so later cards shift up one index and the last buttons get
			// no card.
			if( chara != null )
			{
				m_list_chara.Add( chara );
			}

			UIDragCamera drag = obj.GetComponent<UIDragCamera>();
			drag.enabled = dragable;
		}

	}
	
	public void UpdateList()
	{
		// Unlike CreateList this always reads the full card source, ignoring GotList.
		UpdateList( m_chara_data.GetCharaCount() );

		SortList( m_sort, m_sort_upper );

		// Rebinding happens inside Reset, and it also clears any current selection.
		Reset();
	}

	private void UpdateList( int amount )
	{
		m_list_chara.Clear();

		// Clamped because buttons are never created here; cards beyond the existing buttons are
		// not shown.
		amount = Mathf.Min( amount, m_list_obj.Count );

		LabelListCount.text = amount +  "/" + ListCountMax;

		m_list_y = ( amount - 1 ) / m_list_x + 1;

		bool dragable = ( m_list_y >= MoveListCountY );
		
		for( int i=0; i < m_list_obj.Count; i++ )
		{
			GameObject obj = m_list_obj[i];

			if( i < amount )
			{
				CharacterCardData chara = m_chara_data.GetChara(i);
				
				if( chara != null )
				{
					m_list_chara.Add( chara );
				}

				obj.SetActive( true );

				UIDragCamera drag = obj.GetComponent<UIDragCamera>();
				drag.enabled = dragable;
			}
			else
			{
				obj.SetActive( false );
			}
		}
		// Re-initialises the scroll view, since the number of visible rows may have changed.
		ScrollViewGrid.InitView( Grid.transform, GridCamera );
	}

	public void Reset()
	{
		for( int i=0; i < m_list_chara.Count; i++ )
		{
			m_list_chara[i].SelectNum = 0;
		}
		m_list_select.Clear();

		UpdateListState();
	}

	private void UpdateListState()
	{
		CommonResourceLoadObj.Instance.SetFailedTexture( CharacterData.Instance.CharaTexPadding );
		
		for( int i=0; i < m_list_chara.Count; i++ )
		{
			// The search string is unique per index because the index is both preceded by an
			// underscore and followed by "_idx", so "_1_idx" does not match "_11_idx".
			GameObject obj = Grid.gameObject.FindChildContains( "_" + i + "_idx", false );
			
			if( obj )
			{
				CharacterListObj charaObj = obj.GetComponent<CharacterListObj>();
				charaObj.Setup( m_list_chara[i], m_team, m_chara_slot );
				if( m_state_callback != null )
				{
					m_state_callback( charaObj );
				}
			}
		}
	}

	/// <summary>
	/// Rebinds only the button currently showing this exact card instance (reference comparison)
	/// and reports whether one was found.
	/// </summary>
	public bool UpdateListState( CharacterCardData chara )
	{
		int list_count = Grid.transform.childCount;
		
		for( int i=0; i < list_count; i ++ )
		{
			CharacterListObj charaObj = Grid.transform.GetChild(i).GetComponent<CharacterListObj>();
			
			if( null != charaObj )
			{
				if( charaObj.Chara == chara )
				{
					charaObj.Setup( chara, m_team, m_chara_slot );
					if( m_state_callback != null )
					{
						m_state_callback( charaObj );
					}
					return true;
				}
			}
		}

		return false;
	}

	public void SetListStateCallback( System.Action<CharacterListObj> func, bool call_update = false )
	{
		// The callback runs after every Setup, letting the caller adjust each button's state.
		m_state_callback = func;

		if( call_update == true )
		{
			UpdateListState();
		}
	}

	public void OpenList( CharacterTeamData team, int chara_slot, System.Action callback = null )
	{
		if( m_chara_change != null )
		{
			// Lets the change screen know which team slot is being replaced before any card is
			// tapped.
			m_chara_change.SetupFrom( team, chara_slot );
		}
		m_close_callback = callback;
		TopRoot.SetActive( true );
		AnchorTop.gameObject.SetActive( true );
		m_team = team;
		m_chara_slot = chara_slot;

		// Rebinding is required here because team markings in Setup depend on m_team and
		// m_chara_slot.
		UpdateListState();
	}

	public void CloseList()
	{
		if( m_close_callback != null )
		{
			// Runs before hiding, so the callback sees the list still active.
			m_close_callback();
		}
		TopRoot.SetActive( false );
	}

	public bool IsOpen()
	{
		return TopRoot.activeSelf;
	}

	private void InitSort()
	{
		int amount = m_chara_data.GetCharaCount();
		// Friend ids are gathered from every card in the full source, not only from the cards
		// shown.
		for( int i=0; i < amount; i ++ )
		{
			CharacterCardData chara = m_chara_data.GetChara(i);
			if( chara != null )
			{
				if( chara.Friends != null )
				{
					for( int f=0; f < chara.Friends.Length; f++ )
					{
						CharacterFriendData friend = chara.Friends[f];
						if( !m_list_friend.Contains( friend.PieceId ) )
						{
							m_list_friend.Add( friend.PieceId );
						}
					}
				}
			}
		}
		m_list_friend.Sort();

		// The friend row scrolls only with at least MoveFriendCountX entries; otherwise its camera
		// is reset to x=0 below so the short row stays in view.
		bool dragable = ( m_list_friend.Count >= MoveFriendCountX );

		for( int i=0; i < m_list_friend.Count; i ++ )
		{
			GameObject res = Instantiate( ResSortFriend );
			res.SetActive( true );
			res.transform.SetParent( GridFriend.transform, false );

			res.name = ResSortFriend.name + i;

			UIDragCamera drag = res.GetComponent<UIDragCamera>();
			drag.enabled = dragable;
			
			Vector3 _pos = ResSortFriend.transform.localPosition;
			_pos.x = i * GridFriend.cellWidth;
			res.transform.localPosition = _pos;

			UISprite uis = res.GetComponent<UISprite>();
			CharacterPiece.Instance.SetupSprite( uis, m_list_friend[i] );
		}

		if( false == dragable )
		{
			Vector3 _pos = GridFriendCamera.transform.localPosition;
			_pos.x = 0;
			GridFriendCamera.transform.localPosition = _pos;
		}

		// ソートボタン初期化
		for( int i=0; i<(int)SortType.VALUE; i++ )
		{
			GameObject obj = RootSort.FindChildContains( "sort_" + i, false );
			
			if( obj != null )
			{
				UIToggle toggle = obj.GetComponent<UIToggle>();
				toggle.startsActive = ( i == (int)m_sort );
			}
		}
		
		GameObject obj_upper = RootSort.FindChildContains( "upper", false );
		
		if( obj_upper != null )
		{
			UIToggle toggle = obj_upper.GetComponent<UIToggle>();
			toggle.startsActive = m_sort_upper;
		}
		
		GameObject obj_lower = RootSort.FindChildContains( "lower", false );
		
		if( obj_lower != null )
		{
			UIToggle toggle = obj_lower.GetComponent<UIToggle>();
			toggle.startsActive = !m_sort_upper;
		}

		// Applies the stored order, so a new list opens in the last order the player chose.
		SortList( m_sort, m_sort_upper );
	}

	private void SortList( SortType type, bool upper )
	{
		switch( type )
		{
		// Upper means ascending ListNum here; the other types pass the flag to their comparers.
		case SortType.NONE:		// 登録順
		{
			if( upper )
			{
				m_list_chara.Sort(
					delegate( CharacterCardData a, CharacterCardData b )
					{
						return a.ListNum - b.ListNum;
					});
			}
			else
			{
				m_list_chara.Sort(
					delegate( CharacterCardData a, CharacterCardData b )
					{
						return b.ListNum - a.ListNum;
					});
			}
		}
			break;
		case SortType.LEVEL:	// レベル
		{
			m_list_chara.Sort( new CharacterLevelCompare(upper) );
		}
			break;
		case SortType.RARE:	// レア度
		{
			m_list_chara.Sort( new CharacterRareCompare(upper) );
		}
			break;
		case SortType.IINE:	// いいね
		{
			m_list_chara.Sort( new CharacterIineCompare(upper) );
		}
			break;
		case SortType.LUCK:	// 運
		{
			m_list_chara.Sort( new CharacterLuckCompare(upper) );
		}
			break;
		case SortType.CHARA:	// キャラ
		{
			m_list_chara.Sort( new CharacterCharaCompare(upper) );
		}
			break;
		case SortType.FRIEND:	// フレンド
		{
			// Falls back to id 0 when no friend was picked or the index is out of range.
			int chara_id = 0;
			
			if( m_sort_friend_index < m_list_friend.Count )
			{
				chara_id = m_list_friend[m_sort_friend_index];
			}
			m_list_chara.Sort( new CharacterFriendCompare(upper,chara_id) );
		}
			break;
		default:
		{
			// Maps the colour types to 1..6, e.g. CL_COOL gives 8 - 6 + 1 = 3; any other value
			// leaves the list unsorted but is still stored below.
			int cl_num = (int)type - (int)SortType.CL_LOVELY + 1;
			
			if( cl_num > 0 && cl_num <= 7 )
			{
				m_list_chara.Sort( new CharacterColorCompare(upper,cl_num) );
			}
		}
			break;
		}

		// Rebinds the buttons so they show the new order.
		UpdateListState();

		m_sort = type;
		m_sort_upper = upper;
}

	private void SelectChara( CharacterListObj obj )
	{
		CharacterCardData chara = obj.Chara;

		if( m_chara_change != null )
		{
			// Only cards not already marked as unavailable can open the change screen; it closes
			// the list on confirm and calls CancelCharaChange on cancel.
			if( false == obj.IsSelect() )
			{
				m_chara_change.SetupTo( chara, CloseList, CancelCharaChange );
				AnchorTop.gameObject.SetActive( false );
				RootLabel.SetActive( false );
				m_sound.PlaySe( "SE_OPEN" );
			}
		}
		else
		{
			// Taps on force-selected cards are ignored in selection mode.
			if( true == m_select_mode )
			{
				if( false == obj.IsForceSelect() )
				{
					if( true == m_list_select.Contains( chara ) )
					{
						m_list_select.Remove( chara );
						chara.SelectNum = 0;
						// Keeps numbers consecutive: after selecting A, B, C (1, 2, 3) and
						// removing B, A stays 1 and C becomes 2.
						RenumberSelect();
						m_sound.PlaySe( "SE_CANCEL" );
					}
					else if( m_list_select.Count < m_select_max )
					{
						m_list_select.Add( chara );
						chara.SelectNum = m_list_select.Count;
						
						// Adding only refreshes the tapped button, since other numbers do not
						// change.
						obj.Setup( chara, null );
						m_sound.PlaySe( "SE_TAP" );
					}
				}
			}
		}

		// Called for every tap that reaches here, whether or not the selection changed.
		if( m_select_callback != null )
		{
			m_select_callback(obj);
		}
	}

	private void CancelCharaChange()
	{
		AnchorTop.gameObject.SetActive( true );
		RootLabel.SetActive( true );
	}

	public void SetCharaSelectCallback( System.Action<CharacterListObj> func )
	{
		m_select_callback = func;
	}

	private bool m_select_mode = false;
	private int m_select_max = 0;
	
	public void SetSelectMode( bool active )
	{
		SetSelectMode( active, SelectMax );
	}
	
	public void SetSelectMode( bool active, int select_max )
	{
		m_select_mode = active;
		m_select_max = select_max;
	}
	
	private void RenumberSelect()
	{
		for( int i=0; i < m_list_select.Count; i++ )
		{
			CharacterCardData card = m_list_select[i];
			card.SelectNum = (i+1);
		}
		UpdateListState();
	}
	
	/// <summary>
	/// True when any selected card's Rare is at or above the given rare.
	/// </summary>
	public bool CheckSelectRare( int rare )
	{
		for( int i=0; i < m_list_select.Count; i++ )
		{
			CharacterCardData card = m_list_select[i];
			if( card.Rare >= rare )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each requested id consumes one held copy, so duplicates need separate cards: holding A, A, B
	/// and asking A, A, A gives true, true, false. The result has one entry per requested id.
	/// </summary>
	public bool[] CheckHaveChara( string[] card_array )
	{
		List<string> hold_list = new List<string>();
		for( int i=0; i < m_list_chara.Count; i++ )
		{
			CharacterCardData card = m_list_chara[i];
			hold_list.Add( card.CardId );
		}
		
		List<bool> chk_list = new List<bool>();
		
		for( int i=0; i < card_array.Length; i++ )
		{
			string id = card_array[i];
			
			bool result = false;
			
			string find = hold_list.Find( (System.Predicate<string>) delegate(string dt)
			                            {
				return (dt == id);
			}
			);
			
			if( find != null )
			{
				hold_list.Remove( find );
				result = true;
			}
			chk_list.Add( result );
		}
		return chk_list.ToArray();
	}
		
	/// <summary>
	/// Uses the same one-copy-per-request matching as CheckHaveChara but returns only the Ids of
	/// matched cards, so it can be shorter than the input; the copy keeps m_list_chara untouched.
	/// </summary>
	public List<long> GetCardUidList( string[] card_array )
	{
		List<CharacterCardData> hold_list = new List<CharacterCardData>( m_list_chara.ToArray() );
		
		List<long> id_list = new List<long>();
		
		for( int i=0; i < card_array.Length; i++ )
		{
			CharacterCardData card = hold_list.Find( (System.Predicate<CharacterCardData>) delegate(CharacterCardData dt)
			                                    {
				return (dt.CardId == card_array[i]);
			}
			);
			
			if( card != null )
			{
				hold_list.Remove( card );
				id_list.Add( card.Id );
			}
		}
		
		return id_list;
	}
	
	/// <summary>
	/// Ids are returned in selection order.
	/// </summary>
	public List<long> GetSelectUidList()
	{
		List<long> id_list = new List<long>();
		
		for( int i=0; i < m_list_select.Count; i ++ )
		{
			id_list.Add( m_list_select[i].Id );
		}
		
		return id_list;
	}

	private void CheckCameraView()
	{
		// With cellHeight 150 and ViewSpaceCount 2, buttons within 300 units beyond the viewport
		// edges stay active; the camera's y shifts the whole band as it scrolls.
		float margin = Grid.cellHeight * ViewSpaceCount;
		float view_min = GridViewport.bottomRight.localPosition.y - margin + GridCamera.transform.localPosition.y;
		float view_max = GridViewport.topLeft.localPosition.y + margin + GridCamera.transform.localPosition.y;

		int num = m_list_obj.Count;

		for( int i=0; i < num; i++ )
		{
			GameObject obj = m_list_obj[ i ];
			
			float y = obj.transform.localPosition.y;
			
			bool in_view = ( y >= view_min && y <= view_max );

			UIButton btn = obj.GetComponent<UIButton>();
			
			// Off-screen buttons neither take taps nor keep their textures, which CharacterListObj
			// unloads or hides.
			btn.enabled = in_view;
			CharacterListObj chara = obj.GetComponent<CharacterListObj>();
			
			chara.SetRenderActive( in_view );
		}
	}

	public void PushChara( GameObject self )
	{
		// Card taps are ignored while the sort panel is open.
		if( RootSort.activeSelf == true )
		{
			return;
		}
		
		string[] name = self.name.Split( '_' );
		// The fields read below come from the underscore-split button name, so their meaning
		// depends on how many underscores the prefab name itself has.
		if( name.Length >= 5 )
		{
			CharacterListObj obj = self.GetComponent<CharacterListObj>();

			int list_no = int.Parse( name[2] );
			int row = int.Parse( name[3] );
			int column = int.Parse( name[4] );

			if( obj != null )
			{
				SelectChara( obj );
				ss_DebugLog.I( "Chara list : " + row + ", " + list_no + " : " + obj.Chara.Name, true );
			}
			else
			{
				ss_DebugLog.I( "Chara list : " + row + ", " + list_no + " : " + column, true );
			}
		}
	}

	public void PushSort()
	{
		if( RootSort.activeSelf == true )
		{
			RootSort.SetActive( false );
			m_sound.PlaySe( "SE_CANCEL" );
		}
		else
		{
			// Copies the applied sort into the working fields so closing without OK discards
			// edits.
			m_sort_sel = m_sort;
			m_sort_upper_sel = m_sort_upper;
			
			RootSort.SetActive( true );
			m_sound.PlaySe( "SE_OPEN" );
		}
	}

	public void PushSortOk()
	{
		SortList( m_sort_sel, m_sort_upper_sel );
		
		RootSort.SetActive( false );
		m_sound.PlaySe( "SE_OK" );
	}

	public void PushBack()
	{
		// Back closes the sort panel first; the list itself closes only when AfterOpen is set.
		if( RootSort.activeSelf == true )
		{
			RootSort.SetActive( false );
			m_sound.PlaySe( "SE_CANCEL" );
		}
		else
		{
			if( true == AfterOpen )
			{
				CloseList();
				m_sound.PlaySe( "SE_CANCEL" );
			}
		}
	}

	public void ChangeSortActive( GameObject self )
	{
		string[] name = self.name.Split( '_' );

		// The type is read from the third underscore field and, for FRIEND, the friend index from
		// the fourth.
		if( name.Length > 2 )
		{
			UIToggle toggle = self.GetComponent<UIToggle>();
			// Only the toggle turning on acts, so the toggle turning off in the same group is
			// ignored.
			if( toggle.value == true )
			{
				int type = int.Parse( name[2] );

				if( type < (int)SortType.VALUE )
				{
					if( type == (int)SortType.FRIEND )
					{
						m_sort_friend_index = int.Parse( name[3] );
					}
					m_sort_sel = (SortType)type;
					ss_DebugLog.I( "Active sort : " + m_sort_sel, true );
					m_sound.PlaySe( "SE_TAP" );
				}
			}
		}
	}

	public void ChangeSortUpper( GameObject self )
	{
		UIToggle toggle = self.GetComponent<UIToggle>();
		if( toggle.value == true )
		{
			m_sort_upper_sel = true;
			ss_DebugLog.I( "Active sort Upper", true );
			m_sound.PlaySe( "SE_TAP" );
		}
	}

	public void ChangeSortLower( GameObject self )
	{
		UIToggle toggle = self.GetComponent<UIToggle>();
		if( toggle.value == true )
		{
			m_sort_upper_sel = false;
			ss_DebugLog.I( "Active sort Lower", true );
			m_sound.PlaySe( "SE_TAP" );
		}
	}

	private CharacterData	m_chara_data = null;
	private CharacterChange m_chara_change = null;

	private ss_SystemSound	m_sound = null;
}

/*
 * Shows one card button: a team or selection overlay, level, lock sprite and a lazily loaded
 * character texture. Setup binds a card and decides whether it is unavailable; loading waits until
 * rendering is switched on by SetRenderActive from the list's culling or by
 * CallOnWillRenderObject. ICON and CARD_S textures are fetched synchronously and merely hidden
 * when off screen, while other types load asynchronously and are unloaded off screen, replaced by
 * a loading placeholder.
 */
using UnityEngine;

public class CharacterListObj : MonoBehaviour
{
	public UITexture TexChara;
	public GameObject ObjTeamMember;
	public GameObject ObjSelect;
	public UILabel LabelSelectNum;
	public UILabel LabelLevelNum;
	public UISprite SpriteLock;

	public CharacterData.CharaTexType TexType = CharacterData.CharaTexType.ICON;

	private string				m_card_id = string.Empty;
	private CharacterCardData	m_chara = null;
	public CharacterCardData Chara { get { return m_chara; } }
	private bool				m_force_select = false;
	/// <summary>
	/// Set when the card is already in the team but sits in another slot, so tapping it is still
	/// allowed.
	/// </summary>
	private bool				m_team_select_permit = false;

	private bool				m_render_active = false;
	private bool				m_render_always = false;
	/// <summary>
	/// Request to show the texture this frame; Update clears it again after loading unless
	/// m_render_always is set.
	/// </summary>
	private bool				m_on_render = false;
	private bool				m_tex_loaded = false;
	/// <summary>
	/// Records whether the last load was synchronous, which decides hiding versus unloading when
	/// off screen.
	/// </summary>
	private bool				m_tex_load_sync = false;

	// Use this for initialization
	void Awake()
	{
		m_chara_data = CharacterData.Instance;
	}

	void Start()
	{		
	}
	
	// Update is called once per frame
	void Update()
	{
		if( m_on_render == true )
		{
			if( m_tex_loaded == false )
			{
				m_tex_loaded = true;

				if( TexType == CharacterData.CharaTexType.ICON || TexType == CharacterData.CharaTexType.CARD_S )
				{
					TexChara.mainTexture = m_chara_data.GetCharaTexture( m_chara, TexType );
					m_tex_load_sync = true;
				}
				else
				{
					m_chara_data.LoadCharaTexture( m_chara, TexChara, TexType );
					m_tex_load_sync = false;
				}
				SetActiveTexture( true );
			}
			else
			{
				if( m_tex_load_sync == true )
				{
					// A synchronous texture is ready at once, so the request drops back to
					// m_render_always.
					m_on_render = m_render_always;
					SetActiveTexture( true );
				}
				else
				{
					// Asynchronous loads keep the request until the shared loader is idle.
					if( CommonResourceLoadObj.Instance.IsLoadingTex() == false )
					{
						m_on_render = m_render_always;
					}
				}
			}
		}
		else
		{
			if( m_tex_load_sync == true )
			{
				SetActiveTexture( false );
			}
			else
			{
				if( m_tex_loaded == true )
				{
					// The placeholder takes its place and m_tex_loaded is cleared, so the next
					// time it is on screen the texture loads again.
					UnloadTexture();
					TexChara.mainTexture = m_chara_data.IconTexLoading;
					m_tex_loaded = false;
				}
			}
		}
	}
	
	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
	}

	void CallOnWillRenderObject( Material mat )
	{
		if( m_render_active == true )
		{
			m_on_render = true;
		}
	}

	public void SetRenderActive( bool active, bool always = false )
	{
		m_on_render = active;
		m_render_active = active;
		m_render_always = always;
	}

	public void UnloadTexture()
	{
		m_chara_data.UnloadTexture( TexChara.mainTexture );
	}

	public void Setup( CharacterCardData chara, CharacterTeamData team = null, int chara_slot = 0 )
	{
		if( team != null )
		{
			// A card not yet in the team is masked when it is synthesis-only or shares a CharaId
			// with a filled other slot (Id not 0), so no character can appear twice.
			bool is_entry = chara.IsEntryTeam( team.TeamNum );
			
			if( is_entry == false )
			{
				if( true == chara.SynthesisOnly )
				{
					// 編成不可キャラなら付けない
					is_entry = true;
				}
				else
				{
					for( int d=0; d < team.Deck.Count; d++ )
					{
						if( d != chara_slot )
						{
							if( team.Deck[d].Id != 0 )
							{
								if( chara.CharaId == team.Deck[d].CharaId )
								{
									is_entry = true;
								}
							}
						}
					}
				}
				
				ObjTeamMember.SetActive( is_entry );
				
				if( true == is_entry )
				{
					ObjTeamMember.GetComponent<UISprite>().enabled = false;
					ObjTeamMember.FindDeep( "s_mask" ).SetActive( true );
					m_team_select_permit = false;
				}
			}
			else
			{
				ObjTeamMember.SetActive( true );
				ObjTeamMember.GetComponent<UISprite>().enabled = true;
				
				// A team member in the slot being edited is masked and not permitted; members of
				// other slots stay selectable so they can be swapped.
				if( team.Deck[chara_slot] == chara )
				{
					ObjTeamMember.FindDeep( "s_mask" ).SetActive( true );
					m_team_select_permit = false;
				}
				else
				{
					ObjTeamMember.FindDeep( "s_mask" ).SetActive( false );
					m_team_select_permit = true;
				}
			}
		}
		else
		{
			// 他は選択可にしておく
			if( m_force_select == false )
			{
				// Without a team the badge shows the selection number; force-selected cards keep
				// their state.
				if( ObjSelect )
				{
					bool is_select = ( chara.SelectNum > 0 );
					ObjSelect.SetActive( is_select );
					if( true == is_select )
					{
						LabelSelectNum.text = chara.SelectNum.ToString();
					}
				}
			}
		}
		
		if( LabelLevelNum != null )
		{
			LabelLevelNum.text = chara.Level.ToString();
		}

		if( SpriteLock != null )
		{
			SpriteLock.gameObject.SetActive( chara.Favorite );
		}

		TexChara.gameObject.SetActive( true );
		
		m_chara = chara;
		// A new card drops the old texture and resets the load flags, so it loads again once on
		// screen.
		if( m_card_id != chara.CardId )
		{
			m_card_id = m_chara.CardId;
			UnloadTexture();
			TexChara.mainTexture = m_chara_data.IconTexLoading;
			m_render_active = false;
			m_tex_loaded = false;
			m_on_render = false;
		}
	}

	public void Disable()
	{
		m_chara = null;
		m_card_id = string.Empty;
		TexChara.gameObject.SetActive( false );
	}

	private void SetActiveTexture( bool active )
	{
		TexChara.enabled = active;
		if( LabelLevelNum != null )
		{
			LabelLevelNum.gameObject.SetActive( active );
		}
		if( SpriteLock != null )
		{
			SpriteLock.enabled = active;
		}
	}
	
	/// <summary>
	/// True means unavailable: a team overlay without permission, or a shown selection badge.
	/// </summary>
	public bool IsSelect()
	{
		if( ObjTeamMember.activeSelf == true )
		{
			return ( m_team_select_permit == false );
		}
		
		if( ObjSelect.activeSelf == true )
		{
			return true;
		}
		
		return false;
	}

	public void SetForceSelect( bool select, bool mask_only = false )
	{
		// mask_only shows the mask without the badge sprite; the flag also makes Setup leave the
		// selection badge alone and the list ignore taps.
		ObjTeamMember.SetActive( select );
		if( select == true )
		{
			ObjTeamMember.GetComponent<UISprite>().enabled = ( mask_only == false );
			ObjTeamMember.FindDeep( "s_mask" ).SetActive( true );
		}
		
		m_force_select = select;
	}
	
	public bool IsForceSelect()
	{
		return m_force_select;
	}

	private CharacterData m_chara_data;
}

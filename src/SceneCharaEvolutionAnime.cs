/*
 * Shows the training result presentation and reports when the player dismisses it. Setup activates
 * the root, loads the before and after card textures, fills the level, luck, power, skill and
 * friend displays, and arms the Animator to be watched. Update then waits for the Decide pad
 * trigger after the animation has completed and calls the end callback once. Without a scene
 * manager, Start sets a debug flag so that Update runs Setup once with the first two debug
 * characters.
 */
using drop;
using UnityEngine;
using System;


public class SceneCharaEvolutionAnime : MonoBehaviour {

	public UIRoot 		Root;
	public UITexture	TexChara;
	public UITexture	TexCharaEvol;
	public Animator		AnimParam;
	public UILabel		LabelLevel;
	public UILabel		LabelLuck;
	public UILabel		LabelIine;
	public UILabel		LabelSkill;
	public UILabel		LabelSkillDesc;
	public UISprite[]	FriendArray;
	public ss_NguiAnimHelper AnimSuccessHelper;
	public Transform[]	AnchorArray;

	// Inner members.
	Action				m_end_callback;
	/// <summary>
	/// Non-null while waiting for the player to dismiss the animation.
	/// </summary>
	Animator			m_end_anim;
	ss_SystemPad		m_pad;
	CharacterData		m_chara_data;

	bool				m_debug_play;

	//==============================
	// MonoBehaviourメソッド.
	
	// 初期化中に、他のスクリプトは
	// 自分が初期化しているインスタンスにアクセスしてはいけません。
	// スクリプトの開始順には依存しない初期化はこの中に書きます。
	void Awake()
	{
		m_pad    = ss_uo.GetPad();
		m_chara_data   = CharacterData.Instance;
	}
	// 開始処理
	void Start ()
	{
		// UIRootの位置調整
		foreach( Transform anchor in AnchorArray){
			// Each anchor's Y position is adjusted against Root.
			Common.BringAnchorPosY(Root, anchor);
		}
		if( FindObjectOfType<ss_SceneManager>() == null ){
			m_debug_play = true;
		}	
	}
	
	// 更新処理
	void Update ()
	{
		if ( m_debug_play == true ) {
			Setup( m_chara_data.DebugCharaList[ 0 ], m_chara_data.DebugCharaList[ 1 ] );
			m_debug_play = false;
		}


		// 追加演出からの戻りボタン待ち.
		if ( m_end_anim != null && m_pad.CheckTrigger( ss_PadButtonEx.Decide ) == true ) {
			// A press before layer 0 reaches normalizedTime 1.0 is ignored, and the player must
			// press again.
			if ( m_end_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f ) {
				if ( m_end_callback != null ) {
					m_end_callback();
					// Cleared after the call so the callback runs at most once per Setup.
					m_end_callback = null;
				}
				m_end_anim = null;
			}
		}
	}

	void FixedUpdate()
	{

	}

	void LateUpdate()
	{

	}

	//==============================
	// 外部メソッド.
	
	public void SetEndCallback( Action func )
	{
		m_end_callback = func;
	}

	public void UnloadTexture()
	{
		CharacterData chara_data = CharacterData.Instance;
		// Releases both card textures; the scene calls this before hiding the root.
		chara_data.UnloadTexture( TexChara.mainTexture );
		chara_data.UnloadTexture( TexCharaEvol.mainTexture );
	}

	public void Setup( CharacterCardData chara, CharacterCardData evol )
	{
		CharacterData chara_data = CharacterData.Instance;

		Root.gameObject.SetActive( true );
		TexChara.mainTexture	= chara.LoadTexCard();
		TexCharaEvol.mainTexture	= evol.LoadTexCard();

		LabelLevel.text = evol.Level.ToString();
		LabelLuck.text  = evol.Luck.ToString();
		LabelIine.text  = evol.Power.ToString();

		PazzleSkillData skill = PazzleSkill.Instance.GetData( evol.Skill );
		if ( skill != null ) {
			// Newlines are stripped so the name and description show on one line.
			LabelSkill.text     = skill.Name.Replace("\n", string.Empty);
			LabelSkillDesc.text = skill.Desc.Replace("\n", string.Empty);
		}

		for ( int i = 0; i < FriendArray.Length; i ++ ) {
			UISprite fsprite = FriendArray[ i ];
			// Slots beyond the friend count are hidden, and a null Friends array hides all slots.
			if ( evol.Friends != null && i < evol.Friends.Length ) {
				CharacterFriendData friend = evol.Friends[ i ];
				fsprite.gameObject.SetActive( true );
				CharacterPiece.Instance.SetupSprite( fsprite, friend.PieceId, 1 );

				UILabel flabel = fsprite.GetComponentInChildren<UILabel>();
				if ( flabel != null ) {
					flabel.text = friend.Level.ToString();
				}
			} else {
				fsprite.gameObject.SetActive( false );
			}
		}

		// Arming the animator here enables the dismissal check in Update.
		m_end_anim = AnimParam;
		
		AnimSuccessHelper.SeName = "EVL_SUCCESS";

	}

}

/*
 * Shows one character card's detail screen and moves it through three faces: a status face built
 * by Setup, a profile face opened when the card window's character is tapped, and an enlarged
 * character-only view that grows while sliding toward y = 0. Update runs the zoom, and LateUpdate
 * reads flicks and the A pad. LateUpdate ignores input while zooming, while an ss_ObjectMove is
 * busy, or for one pass after each face change. Lock and unlock presses write the card's Favorite
 * flag. CheckFavorite keeps a list of cards whose flag differs from its value at Setup, and the
 * Web getters split that list into on and off ids.
 */
using UnityEngine;
using System.Collections.Generic;

//================================================================
/// <summary>
/// キャラクターステータス表示
/// </summary>
//================================================================
public class CharacterStatus : MonoBehaviour
{
	//============================================================
	// パブリック変数
	//============================================================

	public UITexture				TexChara;						// キャラクターテクスチャ
	public GameObject				RootStatus;						// ステータスルート
	public GameObject				RootProfile;					// プロフィールルート
	public UILabel					LabelName;						// 名前ラベル
	public UILabel					LabelProfile;					// プロフィールラベル
	public UILabel					LabelCostume;					// コーデラベル
	public UILabel					LabelCostumeInfo;				// コーデ情報ラベル
	public UIButton					ButtonLock;						// ロックボタン
	public UIButton					ButtonUnlock;					// ロック解除ボタン
	/// <summary>
	/// When false, SetupLock hides both lock buttons and returns before the card's Favorite flag is
	/// written.
	/// </summary>
	public bool						ButtonLockDraw = true;			// ロック描画
	/// <summary>
	/// Copied into the enabled state of both lock buttons once, in Init.
	/// </summary>
	public bool						ButtonLockEnable;				// ロックボタン操作可能?
	public float					ProfileCharaScale = 1.2f;		// プロフィール開いた時のキャラ倍率
	public float					OnlyCharaScale = 1.2f;			// キャラ表示だけの倍率
	/// <summary>
	/// Overwritten by CloseProfile with the step that reaches OnlyCharaScale in CharaOnlyPosFrame
	/// frames, so the Inspector value matters only before the first zoom.
	/// </summary>
	public float					CharaScaleSpeed = 0.01f;		// キャラサイズ変更スピード
	public Vector2					CharaOnlyPos = Vector2.zero;	// キャラ表示だけの位置
	/// <summary>
	/// Frame count for the zoom: with OnlyCharaScale 1.2 and 30 frames, the scale step is 0.2 / 30,
	/// about 0.0067 per frame.
	/// </summary>
	public int						CharaOnlyPosFrame = 30;			// キャラ表示だけの位置到達フレーム

	//============================================================
	// 列挙型定義
	//============================================================
	private enum Phase
	{
		STATUS = 0,				// ステータス面表示
		PROFILE,				// プロフィール面表示
		CHARA_ONLY,				// キャラ拡大のみ
	}

	//============================================================
	// プライベート変数
	//============================================================
	private CharacterWindow			m_window;				// キャラウインドウ
	private Phase					m_phase;				// フェーズ
	private ss_ManageFps			m_fps;					// FPS管理
	private ss_SystemPad			m_pad;					// 入力機能
	private ss_SystemSound			m_sound;				// サウンド機能
	private ss_SystemInputFlick		m_flick;				// フリック入力
	private float					m_chara_scale;			// キャラサイズ
	/// <summary>
	/// Local position of the zoomed texture, saved when zooming starts; ReturnStatus puts the
	/// texture back there.
	/// </summary>
	private Vector3					m_chara_pos = Vector3.zero;// キャラ位置
	/// <summary>
	/// Status window position saved before CloseProfile moves the window to x = 1000; ReturnStatus
	/// restores it.
	/// </summary>
	private Vector3					m_status_pos = Vector3.zero;// ステータスウインドウ位置
	private float					m_chara_move_speed;		// キャラ移動スピード
	private bool					m_chara_scaling;		// キャラ拡大中
	/// <summary>
	/// Passes of input that LateUpdate skips; each face change sets it to 1 so the press that
	/// caused the change is not acted on again straight away.
	/// </summary>
	private int						m_wait_frame;			// ウエイトフレーム
	/// <summary>
	/// Texture being zoomed: the window's texture after Setup, and this component's own TexChara
	/// after OpenProfile.
	/// </summary>
	private UITexture				m_chara_tex;			// キャラテクスチャ
	private ss_ObjectMove			m_move;					// オブジェクト移動
	private CharacterCardData		m_chara;				// キャラクターデータ
	/// <summary>
	/// Cards whose Favorite flag was changed on this screen; a card drops out again if a later
	/// change brings it back to the value first sent.
	/// </summary>
	private List<CharacterCardData>	m_list_favorite = new List<CharacterCardData>();
															// お気に入りリスト
	private bool					m_favorite_rec;			// 元々のお気に入り設定
	private bool					m_init;					// 初期化ステータス
	/// <summary>
	/// Callbacks for left and right flicks, set through SetSlideCallback; either may be null.
	/// </summary>
	private System.Action			m_callback_left;
	private System.Action			m_callback_right;

	//============================================================
	// プロパティ
	//============================================================
	public CharacterWindow			Window
	{
		get { return m_window; }
	}

	//============================================================
	// CharacterCardData プロパティ
	//============================================================
	public CharacterCardData		Chara
	{
		get { return m_chara; }
	}

	//============================================================
	// List<CharacterCardData> プロパティ
	//============================================================
	public List<CharacterCardData>	ListFavorite
	{
		get { return m_list_favorite; }
	}

	// Awake is called when the script instance is being loaded.
	//============================================================
	void Awake()
	{
		Init();
	}

	// Use this for initialization
	//============================================================
	void Start()
	{
	}
	
	// Update is called once per frame
	//============================================================
	void Update()
	{
		UpdateCharaZoom();
	}

	// This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
	//============================================================
	void FixedUpdate()
	{
	}

	// LateUpdate is called every frame, if the MonoBehaviour is enabled.
	//============================================================
	void LateUpdate()
	{
		// Input is read only when no zoom, object move or wait frame is pending, checked in that
		// order.
		if (m_chara_scaling) return;

		if (m_move != null && m_move.IsBusy()) return;

		if (m_wait_frame > 0)
		{
			m_wait_frame--;
			return;
		}

		// 左右フリック
		if (m_phase == Phase.STATUS)
		{
			if (m_flick != null && m_flick.IsFlick())
			{
				ss_SystemInput.TouchDir dir = m_flick.GetDir();
				if (dir == ss_SystemInput.TouchDir.LEFT)
				{
					if (m_callback_left != null)
					{
						m_callback_left();
					}
				}
				else if (dir == ss_SystemInput.TouchDir.RIGHT)
				{
					if (m_callback_right != null)
					{
						m_callback_right();
					}
				}
				return;
			}
		}
		
		// The A trigger moves the faces forward: profile goes to character-only, and
		// character-only goes back to status. On the status face it does nothing, because the
		// profile opens through the window's character callback.
		if (m_pad.CheckTrigger(PAD.A))
		{
			switch (m_phase)
			{
			case Phase.PROFILE:
				CloseProfile();
				break;
				
			case Phase.CHARA_ONLY:
				ReturnStatus();
				break;
			}
		}
	}

	//============================================================
	// 初期化
	//============================================================
	public void Init()
	{
		// Guarded so that Awake and any earlier outside call can both run it, while the lookups
		// and the callback registration happen only once.
		if (m_init) return;

		m_window = GetComponent<CharacterWindow>();
		m_fps = ss_uo.GetFps();
		m_pad = ss_uo.GetPad();
		m_sound = ss_uo.GetSound();
		m_flick = GetComponent<ss_SystemInputFlick>();

		ButtonLock.enabled = ButtonLockEnable;
		ButtonUnlock.enabled = ButtonLockEnable;

		// Tapping the character in the card window opens the profile face.
		m_window.SetCharaCallback(OpenProfile);
		
		m_init = true;
	}

	//============================================================
	// セットアップ
	//============================================================
	public void Setup(CharacterCardData chara)
	{
		// ウインドウセット
		m_window.Setup(chara, CharacterData.CharaTexType.CARD);

		LabelName.text = chara.Name;
		LabelProfile.text = chara.Profile;
		LabelCostume.text = "コーデ";
		LabelCostumeInfo.text = chara.Costume;

		// キャラクターテクスチャ
		m_chara_tex = m_window.TexChara;

		// The previous card's whole-body texture is passed to UnloadTexture before the new one is
		// loaded into TexChara.
		CharacterData.Instance.UnloadTexture(TexChara.mainTexture);
		TexChara.mainTexture = m_window.Chara.LoadTexWhole();

		// 値取得
		m_chara = chara;
		// m_chara is assigned before SetupLock so the flag is written to this card; recording
		// Favorite here gives CheckFavorite its baseline.
		m_favorite_rec = chara.Favorite;
		SetupLock(chara.Favorite);
		
		m_sound.PlaySe("SE_OPEN");
	}

	//============================================================
	// お気に入り登録チェック
	//============================================================
	public void CheckFavorite()
	{
		// Membership is toggled only when the flag differs from the Setup value. Example: a card
		// unlocked at Setup and locked now is added. If Setup runs again with it locked and it is
		// then unlocked, the flag again differs from the new baseline, so the already listed card
		// is removed, back to its first state.
		if (m_chara.Favorite != m_favorite_rec)
		{
			if (m_list_favorite.Contains(m_chara))
			{
				m_list_favorite.Remove(m_chara);
			}
			else
			{
				m_list_favorite.Add(m_chara);
			}
		}
	}

	//============================================================
	// お気に入り登録取得 ON
	//============================================================
	public List<long> GetWebFavoriteOn()
	{
		// Returns the Ids of listed cards that are favorites now; an empty list means no lock was
		// added.
		List<long> list = new List<long>();
		foreach (CharacterCardData chara in m_list_favorite)
		{
			if (chara.Favorite)
			{
				list.Add(chara.Id);
			}
		}
		return list;
	}
	
	//============================================================
	// お気に入り登録取得 OFF
	//============================================================
	public List<long> GetWebFavoriteOff()
	{
		// Same walk as GetWebFavoriteOn, but for listed cards whose flag is now off.
		List<long> list = new List<long>();
		foreach (CharacterCardData chara in m_list_favorite)
		{
			if (! chara.Favorite)
			{
				list.Add(chara.Id);
			}
		}
		return list;
	}

	//============================================================
	// プロフィール表示に切り替える
	//============================================================
	private void OpenProfile()
	{
		// From here on the zoom works on this component's own TexChara instead of the window's
		// texture. m_move follows that texture, so LateUpdate waits while it moves.
		m_chara_tex = TexChara;
		m_chara_tex.enabled = true;
		m_move = m_chara_tex.GetComponent<ss_ObjectMove>();

		RootStatus.SetActive(false);
		RootProfile.SetActive(true);

		m_phase = Phase.PROFILE;
		m_wait_frame = 1;
		m_sound.PlaySe("SE_TAP");
	}

	//============================================================
	// プロフィール表示を閉じる
	//============================================================
	private void CloseProfile()
	{
		RootProfile.SetActive(false);
		m_window.TexChara.enabled = false;
		// Saves the status window position, then parks the window far right at x = 1000 so only
		// the character shows.
		Vector3 pos = m_window.ObjStatusWindow.transform.localPosition;
		m_status_pos = pos;
		pos.x = 1000.0f;
		m_window.ObjStatusWindow.transform.localPosition = pos;

		m_chara_scale = OnlyCharaScale;
		m_chara_scaling = true;
		m_phase = Phase.CHARA_ONLY;
		m_wait_frame = 1;
		m_sound.PlaySe("SE_TAP");
		
		// Both step sizes are set so scale and position arrive together after CharaOnlyPosFrame
		// frames: with y = 150 and 30 frames, the position step is 5 per frame toward 0.
		CharaScaleSpeed = (OnlyCharaScale - 1.0f) / CharaOnlyPosFrame;
		m_chara_pos = m_chara_tex.transform.localPosition;
		m_chara_move_speed = m_chara_pos.y / CharaOnlyPosFrame;
	}

	//============================================================
	// ステータス面に戻る
	//============================================================
	private void ReturnStatus()
	{
		RootStatus.SetActive(true);
		// Undoes CloseProfile: the zoomed texture is hidden and reset to scale 1 at its saved
		// position, and the window texture and status window come back.
		m_chara_tex.enabled = false;
		m_window.TexChara.enabled = true;
		m_window.ObjStatusWindow.transform.localPosition = m_status_pos;
		m_chara_tex.transform.localScale = Vector3.one;
		m_chara_tex.transform.localPosition = m_chara_pos;

		m_phase = Phase.STATUS;
		m_wait_frame = 1;
		m_sound.PlaySe("SE_TAP");
	}

	//============================================================
	// キャラサイズ更新
	//============================================================
	private void UpdateCharaScale()
	{
		if (m_chara_scaling)
		{
			Vector3 scale = m_chara_tex.transform.localScale;
			float ds = CharaScaleSpeed * m_fps.GetPassedFrame();
			bool ok = ss_u.ApproachValue(ref scale.x, m_chara_scale, ds);
			scale.y = scale.x;
			m_chara_tex.transform.localScale = scale;
			m_chara_scaling = !ok;
		}
	}

	//============================================================
	// キャラズーム更新
	//============================================================
	private void UpdateCharaZoom()
	{
		if (m_chara_scaling)
		{
			Vector3 scale = m_chara_tex.transform.localScale;
			// Each step is the per-frame speed multiplied by the frame count from GetUpdateFrame.
			float ds = CharaScaleSpeed * m_fps.GetUpdateFrame();
			bool ok = ss_u.ApproachValue(ref scale.x, m_chara_scale, ds);
			// The y scale copies x so the texture grows evenly.
			scale.y = scale.x;
			m_chara_tex.transform.localScale = scale;

			Vector3 pos = m_chara_tex.transform.localPosition;
			float dp = m_chara_move_speed * m_fps.GetUpdateFrame();
			// ok is combined with &=, so zooming goes on until both the scale call and the
			// position call report that they reached their targets.
			ok &= ss_u.ApproachValue(ref pos.y, 0.0f, dp);
			m_chara_tex.transform.localPosition = pos;

			m_chara_scaling = !ok;
		}
	}

	//============================================================
	// ロックセット
	//============================================================
	private void SetupLock(bool is_lock)
	{
		// Without drawn lock buttons, both buttons are hidden and the method returns before
		// Favorite is written, so lock presses then change nothing.
		if (! ButtonLockDraw)
		{
			ButtonLock.gameObject.SetActive(false);
			ButtonUnlock.gameObject.SetActive(false);
			return;
		}

		if (m_chara != null)
		{
			m_chara.Favorite = is_lock;
		}
		// Only one button shows at a time: ButtonLock while locked, and ButtonUnlock while not.
		ButtonLock.gameObject.SetActive(is_lock);
		ButtonUnlock.gameObject.SetActive(! is_lock);
	}

	//============================================================
	// 左右フリック時のコールバックを設定
	//============================================================
	public void SetSlideCallback(System.Action func_l, System.Action func_r)
	{
		m_callback_left = func_l;
		m_callback_right = func_r;
	}

	//============================================================
	// ロックボタン押下
	//============================================================
	public void PushLock()
	{
		// PushLock and PushUnlock only set the flag and the buttons; the favorite list changes
		// only when CheckFavorite runs.
		SetupLock(true);
		m_sound.PlaySe("SE_TAP");
	}
	
	//============================================================
	// ロック解除ボタン押下
	//============================================================
	public void PushUnlock()
	{
		SetupLock(false);
		m_sound.PlaySe("SE_TAP");
	}
}

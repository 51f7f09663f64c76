/*
 * Runs the team-editing screen, showing one of TEAM_COUNT teams at a time. It pages between teams,
 * opens the card window, the status view or the card list for a slot, and writes the team name
 * back from the input field. Start records the shown team's cards and name and the main team
 * number, and CheckMemberChange later compares the team against that record. RequestTeamUpdate
 * uploads every team plus the status view's favorite changes only when something differs and the
 * player is logged in. Afterwards, or when nothing needs sending, it runs a caller's callback,
 * goes back a scene, or disables the exit waits.
 */
using UnityEngine;
using System.Collections.Generic;

//================================================================
/// <summary>
/// チーム編成ルートスクリプト
/// </summary>
//================================================================
public class CharacterTeamRoot : MonoBehaviour
{
	//============================================================
	// 定数
	//============================================================
	public int					FriendsDistX = 70;			// フレンズ表示座標X間隔
	public int					FriendsDistY = 70;			// フレンズ表示座標Y間隔
	public bool					UseHeaderFooter = true;		// ヘッダ＆フッタを使用する
	/// <summary>
	/// When false, FinalizeScene is not registered as the scene-end callback.
	/// </summary>
	public bool					CallSceneFinalize = true;	// シーン終了処理を登録する

	//============================================================
	// メンバー変数
	//============================================================
	public UIInput				InputTeamName;				// チーム名
	public UILabel				LabelPage;					// ページ
	public UILabel				LabelLuck;					// こころ
	public UILabel				LabelIine;					// いいね
	public UILabel				LabelMaking;				// メイキング
	public UILabel				LabelMakingDesc;			// メイキング説明
	public UISprite				SpriteMain;					// メインキャラアイコン
	public UISprite				SpriteLuckUp;				// こころ上昇アイコン
	public GameObject			RootFriends;				// フレンズスプライトルート
	/// <summary>
	/// Icons for the three slots. Setup indexes them from 0 to MEMBER_COUNT - 1, and each needs
	/// children whose names contain "_lv" and "_lock".
	/// </summary>
	public UITexture[]			TexCharaArray;				// キャラクターテクスチャ
	/// <summary>
	/// Buttons that are greyed out and disabled while the tutorial runs.
	/// </summary>
	public UIButton[]			TutoDisableArray;			// チュートリアル用操作不可ボタン
	public Camera				CameraFront;				// 前面カメラ
	public GameObject			WindowRes;					// ウインドウリソース
	/// <summary>
	/// Shown together with the card window and hidden together with it.
	/// </summary>
	public GameObject			RootIdentify;				// 判定切り替えルート

	//============================================================
	// プライベート変数
	//============================================================
	private ss_SceneManager		m_scene_mana;				// シーンマネージャーへの参照
	private ss_SystemSound		m_sound;					// サウンド機能
	private CharacterData		m_chara_data;				// キャラクターデータへの参照
	private CharacterList		m_chara_list;				// キャラクターリスト
	private CharacterChange		m_chara_change;				// キャラクター変更
	private CharacterWindow		m_window;					// キャラクターウインドウ
	private int					m_team_num;					// チーム番号
	private int					m_chara_num;				// キャラ変更番号
	/// <summary>
	/// Main team number at Start; a different main team at request time also triggers an upload.
	/// </summary>
	private int					m_team_num_rec;				// 元々のチーム情報
	/// <summary>
	/// Cards of the shown team as they were when it was opened. The card objects themselves are
	/// kept, so a slot counts as changed once the team holds a card with a different Id there.
	/// </summary>
	private List<CharacterCardData>	m_member_rec = new List<CharacterCardData>();
															// 元々のチームメンバー情報
	private string				m_team_name_rec = string.Empty;// 元々のチーム名
	/// <summary>
	/// Once set, it is never cleared again on this screen, so an edit on any page makes the later
	/// request upload.
	/// </summary>
	private bool				m_member_change;			// メンバー変更
	private bool				m_tutorial_mode;			// チュートリアルモード
	private bool				m_init;						// 初期化済み
	/// <summary>
	/// True from sending until a successful response; RequestTeamUpdateBack ignores back presses in
	/// the meantime.
	/// </summary>
	private bool				m_web_request;				// web通信中
	/// <summary>
	/// Makes the completion go back a scene when no callback was given.
	/// </summary>
	private bool				m_web_scene_back;			// web通信後シーンを戻すかどうか
	private Vector3				m_friends_pos = Vector3.zero;// フレンズ表示位置
	/// <summary>
	/// Run on completion instead of going back or disabling the exit waits.
	/// </summary>
	private System.Action		m_web_res_callback;			// web通信後に呼ぶコールバック
	/// <summary>
	/// Original luck label color, restored when no bonus rate applies.
	/// </summary>
	private Color				m_color_luck = Color.black;	// こころラベルの元の色
	
	//============================================================
	// プロパティ
	//============================================================
	public int				TeamNum { get { return m_team_num; } }

	//============================================================
	// 初期化
	//============================================================
	private void Awake()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		m_sound = ss_uo.GetSound();
		m_chara_data = CharacterData.Instance;
		m_chara_list = FindObjectOfType<CharacterList>();
		m_chara_change = FindObjectOfType<CharacterChange>();
		// Captured in Awake, before Setup can turn the label red.
		m_color_luck = LabelLuck.color;
	}

	//============================================================
	// スタート
	//============================================================
	private void Start()
	{
		// ヘッダー、フッター
		if (UseHeaderFooter)
		{
			Header.Instance.Open();
			Footer.Instance.Open(true);

			// The header and footer exit buttons go through the upload check before leaving.
			Header.Instance.SetExitCallback(RequestTeamUpdate);
			Footer.Instance.SetExitCallback(RequestTeamUpdate);
		}
		if (m_scene_mana != null)
		{
			ss_uo.FadeIn();
			if (CallSceneFinalize)
			{
				m_scene_mana.SetSceneEndCallback(FinalizeScene);
			}
		}

		// Any nonzero tutorial number disables the slot buttons and TutoDisableArray during Setup.
		m_tutorial_mode = PazzleData.TutorialNum > 0;
		// The card window is created under the front camera and stays inactive until a filled slot
		// is tapped.
		GameObject obj = GameObject.Instantiate(WindowRes);
		obj.transform.SetParent(CameraFront.transform, false);
		m_window = obj.GetComponent<CharacterWindow>();
		obj.SetActive(false);
		
		m_team_num = m_chara_data.TeamNum;
		// Base position of the friends row; Setup offsets from this saved value on each call, so
		// shifts don't build up.
		m_friends_pos = RootFriends.transform.localPosition;
		Setup(m_chara_data.Team, m_tutorial_mode);

		// The record is taken after the first Setup, and m_member_change is cleared so that
		// opening the screen does not count as an edit.
		m_team_num_rec = m_team_num;
		UpdateMemberRec(m_chara_data.Team);
		m_member_change = false;
		m_init = true;
	}
	
	//============================================================
	// 更新
	//============================================================
	private void Update()
	{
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
	}

	//============================================================
	// シーン終了処理
	//============================================================
	public void FinalizeScene()
	{
		// Cleanup is skipped when Start never finished.
		if (! m_init) return;
		
		// ヘッダー、フッター
		if (UseHeaderFooter)
		{
			Header.Instance.Close();
			Footer.Instance.Close();
		}

		UnloadTexture();
	}

	//============================================================
	// テクスチャのアンロード
	//============================================================
	private void UnloadTexture()
	{
		foreach (UITexture tex_chara in TexCharaArray)
		{
			m_chara_data.UnloadTexture(tex_chara.mainTexture);
		}
	}
	
	//============================================================
	// セットアップ
	//============================================================
	private void Setup(CharacterTeamData data, bool is_tuto = false)
	{
		InputTeamName.value = data.TeamName;
		InputTeamName.label.text = data.TeamName;
		// The page label is 1-based: TeamNum 2 shows "3/5".
		LabelPage.text = (data.TeamNum + 1) + "/" + CharacterTeamData.TEAM_COUNT;
		LabelIine.text = data.Power.ToString();
		float upper = 1.0f;
		if (PazzleData.SetupMaster)
		{
			upper = PazzleData.SpattackRate;
		}
		// Luck is shown multiplied by SpattackRate and truncated: 120 at rate 1.5 shows 180, in
		// red with the luck-up icon. At rate 1 or less, the original color is used and the icon is
		// hidden.
		LabelLuck.text = ((int)(data.Luck * upper)).ToString();
		LabelLuck.color = upper > 1.0f ? Color.red : m_color_luck;
		SpriteLuckUp.gameObject.SetActive(upper > 1.0f);

		PazzleSkillData skill = PazzleSkill.Instance.GetData(data.Making);
		if (skill != null)
		{
			LabelMaking.text = skill != null ? skill.Name.Replace("\n", string.Empty) : string.Empty;
			LabelMakingDesc.text = skill != null ? skill.Desc.Replace("\n", string.Empty) : string.Empty;
		}
		else
		{
			LabelMaking.text = string.Empty;
			LabelMakingDesc.text = string.Empty;
		}

		// Reads Deck[0] to Deck[2], so the deck must hold MEMBER_COUNT slots, empty ones included.
		for (int i = 0; i < CharacterTeamData.MEMBER_COUNT; i++)
		{
			CharacterCardData chara = data.Deck[i];
			Texture tex_chara = m_chara_data.GetCharaTexture(chara.CardId, CharacterData.CharaTexType.ICON);
			UITexture ui_t_chara = TexCharaArray[i];
			UILabel label = ss_uo.FindChildContains(ui_t_chara.gameObject, "_lv").GetComponent<UILabel>();
			UISprite ui_s_lock = ss_uo.FindChildContains(ui_t_chara.gameObject, "_lock").GetComponent<UISprite>();

			// The old icon is unloaded before each slot is refilled, including slots that end up
			// hidden.
			m_chara_data.UnloadTexture(ui_t_chara.mainTexture);

			if (tex_chara != null)
			{
				ui_t_chara.mainTexture = tex_chara;
				ui_t_chara.enabled = true;
				
				if (is_tuto)
				{
					UIButton btn = ui_t_chara.GetComponent<UIButton>();
					if (btn != null)
					{
						btn.enabled = false;
					}
				}

				// Slots with Id 0 or less keep their icon but hide the level and lock marks;
				// filled slots show the level, and show the lock when Favorite is set.
				if (chara.Id > 0)
				{
					label.gameObject.SetActive(true);
					label.FindDeep("l_lv_num").GetComponent<UILabel>().text = chara.Level.ToString();
					ui_s_lock.gameObject.SetActive(chara.Favorite);
				}
				else
				{
					label.gameObject.SetActive(false);
					ui_s_lock.gameObject.SetActive(false);
				}
			}
			else
			{
				ui_t_chara.enabled = false;
				label.gameObject.SetActive(false);
				ui_s_lock.gameObject.SetActive(false);
			}
		}

		// The main-team icon shows only when the displayed team is the one CharacterData holds as
		// main.
		SpriteMain.gameObject.SetActive(data.TeamNum == m_chara_data.TeamNum);

		int f;
		int f_count = 0;
		// Walks children named with "_0", "_1" and so on until one is missing, so f ends as the
		// slot count; slots beyond the team's friends are hidden.
		for (f = 0; ; f++)
		{
			GameObject ui_f = ss_uo.FindChildContains(RootFriends, "_" + f);
			if (ui_f)
			{
				UISprite f_sprite = ui_f.GetComponent<UISprite>();
				CharacterFriendData friend = f < data.Friends.Count ? data.Friends[f] : null;
				if (friend != null)
				{
					CharacterPiece.Instance.SetupSprite(f_sprite, friend.PieceId);
					UILabel label = ui_f.GetComponentInChildren<UILabel>();
					label.text = friend.Level.ToString();
					f_count++;
				}
				ui_f.SetActive(friend != null);
			}
			else break;
		}

		Vector3 posFriends = m_friends_pos;			// フレンズ表示中央位置へ
		// When the friends fill at most half the slots, the row moves right by half a spacing for
		// each friend short of the middle, and down by half a spacing. With 6 slots, 2 friends and
		// spacings of 70, middle is 3, x moves +35 and y moves -35.
		int middle = f / 2;
		if (f_count <= middle)
		{
			posFriends.x += (middle - f_count) * (FriendsDistX / 2);
			posFriends.y -= FriendsDistY / 2;
		}
		RootFriends.transform.localPosition = posFriends;

		if (is_tuto)
		{
			// チュートリアル
			foreach (UIButton btn in TutoDisableArray)
			{
				btn.enabled = false;
				UISprite sprite = btn.GetComponent<UISprite>();
				if (sprite != null)
				{
					sprite.color = Color.gray;
				}
			}
		}
	}
	
	//============================================================
	// チーム更新
	//============================================================
	private void UpdateTeam()
	{
		CharacterTeamData team = m_chara_data.GetTeam(m_team_num);
		if (PazzleData.SetupMaster)
		{
			// When master setup is done, PazzleData.SetupCardSpattack runs on the deck for the
			// current story before the team is shown again.
			PazzleData.SetupCardSpattack(team.Deck, PazzleEntrance.StoryId);
		}

		Setup(team, m_tutorial_mode);
	}

	//============================================================
	// キャラクターウインドウの表示に切り替え
	//============================================================
	private void OpenCharaWindow(CharacterCardData chara)
	{
		m_window.gameObject.SetActive(true);
		m_window.Setup(chara, CharacterData.CharaTexType.ICON);
		// Tapping the window's character opens the status view for that card, and the status
		// view's back button is routed to CloseStatus.
		m_window.SetCharaCallback(OpenStatus);
		m_chara_change.Status.GetComponent<CharacterWindow>().SetBackCallback(CloseStatus);
		RootIdentify.SetActive(true);
	}

	//============================================================
	// キャラクターウインドウの非表示に切り替え
	//============================================================
	private void CloseCharaWindow()
	{
		m_window.gameObject.SetActive(false);
		RootIdentify.SetActive(false);
	}

	//============================================================
	// キャラクターステータスの表示に切り替え
	//============================================================
	private void OpenStatus()
	{
		m_chara_change.OpenStatus(m_window.Chara);
	}

	//============================================================
	// キャラクターステータスの非表示に切り替え
	//============================================================
	private void CloseStatus()
	{
		m_chara_change.CloseStatus();
	}

	//============================================================
	// チーム変更チェック（戻りバックの場合のみチェックする）
	//============================================================
	private void CheckMemberChange()
	{
		// メンバー変更をチェック
		if (! m_member_change)
		{
			CharacterTeamData team = m_chara_data.GetTeam(m_team_num);
			for (int i = 0; i < team.Deck.Count; i++)
			{
				if (i >= m_member_rec.Count) break;
				if (team.Deck[i].Id != m_member_rec[i].Id)
				{
					m_member_change = true;
					break;
				}
			}

			// チーム名変更チェック
			if (! m_member_change)
			{
				m_member_change = m_team_name_rec.CompareTo(team.TeamName) != 0;
			}
		}
	}

	//============================================================
	// チームメンバー記録更新
	//============================================================
	private void UpdateMemberRec(CharacterTeamData team)
	{
		m_member_rec.Clear();
		// The record is replaced as a whole, so a page change must call CheckMemberChange first,
		// or edits on the old page would drop out of the comparison.
		m_member_rec.AddRange(team.Deck.ToArray());
		m_team_name_rec = team.TeamName;
	}

	//============================================================
	// シーンを元に戻す（サウンドが鳴る）
	//============================================================
	private void LoadSceneBack()
	{
		if (m_scene_mana != null)
		{
			// The sound and the clearing of the exit callbacks happen only when the scene manager
			// accepted going back, so no further exit press starts another request.
			if (m_scene_mana.LoadSceneBack())
			{
				m_sound.PlaySe("SE_CANCEL");

				// 戻る矢印のコールバックを一端無効にしておく
				Header.Instance.SetExitCallback(null);
				Footer.Instance.SetExitCallback(null);
			}
		}
	}

	//============================================================
	// Web通信リクエスト（戻るバック時 - シーン戻る後に呼ばれる）
	//============================================================
	private void RequestTeamUpdateBack()
	{
		// A request that is already in flight ends the back press here.
		if (m_web_request) return;

		m_web_scene_back = true;
		RequestTeamUpdate();
	}

	//============================================================
	// Web通信リクエスト（戻るバックではない場合）
	//============================================================
	private void RequestTeamUpdate()
	{
		// Header and footer exits always check the members again first and pass no callback.
		RequestTeamUpdate(true);
	}
	
	//============================================================
	// Web通信リクエスト（外部から呼ぶ関数）
	//============================================================
	public void RequestTeamUpdate(bool check_mc, System.Action func = null)
	{
		// The callback is stored before either path, so both the immediate completion and
		// ResponseTeamUpdate see it.
		m_web_res_callback = func;
		if (check_mc)
		{
			CheckMemberChange();
		}
		
		// An upload is needed when members or the name changed, when the main team differs from
		// Start, or when the status view listed any favorite change. For example, a single newly
		// locked card still sends, with its Id in ids_on.
		bool update = m_member_change;
		if (! update)
		{
			update = m_team_num_rec != m_chara_data.TeamNum;
		}

		// Favorite changes come from the status view held by the CharacterChange found in the
		// scene.
		CharacterChange chara_change = FindObjectOfType<CharacterChange>();
		CharacterStatus status = chara_change.Status;
		List<long> ids_on = status.GetWebFavoriteOn();
		List<long> ids_off = status.GetWebFavoriteOff();

		if (! update)
		{
			update = ids_on.Count > 0 || ids_off.Count > 0;
		}

		// Without login nothing is sent, and the completion below runs as if the update had
		// succeeded.
		if (update && Logined.Instance.IsLogined)
		{
			m_web_request = true;
			ss_DebugLog.I("Web request : CardModifyTeam TeamID=" + (m_chara_data.TeamNum + 1), true);
			
			// チーム情報作成
			List<net.TeamInfo> teamInfo = m_chara_data.GetWebTeamList();

			// web通信
			net.WebAPI.CardModifyTeam(ResponseTeamUpdate, m_chara_data.TeamNum + 1, teamInfo, ids_on, ids_off);
		}
		else
		{
			// Completion takes one path: the given callback; otherwise going back a scene after a
			// back press; otherwise disabling the header and footer exit waits.
			if (m_web_res_callback != null)
			{
				m_web_res_callback();
			}
			else if (m_web_scene_back)
			{
				LoadSceneBack();
			}
			else
			{
				// 戻る矢印のコールバックを無効にしておく
				Header.Instance.DisableExitCallbackWait();
				Footer.Instance.DisableExitCallbackWait();
			}
		}
	}

	//============================================================
	// web通信リトライコールバック
	//============================================================
	private void RetryCallback()
	{
		// Sends again in retry mode without checking the members again, keeping the stored
		// callback.
		drop.Web.SetRetryMode(true);
		RequestTeamUpdate(false, m_web_res_callback);
	}

	//============================================================
	// web通信結果
	//============================================================
	private void ResponseTeamUpdate(net.ResponseCardModifyTeam response, int error)
	{
		ss_DebugLog.I("Web response : ResponseTeamUpdate", true);

		// On error, m_web_request stays true and both the retry and close actions of the error
		// dialog send again, so back presses stay ignored until a request succeeds.
		if (error != 0)
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
			ss_DebugLog.W("Error=" + error +
			              " Msg=" + response.errMessage +
			              " Status=" + response.statusCode, true);
			return;
		}
		m_web_request = false;

		if (m_web_res_callback != null)
		{
			m_web_res_callback();
		}
		else if (m_web_scene_back)
		{
			LoadSceneBack();
		}
		else
		{
			// 戻る矢印のコールバックを無効にしておく
			Header.Instance.DisableExitCallbackWait();
			Footer.Instance.DisableExitCallbackWait();
		}
	}

	//============================================================
	// チクアウトボタン押下
	//============================================================
	public void PushClear()
	{
		// The clear, main and recommended buttons change the team in CharacterData and redraw it.
		// The member record is left unchanged, so CheckMemberChange later sees the difference.
		m_chara_data.ClearTeamChara(m_team_num);
		UpdateTeam();
		m_sound.PlaySe("SE_CANCEL");
	}

	//============================================================
	// 現在有効にしているメンバーに変更するボタン押下
	//============================================================
	public void PushMain()
	{
		// The team is drawn again only when ChangeTeam returns a team.
		if (m_chara_data.ChangeTeam(m_team_num) != null)
		{
			UpdateTeam();
			m_sound.PlaySe("SE_TAP");
		}
	}

	//============================================================
	// おすすめボタン押下
	//============================================================
	public void PushOsusume()
	{
		m_chara_data.CoordinateTeam(m_team_num);
		UpdateTeam();
		m_sound.PlaySe("SE_TAP");
	}

	//============================================================
	// 左ボタン押下
	//============================================================
	public void PushLeft()
	{
		// Changes on the current page are checked before the record is replaced by the next
		// team's; ss_u.Repeat is given bounds 0 and TEAM_COUNT - 1.
		CheckMemberChange();

		m_team_num = ss_u.Repeat(m_team_num - 1, 0, CharacterTeamData.TEAM_COUNT - 1);
		UpdateTeam();
		UpdateMemberRec(m_chara_data.GetTeam(m_team_num));
		m_sound.PlaySe("SE_NEXT");
	}
	
	//============================================================
	// 右ボタン押下
	//============================================================
	public void PushRight()
	{
		CheckMemberChange();

		m_team_num = ss_u.Repeat(m_team_num + 1, 0, CharacterTeamData.TEAM_COUNT - 1);
		UpdateTeam();
		UpdateMemberRec(m_chara_data.GetTeam(m_team_num));
		m_sound.PlaySe("SE_NEXT");
	}

	//============================================================
	// キャラボタン押下
	//============================================================
	public void PushCharacter(GameObject self)
	{
		// The slot index is the third part of the object name split on '_', so a name like
		// "tex_chara_1" gives slot 1; names with fewer parts only play the sound.
		string[] name = self.name.Split('_');
		if (name.Length > 2)
		{
			m_chara_num = int.Parse(name[2]);
			CharacterCardData chara = m_chara_data.GetTeam(m_team_num).Deck[m_chara_num];
			// Empty slots open the card list directly, with UpdateTeam as the refresh callback;
			// filled slots open the card window first.
			if (chara.Id == 0)
			{
				m_chara_list.OpenList(m_chara_data.GetTeam(m_team_num), m_chara_num, UpdateTeam);
			}
			else
			{
				OpenCharaWindow(chara);
			}
		}
		m_sound.PlaySe("SE_TAP");
	}
	

	//============================================================
	// ウインドウの決定ボタン押下
	//============================================================
	public void PushWindowOk()
	{
		CloseCharaWindow();
		// The window's OK button replaces the card in the remembered slot through the list.
		m_chara_list.OpenList(m_chara_data.GetTeam(m_team_num), m_chara_num, UpdateTeam);
		m_sound.PlaySe("SE_TAP");
	}

	//============================================================
	// ウインドウのキャンセルボタン押下
	//============================================================
	public void PushWindowCancel()
	{
		CloseCharaWindow();
		UpdateTeam();
		m_sound.PlaySe("SE_CANCEL");
	}

	//============================================================
	// 戻るボタン押下
	//============================================================
	public void PushBack()
	{
		// Back closes the card list when it is open; otherwise it starts the upload check, which
		// goes back a scene once it completes.
		if (m_chara_list.IsOpen())
		{
			m_chara_list.CloseList();
			m_sound.PlaySe("SE_BACK");
		}
		else
		{
			RequestTeamUpdateBack();
		}
	}

	//============================================================
	// チーム名更新（UIInputから読んでいます）
	//============================================================
	public void UpdateTeamName()
	{
		CharacterTeamData team = m_chara_data.GetTeam(m_team_num);
		// The label text, not the input value, becomes the name of the shown team.
		team.TeamName = InputTeamName.label.text;
	}
}

/*
 * Runs the character training (evolution) screen, from choosing a base card to applying the
 * result. Start loads the "Chara_anime_sptraining" scene additively, and Update finds its
 * animation component once loading is done. Picking a base card in the list fills a before/after
 * preview and checks the required cards, money and level to set m_evol_permit. Confirming opens a
 * dialog; on OK a web request is sent, or when not logged in a fade starts at once. UpdateEvolFade
 * then applies the result and starts the animation after one fade, and closes the animation after
 * the fade that its end callback starts. m_evol_fade, m_web_request and the animation root's
 * active state block input in between.
 */
using drop;
using CommonDefine;
using UnityEngine;
using System;

public class SceneCharaEvolution : MonoBehaviour
{
	public CharacterStatus Status;
	public GameObject RootIdentify;
	public GameObject RootCharaFrom;
	public GameObject RootCharaTo;
	public GameObject CharaWindowRes;
	public UIButton ButtonIdentOk;
	public UITexture[] TexCharaNeedArray;
	public UILabel LabelPrice;
	public UILabel LabelMsgLack;

	// Inner members.
	CharacterWindow		m_window_from;
	CharacterWindow		m_window_to;
	CharacterCardData	m_card_main;
	/// <summary>
	/// Allocated once and passed to Evolution for each newly selected base card; it backs the
	/// "after" window and is handed to the animation in EffectiveNetResponse.
	/// </summary>
	CharacterCardData	m_card_evol = new CharacterCardData();
	int					m_price;
	bool				m_load_check;
	net.ResponseCardEvolution m_net_resp; // 最後に受けた特訓Web情報
	/// <summary>
	/// True from the start of a fade (after confirming, or at the end of the animation) until
	/// UpdateEvolFade sees that fade finish; back, cancel, OK and status input are ignored
	/// meanwhile.
	/// </summary>
	bool				m_evol_fade;
	/// <summary>
	/// Recomputed on every selection: false if any required card is missing, money is short, or the
	/// level is below LevelMax.
	/// </summary>
	bool				m_evol_permit;

	CharacterData		m_chara_data;
	CharacterList		m_chara_list;
	ss_SceneManager		m_scene_mana;
	ss_SystemSound		m_sound;
	SceneCharaEvolutionAnime m_evol_anime;
	/// <summary>
	/// Set when a request is sent and cleared only by a successful response, so a failed request
	/// keeps UpdateEvolFade waiting.
	/// </summary>
	bool m_web_request = false;

	//==============================
	// MonoBehaviourメソッド.

	// 初期化中に、他のスクリプトは
	// 自分が初期化しているインスタンスにアクセスしてはいけません。
	// スクリプトの開始順には依存しない初期化はこの中に書きます。
	void Awake ()
	{
		m_chara_data   = CharacterData.Instance;
		// FindObjectOfType gives null when no such object exists; m_scene_mana is null-checked
		// elsewhere, m_chara_list is not.
		m_chara_list  = FindObjectOfType<CharacterList>();
		m_scene_mana  = FindObjectOfType<ss_SceneManager>();
		m_sound       = ss_uo.GetSound();
	}

	// 開始処理
	void Start ()
	{
		// Without a scene manager the effect scene is never loaded, m_evol_anime stays null, and
		// CloseDialog only closes the dialog.
		if (m_scene_mana != null) {
			m_scene_mana.SetSceneEndCallback( FinalizeScene );
			// 特訓演出読み込み.
			m_scene_mana.LoadSceneAdditive("Chara_anime_sptraining");
			m_load_check = true;
		}
		Header.Instance.Open();
		Footer.Instance.Open(true);
		Init();
	}
	
	// 更新処理
	void Update ()
	{
		// シーン読み込みチェック.
		if (m_load_check && m_scene_mana.IsLoadingAdditive() == false) {
			// エフェクト情報読み込み完了.
			ss_SceneDataAdditive add_data = m_scene_mana.GetDataAdditive("Chara_anime_sptraining");
			// Only the root named "_main" stays active; all other roots of the additive scene are
			// deactivated.
			for (int i = 0; i < add_data.Roots.Length; i ++) {
				GameObject root = add_data.Roots[i];
				root.SetActive( root.name.CompareTo("_main") == 0 );
			}
			
			// Searched after the roots are activated, because FindObjectOfType does not return
			// components on inactive objects.
			m_evol_anime = FindObjectOfType<SceneCharaEvolutionAnime>();	
			// エフェクト情報読み込み完了.
			ss_uo.FadeIn();
			// Clearing the flag makes this block run once per load.
			m_load_check = false;
		}

		UpdateEvolFade();
	}

	void FixedUpdate()
	{

	}

	void LateUpdate()
	{

	}

	//==============================
	// 内部メソッド.

	// 初期化.
	void Init()
	{
		// 編成.
		GameObject obj_from = Instantiate(CharaWindowRes);
		m_window_from = obj_from.GetComponent<CharacterWindow>();
		obj_from.name = "CharaFrom";
		obj_from.transform.SetParent(RootCharaFrom.transform, false);
		m_window_from.SpriteBeforeEvo.gameObject.SetActive(true);

		GameObject obj_to = Instantiate(CharaWindowRes);
		m_window_to = obj_to.GetComponent<CharacterWindow>();
		obj_to.name = "CharaTo";
		obj_to.transform.SetParent(RootCharaTo.transform, false);
		m_window_to.SpriteAfterEvo.gameObject.SetActive(true);

		// SetupRestrictMain is registered as the list state callback so unusable bases are marked
		// before the player can select them.
		m_chara_list.SetCharaSelectCallback(SelectMainChara);
		m_chara_list.SetListStateCallback(SetupRestrictMain, true);

		Status.GetComponent<CharacterWindow>().SetBackCallback(CloseStatus);
	}

	void FinalizeScene()
	{
		m_chara_list.Reset();
	}

    /// <summary>
    /// 特訓のベースにできないキャラを設定する
    /// </summary>
    /// <param name="obj">The object.</param>
    void SetupRestrictMain(CharacterListObj obj)
    {
		// A card is restricted if it is synthesis-only, has no EvolCards, or its RarePlus has
		// reached RARE_PLUS_MAX; e.g. RarePlus equal to the max is restricted even with evolution
		// cards.
		bool restrict = obj.Chara.SynthesisOnly;
		if (!restrict)
		{
			if (obj.Chara.EvolCards == null ||
				obj.Chara.EvolCards.Length == 0)
			{
				restrict = true;
			}
			else
			{
				restrict = obj.Chara.RarePlus >= CharacterCardData.RARE_PLUS_MAX;
			}
		}
		// The flag set here is what IsForceSelect reports in SelectMainChara.
		obj.SetForceSelect(restrict, true);
	}

	void SelectMainChara(CharacterListObj obj)
	{
		// 禁止されているキャラを選んだ場合は無視する.
		if (obj.IsForceSelect())
		{
			return;
		}
		CharacterCardData chara = obj.Chara;
		Header.Instance.Close();
		Footer.Instance.Close();
		RootIdentify.SetActive(true);
		
		//--------------------------
		// 元のキャラ情報.
		m_window_from.Setup( chara, CharacterData.CharaTexType.ICON );
		m_window_from.SetCharaCallback( OpenStatusFrom );
		
		//--------------------------
		// 進化後のキャラ情報.
		m_card_evol.Evolution( chara );
		m_window_to.Setup( m_card_evol, CharacterData.CharaTexType.ICON );
		m_window_to.SetCharaCallback( OpenStatusTo );
		
		//--------------------------
		// 進化条件.
		m_evol_permit = true;
		string[]	evol_uid_list = chara.EvolCards;
		// evol_have is read by the same index as evol_uid_list.
		bool[] evol_have = m_chara_list.CheckHaveChara( evol_uid_list );
		// Each slot unloads its previous texture first. With three slots and two required cards,
		// slots 0 and 1 get icons and slot 2 is disabled; a missing card, or evol_have being
		// shorter, grays its slot and blocks evolution.
		for (int i = 0; i < TexCharaNeedArray.Length; i++) {
			UITexture ctexture = TexCharaNeedArray[i];
			m_chara_data.UnloadTexture( ctexture.mainTexture );
			if (i < evol_uid_list.Length) {
				ctexture.mainTexture = CharacterData.LoadCharaTexture( evol_uid_list[i], CharacterData.CharaTexType.ICON );
				ctexture.enabled = true;
				if ( i < evol_have.Length && evol_have[i] ) {
					ctexture.color = Color.white;
				} else {
					ctexture.color = Color.gray;
					m_evol_permit = false;
				}
			} else {
				ctexture.enabled = false;
			}
		}

		// 進化コスト.
		m_price = chara.GetEvolutionPrice();
		LabelPrice.text = m_price.ToString();
		// Compared against the money shown in the header; e.g. price 1000 with 900 held turns the
		// label red.
		if ( Header.Instance.GameMoney < m_price ) {
			LabelPrice.color = Color.red;
			m_evol_permit = false;
		} else {
			LabelPrice.color = Color.black;
		}

		// レベル条件.
		if ( chara.Level < chara.LevelMax ) {
			m_window_from.LabelLevel.color = Color.red;
			m_evol_permit = false;
		} else {
			m_window_from.LabelLevel.color = Color.black;
		}

		LabelMsgLack.gameObject.SetActive(m_evol_permit == false);

		// ボタンの挙動.
        {
            Color color_button = (m_evol_permit == true) ? Color.white : Color.gray;
            UISprite button_sprite = ButtonIdentOk.GetComponent<UISprite>();
            UISprite[] button_childs = ButtonIdentOk.GetComponentsInChildren<UISprite>();
            button_sprite.color = color_button;

            for (int i = 0; i < button_childs.Length; ++i)
            {
                button_childs[i].color = color_button;
            }

            // Disabling the button is backed up by the m_evol_permit check in PushEvolutionOk.
            ButtonIdentOk.enabled = m_evol_permit;
        }

		// Stored last; RequestEvolution and EffectiveNetResponse act on this card.
		m_card_main = chara;
		m_sound.PlaySe("SE_OK");
	}

	void SelectEvolutionCancel()
	{
		// Also called after the result animation closes, returning to the list with header and
		// footer shown.
		RootIdentify.SetActive(false);
		Header.Instance.Open();
		Footer.Instance.Open(true);
	}

	void SelectEvolutionOk()
	{
		CommonDialog.Info info  = new CommonDialog.Info();
		
		// メッセージ設定.
		if ( WebMasterData.Instance.IsRecv ) {
			info.Title.Sentence = WebMasterData.Instance.GetMessage(20);
			info.Body.Sentence  = m_window_from.Chara.Name + WebMasterData.Instance.GetMessage(21);
		} else {
			info.Title.Sentence = "最終確認";
			info.Body.Sentence  = m_window_from.Chara.Name + " を特訓します。\nよろしいですか？";
		}
		info.FrameSize      = new Vector2( 500, 400 );
		// 表示するボタン.
		info.Buttons		= new CommonDialog.ButtonId[]{ CommonDialog.ButtonId.CANCEL, CommonDialog.ButtonId.OK };
		
		// ダイアログを開く.
		CommonDialog.Instance.Open( info, CloseDialog );
	}

	void CloseDialog( CommonDialog.ButtonId push )
	{
		// On OK with the animation scene present, the dialog stays open through the request and is
		// closed in EffectiveNetResponse.
		if ( push == CommonDialog.ButtonId.OK ) {
			// リクエストの送信及び、レスポンス取得後にフェード開始して表示切り書き
			if( m_evol_anime != null ){
				RequestEvolution();
			}else{
				CommonDialog.Instance.Close();
			}
		} else {
			CommonDialog.Instance.Close();
		}
	}

	void UpdateEvolFade()
	{
		// フェード中.
		if ( m_evol_fade == true ) {

			// Waits while a request is pending; on failure this stays true until a retry succeeds.
			if( m_web_request == true ){
				return;
			}

			if(ss_uo.IsFade() == false){

				// An active animation root means the end-of-animation fade finished, so the
				// animation is torn down; otherwise this is the first fade after confirming, and
				// the result is applied and the animation started.
				if(m_evol_anime.Root.gameObject.activeSelf){
					m_evol_anime.UnloadTexture();
					m_evol_anime.Root.gameObject.SetActive(false);
					//evol_anime_sptraining消滅
					SetupResult();
					SelectEvolutionCancel();
					Header.Instance.Open();
					Footer.Instance.Open(true);

				}else{
					EffectiveNetResponse();
				}

				// Both branches end by fading back in and clearing the fade flag.
				ss_uo.FadeIn();
				m_evol_fade = false;
			}
        }
	}

	/// <summary>
	/// Registered as the animation's end callback; its fade leads UpdateEvolFade into the teardown
	/// branch.
	/// </summary>
	void FinishEvolAnime()
	{
		ss_uo.Fade();
		m_evol_fade = true;
		m_sound.PlaySe("SE_OK");
	}

	void SetupResult()
	{
		m_chara_list.UpdateList();
	}

	void OpenStatus( CharacterCardData chara )
	{
		// アニメ再生中は挙動しない.
		if ( m_evol_anime != null && m_evol_anime.Root.gameObject.activeSelf ) {
			return;
		}
		// フェード中.
		if ( m_evol_fade == true ) {
			return;
		}

		if (chara.SynthesisOnly)
		{
			return;
		}

		Status.gameObject.SetActive(true);
		Status.Setup( chara );
	}

	void OpenStatusFrom()
	{
		OpenStatus( m_window_from.Chara );
	}

	void OpenStatusTo()
	{
		OpenStatus( m_window_to.Chara );
	}

	void CloseStatus()
	{
		Status.gameObject.SetActive(false);
		m_sound.PlaySe("SE_CANCEL");
	}

	//==============================
	// 外部メソッド.

	void RequestEvolution()
	{
		// When logged in, the base card id and the uid list of the required cards are sent;
		// otherwise m_net_resp is cleared so EffectiveNetResponse applies the evolution locally.
		if ( Logined.Instance.IsLogined ) {
			// Web通信リクエスト
			m_web_request = true;
			ss_DebugLog.I("Web request : CardEvolution", true);
			net.WebAPI.CardEvolution( ResponseEvolution, m_card_main.Id, m_chara_list.GetCardUidList( m_card_main.EvolCards ) );
		} else {
			// 通信しない
			m_net_resp = null;
			ss_uo.Fade();
			m_evol_fade = true;
		}

	
	}

	//失敗コールバック
	void RetryCallback()
	{
		//リトライ時は通信時にリトライメッセージ出す
		drop.Web.SetRetryMode(true);
		
		// Used for both the retry and close actions of the error dialog, so closing it also
		// resends, in retry mode.
		RequestEvolution();

	}
	//通信応答コールバック
	void ResponseEvolution( net.ResponseCardEvolution response, int error ){
	
		ss_DebugLog.I("Web response : ResponseEvolution", true);
		// On error the response is not stored and m_web_request remains true.
		if ( error != 0 ) {
			//失敗時のコールバック登録
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
			
			ss_DebugLog.W("Error=" + error + " Msg=" + response.errMessage + " Status=" + response.statusCode, true);
			return;
		}
		m_web_request = false;
		m_net_resp = response;
		

		ss_uo.Fade();
		m_evol_fade = true;


	
	}
	
	void EffectiveNetResponse()
	{
		// Setup activates the animation root, which sends the next completed fade down the
		// teardown branch.
		m_evol_anime.Setup( m_window_from.Chara, m_card_evol );

		// キャラ情報更新.
		if ( m_net_resp != null ) {
			// The server's card replaces the base card, the consumed cards are removed by uid and
			// resources are refreshed; the response is cleared after use.
			m_chara_data.OverrideCard( m_card_main, m_net_resp.card );
			m_chara_data.RemoveUid(m_net_resp.lostUids.ToArray());

			// リソース情報更新.
			UserPrefs.Instance.WebSetResourceInfo(m_net_resp.resource);
			m_net_resp = null;
		} else {
			// Locally the card evolves, team parameters are recalculated, the price is subtracted
			// and the required cards are removed by id.
			m_card_main.Evolution();
			
			CharacterData.Instance.UpdateTeamParam(m_card_main);
			
			Header.Instance.AddGameMoney( -m_price );
			m_chara_data.RemoveCardId( m_card_main.EvolCards );
		}
		m_evol_anime.SetEndCallback( FinishEvolAnime );
		
		Header.Instance.Close();
		Footer.Instance.Close();
		// Closes the confirmation dialog that stayed open during the request.
		CommonDialog.Instance.Close();
	}

	// シーン戻る.
	public void PushBack()
	{
		// フェード中.
		if ( m_evol_fade == true ) {
			return;
		}
		// アニメ再生中.
		if ( m_evol_anime != null && m_evol_anime.Root.gameObject.activeSelf ) {
			return;
		}

		// The cancel sound plays only if LoadSceneBack reports that it went back.
		if ( m_scene_mana != null && m_scene_mana.LoadSceneBack() ){
			m_sound.PlaySe("SE_CANCEL");
		}
	}

	// キャラ特訓キャンセル.
	public void PushEvolutionCancel()
	{
		// フェード中.
		if ( m_evol_fade == true ) {
			return;
		}
		// アニメ再生中は挙動しない.
		if ( m_evol_anime != null && m_evol_anime.Root.gameObject.activeSelf ) {
			return;
		}

		SelectEvolutionCancel();

		m_sound.PlaySe("SE_CANCEL");
	}

	// キャラ特訓決定.
	public void PushEvolutionOk()
	{
		// 特訓条件を満たしていない.
		if ( m_evol_permit == false ) {
			return;
		}

		// フェード中.
		if ( m_evol_fade == true ) {
			return;
		}
		// アニメ再生中は挙動しない.
		if ( m_evol_anime != null && m_evol_anime.Root.gameObject.activeSelf ) {
			return;
		}

		SelectEvolutionOk();

		m_sound.PlaySe("SE_OK");
	}

}

/*
 * Runs the character sale scene in two views. In the list view the player picks up to
 * CharaSelectMax cards, cards in a deck or marked favourite are flagged as restricted, and the
 * running total of card prices is shown. Confirming hides the list and fills the confirmation
 * slots. A second confirm warns when cards of rarity 3 or more are included, then sells through
 * the CardSell API when logged in, or locally otherwise. The result dialog shows the coins gained
 * and, on close, refreshes the list and returns to the list view. m_web_request blocks back and
 * sell taps while a server request is pending.
 */
using UnityEngine;


public class SceneCharaSale : MonoBehaviour {
	/// <summary>
	/// Caps the selection, and also sets how many confirmation icon slots SetupIdentifyLast walks.
	/// </summary>
	public int	CharaSelectMax = 10;
    public	CharacterStatus	Status = null;
	public	UILabel	LabelDesc = null;
	/// <summary>
	/// Index 0 is the list-view description and index 1 the confirmation-view one.
	/// </summary>
	public	string[] DescMessage = null;

	public	GameObject	RootIdentifyList = null;
	public	Transform	TransSaleWindow = null;
	public	UILabel		LabelMoney = null;

	public	GameObject	RootIdentifyLast = null;
	public	GameObject	RootListChara = null;
	public	UILabel		LabelMoneyLast = null;

	private	CharacterList m_chara_list = null;
	private	ss_SceneManager m_scene_mana = null;
	private	ss_SystemSound m_sound = null;

	/// <summary>
	/// Set when CardSell is sent and cleared only on a successful response, so it stays true across
	/// errors and retries.
	/// </summary>
	private	bool	m_web_request = false;
	

	// ------------------------------------------------
	// MonoBehaviour override
	// ------------------------------------------------
	// ----------------------------------------------------------------
	// Awake
	// ----------------------------------------------------------------
	void Awake ()
	{
		m_chara_list = FindObjectOfType<CharacterList> ();
		
		m_scene_mana = FindObjectOfType<ss_SceneManager> ();

		m_sound = ss_uo.GetSound ();
	}


	// ----------------------------------------------------------------
	// Start
	// ----------------------------------------------------------------
	void Start ()
	{
		if(m_scene_mana != null) {
			// FinalizeScene is registered only when a scene manager exists; it resets the list
			// selection when the scene ends.
			m_scene_mana.SetSceneEndCallback (FinalizeScene);
			ss_uo.FadeIn ();
		}

		Header.Instance.Open ();
		Footer.Instance.Open (true);

		// 初期化
		Init ();
	}


	// ----------------------------------------------------------------
	// Update
	// ----------------------------------------------------------------
	void Update () {
		
	}


	// ----------------------------------------------------------------
	// FixedUpdate
	// ----------------------------------------------------------------
	void FixedUpdate ()
	{
	}

	// ----------------------------------------------------------------
	// LateUpdate
	// ----------------------------------------------------------------
	void LateUpdate ()
	{
	}


	// ----------------------------------------------------------------
	// 初期化
	// ----------------------------------------------------------------
	void Init()
	{
		//　キャラクタ一覧初期化
		m_chara_list.SetCharaSelectCallback (UpdateList);
		// Each list row is passed to SetupRestrictMain to set its restriction.
		m_chara_list.SetListStateCallback (SetupRestrictMain, true);
		m_chara_list.SetSelectMode (true, CharaSelectMax);

		//　キャラクタステータス
		Status.GetComponent<CharacterWindow> ().SetBackCallback (CloseStatus);

		// 販売ウィンドウを下に移動したメッセージウィンドウの上に持ってくる
		Common.BringAnchorPosY (m_chara_list.Root, TransSaleWindow);

		LabelMoney.text = "0";
		LabelDesc.text = DescMessage [0];
	}


	// ----------------------------------------------------------------
	// Scene終了
	// ----------------------------------------------------------------
	void FinalizeScene ()
	{
		m_chara_list.Reset ();
	}


	// ----------------------------------------------------------------
	// キャラクター一覧の禁止設定
	// ----------------------------------------------------------------
	void SetupRestrictMain (CharacterListObj obj)
	{
		//禁止設定NG
		bool restrict = obj.Chara.DeckFlag > 0 || obj.Chara.Favorite;
		// A card counts as restricted when its DeckFlag is above 0 or it is a favourite; for
		// example, DeckFlag 1 with Favorite false is restricted.
		obj.SetForceSelect (restrict, true);
	}


	// ----------------------------------------------------------------
	// キャラクター一覧の情報更新
	// ----------------------------------------------------------------
	void UpdateList (CharacterListObj obj)
	{
		// 値段を合計
		int price = 0;
		// The total is rebuilt from the whole selection on every change, not adjusted by the
		// tapped card alone; for example, cards priced 100 and 250 show 350.
		foreach (CharacterCardData chara in m_chara_list.ListSelect) {
			price += chara.Price;
		}

		// 金額を更新
		LabelMoney.text = price.ToString ();
	}


	// ----------------------------------------------------------------
	// メイン画面からキャラ確認画面へ遷移状態にする処理
	// ----------------------------------------------------------------
	void SelectCharaListOk ()
	{
		// 売却対象が無い場合何もしない
		if (m_chara_list.ListSelect.Count == 0) {
			return;
		}

		// Widgetを消す
		RootIdentifyList.SetActive (false);
		m_chara_list.gameObject.SetActive (false);

		// 確認用のテクスチャをセットしなおして、アクティブにする
		SetupIdentifyLast ();

		// 説明文更新
		LabelDesc.text = DescMessage[1];
	}

	// ----------------------------------------------------------------
	// 選択解除し、メイン画面の状態に戻す。
	// ----------------------------------------------------------------
	void SelectCharaListReset ()
	{
		// 選択解除
		m_chara_list.Reset ();
		LabelMoney.text = "0";
		LabelDesc.text = DescMessage [0];
	}


	// ----------------------------------------------------------------
	// キャラ一覧確認シーンからキャラ一覧シーンへ遷移する
	// ----------------------------------------------------------------
	void SelectLastCancel ()
	{
		RootIdentifyList.SetActive (true);
		m_chara_list.gameObject.SetActive (true);
		RootIdentifyLast.SetActive (false);
		LabelDesc.text = DescMessage [0];
	}


	// ----------------------------------------------------------------
	// キャラクターを削除
	// ----------------------------------------------------------------
	void SellChara ()
	{
		// RemoveChara returns the coins gained. Header money is raised only when that amount is
		// above 0, but the dialog opens either way.
		int getCoin = CharacterData.Instance.RemoveChara (m_chara_list.ListSelect.ToArray ());
		if(getCoin > 0) {

			// プレイヤーの所持金にプラス
			Header.Instance.AddGameMoney (getCoin);

			ss_DebugLog.I ("Sell price = " + getCoin, true);
		}
		OpenDIalog (getCoin);
	}


	// ----------------------------------------------------------------
	// ダイアログを表示
	// ----------------------------------------------------------------
	void OpenDIalog (int price)
	{
		CommonDialog.Info info = new CommonDialog.Info ();

		// Master messages are used once master data has arrived; otherwise the built-in text is
		// shown.
		if (WebMasterData.Instance.IsRecv){
			info.Title.Sentence = WebMasterData.Instance.GetMessage (18);//"お別れ";
			// The price is placed in front of the message text; for example, 350 is followed
			// directly by the message.
			info.Body.Sentence = price + WebMasterData.Instance.GetMessage(19); //" コインを獲得しました。";
		}
		else {
			info.Title.Sentence = "お別れ";
			info.Body.Sentence = price + " コインを獲得しました。";
		}

		info.FrameSize = new Vector2 (580.0f, 360.0f);
		info.Buttons = new CommonDialog.ButtonId[] {
			CommonDialog.ButtonId.OK
		};
		CommonDialog.Instance.Open (info, CloseDialog);
	}

	// ダイアログのcloseコールバック
	void CloseDialog(CommonDialog.ButtonId push)
	{
		// After the dialog closes, the header reopens, the character list is rebuilt, and the view
		// returns to the list with the money label back at 0.
		CommonDialog.Instance.Close ();
		Header.Instance.Open ();

		// キャラ一覧を更新
		m_chara_list.UpdateList ();
		// 選択を解除し、メイン画面に戻る
		SelectLastCancel ();
		LabelMoney.text = "0";
	}

	// ★３以上が選択されてる場合警告ダイアログを表示
	void OpenDialogRare ()
	{
		// Without any card of rarity 3 or above, the sale goes straight to RequestSell with no
		// warning.
		if(!m_chara_list.CheckSelectRare (3)) {
			RequestSell ();
			return;
		}

		CommonDialog.Info info = new CommonDialog.Info ();

		if (WebMasterData.Instance.IsRecv) {
			info.Title.Sentence =WebMasterData.Instance.GetMessage(194);
			info.Body.Sentence = WebMasterData.Instance.GetMessage(190);
		} else {

			info.Title.Sentence = "警告";
			info.Body.Sentence = "★★★以上のレアリティーのカードが含まれています。\nよろしいですか？";
		}
		info.FrameSize = new Vector2 (580.0f, 360.0f);
		info.Buttons = new CommonDialog.ButtonId[] {
			CommonDialog.ButtonId.NO,CommonDialog.ButtonId.YES
		};
		CommonDialog.Instance.Open (info, CloaseDialogRare);
	}

	/// <summary>
	/// YES sells without closing this dialog here; any other button only closes it.
	/// </summary>
	void CloaseDialogRare (CommonDialog.ButtonId push) {
		
		// 売却
		if (push == CommonDialog.ButtonId.YES) {
			RequestSell ();
		}
		else {
			CommonDialog.Instance.Close ();
		}
	}


	// ----------------------------------------------------------------
	// キャラ売却画面の初期化
	// ----------------------------------------------------------------
	void SetupIdentifyLast ()
	{
		RootIdentifyLast.SetActive (true);
		CharacterData dat = CharacterData.Instance;

		// Walks every slot from 0 to CharaSelectMax-1. Slots below the selection count get the
		// card icon and level, and the rest are hidden; for example, 3 cards selected with a
		// maximum of 10 show slots 0–2 and hide slots 3–9.
		for (int i = 0; i < CharaSelectMax; i++) {
			// Each slot is found as a child of RootListChara whose name contains "_" followed by
			// the slot number.
			UITexture tex = ss_uo.FindChildContains (RootListChara, "_" + i, false).GetComponent<UITexture> ();

			// 選択したキャラがある場合
			if (i < m_chara_list.ListSelect.Count) {

				CharacterCardData chara = m_chara_list.ListSelect [i];
				tex.mainTexture = dat.GetCharaTexture (chara.CardId, CharacterData.CharaTexType.ICON);
				tex.gameObject.SetActive (true);

				// キャラのレベル設定
				UILabel label_chara_lv = tex.FindDeep ("l_lv_num").GetComponent<UILabel>();
				label_chara_lv.text = chara.Level.ToString ();
			}
			// 選択したキャラが無い場合、非表示に
			else {
				tex.gameObject.SetActive (false);
			}
		}
		// The confirmation total is copied from the list-view label, not recomputed.
		LabelMoneyLast.text = LabelMoney.text;
	}


	// ----------------------------------------------------------------
	// キャラ選択一覧シーンのタップを全て無効にしてステータス画面を開く
	// ----------------------------------------------------------------
	void OpenStatus (CharacterCardData chara)
	{
		//編集NG
		if(chara.SynthesisOnly) {
			return;
		}

		Status.gameObject.SetActive (true);
		Status.Setup (chara);		
		Header.Instance.Close ();
		Footer.Instance.Close ();
	}

	// ----------------------------------------------------------------
	// キャラ選択一覧シーンのタップを全て有効にしてステータス画面を閉じる
	// ----------------------------------------------------------------
	void CloseStatus ()
	{			
		Status.gameObject.SetActive (false);
		Header.Instance.Open ();
		Footer.Instance.Open (true);

		m_sound.PlaySe ("SE_BACK");
	}


	// ----------------------------------------------------------------
   	// 売却をリクエスト
   	// ----------------------------------------------------------------
	void RequestSell ()
	{
		// Logged-out play sells locally through SellChara and never sets m_web_request.
		if (Logined.Instance.IsLogined) {
			// Web アイコンのタップを不能にする
			m_web_request = true;

			// 売却
			ss_DebugLog.I ("Web request : CardSell", true);
			net.WebAPI.CardSell (ResponseSell, m_chara_list.GetSelectUidList());
		}
		else{
			SellChara();
		}
	}


	/// <summary>
	/// Marks the request as a retry and sends CardSell again with the current selection.
	/// </summary>
	void RetryCallback ()
	{
		// リクエストのリトライであるフラグ
		drop.Web.SetRetryMode (true);

		// 売却をリトライ
		RequestSell ();
	}


	// ----------------------------------------------------------------
	// 売却結果
	// ----------------------------------------------------------------
	void ResponseSell (net.ResponseCardSell response, int error_code)
	{
		// The coins shown are the server's new coin total minus the header's current money, taken
		// before WebSetResourceInfo stores the new resources; for example, 1500 against 1200 shows
		// 300.
		ss_DebugLog.I ("Web response : ResponseSell", true);

		// Both the retry and close actions of the error dialog resend, so m_web_request stays true
		// until a request succeeds.
		if (error_code != 0) {
			WebApiErrorDialogCommand.Instance.SetRetryAction (RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction (RetryCallback);
			ss_DebugLog.W ("Error=" + error_code + " Msg=" + response.errMessage + " Status=" + response.statusCode, true);
			return;
		}

		// ダイアログ
		OpenDIalog (response.resource.ageageCoin - Header.Instance.GameMoney);

		//キャラクタ削除
		CharacterData dat = CharacterData.Instance;
		// Cards are removed by the uids the server reports as lost, not by the local selection.
		dat.RemoveUid( response.lostUids.ToArray() );

		// ユーザ情報の更新
		UserPrefs.Instance.WebSetResourceInfo(response.resource);

		m_web_request = false;
	}


	// ------------------------------------------------
	// Call from anime event.
	// ------------------------------------------------
	// ----------------------------------------------------------------
   	// マスターシーンへ戻る
   	// ※ システムからの戻るボタン
   	// ----------------------------------------------------------------
	public void PushBack ()
	{
		// Web通信中は、Backを送らない
		if(m_web_request) {
			return;
		}

		// 選択状態か
		if (RootIdentifyLast.activeSelf) {
			// While the confirmation view is open, back returns to the list view instead of
			// leaving the scene.
			SelectLastCancel ();
			m_sound.PlaySe ("SE_CANCEL");

		} else if(m_scene_mana != null && m_scene_mana.LoadSceneBack ()) {
			m_sound.PlaySe ("SE_CANCEL");
		}
	}

	// ----------------------------------------------------------------
   	// 選択完了
   	// ※ 販売へ進む
   	// ----------------------------------------------------------------
	public void PushListOk()
	{
		SelectCharaListOk ();
		m_sound.PlaySe ("SE_OK");
	}

	// ----------------------------------------------------------------
	// 選択解除
	// ----------------------------------------------------------------
	public void PushListReset ()
	{
		SelectCharaListReset ();
		m_sound.PlaySe ("SE_CANCEL");
	}

	// ----------------------------------------------------------------
   	// 選択完了
   	// ※ 売却する
   	// ----------------------------------------------------------------
	public void PushLastOk () {
		// Web通信中は、タップを送らない
		if(m_web_request) {
			return;
		}

		OpenDialogRare ();
	}


	// ----------------------------------------------------------------
   	// 選択したキャラのステータスを開く
   	// ----------------------------------------------------------------
	public void PushChara(GameObject self){
		// The slot index is the third '_'-separated part of the tapped object's name; for example,
		// a name that splits as x_y_2 gives 2. int.Parse throws if that part is not a number.
		string[] contents = self.name.Split('_');

		if(contents.Length > 2){
			int index = int.Parse (contents [2]);
			// Slots beyond the current selection are ignored.
			if(index < m_chara_list.ListSelect.Count){
				OpenStatus(m_chara_list.ListSelect[index]);
			}
		}
	}
}

/*
 * Runs the character list scene. Tapping a card opens the CharacterStatus window with header and
 * footer hidden, and sliding moves to the next or previous card. Closing the window pushes
 * favourite changes back into the list rows. Leaving through the header, footer or back button
 * first sends changed favourites to the server when logged in. m_web_request blocks repeated back
 * presses while that request is pending, and m_web_scene_back decides whether a finished request
 * loads the previous scene or just re-enables header and footer input.
 */
using UnityEngine;
using System.Collections.Generic;


public class SceneCharaList : MonoBehaviour {
	public	CharacterStatus	Status = null;

	private	CharacterWindow m_chara_window = null;
	private	CharacterList m_chara_list = null;
	private	ss_SceneManager m_scene_mana = null;
	private	ss_SystemSound m_sound = null;

	/// <summary>
	/// Set when a favourite request is sent and cleared only by a successful response, so it stays
	/// true through errors and retries.
	/// </summary>
	private	bool	m_web_request = false;
	/// <summary>
	/// Set only by RequestFavoriteBack; header and footer exits leave it false.
	/// </summary>
	private	bool	m_web_scene_back;


	// ------------------------------------------------
	// MonoBehaviour override
	// ------------------------------------------------
	// ----------------------------------------------------------------
	// Awake
	// ----------------------------------------------------------------
	void Awake ()
	{
		// Status must be assigned in the inspector before Awake, since the window component is
		// read from it.
		m_chara_window = Status.GetComponent<CharacterWindow> ();

		m_chara_list = FindObjectOfType<CharacterList> ();
		
		m_scene_mana = FindObjectOfType<ss_SceneManager> ();

		m_sound = ss_uo.GetSound ();
	}

	// ----------------------------------------------------------------
	// Start
	// ----------------------------------------------------------------
	void Start ()
	{
		if (m_scene_mana != null) {
			ss_uo.FadeIn ();
		}

		Header.Instance.Open ();
		Footer.Instance.Open (true);

		// Both exits route through RequestFavorite, so pending favourite changes are sent before
		// leaving.
		Header.Instance.SetExitCallback (RequestFavorite);
		Footer.Instance.SetExitCallback (RequestFavorite);

		m_chara_list.SetCharaSelectCallback (OpenStatus);

		m_chara_window.SetBackCallback (CloseStatus);

		Status.SetSlideCallback (OpenStatusNext, OpenStatusBack);
	}

	// ----------------------------------------------------------------
	// Update
	// ----------------------------------------------------------------
	void Update ()
	{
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


	// ------------------------------------------------
	// CharacterStatus方式に変更
	// ------------------------------------------------
	// ----------------------------------------------------------------
	// ステータスウィンドウを開く
	// ----------------------------------------------------------------
	void OpenStatus (CharacterListObj obj)
	{
		Status.gameObject.SetActive (true);
		Status.Setup (obj.Chara);
		Header.Instance.Close ();
		Footer.Instance.Close ();
	}

	// ----------------------------------------------------------------
	// ステータスウィンドウを閉じる
	// ----------------------------------------------------------------
	void CloseStatus ()
	{
		// Each card in Status.ListFavorite, read after CheckFavorite, has its list row updated
		// before the window is hidden.
		Status.CheckFavorite ();
		for (int i = 0; i < Status.ListFavorite.Count; i++) {
			m_chara_list.UpdateListState (Status.ListFavorite [i]);
		}

		Status.gameObject.SetActive (false);
		Header.Instance.Open ();
		Footer.Instance.Open (true);

		m_sound.PlaySe ("SE_BACK");
	}


	// ----------------------------------------------------------------
	// 一つ前のシーンに戻る
	// ----------------------------------------------------------------
	void LoadSceneBack ()
	{
		// Exit callbacks are cleared only when the scene manager accepts the load, so the header
		// and footer no longer call RequestFavorite during the transition.
		if (m_scene_mana != null && m_scene_mana.LoadSceneBack ()) {
			m_sound.PlaySe ("SE_CANCEL");

			Header.Instance.SetExitCallback (null);
			Footer.Instance.SetExitCallback (null);
		}
	}


	void OpenStatusNext ()
	{
		OpenStatusList (1);
	}

	void OpenStatusBack ()
	{
		OpenStatusList (-1);
	}

	/// <summary>
	/// Finds the shown card in ListChara by reference; the index stays 0 if the card is absent. It
	/// then passes index+add with the range 0 to Count-1 to ss_u.Repeat to pick the neighbour. An
	/// add of 0 does nothing.
	/// </summary>
	void OpenStatusList(int add)
	{
		if (add != 0) {
			int index = 0;

			// インデックスを取得
			List <CharacterCardData>	listdat = m_chara_list.ListChara;
			for (int i = 0; i < listdat.Count; i++) {
				if (listdat[i] == Status.Chara) {
					index = i;
					break;
				}
			}

			// 次に表示するキャラクター取得
			index = ss_u.Repeat (index + add, 0, listdat.Count-1);

			// セットアップ
			Status.CheckFavorite ();
			Status.Setup (listdat[index]);

			// アニメーション再生 ※Enable=Offを切り替えないとアニメーションが止まってるように見える　※原因不明
			m_chara_window.TexChara.enabled = false;
			Animator anime = m_chara_window.TexChara.GetComponent<Animator> ();
			// A positive add plays in_right and a negative one plays in_left, on layer 0 from
			// normalized time 0.
			anime.Play (add > 0 ? "in_right" : "in_left", 0, 0f);
		}
	}


	/// <summary>
	/// Ignored while a request is pending; otherwise it marks that a finished request should leave
	/// the scene.
	/// </summary>
	void RequestFavoriteBack ()
	{
		if (m_web_request) {
			return;
		}
		m_web_scene_back = true;
		RequestFavorite ();
	}


	// ----------------------------------------------------------------
	// お気に入りの変更をリクエスト
	// ----------------------------------------------------------------
	void RequestFavorite ()
	{
		// Nothing is sent when no favourite changed or the player is logged out. In that case the
		// scene goes back directly if that was requested, or header and footer input is
		// re-enabled.
		if (Status.ListFavorite.Count > 0 && Logined.Instance.IsLogined) {
			// Web アイコンのタップを不能にする
			m_web_request = true;

			// お気に入りを変更
			ss_DebugLog.I ("Web request : CardModifyFavorites", true);
			net.WebAPI.CardModifyFavorites (ResponseFavorite, Status.GetWebFavoriteOn (), Status.GetWebFavoriteOff ());
		} else if (m_web_scene_back) {
			LoadSceneBack ();
		} else {
			// ユーザ操作を有効
			Header.Instance.DisableExitCallbackWait ();
			Footer.Instance.DisableExitCallbackWait ();
		}
	}


	/// <summary>
	/// Sets retry mode and sends the request again with the current favourite lists.
	/// </summary>
	void RetryCallback ()
	{
		// リクエストのリトライであるフラグ
		drop.Web.SetRetryMode (true);

		// お気に入りをリトライ
		RequestFavorite ();
	}


	// ----------------------------------------------------------------
	// お気に入り変更結果
	// ----------------------------------------------------------------
	void ResponseFavorite (net.ResponseCardModifyFavorites response, int error_code)
	{
		ss_DebugLog.I ("Web response : ResponseFavorite", true);

		// Both the retry and close actions of the error dialog resend, so m_web_request stays true
		// until a request succeeds.
		if (error_code != 0) {
			WebApiErrorDialogCommand.Instance.SetRetryAction (RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction (RetryCallback);
			ss_DebugLog.W ("Error=" + error_code + " Msg=" + response.errMessage + " Status=" + response.statusCode, true);
			return;
		}
		m_web_request = false;

		if (m_web_scene_back) {
			LoadSceneBack ();
		} else {
			// ユーザ操作を有効
			Header.Instance.DisableExitCallbackWait ();
			Footer.Instance.DisableExitCallbackWait ();
		}
	}

	// ------------------------------------------------
	// Call from anime event.
	// ------------------------------------------------
	public void PushBack ()
	{
		// Called from an animation event; it takes the same path as a back press.
		RequestFavoriteBack ();
	}
}

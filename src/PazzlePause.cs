/*
 * Pause window for the puzzle. Opening it pauses the game through ss_u.SetPause and fills in the
 * making-slot skill's name and description, the stage-clear condition and the SE/BGM toggle
 * labels. Closing plays "pause_out", and LateUpdate hides Root and unpauses only after that clip
 * reaches normalized time 1. The SE and BGM toggles mute by setting volume to zero and restore the
 * master volumes captured in Start. Retire asks for confirmation. On YES it sends a
 * StoryPuzzleResult with zero values when connected, or returns at once when offline. After a
 * successful reply the returned data is stored in UserPrefs before going back through
 * PazzleManager.PushBack. Every public handler except SetPause does nothing while ss_uo.IsFade is
 * true.
 */
using UnityEngine;
using System.Collections.Generic;
using net;

public class PazzlePause : MonoBehaviour {

	public GameObject Root;
	public UIButton ButtonSe;
	public UIButton ButtonBgm;

	public UILabel LabelMaking;
	public UILabel LabelMakingInfo;
	public UILabel LabelStageClear;

	public Animator AnimWindow;

	/// <summary>
	/// Current pause state, changed only in SetPause; IsPause returns it.
	/// </summary>
	bool m_active;

	/// <summary>
	/// Toggle states start on and persist across openings; Setup only redraws their labels.
	/// </summary>
	bool m_se_on = true;
	bool m_bgm_on = true;

	ss_SystemSound m_sound;

	/// <summary>
	/// Master volumes read once in Start, used as the level restored when a toggle is switched back
	/// on.
	/// </summary>
	float m_vol_se;
	float m_vol_bgm;

	PazzleCharaDeck m_deck;

	/// <summary>
	/// Set while the close animation plays; LateUpdate finishes the close when its clip ends and
	/// then clears it.
	/// </summary>
	Animator m_anim_out;

	bool m_web_request;

	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake(){
		m_sound = ss_uo.GetSound();
		m_deck = FindObjectOfType<PazzleCharaDeck>();
	}
	//============================================================
	/// <summary>
	/// 開始
	/// </summary>
	//============================================================
	void Start () {
		m_vol_se = m_sound.GetMasterVolumeSe();
		m_vol_bgm = m_sound.GetMasterVolumeBgm();
	}

	//============================================================
	/// <summary>
	/// 更新
	/// </summary>
	//============================================================
	void Update () {
	}

	//============================================================
	/// <summary>
	/// 固定更新
	/// </summary>
	//============================================================
	void FixedUpdate(){
	}

	//============================================================
	/// <summary>
	/// 後更新
	/// </summary>
	//============================================================
	void LateUpdate(){

		// Root is hidden and the game unpaused only here, once the closing clip has run to its
		// end.
		if(m_anim_out != null){
			if(m_anim_out.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f){
				Root.SetActive(false);
				ss_u.SetPause(false);
				m_anim_out = null;
			}
		}
	}

	//============================================================
	/// <summary>
	/// ポーズ状態から変更する
	/// </summary>
	//============================================================
	public void SetPause(bool active){

		// Calling with the state already in effect does nothing, so a repeated open or close is
		// not replayed.
		if(m_active != active){

			if(active){
				Root.SetActive(true);
				// Clearing a close still in progress stops LateUpdate from hiding the window and
				// unpausing right after a reopen.
				m_anim_out = null;
				AnimWindow.Play("pause_in",0,0f);
				ss_u.SetPause(true);
				Setup();

				// パズル準備中なら解除する
				m_deck.DisableMaking();
				m_sound.PlaySe("PAUSE");
			}
			else{
				// The game stays paused here; LateUpdate unpauses when the out clip ends.
				AnimWindow.Play("pause_out",0,0f);
				m_anim_out = AnimWindow;
			}

			// The state flips at once, so IsPause returns false while the close animation is still
			// running and the game is still paused.
			m_active = active;
		}
	}
	//============================================================
	/// <summary>
	/// ポーズ状態か
	/// </summary>
	//============================================================
	public bool IsPause(){
		return m_active;
	}

	//============================================================
	/// <summary>
	/// キャラステータス押した時の
	/// </summary>
	//============================================================
	public void PushCharaStatus(int num){
		// Only logs the slot number.
		ss_u.PRINT("Push chara status " + num);
	}

	//============================================================
	/// <summary>
	/// 設定
	/// </summary>
	//============================================================
	void Setup(){

		// Redraws the ON/OFF labels from the stored toggle states each time the window opens.
		SetSwitchObj(ButtonSe,m_se_on);// SE切り替え
		SetSwitchObj(ButtonBgm,m_bgm_on);// BGM切り替え

		// スキルセット、ステージクリア条件
		PazzleSkillData data = PazzleSkill.Instance.GetSlotData(PazzleSkill.SkillSlotNum.MAKING);
		// Line breaks are removed so the name and description, which may span lines, show as
		// single lines here.
		LabelMaking.text = data.Name.Replace("\n",string.Empty);
		LabelMakingInfo.text = data.Desc.Replace("\n",string.Empty);
		LabelStageClear.text = PazzleData.StageClear;

	}

	//============================================================
	/// <summary>
	/// 切り替えオブジェクトをセット
	/// </summary>
	//============================================================
	void SetSwitchObj(UIButton obj,bool is_on){
		// Writes "ON" or "OFF" into the first child label; a button without one is left unchanged.
		var label = obj.GetComponentInChildren<UILabel>();
		if(label != null){
			label.text = (is_on == true)?"ON":"OFF";
		}
	}

	//============================================================
	/// <summary>
	/// バトルシーンに戻る
	/// </summary>
	//============================================================
	void MoveSceneBack(){
		// Returns to the previous scene through PazzleManager when one exists. The communication
		// dialog is closed and the master stage reset in either case.
		PazzleManager manager = FindObjectOfType<PazzleManager>();
		if(manager != null){
			manager.PushBack();
		}
		CommonDialog.Instance.Close();//通信ダイアログ
		PazzleData.ResetMasterStage();
	}

	//============================================================
	/// <summary>
	/// リタイアダイアログを開く
	/// </summary>
	//============================================================
	void OpenRetireDialog(){

		CommonDialog.Info info = new CommonDialog.Info();
		// Title and body use server messages 40 and 41 once master data has been received,
		// otherwise the built-in text below.
		if(WebMasterData.Instance.IsRecv){
			info.Title.Sentence = WebMasterData.Instance.GetMessage(40);
			info.Body.Sentence = WebMasterData.Instance.GetMessage(41);
		}
		else{
			info.Title.Sentence = "リタイア";
			info.Body.Sentence = "パズルで得たプレゼントや"
							+ "\nコインは獲得できません。"
							+ "\nよろしいですか？";
		}
		// Dialog frame is 500 by 360; NO is listed before YES.
		info.FrameSize = new Vector2(500f,360f);	// 枠サイズ設定
		info.Buttons = new CommonDialog.ButtonId[]{
			CommonDialog.ButtonId.NO,
			CommonDialog.ButtonId.YES,
		};

		// ダイアログ開く
		CommonDialog.Instance.Open(info,CloseRetireDialog);
	}

	//============================================================
	/// <summary>
	/// リタイアダイアログを閉じる
	/// </summary>
	//============================================================
	void CloseRetireDialog(CommonDialog.ButtonId res){
		// Any result other than YES only closes the dialog and leaves the game paused.
		if(res == CommonDialog.ButtonId.YES){
			RequestPazzleRetire();
		}
		else{
			CommonDialog.Instance.Close();
		}
	}

	//============================================================
	/// <summary>
	/// パズルリタイアリクエスト
	/// </summary>
	//============================================================
	void RequestPazzleRetire(){

		// Without a server connection no request is sent and the scene is left at once.
		if(SceneGame.IsServerConnect()){
			m_web_request = true;

			// 送信
			ss_DebugLog.I("Web request : StoryPuzzleResult  GameId=" + SceneGame.GameId,true);
			List<RewardInfo> rewards = new List<RewardInfo>();
			// Every count is sent as zero with an empty reward list; ResponsePazzleRetire handles
			// the reply.
			WebAPI.StoryPuzzleResult(ResponsePazzleRetire,SceneGame.GameId,0,0,0,0,0,rewards);
		}
		else{
			MoveSceneBack();
		}
	}

	//============================================================
	/// <summary>
	/// リトライ用コールバック関数
	/// </summary>
	//============================================================
	void RetryCallback()
	{
		// リトライフラグオン
		drop.Web.SetRetryMode(true);

		// リトライ時は新規通信はせず、エラーが起きた通信を再度通信する
		RequestPazzleRetire();
	}

	//============================================================
	/// <summary>
	/// パズルリタイアリクエスト:レスポンス取得
	/// </summary>
	//============================================================
	void ResponsePazzleRetire(ResponseStoryPuzzleResult response,int error){

		ss_DebugLog.I("Web response : ResponsePazzleRetire",true);

		// On error, both the retry and the close actions of the error dialog call RetryCallback,
		// so either choice resends the request. Nothing is saved and the scene is not left.
		if(error != drop.AppErrorCode.SUCCESS){
			WebApiErrorDialogCommand.Instance.SetRetryAction(this.RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction(this.RetryCallback);
			ss_DebugLog.W("Error=" + error
					+ " Msg=" + response.errMessage
					+ " Status=" + response.statusCode
					,true);
			return;
		}

		// セーブデータ保存
		UserPrefs.Instance.WebSetResourceInfo(response.resource);
		// Story, gallery, item and event-score data from the reply are written to save data
		// alongside the resources.
		UserPrefs.Instance.WebModifyStoryInfo(response.stories);
		UserPrefs.Instance.WebModifyGalleryInfo(response.galleries);
		UserPrefs.Instance.WebModifyItemInfo(response.items);
		UserPrefs.Instance.WebSetEventScoreInfo(response.eventScore);

		// The scene is left only after the reply has been stored.
		m_web_request = false;
		MoveSceneBack();
	}

	//============================================================
	/// <summary>
	/// SE切り替え
	/// </summary>
	//============================================================
	public void PushSe(){

		if(ss_uo.IsFade()){
			return;
		}

		// XOR with true flips the flag.
		m_se_on ^= true;
		SetSwitchObj(ButtonSe,m_se_on);
		// Off sets volume 0; on restores the volume captured in Start, not whatever level was set
		// before muting.
		m_sound.SetVolumeSe((m_se_on)? m_vol_se : 0f);
		m_sound.PlaySe("SE_TAP");
	}

	//============================================================
	/// <summary>
	/// BGM切り替え
	/// </summary>
	//============================================================
	public void PushBgm(){

		if(ss_uo.IsFade()){
			return;
		}

		m_bgm_on ^= true;
		SetSwitchObj(ButtonBgm,m_bgm_on);
		// Same toggle logic as PushSe, applied to BGM volume.
		m_sound.SetVolumeBgm((m_bgm_on)? m_vol_bgm : 0f);
		m_sound.PlaySe("SE_TAP");
	}

	//============================================================
	/// <summary>
	/// 閉じる
	/// </summary>
	//============================================================
	public void PushClose(){
		if(ss_uo.IsFade()){
			return;
		}

		// Starts the close animation; SetPause does nothing if the window is already closed, but
		// the cancel sound still plays.
		SetPause(false);
		m_sound.PlaySe("SE_CANCEL");
	}

	//============================================================
	/// <summary>
	/// リタイア
	/// </summary>
	//============================================================
	public void PushRetire(){
		if(ss_uo.IsFade()){
			return;
		}
		// Opens the confirmation dialog; the request is sent only from its YES result.
		OpenRetireDialog();
	}
}

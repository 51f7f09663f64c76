/*
 * Runs the device-transfer screen: the player types an ID, PushOKButton creates a fresh GUID and
 * sends it with the ID to the account-inherit API, and AccountInheritCallback handles the reply.
 * On state 1 local data is wiped, the new UUID and the returned account and user IDs are saved, a
 * dialog is shown and closing it restarts from the CoLogo scene; states 2 and 3 only show an error
 * dialog. The busy flag blocks buttons until the fade-in ends, from the OK press until a reply or
 * error-dialog close arrives, and after a successful transfer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using net;
using sspackage;

/// <summary>
/// Inheritメイン(機種変更)
/// </summary>
public class InheritMain : MonoBehaviour 
{
	public UIRoot UiRoot;		// 解像度
	public Transform[] AnchorObj;	// アンカーObj

	// 入力ゲームもの
	public GameObject InputDialog;		// 機種変更のDialog
	public GameObject DescriptionDialog;	// Descriptionのダイアログ
	public UIInput InputID;		// IDの入力Obj
	public UILabel Message1;	// 旧端末のメッセージ
	public UILabel Message2;
	public UILabel Message3;
	public UILabel Message4;
	public UILabel DescriptionMessage;	// 説明文
	/// <summary>
	/// Holds the GUID sent with the latest request so the callback stores the same value once the
	/// server accepts it.
	/// </summary>
	private string TmpUuid;
	private ss_SceneManager SceneMana;								// シーン遷移管理クラス
	private bool busy = true;										// 処理中フラグ

#region "Unity標準"
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		this.SceneMana = FindObjectOfType<ss_SceneManager>();
		this.SetAnchorObj();
	}

	/// <summary>
	/// Start
	/// </summary>
	private void Start()
	{
		Resources.UnloadUnusedAssets();

		this.StartCoroutine(this.StartScene());
	}

	/// <summary>
	/// シーン開始
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartScene()
	{
		// マスターデータから文言をセット
		WebMasterData wms = WebMasterData.Instance;
		if (wms != null)
		{
			this.Message1.text = wms.GetMessage("msg_lb_0007");
			this.Message2.text = wms.GetMessage("msg_lb_0008");
			this.Message3.text = wms.GetMessage("msg_lb_0009");
			this.Message4.text = wms.GetMessage("msg_lb_0101");
			this.DescriptionMessage.text = wms.GetMessage("msg_lb_0104");
		}
		//フェードイン
		ss_uo.FadeIn();
		while (ss_uo.IsFade() == true)
		{
			yield return null;
		}
		this.busy = false;
	}

	/// <summary>
	/// アンカー反映
	/// </summary>
	private void SetAnchorObj()
	{
		for (int Cnt = 0; Cnt < this.AnchorObj.Length; Cnt++)
		{
			Common.AspectAnchorPosY(this.UiRoot, this.AnchorObj[Cnt]);
		}
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update() 
	{
	}
#endregion

#region "シーン遷移"
	/// <summary>
	/// 戻るボタン押下時シーン遷移を行う
	/// </summary>
	/// <returns>The scene.</returns>
	private IEnumerator ExitScene()
	{
		this.busy = true;

		ss_uo.Fade();
		while (ss_uo.IsFade() == true)
		{
			yield return null;
		}
		this.SceneMana.LoadSceneBack();
	}
#endregion

#region "ボタンイベント"
	/// <summary>
	/// 閉じるボタン押下時処理
	/// </summary>
	public void PushBackButton()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			this.StartCoroutine(this.ExitScene());
		}
	}

	/// <summary>
	/// OKボタン押下時処理
	/// </summary>
	public void PushOKButton()
	{
		if (this.busy == false) {
			// Set before sending so repeated taps cannot start a second transfer while one is
			// pending.
			this.busy = true;
			// UUID作成
			this.TmpUuid = System.Guid.NewGuid().ToString(); 
			// API叩く(新端末と引き継ぎ)
			WebAPI.AccountInherit(this.AccountInheritCallback, this.TmpUuid, InputID.value);
		}
	}

	/// <summary>
	/// Descriptionボタン押下時処理
	/// </summary>
	public void PushDescriptionButton()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_TAP");
			this.InputDialog.SetActive(false);
			this.DescriptionDialog.SetActive(true);
		}
	}

	/// <summary>
	/// PushDescriptionBackButton閉じるボタン押下時
	/// </summary>
	public void PushDescriptionBackButton()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			this.InputDialog.SetActive(true);
			this.DescriptionDialog.SetActive(false);
		}
	}

	public void TextSubmit()
	{
	}

	public void TextChange()
	{
		// Strips line feeds and carriage returns so line breaks typed into the field never reach
		// the request.
		this.InputID.value = UIInput.current.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
	}

#endregion

	/// <summary>
	/// アカウント引き継ぎレスポンス
	/// サーバ→端末のアカウント引継ぎ
	/// </summary>
	public void AccountInheritCallback(ResponseAccountInherit response, int error_code)
	{
		ss_DebugLog.I("--- ResponseAccountInherit", true);
		LogHelper.Debug(response.ToString());

		if (response.statusCode == 0 && error_code == 0) {
			WebMasterData wms = WebMasterData.Instance;
			// Input stays blocked only on success, where the scene is about to change; states 2, 3
			// and any other state unblock it at once.
			this.busy = (response.state == 1);
			if (response.state == 1)
			{
				// 端末内のデータ削除(Save入ってるの滅亡)
				UserPrefs.Instance.DeleteAll();
				// DBにあるUUIDを新プレイヤーに
				UserPrefs.Instance.User.UUId = this.TmpUuid;
				// ユーザーID記録
				UserPrefs.Instance.User.AccountId = response.accountId;
				UserPrefs.Instance.User.UserId    = response.userId.ToString();
				UserPrefs.Instance.Save();
				this.StartCoroutine(this.OpenDialog(wms.GetMessage("msg_lb_0197"), wms.GetMessage("msg_lb_0198"), 1));
			}
			else if (response.state == 2)
			{
				this.StartCoroutine(this.OpenDialog(wms.GetMessage("msg_lb_0196"), wms.GetMessage("msg_lb_0102"), 2));
			}
			else if (response.state == 3)
			{
				this.StartCoroutine(this.OpenDialog(wms.GetMessage("msg_lb_0196"), wms.GetMessage("msg_lb_0103"), 3));
				// idに不正な物が入力された時の処理
			}
		} else {
			// Retry builds a new GUID before resending, so TmpUuid matches the request actually in
			// flight.
			WebApiErrorDialogCommand.Instance.SetRetryAction(() => {
				drop.Web.SetRetryMode(true);
				// UUID作成
				this.TmpUuid = System.Guid.NewGuid().ToString();
				WebAPI.AccountInherit(this.AccountInheritCallback, this.TmpUuid, InputID.value);
			});

			WebApiErrorDialogCommand.Instance.SetCloseAction(() => {
				// Closing the error dialog without retrying unblocks input so the player can
				// correct the ID.
				this.busy = false;
			});
		}
	}

	/// <summary>
	/// ダイアログを開く
	/// </summary>
	/// <param name='title'>.
	/// タイトル
	/// </param>
	/// <param name='errorMessage'>.
	/// エラー文字列
	/// </param>
	/// <param name='state'>
	/// 終了時処理の種別
	/// </param>
	/// <returns>The dialog.</returns>
	private IEnumerator OpenDialog(string title, string errorMessage, int state)
	{
		// Fade表示
		yield return new WaitForSeconds(0.2f);
		//「決定/OK」ボタンのみのエラーダイアログを作成
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = title;
		dialog.Body.Sentence  = errorMessage;
		CommonDialog.Instance.Open(dialog);
		//エラーダイアログが閉じられた となる [OK]が押された
		CommonDialog.ButtonId button_id = CommonDialog.ButtonId.NONE;
		// Polls the dialog once per frame until a button other than NONE is reported.
		while (button_id == CommonDialog.ButtonId.NONE) {
			button_id = CommonDialog.Instance.GetPushButton();	//OK のみ
			yield return null;
		}
		//ダイアログが閉じ切る待ち
		CommonDialog.Instance.Close();
		// Waits for the dialog to finish closing before the state-specific step runs.
		while (CommonDialog.Instance.IsOpen() == true) {
			yield return null;
		}
		
		// 終了時処理
		switch (state) {
		case 1:
			// 再生中のBGMをストップ
			ss_uo.GetSound().StopBgm();
			//ブロック
			this.busy = true;
			// シーン遷移
			this.SceneMana.LoadSceneRoot("CoLogo");
			break;
		case 2:
			break;
		case 3:
			break;
		default:
			break;
		}
	}
}

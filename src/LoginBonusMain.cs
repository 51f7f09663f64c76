/*
 * Shows login bonuses one at a time. Start calls the user-home API; the callback drops bonuses
 * whose master entry has data_type other than 1 or whose open/close window excludes the server
 * time, saves notification counters, and goes straight to News when none remain or starts
 * StartScene otherwise. StartScene fills seven reward slots, picks the normal or limited layout by
 * bonus_type, stamps the slot for the login count and fades in the OK button; PushOK shows the
 * reward dialog, and DialogEnd fades to the next bonus or moves to FriendSelect after the last.
 * BonusStep is the shared index into LoginBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using net;
using sspackage;
using UnityEngine;

/// <summary>
/// ログインボーナス
/// </summary>
public class LoginBonusMain : MonoBehaviour 
{
	public UIRoot UiRoot;
	public GameObject NomalBonus;
	public GameObject LimitedBonus;
	public GameObject Button_OK;
	public Transform[] AnchorObj;
	public GameObject[] ItemBox;
	public UILabel Message;
	public UITexture LimitedBonusBg;

	private List<LoginBonusInfo> LoginBonus;
	/// <summary>
	/// 1 selects the normal layout and ItemBox[0]; any other value selects the limited layout and
	/// ItemBox[1].
	/// </summary>
	private int BonusType = 0;
	private int BonusStep = 0;
	/// <summary>
	/// Seven slots, one per day of the weekly cycle, filled by StartScene and read by SetItemBox.
	/// </summary>
	private string[] ItemId = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
	private int[] ItemType = new int[7];
	private int[] ItemCount = new int[7];
	private ss_SceneManager SceneMana;								// シーン遷移管理クラス
	/// <summary>
	/// Stays true until the OK button has faded in, and PushOK sets it again so each bonus opens
	/// one dialog.
	/// </summary>
	private bool IsBusy = true;										// 処理中フラグ
	private string DialogMessage = string.Empty;

	// スタンプ演出発生時間
	public float StampTiming = 0.5f;
	public float SoundTiming = 1.0f;

#region "Unity標準"

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{  
		this.SceneMana = FindObjectOfType<ss_SceneManager>();
	}

	/// <summary>
	/// Start
	/// </summary>
	private void Start() 
	{
		// WebAPI.UserHome通信開始
		WebAPI.UserHome(this.UserHomeCallback);
	}

	/// <summary>
	/// UserHomeレスポンス
	/// </summary>
	public void UserHomeCallback(ResponseUserHome response, int error_code)
	{
		ss_DebugLog.I("--- ResponseUserHome", true);

		if (response.statusCode == 0 && error_code == 0)
		{
			this.LoginBonus = response.loginBonus;

			// レスポンス取得の際に期間外の物が来てた時用に手動で取り除くのと、渡されたものの種類が複数ある時用
			List<MasterLoginBonus> mlb = WebMasterData.Instance.Master.masterLoginBonus;
			// Removing in place and stepping lcnt back makes the element that shifts into the
			// freed slot get checked next; e.g. with three bonuses and the first expired, index 0
			// is checked twice.
			for (int lcnt = 0; LoginBonus != null && lcnt < LoginBonus.Count; lcnt ++)
			{
				MasterLoginBonus sp_mlb = mlb.Find(a => a.id == this.LoginBonus[lcnt].loginBonusId);
				long open_unixtime = DateTimeHelper.ConvertStringDateToUnixtime(sp_mlb.open_at);
				long close_unixtime = DateTimeHelper.ConvertStringDateToUnixtime(sp_mlb.close_at);
				// Server unix time is compared with the converted open_at and close_at; both
				// bounds are inclusive.
				if (sp_mlb.data_type != 1 || response.time < open_unixtime || response.time > close_unixtime)
				{
					LoginBonus.RemoveAt(lcnt);
					lcnt--;
				}
			}

			// 通知先で使うものだけ抜き出して保存
			UserPrefs.Instance.User.PresentCount = response.presentCount;
			UserPrefs.Instance.User.NoticeCount = response.noticeCount;
			UserPrefs.Instance.User.FriendReceiveCount = response.friendReceiveCount;
			UserPrefs.Instance.WebSetNoticeInfo(response.notices);
			UserPrefs.Instance.WebModifyStoryInfo(response.stories);	// ポイント獲得通知受け取り済みを反映
			UserPrefs.Instance.UserHomeCallbackDone = true;	// ログインボーナスページでネタバレプレイヤー移動判定に使う

			LogHelper.Debug(response.ToString());

			if (LoginBonus == null || LoginBonus.Count == 0)
			{
				// 0件ならお知らせへ
				NewsMain.FromTitle = true;
				SceneMana.LoadSceneNextAdd("News");
			} else {
				this.StartCoroutine(StartScene());
			}
		} else {
			// Fades in at once so the error dialog is visible.
			ss_uo.GetFade().FadeIn(0);
			WebApiErrorDialogCommand.Instance.SetRetryAction(() => {
				drop.Web.SetRetryMode(true);
				WebAPI.UserHome(this.UserHomeCallback);
			});
			
			// Closing the error dialog retries exactly like the retry button, so the scene cannot
			// continue without a good response.
			WebApiErrorDialogCommand.Instance.SetCloseAction(() => {
				drop.Web.SetRetryMode(true);
				WebAPI.UserHome(this.UserHomeCallback);
			});
		}
	}

	private IEnumerator StartScene()
	{
		//ログイン回数
		int loginCount = this.LoginBonus[this.BonusStep].loginCount;

		// マスターデータから文言をセット
		ResponseMasterGetList master = WebMasterData.Instance.Master;
		this.BonusType = master.masterLoginBonus.Find(a => a.id == this.LoginBonus[this.BonusStep].loginBonusId).bonus_type;
		
		WebMasterData wms = WebMasterData.Instance;
		if (wms != null)
		{
			this.Message.text = wms.GetMessage("msg_lb_0014");
			this.DialogMessage = wms.GetMessage("msg_lb_0015");
		}
		List<MasterLoginBonusReward> mlbr = master.masterLoginBonusReward.FindAll(a => a.login_bonus_id == this.LoginBonus[this.BonusStep].loginBonusId);
		List<MasterItem> mi = master.masterItem.FindAll(a => a.data_type == 1);
		if (mlbr != null && mi != null)
		{
			for (int LBCnt = 0; LBCnt < 7; LBCnt ++)
			{
				// Each reward row's count is its day number 1 to 7; Find returns null when a day
				// is missing.
				this.ItemId[LBCnt] = mlbr.Find(a => a.count == LBCnt + 1).item_id;
				this.ItemType[LBCnt] = mlbr.Find(a => a.count == LBCnt + 1).item_type;
				this.ItemCount[LBCnt] = mlbr.Find(a => a.count == LBCnt + 1).item_count;
			}
		}

		// 背景
		if (this.BonusType == 1) {
			this.NomalBonus.SetActive(true);
			this.LimitedBonus.SetActive(false);
		} else {
			// 画像
			string imagePath = master.masterLoginBonus.Find(a => a.id == this.LoginBonus[this.BonusStep].loginBonusId).image_path;
			this.LimitedBonusBg.mainTexture = CommonResourceLoad.LoadTextureLoginBonusBg(imagePath);
			this.LimitedBonus.SetActive(true);
			this.NomalBonus.SetActive(false);
		}

		this.SetAnchorObj();

		// アイテム設定
		SetItemBox();

		// 一旦待ち
		yield return null;

		//フェードイン
		ss_uo.FadeIn();
		while (ss_uo.IsFade() == true)
		{
			yield return null;
		}

		// スタンプ演出までちょっと待つ
		yield return new WaitForSeconds(this.StampTiming);

		GameObject itemBox;
		if (this.BonusType == 1) {
			itemBox = this.ItemBox[0];
		} else {
			itemBox = this.ItemBox[1];
		}
		// スタンプ演出
		if (loginCount > 0) {	// ログインカウントが0ならスタンプ演出をスキップ
			// Wraps the login count to a slot every 7 days: count 1 gives box1, count 7 gives
			// box7, count 8 gives box1 again.
			GameObject box = itemBox.transform.FindChild(("box" + ((loginCount - 1) % 7 + 1))).gameObject;	// ログインカウントの前の回数分が最後になる
			GameObject item_get = box.transform.FindChild("get").gameObject;
			item_get.GetComponent<Animator>().enabled = true;
			item_get.SetActive(true);
			yield return new WaitForSeconds(this.SoundTiming);
			ss_uo.GetSound().PlaySe("SE_LOGIN");
		}

		// とじるボタン
		this.Button_OK.SetActive(true);
		this.Button_OK.GetComponent<UIButton>().enabled = false;
		
		this.Button_OK.GetComponent<UISprite>().alpha = 0.0f;
		float FadeAlpha = 0.0f;
		float elapsedTime = 0.0f;
		// Fades the button in over 0.2 seconds with its UIButton disabled so it cannot be tapped
		// half visible; alpha is set to 1 afterwards because the loop stops short of it.
		while (elapsedTime < 0.2f)
		{
			FadeAlpha = Mathf.Lerp(0.0f, 1.0f, elapsedTime / 0.2f);
			this.Button_OK.GetComponent<UISprite>().alpha = FadeAlpha;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		this.Button_OK.GetComponent<UISprite>().alpha = 1.0f;
		this.Button_OK.GetComponent<UIButton>().enabled = true;

		IsBusy = false;
		yield break;
	}

	/// <summary>
	/// 終了時処理
	/// </summary>
	private void OnDestroy()
	{
		//ダイアログが残っていたら閉じる。
		CommonDialog.Instance.Close();
	}
#endregion
 
#region "シーン遷移"
	
	/// <summary>
	/// OKボタン打ちすときの処理
	/// </summary>
	public void PushOK()
	{
		if (this.IsBusy == false)
		{
			this.IsBusy = true;
			ss_uo.GetSound().PlaySe("SE_OK");
			this.StartCoroutine(OpenDialog());			
		}
	}

	private IEnumerator OpenDialog()
	{
		// Fade表示
		yield return new WaitForSeconds(0.2f);
		//「決定/OK」ボタンのみのエラーダイアログを作成
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = string.Empty;
		int loginCount = LoginBonus[BonusStep].count;
		// ログインカウントの文言
		ResponseMasterGetList master = WebMasterData.Instance.Master;
		string itemName = master.masterItem.Find(a => a.id == LoginBonus[BonusStep].itemId).name;
		// DialogMessage is a format string taking the item name as {0} and the count as {1}.
		dialog.Body.Sentence  = string.Format(this.DialogMessage, itemName, loginCount);
		CommonDialog.Instance.Open(dialog);
		//エラーダイアログが閉じられた となる [OK]が押された
		CommonDialog.ButtonId button_id = CommonDialog.ButtonId.NONE;
		while (button_id == CommonDialog.ButtonId.NONE) {
			button_id = CommonDialog.Instance.GetPushButton();	//OK のみ
			yield return null;
		}
		DialogEnd();
	}

	/// <summary>
	/// ダイアログ終了時の処理
	/// </summary>
	public void DialogEnd()
	{
		this.BonusStep++;
		// Each OK advances one bonus; with two bonuses the first press fades into bonus 2 and the
		// second goes to FriendSelect.
		if (this.BonusStep < this.LoginBonus.Count)
		{
			// Hidden so the next StartScene can fade it back in.
			this.Button_OK.SetActive(false);
			this.StartCoroutine(NextBonus());
		}
		else
		{
			// 全てのログインボーナスを見たら遷移
			// ネタバレプレイヤー通知を呼ぶ
			FriendMain.ExecMode = FriendMain.ExecModeT.Hello;
			SceneMana.LoadSceneNextAdd("FriendSelect");
		}
	}

	/// <summary>
	/// 次のログインボーナス
	/// </summary>
	private IEnumerator NextBonus()
	{
		ss_uo.Fade();
		while (ss_uo.IsFade() == true)
		{
			yield return null;
		}
		// The dialog closes only after the fade-out, so it stays visible until the screen is
		// covered.
		CommonDialog.Instance.Close();
		this.StartCoroutine(StartScene());
	}
#endregion

#region "ボタンイベント"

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
	/// 設定
	/// </summary>
	private void SetItemBox()
	{
		GameObject itemBox;
		if (this.BonusType == 1) {
			itemBox = this.ItemBox[0];
		} else {
			itemBox = this.ItemBox[1];
		}
		for (int Cnt = 0; Cnt < 7; Cnt ++)
		{
			GameObject			box = itemBox.transform.FindChild(("box" + (Cnt + 1))).gameObject;
			UITexture item = box.transform.FindChild("item").gameObject.GetComponent<UITexture>();
			// Type 1 loads an item icon and type 3 a character icon; other types leave the slot's
			// texture as it was.
			if (this.ItemType[Cnt] == 1) {
				item.mainTexture = CommonResourceLoad.LoadTextureItemIcon(this.ItemId[Cnt]);
			} else if (this.ItemType[Cnt] == 3) {
				item.mainTexture = CharacterData.LoadCharaTexture(this.ItemId[Cnt], CharacterData.CharaTexType.ICON);
			}
			
			UILabel text = box.transform.FindChild("num").gameObject.GetComponent<UILabel>();
			
			text.text = this.ItemCount[Cnt].ToString();
			GameObject item_get = box.transform.FindChild("get").gameObject;
			// 取得済みの日はスタンプを表示
			if (Cnt < (LoginBonus[BonusStep].loginCount - 1) % 7) {
				item_get.SetActive(true);
			} else {
				item_get.SetActive(false);
			}
		}
	}
#endregion
}

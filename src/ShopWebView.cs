/*
 * Shows the shop's legal pages in a web view and returns to an earlier shop screen. ShopMain.Start
 * must call Init so BaseURL is set before OnHud opens BaseURL plus the path chosen by Main.Mode.
 * Update acts only in the three legal-page modes: it unlocks input once the view or its error
 * dialog is up, and returns through ClickCloseBack when the error dialog is clicked. RetMode
 * selects which sub-screen's OnHud runs on return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopWebView : MonoBehaviour
{
	public UIRoot				UiRoot;
	public GameObject			Hud;
	public UISprite				Dialog;
	public Transform[]			AnchorObj;

	private ShopMain			Main;
	private WebViewManager		WebView;

	/// <summary>
	/// Half the dialog height minus its first grandchild's y. For example, a height of 800 with the
	/// child at 300 gives 100; if the anchors then move the child to 350, ResizeDialog sets the
	/// height to 900.
	/// </summary>
	private int					AnchorToDialogGap;

	private string				BaseURL = string.Empty;

	private bool				Touched = true;

	// 戻れる先
	[HideInInspector]
	public ShopMain.ModeT		RetMode = ShopMain.ModeT.BuyStone;

	private string				SettlementURL = "/agreement/Act_on_settlement.html";
	private string				SpecifiedURL = "/agreement/Act_on_Specified_Commercial_Transactions.html";
	private string				UserPolicyURL = "/agreement/Terms_of_Use.html";

	//=========================================================================
	private void  Awake()
	{
		// Assetで統一されているのでそこから探すようにしておく
		WebView = FindObjectOfType<WebViewManager>();
		Main = GetComponent<ShopMain>();

		// The gap must be measured before SetAnchorObj moves the anchors, because ResizeDialog
		// uses the moved position.
		CalcAnchorToDialogGap();
		SetAnchorObj();
		ResizeDialog();
	}

	public void Init()
	{
		BaseURL = drop.Web.GetWebBaseUrl();
		WebView.Init();
	}

	private void CalcAnchorToDialogGap()
	{
		// (DialogHeight/2) - Dialog[0][0].y
		int dialog_height = Dialog.height;
		int dialog00_position_y = (int)Dialog.transform.GetChild(0).GetChild(0).localPosition.y;
		AnchorToDialogGap = (dialog_height / 2) - dialog00_position_y;
	}

	private void SetAnchorObj()
	{
		for (int i = 0; i < AnchorObj.Length; i++) {
			Vector3 position = AnchorObj[i].localPosition;
			position.y = Common.CalcAnchorPos(UiRoot, position.y);
			AnchorObj[i].localPosition = position;
		}
	}

	private void ResizeDialog()
	{
		int dialog00_position_y = (int)Dialog.transform.GetChild(0).GetChild(0).localPosition.y;
		int dialog_height = (dialog00_position_y + AnchorToDialogGap) * 2;
		Dialog.height = dialog_height;
	}

	private void Update()
	{
		switch (Main.Mode) {
		case ShopMain.ModeT.Settlement:
		case ShopMain.ModeT.Specified:
		case ShopMain.ModeT.UserPolicy:
			// Touched stays true from OnHud until IsExec reports the page or its error dialog as
			// active.
			if (Touched && IsExec()) {
				Touched = false;
			}

			if (WebView.ErrorDialogActive) {
				if (WebView.ErrorDialogClicked) {
					// Passing false skips the 0.2-second delay used for button presses.
					StartCoroutine(ClickCloseBack(false));
				}
			}
			break;
		}
	}

	public void OnHud()
	{
		Touched  = true;
		Main.SetUiRoot(Main.Mode);
		Main.SetTitle(Main.Mode);
		Main.SetOtherObj(Main.Mode);
		Main.SetBg(Main.Mode);

		// きらきら邪魔なので閉じる
		Header.Instance.Close();
		Footer.Instance.Close();

		// Stays empty for any other mode, so only BaseURL is opened.
		string sufix = string.Empty;
		switch (Main.Mode) {
		case ShopMain.ModeT.Settlement:
			sufix = SettlementURL;
			break;
		case ShopMain.ModeT.Specified:
			sufix = SpecifiedURL;
			break;
		case ShopMain.ModeT.UserPolicy:
			sufix = UserPolicyURL;
			break;
		}

		WebView.Open(BaseURL + sufix);
	}

	public void SetActive(bool active)
	{
		Hud.SetActive(active);
	}

	public bool IsExec()
	{
		return (WebView.ViewActive || WebView.ErrorDialogActive);
	}

	// 戻る
	public void OnClickBackButton()
	{
		if (!Touched) {
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickCloseBack(true));
		}
	}

	// 閉じる
	public void OnClickCloseButton()
	{
		if (!Touched) {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(ClickCloseBack(true));
		}
	}

	private IEnumerator ClickCloseBack(bool is_wait)
	{
		Touched = true;
		if (is_wait) {
			yield return new WaitForSeconds(0.2f);
		}

		WebView.Close();
		Main.Mode = RetMode;
		switch (RetMode) {
		case ShopMain.ModeT.BuyStone:
			Main.BuyStone.OnHud();
			break;
		case ShopMain.ModeT.BuyCard:
			Main.BuyCard.OnHud();
			break;
		case ShopMain.ModeT.AgeVerification:
			Main.AgeVerification.OnHud(false);
			break;
		case ShopMain.ModeT.BuyStamina:
			Main.BuyStamina.OnHud();
			break;
		// Any other RetMode returns to the top menu; Mode is left set to RetMode.
		default:
			Main.TopMenu.OnHud();
			break;
		}
	}
}

/*
 * Tests the gacha menu, the draw and its result, and the shop. Tests that need a server call
 * LogInTo, which starts a server, creates an account, optionally runs a setup step, takes the
 * master data and profile, and loads the target scene as root. Dispose stops that server and
 * clears the login flag. The first test skips LogInTo and runs on local data. Most steps press a
 * button every frame inside Play.Until until the expected mode or screen appears.
 */
using System;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The gacha menu, the draw and its result, the shop, against the server stand-in and offline.</summary>
public class GachaShopTests : IDisposable
{
	/// <summary>
	/// Set only by LogInTo, so it stays null in a test that does not log in, and Dispose then
	/// passes null to Play.Unserve.
	/// </summary>
	private GameServer.Server m_server;

	public void Dispose()
	{
		Play.Unserve(m_server);
		Logined.Instance.IsLogined = false;
	}

	/// <summary>A new account on a new server, logged in as the start does (master data, the profile), then the scene.</summary>
	private void LogInTo(string scene, Action before = null)
	{
		m_server = Play.Serve();
		Play.Start("Menu");
		UserPrefs.Instance.Load();
		Play.NewAccount();
		// The setup step runs after the account exists and before the data is taken, so whatever
		// it changes on the server shows up in the loaded profile.
		before?.Invoke();
		Play.TakeData();
		Play.Find<ss_SceneManager>().LoadSceneRoot(scene);
		Assert.True(Play.Until(() => Play.Scene == scene));
	}

	private static string Label(GameObject row)
	{
		// Child 1 of a row holds its value label.
		return row.transform.GetChild(1).GetComponent<UILabel>().text;
	}

	private static string DialogBody()
	{
		// Returns null while the dialog is closed, so a wait never matches text left over in a
		// closed dialog.
		return CommonDialog.Instance.IsOpen() ? CommonDialog.Instance.Body.text : null;
	}

	[Fact]
	public void GachaMenuSpendsFreeStonesFirstAndSendsShortOnesToTheShortageScreen()
	{
		Play.Start("GachaMenu");
		GachaMenuMain main = Play.Find<GachaMenuMain>();
		GameObject banner = main.PayBannerGrid.GetChild(0).gameObject;
		Assert.True(Play.Until(() => { main.OnClickGacha11(banner); return Label(main.Confirm.FreeStone) != ""; }));
		// Each label shows an old and a new balance. An 11-draw costing 200 takes all 140 free
		// stones and the remaining 60 from the 160 paid stones, leaving 0 and 100.
		Assert.Equal("[670093]140 → [-][ff0000]0[-] [670093]160 → [-][ff0000]100[-]", Label(main.Confirm.FreeStone) + " " + Label(main.Confirm.PayStone));

		main.Confirm.OnClickCancel();
		main.Data.User.FreeJewel = 10;
		main.Data.User.PayJewel = 9;
		// The test expects balances of 10 free and 9 paid to be too low for a single draw, so the
		// shortage screen opens showing both.
		Assert.True(Play.Until(() => { main.OnClickGacha1(banner); return main.Shortage.ModeShortageRoot.activeSelf; }));
		Assert.Equal("10 9", Label(main.Shortage.FreeStone) + " " + Label(main.Shortage.PayStone));

		main.Shortage.OnClickClose();
		// Holding one card more than the box size makes the coin draw open a dialog, whose shop
		// button leads to the Shop scene.
		main.Data.User.CardCnt = main.Data.User.CardBoxSize + 1;
		Assert.True(Play.Until(() => { main.OnClickKindFreeGacha(main.FreeTab); return main.Mode == GachaMenuMain.ModeT.FreeGacha; }));
		GameObject coins = main.FreeBannerGrid.GetChild(0).gameObject;
		Assert.True(Play.Until(() => { main.OnClickGacha11(coins); return CommonDialog.Instance.IsOpen(); }));
		CommonDialog.Instance.OnClickShop();
		Assert.True(Play.Until(() => Play.Scene == "Shop"));
	}

	[Fact]
	public void ElevenDrawsFromTheServerFillTheResultGridAndACardShowsItsStatus()
	{
		LogInTo("GachaMenu");
		GachaMenuMain main = Play.Find<GachaMenuMain>();
		GameObject banner = main.PayBannerGrid.GetChild(0).gameObject;
		// The details page opens in the web view, and its back button closes it before the draw
		// starts.
		Assert.True(Play.Until(() => { main.OnClickDetails(banner); return Play.Find<WebViewManager>().ViewActive; }));
		Assert.True(Play.Until(() => { main.WebView.OnClickBackButton(); return !Play.Find<WebViewManager>().ViewActive; }));
		Assert.True(Play.Until(() => { main.OnClickGacha11(banner); return main.Confirm.ModeConfirmRoot.activeSelf; }));
		main.Confirm.OnClickDecision();
		// Waits for the draw's web result and for the touch prompt on the character screen; the ?.
		// covers frames where the data object is not found yet.
		Assert.True(Play.Until(() => Play.Find<SceneGachaData>()?.WebAPIOk == true && Play.Find<SceneGachaChara>().ScreeTouchObj.activeSelf));
		Assert.Equal(0, UserPrefs.Instance.User.Resource.freeJewel);
		Play.Find<SceneGachaChara>().ClickOnTouch();
		Assert.True(Play.Until(() => Play.Find<GachaResultMain>()?.CardGrid.childCount == 11));
		GachaResultMain result = Play.Find<GachaResultMain>();
		// The new account's 8 characters plus the 11 just drawn.
		Assert.Equal(8 + 11, CharacterData.Instance.GetCharaCount());
		Assert.True(Play.Until(() => { result.OnClickCard(result.CardGrid.GetChild(3).gameObject); return result.CharaStatusRoot.activeSelf; }));
		// The fourth card's status window shows the card saved at index 3 of the draw result.
		Assert.Equal(GachaResultData.GachaCardSave[3].Card.cardId, result.CharaStatusRoot.GetComponentInChildren<CharacterWindow>().Chara.CardId);
	}

	[Fact]
	public void ShopChecksTheBirthYearAndCreditsOnlyAPaidPurchase()
	{
		LogInTo("Shop");
		ShopMain main = Play.Find<ShopMain>();
		Assert.True(Play.Until(() => { main.OnClickBuyStone(); return main.Mode == ShopMain.ModeT.BuyStone; }));
		main.BuyStone.OnClickBuy(main.BuyStone.BannerGrid.GetChild(0).gameObject);
		ShopAgeVerification age = main.AgeVerification;
		Assert.True(Play.Until(() => age.ModeAgeVerificationRoot.activeSelf));
		// The year 1899 makes Register show master message 77, and that dialog is closed before a
		// valid year is tried.
		age.InputYearText.text = "1899";
		age.OnInputYearArea(age.InputYearText);
		age.InputMonthText.text = "5";
		age.OnInputMonthArea(age.InputMonthText);
		age.OnClickRegister();
		Assert.True(Play.Until(() => DialogBody() == WebMasterData.Instance.GetMessage(77)));
		CommonDialog.Instance.OnClickClose();
		age.InputYearText.text = "1990";
		age.OnInputYearArea(age.InputYearText);
		// A valid year records the age registration and moves to BuyCancel, with no paid stones
		// credited since no purchase was staged.
		Assert.True(Play.Until(() => { age.OnClickRegister(); return main.Mode == ShopMain.ModeT.BuyCancel; }));
		Assert.Equal(1, UserPrefs.Instance.User.AgeRegisterDone);
		Assert.Equal(0, UserPrefs.Instance.User.Resource.payJewel);

		main.BuyCancel.OnClickOk();
		Assert.True(Play.Until(() => { main.OnClickBuyStone(); return main.Mode == ShopMain.ModeT.BuyStone; }));
		// Both the store and the server are set to accept the next purchase. After it, the confirm
		// screen and the paid balance both show 60.
		SoomlaStore.PayNextPurchaseForTest("{\"productId\":\"stone_0060\"}", "signature");
		m_server.PayNextPurchaseForTest();
		main.BuyStone.OnClickBuy(main.BuyStone.BannerGrid.GetChild(0).gameObject);
		Assert.True(Play.Until(() => main.Mode == ShopMain.ModeT.BuyStoneConfirm));
		Assert.Equal("60", main.StoneConfirm.BuyPayValue.text);
		Assert.Equal(60, UserPrefs.Instance.User.Resource.payJewel);
	}

	[Fact]
	public void ShopExpandsTheCardBoxAndRecoversStamina()
	{
		bool spent = false;
		// The setup starts a story puzzle through the web API and waits for its reply before the
		// profile is taken.
		LogInTo("Shop", () => { net.WebAPI.StoryPuzzleStart((res, err) => spent = true, 1, "stg_01_0101"); Assert.True(Play.Until(() => spent)); });
		ShopMain main = Play.Find<ShopMain>();
		Assert.True(Play.Until(() => { main.OnClickBuyCard(); return main.Mode == ShopMain.ModeT.BuyCard; }));
		WebViewManager page = Play.Find<WebViewManager>();
		Assert.True(Play.Until(() => { main.BuyCard.OnClickSpecified(); return page.ViewActive; }));
		Assert.True(Play.Until(() => { main.WebView.OnClickCloseButton(); return main.Mode == ShopMain.ModeT.BuyCard && !page.ViewActive; }));
		main.BuyCard.OnClickDecision();
		Assert.True(Play.Until(() => main.Mode == ShopMain.ModeT.BuyCardResult));
		// Expanding the card box brings the limit to 55 and the free balance to 250. The stamina
		// purchase later lowers the balance to 200, a cost of 50.
		Assert.Equal(55, UserPrefs.Instance.User.CardBoxMax);
		Assert.Equal(250, UserPrefs.Instance.User.Resource.freeJewel);

		main.CardResult.OnClickOk();
		Assert.True(Play.Until(() => { main.OnClickBuyStamina(); return main.Mode == ShopMain.ModeT.BuyStamina; }));
		main.BuyStamina.OnClickDecision();
		Assert.True(Play.Until(() => main.Mode == ShopMain.ModeT.BuyStaminaResult));
		// Stamina is refilled to its maximum.
		Assert.Equal(UserPrefs.Instance.User.StaminaMax, UserPrefs.Instance.User.Resource.stamina);
		Assert.Equal(200, UserPrefs.Instance.User.Resource.freeJewel);
	}
}

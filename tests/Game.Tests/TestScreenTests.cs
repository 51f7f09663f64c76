/*
 * Runs the developers' test screens, each started fresh, and checks what its script does: dialogs
 * that reopen or stop, the loading icon under a dialog, the web view, the debug login with saving,
 * the bundle download and the puzzle menu's setup panel. Tests that need a server start one, and
 * Dispose stops it and puts the game offline again.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The developers' test screens, each through its own script.</summary>
public class TestScreenTests : IDisposable
{
	private GameServer.Server m_server;

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	private static CommonDialog Dialog
	{
		get { return CommonDialog.Instance; }
	}

	[Fact]
	public void DialogTestOpensItsDialogAgainASecondAfterEachPress()
	{
		Play.Start("DialogTest");
		Assert.True(Play.Until(() => Dialog.IsOpen()));
		Assert.Equal("Dialog test", Dialog.Title.text);
		Dialog.OnClickNo();
		Assert.True(Play.Until(() => !Dialog.IsOpen()));
		// After No, the dialog stays shut for 50 frames and then reopens within 30 more, about a
		// second at sixty frames.
		Play.Frames(50);
		Assert.False(Dialog.IsOpen());
		Assert.True(Play.Until(() => Dialog.IsOpen(), 30));
	}

	[Fact]
	public void LoadingTestShowsTheIconUnderTheDialogUntilOk()
	{
		Play.Start("LoadingTest");
		// The type is set right after start, before the screen opens its dialog.
		Play.Find<LoadingTestMain>().LoadingType = CommonLoading.ScreenType.DATA_COMMUNICATION;
		Assert.True(Play.Until(() => Dialog.IsOpen()));
		Assert.True(CommonLoading.Instance.DataCommunication.activeSelf);
		Assert.False(CommonLoading.Instance.NormalLoading.activeSelf);
		Dialog.OnClickOk();
		Assert.True(Play.Until(() => !Dialog.IsOpen() && !CommonLoading.Instance.DataCommunication.activeSelf));
	}

	[Fact]
	public void HeaderFooterTestOpensTheDialogOverBothAndStopsAfterOnePress()
	{
		Play.Start("HeaderFooterTest");
		Assert.True(Play.Until(() => Dialog.IsOpen()));
		Assert.True(Header.Instance.gameObject.activeInHierarchy && Footer.Instance.gameObject.activeInHierarchy);
		Dialog.OnClickCancel();
		Assert.True(Play.Until(() => !Dialog.IsOpen()));
		// After Cancel, the dialog stays shut for 120 frames.
		Play.Frames(120);
		Assert.False(Dialog.IsOpen());
	}

	[Fact]
	public void WebViewTestOpensItsPage()
	{
		m_server = Play.Serve();
		Play.Start("WebViewTest");
		Assert.True(Play.Until(() => Play.Find<WebViewManager>().ViewActive));
	}

	[Fact]
	public void LoginTestLogsInByDebugIdAndSavesLoadsAndDeletesTheId()
	{
		m_server = Play.Serve();
		// The first start only fetches master data into a new prefs folder. Later starts reuse
		// that folder, as a relaunch would.
		string prefs = Play.Start("LoginTest");
		bool saved = false;
		WebMasterData.Instance.RequestGetList(err => saved = true);
		Assert.True(Play.Until(() => saved));

		Play.Start("LoginTest", prefs);
		Play.Frames(1);
		SceneLoginTest login = Play.Find<SceneLoginTest>();
		login.PushLogin(GameObject.Find("Login02"));
		Assert.True(Play.Until(() => login.LoginedObj.activeSelf));
		Assert.StartsWith("LoginID : ss-debug02\nUserID : ", login.LabelInfo.text);
		Assert.Contains("Name : ss-debug02", login.LabelInfo.text);
		Assert.True(WebMasterData.Instance.IsRecv);
		login.PushSave();

		Play.Start("LoginTest", prefs);
		Play.Frames(1);
		login = Play.Find<SceneLoginTest>();
		// The third start reads back the id saved before, and Delete then clears it from the shown
		// info.
		Assert.Equal("ss-debug02", login.InputUserId.value);
		login.PushDelete();
		Assert.StartsWith("LoginID : \n", login.LabelInfo.text);
	}

	[Fact]
	public void BundleLoadDownloadsEveryBundle()
	{
		Play.Start("BundleLoad");
		SceneBundleLoad load = Play.Find<SceneBundleLoad>();
		load.SelectDownload();
		// The message stays empty until the downloads end.
		Assert.True(Play.Until(() => load.LabelMessage.text != ""));
		Assert.Equal("ダウンロードが完了しました", load.LabelMessage.text);
		Assert.Equal("20 / 20", load.LabelStep.text);
		Assert.False(load.RootButton.activeSelf);
	}

	[Fact]
	public void PazzleMenuLoadsTheChosenSceneAndTheGamesSetupTunesIt()
	{
		Play.Start("PazzleMenu");
		// The beat button leaves the scene unchanged.
		Play.Find<ScenePazzleMenu>().PushBeat();
		Play.Frames(5);
		Assert.Equal("PazzleMenu", Play.Scene);
		Play.Find<ScenePazzleMenu>().PushGame(GameObject.Find("Btn_Game_2"));
		Assert.True(Play.Until(() => Play.Find<PazzleManager>() != null, 30));
		// Game button 2 sets the debug difficulty to 2.
		Assert.Equal(2, PazzleData.DebugDifficult);

		Play.Frames(2);
		PazzleManager manager = Play.Find<PazzleManager>();
		manager.OpenSetup();
		Play.Frames(1);
		PazzleSetup setup = Play.Find<PazzleSetup>();
		Assert.True(ss_u.GetPause());
		Assert.Equal("2", setup.InputEraseMin.value);
		setup.InputEraseMin.value = "3";
		manager.ChangeEraseMin(setup.InputEraseMin.label);
		Assert.Equal(3, Play.Find<PazzleBlockRoot>().BlockEraseMin);
		setup.InputScoreOver.value = "x";
		// A value that does not parse is replaced, and the label shows 100 again.
		manager.ChangeScoreAddOver(setup.InputScoreOver.label);
		Assert.Equal("100", setup.InputScoreOver.label.text);
		setup.PushPageNext();
		Assert.True(setup.PageArray[1].activeSelf && !setup.PageArray[0].activeSelf);
		manager.CloseSetup();
		// Closing the setup lifts the pause and hides the setup root.
		Assert.False(ss_u.GetPause() || manager.RootSetup.activeSelf);
	}
}

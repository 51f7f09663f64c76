using System;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable
{
	/// <summary>
	/// One test replaces this with a restarted server, so Dispose always stops the current one.
	/// </summary>
	private GameServer.Server m_server;

	public StartTests()
	{
		m_server = Play.Serve();
	}

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	/// <summary>A fresh launch at the scene: the saved user is read again.</summary>
	private static string Start(string scene, string prefs = null)
	{
		prefs = Play.Start(scene, prefs);
		// Play.Start resets statics to their load-time values, so the saved user must be read
		// again from the prefs folder.
		UserPrefs.Instance.Load();
		return prefs;
	}

	/// <summary>Presses until the screen opens its dialog (input opens after the fade and the server's answer).</summary>
	private static CommonDialog PressForDialog(Action press)
	{
		// A dialog left open from the previous step would satisfy the next wait at once, so the
		// test first waits for it to close.
		Assert.True(Play.Until(() => !CommonDialog.Instance.IsOpen()));
		// The press is repeated every frame because the screen ignores it until its fade and the
		// server's answer have finished.
		Assert.True(Play.Until(() => { press(); return CommonDialog.Instance.IsOpen(); }));
		return CommonDialog.Instance;
	}

	[Fact]
	public void StartReachesHomeWithTheProfileAndMasterDataFromTheServer()
	{
		Start("Boot");
		Assert.True(Play.Until(() => Play.Scene == "Title", 3000));
		Play.Frames(30);
		Input.SetPointer(true, new Vector2(320, 568));
		Input.SetPointer(false, new Vector2(320, 568));
		Assert.True(Play.Until(() => Play.Scene == "LoginBonus"));
		Assert.NotEmpty(WebMasterData.Instance.Master.masterCard);
		Assert.Equal("Player", UserPrefs.Instance.User.Profile.name);
		// A nonzero Id shows the deck came from the server, and its name must match the master
		// data for its CardId.
		CharacterCardData first = CharacterData.Instance.Team.Deck[0];
		Assert.NotEqual(0L, first.Id);
		Assert.Equal(WebMasterData.Instance.GetCardName(first.CardId), first.Name);

		PressForDialog(() => Play.Find<LoginBonusMain>().PushOK()).OnClickOk();
		Assert.True(Play.Until(() => Play.Scene == "FriendSelect"));
		PressForDialog(() => Play.Find<FriendMain>().OnClickForwardButton()).OnClickYes();
		Assert.True(Play.Until(() => Play.Scene == "FriendWelcome"));
		PressForDialog(() => Play.Find<FriendWelcomeMain>().OnClickForwardButton()).OnClickYes();
		Assert.True(Play.Until(() => Play.Scene == "News"));
		Assert.True(Play.Until(() => { Play.Find<NewsMain>()?.OnClickOkButton(); return Play.Scene == "Home"; }));
	}

	[Fact]
	public void SecondStartLogsInWithTheSavedAccount()
	{
		string prefs = Start("CoLogo");
		Assert.True(Play.Until(() => Play.Scene == "BundleLoading", 3000));
		long account = UserPrefs.Instance.User.AccountId;
		Assert.NotEqual(0L, account);

		Start("CoLogo", prefs);
		Assert.True(Play.Until(() => Play.Scene == "BundleLoading", 3000));
		Assert.Equal(account, UserPrefs.Instance.User.AccountId);
	}

	[Fact]
	public void BundleLoadingWaitsForTheConfigAndEveryBundleThenSetsTheSavedVolumes()
	{
		string prefs = Start("Boot");
		Assert.True(Play.Until(() => Play.Scene == "Title", 3000));
		UserPrefs.Instance.User.VoiceVolume = 3;
		UserPrefs.Instance.Save();

		// A second start: the version is the cached one, so the bundles are fetched side by side.
		Start("Boot", prefs);
		string root = DownloadManager.Instance.DownloadRootUrl;
		// An empty root makes ConfigLoaded false, so BundleLoading must still be unfinished after
		// 120 frames.
		DownloadManager.Instance.DownloadRootUrl = "";
		Assert.True(Play.Until(() => Play.Scene == "BundleLoading", 3000));
		Play.Frames(120);
		Assert.False(AssetBundleLoader.Instance.IsFinish());
		DownloadManager.Instance.DownloadRootUrl = root;
		// The last bundle of the list is fetched already, so waiting on it alone would end while the others still load.
		DownloadManager.Instance.StartDownload("MapArea.assetBundle");
		Assert.True(Play.Until(() => DownloadManager.Instance.GetWWW("MapArea.assetBundle").isDone));
		Assert.True(Play.Until(() => Play.Find<BundleLoadingMain>().LoadingIcon.activeSelf, 3000));
		Assert.Equal("100%", Play.Find<BundleLoadingMain>().RateLabel.text);

		Assert.True(Play.Until(() => Play.Scene == "Title", 3000));
		ss_SystemSound sound = ss_SystemSound.Instance;
		Assert.Equal(1f, sound.GetMasterVolumeSe());
		// The saved VoiceVolume of 3 is expected to appear as 0.5 on the third AudioSource.
		Assert.Equal(0.5f, sound.GetComponents<AudioSource>()[2].volume);
	}

	[Fact]
	public void AFailedBundleDownloadIsRetriedOnceTheServerIsBack()
	{
		Start("CoLogo");
		Assert.True(Play.Until(() => Play.Scene == "BundleLoading", 3000));
		// With the server gone the download fails; StartDownload fetches a failed bundle again,
		// and the new server's BaseUrl redirects that retry.
		m_server.Stop();
		Assert.True(Play.Until(() => CommonDialog.Instance.IsOpen()));
		m_server = Play.Serve();
		CommonDialog.Instance.OnClickRetry();
		Assert.True(Play.Until(() => Play.Scene == "Title", 3000));
		Assert.False(CommonDialog.Instance.IsOpen());
	}

	[Fact]
	public void NoNetworkGives9001AndTheRetryDialog()
	{
		Start("Title");
		Player.NetworkOn = false;
		int code = 0;
		net.WebAPI.AccountBoot((res, error_code) => code = error_code);
		Assert.Equal(drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR, code);
		Assert.True(CommonDialog.Instance.IsOpen());
		Assert.True(CommonDialog.Instance.Buttons[(int)CommonDialog.ButtonId.RETRY].gameObject.activeSelf);

		int calls = 0;
		drop.Web.DownloadBaseUrl(error_code => calls++);
		Play.Frames(600);
		// One call in 600 frames shows the unreachable-network error is reported once and not
		// retried by itself.
		Assert.Equal(1, calls);
	}
}

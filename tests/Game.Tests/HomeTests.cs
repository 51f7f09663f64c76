/*
 * Covers the login bonus, news, home, header, footer and present screens. LogInTo starts a fresh
 * server, makes an account and takes its data, and for every scene but LoginBonus also fetches the
 * user home data. It then loads the scene as root with the network set as asked and turns the
 * network back on two frames later. Dispose stops the server; the field is null when a test never
 * calls LogInTo or nulls it itself.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Login bonus, news, home, header, footer and presents, against the server stand-in and offline.</summary>
public class HomeTests : IDisposable
{
	private GameServer.Server m_server;

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	/// <summary>A new account on a new server, logged in as the start does (master data, the profile; user/home as LoginBonus does), then the scene.</summary>
	private void LogInTo(string scene, bool network = true)
	{
		m_server = Play.Serve();
		Play.Start("Menu");
		Play.NewAccount();
		Play.TakeData();
		// Every scene other than LoginBonus waits here until the home data callback reports
		// success, so the scene opens with that data in place.
		if (scene != "LoginBonus")
		{
			UserPrefs.Instance.WebAPIUserHome();
			Assert.True(Play.Until(() => UserPrefs.Instance.UserHomeCallbackOk));
		}
		// The network flag applies only while the scene loads. It is restored after two frames so
		// that later steps reach the server.
		Player.NetworkOn = network;
		Play.Find<ss_SceneManager>().LoadSceneRoot(scene);
		Assert.True(Play.Until(() => Play.Scene == scene));
		Play.Frames(2);
		Player.NetworkOn = true;
	}

	private static string DialogBody()
	{
		// Looked up on each call, and returns null when no dialog exists or it is closed.
		CommonDialog dialog = Play.Find<CommonDialog>();
		return (dialog != null && dialog.IsOpen()) ? dialog.Body.text : null;
	}

	[Fact]
	public void LoginBonusStampsTheDayAndShowsTheItem()
	{
		LogInTo("LoginBonus");
		LoginBonusMain main = Play.Find<LoginBonusMain>();
		Assert.True(Play.Until(() => { main.PushOK(); return DialogBody() != null; }));
		// The first day's box is stamped as received and shows 500, and the dialog names the item.
		Assert.True(main.ItemBox[0].transform.Find("box1/get").gameObject.activeSelf);
		Assert.Equal("500", main.ItemBox[0].transform.Find("box1/num").GetComponent<UILabel>().text);
		Assert.Contains("Cheer coins", DialogBody());
		Play.Find<CommonDialog>().OnClickOk();
		Assert.True(Play.Until(() => Play.Scene == "FriendSelect"));
	}

	[Fact]
	public void NewsOpensAPageSendsTheReadStateAndGoesHome()
	{
		LogInTo("News");
		NewsMain.FromTitle = true;
		Play.Frames(60);
		NewsMain main = Play.Find<NewsMain>();
		Transform grid = Play.Find<NewsBanner>().BannerGrid;
		// Three unread notices, with the second banner's unread mark on. Opening it clears the
		// mark, and once Home has loaded the count is 2.
		Assert.Equal("3 True", UserPrefs.Instance.User.NoticeCount + " " + grid.GetChild(1).Find("Child1/Child1").gameObject.activeSelf);
		main.OnClickBanner(grid.GetChild(1).gameObject);
		Assert.True(Play.Until(() => !grid.GetChild(1).Find("Child1/Child1").gameObject.activeSelf));
		Assert.True(Play.Find<WebViewManager>().ViewActive);
		main.OnClickBackButton();
		Play.Frames(30);
		main.OnClickOkButton();
		Assert.True(Play.Until(() => Play.Scene == "Home"));
		Assert.Equal(2, UserPrefs.Instance.User.NoticeCount);
	}

	[Fact]
	public void HomeShowsTheTeamALineTheViewsAndTheEvent()
	{
		LogInTo("Home");
		Play.Frames(60);
		HomeCharaDeck deck = Play.Find<HomeCharaDeck>();
		Assert.Equal("4", Play.Find<HomeMenu>().MenuRoot.transform.Find("Child3/Child1/Child0/Child0").GetComponent<UILabel>().text);
		// Tapping the second deck slot shows that character's line in the speech bubble.
		deck.OnClickChara(deck.CharaDeck.transform.GetChild(1).GetChild(0).gameObject);
		Assert.Equal("Beni", deck.CharaSerif.transform.Find("Child0/Child1").GetComponent<UILabel>().text);
		deck.OnClickViewSolo();
		Play.Frames(30);
		deck.OnClickSlideLeft();
		Play.Frames(30);
		// Each camera step gets 30 frames for its animation, and after zooming down the slide
		// arrows show again.
		deck.OnClickZoomUp();
		Play.Frames(30);
		Assert.True(deck.ZoomObj.transform.GetChild(1).gameObject.activeSelf);
		deck.OnClickZoomDown();
		Play.Frames(30);
		Assert.True(deck.SlideArrowObj.activeSelf);
		Play.Find<HomeMain>().OnClickEvent();
		Assert.True(Play.Until(() => Play.Scene == "StorySelect"));
		// The event button hands its id to the story select scene through the static
		// FromHomeEventId.
		Assert.Equal("evt_0001", StoryMain.FromHomeEventId);
	}

	[Fact]
	public void HomeStartsNoRefreshWhileOneRuns()
	{
		LogInTo("Home");
		Play.Frames(60);
		// With the server stopped, a refresh started here cannot finish, and the field is nulled
		// before Dispose runs.
		m_server.Stop();
		m_server = null;
		Play.Find<HomeMain>().UpdateWebDataTime = 0;
		int before = drop.Web.CreateRequestId();
		Play.Frames(30);
		// Each CreateRequestId call takes the next id, so before + 2 on the second call means
		// exactly one request was created in between. That holds even though the timer stays
		// expired for 30 frames.
		Assert.Equal(before + 2, drop.Web.CreateRequestId());
	}

	[Fact]
	public void HeaderShowsTheUserAndTheTimeToFullStaminaAndGoesToTheShop()
	{
		LogInTo("Home");
		net.ResourceInfo r = UserPrefs.Instance.User.Resource;
		r.stamina = 11;
		// Recovery began 60 seconds ago at 11 of 21 stamina, and the countdown to full is expected
		// to start with 00:4.
		r.staminaRecoverAt = GameServer.Server.Now - 60;
		// The edited resource is written back through UserPrefs before the header opens, so the
		// header shows these values.
		UserPrefs.Instance.WebSetResourceInfo(r);
		Header.Instance.Open();
		Transform frame = Header.Instance.transform.GetChild(0);
		Assert.True(Play.Until(() => frame.Find("Child3/Child4").GetComponent<UILabel>().text != ""));
		Assert.Equal("Tester 11/21 5000 300", frame.GetChild(0).GetComponent<UILabel>().text + " " + frame.Find("Child3/Child2").GetComponent<UILabel>().text
			+ " " + frame.GetChild(5).GetComponent<UILabel>().text + " " + frame.GetChild(6).GetComponent<UILabel>().text);
		Assert.StartsWith("00:4", frame.Find("Child3/Child4").GetComponent<UILabel>().text);
		Header.Instance.OnClickStaminaPlusButton();
		Assert.True(Play.Until(() => Play.Scene == "Shop"));
	}

	[Fact]
	public void FooterCountsNewStoriesAndOpensTheChosenScene()
	{
		// No LogInTo here, so the footer runs on local data, where its badge is expected to read
		// 22.
		Play.Start("Home");
		Play.Frames(60);
		Transform buttons = Footer.Instance.transform.GetChild(0).GetChild(0);
		Assert.Equal("22", buttons.Find("Child2/Child1/Child0/Child0").GetComponent<UILabel>().text);
		HomeMain home = Play.Find<HomeMain>();
		Footer.Instance.OnClickHomeButton();
		Play.Frames(60);
		// Pressing Home while on Home keeps the same HomeMain object, so the scene is not
		// reloaded.
		Assert.Same(home, Play.Find<HomeMain>());
		Footer.Instance.OnClickGachaButton();
		Assert.True(Play.Until(() => Play.Scene == "GachaMenu"));
	}

	[Fact]
	public void PresentsAreReceivedOneThenAll()
	{
		LogInTo("Present");
		PresentBanner banner = Play.Find<PresentBanner>();
		// The new account is expected to hold four presents.
		Assert.True(Play.Until(() => banner.BannerGrid.childCount == 4));
		PresentMain main = Play.Find<PresentMain>();
		Play.Frames(60);
		main.OnClickReceive(banner.BannerGrid.GetChild(0).gameObject);
		Assert.True(Play.Until(() => DialogBody() != null));
		Assert.StartsWith(Play.Find<PresentData>().ItemList[0].Name, DialogBody());
		Play.Find<CommonDialog>().OnClickOk();
		Play.Frames(60);
		main.OnClickMasseReceive();
		// Each receive-all dialog has one line per present plus one. After receiving one, 3
		// remain, giving 4 lines. After OK, message 91 follows, and the single card present raises
		// the count to 9.
		Assert.True(Play.Until(() => DialogBody()?.Split('\n').Length == 4));
		Play.Find<CommonDialog>().OnClickOk();
		Assert.True(Play.Until(() => DialogBody() == WebMasterData.Instance.GetMessage(91)));
		Assert.Equal(8 + 1, CharacterData.Instance.GetCharaCount());
	}

	[Fact]
	public void PresentsGoOutInBatchesOfTen()
	{
		LogInTo("Present");
		PresentData data = Play.Find<PresentData>();
		Assert.True(Play.Until(() => data.ItemList.Count == 4));
		for (int i = 0; i < 10; i++)
		{
			// Ten copies of the first present make 14, so the bulk receive runs in two batches: 10
			// plus one line, then 4 plus one line.
			data.ItemList.Add(data.ItemList[0]);
		}
		Play.Frames(60);
		Play.Find<PresentMain>().OnClickMasseReceive();
		Assert.True(Play.Until(() => DialogBody()?.Split('\n').Length == 10 + 1));
		Play.Find<CommonDialog>().OnClickOk();
		Assert.True(Play.Until(() => DialogBody()?.Split('\n').Length == 4 + 1));
	}

	[Fact]
	public void ACardBeyondTheCardBoxIsRefused()
	{
		LogInTo("Present");
		PresentData data = Play.Find<PresentData>();
		Assert.True(Play.Until(() => data.ItemList.Count == 4));
		// Setting the box size to the current count leaves no room. Receiving the card present
		// (itemType 3) then brings message 96 and leaves the list and its banner unchanged.
		UserPrefs.Instance.User.Profile.boxSize = CharacterData.Instance.GetCharaCount();
		Play.Frames(60);
		int card = data.ItemList.FindIndex(a => a.Present.itemType == 3);
		Play.Find<PresentMain>().OnClickReceive(Play.Find<PresentBanner>().BannerGrid.GetChild(card).gameObject);
		Assert.True(Play.Until(() => DialogBody() == WebMasterData.Instance.GetMessage(96)));
		Assert.Equal(4, data.ItemList.Count);
		Assert.True(Play.Find<PresentBanner>().BannerGrid.GetChild(card).gameObject.activeSelf);
	}
}

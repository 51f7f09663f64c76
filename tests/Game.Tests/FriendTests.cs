/*
 * Runs the friend screens against a fresh local game server made in the constructor; Dispose hands
 * it back and clears the shared login flag. Helpers log in as a named player and jump to the
 * friend menu. Menu presses a button until the target scene loads, Filled waits for a banner list
 * to fill and fade in, and Answer checks each dialog's text and then answers it. The tests chain
 * these helpers to trace greetings, farewells, received and sent requests, search by code, and the
 * welcome list.
 */
using System;
using UnityEngine;
using Xunit;

public class FriendTests : IDisposable
{
	private readonly GameServer.Server m_server;

	public FriendTests()
	{
		m_server = Play.Serve();
	}

	public void Dispose()
	{
		Play.Unserve(m_server);
		// The login flag lives on a singleton that outlives the test, so it is reset here to keep
		// the next test logged out.
		Logined.Instance.IsLogined = false;
	}

	/// <summary>Logs in (a new player per id), with master data and the profile's recommended players.</summary>
	private static void LogIn(string id)
	{
		Play.Start("DebugFriendMenu");
		// The flag is cleared before Play.LogIn so that a second login in the same test, as a
		// different id, runs in full.
		Logined.Instance.IsLogined = false;
		Play.LogIn(id);
	}

	/// <summary>Waits for the dialog, checks its text, presses a button and waits until it closes.</summary>
	private static void Answer(string text, Action<CommonDialog> press)
	{
		// The wait requires that no button is recorded yet, which tells a fresh dialog apart from
		// one that has just been answered.
		Assert.True(Play.Until(() => CommonDialog.Instance.IsOpen() && CommonDialog.Instance.GetPushButton() == CommonDialog.ButtonId.NONE));
		// Title and body are searched as one string, so the text may sit in either; an empty text
		// matches any dialog.
		Assert.Contains(text, CommonDialog.Instance.Title.text + CommonDialog.Instance.Body.text);
		press(CommonDialog.Instance);
		Assert.True(Play.Until(() => !CommonDialog.Instance.IsOpen()));
	}

	/// <summary>A button of the friend menu, pressed until its scene is loaded.</summary>
	private static void Menu(Action<FriendMenuMain> press, string scene)
	{
		Play.Jump("DebugFriendMenu");
		// The press is repeated every frame while the menu exists, and the wait ends only once the
		// scene has changed.
		Assert.True(Play.Until(() => { FriendMenuMain menu = Play.Find<FriendMenuMain>(); if (menu) press(menu); return Play.Scene == scene; }));
	}

	private static FriendSelectBanner Open<T>(Action<FriendMenuMain> press) where T : FriendSelectBanner
	{
		Menu(press, "FriendSelect");
		return Filled(Play.Find<T>());
	}

	/// <summary>Waits until the list is in (the first banner shows a name) and the fade-in has ended, when input opens.</summary>
	private static T Filled<T>(T select) where T : FriendSelectBanner
	{
		// Child 2 of a banner holds its name label, and an empty label means the list has not
		// arrived yet. The two frames after the wait let input open once the fade has ended.
		Assert.True(Play.Until(() => Banner(select, 0).transform.GetChild(2).GetComponent<UILabel>().text != "" && !ss_uo.IsFade()));
		Play.Frames(2);
		return select;
	}

	private static GameObject Banner(FriendSelectBanner select, int i)
	{
		// Banners are the children of BannerGrid in list order, so index i is the i-th entry.
		return select.BannerGrid.GetChild(i).gameObject;
	}

	[Fact]
	public void HelloLikeMovesTheGaugeToTheAnswersLikePoint()
	{
		LogIn("hello");
		FriendMain.ExecMode = FriendMain.ExecModeT.Hello;
		Play.Jump("FriendSelect");
		FriendHello hello = Filled(Play.Find<FriendHello>());
		// The like gauge sprite sits at child path 5, 2, 1 of the banner, and its width follows
		// the point within its band.
		UISprite gauge = Banner(hello, 0).transform.GetChild(5).GetChild(2).GetChild(1).GetComponent<UISprite>();
		Assert.Equal(20, gauge.width);	// 120 in "Friends" (100 to 199)

		Play.Find<FriendMain>().OnClickHelloButton(Banner(hello, 0));
		// The greeting lifts the point from 120 to 130, so the width animates from 20 through
		// in-between values to 30. The checks above 20 and below 30 catch it mid-animation.
		Assert.True(Play.Until(() => gauge.width > 20));
		Assert.True(gauge.width < 30);
		Assert.True(Play.Until(() => gauge.width == 30));
		Assert.Equal(130, Play.Find<FriendData>().HelloList[0].Friend.likePoint);
	}

	[Fact]
	public void HelloOfflineAddsTenToTheSecondFriend()
	{
		Play.Start("FriendSelect");	// a new play: not logged in, ExecMode Hello
		FriendHello hello = Filled(Play.Find<FriendHello>());
		Play.Find<FriendMain>().OnClickHelloButton(Banner(hello, 1));
		// Offline, the second friend is expected to reach 25 while the first stays at 170.
		Assert.True(Play.Until(() => Play.Find<FriendData>().HelloList[1].Friend.likePoint == 25));
		Assert.Equal(170, Play.Find<FriendData>().HelloList[0].Friend.likePoint);
	}

	[Fact]
	public void GoodbyeDissolvesAFriendship()
	{
		LogIn("goodbye");
		FriendSelectBanner select = Open<FriendGoodbye>(m => m.OnClickGoodbye());
		// The first dialog asks for confirmation and the second reports the result; both are
		// checked for the friend's name.
		Play.Find<FriendMain>().OnClickConfirmButton(Banner(select, 0));
		Answer("Hikari", d => d.OnClickYes());
		Answer("Hikari", d => d.OnClickOk());
		Assert.True(Play.Until(() => !Banner(select, 0).activeSelf));
		// Once the only friend is gone, the count label starts with 0 followed by a slash.
		Assert.StartsWith("0/", Play.Find<FriendMain>().GoodbyListCnt.GetComponent<UILabel>().text);
		Answer("", d => d.OnClickOk());	// no friends left: back to the menu
		Assert.True(Play.Until(() => Play.Scene == "DebugFriendMenu"));
	}

	[Fact]
	public void RequestAcceptLowersTheReceivedCountAndRejectRemoves()
	{
		LogIn("requested");
		// The requested player's id is read first. A second player then sends it a request through
		// the web API, where an error code of 0 means success.
		long id = long.Parse(UserPrefs.Instance.User.UserId);
		LogIn("requester");
		bool sent = false;
		net.WebAPI.FriendRequest((r, e) => sent = e == 0, id);
		Assert.True(Play.Until(() => sent));
		LogIn("requested");
		FriendSelectBanner select = Open<FriendRequest>(m => m.OnClickRequest());
		// The received count starts at 2 and drops to 1 after the first request is accepted.
		Assert.Equal(2, UserPrefs.Instance.User.FriendReceiveCount);

		Play.Find<FriendMain>().OnClickConfirmButton(Banner(select, 0));
		Answer("Kaede", d => d.OnClickYes());
		Answer("Kaede", d => d.OnClickOk());
		Assert.True(Play.Until(() => !Banner(select, 0).activeSelf));
		Assert.Equal(1, UserPrefs.Instance.User.FriendReceiveCount);
		Play.Find<FriendMain>().OnClickConfirmButton(Banner(select, 1));
		// The second banner is the request sent above; answering No rejects it, and its banner is
		// then hidden.
		Answer("requester", d => d.OnClickNo());
		Answer("requester", d => d.OnClickOk());
		Assert.True(Play.Until(() => !Banner(select, 1).activeSelf));
	}

	[Fact]
	public void PetitionCancelsASentRequest()
	{
		LogIn("petition");
		FriendSelectBanner select = Open<FriendPetition>(m => m.OnClickPetition());
		Play.Find<FriendMain>().OnClickConfirmButton(Banner(select, 0));
		Answer("Mio", d => d.OnClickYes());
		Answer("Mio", d => d.OnClickOk());
		Assert.True(Play.Until(() => !Banner(select, 0).activeSelf));
	}

	private static void Search(string code)
	{
		FriendSearch search = Play.Find<FriendSearch>();
		UIInput input = search.GetComponent<UIInput>();
		input.value = code;
		search.OnInputArea(input.label);
		// The search is retried every frame until the result scene has loaded.
		Assert.True(Play.Until(() => { search.OnClickSearchButton(); return Play.Scene == "FriendSelect"; }));
	}

	[Fact]
	public void SearchByTypedCodeFindsAndRequestsOrSaysNotFound()
	{
		LogIn("found");
		string code = UserPrefs.Instance.User.Profile.userCode;
		LogIn("searcher");
		Menu(m => m.OnClickSearch(), "FriendSearch");
		UIInput input = Play.Find<FriendSearch>().GetComponent<UIInput>();
		// The test expects OnInputArea to turn the typed value "12ab" into an empty label.
		input.value = "12ab";
		Play.Find<FriendSearch>().OnInputArea(input.label);
		Assert.Equal("", input.label.text);

		Search("1");
		// A code that belongs to no player brings an error dialog and a return to the search
		// scene.
		Answer("No player has the ID 1.", d => d.OnClickOk());
		Assert.True(Play.Until(() => Play.Scene == "FriendSearch"));
		// The first player's own code finds it, and requesting that player returns to the friend
		// menu.
		Search(code);
		FriendSearchResult result = Filled(Play.Find<FriendSearchResult>());
		Play.Find<FriendMain>().OnClickConfirmButton(Banner(result, 0));
		Answer("found", d => d.OnClickYes());
		Answer("found", d => d.OnClickOk());
		Assert.True(Play.Until(() => Play.Scene == "DebugFriendMenu"));
	}

	[Fact]
	public void WelcomeRequestsARecommendedPlayer()
	{
		LogIn("welcome");
		Play.Jump("FriendWelcome");
		FriendWelcome welcome = Filled(Play.Find<FriendWelcome>());
		// Requesting the second recommended player hides only that banner, while the first stays
		// shown.
		Play.Find<FriendWelcomeMain>().OnClickConfirmButton(Banner(welcome, 1));
		Answer("Rin", d => d.OnClickYes());
		Answer("Rin", d => d.OnClickOk());
		Assert.True(Play.Until(() => !Banner(welcome, 1).activeSelf));
		Assert.True(Banner(welcome, 0).activeSelf);
	}
}

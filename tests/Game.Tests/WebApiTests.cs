/*
 * Runs net.WebAPI against a GameServer.Server started for each test and stopped in Dispose. One
 * test sends every call in both its callback form and its AsOnceObservable form, in an order where
 * each call's arguments come from earlier answers. Two more tests cover HTTP failures and the
 * retry dialog. Call finds a call's response type by reflection and passes it to Answer<T>, which
 * waits for a code and requires it to be 0. Each answer is stored in m_last, where Last<T> can
 * read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using net;
using UnityEngine;
using Xunit;

/// <summary>net.WebAPI against the server stand-in: every call in both forms, and its error paths.</summary>
public class WebApiTests : IDisposable
{
	private readonly GameServer.Server m_server;
	/// <summary>
	/// Keyed by call name, so a repeated call such as StoryPuzzleStart overwrites its entry and
	/// Last&lt;T&gt; always sees the newest answer.
	/// </summary>
	private readonly Dictionary<string, object> m_last = new Dictionary<string, object>();

	public WebApiTests()
	{
		m_server = Play.Serve();
	}

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	private T Last<T>()
	{
		// Drops the leading "Response" to get the key, e.g. ResponseUserProfile becomes
		// "UserProfile"; reading a call that has not been made yet throws KeyNotFoundException.
		return (T)m_last[typeof(T).Name.Substring("Response".Length)];
	}

	/// <summary>Sends WebAPI.NAME in one form and waits for its answer, which must carry statusCode 0.</summary>
	private void Call(bool observable, string name, params object[] args)
	{
		// The first parameter of WebAPI.NAME is its onComplete<T> callback, so T is the response
		// type, e.g. ResponseUserProfile for "UserProfile".
		Type type = typeof(WebAPI).GetMethod(name).GetParameters()[0].ParameterType.GetGenericArguments()[0];
		// Answer<T> is generic, so it can only be called through MakeGenericMethod once T is known
		// at run time.
		m_last[name] = GetType().GetMethod("Answer", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type).Invoke(null, new object[] { observable, name, args });
	}

	private static T Answer<T>(bool observable, string name, object[] args) where T : drop.ResponseBase
	{
		T got = null;
		// -1 means no answer yet; -2 marks an error raised by the observable.
		int code = -1;
		if (observable)
		{
			UniRx.Observable.Subscribe((UniRx.IObservable<T>)typeof(WebAPI).GetMethod(name + "AsOnceObservable").Invoke(null, args),
				res => { got = res; code = res.statusCode; }, e => code = -2, () => { });
		}
		else
		{
			onComplete<T> callback = (res, error_code) => { got = res; code = error_code; };
			// The callback form takes the callback first and then the call's own arguments, while
			// the observable form takes only the arguments.
			typeof(WebAPI).GetMethod(name).Invoke(null, new object[] { callback }.Concat(args).ToArray());
		}
		// Play.Until keeps waiting until either form has written a code.
		Assert.True(Play.Until(() => code != -1), name);
		Assert.True(code == 0, name + " gave " + code);
		return got;
	}

	[Fact]
	public void EveryCallAnswersInBothForms()
	{
		Play.Start("Menu");
		foreach (bool observable in new[] { true, false })
		{
			// A fresh uuid for each pass, so the second pass creates its own account and friend
			// instead of reusing the first pass's.
			string uuid = Guid.NewGuid().ToString("N");
			Func<int, long> card = i => Last<ResponseUserProfile>().cards[i].uid;
			Func<int, int, long> friend = (state, n) => Last<ResponseFriendGetList>().friends.Where(a => a.friendState == state).ElementAt(n).userId;
			Func<object[]> clear = () => new object[] { Last<ResponseStoryPuzzleStart>().gameId, 10000, 100, 1, 1, 0, new List<RewardInfo>() };
			// Arguments are lambdas and are built just before each call, because many read Last<T>
			// from earlier calls. DebugUserLogin switches to a second user who sends a
			// FriendRequest to the new account, and AccountLogin switches back. The order can't be
			// shuffled.
			var calls = new List<(string, Func<object[]>)>
			{
				("AccountBoot", () => new object[0]),
				("AccountCreate", () => new object[] { uuid, "Tester" }),
				("DebugUserLogin", () => new object[] { "friend-" + uuid }),
				("FriendRequest", () => new object[] { Last<ResponseAccountCreate>().userId }),
				("AccountLogin", () => new object[] { uuid, Last<ResponseAccountCreate>().accountId, "device" }),
				("MasterGetList", () => new object[0]),
				("UserProfile", () => new object[0]),
				("UserHome", () => new object[0]),
				("UserModifyName", () => new object[] { "Tester2" }),
				("UserModifyComment", () => new object[] { "Hello" }),
				("UserModifyBirthday", () => new object[] { 2000, 4 }),
				("UserModifyStep", () => new object[] { 1, "" }),
				("UserRegisterInherit", () => new object[0]),
				("AccountInherit", () => new object[] { uuid + "-new", Last<ResponseUserRegisterInherit>().inheritCode }),
				("UserRegisterNoticeState", () => new object[] { new List<int> { 1 } }),
				("CardModifyTeam", () => new object[] { 1, Last<ResponseUserProfile>().teams, new List<long>(), new List<long>() }),
				("CardFavorite", () => new object[] { card(0) }),
				("CardUnfavorite", () => new object[] { card(0) }),
				("CardModifyFavorites", () => new object[] { new List<long> { card(1) }, new List<long> { card(0) } }),
				// the two lesson cards bring the first card to its top level, and Dana N evolves it
				("CardComposite", () => new object[] { card(0), new List<long> { card(6), card(7) } }),
				("CardEvolution", () => new object[] { card(0), new List<long> { card(4) } }),
				("CardSell", () => new object[] { new List<long> { card(3) } }),
				("ShopGacha", () => new object[] { "gch_01_001", 1 }),
				("ShopExpandBox", () => new object[0]),
				("ShopPurchase", () => { m_server.PayNextPurchaseForTest(); return new object[] { "stone_0060", "receipt", "signature" }; }),
				("PresentGetList", () => new object[0]),
				("PresentReceive", () => new object[] { new List<long> { Last<ResponsePresentGetList>().presents[0].presentId } }),
				("StoryPuzzleStart", () => new object[] { 1, "stg_01_0101" }),
				("ShopRecoverStamina", () => new object[0]),
				("StoryPuzzleResult", clear),
				// the episode's other two stages complete its gallery
				("StoryPuzzleStart", () => new object[] { 1, "stg_01_0102" }),
				("StoryPuzzleResult", clear),
				("StoryPuzzleStart", () => new object[] { 1, "stg_01_0103" }),
				("StoryPuzzleResult", clear),
				("GalleryReceive", () => new object[] { "gal_0001" }),
				("GalleryReceiveReward", () => new object[] { "gal_0001" }),
				("FriendGetList", () => new object[0]),
				("FriendAccept", () => new object[] { friend(2, 0) }),
				("FriendReject", () => new object[] { friend(2, 1) }),
				("FriendCancel", () => new object[] { friend(1, 0) }),
				("FriendLike", () => new object[] { friend(3, 0) }),
				("FriendDisolve", () => new object[] { friend(3, 0) }),
				("FriendSearch", () => new object[] { Last<ResponseDebugUserLogin>().userCode }),
				("ReportCrashLog", () => new object[] { "report" }),
			};
			foreach (var (name, args) in calls)
			{
				Call(observable, name, args());
			}
			// The list has 44 entries, and StoryPuzzleStart and StoryPuzzleResult each occur three
			// times, so 40 names are distinct.
			Assert.Equal(40, calls.Select(a => a.Item1).Distinct().Count());
			Assert.Equal("Tester2", Last<ResponseUserModifyName>().profile.name);
			Assert.Equal(1, Last<ResponseFriendSearch>().state);
		}
		// Since every listed name resolved an AsOnceObservable method in the observable pass, this
		// equal count ties the list to all such methods on WebAPI.
		Assert.Equal(40, typeof(WebAPI).GetMethods().Count(m => m.Name.EndsWith("AsOnceObservable")));
	}

	private static int Code(Action<onComplete<ResponseAccountBoot>> call)
	{
		int code = -1;
		call((res, error_code) => code = error_code);
		Assert.True(Play.Until(() => code != -1));
		return code;
	}

	[Fact]
	public void AnHttpErrorGives10000AndItsStatus()
	{
		Play.Start("Menu");
		Player.BaseUrl = m_server.BaseUrl + "/nowhere";
		// The server answers the bad path with HTTP 404, which WebAPI reports as 10000 + 404 =
		// 10404.
		Assert.Equal(10404, Code(cb => WebAPI.AccountBoot(cb)));
		Assert.True(CommonDialog.Instance.IsOpen());
		// A free port has nothing listening, so no HTTP status exists and the code is WWW_ERROR
		// instead.
		Player.BaseUrl = "http://127.0.0.1:" + Play.FreePort();
		Assert.Equal(drop.AppErrorCode.WWW_ERROR, Code(cb => WebAPI.AccountBoot(cb)));
	}

	[Fact]
	public void AServerCodeOpensItsDialogAndRetryResendsTheSameRequestId()
	{
		string prefs = Play.Start("Menu");
		UserPrefs.Instance.User.UUId = "unknown-device";
		UserPrefs.Instance.Save();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// Pulls the requestId out of each account/login request that WebAPI logs to the console,
		// in the order they were sent.
		Func<List<string>> ids = () => Regex.Matches(log.ToString(), "account/login\\r?\\n -param=.*\"requestId\":(\\d+)").Select(m => m.Groups[1].Value).ToList();
		try
		{
			Play.Start("CoLogo", prefs);
			UserPrefs.Instance.Load();
			CommonDialog dialog = null;
			Assert.True(Play.Until(() => (dialog = Play.Find<CommonDialog>()) != null && dialog.IsOpen(), 3000));
			Assert.True(dialog.Buttons[(int)CommonDialog.ButtonId.RETRY].gameObject.activeSelf);
			dialog.OnClickRetry();
			// Two logged logins and an open dialog mean the retry was sent and failed again for
			// the unknown device.
			Assert.True(Play.Until(() => ids().Count == 2 && dialog.IsOpen()));
		}
		finally
		{
			// Restored in finally so a failed assertion doesn't leave later tests writing to this
			// StringWriter.
			Console.SetOut(console);
		}
		Assert.Equal(ids()[0], ids()[1]);
	}
}

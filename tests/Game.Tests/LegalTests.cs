/*
 * Tests the terms, help, contact, takeover and inherit screens. Each test gets a fresh server and
 * subscribes to Debug.Logged, collecting log lines so that page loads, opened URLs and clipboard
 * writes can be checked as text. Dispose unsubscribes and stops the server. Login runs the app
 * from its first scene to the bundle loading scene, Open jumps to a screen and waits out its
 * fade-in, and IssueCode reads a takeover code from the TakeOver screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The terms, help, contact, takeover and inherit screens, logged in on the server.</summary>
public class LegalTests : IDisposable
{
	private readonly GameServer.Server m_server;
	private readonly List<string> m_log = new List<string>();

	public LegalTests()
	{
		m_server = Play.Serve();
		// The same method group is removed in Dispose; otherwise log lines from later tests would
		// land in this list.
		Debug.Logged += m_log.Add;
	}

	public void Dispose()
	{
		Debug.Logged -= m_log.Add;
		Play.Unserve(m_server);
	}

	/// <summary>A new device's first start: account created, master data held.</summary>
	private static void Login()
	{
		Play.Start("CoLogo");
		Assert.True(Play.Until(() => Play.Scene == "BundleLoading", 3000));
	}

	/// <summary>Goes to the screen and waits for its fade-in, after which its buttons answer.</summary>
	private static T Open<T>(string scene) where T : MonoBehaviour
	{
		Play.Jump(scene);
		FadedIn();
		return Play.Find<T>();
	}

	private static void FadedIn()
	{
		// Two frames let the fade begin before it is polled, so the wait cannot end before the
		// fade has started; one more frame follows its end.
		Play.Frames(2);
		Assert.True(Play.Until(() => !ss_uo.IsFade()));
		Play.Frames(1);
	}

	private bool Logged(string line)
	{
		// Looks for an exact line in the collected log, passing a limit of 600 to Until.
		return Play.Until(() => m_log.Contains(line), 600);
	}

	private string IssueCode()
	{
		TakeOverMain takeover = Open<TakeOverMain>("TakeOver");
		// The code arrives from the server after the screen opens, so the label is polled until it
		// is filled.
		Assert.True(Play.Until(() => takeover.InheritCode.text != ""));
		FadedIn();
		return takeover.InheritCode.text;
	}

	[Fact]
	public void TermsPagesOpenInTheWebView()
	{
		Login();
		AgreementMain agreement = Open<AgreementMain>("Agreement");
		// Both terms pages are expected under the server's base URL plus /web.
		string web = m_server.BaseUrl + "/web";
		agreement.PushUserPolicy();
		Assert.True(Play.Until(() => agreement.WebView.ViewActive));
		Assert.True(Logged("WebViewObject: " + web + "/agreement/Terms_of_Use.html loaded"));
		// The first page is closed before the second opens, and each load is confirmed by its own
		// log line.
		agreement.PushClose();
		agreement.PushCommercial();
		Assert.True(Logged("WebViewObject: " + web + "/agreement/Act_on_Specified_Commercial_Transactions.html loaded"));
	}

	[Fact]
	public void WebViewWithoutNetworkShowsThePageErrorAndIsReadyAgain()
	{
		Login();
		AgreementMain agreement = Open<AgreementMain>("Agreement");
		Player.NetworkOn = false;
		agreement.PushCopyright();
		Assert.True(Play.Until(() => CommonDialog.Instance.IsOpen()));
		Assert.Equal(WebMasterData.Instance.GetMessage(181), CommonDialog.Instance.Body.text);
		Assert.False(agreement.WebView.ViewActive);
		CommonDialog.Instance.OnClickOk();
		Assert.True(Play.Until(() => !agreement.WebView.ErrorDialogActive));
		Player.NetworkOn = true;
		agreement.PushCopyright();
		Assert.True(Play.Until(() => agreement.WebView.ViewActive));
	}

	[Fact]
	public void HelpListsTheMasterPagesAndOpensOne()
	{
		Login();
		HowToPlayMain help = Open<HowToPlayMain>("HowToPlay");
		UILabel[] labels = help.GridObj.GetComponentsInChildren<UILabel>();
		// The titles are expected in grid order. The second path label opens the team help page
		// and hides the grid.
		Assert.Equal(new[] { "How to play the puzzle", "Teams and lessons", "Stamina and stones" },
			labels.Where(l => l.name == "title").Select(l => l.text));
		help.PushBanner(labels.Where(l => l.name == "path").ElementAt(1));
		Assert.True(Play.Until(() => help.WebView.ViewActive));
		Assert.True(Logged("WebViewObject: " + m_server.BaseUrl + "/web/help/team.html loaded"));
		Assert.False(help.GridObj.activeSelf);
	}

	[Fact]
	public void ContactUrlCarriesTheUsersData()
	{
		Login();
		Assert.True(Play.Until(() => Play.Scene == "Title"));
		Play.Frames(30);
		// A press and release at one point on the title screen leads to the login bonus, after
		// which the profile holds its user code.
		Input.SetPointer(true, new Vector2(320, 568));
		Input.SetPointer(false, new Vector2(320, 568));
		Assert.True(Play.Until(() => Play.Scene == "LoginBonus"));
		Open<InquiryMain>("Inquiry").PushInquiryButton();
		string code = UserPrefs.Instance.User.Profile.userCode;
		Assert.NotEmpty(code);
		// The opened URL is expected to carry the app version, nickname, user code, device model
		// and OS as query values.
		Assert.Contains("Application.OpenURL: https://inquiry.example/app/?app_version=1.0.3&nickname=Player&userid=" + code
			+ "&device=" + SystemInfo.deviceModel + "&os_version=" + SystemInfo.operatingSystem, m_log);
	}

	[Fact]
	public void TakeOverCodeFromTheServerIsCopied()
	{
		Login();
		string code = IssueCode();
		Play.Find<TakeOverMain>().PushCopy();
		Assert.Contains("Clipboard: " + code, m_log);
	}

	[Fact]
	public void InheritReplacesTheSavedAccountAndStartsAgainAtCoLogo()
	{
		Login();
		long old_account = UserPrefs.Instance.User.AccountId;
		string code = IssueCode();

		// The second Login starts with a new account. Entering the first account's code brings a
		// dialog, after which the game restarts at CoLogo with the old account saved.
		Login();
		InheritMain inherit = Open<InheritMain>("Inherit");
		inherit.InputID.value = code;
		inherit.PushOKButton();
		inherit.PushOKButton();
		Assert.True(Play.Until(() => CommonDialog.Instance.IsOpen()));
		Assert.Equal(WebMasterData.Instance.GetMessage("msg_lb_0197"), CommonDialog.Instance.Title.text);
		CommonDialog.Instance.OnClickOk();
		Assert.True(Play.Until(() => Play.Scene == "CoLogo"));
		Assert.True(Play.Until(() => Play.Scene == "BundleLoading", 3000));
		UserPrefs.Instance.Load();
		Assert.Equal(old_account, UserPrefs.Instance.User.AccountId);
	}

	[Fact]
	public void EmptyInheritCodeGetsTheServersErrorAndKeepsTheAccount()
	{
		Login();
		long account = UserPrefs.Instance.User.AccountId;
		InheritMain inherit = Open<InheritMain>("Inherit");
		inherit.InputID.value = "";
		// An empty code is still sent. The dialog shows the server's error code name, and both the
		// scene and the saved account stay the same.
		inherit.PushOKButton();
		Assert.True(Play.Until(() => CommonDialog.Instance.IsOpen()));
		Assert.Contains(drop.SystemErrorCode.NOT_EXISTS_INHERIT_CODE.ToString(), CommonDialog.Instance.Body.text);
		Assert.Equal("Inherit", Play.Scene);
		UserPrefs.Instance.Load();
		Assert.Equal(account, UserPrefs.Instance.User.AccountId);
	}
}

/*
 * Logs a new player in on a local server and drives story select through scenario banners,
 * chapters, event screens and the stage entrance. LogIn starts the server, logs in with the debug
 * id and enters a scene through the scene manager. Press repeats a click until its condition
 * holds, so clicks made during fades are not lost. One test runs offline on sample data, and
 * Dispose stops any server.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Story select, the event screens and the stage entrance, on the server stand-in or offline.</summary>
public class StoryTests : IDisposable
{
	private GameServer.Server m_server;

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	/// <summary>A new player by the debug login, with master data and profile, then the scene (and stage) through the scene manager.</summary>
	private void LogIn(string scene, string story_id = null)
	{
		m_server = Play.Serve();
		Play.Start("LoginTest");
		Play.LogIn("story");
		// Passing no story id keeps the one already set.
		PazzleEntrance.StoryId = story_id ?? PazzleEntrance.StoryId;
		Play.Find<ss_SceneManager>().LoadSceneRoot(scene);
		// One more frame after the scene switch lets the screen build before the test reads it.
		Assert.True(Play.Until(() => Play.Scene == scene));
		Play.Frames(1);
	}

	/// <summary>Presses until the screen answers: input is ignored during fades and while the last press runs.</summary>
	private static void Press(Action press, Func<bool> done)
	{
		// The condition is checked before every press, so no press happens after the screen has
		// answered.
		Assert.True(Play.Until(() => { if (done()) return true; press(); return false; }));
	}

	private static string Label(Transform t)
	{
		return t.GetComponent<UILabel>().text;
	}

	[Fact]
	public void ChapterOfAScenarioOpensTheStageEntrance()
	{
		LogIn("StorySelect");
		StoryMain main = Play.Find<StoryMain>();
		// Episodes are listed by category from 3 down to 1, so the third banner is category 1.
		Assert.Equal(new[] { 3, 2, 1 }, main.Data.EpisodeList.Select(a => a.Category));
		Press(() => main.OnClickScenarioButton(main.ScenarioSelect.BannerGrid.GetChild(2).gameObject), () => main.Mode == StoryMain.ModeT.ChapterSelect);
		Transform chapter = main.ChapterSelect.BannerGrid.GetChild(0);
		Assert.Equal("First audition", Label(chapter.GetChild(1)));
		// The chapter banner's sixth child shows 5.
		Assert.Equal("5", Label(chapter.GetChild(5)));
		Press(() => main.OnClickChapterButton(chapter.gameObject), () => Play.Scene == "PazzleEntrance");
		Assert.Equal("stg_01_0101", PazzleEntrance.StoryId);
	}

	[Fact]
	public void TooLittleStaminaOffersToBuyAndGoesToTheShop()
	{
		LogIn("StorySelect");
		// Three stamina is below the five this chapter needs, so the chapter opens a buy offer
		// instead of the entrance.
		UserPrefs.Instance.User.Resource.stamina = 3;
		StoryMain main = Play.Find<StoryMain>();
		Press(() => main.OnClickScenarioButton(main.ScenarioSelect.BannerGrid.GetChild(2).gameObject), () => main.Mode == StoryMain.ModeT.ChapterSelect);
		Press(() => main.OnClickChapterButton(main.ChapterSelect.BannerGrid.GetChild(0).gameObject), () => CommonDialog.Instance.IsOpen());
		Assert.Equal("5 stamina is needed.\nYou have 3.\nBuy stamina?", CommonDialog.Instance.Body.text);
		CommonDialog.Instance.OnClickYes();
		Assert.True(Play.Until(() => Play.Scene == "Shop"));
	}

	[Fact]
	public void OfflineSampleDataGivesChaptersAStaminaNoticeAndTheEventRanking()
	{
		Play.Start("StorySelect");
		StoryMain main = Play.Find<StoryMain>();
		Press(() => main.OnClickScenarioButton(main.ScenarioSelect.BannerGrid.GetChild(2).gameObject), () => main.Mode == StoryMain.ModeT.ChapterSelect);
		Assert.Equal(3, main.ChapterSelect.BannerGrid.childCount);
		Assert.Equal("メインステージ1-2", Label(main.ChapterSelect.BannerGrid.GetChild(1).GetChild(1)));
		Press(() => main.OnClickChapterButton(main.ChapterSelect.BannerGrid.GetChild(1).gameObject), () => CommonDialog.Instance.IsOpen());
		// The offline notice has no Yes button, and OK leaves the player on chapter select.
		Assert.False(CommonDialog.Instance.Buttons[(int)CommonDialog.ButtonId.YES].gameObject.activeSelf);
		CommonDialog.Instance.OnClickOk();
		Play.Frames(60);
		Assert.Equal("StorySelect", Play.Scene);
		Assert.Equal(StoryMain.ModeT.ChapterSelect, main.Mode);

		// the sample event is not active: its ranking opens
		Press(main.OnClickBackButton, () => main.Mode == StoryMain.ModeT.ScenarioSelect);
		Press(() => main.OnClickScenarioButton(main.ScenarioSelect.BannerGrid.GetChild(0).gameObject), () => main.Mode == StoryMain.ModeT.EventRanking);
		// An event that has not started opens its ranking with a countdown.
		Assert.StartsWith("スタートまであと", Label(main.EventRanking.EventObj.GetChild(5)));
	}

	[Fact]
	public void SubScenariosAndWeeklyQuestsAreListedOnlyInTheirWindow()
	{
		LogIn("StorySelect");
		StoryMain main = Play.Find<StoryMain>();
		net.MasterStage sub = WebMasterData.Instance.Master.masterStage.Find(a => a.id == "stg_02_0101");
		// This window is already past, so category 2 stays out of the list.
		sub.open_at = "2016-01-01 00:00:00";
		sub.close_at = "2016-12-31 00:00:00";
		main.Data.Init();
		Assert.DoesNotContain(main.Data.EpisodeList, a => a.Category == 2);

		int today = (int)sspackage.DateTimeHelper.JstNow().DayOfWeek;
		// DayOfWeek gives Sunday as 0 and this field uses 7 for it; Wednesday stays 3. A matching
		// weekday lists the episode even with the past window still set.
		sub.condition_week = (today == 0) ? 7 : today;
		main.Data.Init();
		Assert.Contains(main.Data.EpisodeList, a => a.Category == 2);
		// The next day number never matches today: after Sunday's 0 it gives 1.
		sub.condition_week = today + 1;
		main.Data.Init();
		Assert.DoesNotContain(main.Data.EpisodeList, a => a.Category == 2);
	}

	[Fact]
	public void EventScreensShowRewardsProgressAndPointsStillNeeded()
	{
		LogIn("StorySelect");
		// A score of 8000 shows four of the five rewards and 30% progress.
		UserPrefs.Instance.User.EventScoreInfo = new net.EventScoreInfo { eventId = "evt_0001", score = 8000 };
		StoryMain main = Play.Find<StoryMain>();
		Press(() => main.OnClickScenarioButton(main.ScenarioSelect.BannerGrid.GetChild(0).gameObject), () => main.Mode == StoryMain.ModeT.EventDetail);
		Transform rewards = main.EventDetail.DetailObj.GetChild(2);
		Assert.Equal(new[] { true, true, true, true, false }, rewards.Cast<Transform>().Select(a => a.gameObject.activeSelf));
		Assert.Equal("×500", Label(rewards.GetChild(0).GetChild(0)));
		Assert.Equal("Stones (free)×20", Label(main.EventDetail.EventReward.GetChild(0)));
		Assert.Equal("30%", Label(main.EventDetail.EventReward.GetChild(1)));

		Press(main.OnClickEventRankingDetail, () => main.Mode == StoryMain.ModeT.EventRankingDetail);
		Assert.Equal("Stones (free)×50", Label(main.EventRankingDetail.BannerGrid.GetChild(0).GetChild(2)));
		Press(main.OnClickRankingDetailBackButton, () => main.Mode == StoryMain.ModeT.EventRanking);
		Assert.Equal("8000いいね❤", Label(main.EventRanking.RankingObj.GetChild(2)));
		Assert.Equal("7000いいね❤", Label(main.EventRanking.RankingObj.GetChild(3)));

		Press(main.OnClickEventRankingChallenge, () => Play.Scene == "PazzleEntrance");
		Assert.Equal("stg_03_0101", PazzleEntrance.StoryId);
	}

	[Fact]
	public void EntranceSendsTheTeamAndStartsThePuzzle()
	{
		LogIn("PazzleEntrance", "stg_01_0101");
		Assert.Equal("First audition", Play.Find<PazzleEntranceStage>().LabelTitle.text);
		Play.Find<PazzleEntranceStage>().PushNext();
		Assert.True(Play.Until(() => !Play.Find<PazzleEntranceStage>()));
		Play.Frames(1);
		// The second step of the entrance shows the stamina cost, 5.
		Assert.Equal("5", Play.Find<PazzleEntranceTeam>().LabelStamina.text);

		// member 2 changed through the card window and the list
		CharacterTeamRoot root = Play.Find<CharacterTeamRoot>();
		root.PushCharacter(root.TexCharaArray[1].gameObject);
		root.PushWindowOk();
		CharacterList list = Play.Find<CharacterList>();
		// The card whose name contains _2_idx is entry 2 of the list, and it becomes the team's
		// member at index 1.
		list.PushChara(list.Grid.gameObject.FindChildContains("_2_idx", false));
		Play.Find<CharacterChange>().PushOk();
		long member = CharacterData.Instance.GetTeam(0).Deck[1].Id;
		Assert.Equal(list.ListChara[2].Id, member);

		// the second team is empty: three cards are asked for
		root.PushRight();
		Play.Find<PazzleEntranceTeam>().PushNext();
		Assert.Equal("Set three cards to start the live.", CommonDialog.Instance.Body.text);
		CommonDialog.Instance.OnClickOk();

		root.PushOsusume();
		Play.Find<PazzleEntranceTeam>().PushNext();
		Assert.True(Play.Until(() => Play.Scene == "Game"));
		Assert.Equal(1, CharacterData.Instance.TeamSelectNum);
		// The stamina left after paying for the stage is 16.
		Assert.Equal(16, UserPrefs.Instance.User.Resource.stamina);
		net.ResponseUserProfile profile = null;
		net.WebAPI.UserProfile((res, error) => profile = res);
		Assert.True(Play.Until(() => profile != null));
		Assert.Equal(3, profile.teams[1].memberUids.Count(a => a != 0));
		Assert.Equal(member, profile.teams[0].memberUids[1]);
		// The server counts teams from 1, so the second team, local index 1, is main team 2.
		Assert.Equal(2, profile.mainTeamId);
	}
}

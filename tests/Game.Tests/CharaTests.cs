/*
 * Drives the character screens end to end and checks the card, sort and team rules directly.
 * Online tests start a game server, boot to the title, tap past it and wait for the login bonus,
 * then load the character menu and push one screen with Next. The server is kept in m_server so
 * that Dispose, which xUnit calls after each test, hands it to Play.Unserve. Later steps read the
 * server's state through Profile, so the asserted coins, locks and teams are what the server kept.
 * The rule tests at the end build cards and teams by hand and load no scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharaTests : IDisposable
{
	/// <summary>
	/// Null for the tests that never call Online. Dispose passes it on all the same.
	/// </summary>
	private GameServer.Server m_server;

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	/// <summary>Starts the game against the server, taps the title, then opens the screen from the character menu.</summary>
	private T Online<T>(string scene) where T : UnityEngine.Object
	{
		m_server = Play.Serve();
		Play.Start("Boot");
		Assert.True(Play.Until(() => Play.Scene == "Title", 3000));
		Play.Frames(30);
		Tap();
		// Waits for the home callback as well as the scene, so the user data read later (such as
		// the coins in the sale test) is already filled in.
		Assert.True(Play.Until(() => Play.Scene == "LoginBonus" && UserPrefs.Instance.UserHomeCallbackDone));
		// LoadSceneRoot sits inside the predicate, so it is called again on each poll until it
		// returns true.
		Assert.True(Play.Until(() => Play.Find<ss_SceneManager>().LoadSceneRoot("CharaMenu")));
		// The action ignores its SceneCharaMenu argument and pushes the screen through the scene
		// manager directly.
		return Next<T>(m => Play.Find<ss_SceneManager>().LoadSceneNextAdd(scene), scene);
	}

	/// <summary>
	/// Waits for the menu to be idle before pushing. It then waits for the target scene, an idle
	/// manager and no fade, so T is looked up only once the screen has settled and must exist at
	/// that point.
	/// </summary>
	private static T Next<T>(Action<SceneCharaMenu> push, string scene) where T : UnityEngine.Object
	{
		ss_SceneManager mana = Play.Find<ss_SceneManager>();
		Assert.True(Play.Until(() => Play.Scene == "CharaMenu" && !mana.IsBusy()));
		push(Play.Find<SceneCharaMenu>());
		Assert.True(Play.Until(() => Play.Scene == scene && !mana.IsBusy() && !ss_uo.IsFade()));
		return Play.Find<T>();
	}

	private static net.ResponseUserProfile Profile()
	{
		net.ResponseUserProfile got = null;
		// The error argument is ignored, so a failed call leaves got null and the assert below
		// fails.
		net.WebAPI.UserProfile((r, e) => got = r);
		Assert.True(Play.Until(() => got != null));
		return got;
	}

	private static GameObject Cell(CharacterList list, int i)
	{
		// Matches the "_<i>_idx" part of a child's name, e.g. i = 5 looks for "_5_idx", which
		// "_15_idx" does not contain.
		return list.Grid.gameObject.FindChildContains("_" + i + "_idx", false);
	}

	/// <summary>The sort toggle of that name in the scene's sort panel, turned on as a tap does.</summary>
	private static GameObject Toggle(CharacterList list, string name)
	{
		GameObject go = list.RootSort.FindChildContains(name, false);
		// Setting value stands in for the tap. The callers then pass the returned object to the
		// list's sort handlers themselves.
		go.GetComponent<UIToggle>().value = true;
		return go;
	}

	private static void Tap()
	{
		// A press and a release at the same point make a tap. The two frames let it be read before
		// the caller goes on.
		Input.SetPointer(true, new Vector2(320, 568));
		Input.SetPointer(false, new Vector2(320, 568));
		Play.Frames(2);
	}

	/// <summary>A lesson of the card in cell main with the partner cells; the level-up plays and a tap ends it.</summary>
	private static void Lesson(int main, params int[] partners)
	{
		SceneCharaLesson lesson = Play.Find<SceneCharaLesson>();
		CharacterList list = Play.Find<CharacterList>();
		list.PushChara(Cell(list, main));
		lesson.PushCharaOk();
		foreach (int i in partners)
		{
			list.PushChara(Cell(list, i));
		}
		lesson.PushListOk();
		lesson.PushStart();
		SceneCharaLessonAnime anime = Play.Find<SceneCharaLessonAnime>();
		// No tap is sent until the level-up's parameter panel shows.
		Assert.True(Play.Until(() => anime.RootParam.activeSelf, 3000));
		// The predicate taps on every poll, so taps keep coming until the description is back to
		// DescMessage[0], which the helper takes as the end of the level-up.
		Assert.True(Play.Until(() => { Tap(); return lesson.LabelDesc.text == lesson.DescMessage[0]; }));
	}
	private static CharacterCardData Card(long id, int chara, int level = 1, int power = 0, int luck = 0, int charm = 1)
	{
		// RareBase is fixed at 1. Charm defaults to 1, and the sort test raises it to 2 on one
		// card.
		return new CharacterCardData { Id = id, CharaId = chara, Level = level, Power = power, Luck = luck, Charm = charm, RareBase = 1 };
	}

	//------------------------------------------------------------
	// Jobs
	//------------------------------------------------------------
	[Fact]
	public void MenuOpensEachScreenAndBackReturns()
	{
		// Starts in CharaMenu without a server, so only the scene changes are checked. Each pair
		// is a menu handler and the scene it must open.
		Play.Start("CharaMenu");
		var menu = new List<(Action<SceneCharaMenu>, string)> { (m => m.PushTeam(), "CharaTeam"), (m => m.PushLesson(), "CharaLesson"),
			(m => m.PushEvolution(), "CharaEvolution"), (m => m.PushSale(), "CharaSale"), (m => m.PushList(), "CharaList"), (m => m.PushBook(), "CharaBook") };
		foreach (var (push, scene) in menu)
		{
			Next<SceneCharaMenu>(push, scene);
			// Back is polled until it is accepted, so the next push starts from CharaMenu again.
			Assert.True(Play.Until(() => Play.Find<ss_SceneManager>().LoadSceneBack()));
		}
		Assert.True(Play.Until(() => Play.Scene == "CharaMenu"));
	}

	[Fact]
	public void ListSortsOpensTheStatusFlicksAndSendsTheLock()
	{
		CharacterList list = Online<CharacterList>("CharaList");
		Assert.Equal("Chika SR", list.ListChara[0].Name);
		list.PushSort();
		// After PushSortOk the list must start with Aoi N and have a material at index 7, the
		// order these two toggles give.
		list.ChangeSortActive(Toggle(list, "btn_sort_1"));
		list.ChangeSortUpper(Toggle(list, "btn_upper"));
		list.PushSortOk();
		Assert.Equal("Aoi N", list.ListChara[0].Name);
		Assert.True(list.ListChara[7].SynthesisOnly);

		list.PushChara(Cell(list, 0));
		CharacterStatus status = Play.Find<CharacterStatus>();
		Assert.Same(list.ListChara[0], status.Chara);
		// A press at x 500 and a release at x 100 make a leftward flick of 400 pixels. Three
		// frames later the status must show the card at index 1.
		Input.SetPointer(true, new Vector2(500, 600));
		Input.SetPointer(false, new Vector2(100, 600));
		Play.Frames(3);
		Assert.Same(list.ListChara[1], status.Chara);
		status.PushLock();
		status.Window.PushBack();
		// The uid is read before the list is left. The server's profile must then give that card
		// favorite 1, so the lock has reached the server by the time the menu is back.
		long uid = list.ListChara[1].Id;
		Play.Find<SceneCharaList>().PushBack();
		Assert.True(Play.Until(() => Play.Scene == "CharaMenu"));
		Assert.Equal(1, Profile().cards.Find(c => c.uid == uid).favorite);
	}

	[Fact]
	public void TeamReplacesSwapsRecommendsAndSendsTheTeamOnLeaving()
	{
		CharacterTeamRoot root = Online<CharacterTeamRoot>("CharaTeam");
		CharacterList list = Play.Find<CharacterList>();
		CharacterTeamData team = CharacterData.Instance.GetTeam(0);
		// Slot 1 takes list cell 2 and slot 2 takes cell 5. Each replacement is confirmed with
		// PushOk on CharacterChange.
		root.PushCharacter(root.TexCharaArray[1].gameObject);
		root.PushWindowOk();
		list.PushChara(Cell(list, 2));
		Play.Find<CharacterChange>().PushOk();
		root.PushCharacter(root.TexCharaArray[2].gameObject);
		root.PushWindowOk();
		list.PushChara(Cell(list, 5));
		Play.Find<CharacterChange>().PushOk();
		Assert.Equal(new[] { "Chika SR", "Emi N", "Aoi N" }, team.Deck.ConvertAll(c => c.Name));

		// PushRight moves to the next team. The recommended fill must use three different
		// characters.
		root.PushRight();
		root.PushOsusume();
		Assert.Equal(3, CharacterData.Instance.GetTeam(1).Deck.ConvertAll(c => c.CharaId).Distinct().Count());
		root.PushMain();
		root.InputTeamName.value = "Second Stage";
		root.UpdateTeamName();
		// After the clear one member remains.
		root.PushClear();
		Assert.Equal(1, CharacterData.Instance.GetTeam(1).GetMemberCount());
		root.PushRight();
		root.PushMain();
		Assert.Equal(1, CharacterData.Instance.TeamNum);
		// This team is empty, so its web info carries three 0 uids.
		Assert.Equal("0/0/0", string.Join("/", CharacterData.Instance.GetTeam(2).GetWebTeamInfo().memberUids));

		// Leaving the screen is what the profile checks follow. They cover the main team id, the
		// renamed team and team 0's uids in deck order.
		Play.Find<SceneCharaTeam>().PushBack();
		Assert.True(Play.Until(() => Play.Scene == "CharaMenu"));
		net.ResponseUserProfile profile = Profile();
		Assert.Equal(2, profile.mainTeamId);
		Assert.Equal("Second Stage", profile.teams[1].name);
		Assert.Equal(team.Deck.ConvertAll(c => c.Id), profile.teams[0].memberUids);
	}

	[Fact]
	public void LessonSendsTheCompositeAndPlaysTheLevelUp()
	{
		SceneCharaLesson lesson = Online<SceneCharaLesson>("CharaLesson");
		CharacterCardData aoi = Play.Find<CharacterList>().ListChara[5];
		// The card at index 5 takes partners 6 and 7. The screen shows +900 exp and a cost of 200,
		// the card reaches level 10, and the two partners are used up, leaving 6 cards.
		Lesson(5, 6, 7);
		Assert.Equal("+900", lesson.LabelExp.text);
		Assert.Equal("200", lesson.LabelMoney.text);
		Assert.Equal(10, aoi.Level);
		Assert.Equal(6, CharacterData.Instance.GetCharaCount());
		Assert.Equal(4800, Profile().resource.ageageCoin);
	}

	[Fact]
	public void EvolutionRefusesALowLevelCardThenSendsAndTakesTheNewCard()
	{
		Online<SceneCharaLesson>("CharaLesson");
		// The lesson first raises the card in cell 5 to level 10, which its evolution needs below.
		Lesson(5, 6, 7);
		Play.Find<SceneCharaLesson>().PushBack();
		SceneCharaEvolution evolution = Next<SceneCharaEvolution>(m => m.PushEvolution(), "CharaEvolution");
		CharacterList list = Play.Find<CharacterList>();
		// Cell 4 is too low in level, so the lack message shows and OK opens no dialog.
		list.PushChara(Cell(list, 4));
		Assert.True(evolution.LabelMsgLack.gameObject.activeSelf);
		evolution.PushEvolutionOk();
		Assert.False(CommonDialog.Instance.IsOpen());
		evolution.PushEvolutionCancel();

		CharacterCardData aoi = list.ListChara[5];
		list.PushChara(Cell(list, 5));
		Assert.False(evolution.LabelMsgLack.gameObject.activeSelf);
		evolution.PushEvolutionOk();
		CommonDialog.Instance.OnClickOk();
		SceneCharaEvolutionAnime anime = Play.Find<SceneCharaEvolutionAnime>();
		Assert.True(Play.Until(() => anime.Root.gameObject.activeSelf));
		Assert.True(Play.Until(() => { Tap(); return !anime.Root.gameObject.activeSelf; }));
		// The same card object is changed in place into the new card id at level 1. The count
		// drops from 6 to 5, and the server no longer holds the old card id.
		Assert.Equal(("cad_02_0001_0001", 1), (aoi.CardId, aoi.Level));
		Assert.Equal(5, CharacterData.Instance.GetCharaCount());
		Assert.DoesNotContain(Profile().cards, c => c.cardId == "cad_01_0004_0001");
	}

	[Fact]
	public void SaleSkipsTeamCardsSendsTheSaleAndPaysTheCoins()
	{
		SceneCharaSale sale = Online<SceneCharaSale>("CharaSale");
		CharacterList list = Play.Find<CharacterList>();
		foreach (int i in new[] { 0, 3, 4 })
		{
			list.PushChara(Cell(list, i));
		}
		// Of the three cells pushed, only two end up selected, and together they pay 200.
		Assert.Equal(2, list.ListSelect.Count);
		Assert.Equal("200", sale.LabelMoney.text);
		int coins = UserPrefs.Instance.User.Resource.ageageCoin;
		sale.PushListOk();
		sale.PushLastOk();
		Assert.True(Play.Until(() => CommonDialog.Instance.IsOpen()));
		Assert.StartsWith("200", CommonDialog.Instance.Body.text);
		CommonDialog.Instance.OnClickOk();
		// Waits for the count to drop from 8 to 6 before reading the profile, so that the sale has
		// been answered.
		Assert.True(Play.Until(() => list.LabelListCount.text == "6/50"));
		Assert.Equal(coins + 200, Profile().resource.ageageCoin);
	}

	[Fact]
	public void BookCountsOwnedCardsAndPagesThroughThem()
	{
		SceneCharaBook book = Online<SceneCharaBook>("CharaBook");
		Assert.Equal("6/22", book.LabelCount.text);
		book.PushCard(book.RootCard.transform.GetChild(0).GetComponent<CharacterListObj>());
		Assert.Equal("Aoi N", book.Status.LabelName.text);
		book.Status.Window.PushBack();
		book.PushRight();
		Assert.Equal("2/2", book.LabelPage.text);
		book.PushCard(book.RootCard.transform.GetChild(0).GetComponent<CharacterListObj>());
		// The first card on page 2 opens no status.
		Assert.False(book.Status.gameObject.activeSelf);
	}

	//------------------------------------------------------------
	// Rules
	//------------------------------------------------------------
	[Fact]
	public void LevelsTakeTheNeededExpCarryTheRestAndStopAtTheMax()
	{
		Logined.Instance.IsLogined = false;
		// With ExpBase 100, level 2 needs 100 and reaching level 3 needs 250 in total, so 150 for
		// the step from 2 to 3.
		Assert.Equal(100, CharacterCardData.GetNeedExp(2, 1, 100));
		Assert.Equal(250, CharacterCardData.GetNeedExpTotal(3, 1, 100));
		CharacterCardData card = new CharacterCardData { Level = 1, LevelMax = 3, Rare = 1, ExpBase = 100, PowerMin = 100, PowerMax = 300 };
		int rest = 0;
		// 120 exp against the 100 needed gives one level with 20 left over. Exactly 100 gives one
		// level with 0 left.
		Assert.Equal(1, card.GetLevelUp(120, ref rest));
		Assert.Equal(20, rest);
		Assert.Equal(1, card.GetLevelUp(100, ref rest));
		Assert.Equal(0, rest);
		card.AddExp(120);
		// Level 2 with 20 carried. Power is 200, halfway from PowerMin 100 to PowerMax 300 over
		// levels 1 to 3. The next level needs 130, which is 150 minus the 20 carried.
		Assert.Equal((2, 20, 200, 130), (card.Level, card.Exp, card.Power, card.GetNeedExp()));
		card.AddExp(10000);
		// The extra exp stops at LevelMax 3, where power is PowerMax and nothing more is needed.
		Assert.Equal((3, 300, 0), (card.Level, card.Power, card.GetNeedExp()));
		Assert.Equal(200, CharacterCardData.GetLessonExpSuccess(100, 9));
		CharacterCardData material = Card(5, 7, level: 2);
		material.ExpLesson = 100;
		Assert.Equal((450, 200), (material.GetLessonExp(7, 1), material.GetLessonExp(8, 2)));
	}

	[Fact]
	public void SortsGoBothWaysWithMaterialsLast()
	{
		// m is a material with the highest chara (9), yet it stays last in both directions. The
		// order of b and c, both chara 1, flips with the direction too.
		CharacterCardData a = Card(1, 2, level: 5), b = Card(2, 1, level: 9, charm: 2), c = Card(4, 1, level: 5), m = Card(3, 9);
		m.SynthesisOnly = true;
		var list = new List<CharacterCardData> { a, b, m, c };
		list.Sort(new CharacterCharaCompare(true));
		Assert.Equal(new[] { b, c, a, m }, list);
		list.Sort(new CharacterCharaCompare(false));
		Assert.Equal(new[] { a, c, b, m }, list);
		list.Sort(new CharacterLevelCompare(false));
		Assert.Equal(new[] { b, a, c, m }, list);
		list.Sort(new CharacterColorCompare(true, 2));
		// b is the only card with charm 2.
		Assert.Same(b, list[0]);
	}

	[Fact]
	public void TeamTotalsFollowSwapsAndReplacements()
	{
		CharacterTeamData team = new CharacterTeamData { TeamNum = 1 };
		CharacterCardData x = Card(1, 1, power: 100, luck: 10), y = Card(2, 2, power: 200, luck: 20), z = Card(3, 3, power: 300, luck: 30), w = Card(4, 4, power: 400, luck: 40);
		team.EntryTeamChara(x);
		team.EntryTeamChara(y);
		team.EntryTeamChara(z);
		// A fourth card is refused, so the totals are x + y + z: 600 power and 60 luck.
		Assert.False(team.EntryTeamChara(w));
		Assert.Equal((600, 60), (team.Power, team.Luck));
		// z moves from slot 2 to slot 0 and x to slot 2, and the totals stay the same. Then w
		// replaces x in slot 2: 300 + 200 + 400 = 900 power and 90 luck, and x is no longer in
		// team 1.
		team.ChangeTeamChara(z, 0, 2);
		Assert.Equal(new[] { z, y, x }, team.Deck);
		Assert.Equal(600, team.Power);
		team.ChangeTeamChara(w, 2);
		Assert.Equal((900, 90), (team.Power, team.Luck));
		Assert.False(x.IsEntryTeam(1));
		Assert.True(w.IsEntryTeam(1));
		// A blank card in slot 0 leaves two members. The automatic name is then a single space.
		team.ChangeTeamChara(new CharacterCardData(), 0);
		Assert.Equal(2, team.GetMemberCount());
		team.SetTeamNameAuto();
		Assert.Equal(" ", team.TeamName);
	}
}

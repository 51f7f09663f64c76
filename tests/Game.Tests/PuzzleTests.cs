/*
 * Plays puzzle stages from the menu and checks chains, bombs, fever, the clock, the result screens
 * and the online clear path. Each stage test enters play through StartStage, which repaints the
 * board with Layout so traces give known results. Trace turns board cells into pointer input. The
 * online test starts a server in the test, and Dispose stops it and leaves the game offline with
 * the network on.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests : IDisposable
{
	GameServer.Server m_server;

	public void Dispose()
	{
		Play.Unserve(m_server);
	}

	/// <summary>A stage from the puzzle menu, in play after READY/START, its board laid out so that
	/// equal tiles run only down-right: (x + 2y) % 3.</summary>
	static PazzleBlockRoot StartStage()
	{
		Play.Start("PazzleMenu");
		Play.Frames(2);
		// The version label's object is passed as the pressed button; the stage is only usable
		// once the clock reports play.
		Play.Find<ScenePazzleMenu>().PushGame(Play.Find<ScenePazzleMenu>().LabelVer.gameObject);
		Assert.True(Play.Until(() => Play.Find<PazzleTime>() != null && Play.Find<PazzleTime>().IsPlay(), 600));
		return Layout(Play.Find<PazzleBlockRoot>());
	}

	static PazzleBlockRoot Layout(PazzleBlockRoot root)
	{
		// Tiles still falling would move under the repaint, so Layout waits for the board to
		// settle first.
		Assert.True(Play.Until(() => !root.IsBlockFall(), 300));
		foreach (PazzleBlock b in root.List)
		{
			// Moving one cell right adds 1, down adds 2, and down-right adds 3, which is 0 mod 3.
			// So (0,0), (1,1) and (2,2) all get 0, while (1,0) gets 1 and (0,1) gets 2.
			b.ChangeBlock((PazzleBlock.BlockType)((b.Px + 2 * b.Py) % 3), (b.Px + 2 * b.Py) % 3);
		}
		return root;
	}

	static PazzleBlock At(PazzleBlockRoot root, int x, int y)
	{
		return root.List.Single(b => b.Px == x && b.Py == y);
	}

	/// <summary>The finger down on the first cell, over the others, then up; a cell's screen point is its
	/// board position from the screen's centre.</summary>
	static void Trace(PazzleBlockRoot root, params (int x, int y)[] cells)
	{
		for (int i = 0; i < cells.Length; i++)
		{
			Vector3 p = At(root, cells[i].x, cells[i].y).transform.localPosition;
			// Only the first cell presses the pointer; later cells pass null, so the pointer only
			// moves. The offset 320, 568 is the screen centre.
			Input.SetPointer(i == 0 ? true : (bool?)null, new Vector2(p.x + 320, p.y + 568));
			Play.Frames(2);
		}
		Input.SetPointer(false, Input.mousePosition);
		Play.Frames(2);
	}

	[Fact]
	public void AStagePlaysThroughToTheResultAndBackToTheMenu()
	{
		PazzleBlockRoot root = StartStage();
		Trace(root, (0, 0), (1, 1), (2, 2));
		int score = Play.Find<PazzleScore>().Score;
		Assert.True(score > 0);

		// Cutting the remaining time to one second ends play soon, which leads to the result
		// screen.
		Play.Find<PazzleTime>().ChangeGameSec(1);
		SceneGameResult result = Play.Find<SceneGameResult>();
		Assert.True(Play.Until(() => result.CountTotal.GetComponent<UILabel>().text == score.ToString(), 600));
		Assert.True(Play.Until(() => result.SpriteJudge.gameObject.activeSelf, 300));
		// The score from one short chain is below the clear score, so the judge shows failure.
		Assert.Equal("RST_failed", result.SpriteJudge.spriteName);

		// Taps repeat until the scene changes, because the result screen may ignore taps while it
		// is still counting up.
		Assert.True(Play.Until(() =>
		{
			Input.SetPointer(true, new Vector2(320, 500));
			Play.Frames(1);
			Input.SetPointer(false, new Vector2(320, 500));
			Play.Frames(1);
			return Play.Scene == "PazzleMenu";
		}, 600));
	}

	[Fact]
	public void OfflineAClearEndsWithTheClearBonusAndItsOkOpensThePanel()
	{
		StartStage();
		// Adding the clear score makes this a clear. Offline, the rank-up, first-gift and
		// clear-bonus panels then come in that order, each after the previous OK.
		Play.Find<PazzleScore>().AddScore(PazzleData.ClearScore);
		Play.Find<PazzleTime>().ChangeGameSec(1);
		SceneGameResult result = Play.Find<SceneGameResult>();
		Assert.True(Play.Until(() => result.RootRankUp.activeInHierarchy, 1500));
		result.PushOkRankUp();
		Assert.True(Play.Until(() => result.RootFirstGift.activeInHierarchy));
		result.PushOkGift();
		Assert.True(Play.Until(() => result.RootClearBonus.activeInHierarchy));
		result.PushOkClearBonus();
		Assert.True(Play.Until(() => Play.Scene == "OpenPanel"));
	}

	[Fact]
	public void ChainsEraseFromTheMinimumAndRefillTheirColumns()
	{
		PazzleBlockRoot root = StartStage();
		PazzleScore score = Play.Find<PazzleScore>();
		PazzleBlock above = At(root, 1, 0);

		// The erase minimum lets two diagonal tiles form a chain. Erasing (1,1) drops the tile
		// above it, from (1,0), into row 1.
		Trace(root, (0, 0), (1, 1));
		Assert.True(score.Score > 0);
		Assert.Equal(1, above.Py);
		// Thirty distinct positions after the refill mean no cell is empty or doubled.
		Assert.Equal(30, root.List.Select(b => b.Px * 10 + b.Py).Distinct().Count());
		Assert.True(Play.Until(() => !root.IsBlockFall(), 300));
		// A row-1 tile rests at 88 × -1 + 50 = -38 once the fall ends.
		Assert.Equal(88f * -1 + 50, above.transform.localPosition.y);

		int before = score.Score;
		Layout(root);
		// Tiles (0,0) and (1,0) have different colours. The trace costs 10 points and leaves (0,0)
		// as LOVELY.
		Trace(root, (0, 0), (1, 0));
		Assert.Equal(before - 10, score.Score);
		Assert.Equal(PazzleBlock.BlockType.LOVELY, At(root, 0, 0).Type);
	}

	[Fact]
	public void AChainOfFiveLeavesABombThatErasesItsNeighbours()
	{
		PazzleBlockRoot root = StartStage();
		PazzleScore score = Play.Find<PazzleScore>();
		// A five-tile chain leaves exactly one bomb, in the last traced cell.
		Trace(root, (0, 0), (1, 1), (2, 2), (3, 3), (4, 4));
		Assert.Equal(PazzleBlock.BlockType.BOMB, At(root, 4, 4).Type);
		Assert.Single(root.List, b => b.Type == PazzleBlock.BlockType.BOMB);

		Assert.True(Play.Until(() => !root.IsBlockFall(), 300));
		int before = score.Score;
		// Tracing the bomb alone erases it and adds the entry at index 5 of the bomb score list.
		Trace(root, (4, 4));
		Assert.Equal(before + score.EraseBombScoreList[5], score.Score);
		Assert.DoesNotContain(root.List, b => b.Type == PazzleBlock.BlockType.BOMB);
	}

	[Fact]
	public void AFullTensionGaugeStartsTheFeverForItsTime()
	{
		PazzleBlockRoot root = StartStage();
		PazzleTensionGauge tension = Play.Find<PazzleTensionGauge>();
		// At 29 the gauge is not yet full; the one extra point starts the fever.
		tension.AddValue(29, false);
		Assert.False(root.IsFever());
		tension.AddValue(1, false);
		Assert.True(root.IsFever());
		Assert.Equal(1, root.FeverCount);
		Assert.True(Play.Find<PazzleFeverCombo>().IsActive());

		// Fever lasts about ten seconds at sixty frames a second: it is still on ten frames short
		// of that, and it ends within 120 frames after.
		Play.Frames(60 * 10 - 10);
		Assert.True(root.IsFever());
		Assert.True(Play.Until(() => !root.IsFever(), 120));
		Assert.False(tension.CheckBonusMode());
	}

	[Fact]
	public void TheClockStopsForASkillAndTimeUpEndsPlay()
	{
		PazzleBlockRoot root = StartStage();
		PazzleTime time = Play.Find<PazzleTime>();
		UILabel sec = Play.Find<PazzlePanelInfo>().LabelGameSec;
		time.ChangeGameSec(3);
		string left = sec.text;
		// A one-second stop holds the clock, so after 50 frames the label still shows the same
		// time.
		time.SetStopSec(1, null);
		Play.Frames(50);
		Assert.True(time.IsStop());
		Assert.Equal(left, sec.text);

		Assert.True(Play.Until(() => !time.IsPlay(), 300));
		Assert.Equal("0", sec.text);
		PazzleBlock first = At(root, 0, 0);
		int score = Play.Find<PazzleScore>().Score;
		// After time up, a trace neither scores nor replaces the tile at (0,0).
		Trace(root, (0, 0), (1, 1));
		Assert.Equal(score, Play.Find<PazzleScore>().Score);
		Assert.Same(first, At(root, 0, 0));
	}

	[Fact]
	public void OnlineTheResultIsSentAndAClearOpensTheNextStage()
	{
		m_server = Play.Serve();
		Play.Start("LoginTest");
		// Sets the story before the entrance opens, so the entrance and the result use this stage.
		Play.LogIn("puzzle");
		PazzleEntrance.StoryId = "stg_01_0101";
		ss_SceneManager mana = Play.Find<ss_SceneManager>();
		mana.LoadSceneRoot("StorySelect");
		Assert.True(Play.Until(() => Play.Scene == "StorySelect" && !mana.IsBusy()));
		mana.LoadSceneNextAdd("PazzleEntrance");
		Assert.True(Play.Until(() => Play.Find<PazzleEntranceStage>() != null));
		// PushNext is repeated because presses are ignored until the view is ready.
		Assert.True(Play.Until(() => { Play.Find<PazzleEntranceStage>()?.PushNext(); return !Play.Find<PazzleEntranceStage>(); }));
		Assert.True(Play.Until(() => { Play.Find<PazzleEntranceTeam>()?.PushNext(); return Play.Scene == "Game"; }));

		Assert.True(Play.Until(() => Play.Find<PazzleTime>() != null && Play.Find<PazzleTime>().IsPlay(), 900));
		net.ResponseMasterGetList master = WebMasterData.Instance.Master;
		string skill = master.masterCard.Find(c => c.id == CharacterData.Instance.GetSelectTeam().Deck[0].CardId).skill_id;
		PazzleCharaDeck deck = Play.Find<PazzleCharaDeck>();
		Assert.Equal(master.masterSkill.Find(s => s.id == skill).name, deck.LabelSkillArray[0].text);
		deck.AddCharge(0, 100000f);
		// The skill stops the clock, so pushing until the clock stops shows the charged skill
		// fired.
		Assert.True(Play.Until(() => { deck.PushDeckChara(deck.ObjectDeckArray[0]); return Play.Find<PazzleTime>().IsStop(); }));

		Play.Find<PazzleScore>().AddScore(PazzleData.ClearScore);
		Play.Find<PazzleTime>().ChangeGameSec(1);
		SceneGameResult result = Play.Find<SceneGameResult>();
		Assert.True(Play.Until(() => result.SpriteJudge.gameObject.activeSelf, 900));
		Assert.Equal("RST_success", result.SpriteJudge.spriteName);
		// After the clear is sent, this stage has state 3 and the next stage is at state 1.
		Assert.Equal(3, UserPrefs.Instance.User.StoryInfo.Find(a => a.storyId == "stg_01_0101").state);
		Assert.Equal(1, UserPrefs.Instance.User.StoryInfo.Find(a => a.storyId == "stg_01_0102").state);

		// Online, the first panel this test waits for is the first gift.
		Assert.True(Play.Until(() => result.RootFirstGift.activeInHierarchy, 600));
		result.PushOkGift();
		Assert.True(Play.Until(() => result.RootClearBonus.activeInHierarchy));
		result.PushOkClearBonus();
		Assert.True(Play.Until(() => Play.Scene == "OpenPanel"));
		Assert.True(Play.Until(() =>
		{
			// Taps at the centre repeat until the open panel gives way to story select.
			Input.SetPointer(true, new Vector2(320, 568));
			Play.Frames(1);
			Input.SetPointer(false, new Vector2(320, 568));
			return Play.Scene == "StorySelect";
		}, 600));
	}

	[Fact]
	public void TheMakingButtonShowsOnceTheGaugesAreFullAfterAPause()
	{
		StartStage();
		PazzleCharaDeck deck = Play.Find<PazzleCharaDeck>();
		Play.Find<PazzleManager>().PushPause();
		Play.Frames(10);
		Play.Find<PazzlePause>().PushClose();
		// The pause is lifted only after its close runs, so the charges wait for that.
		Assert.True(Play.Until(() => !ss_u.GetPause(), 300));
		deck.AddCharge(0, 100000f);
		deck.AddCharge(1, 100000f);
		// Two full gauges are not enough; the making button waits for the third.
		Assert.False(deck.ObjButtonMaking.activeSelf);
		deck.AddCharge(2, 100000f);
		Assert.True(Play.Until(() => deck.ObjButtonMaking.activeSelf, 60));
	}
}

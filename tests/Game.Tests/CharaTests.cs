using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CharaTests
{
	private static CharacterCardData Card(long id, int chara, int level = 1, int power = 0, int luck = 0, int charm = 1)
	{
		return new CharacterCardData { Id = id, CharaId = chara, Level = level, Power = power, Luck = luck, Charm = charm, RareBase = 1 };
	}

	//------------------------------------------------------------
	// Jobs
	//------------------------------------------------------------
	[Fact]
	public void MenuOpensEachScreenAndBackReturns()
	{
		Play.Start("CharaMenu");
		var menu = new List<(Action<SceneCharaMenu>, string)> { (m => m.PushTeam(), "CharaTeam"), (m => m.PushLesson(), "CharaLesson"),
			(m => m.PushEvolution(), "CharaEvolution"), (m => m.PushSale(), "CharaSale"), (m => m.PushList(), "CharaList"), (m => m.PushBook(), "CharaBook") };
		ss_SceneManager mana = Play.Find<ss_SceneManager>();
		foreach (var (push, scene) in menu)
		{
			Assert.True(Play.Until(() => !mana.IsBusy()));
			push(Play.Find<SceneCharaMenu>());
			Assert.True(Play.Until(() => Play.Scene == scene));
			Assert.True(Play.Until(() => mana.LoadSceneBack()));
			Assert.True(Play.Until(() => Play.Scene == "CharaMenu"));
		}
	}

	[Fact]
	public void BookPagesThroughOwnedAndUnownedCards()
	{
		Play.Start("CharaBook");
		Play.Frames(2);
		SceneCharaBook book = Play.Find<SceneCharaBook>();
		Assert.Equal("8/200", book.LabelCount.text);
		book.PushLeft();
		Assert.Equal("17/17", book.LabelPage.text);
		book.PushRight();
		book.PushCard(book.RootCard.transform.GetChild(2).GetComponent<CharacterListObj>());
		Assert.Equal("Chika", book.Status.LabelName.text);
		book.Status.Window.PushBack();
		book.PushRight();
		book.PushCard(book.RootCard.transform.GetChild(0).GetComponent<CharacterListObj>());
		Assert.Equal("2/17", book.LabelPage.text);
		Assert.False(book.Status.gameObject.activeSelf);
	}

	//------------------------------------------------------------
	// Rules
	//------------------------------------------------------------
	[Fact]
	public void LevelsTakeTheNeededExpCarryTheRestAndStopAtTheMax()
	{
		Logined.Instance.IsLogined = false;
		Assert.Equal(100, CharacterCardData.GetNeedExp(2, 1, 100));
		Assert.Equal(250, CharacterCardData.GetNeedExpTotal(3, 1, 100));
		CharacterCardData card = new CharacterCardData { Level = 1, LevelMax = 3, Rare = 1, ExpBase = 100, PowerMin = 100, PowerMax = 300 };
		int rest = 0;
		Assert.Equal(1, card.GetLevelUp(120, ref rest));
		Assert.Equal(20, rest);
		card.AddExp(120);
		Assert.Equal((2, 20, 200, 130), (card.Level, card.Exp, card.Power, card.GetNeedExp()));
		card.AddExp(10000);
		Assert.Equal((3, 300, 0), (card.Level, card.Power, card.GetNeedExp()));
		Assert.Equal(200, CharacterCardData.GetLessonExpSuccess(100, 9));
		CharacterCardData material = Card(5, 7, level: 2);
		material.ExpLesson = 100;
		Assert.Equal((450, 200), (material.GetLessonExp(7, 1), material.GetLessonExp(8, 2)));
	}

	[Fact]
	public void SortsGoBothWaysWithMaterialsLast()
	{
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
		Assert.False(team.EntryTeamChara(w));
		Assert.Equal((600, 60), (team.Power, team.Luck));
		team.ChangeTeamChara(z, 0, 2);
		Assert.Equal(new[] { z, y, x }, team.Deck);
		Assert.Equal(600, team.Power);
		team.ChangeTeamChara(w, 2);
		Assert.Equal((900, 90), (team.Power, team.Luck));
		Assert.False(x.IsEntryTeam(1));
		Assert.True(w.IsEntryTeam(1));
		team.ChangeTeamChara(new CharacterCardData(), 0);
		Assert.Equal(2, team.GetMemberCount());
		team.SetTeamNameAuto();
		Assert.Equal(" ", team.TeamName);
	}
}

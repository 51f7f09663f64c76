using System;
using System.Collections.Generic;
using UnityEngine;
using sspackage;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void RepeatWrapsWithMaxIncluded()
	{
		Assert.Equal(4, ss_u.Repeat(4, 0, 4));
		Assert.Equal(0, ss_u.Repeat(5, 0, 4));
		Assert.Equal(4, ss_u.Repeat(-1, 0, 4));
		Assert.Equal(1, ss_u.Repeat(10, 1, 9));
	}

	[Fact]
	public void RandReachesBothBoundsAndNoMore()
	{
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 1000; i++)
		{
			seen.Add(ss_u.Rand(1, 3));
		}
		Assert.Equal(new HashSet<int> { 1, 2, 3 }, seen);
	}

	[Fact]
	public void ClampiKeepsValueInBounds()
	{
		Assert.Equal(1, ss_u.Clampi(-5, 1, 3));
		Assert.Equal(3, ss_u.Clampi(7, 1, 3));
		Assert.Equal(2, ss_u.Clampi(2, 1, 3));
	}

	[Fact]
	public void UnixtimesAreReadAsJst()
	{
		Assert.Equal(new DateTime(1970, 1, 1, 9, 0, 0), DateTimeHelper.FromUnixtime(0));
		Assert.Equal(1459468800L, DateTimeHelper.ConvertStringDateToUnixtime("2016-04-01 09:00:00"));
		Assert.Equal(1459468800L, DateTimeHelper.GetUnixtime(DateTimeHelper.ConvertStringDate("2016/04/01 09:00:00")));
	}

	[Fact]
	public void RangeHoldsStartButNotEnd()
	{
		DateTime open = new DateTime(2016, 4, 1);
		DateTime close = new DateTime(2016, 4, 8);
		Assert.True(DateTimeHelper.IsInRange(open, open, close));
		Assert.False(DateTimeHelper.IsInRange(close, open, close));
		Assert.False(DateTimeHelper.IsInRange(open.AddSeconds(-1), open, close));
	}

	[Fact]
	public void JstNowFollowsTheServerClock()
	{
		DateTimeHelper.RegisterServerTime(1000000000L);
		long now = DateTimeHelper.GetUnixtime(DateTimeHelper.JstNow());
		DateTimeHelper.RegisterServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		Assert.InRange(now, 1000000000L, 1000000002L);
	}

	[Fact]
	public void CsvReaderReadsItemsLineByLine()
	{
		CsvReader csv = new CsvReader();
		Assert.True(csv.Open(new TextAsset("head\r\n*,120\nB1,,2.5\n")));
		Assert.Equal("head", csv.GetItem<string>());
		Assert.Null(csv.GetItem<string>());
		csv.NextLine();
		Assert.Equal("*", csv.GetItem<string>());
		Assert.Equal(120, csv.GetItem<int>());
		csv.NextLine();
		Assert.Equal("B1", csv.GetItem<string>());
		Assert.Equal(0, csv.GetItem<int>());
		Assert.Equal(2.5f, csv.GetItem<float>());
		csv.NextLine();
		Assert.True(csv.IsEOF());
		Assert.False(csv.Open((TextAsset)null));
	}

	[Fact]
	public void ParserCsvReadsCellsByPosition()
	{
		ss_ParserCsv csv = new ss_ParserCsv();
		csv.Parse("ID,7,,,1\n1,2");
		Assert.Equal(2, csv.GetSizeY());
		Assert.Equal("ID", csv.GetString(0, 0));
		Assert.Equal(1, csv.GetInt(4, 0));
		Assert.Equal(0, csv.GetInt(2, 0));
		Assert.Equal(0, csv.GetInt(5, 1));
	}

	[Fact]
	public void SceneHistoryPushesPopsAndCallsBack()
	{
		Play.Start("CharaMenu");
		Play.Frames(2);
		ss_SceneManager scenes = Play.Find<ss_SceneManager>();
		SceneCharaMenu first = Play.Find<SceneCharaMenu>();
		string ended = null, after = null;
		Assert.True(scenes.LoadSceneNextAdd("Agreement"));
		scenes.SetSceneEndCallback(() => ended = Play.Scene);
		scenes.SetAfterLoadCallback(() => after = Play.Scene);
		Assert.False(scenes.LoadSceneNextAdd("Inquiry"));
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal(("CharaMenu", "Agreement"), (ended, after));

		scenes.LoadSceneNextAdd("HowToPlay");
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal("Agreement", scenes.GetPrevScene());
		Assert.True(scenes.LoadSceneBack(2));
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal("CharaMenu", Play.Scene);
		Assert.NotSame(first, Play.Find<SceneCharaMenu>());
		Assert.False(scenes.LoadSceneBack());

		scenes.LoadSceneNextAdd("Agreement");
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		scenes.LoadSceneRoot("Inquiry");
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal("Inquiry", scenes.GetScene(0));
		Assert.False(scenes.LoadSceneBack());
	}
}

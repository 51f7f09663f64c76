using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rhythm bonus on the chart Music01 (eight notes, one a half second from 4.0 s of the song).</summary>
public class RhythmTests
{
	static float Hit(int note)
	{
		return 4.0f + note * 0.5f;
	}

	/// <summary>Taps frames before the note's hit by the song's time.</summary>
	static void Tap(int note, int early)
	{
		RhythmSound sound = Play.Find<RhythmSound>();
		Assert.True(Play.Until(() => sound.GetPlayTimeBgm(0) >= Hit(note) - early / 60f, 900));
		Input.SetPointer(true, new Vector2(320, 568));
		Play.Frames(1);
		Input.SetPointer(false, new Vector2(320, 568));
	}

	[Fact]
	public void BonusInTheGameHandsItsScoreToTheResult()
	{
		Play.Start("Game");
		Play.Frames(10);
		SceneGameResult result = Play.Find<SceneGameResult>();
		result.SetPresent(new string[0], new int[0]);
		Play.Find<SceneGame>().SetSceneActive("RhythmAction", true);
		for (int i = 0; i < 8; i++)
		{
			Tap(i, 3);
		}
		FieldInfo bonus = typeof(SceneGameResult).GetField("m_bonus", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True(Play.Until(() => (int)bonus.GetValue(result) > 0, 600));
		// 100 a note, +10 % from a combo of 3, +20 % from 6, and the perfect finish bonus of 1000.
		Assert.Equal(1890, (int)bonus.GetValue(result));
		Assert.True(Play.Find<RhythmPart>().FinishBonusPerfect);
	}

	[Theory]
	[InlineData(3, 100)]
	[InlineData(12, 50)]
	[InlineData(20, 0)]
	public void TapsAreJudgedByHowEarlyTheyCome(int early, int score)
	{
		Play.Start("RhythmAction");
		Tap(0, early);
		Assert.Equal(score, Play.Find<RhythmPart>().GetScore());
	}

	[Fact]
	public void FinishBonusFollowsTheShareOfNotesHit()
	{
		Play.Start("RhythmAction");
		Tap(0, 3);
		Tap(1, 3);
		RhythmAction action = Play.Find<RhythmAction>();
		Assert.True(Play.Until(action.IsFinishRhythmAction, 900));
		// Two of eight is 25 %: the 20 % tier adds 100.
		Assert.Equal(300, Play.Find<RhythmPart>().GetScore());
		Assert.False(Play.Find<RhythmPart>().FinishBonusPerfect);
	}
}

/*
 * Drives the scene manager through its history: adding scenes, going back, replacing the root, and
 * refusing a load while one is pending. After each load the test waits with Play.Until until
 * IsBusy clears.
 */
using Xunit;

public class FrameworkTests
{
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
		// The Agreement load is still pending, so this request returns false. The callbacks
		// registered after the first request still fire for it: CharaMenu ends and Agreement
		// loads.
		Assert.False(scenes.LoadSceneNextAdd("Inquiry"));
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal(("CharaMenu", "Agreement"), (ended, after));

		scenes.LoadSceneNextAdd("HowToPlay");
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal("Agreement", scenes.GetPrevScene());
		// The history is CharaMenu, Agreement, HowToPlay, so going back two steps reaches the
		// first scene. That scene is rebuilt as a new object, and no earlier scene is left to go
		// back to.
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

		// With Inquiry as the only scene in history, the test expects this request to leave
		// Inquiry as the current scene.
		scenes.LoadSceneNextAdd("PazzleBeat");
		Assert.True(Play.Until(() => !scenes.IsBusy()));
		Assert.Equal("Inquiry", scenes.GetCurrentScene());
	}
}

using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void BootChecksPermissionAndLoadsTheNextScene()
	{
		Play.Start("Boot");
		Assert.True(Play.Until(() => Play.Scene == "CoLogo", 300));
		Assert.NotNull(Play.Find<ss_SceneManager>());
	}
}

/*
 * Steps a game run through scripted waits and checks the start sequence: the logo fades fully in,
 * the loading image replaces it, then the main menu scene loads with the manager singletons
 * present.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashFadesTheLogoShowsLoadingAndOpensTheMenuKeepingTheManagers()
	{
		using (GameRun run = new GameRun())
		{
			Image logo = run.Get<Image>("LogoImage");
			run.Do("wait 1");
			Assert.True(logo.color.a >= 1f);
			Assert.False(run.Get<Image>("LoadingImage").enabled);
			run.Do("wait 2.5");
			Assert.True(Engine.Find("LoadingImage").activeInHierarchy && run.Get<Image>("LoadingImage").enabled);
			Assert.False(Engine.Find("LogoImage").activeInHierarchy);
			run.Do("wait 3");
			Assert.Equal("MainMenu_Scene", Application.loadedLevelName);
			// The loading image must be gone after the scene change, while the managers checked
			// below still exist.
			Assert.Null(Engine.Find("LoadingImage"));
			Assert.True(SFXManager.Instance && AccountManager.Instance && AchievementManager.Instance && LanguageManager.Instance);
			Assert.True(UnityAnalyticsIntegration.Instance && Engine.Find("KamcordManager") != null);
		}
	}
}

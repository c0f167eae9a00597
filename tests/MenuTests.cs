/*
 * Walks the menu, the lobby, achievements, languages, sound, scenery, analytics and level loading
 * through GameRun sessions and checks the scenes, UI state and managers they leave. Helpers read
 * sprite names and hierarchy activity, and Lobby leads from the splash into a lobby with its help
 * closed. Tests that need persistence give a second run the first run's DataDir so saved names,
 * sounds, languages and achievements can be checked. Tests that change global settings such as
 * screen width or static events undo them in finally blocks, so later tests start from the usual
 * values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>Menu, lobby, achievements, languages, sound, scenery, analytics and scene loading.</summary>
public class MenuTests
{
	static string SpriteOf(GameRun run, string name) { return run.Get<Image>(name).sprite.name; }

	/// <summary>
	/// Uses activeInHierarchy, so an object under an inactive parent counts as hidden.
	/// </summary>
	static bool Active(string name) { return Engine.Find(name).activeInHierarchy; }

	/// <summary>From the splash through the menu into a lobby, its first-run help closed.</summary>
	static GameRun Lobby(GameRun run, string button)
	{
		return run.Do("wait 8", "click StartGameButton", "wait 1.1", "click " + button, "wait 0.1", "click ClosePrepareTutorialButton");
	}

	[Fact]
	public void MainMenuButtonsAnswerAfterTheLogoMove()
	{
		using (GameRun run = new GameRun())
		{
			// Clicking Start at 6 s does nothing yet, since the panel is still closed after the
			// click.
			run.Do("wait 6", "click StartGameButton", "wait 1.1");
			Assert.False(Active("ChangeGameStylePanel"));
			Assert.Equal("LogoEnter", SFXManager.Instance.SoundsAudioSource.lastOneShot.name);
			Assert.Equal("v1.0", run.Get<Text>("VersionLable").text);
			Assert.Equal(19, AchievementManager.Instance.AchievementList.Count);
			Assert.True(SFXManager.Instance.LoopSuorceDict["MenuLoop"].isPlaying);

			// A second click after one more second opens the game style panel and stops the menu
			// loop.
			run.Do("wait 1", "click StartGameButton", "wait 1.1");
			Assert.False(SFXManager.Instance.LoopSuorceDict["MenuLoop"].isPlaying);
			Assert.True(Active("ChangeGameStylePanel") && !Active("MainMenuPanel"));
			run.Do("click BackButton", "wait 0.1");
			Assert.True(!Active("ChangeGameStylePanel") && Active("MainMenuPanel"));
			run.Do("click AchievementButton");
			Assert.True(Active("AchievementWindow"));
			run.Do("click CloseAchuevementBatton", "click VKButton", "click FBButton");
			Assert.False(Active("AchievementWindow"));
			Assert.Contains("OpenURL: https://vk.com/", run.Output);
			Assert.Contains("OpenURL: https://www.facebook.com/", run.Output);
			run.Do("key Escape", "wait 1");
			Assert.True(Active("QuitPanel"));
			// The promo button is clicked once the run has waited another 8 s.
			run.Do("click BackToGameButton", "wait 8", "click ButtonOurGame");
			Assert.False(Active("QuitPanel"));
			Assert.StartsWith("Promo", SpriteOf(run, "ImageOurGame"));
			Assert.Contains("OpenURL: market://details?id=com.example.", run.Output);
			run.Do("click MarketButton", "wait 0.1");
			Assert.Equal("Market_Scene", Application.loadedLevelName);
		}
	}

	[Theory]
	[InlineData("OnePlayerButton", "Game_Scene_OnePlayer", AccountManager.GameType.OnePlayerGame)]
	[InlineData("TwoPlayersButton", "Game_Scene_TwoPlayers", AccountManager.GameType.TwoPlayerGame)]
	[InlineData("PlayerWithGoogleButton", "Game_Scene_PlayWithGoogle", AccountManager.GameType.PlayInGoogle)]
	public void GameStyleButtonsSetTheTypeAndLoadTheirScene(string button, string scene, AccountManager.GameType type)
	{
		using (GameRun run = new GameRun())
		{
			// Each game style button sets the game type in AccountManager and loads its own scene.
			run.Do("wait 8", "click StartGameButton", "wait 1.1", "click " + button, "wait 0.1");
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(type, AccountManager.Instance.currentGameType);
		}
	}

	[Fact]
	public void LobbyFiltersNamesStartsTheMatchAndKeepsTheNames()
	{
		string dataDir;
		using (GameRun run = Lobby(new GameRun(), "TwoPlayersButton"))
		{
			dataDir = run.DataDir;
			Assert.Equal("PrepareMusic", SFXManager.Instance.MusicAudioSource.clip.name);
			Assert.Equal("Player1", run.Get<InputField>("Player1NameInputField").text);
			Assert.Equal("Player2", run.Get<InputField>("Player2NameInputField").text);
			// The first name is cut to its first seven letters and the second is rejected
			// entirely, leaving an empty field.
			run.Do("type Player1NameInputField Verylongname", "type Player2NameInputField xxIdIoTxx");
			Assert.Equal("Verylon", run.Get<InputField>("Player1NameInputField").text);
			Assert.Equal("", run.Get<InputField>("Player2NameInputField").text);

			string[] parts = run.Get<PrepareToGameManager>("PrepareGUI").Player1PartsPoints.Select(p => p.PreviewPartImage.sprite.name).ToArray();
			run.Do("click Player1PreviewButton");
			// One preview click changes at least one of player 1's part sprites.
			Assert.NotEqual(parts, run.Get<PrepareToGameManager>("PrepareGUI").Player1PartsPoints.Select(p => p.PreviewPartImage.sprite.name).ToArray());

			run.Do("click Player1StartButton", "click Player2StartButton", "wait 2.1");
			Assert.True(Active("GameGUI") && !Active("PrepareGUI"));
			Assert.Equal("Verylon", run.Get<InputField>("Player1NameLable").text);
			// An empty name goes into the match as "Player2".
			Assert.Equal("Player2", run.Get<InputField>("Player2NameLable").text);
		}
		using (GameRun run = Lobby(new GameRun(dataDir), "TwoPlayersButton"))
		{
			// The name saved by the first run comes back in the second.
			Assert.Equal("Verylon", run.Get<InputField>("Player1NameInputField").text);
			// Escape returns to a menu that still runs.
			run.Do("key Escape", "wait 2", "click StartGameButton", "wait 1.1");
			Assert.True(Active("ChangeGameStylePanel"));
		}
	}

	[Fact]
	public void TheBotReshufflesItsOwnPreview()
	{
		using (GameRun run = Lobby(new GameRun(), "OnePlayerButton"))
		{
			PrepareToGameManager lobby = run.Get<PrepareToGameManager>("PrepareGUI");
			string[] parts = lobby.Player2PartsPoints.Select(p => p.PreviewPartImage.sprite.name).ToArray();
			// Without any click, the bot's preview parts change within 2.1 s.
			run.Do("wait 2.1");
			Assert.NotEqual(parts, lobby.Player2PartsPoints.Select(p => p.PreviewPartImage.sprite.name).ToArray());
		}
	}

	/// <summary>Status after the commands, the timer label, then 2.1 s later: still the lobby, the match, or the menu.</summary>
	[Theory]
	[InlineData("TwoPlayersButton", "click Player1StartButton", "StatusReady", "StatusNone", "lobby")]
	[InlineData("TwoPlayersButton", "click Player1StatusButton,click Player2StartButton", "StatusDecline", "StatusReady", "lobby")]
	[InlineData("TwoPlayersButton", "click Player1StartButton,click Player2StartButton", "StatusReady", "StatusReady", "match")]
	[InlineData("TwoPlayersButton", "click Player1StatusButton,click Player2StatusButton", "StatusDecline", "StatusDecline", "menu")]
	[InlineData("OnePlayerButton", "click Player1StartButton", "StatusReady", "StatusReady", "match")]
	[InlineData("OnePlayerButton", "click Player1StatusButton", "StatusDecline", "StatusDecline", "menu")]
	[InlineData("TwoPlayersButton", "wait 9.5", "StatusNone", "StatusNone", "lobby")]
	[InlineData("TwoPlayersButton", "wait 10.1", "StatusReady", "StatusReady", "match")]
	public void LobbyStatusTable(string button, string commands, string status1, string status2, string then)
	{
		using (GameRun run = Lobby(new GameRun(), button))
		{
			// Commands come comma-separated in one string so each table row stays one line.
			run.Do(commands.Split(','));
			Assert.Equal(status1, SpriteOf(run, "Player1StatusButton"));
			Assert.Equal(status2, SpriteOf(run, "Player2StatusButton"));
			string label = run.Get<Text>("TimeLable").text;
			int seconds;
			// Any number is mapped to "a number", so every countdown value passes; "V" means the
			// match starts and ":(" means a return to the menu.
			Assert.Equal(then == "match" ? "V" : then == "menu" ? ":(" : "a number", int.TryParse(label, out seconds) ? "a number" : label);
			run.Do("wait 1.9");
			// After 1.9 s every case is still in a game scene; the first ten characters are
			// "Game_Scene" for both lobby scenes.
			Assert.Equal("Game_Scene", Application.loadedLevelName.Substring(0, 10));
			run.Do("wait 0.2");
			// 0.2 s later a double decline has gone to the menu, while the other cases stay in
			// their lobby scene.
			Assert.Equal(then == "menu" ? "MainMenu_Scene" : button == "OnePlayerButton" ? "Game_Scene_OnePlayer" : "Game_Scene_TwoPlayers", Application.loadedLevelName);
			// The game GUI is active only when the row expects a match.
			if (then != "menu") Assert.Equal(then == "match", Active("GameGUI"));
		}
	}

	[Fact]
	public void OnePlayerMatchesFinishTheHumansAchievementsShowTheirBannersAndSaveThem()
	{
		string dataDir;
		using (GameRun run = Lobby(new GameRun(), "OnePlayerButton"))
		{
			dataDir = run.DataDir;
			run.Do("click Player1StartButton", "wait 2.5", "click CloseGameTutorialButton");
			AchievementManagerItem fairPlay = AchievementManager.Instance.GetAchievementForIndex("FairPlay");
			// FairPlay is expected in an untouched one-player match; waits up to 120 s by 1 s
			// steps.
			for (int i = 0; i < 120 && !fairPlay.IsDone; i++) run.Do("wait 1");
			Assert.True(fairPlay.IsDone);
			Image banner = run.Get<Image>("AchievementImage");
			float lowest = 400;
			// While the banner queue is not empty, records the lowest banner y and checks that
			// each shown sprite names a finished achievement.
			for (int i = 0; i < 900 && GameAchievementManager.Instance.AllAchievementNeedShow.Count > 0; i++)
			{
				run.Do("wait 0.1");
				lowest = System.Math.Min(lowest, banner.rectTransform.localPosition.y);
				Assert.True(AchievementManager.Instance.GetAchievementForIndex(banner.sprite.name).IsDone);
			}
			// The banner slides down to 300 and goes back to 400 once the queue is empty.
			Assert.Equal(300, lowest);
			run.Do("wait 4");
			Assert.Equal(400, banner.rectTransform.localPosition.y);
			Assert.Empty(GameAchievementManager.Instance.AllAchievementNeedShow);

			AchievementManagerItem firstSteps = AchievementManager.Instance.GetAchievementForIndex("FirstSteps");
			AchievementManagerItem asSteel = AchievementManager.Instance.GetAchievementForIndex("AsSteel");
			Assert.Equal(0, firstSteps.CurrentProgress);
			// Three matches, each won 3 rounds to 0, have to finish both FirstSteps and AsSteel.
			for (int match = 0; match < 3; match++)
			{
				run.Do("click RestartButton", "wait 0.5", "click Player1StartButton");
				MatchTests.WinRounds(run, 3);
				run.Do("wait 2.5");
			}
			Assert.True(firstSteps.IsDone && asSteel.IsDone);
		}
		using (GameRun run = new GameRun(dataDir))
		{
			run.Do("wait 8");
			Assert.True(AchievementManager.Instance.CanHaveAchievementItemsSaves);
			Assert.Equal(19, AchievementManager.Instance.AchievementList.Count);
			AchievementManagerItem fairPlay = AchievementManager.Instance.GetAchievementForIndex("FairPlay");
			// The next run loads FairPlay as finished and not to be shown again.
			Assert.True(fairPlay.IsDone && !fairPlay.NeedShow);
		}
	}

	[Fact]
	public void AchievementRules()
	{
		using (GameRun run = Lobby(new GameRun(), "OnePlayerButton"))
		{
			AchievementManager achievements = AchievementManager.Instance;
			AchievementManagerItem king = achievements.GetAchievementForIndex("KingOfTheRing");
			// One point opens KingOfTheRing; nine more finish it and queue its banner.
			achievements.AddValuesAchievement(king.Index, 1);
			Assert.True(king.IsOpen && !king.IsDone);
			achievements.AddValuesAchievement(king.Index, 9);
			Assert.True(king.IsDone);
			Assert.Contains("KingOfTheRing", GameAchievementManager.Instance.AllAchievementNeedShow);

			AchievementManagerItem yokozuna = achievements.GetAchievementForIndex("Yokozuna");
			// Finishes every achievement but Yokozuna and Loser; Yokozuna stays open until Loser
			// is done too.
			foreach (AchievementManagerItem item in achievements.AchievementList.Where(a => a.Index != "Yokozuna" && a.Index != "Loser"))
				achievements.AddValuesAchievement(item.Index, item.FinalProgress);
			Assert.False(yokozuna.IsDone);
			achievements.AddValuesAchievement("Loser", 1);
			Assert.True(yokozuna.IsDone);
			Assert.Contains("Yokozuna", GameAchievementManager.Instance.AllAchievementNeedShow);

			// After a reset the list still has 19 entries, and progress starts again from zero.
			achievements.ResetItemsValue();
			achievements.AddValuesAchievement(king.Index, 1);
			Assert.Equal(19, achievements.AchievementList.Count);
			Assert.True(king.IsOpen && !king.IsDone && !yokozuna.IsDone && yokozuna.CurrentProgress == 0);
		}
	}

	[Fact]
	public void LanguageCyclesTranslatesAndTheChoiceIsKept()
	{
		string dataDir;
		int heard = 0;
		LanguageManager.LanguageChangedHeader listener = () => heard++;
		using (GameRun run = new GameRun())
		{
			dataDir = run.DataDir;
			LanguageManager.isLanguageChange += listener;
			// The listener is always removed so the static event does not count in later tests.
			try { LanguageManager.Instance.ChangeLang(); }
			finally { LanguageManager.isLanguageChange -= listener; }
			// One ChangeLang call fires the event once and moves from English to Russian.
			Assert.Equal(1, heard);
			Assert.Equal(SystemLanguage.Russian, LanguageManager.Instance.GetCurrentLang().Language);
			// An unknown key comes back unchanged.
			Assert.Equal("NoSuchKey", LanguageManager.Instance.GetTranslateFromIndex("NoSuchKey"));
		}
		using (GameRun run = new GameRun(dataDir))
		{
			run.Do("wait 8", "hold 6.5");
			// The second run starts in Russian, the language saved by the first.
			Assert.Equal("Поделиться", run.Get<Text>("ShowWievLeble").text);
			LanguageManager.Instance.ChangeLang();
			// One more change goes back to English.
			Assert.Equal(SystemLanguage.English, LanguageManager.Instance.GetCurrentLang().Language);
		}
	}

	/// <summary>A manager woken with these settings on the example's languages (English, Russian); saved null: no autosave.</summary>
	[Theory]
	[InlineData(true, SystemLanguage.Russian, false, SystemLanguage.English, null, SystemLanguage.Russian)]
	[InlineData(true, SystemLanguage.German, false, SystemLanguage.English, null, SystemLanguage.English)]
	[InlineData(false, SystemLanguage.English, true, SystemLanguage.Russian, null, SystemLanguage.Russian)]
	[InlineData(false, SystemLanguage.English, true, SystemLanguage.German, null, SystemLanguage.English)]
	[InlineData(true, SystemLanguage.German, true, SystemLanguage.Russian, null, SystemLanguage.Russian)]
	[InlineData(false, SystemLanguage.Russian, false, SystemLanguage.English, "", SystemLanguage.Russian)]
	[InlineData(false, SystemLanguage.German, false, SystemLanguage.English, "", SystemLanguage.English)]
	[InlineData(true, SystemLanguage.English, true, SystemLanguage.English, "Russian", SystemLanguage.Russian)]
	public void LanguageFallbacks(bool device, SystemLanguage system, bool start, SystemLanguage startLanguage, string saved, SystemLanguage expected)
	{
		using (GameRun run = new GameRun())
		{
			Application.systemLanguage = system;
			// An empty saved value still turns autosave on but writes no key.
			if (!string.IsNullOrEmpty(saved)) PlayerPrefs.SetString("SavedGameLanguage", saved);
			GameObject go = new GameObject("Languages");
			// The object starts inactive so all settings are in place before the component wakes
			// on activation.
			go.SetActive(false);
			LanguageManager languages = go.AddComponent<LanguageManager>();
			// The new manager reuses the scene manager's language list, so only the settings
			// differ.
			languages.AllLanguages = LanguageManager.Instance.AllLanguages;
			languages.UseDeviceLanguage = device;
			languages.UseStartLanguage = start;
			languages.StartLanguage = startLanguage;
			// Only a null saved value turns autosave off; "" and "Russian" both turn it on.
			languages.UseAutosaveload = saved != null;
			go.SetActive(true);
			Assert.Equal(expected, languages.GetCurrentLang().Language);
		}
	}

	[Fact]
	public void MusicAndSoundTogglesAreSavedAndRestoredOnTheNextStart()
	{
		string dataDir;
		using (GameRun run = new GameRun())
		{
			dataDir = run.DataDir;
			run.Do("wait 8", "click MusicButton");
			Assert.Equal("MusicOff", SpriteOf(run, "MusicButton"));
			// Turning music off mutes and stops the music source and plays the click sound.
			Assert.True(SFXManager.Instance.MusicAudioSource.mute && !SFXManager.Instance.MusicAudioSource.isPlaying);
			Assert.Equal("Click", SFXManager.Instance.SoundsAudioSource.lastOneShot.name);
		}
		using (GameRun run = new GameRun(dataDir))
		{
			run.Do("wait 8");
			Assert.Equal("MusicOff", SpriteOf(run, "MusicButton"));
			Assert.Equal("SoundOn", SpriteOf(run, "SoundsButton"));
			Assert.False(SFXManager.Instance.MusicEnabled);
			// In the second run sound is turned off and music back on, which the third run has to
			// keep.
			run.Do("click SoundsButton", "click MusicButton");
			Assert.True(SFXManager.Instance.LoopSuorceDict["MenuLoop"].mute);
			Assert.True(SFXManager.Instance.MusicAudioSource.isPlaying);
		}
		using (GameRun run = new GameRun(dataDir))
		{
			run.Do("wait 8");
			Assert.Equal("MusicOn", SpriteOf(run, "MusicButton"));
			Assert.Equal("SoundOff", SpriteOf(run, "SoundsButton"));
			Assert.True(SFXManager.Instance.MusicEnabled && !SFXManager.Instance.SoundEnabled);
			// Sound off keeps the menu loop muted even while music is on.
			Assert.True(SFXManager.Instance.LoopSuorceDict["MenuLoop"].mute);
		}
	}

	[Fact]
	public void CloudsCrossTheSkyOneBackgroundShowsAndTheCameraComesHome()
	{
		try
		{
			using (GameRun run = new GameRun())
			{
				Screen.width = 960;
				while (Application.loadedLevelName != "MainMenu_Scene") Engine.Frame();
				foreach (string point in new[] { "CloudSpawnPoint1", "CloudSpawnPoint2" })
					Engine.Find(point).transform.position = new Vector3(1, 2, 0);
				run.Do("wait 6");
				// With a 960-wide screen the projection's [0, 0] entry is 0.75, to three decimals.
				Assert.Equal(0.75f, Camera.main.projectionMatrix[0, 0], 3);
				bool crossed = false;
				// Up to 400 steps of 0.1 s: when Cloud1 goes from active to inactive it has
				// crossed, and it must be back at its spawn point.
				for (int i = 0; i < 400 && !crossed; i++)
				{
					GameObject cloud = Engine.Find("Cloud1");
					bool was = cloud.activeSelf;
					run.Do("wait 0.1");
					crossed = was && !cloud.activeSelf;
					if (crossed) Assert.Equal(new Vector3(1, 2, 0), cloud.transform.position);
				}
				Assert.True(crossed);

				Screen.width = 1280;
				run.Do("click StartGameButton", "wait 1.1", "click OnePlayerButton", "wait 0.1", "click ClosePrepareTutorialButton");
				// Exactly one of the three backgrounds is active.
				Assert.Equal(1, new[] { "Background1", "Background2", "Background3" }.Count(Active));
				CameraShake.Instance.Shake(0.05f, 0, 0.1f, 0.1f);
				run.Do("wait 0.4");
				// 0.4 s after a shake the camera is still off its rest position of (0, 0, -10).
				Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.localPosition);
				run.Do("wait 0.2");
				// After 0.6 s in all it is back at (0, 0, -10).
				Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.localPosition);
			}
		}
		finally { Screen.width = 1280; }
	}

	[Theory]
	[InlineData(false, "QuitButton")]
	[InlineData(true, "RateButton")]
	public void AnalyticsEventsFollowTheirBuildRules(bool editor, string quitPanelButton)
	{
		using (GameRun run = new GameRun())
		{
			// The editor flag has to be set before the run starts sending events.
			Application.isEditor = editor;
			run.Do("wait 8", "click VKButton", "key Escape", "wait 1", "click " + quitPanelButton);
			string[] sent = Analytics.Sent.Select(e => e.Key).ToArray();
			// The player type event sends "Editor" in the editor and "Build_1.0" otherwise.
			Assert.Equal(editor ? "Editor" : "Build_1.0", Analytics.Sent.First(e => e.Key == "PlayerType:").Value["PlayIn - :"]);
			// In this table the start, social and rate events are sent only with the editor flag,
			// and the quit-type event only without it.
			Assert.Equal(editor, sent.Contains("StartGameDateAndTime"));
			Assert.Equal(editor, sent.Contains("FollowToSocial"));
			Assert.Equal(editor, sent.Contains("UseRateGame"));
			Assert.Equal(!editor, sent.Contains("QuitFromAppType"));
			// Both quit panel buttons, QuitButton and RateButton, request a quit.
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void LevelsLoadAfterTheirWaitOrAtOnce()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 8");
			// With a wait of 1, the scene is still the menu at 0.9 s and the market at 1.1 s.
			LoadLevelOptimal.Instance.LoadLevelAsync("Market_Scene", 1);
			run.Do("wait 0.9");
			Assert.Equal("MainMenu_Scene", Application.loadedLevelName);
			run.Do("wait 0.2");
			Assert.Equal("Market_Scene", Application.loadedLevelName);
			LoadLevelOptimal loader = LoadLevelOptimal.Instance;
			loader.LoadLevelNormal("MainMenu_Scene");
			// LoadLevelNormal reports done right away; the scene changes within 0.1 s.
			Assert.True(loader.LoadIsDone);
			run.Do("wait 0.1");
			Assert.Equal("MainMenu_Scene", Application.loadedLevelName);
		}
	}
}

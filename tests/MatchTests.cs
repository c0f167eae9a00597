/*
 * Plays whole matches in one- and two-player scenes and checks rounds, skills, the bot, pausing
 * and rank and experience. The helpers share GameManager.Instance: Start leads from the splash to
 * a live round, WaitForRound polls until player 1 is active, and TapOut, WinRounds and
 * WaitForScore advance play until the win total changes. Every polling loop has a fixed cap, so a
 * broken game ends in a failed assert rather than a hung test. Shows reads whichever UI component
 * an object has, so one helper can compare sliders, labels and sprites as strings.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The match, skills, the bot, and rank and experience, through the example's scenes.</summary>
public class MatchTests
{
	static GameManager Game { get { return GameManager.Instance; } }

	/// <summary>From the splash to the first round's start (the first-run tutorial closed by its buttons).</summary>
	static GameRun Start(GameRun run, bool bot)
	{
		// In bot mode "wait 0" takes the place of the player 2 start click, so one command list
		// serves both modes.
		run.Do("wait 9", "click StartGameButton", "wait 1.5", "click " + (bot ? "OnePlayerButton" : "TwoPlayersButton"), "wait 3");
		// The lobby help only appears while the tutorial is still needed, so its close button is
		// clicked only then.
		if (AccountManager.Instance.TutorialNeed) run.Do("click ClosePrepareTutorialButton");
		run.Do("click Player1StartButton", bot ? "wait 0" : "click Player2StartButton", "wait 3");
		// The in-game help is only closed when it is showing, which keeps Start usable on runs
		// that already finished the tutorial.
		if (Engine.Find("GameHelpPanel").activeInHierarchy) run.Do("click CloseGameTutorialButton");
		return WaitForRound(run);
	}

	static GameRun WaitForRound(GameRun run)
	{
		// Polls up to 200 times by 0.05 s, about 10 s, for player 1 to become active; the assert
		// fails the test if the round never starts.
		for (int i = 0; i < 200 && !Game.Player1.IsActive; i++) run.Do("wait 0.05");
		Assert.True(Game.Player1.IsActive);
		return run;
	}

	/// <summary>Taps one side's button until a round is scored.</summary>
	static void TapOut(GameRun run, string button)
	{
		int before = Game.Player1Wins + Game.Player2Wins;
		// Stops as soon as the total win count changes, after at most 150 taps; it makes no assert
		// itself, so callers check the score.
		for (int i = 0; i < 150 && Game.Player1Wins + Game.Player2Wins == before; i++) run.Do("tap " + button);
	}

	internal static void WinRounds(GameRun run, int rounds)
	{
		// Each round waits for play to resume before tapping, since taps during a round break
		// would be lost.
		for (int round = 0; round < rounds; round++) TapOut(WaitForRound(run), "PushButtonPlayer1");
	}

	/// <summary>Waits, nobody tapping, until a round is scored.</summary>
	static void WaitForScore(GameRun run)
	{
		int before = Game.Player1Wins + Game.Player2Wins;
		// Polls up to 400 times by 0.1 s, about 40 s, which leaves an idle round time to run out
		// or be lost.
		for (int i = 0; i < 400 && Game.Player1Wins + Game.Player2Wins == before; i++) run.Do("wait 0.1");
	}

	/// <summary>
	/// Checks a Slider first, then a Text, then a SpriteRenderer, and otherwise takes the Image
	/// sprite; an object with none of these throws on the last step.
	/// </summary>
	static string Shows(string name)
	{
		GameObject go = Engine.Find(name);
		Slider slider = go.GetComponent<Slider>();
		// A slider shows as "value/max", for example "1850/1900".
		if (slider != null) return slider.value + "/" + slider.maxValue;
		Text text = go.GetComponent<Text>();
		if (text != null) return text.text;
		SpriteRenderer part = go.GetComponent<SpriteRenderer>();
		return part != null ? part.sprite.name : go.GetComponent<Image>().sprite.name;
	}

	static bool Open(string button) { return Engine.Find(button).GetComponent<Button>().interactable; }

	[Fact]
	public void FirstRunTutorialPausesAndAOnePlayerMatchIsWonByTappingThenPauses()
	{
		using (GameRun run = new GameRun())
		{
			// Escape leaves the help panels' pause alone.
			run.Do("wait 9", "click StartGameButton", "wait 1.5", "click OnePlayerButton", "wait 3", "key Escape");
			Assert.True(Engine.Find("PrepareHelpPanel").activeInHierarchy);
			Assert.Equal(0f, Time.timeScale);
			run.Do("click ClosePrepareTutorialButton", "click Player1StartButton", "wait 3");
			Assert.Equal("StatusReady", Shows("Player2StatusButton"));
			Assert.True(Engine.Find("GameHelpPanel").activeInHierarchy);
			Assert.Equal(0f, Time.timeScale);
			run.Do("key Escape", "click CloseGameTutorialButton");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Engine.Find("PausePanel").activeInHierarchy);
			WaitForRound(run);
			// A new round starts with 30 on the clock.
			Assert.Equal("30", Shows("GameTimeOutImageLable"));

			TapOut(run, "PushButtonPlayer1");
			Assert.Equal("Player1", Shows("WinText"));
			Assert.True(Engine.Find("WinImage").activeInHierarchy);
			run.Do("wait 3.1");
			Assert.False(Engine.Find("WinImage").activeInHierarchy);
			// After the win banner closes, player 1 is back at x = -1.5, compared to two decimals.
			Assert.Equal(-1.5f, Game.Player1.transform.position.x, 2);
			WinRounds(run, 2);
			Assert.Equal(new[] { 3, 0 }, new[] { Game.Player1Wins, Game.Player2Wins });
			Assert.Equal("WinMark", Shows("P1WinImage3"));
			// Time still runs right after the third win; the pause only comes about 2 s later.
			Assert.Equal(1f, Time.timeScale);
			run.Do("wait 2.1");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Engine.Find("PausePanel").activeInHierarchy);
			// Finishing this first match clears the tutorial flag for later runs.
			Assert.False(AccountManager.Instance.TutorialNeed);
		}
	}

	[Fact]
	public void WonMatchExpAnimatesTheSliderIntoTheLastRankWhichIsKeptNextRun()
	{
		string data;
		using (GameRun run = new GameRun())
		{
			data = run.DataDir;
			run.Do("wait 9");
			AccountData account = AccountManager.Instance.myAccountData;
			// Rank 19 with 1850 of 1900 experience: a won match adds 100, giving 1950, so 50
			// carries into rank 20.
			account.SetLevelTo(19);
			account.myExp = 1850;
			Start(run, true);
			Assert.Equal("1850/1900", Shows("LevelExpSlider"));
			WinRounds(run, 3);
			run.Do("wait 3");
			Assert.Equal(new[] { 20, 50 }, new[] { account.CurrentLevelIndex, account.myExp });
			// Just after the match the slider is still animating, so it shows rank 19 with a value
			// between the old 1850 and the 1900 cap.
			Assert.Equal("19", Shows("SliderText"));
			Assert.InRange(Engine.Find("LevelExpSlider").GetComponent<Slider>().value, 1851, 1899);
			run.Do("wait 6");
			// Once the animation ends the slider shows the carried 50 of rank 20's 2000, and the
			// label shows the 100 that was won.
			Assert.Equal(new[] { "50/2000", "20", "Exp 100" }, new[] { Shows("LevelExpSlider"), Shows("SliderText"), Shows("WinExpText") });
		}
		using (GameRun run = new GameRun(data))
		{
			// The next run on the same data starts at rank 20 before any scene is loaded.
			Assert.Equal(20, AccountManager.Instance.myAccountData.currentLevel.index);
			run.Do("wait 9", "click StartGameButton", "wait 1.5", "click OnePlayerButton", "wait 3");
			Assert.Equal("50/2000", Shows("LevelExpSlider"));
			Assert.Equal("20", Shows("SliderText"));
			// Rank 20 is the table's last entry, at zero-based index 19; the fighter's scale and
			// mass come from it.
			PlayerLevel last = AccountManager.Instance.allExpLevels[19];
			Assert.Equal(last.levelScaleMult, Game.Player1.transform.localScale.y);
			Assert.Equal(last.massMult, Game.Player1.GetComponent<Rigidbody2D>().mass);
		}
	}

	[Fact]
	public void SkillOpensAtItsClickCountMakesTerraHeavyAndStillThenRestoresAndReloads()
	{
		using (GameRun run = Start(new GameRun(), false))
		{
			Rigidbody2D body = Game.Player1.GetComponent<Rigidbody2D>();
			string look = Shows("Player1Face_Layer1");
			// Nine taps are one short of the Terra skill's click count, and the tenth opens it;
			// Fire needs more taps.
			run.Do("tap PushButtonPlayer1 9");
			Assert.False(Open("Player1TerraSkillButton"));
			run.Do("tap PushButtonPlayer1");
			Assert.True(Open("Player1TerraSkillButton"));
			Assert.False(Open("Player1FireSkillButton"));

			run.Do("click Player1TerraSkillButton");
			Assert.Equal("Terra_Face_Layer1", Shows("Player1Face_Layer1"));
			// During Terra the fighter has mass 100 and its horizontal velocity is set to zero.
			Assert.Equal(100f, body.mass);
			Assert.Equal(0f, body.velocity.x);
			Assert.False(Open("Player1TerraSkillButton"));
			float x = Game.Player1.transform.position.x;
			run.Do("tap PushButtonPlayer2 20");
			// Twenty taps from the other side may push player 1 back by at most 0.5 and never
			// forward.
			Assert.InRange(Game.Player1.transform.position.x, x - 0.5f, x);
			run.Do("tap PushButtonPlayer1");
			// Tapping during the skill does not reopen the button.
			Assert.False(Open("Player1TerraSkillButton"));
			run.Do("wait 2.5");
			Assert.Equal(look, Shows("Player1Face_Layer1"));
			// After 2.5 s the face, a mass of 1 and the button all come back.
			Assert.Equal(1f, body.mass);
			Assert.True(Open("Player1TerraSkillButton"));
		}
	}

	[Theory]
	[InlineData("Water", 30, 1)]
	[InlineData("Wind", 40, 1)]
	[InlineData("Water", 30, 2)]
	public void WaterAndWindPassThroughReFaceBothFightersAndSwapTheLoseZonesForTheRound(string skill, int clicks, int user)
	{
		using (GameRun run = Start(new GameRun(), false))
		{
			Player one = Game.Player1, two = Game.Player2, skilled = user == 1 ? one : two;
			// Each pass taps both sides once, so both reach the click count (30 for Water, 40 for
			// Wind) and the score stays level.
			for (int i = 0; i < clicks; i++) run.Do("tap PushButtonPlayer1", "tap PushButtonPlayer2");
			run.Do("wait 1", "click Player" + user + skill + "SkillButton");
			Assert.True(skilled.GetComponent<Rigidbody2D>().isKinematic);
			// With user 1, 3 - user is 2: the other side taps while the skilled fighter passes
			// through, kinematic.
			run.Do("tap PushButtonPlayer" + (3 - user), "wait 3.2");
			Assert.True(two.transform.position.x < one.transform.position.x);
			Assert.False(skilled.GetComponent<Rigidbody2D>().isKinematic);
			// After the pass, player 1 faces -1 and player 2 faces +1 in both scale and move
			// direction.
			Assert.Equal(new[] { -1f, -1f, 1f, 1f }, new[] { one.transform.localScale.x, one.MoveVector3.x, two.transform.localScale.x, two.MoveVector3.x });
			// For the rest of the round each fighter's lose zone is the other's.
			Assert.Equal("Player2LoseZone", one.PlayerLoseZone.name);
			Assert.Equal("Player1LoseZone", two.PlayerLoseZone.name);
			Assert.Equal(0, Game.Player1Wins + Game.Player2Wins);

			TapOut(run, "PushButtonPlayer1");
			WaitForRound(run);
			// Once the round is scored the lose zones return to their own sides.
			Assert.Equal("Player1LoseZone", one.PlayerLoseZone.name);
			Assert.Equal("Player2LoseZone", two.PlayerLoseZone.name);
		}
	}

	[Fact]
	public void BotUsesASkillAndPushesAnIdleFighterOut()
	{
		using (GameRun run = Start(new GameRun(), true))
		{
			// In bot mode player 2's push button cannot be pressed.
			Assert.False(Open("PushButtonPlayer2"));
			string skill = null;
			// Taps and waits 1.1 s up to 25 times, and records the bot's skill face the first time
			// it is in a skill.
			for (int i = 0; i < 25 && skill == null; i++)
			{
				run.Do("tap PushButtonPlayer1", "wait 1.1");
				if (Game.Player2.inSkill) skill = Shows("Player2Face_Layer1");
			}
			Assert.Matches("^(Terra|Fire|Water|Wind)_Face_Layer1$", skill);
			Assert.Equal(0, Game.Player1Wins + Game.Player2Wins);
			// Player 1 stops tapping, so the bot is expected to push the idle fighter out and
			// score.
			WaitForScore(run);
			Assert.Equal(new[] { 0, 1 }, new[] { Game.Player1Wins, Game.Player2Wins });
			Assert.Equal("Player2", Shows("WinText"));
		}
	}

	[Fact]
	public void BotCountersPlayerOnesWaterWithFire()
	{
		using (GameRun run = Start(new GameRun(), true))
		{
			PushUIButton botButton = run.Get<PushUIButton>("PushButtonPlayer2");
			// Gives the bot's button 40 clicks so a skill is open before the bot is asked to pick
			// one.
			botButton.AllClickForRaund = 40;
			botButton.ActivateButtonSkill();
			// With player 1 marked as using Water, the bot is expected to answer with Fire.
			Game.Player1.waterSkillEnabled = true;
			// Up to 20 calls to the bot's skill choice, ending as soon as one takes effect.
			for (int i = 0; i < 20 && !Game.Player2.inSkill; i++) Game.Player2.GetComponent<PlayerBot>().PlayerActivateSkill();
			Assert.Equal("Fire_Face_Layer1", Shows("Player2Face_Layer1"));
		}
	}

	[Fact]
	public void RoundsScoreTheSideThatPushedOutTheClockScoresBothSidesAndALatePushOutOnce()
	{
		using (GameRun run = Start(new GameRun(), false))
		{
			TapOut(run, "PushButtonPlayer2");
			Assert.Equal(new[] { 0, 1 }, new[] { Game.Player1Wins, Game.Player2Wins });
			Assert.Equal(new[] { "WinMarkEmpty", "WinMark", "Player2" }, new[] { Shows("P1WinImage1"), Shows("P2WinImage1"), Shows("WinText") });

			WaitForRound(run);
			int idle = 0;
			PushUIButton.clickHeader counter = (index, pressed) => idle++;
			PushUIButton.onClickPushButton += counter;
			// The handler is always removed, even when the wait throws, because the static event
			// would otherwise keep counting in later tests.
			try { run.Do("wait 0.9"); }
			finally { PushUIButton.onClickPushButton -= counter; }
			// With nobody tapping, at most two push events may fire in 0.9 s.
			Assert.InRange(idle, 0, 2);
			TapOut(run, "PushButtonPlayer1");
			Assert.Equal(new[] { 1, 1 }, new[] { Game.Player1Wins, Game.Player2Wins });
			Assert.Equal("Player1", Shows("WinText"));

			WaitForRound(run);
			// After 29 s of a 30 s round nobody has scored yet.
			run.Do("wait 29");
			Assert.Equal(new[] { 1, 1 }, new[] { Game.Player1Wins, Game.Player2Wins });
			run.Do("wait 1.5");
			// A timeout gives each side one win: 1-1 becomes 2-2 with "Dead Heat" and the clock at
			// 0.
			Assert.Equal(new[] { 2, 2 }, new[] { Game.Player1Wins, Game.Player2Wins });
			Assert.Equal(new[] { "Dead Heat", "0", "WinMark", "WinMark" }, new[] { Shows("WinText"), Shows("GameTimeOutImageLable"), Shows("P1WinImage2"), Shows("P2WinImage2") });
			Assert.True(Engine.Find("WinImage").activeInHierarchy);
			run.Do("wait 2.1");
			// After the dead-heat banner time runs again, because nobody has 3 wins.
			Assert.Equal(1f, Time.timeScale);

			WaitForRound(run).Do("wait 29");
			// A push-out with 1 s left is scored once; the clock running out afterwards adds no
			// dead heat, so the score is 3-2 and not 4-3.
			TapOut(run, "PushButtonPlayer1");
			Assert.Equal("1", Shows("GameTimeOutImageLable"));
			run.Do("wait 2.5");
			Assert.Equal(new[] { 3, 2 }, new[] { Game.Player1Wins, Game.Player2Wins });
			Assert.Equal(new[] { "Player1", "0" }, new[] { Shows("WinText"), Shows("GameTimeOutImageLable") });
			// Player 1's third win ends the match and pauses the game.
			Assert.Equal(0f, Time.timeScale);
		}
	}

	[Fact]
	public void MatchEndsAtTheOtherSidesWinCountPausedWithoutExp()
	{
		using (GameRun run = Start(new GameRun(), true))
		{
			// Three idle rounds, each lost to the bot, give the bot its 3 wins.
			for (int round = 0; round < 3; round++) WaitForScore(WaitForRound(run));
			Assert.Equal(new[] { 0, 3 }, new[] { Game.Player1Wins, Game.Player2Wins });
			run.Do("wait 5");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Engine.Find("PausePanel").activeInHierarchy);
			// A lost match shows no experience and adds none: experience stays 0 and the slider
			// shows rank 1's 0/100.
			Assert.False(Engine.Find("WinExpText").activeInHierarchy);
			Assert.Equal(0, AccountManager.Instance.myAccountData.myExp);
			Assert.Equal("0/100", Shows("LevelExpSlider"));
		}
	}

	[Fact]
	public void PauseMusicSoundRestartAndMenuButtonsAct()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 9", "click MusicButton");
			// Clearing the tutorial flag makes Start skip both help panels.
			AccountManager.Instance.TutorialNeed = false;
			Start(run, false);
			Assert.Equal("MusicOff", Shows("MusicButton"));
			string clock = Shows("GameTimeOutImageLable");
			run.Do("click PauseButton", "wait 2");
			Assert.Equal(0f, Time.timeScale);
			// While paused for 2 s the clock label does not change.
			Assert.Equal(clock, Shows("GameTimeOutImageLable"));
			run.Do("click PauseButton");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Engine.Find("PausePanel").activeInHierarchy);
			run.Do("key Escape");
			Assert.True(Time.timeScale == 0f && Engine.Find("PausePanel").activeInHierarchy);
			// The second Escape resumes play; the assert comes 2.5 s later, after time runs again.
			run.Do("key Escape", "wait 2.5");
			Assert.True(Time.timeScale == 1f && !Engine.Find("PausePanel").activeInHierarchy);

			run.Do("click PauseButton", "click SoundButton", "click MusicButton");
			Assert.Equal(new[] { "SoundOff", "MusicOn" }, new[] { Shows("SoundButton"), Shows("MusicButton") });
			run.Do("click RestartButton", "wait 0.1");
			// Restart goes back to the lobby with time running again.
			Assert.Equal(1f, Time.timeScale);
			Assert.True(Engine.Find("PrepareGUI").activeInHierarchy);
			run.Do("click Player1StartButton", "click Player2StartButton");
			WaitForRound(run).Do("click PauseButton", "click GoToMenuButton", "wait 3");
			// Leaving from the pause menu resets time to 1 before the menu scene loads.
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("MainMenu_Scene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void SetLevelToAndLevelDecrementFollowTheTableOrShowTheNotEnoughPanel()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 9");
			AccountData account = AccountManager.Instance.myAccountData;
			Assert.Equal(1, account.currentLevel.index);
			account.SetLevelTo(5);
			PlayerLevel fifth = AccountManager.Instance.allExpLevels[4];
			// SetLevelTo(5) takes scale and mass from allExpLevels[4], the fifth entry counting
			// from zero.
			Assert.Equal(new[] { 5f, fifth.levelScaleMult, fifth.massMult }, new[] { account.currentLevel.index, account.myScaleMult, account.massMult });
			account.SetLevelTo(21);
			// 21 is beyond the table, so the level stays at 5.
			Assert.Equal(5, account.CurrentLevelIndex);
			account.LevelDecrement(2);
			Assert.Equal(3, account.currentLevel.index);
			// 3 minus 3 would be 0, so both level fields stop at 1.
			account.LevelDecrement(3);
			Assert.Equal(new[] { 1, 1 }, new[] { account.CurrentLevelIndex, account.currentLevel.index });
			// At level 1 there is nothing left to take, so the level stays and the "not enough"
			// panel opens.
			account.LevelDecrement(2);
			Assert.Equal(1, account.CurrentLevelIndex);
			Assert.True(Engine.Find("NotEnoughPanel").activeInHierarchy);
			run.Do("click NoButton");
			Assert.False(Engine.Find("NotEnoughPanel").activeInHierarchy);

			run.Do("click StartGameButton", "wait 1.5", "click TwoPlayersButton", "wait 3");
			// In a match scene the same call opens GameManager's own panel.
			account.LevelDecrement(2);
			Assert.True(Engine.Find("NotEnoughPanel").activeInHierarchy);
			Assert.True(GameManager.Instance.NotEnoughPanel.activeSelf);
		}
	}

	[Fact]
	public void AddExpSliderCarriesTheRestAcrossRanksAndAccumulatesAtTheLast()
	{
		using (GameRun run = new GameRun())
		{
			AccountData account = AccountManager.Instance.myAccountData;
			// 350 from level 1: 100 goes to level 2, 200 to level 3, and 50 is left.
			account.AddExp(350);
			Assert.Equal(new[] { 3, 50 }, new[] { account.currentLevel.index, account.myExp });
			// 50 plus 249 is 299, still under level 3's threshold.
			account.AddExp(249);
			Assert.Equal(new[] { 3, 299 }, new[] { account.currentLevel.index, account.myExp });
			account.SetLevelTo(19);
			// SetLevelTo keeps the 299: 299 + 5000 = 5299, less rank 19's 1900, gives 3399 at the
			// last rank.
			account.AddExp(5000);
			Assert.Equal(new[] { 20, 3399 }, new[] { account.currentLevel.index, account.myExp });
			account.AddExp(100);
			// At the last rank experience only accumulates: 3399 + 100 = 3499.
			Assert.Equal(new[] { 20, 3499 }, new[] { account.currentLevel.index, account.myExp });
		}
	}
}

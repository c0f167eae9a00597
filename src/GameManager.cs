/*
 * Runs a two-fighter match of repeated rounds, along with its menus. Start wires the pause,
 * restart, menu, sound and tutorial buttons and scales the fighters from account data. A round
 * then runs StartGame or RestartFight, then StartNewGame, a countdown, and active play under a
 * round clock. A round ends through LosePlayer or, when the clock runs out, through DeadHeat; both
 * lead to ChackFinishGame, which either schedules the next round or closes the match with
 * achievements, experience and a pause. Pause is one shared toggle, and other scripts reach the
 * manager through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Game;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it is ready before any scene object's Start reads it.
	/// </summary>
	public static GameManager Instance;

	[Header ("Game GUI")]
	public GameObject PrepareGUI;
	public GameObject GameGUI;
	public Image GameTimeOutImage;
	public Text GameTimeOutImageLable;
	/// <summary>
	/// Seconds left on the round clock at its last tick; ChackFinishGame reads it for the "Wow!"
	/// achievement.
	/// </summary>
	float leftTime;

	public Image WinImage;
	public Text WinText;
	public Image PausePanel;
	public Button PauseButton;
	public Button RestartButton;
	public Button GoToMenuButton;
	[Space (10)]
	public Text RestartButtonText;
	public Text GoToMenuButtonText;

	public GameObject NotEnoughPanel;
	public Button YesButton;
	public Button NoButton;

	public Slider LevelExpSlider;
	public Text SliderText;
	public GameObject WinExpText;

	[Header ("Help Panel")]
	[Space (10)]
	public GameObject PrepareHelpPanel;
	public Button PrepareTutorialButton;
	public Button ClosePrepareTutorialButton;

	[Header ("Help Panel")]
	[Space (10)]
	public GameObject GameHelpPanel;
	public GameObject WEBGameHelpPanel;
	public Button CloseWEBGameTutorialButton;
	public Button GameTutorialButton;
	public Button CloseGameTutorialButton;
	[Range (0, 1)]
	public float BackgroundVolumeTutorial;
	/// <summary>
	/// Music volume captured at the end of Start; closing either help panel fades back up to it.
	/// </summary>
	float StartVolume;
	AudioSource BackMusic;

	[Header ("Settings Button")]
	[Space (10)]
	public Button MusicButton;
	public Sprite MusicEnabledSprite;
	public Sprite MusicDisabledSprite;
	[Space(10)]
	public Button SoundButton;
	public Sprite SoundEnabledSprite;
	public Sprite SoundDisabledSprite;


	[Header ("Sound FX")]
	[Space (10)]
	public AudioClip StarGongAudio;
	public AudioClip WinAudio;
	public AudioClip LossAudio;
	public AudioClip FightBackgroundMusic;
	/// <summary>
	/// One flag for every pause source; PauseGame flips it, so each pause must be matched by
	/// exactly one more call to resume.
	/// </summary>
	bool isPause = false;

	[Header ("Player")]
	public float RoundTime = 30f;
	public bool SliderIsActiv = true;


	[Space (10)]
	public Player Player1;
	public int Player1Wins;

	[Header ("Player")]
	[Space (10)]
	public Player Player2;
	public int Player2Wins;

	[Header ("P1/2, Win/Lose")]
	[Space (10)]
	public Sprite P1Sprite;
	public Sprite P2Sprite;
	public Sprite WinSprite;
	public Sprite LoseSprite;

	[Header ("Game Timer")]
	public Text GameTimeOutLable;
	[Space (10)]
	public float WaitBeforeGame = 3f;

	/// <summary>
	/// A match ends when a win count equals its array's length, so with five entries it ends on the
	/// fifth round win; each win lights the image at index wins − 1.
	/// </summary>
	public Image[] P1WinImages = new Image[5];
	public Image[] P2WinImages = new Image[5];
	public string Player1Name;
	public string Player2Name;

	public bool StartAllClickPushButAdd = false;
	public PushUIButton[] _pushButtons;

	void Awake () {
		Instance = this;
	}

	void Start () {
		CheckForTutorial ();
		InitNotEnoughPanel ();
		PlayersInit ();

		AccountManager.Instance.myAccountData.InitLevelSlider (LevelExpSlider, SliderText);
		if (WinExpText != null) {
			WinExpText.SetActive (false);
		}

		UpdateSoundSprite ();
		UpdateMusicSprite ();
		GameTimeOutImageLable.text = RoundTime.ToString ();
		PauseButton.onClick.AddListener (() => {
			SFXManager.Instance.PlayClick (0.15f);
			PauseGame ();
		});
		RestartButton.onClick.AddListener (() => {
			// Clearing the flag stops a running experience-slider animation at its next step;
			// timeScale is global and survives the scene load, so it is reset in case a pause left
			// it at 0.
			SliderIsActiv = false;
			SFXManager.Instance.PlayClick (0.15f);
			Application.LoadLevel (Application.loadedLevelName);
			Time.timeScale = 1f;
		});
		GoToMenuButton.onClick.AddListener (() => {
			SliderIsActiv = false;
			SFXManager.Instance.PlayClick (0.15f);
			LoadLevelOptimal.Instance.LoadLevelAsync ("MainMenu_Scene", 0);
			Time.timeScale = 1f;
		});

		MusicButton.onClick.AddListener (() => {
			SFXManager.Instance.PlayClick (0.15f);
			SFXManager.Instance.ChangeMusicState ();
			UpdateMusicSprite ();
		});
		SoundButton.onClick.AddListener (() => {
			SFXManager.Instance.PlayClick (0.15f);
			SFXManager.Instance.ChangeSoundState ();
			UpdateSoundSprite ();
		});

		UnityAnalyticsIntegration.Instance.SendLoadedLevel ();
		UnityAnalyticsIntegration.Instance.SendGamePlayType (AccountManager.Instance.currentGameType);


		BackMusic = SFXManager.Instance.MusicAudioSource;
		StartVolume = BackMusic.volume;
		Screen.fullScreen = true;
	}

	void SetBackgroundMusicVolume (float v, bool a) {
		StartCoroutine (SetBackgroundVolumeTo (v, a));
	}

	/// <summary>
	/// Steps the music by 0.01 every 0.025 s of real time, so fades also run while paused. Each
	/// step comes after the check, so the volume ends up to one step past the target: fading 1.0
	/// down to 0.3 takes about 71 steps, roughly 1.8 s.
	/// </summary>
	IEnumerator SetBackgroundVolumeTo (float vol, bool augment) {
		if (augment) {
			while (BackMusic.volume <= vol) {
				yield return StartCoroutine (WaitForRealTime (0.025f));
				BackMusic.volume += 0.01f;
			}
		}
		else {
			while (BackMusic.volume >= vol) {
				yield return StartCoroutine (WaitForRealTime (0.025f));
				BackMusic.volume -= 0.01f;
			}
		}
	}

	/// <summary>
	/// Waits on realtimeSinceStartup, which ignores Time.timeScale, so it finishes even at
	/// timeScale 0; the outer loop runs only once.
	/// </summary>
	public static IEnumerator WaitForRealTime(float delay)
	{
		while(true)
		{
			float pauseEndTime = Time.realtimeSinceStartup + delay;
			while(Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
			break;
		}
	}

	public void CheckForTutorial () {
		// On a first visit both help panels open over a paused scene; the in-game help close
		// button later undoes that pause.
		if (AccountManager.Instance.TutorialNeed) {
			PrepareHelpPanel.SetActive (true);
			GameHelpPanel.SetActive (true);
			PauseGame ();
		}

		// PauseGame toggles, so opening this panel pauses and its close button resumes, with the
		// music fading down and back.
		PrepareTutorialButton.onClick.AddListener (() => {
			PauseGame ();
			SetBackgroundMusicVolume (BackgroundVolumeTutorial, false);
			PrepareHelpPanel.SetActive (true);
		});

		ClosePrepareTutorialButton.onClick.AddListener (() => {
			PauseGame ();
			SetBackgroundMusicVolume (StartVolume, true);
			PrepareHelpPanel.SetActive (false);
		});

		// This button fades the music but leaves pause alone; StartNewGame pauses if a help panel
		// is still open when a round begins.
		GameTutorialButton.onClick.AddListener (() => {
			SetBackgroundMusicVolume (BackgroundVolumeTutorial, false);
			GameHelpPanel.SetActive (true);
		});

		CloseGameTutorialButton.onClick.AddListener (() => {
			SetBackgroundMusicVolume (StartVolume, true);
			GameHelpPanel.SetActive (false);
			// Only on the first visit: cancels the pause from CheckForTutorial, hides the pause
			// panel it showed, and clears the flag so this branch runs once.
			if (AccountManager.Instance.TutorialNeed) {
				PauseGame ();
				PausePanel.gameObject.SetActive (false);
				AccountManager.Instance.TutorialNeed = false;
			}
		});

		CloseWEBGameTutorialButton.onClick.AddListener (() => {
			SetBackgroundMusicVolume (StartVolume, true);
			WEBGameHelpPanel.SetActive (false);
			if (AccountManager.Instance.TutorialNeed) {
				PauseGame ();
				PausePanel.gameObject.SetActive (false);
				AccountManager.Instance.TutorialNeed = false;
			}
		});
	}



	public void InitNotEnoughPanel () {
		NotEnoughPanel.SetActive (false);
		NoButton.onClick.AddListener (() => {
			NotEnoughPanel.SetActive (false);
		});
	}

	public void UpdateMusicSprite () {
		MusicButton.image.sprite = SFXManager.Instance.MusicEnabled ? MusicEnabledSprite : MusicDisabledSprite;
	}

	public void UpdateSoundSprite () {
		SoundButton.image.sprite = SFXManager.Instance.SoundEnabled ? SoundEnabledSprite : SoundDisabledSprite;
	}

	public void StartGame (float waitTime = 0) {
		SFXManager.Instance.ChangeBackgroundMusicTo (FightBackgroundMusic, SFXManager.Instance.MusicAudioSource.volume);
		Player1.NameLable.text = Player1Name;
		Player2.NameLable.text = Player2Name;

		StartCoroutine (StartNewGame (waitTime));
	}

	public void PlayersInit () {

		// Player1's account multipliers. In a two-player game Player2 gets the same size with x
		// negated, mirroring it horizontally, and the same mass factor; otherwise only Player1
		// changes. z is forced to 0.
		float p1Scale = AccountManager.Instance.myAccountData.myScaleMult;
		float p1Mass = AccountManager.Instance.myAccountData.massMult;

		if (AccountManager.Instance.currentGameType != AccountManager.GameType.TwoPlayerGame) {
			Vector3 p1CurrentScale = Player1.transform.localScale;
			Player1.transform.localScale = new Vector3 (p1CurrentScale.x * p1Scale, p1CurrentScale.y * p1Scale, 0);
			Player1.GetComponent<Rigidbody2D> ().mass *= p1Mass;
		}
		else {
			Vector3 p1CurrentScale = Player1.transform.localScale;
			Player2.transform.localScale = new Vector3 (-p1CurrentScale.x * p1Scale, p1CurrentScale.y * p1Scale, 0);
			Player1.transform.localScale = new Vector3 (p1CurrentScale.x * p1Scale, p1CurrentScale.y * p1Scale, 0);

			Player1.GetComponent<Rigidbody2D> ().mass *= p1Mass;
			Player2.GetComponent<Rigidbody2D> ().mass *= p1Mass;
		}
	}

	/// <summary>
	/// One round: load fighter parts, wait in scaled time, show the fight GUI, run the countdown,
	/// then activate the fighters and the bot when one plays. RestartFight also enters here.
	/// </summary>
	IEnumerator StartNewGame (float waitTime = 0) {
		Player1.GetComponent<PlayerPartsController> ().LoadPlayerParts ();
		Player2.GetComponent<PlayerPartsController> ().LoadPlayerParts ();

		yield return new WaitForSeconds (waitTime);
		GameGUI.SetActive (true);
		if (GameHelpPanel.activeInHierarchy || WEBGameHelpPanel.activeInHierarchy) {
			PauseGame ();
		}
		PrepareGUI.SetActive (false);
		PrepareTutorialButton.gameObject.SetActive (false);
		Player1.SetPlayerNameTo (Player1Name);
		Player2.SetPlayerNameTo (Player2Name);

		GameTimeOutImageLable.text = RoundTime.ToString ();


		// Yields until the countdown finishes; the round clock it starts runs on its own.
		yield return StartCoroutine (WaitAndStartGame (WaitBeforeGame));

		if (PrepareToGameManager.Instance.PlayWithBot)
			Player2.GetComponent<PlayerBot> ().BotActions ();

		ActivateGame ();
	}

	IEnumerator WaitAndStartGame (float waitTime) {
		// Truncated to whole seconds, so 3.7 shows 3, 2, 1, 0 over three seconds.
		int t = (int)waitTime;
		GameTimeOutImage.gameObject.SetActive (true);
		GameTimeOutLable.text = t.ToString ();
		while (t > 0) {

			yield return new WaitForSeconds (1);
			t--;

			GameTimeOutLable.text = t.ToString ();
		}

		SFXManager.Instance.PlaySound (StarGongAudio, 1f);
		GameTimeOutImage.gameObject.SetActive (false);

		// Not yielded, so StartNewGame resumes and activates the fighters while the clock runs.
		StartCoroutine (StartTimeOutTimer (RoundTime));
		StartAllClickPushButAdd = true;
	}

	/// <summary>
	/// Uses scaled time, so the round clock stops while paused. When it reaches zero in a round not
	/// yet decided by a push-out (both fighters still active), the round is scored as a draw.
	/// </summary>
	IEnumerator StartTimeOutTimer (float p) {
		while (p > 0) {

			yield return new WaitForSeconds (1);
			p--;
			leftTime = p;

			GameTimeOutImageLable.text = p.ToString ();
		}
		// Both fighters inactive means LosePlayer already ended the round, so the clock simply
		// stops.
		if (!Player1.IsActive && !Player2.IsActive)
			yield break;

		Player1.IsActive = false;
		Player2.IsActive = false;

		// Two restarts can now be pending, this one and the one ChackFinishGame schedules;
		// whichever fires first calls StopAllCoroutines and cancels the other.
		StartCoroutine (WaitAndRestartFight ());
		DeadHeat ();
	}

	void PauseGame () {
		isPause = !isPause;
		Time.timeScale = isPause ? 0 : 1;
		UpdateSoundSprite ();
		UpdateMusicSprite ();
		PausePanel.gameObject.SetActive (isPause);
	}

	void ActivateGame () {

		Player1.IsActive = true;
		Player2.IsActive = true;
	}

	/// <summary>
	/// Index 1 means Player1 lost and Player2 scores, and 2 means the reverse. Any other index
	/// scores nobody but still ends the round and shows the win image with its old text.
	/// </summary>
	public void LosePlayer (int losePlayerIndex) {
		
		Debug.Log("LosePlayer:"+losePlayerIndex);



		if (losePlayerIndex == 1) {
			Player2Wins++;
			P2WinImages [Player2Wins - 1].sprite = WinSprite;
			Player2.WinAction ();
			Player1.LoseAction ();
			SFXManager.Instance.PlaySound (LossAudio, 0.5f);
		}
		else if (losePlayerIndex == 2) {
			Player1Wins++;
			P1WinImages [Player1Wins - 1].sprite = WinSprite;
			Player1.WinAction ();
			Player2.LoseAction ();
			SFXManager.Instance.PlaySound (WinAudio, 0.5f);
		}

		Player1.IsActive = false;
		Player2.IsActive = false;

		if (losePlayerIndex == 1) {
			WinText.text = Player2.NameLable.text;
		}
		else if (losePlayerIndex == 2) {
			WinText.text = Player1.NameLable.text;
		}

		WinImage.gameObject.SetActive (true);

		ChackFinishGame ();
	}



	/// <summary>
	/// Runs after every scored round. The match ends when either win count reaches its image count;
	/// achievements are checked only outside two-player games, and the game pauses 2 s later.
	/// Otherwise the next round restarts after 3 s.
	/// </summary>
	void ChackFinishGame () {
		
		StartCoroutine (WaitAndAddExp ());

		if (Player1Wins ==  P1WinImages.Length || Player2Wins == P2WinImages.Length) {
			if (AccountManager.Instance.currentGameType != AccountManager.GameType.TwoPlayerGame) {

				if (Player1Wins ==  P1WinImages.Length) {

					if (Player2.ItsBot) {
						AchievementManagerItem tA = AchievementManager.Instance.GetAchievementForIndex ("Walkover");
						if (!tA.IsDone)
							AchievementManager.Instance.AddValuesAchievement (tA.Index, 1);
					}

					Player1.CheckAchievement (true);
				}
				else {
					Player1.CheckAchievement (false);
				}


				if (!Player2.ItsBot && Player2Wins ==  P2WinImages.Length) {
					Player2.CheckAchievement (true);
				}
				else if (!Player2.ItsBot) {
					Player2.CheckAchievement (false);
				}

				// Wow! is awarded for a match between two non-bot fighters whose last round ended
				// with at least 20 s left; with RoundTime 30, that means within the first 10 s.
				if (!Player1.ItsBot && !Player2.ItsBot && leftTime >= 20) {
					AchievementManagerItem tA = AchievementManager.Instance.GetAchievementForIndex ("Wow!");
					if (!tA.IsDone)
						AchievementManager.Instance.AddValuesAchievement (tA.Index, 1);
				}
			}
			StartCoroutine (WaitAndPauseGame ());
		}
		else {
			StartCoroutine (WaitAndRestartFight (3f));
		}
	}

	/// <summary>
	/// Started after every round but only acts on a match Player1 won. The level index is read
	/// before the 2.01 s real-time wait, so the slider animates from the old level; real time keeps
	/// the wait running after the match-end pause stops scaled time.
	/// </summary>
	IEnumerator WaitAndAddExp () {
		AccountManager am = AccountManager.Instance;
		int IndexStartLevel = am.myAccountData.currentLevel.index;
		yield return StartCoroutine (WaitForRealTime (2.01f));
		if (Player1Wins == P1WinImages.Length) {
			AccountManager.Instance.myAccountData.AddExp (100);
			if (WinExpText != null) {
				WinExpText.SetActive (true);
			}

			if (AccountManager.Instance.currentGameType != AccountManager.GameType.TwoPlayerGame)
				StartCoroutine (StartPlaySlider (100, IndexStartLevel));
		}
	}

	/// <summary>
	/// Moves the slider one point per 0.05 s of real time, so 100 points take about 5 s. At 90/100
	/// it rolls over after 10 points, resets to 0 with the next level's expNeeded, and spends the
	/// other 90 there. It stops at a full bar on the last level or when SliderIsActiv is cleared.
	/// </summary>
	IEnumerator StartPlaySlider (int exp, int indexLevel) {
		
		int tempExpSlider = 0;

		AccountData ad = AccountManager.Instance.myAccountData;
		AccountManager aManager = AccountManager.Instance;

		while ((ad.currentLevel.index < aManager.allExpLevels.Count || tempExpSlider <= exp) && Instance.SliderIsActiv) {

			if (tempExpSlider >= exp) break;

			if ( indexLevel == aManager.allExpLevels.Count && LevelExpSlider.value >= LevelExpSlider.maxValue) {
				Instance.SliderIsActiv = false;
				break;
			}

			yield return WaitForRealTime (0.05f);
			LevelExpSlider.value++;
			tempExpSlider++;

			if (LevelExpSlider.value >= LevelExpSlider.maxValue) {

				if (indexLevel == aManager.allExpLevels.Count) {
					Instance.SliderIsActiv = false;
					break;
				}
					
				LevelExpSlider.value = 0;
				indexLevel++;
				indexLevel = Mathf.Clamp (indexLevel, 1, AccountManager.Instance.allExpLevels.Count);
				LevelExpSlider.maxValue = AccountManager.Instance.allExpLevels [indexLevel - 1].expNeeded;
				SliderText.text = indexLevel.ToString ();
			}
		}
	}

	IEnumerator WaitAndRestartFight (float waitTime = 3f) {
		yield return new WaitForSeconds (waitTime);
		RestartFight ();
	}

	void RestartFight () {
		// Cancels the round clock and any pending waits before resetting the fighters and buttons.
		StopAllCoroutines ();
		WinImage.gameObject.SetActive (false);
		Player1.RevertPlayerStartParam ();
		Player2.RevertPlayerStartParam ();
		foreach (PushUIButton t in _pushButtons) {
			t.ResetClicks ();
			t.ActivateButtonSkill ();
		}
		Debug.Log ("Stop");

		StartCoroutine (StartNewGame (1f));
	}

	IEnumerator WaitAndPauseGame () {
		yield return new WaitForSeconds (2f);
		PauseGame ();
	}

	/// <summary>
	/// A draw scores for both sides, so both can reach the match total on the same round.
	/// </summary>
	public void DeadHeat () {
		Player1Wins++;
		P1WinImages [Player1Wins - 1].sprite = WinSprite;
		Player1.WinAction ();

		Player2Wins++;
		P2WinImages [Player2Wins - 1].sprite = WinSprite;
		Player2.WinAction ();
		WinText.text = "Dead Heat";
		WinImage.gameObject.SetActive (true);

		ChackFinishGame ();
	}

	public string GetPlayerName (int playerNumber) {
		return (playerNumber == 1) ? Player1Name : Player2Name;
	}
	void OnApplicationQuit () {
		UnityAnalyticsIntegration.Instance.SendQuitType ("CloseManual");
	}

	void Update () {
		// Each press toggles pause once in a shown match; Update still runs while paused, so Escape
		// also resumes. The lobby and the help panels keep their own pause.
		if (Input.GetKeyDown (KeyCode.Escape) && GameGUI.activeInHierarchy && !GameHelpPanel.activeInHierarchy && !WEBGameHelpPanel.activeInHierarchy) {
			PauseGame ();
		}
	}
}

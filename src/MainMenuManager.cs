/*
 * Drives the main menu scene. Awake subscribes to SFXManager's static music and sound toggles.
 * Start copies the achievement list once, starts the background animation, syncs the toggle
 * sprites, switches to menu music and launches a coroutine that plays the logo animation. That
 * coroutine wires the buttons in InitButtons only afterwards, so clicks in the first 1.5 s do
 * nothing. Start-game and back clicks swap between the main panel and the game-style panel after
 * an animator flag changes. The Escape key opens the quit panel after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenuManager : MonoBehaviour
{
	#region Главные элементы управления

	public static MainMenuManager Instance;

	public Button StartGameButton;

	public Button MarketButton;
	public  Button WebMarketButton;

	[Space (10)]

	public Button MusicButton;

	public Sprite MusicEnabledSprite;

	public Sprite MusicDisabledSprite;

	public Button SoundsButton;

	public Sprite SoundEnabledSprite;

	public Sprite SoundDisabledSprite;

	[Space(10)]

	public Button VKButton;

	public Button FBButton;

	[Space(10)]

	public Animator LogoAnimator;

	public Animator BackgroundAnimator;

	public Animator BigSumoAnimator;

	[Space(10)]

	public GameObject MainMenuPanel;

	public GameObject ChangeGameStylePanel;

	public GameObject NotEnoughPanel;

	[Space(10)]

	public Button OnePlayerButton;

	public Button TwoPlayersButton;

	public Button PlayerWithGoogleButton;

	public Button BackButton;

	public Button YesButton;

	public Button NoButton;

	[Space (10)]

	public Text OnePlayerButtonText;

	public Text TwoPlayersButtonText;

	public Text PlayerWithGoogleButtonText;

	public Text BackButtonText;

	public Text RateButtonText;

	public Text QuitButtonText;

	public Text RateText;

	[Space(10)]

	public GameObject QuitPanel;

	public Button RateButton;

	public Button QuitButton;

	public Button BackToGameButton;

	[Space(10)]

	public AudioClip MenuBackgroundMusic;

	#endregion

	public Button AchievementButton;

	public Button CloseAchuevementBatton;

	public GameObject AchievementWindow;


	#region Инициализация

	private void Awake () 
	{
		Instance = this;

		// These events are static, so the handlers are removed in OnDestroy; otherwise they would
		// keep updating destroyed buttons.
		SFXManager.IsMusicEnabledChange += SFXManager_IsMusicEnabledChange;

		SFXManager.IsSoundEnabledChange += SFXManager_IsSoundEnabledChange;
	}

	// Use this for initialization
	void Start () 
	{
		InitNotEnoughPanel();


		// The flag makes the copy happen only once: on a return to this scene it is already true,
		// and the same achievements are not added again.
		if(AchievementManager.Instance.CanHaveAchievementItemsSaves == false)
		{
			// FindObjectsOfTypeAll also returns inactive objects, so achievements on hidden panels
			// are copied too.
			AchievementItem[] items = (AchievementItem[])Resources.FindObjectsOfTypeAll(typeof(AchievementItem));
			foreach(var item in items)
			{
				


				Debug.Log ("befor");
				AchievementManager.Instance.AchievementList.Add(new AchievementManagerItem(item.Index, 
				                                                                           item.OpenAchievementImage.name, 
				                                                                           item.FinalProgressAchievement, 
				                                                                           item.CurrentProgressParameter, 
				                                                                           item.IsOpen,
				                                                                           item.AchievementType));
				
				
				Debug.Log ("After");

			}

			AchievementManager.Instance.CanHaveAchievementItemsSaves = true;
		}


		BackgroundAnimator.Play("BackgroundMove");

		StartCoroutine(WaitAndPlayLogoMove());

		// The handlers are called once by hand so the sprites match the current settings before
		// any change event arrives.
		SFXManager_IsSoundEnabledChange (SFXManager.Instance.SoundEnabled);

		SFXManager_IsMusicEnabledChange (SFXManager.Instance.MusicEnabled);

		// Music is switched only when a clip with a different name is loaded, and the current
		// volume is kept; when the menu track is already loaded the call is skipped.
		if(SFXManager.Instance.MusicAudioSource.clip.name != MenuBackgroundMusic.name)
		{

			SFXManager.Instance.ChangeBackgroundMusicTo(MenuBackgroundMusic, SFXManager.Instance.MusicAudioSource.volume);

		}
	}

	/// <summary>
	/// Hides the panel and makes the No button hide it; each call adds one more listener.
	/// </summary>
	public void InitNotEnoughPanel()
	{
		NotEnoughPanel.SetActive(false);

		NoButton.onClick.AddListener (delegate 
		                              {
			NotEnoughPanel.SetActive(false);
			
		});

	}

	#endregion

	#region Методы

	#region работа с музыкой и звуком

	private void SFXManager_IsSoundEnabledChange (bool val)
	{
		SoundsButton.image.sprite = val ? SoundEnabledSprite : SoundDisabledSprite;
	}

	private void SFXManager_IsMusicEnabledChange (bool val)
	{
		MusicButton.image.sprite = val ? MusicEnabledSprite : MusicDisabledSprite;
	}

	#endregion


	#region работа с меню

	/// <summary>
	/// Runs from WaitAndPlayLogoMove after the logo animation starts; calling it again would add a
	/// second listener to every button.
	/// </summary>
	private void InitButtons()
	{
		// Stops the menu loop sound, then StartGame swaps panels after a 1 s animation delay.
		StartGameButton.onClick.AddListener(delegate {
			SFXManager.Instance.StopLoopSound(
				PlayLoopAudioSound.Instance.LoopSound);

			SFXManager.Instance.PlayClick(0.15f);
			StartGame();
		});


		AchievementButton.onClick.AddListener(delegate 
		                                      {
			
			SFXManager.Instance.PlayClick(0.15f);
			AchievementWindow.SetActive(true);

		});

		CloseAchuevementBatton.onClick.AddListener(delegate 
		                                           {

			SFXManager.Instance.PlayClick(0.15f);
			AchievementWindow.SetActive(false);


		});


		// Only the in-game market button is shown; it loads Market_Scene asynchronously.
		WebMarketButton.gameObject.SetActive(false);
		MarketButton.gameObject.SetActive(true);
		
		MarketButton.onClick.AddListener (delegate 
		                                  {

			SFXManager.Instance.PlayClick(0.15f);
			LoadLevelOptimal.Instance.LoadLevelAsync("Market_Scene");

		});
		
		
		MusicButton.onClick.AddListener (delegate 
		                                 {
			
			
			if (SFXManager.Instance != null) 
			{
				SFXManager.Instance.ChangeMusicState ();
			}
			SFXManager.Instance.PlayClick(0.15f);
			
		});
		
		//SoundsButton
		SoundsButton.onClick.AddListener (delegate 
		                                  {
			
			
			if (SFXManager.Instance != null) 
			{
				SFXManager.Instance.ChangeSoundState ();
			}
			SFXManager.Instance.PlayClick(0.15f);
			
		});
		
		//VKButton
		VKButton.onClick.AddListener (delegate 
		                              {
			

			
			SFXManager.Instance.PlayClick(0.15f);

			UnityAnalyticsIntegration.Instance.FollowToSocial("VKontakte");

			Application.OpenURL ("https://vk.com/examplegamemakers");
		});
		
		//FBButton
		FBButton.onClick.AddListener (delegate 
		                              {


			
			SFXManager.Instance.PlayClick(0.15f);

			UnityAnalyticsIntegration.Instance.FollowToSocial("Facebook");

			Application.OpenURL ("https://www.facebook.com/groups/ExampleGameMakers/");
		});
		
		// Each mode button sets the game type before the async load starts. When
		// LoadLevelOptimal.Instance is null, the click does nothing, not even the click sound.
		OnePlayerButton.onClick.AddListener (delegate 
		                                     {
			
			if (LoadLevelOptimal.Instance != null) 
			{

				SFXManager.Instance.PlayClick(0.15f);
				
				AccountManager.Instance.ChangeGameType(AccountManager.GameType.OnePlayerGame);
				
				LoadLevelOptimal.Instance.LoadLevelAsync ("Game_Scene_OnePlayer");

			}
		});
		
		TwoPlayersButton.onClick.AddListener (delegate 
		                               {
			
			if (LoadLevelOptimal.Instance != null) 
			{

				SFXManager.Instance.PlayClick(0.15f);

				AccountManager.Instance.ChangeGameType(AccountManager.GameType.TwoPlayerGame);
				
				LoadLevelOptimal.Instance.LoadLevelAsync ("Game_Scene_TwoPlayers");

			}
		});
		
		PlayerWithGoogleButton.onClick.AddListener (delegate 
		                                     {
			
			if (LoadLevelOptimal.Instance != null) 
			{

				SFXManager.Instance.PlayClick(0.15f);

				AccountManager.Instance.ChangeGameType(AccountManager.GameType.PlayInGoogle);
				
				LoadLevelOptimal.Instance.LoadLevelAsync ("Game_Scene_PlayWithGoogle");

			}
		});
		
		BackButton.onClick.AddListener (delegate 
		                                {
			if (LoadLevelOptimal.Instance != null) 
			{
				SFXManager.Instance.PlayClick(0.15f);

				StartCoroutine(BackFromChangeGameStylePanel());
			}
		});
		
		BackToGameButton.onClick.AddListener (delegate 
		                                      {
			
			QuitPanel.SetActive (false);

		});
		
		// Opens the store page for this app's bundle identifier and quits right after; rate and
		// quit both report to analytics, with true or false.
		RateButton.onClick.AddListener (delegate 
		                                {

			UnityAnalyticsIntegration.Instance.SendUseRateButton(true);
			
			Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
			Application.Quit ();
		});
		
		QuitButton.onClick.AddListener (delegate 
		                                {

			UnityAnalyticsIntegration.Instance.SendUseRateButton(false);

			UnityAnalyticsIntegration.Instance.SendQuitType("FromQuitButton");

			Application.Quit ();
		});
	}

	#endregion


	#region inStartGame

	/// <summary>
	/// With the default 0.5 s, the logo starts at 0.5 s and the buttons are wired at 1.5 s.
	/// </summary>
	IEnumerator WaitAndPlayLogoMove(float time = 0.50f)
	{
		yield return new WaitForSeconds (time);

		LogoAnimator.Play ("LogoMove");

		yield return new WaitForSeconds(1);

		InitButtons ();
	}

	private void StartGame()
	{

		StartCoroutine (ActivatePrepareToGamePanel (1f));


	}

	/// <summary>
	/// Sets the animator flag at once but swaps panels only after the wait; with StartGame's 1 s,
	/// both panels change together one second later.
	/// </summary>
	public IEnumerator ActivatePrepareToGamePanel(float time = 0)
	{
		BigSumoAnimator.SetBool ("ClickStartButton", true);

		yield return new WaitForSeconds (time);

		ChangeGameStylePanel.SetActive(true);

		MainMenuPanel.SetActive(false);
	}

	/// <summary>
	/// Mirrors ActivatePrepareToGamePanel: clears the flag, then shows the main panel and hides the
	/// game-style panel.
	/// </summary>
	IEnumerator BackFromChangeGameStylePanel(float waitTime = 0)
	{
		BigSumoAnimator.SetBool ("ClickStartButton", false);

		yield return new WaitForSeconds (waitTime);

		MainMenuPanel.SetActive(true);

		ChangeGameStylePanel.SetActive(false);
	}

	#endregion

	#endregion

	#region EVENTS

	void Update()
	{
		// Every Escape press starts another coroutine, and each one shows the quit panel 1 s
		// later.
		if(Input.GetKeyDown(KeyCode.Escape))
		{

			StartCoroutine(WaitAndActivateQuitPanel());

		}
	}

	IEnumerator WaitAndActivateQuitPanel()
	{
		

		yield return new WaitForSeconds (1f);


		QuitPanel.SetActive(true);

	}


	#endregion


	void OnDestroy()
	{
		SFXManager.IsMusicEnabledChange -= SFXManager_IsMusicEnabledChange;
		SFXManager.IsSoundEnabledChange -= SFXManager_IsSoundEnabledChange;
	}

}

/*
 * Runs the pre-fight screen for two players, where each can enter a name, randomize a character
 * preview and mark themselves ready or declined. SetStatusTo keeps both statuses in statusStates.
 * Once both are ready it saves the names, passes them to GameManager and starts the game; once
 * both decline it returns to the main menu. TimeOutScript's countdown ends by calling
 * StartGameAfterTime, which readies both players, and SetTimeLableTo stops that countdown when the
 * screen resolves. With PlayWithBot, a coroutine randomizes the second preview and each status
 * change applies to both players.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class PrevievPartPoint
{
	public CustomizeItem.PlayerPartType type;
	public Image PreviewPartImage;
}


public class PrepareToGameManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; TimeOutScript reaches this screen through it.
	/// </summary>
	public static PrepareToGameManager Instance;

	[Space(10)] 
	public Button Player1StartButton;
	public Button Player2StartButton;
	public Button Player1StatusButton;
	public Button Player2StatusButton;

	public InputField Player1NameInputField;
	public InputField Player2NameInputField;

	public Sprite DefaultZeroStatusSprite;
	public Sprite GoodStatusSprite;
	public Sprite BadStatusSprite;

	public bool PlayWithBot;
	
	[Space(10)] 
	public Button Player1PreviewButton;
	public Button Player2PreviewButton;
	public Image Player1PreviewImage;
	public Image Player2PreviewImage;

	[Space(10)]
	public TimeOutScript timeOutScript;

	/// <summary>
	/// Index 0 is player 1 and index 1 is player 2; 0 means undecided, 1 ready and 2 declined, as
	/// set by the start and status buttons.
	/// </summary>
	public int[] statusStates = new int[2];

	public Sprite[] PlayerSprites = new Sprite[2];

	public int PlayerMaxChars = 7;

	public int p1SpriteIndex;
	public int p2SpriteIndex;

	[Space(10)] 
	public List<PrevievPartPoint> Player1PartsPoints = new List<PrevievPartPoint>();
	public List<PrevievPartPoint> Player2PartsPoints = new List<PrevievPartPoint>();

	public AudioClip PrepateToFightBackgroundMusic;

	/// <summary>
	/// Makes GameManager.StartGame run at most once, even if SetStatusTo is called again after both
	/// players are ready.
	/// </summary>
	private bool isStartGame = true;


	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SFXManager.Instance.ChangeBackgroundMusicTo(PrepateToFightBackgroundMusic, SFXManager.Instance.MusicAudioSource.volume);

		Player1NameInputField.characterLimit = PlayerMaxChars;
		Player2NameInputField.characterLimit = PlayerMaxChars;

		Player1StartButton.onClick.AddListener(()=> 
		{
			SFXManager.Instance.PlayClick();
			SetStatusTo(1, 1);
		});

		Player2StartButton.onClick.AddListener(()=> 
		{
			SFXManager.Instance.PlayClick();
			SetStatusTo(2, 1);
		});

		Player1StatusButton.onClick.AddListener(()=> 
		{
			SFXManager.Instance.PlayClick();
			SetStatusTo(1, 2);
		});

		Player2StatusButton.onClick.AddListener(()=> 
		{
			SFXManager.Instance.PlayClick();
			SetStatusTo(2, 2);
		});

		Player1PreviewButton.onClick.AddListener(()=> 
		{
			SFXManager.Instance.PlayClick();
			ChangePreview(1);
		});

		// In bot mode the second preview button gets no listener, and the coroutine changes that
		// preview instead.
		if (PlayWithBot)
		{
			StartCoroutine(BotChangePreview());
		}
		else
		{
			Player2PreviewButton.onClick.AddListener(()=> 
			{
				SFXManager.Instance.PlayClick();
				ChangePreview(2);
			});
		}

		// The sprites are read once here, so GameManager gets whatever the preview images show at
		// Start.
		GameManager.Instance.P1Sprite = Player1PreviewImage.sprite;
		GameManager.Instance.P2Sprite = Player2PreviewImage.sprite;

		LoadLastPlayersNames();
	}
	IEnumerator BotChangePreview()
	{
		// Integer arguments make Random.Range return 1 or 2 (the upper bound is excluded), and the
		// same interval is kept for the whole loop.
		float timeChangPreview = UnityEngine.Random.Range(1, 3);
		// Keeps reshuffling until player 2 is ready; a declined status (2) does not stop it.
		while (statusStates[1] != 1)
		{
			ChangePreview(2);
			yield return new WaitForSeconds(timeChangPreview);
		}
		yield return null;
	}
	void LoadLastPlayersNames()
	{
		if (PlayerPrefs.HasKey("Player1LastName"))
		{
			Player1NameInputField.text = PlayerPrefs.GetString("Player1LastName");
		}
		else
		{
			Player1NameInputField.text = "Player1";
		}
		
		if (PlayerPrefs.HasKey("Player2LastName"))
		{
			Player2NameInputField.text = PlayerPrefs.GetString("Player2LastName");
		}
		else
		{
			Player2NameInputField.text = "Player2";
		}
	}
	void SaveLastPlayersNames()
	{
		// Empty names are replaced with the defaults before saving, so the stored names are never
		// empty.
		if (Player1NameInputField.text.Length <= 0)
		{
			Player1NameInputField.text = "Player1";
		}
		if (Player2NameInputField.text.Length <= 0)
		{
			Player2NameInputField.text = "Player2";
		}

		PlayerPrefs.SetString("Player1LastName", Player1NameInputField.text);
		PlayerPrefs.SetString("Player2LastName", Player2NameInputField.text);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Any p other than 1 or 2 leaves both previews unchanged.
	/// </summary>
	void ChangePreview(int p)
	{
		if (p == 1)
		{
			foreach (var item in Player1PartsPoints)
			{
				item.PreviewPartImage.sprite = PlayerCumtomizeManager.Instance.GetCustomizeRandItem(item.type);
			}
		}
		else if (p == 2)
		{
			foreach (var item in Player2PartsPoints)
			{
				item.PreviewPartImage.sprite = PlayerCumtomizeManager.Instance.GetCustomizeRandItem(item.type);
			}
		}
	}

	void SetStatusTo(int playerNumber, int value)
	{
		if (playerNumber == 1)
		{
			statusStates[0] = value;

			// Against a bot, the bot copies the human's choice, so one press decides both.
			if (PlayWithBot)
			{
				statusStates[1] = value;
			}
		}
		else if (playerNumber == 2)
		{
			statusStates[1] = value;

			if (PlayWithBot)
			{
				statusStates[0] = value;
			}
		}
		else
		{
			Debug.LogWarning("Set player number '1' or '2'");
		}

		// Example: if player 1 is ready and player 2 declined, player 1 gets the good sprite and
		// player 2 the bad one, and neither transition runs.
		if (statusStates[0] == 1)
		{
			Player1StatusButton.image.sprite = GoodStatusSprite;
			GameManager.Instance.Player1Name = Player1NameInputField.text.Length > 0 ? Player1NameInputField.text : "Player1";
		}
		if (statusStates[1] == 1)
		{
			Player2StatusButton.image.sprite = GoodStatusSprite;
			GameManager.Instance.Player2Name = Player2NameInputField.text.Length > 0 ? Player2NameInputField.text : "Player2";
		}

		if (statusStates[0] == 1 && statusStates[1] == 1 && isStartGame)
		{
			Player1StatusButton.image.sprite = GoodStatusSprite;
			Player2StatusButton.image.sprite = GoodStatusSprite;

			// Setting the label also stops the countdown, so StartGameAfterTime does not fire
			// after this start.
			timeOutScript.SetTimeLableTo("V");
			SaveLastPlayersNames();
			GameManager.Instance.Player1Name = Player1NameInputField.text.Length > 0 ? Player1NameInputField.text : "Player1";
			GameManager.Instance.Player2Name = Player2NameInputField.text.Length > 0 ? Player2NameInputField.text : "Player2";
			GameManager.Instance.StartGame(2);
			isStartGame = false;
		}

		if (statusStates[0] == 2)
		{
			Player1StatusButton.image.sprite = BadStatusSprite;
		}
		if (statusStates[1] == 2)
		{
			Player2StatusButton.image.sprite = BadStatusSprite;
		}
		// Unlike the start branch, this one has no once-only guard; the main menu loads
		// asynchronously.
		if (statusStates[0] == 2 && statusStates[1] == 2)
		{
			Player1StatusButton.image.sprite = BadStatusSprite;
			Player2StatusButton.image.sprite = BadStatusSprite;

			timeOutScript.SetTimeLableTo(":(");
			SaveLastPlayersNames();
			LoadLevelOptimal.Instance.LoadLevelAsync("MainMenu_Scene", 2);
		}
	}

	/// <summary>
	/// Called when the countdown ends. Both players become ready, which starts the game through
	/// SetStatusTo unless it has already started.
	/// </summary>
	public void StartGameAfterTime()
	{
		SetStatusTo(1, 1);
		SetStatusTo(2, 1);
	}

	public Image GetPartImage(int playerIndex, CustomizeItem.PlayerPartType partType)
	{
		// Returns the first preview image whose part type matches, or null for an unknown player
		// index or a missing type.
		if (playerIndex == 1)
		{
			for (int i = 0; i < Player1PartsPoints.Count; i++)
			{
				PrevievPartPoint part = Player1PartsPoints[i];
				if (part.type == partType)
				{
					return part.PreviewPartImage;
				}
			}
		}
		else if (playerIndex == 2)
		{
			for (int i = 0; i < Player2PartsPoints.Count; i++)
			{
				PrevievPartPoint part = Player2PartsPoints[i];
				if (part.type == partType)
				{
					return part.PreviewPartImage;
				}
			}
		}
		return null;
	}

	void FixedUpdate()
	{
		// Escape loads the main menu synchronously and does not save the names.
		if (Input.GetKey(KeyCode.Escape) && gameObject.activeInHierarchy)
		{
			Application.LoadLevel("MainMenu_Scene");
		}
	}
}

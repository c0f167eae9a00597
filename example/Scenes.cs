/*
 * Builds every scene the host can load out of plain objects and components, and registers one
 * builder per scene name with Engine. Each builder uses small helpers that make named objects,
 * images, texts, buttons and input fields. It then sets the scripts' inspector fields directly,
 * with sprites and clips as new objects that carry only a name. Sprite names follow the object's
 * name by default, so show output and script comparisons line up. The shared tables PartTypes,
 * FighterParts and Achievements let the menu, lobby and match use the same part and achievement
 * names. Most builders end with Loader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scenes: each builder makes the objects the scripts use, with the inspector
/// values they read. Object names are the scripts' field names (prefixed with their owner where a
/// field name repeats, e.g. "Player1TerraSkillButton"), so commands can name them.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Every PlayerPartType value in declaration order; FighterParts, the customize items and the
	/// lobby previews all depend on this order.
	/// </summary>
	static readonly CustomizeItem.PlayerPartType[] PartTypes = (CustomizeItem.PlayerPartType[])System.Enum.GetValues(typeof(CustomizeItem.PlayerPartType));

	/// <summary>A fighter has at most 9 part points (Player keeps 9 sprites of its look).</summary>
	static readonly CustomizeItem.PlayerPartType[] FighterParts = PartTypes.Take(9).ToArray();

	/// <summary>The achievements the scripts name, with their final progress (more than 1: counted up).</summary>
	static readonly (string Index, int Final)[] Achievements =
	{
		("Walkover", 1), ("Wow!", 1), ("Yokozuna", 1), ("Multikill", 1), ("FairPlay", 1), ("AsFeather", 1),
		("Adamantine", 1), ("ImBurning!", 1), ("QuietWater", 1), ("AsSteel", 3), ("NoEqual", 5), ("FirstSteps", 1),
		("KingOfTheRing", 10), ("SteelFingers", 25), ("Loser", 1), ("Hiramaku", 1), ("BigBrother", 1), ("Odzeki", 1),
		("HonorarySekitori", 1)
	};

	/// <summary>
	/// Must run before any scene is loaded by name. Both local match scenes share Game and differ
	/// only in withBot.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Preload", Preload);
		Engine.RegisterScene("MainMenu_Scene", MainMenu);
		Engine.RegisterScene("Market_Scene", Market);
		Engine.RegisterScene("Game_Scene_OnePlayer", () => Game(true));
		Engine.RegisterScene("Game_Scene_TwoPlayers", () => Game(false));
		Engine.RegisterScene("Game_Scene_PlayWithGoogle", GooglePlay);
	}

	#region Helpers

	/// <summary>
	/// A bare sprite named only by its name; show prints this name, and scripts that swap sprites
	/// swap these objects.
	/// </summary>
	static Sprite S(string name) { return new Sprite { name = name }; }

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// Parenting uses worldPositionStays false, so the child keeps its local position and scale.
	/// Activity is set last, after parenting, so an object made inactive is already under its
	/// parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A panel is an object with an Image, so show can report its sprite or a disabled image.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<Image>();
		return go;
	}

	static Image MakeImage(string name, GameObject parent, string sprite = null, bool active = true)
	{
		Image image = Obj(name, parent, active).AddComponent<Image>();
		image.sprite = sprite == null ? null : S(sprite);
		return image;
	}

	static Text MakeText(string name, GameObject parent, string text = "")
	{
		Text label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The sprite defaults to the button's own name, such as "StartGameButton". Callers pass a name
	/// such as "MusicOn" where a script compares the button's sprite with its own sprites.
	/// </summary>
	static Button MakeButton(string name, GameObject parent, string sprite = null)
	{
		return MakeImage(name, parent, sprite ?? name).gameObject.AddComponent<Button>();
	}

	static InputField MakeInput(string name, GameObject parent)
	{
		return MakeImage(name, parent).gameObject.AddComponent<InputField>();
	}

	/// <summary>
	/// Uses the "MainCamera" tag that main-camera lookups rely on, and places the camera at z −10
	/// with orthographic size 5.
	/// </summary>
	static GameObject MainCamera()
	{
		GameObject go = Obj("MainCamera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		go.AddComponent<Camera>().orthographicSize = 5;
		return go;
	}

	static void AspectControll(GameObject camera)
	{
		// Gives CameraAspectControll a reference resolution of 1280×720. Only the main menu and
		// the local match scenes get it.
		camera.AddComponent<CameraAspectControll>().CurrentResolutionVector2 = new Vector2(1280, 720);
	}

	/// <summary>
	/// Preload, MainMenu, Market and Game call this last; GooglePlay does not.
	/// </summary>
	static void Loader() { Obj("LoadLevelOptimal").AddComponent<LoadLevelOptimal>(); }

	#endregion

	#region Preload

	static void Preload()
	{
		// The sound manager comes first, with a looping music source already playing MenuMusic and
		// a separate source for sounds.
		SFXManager sfx = Obj("SFXManager").AddComponent<SFXManager>();
		sfx.MusicAudioSource = Obj("MusicAudioSource", sfx.gameObject).AddComponent<AudioSource>();
		sfx.MusicAudioSource.clip = Clip("MenuMusic");
		sfx.MusicAudioSource.loop = true;
		sfx.MusicAudioSource.Play();
		sfx.SoundsAudioSource = Obj("SoundsAudioSource", sfx.gameObject).AddComponent<AudioSource>();
		sfx.ClickAudioClip = Clip("Click");

		AccountManager account = Obj("AccountManager").AddComponent<AccountManager>();
		// Twenty levels, where level n needs 100·n experience with scale 1 + 0.02·(n−1) and mass 1
		// + 0.05·(n−1). For example, level 20 needs 2000 experience, with scale 1.38 and mass
		// 1.95.
		for (int i = 0; i < 20; i++)
			account.allExpLevels.Add(new PlayerLevel { index = i + 1, expNeeded = 100 * (i + 1), levelScaleMult = 1 + 0.02f * i, massMult = 1 + 0.05f * i });

		Obj("AchievementManager").AddComponent<AchievementManager>();

		LanguageManager languages = Obj("LanguageManager").AddComponent<LanguageManager>();
		// Each language file holds only the key "RecorderShare"; a lookup of any other key finds
		// no entry in these files.
		languages.AllLanguages.Add(Language(SystemLanguage.English, "Share"));
		languages.AllLanguages.Add(Language(SystemLanguage.Russian, "Поделиться"));
		// UseAutosaveload is switched on here.
		languages.UseAutosaveload = true;

		Obj("UnityAnalyticsIntegration").AddComponent<UnityAnalyticsIntegration>();

		// Kept with its own UI as children (only a root object survives loads).
		KamcordManager kamcord = Obj("KamcordManager").AddComponent<KamcordManager>();
		// The recorder panel and the loading slider start inactive, as children of the manager, so
		// they are kept with it.
		GameObject recPanel = Obj("RectPanel", kamcord.gameObject, false);
		kamcord.RectPanel = recPanel.AddComponent<RectTransform>();
		kamcord.RecordButton = MakeButton("RecordButton", recPanel);
		kamcord.StartRecordButton = MakeButton("StartRecordButton", recPanel);
		kamcord.StopRecordButton = MakeButton("StopRecordButton", recPanel);
		kamcord.PauseRecordButton = MakeButton("PauseRecordButton", recPanel);
		kamcord.ShowWievButton = MakeButton("ShowWievButton", recPanel);
		kamcord.ShowWievLeble = MakeText("ShowWievLeble", kamcord.ShowWievButton.gameObject);
		kamcord.LoadingSlider = Obj("LoadingSlider", kamcord.gameObject, false).AddComponent<Slider>();

		PreloadSceneManager preload = Obj("PreloadSceneManager").AddComponent<PreloadSceneManager>();
		preload.LogoImage = MakeImage("LogoImage", preload.gameObject, "Logo");
		// The logo starts with alpha 0 and the loading image starts inactive.
		preload.LogoImage.color = new Color(1, 1, 1, 0);
		preload.LoadingImage = MakeImage("LoadingImage", preload.gameObject, "Loading", false);

		Loader();
	}

	/// <summary>
	/// Builds a language entry named after the SystemLanguage value. For Russian, that gives an
	/// item "Russian", a file "RussianTexts" and a sprite "Russian".
	/// </summary>
	static LanguageItem Language(SystemLanguage language, string recorderShare)
	{
		LanguageFileObject file = ScriptableObject.CreateInstance<LanguageFileObject>();
		file.name = language + "Texts";
		file.AllTexts.Add(new LanguageText { Key = "RecorderShare", Text = recorderShare });
		return new LanguageItem { name = language.ToString(), Language = language, LocalizationFile = file, LanguageSprite = S(language.ToString()) };
	}

	#endregion

	#region Main menu

	static void MainMenu()
	{
		GameObject camera = MainCamera();
		AspectControll(camera);
		GameObject canvas = Obj("Canvas");
		MainMenuManager menu = Obj("MainMenuManager").AddComponent<MainMenuManager>();

		// The chained assignment both fills the script's field and keeps a local handle for adding
		// children.
		GameObject main = menu.MainMenuPanel = Panel("MainMenuPanel", canvas);
		menu.StartGameButton = MakeButton("StartGameButton", main);
		menu.MarketButton = MakeButton("MarketButton", main);
		menu.WebMarketButton = MakeButton("WebMarketButton", main);
		menu.MusicButton = MakeButton("MusicButton", main, "MusicOn");
		menu.SoundsButton = MakeButton("SoundsButton", main, "SoundOn");
		menu.VKButton = MakeButton("VKButton", main);
		menu.FBButton = MakeButton("FBButton", main);
		menu.AchievementButton = MakeButton("AchievementButton", main);
		// The buttons above start on the same-named "MusicOn" and "SoundOn" sprites, although
		// these are separate objects.
		menu.MusicEnabledSprite = S("MusicOn");
		menu.MusicDisabledSprite = S("MusicOff");
		menu.SoundEnabledSprite = S("SoundOn");
		menu.SoundDisabledSprite = S("SoundOff");
		menu.MenuBackgroundMusic = Clip("MenuMusic");

		menu.LogoAnimator = Obj("LogoAnimator", canvas).AddComponent<Animator>();
		AnimatorTriggerManager logoSound = ScriptableObject.CreateInstance<AnimatorTriggerManager>();
		logoSound.EnterSound = Clip("LogoEnter");
		// The logo animator gets a behaviour on state "LogoMove" whose enter sound is LogoEnter.
		menu.LogoAnimator.AddStateBehaviour("LogoMove", logoSound);
		menu.BackgroundAnimator = Obj("BackgroundAnimator", canvas).AddComponent<Animator>();
		menu.BigSumoAnimator = Obj("BigSumoAnimator", canvas).AddComponent<Animator>();

		// The game style, not-enough, quit and achievement panels all start inactive; only the
		// main panel is active at start.
		GameObject style = menu.ChangeGameStylePanel = Panel("ChangeGameStylePanel", canvas, false);
		menu.OnePlayerButton = MakeButton("OnePlayerButton", style);
		menu.OnePlayerButtonText = MakeText("OnePlayerButtonText", menu.OnePlayerButton.gameObject, "One player");
		menu.TwoPlayersButton = MakeButton("TwoPlayersButton", style);
		menu.TwoPlayersButtonText = MakeText("TwoPlayersButtonText", menu.TwoPlayersButton.gameObject, "Two players");
		menu.PlayerWithGoogleButton = MakeButton("PlayerWithGoogleButton", style);
		menu.PlayerWithGoogleButtonText = MakeText("PlayerWithGoogleButtonText", menu.PlayerWithGoogleButton.gameObject, "Google Play");
		menu.BackButton = MakeButton("BackButton", style);
		menu.BackButtonText = MakeText("BackButtonText", menu.BackButton.gameObject, "Back");

		GameObject notEnough = menu.NotEnoughPanel = Panel("NotEnoughPanel", canvas, false);
		menu.YesButton = MakeButton("YesButton", notEnough);
		menu.NoButton = MakeButton("NoButton", notEnough);

		GameObject quit = menu.QuitPanel = Panel("QuitPanel", canvas, false);
		menu.RateText = MakeText("RateText", quit, "Do you like the game? Rate it!");
		menu.RateButton = MakeButton("RateButton", quit);
		menu.RateButtonText = MakeText("RateButtonText", menu.RateButton.gameObject, "Rate");
		menu.QuitButton = MakeButton("QuitButton", quit);
		menu.QuitButtonText = MakeText("QuitButtonText", menu.QuitButton.gameObject, "Quit");
		menu.BackToGameButton = MakeButton("BackToGameButton", quit);

		GameObject achievements = menu.AchievementWindow = Panel("AchievementWindow", canvas, false);
		menu.CloseAchuevementBatton = MakeButton("CloseAchuevementBatton", achievements);
		// Each achievement becomes an image named after its index. A final progress above 1 makes
		// it Multiply; for example AsSteel needs 3 and KingOfTheRing needs 10. All others are
		// Single.
		foreach (var a in Achievements)
		{
			AchievementItem item = MakeImage(a.Index, achievements, a.Index).gameObject.AddComponent<AchievementItem>();
			item.Index = a.Index;
			item.OpenAchievementImage = S(a.Index);
			item.FinalProgressAchievement = a.Final;
			item.AchievementType = a.Final > 1 ? AchievementManagerItem.AchievType.Multiply : AchievementManagerItem.AchievType.Single;
		}

		Obj("PlayLoopAudioSound").AddComponent<PlayLoopAudioSound>().LoopSound = Clip("MenuLoop");

		// A promo panel with a moving transform, one image and one button, listing two games with
		// placeholder example bundle identifiers.
		AllOurGames ourGames = Obj("AllOurGames", canvas).AddComponent<AllOurGames>();
		GameObject games = Obj("GamesTransform", ourGames.gameObject);
		ourGames.GamesTransform = games.AddComponent<RectTransform>();
		games.AddComponent<Animator>();
		ourGames.ImageOurGame = MakeImage("ImageOurGame", games);
		ourGames.ButtonOurGame = MakeButton("ButtonOurGame", games);
		ourGames.AllGames.Add(new OurGame { GameSprite = S("PromoRacer"), BundleIdentifier = "com.example.racer" });
		ourGames.AllGames.Add(new OurGame { GameSprite = S("PromoPuzzle"), BundleIdentifier = "com.example.puzzle" });

		VersionHelper version = Obj("VersionHelper", canvas).AddComponent<VersionHelper>();
		version.VersionLable = MakeText("VersionLable", version.gameObject);

		CloudSpawner clouds = Obj("CloudSpawner").AddComponent<CloudSpawner>();
		// Three clouds start inactive, each stretched to 2 on x and moving right. The two spawn
		// points sit at x −10, at heights 2 and 3.5.
		clouds.CloudItems = Enumerable.Range(1, 3).Select(i =>
		{
			GameObject cloud = Obj("Cloud" + i, clouds.gameObject, false);
			cloud.transform.localScale = new Vector3(2, 1, 1);
			cloud.AddComponent<SpriteRenderer>().sprite = S("Cloud" + i);
			CloudItem item = cloud.AddComponent<CloudItem>();
			item.MoveVector3 = Vector3.right;
			return item;
		}).ToArray();
		clouds.SpawnPoints = new[] { 2f, 3.5f }.Select((y, i) =>
		{
			GameObject point = Obj("CloudSpawnPoint" + (i + 1), clouds.gameObject);
			point.transform.position = new Vector3(-10, y, 0);
			return point.transform;
		}).ToArray();

		Loader();
	}

	#endregion

	#region Market

	static void Market()
	{
		MainCamera();
		GameObject canvas = Obj("Canvas");
		// The market has a camera but no aspect control. The login button and info label sit
		// straight on the canvas.
		GUIManager gui = Obj("GUIManager").AddComponent<GUIManager>();
		gui.LoginButton = MakeButton("LoginButton", canvas);
		gui.InfoLeble = MakeText("InfoLeble", canvas);
		Obj("MarketManager").AddComponent<MarketManager>();

		BillingManager billing = Obj("BillingManager").AddComponent<BillingManager>();
		PurchaseItem[] items =
		{
			Purchase("Crown", CustomizeItem.PlayerPartType.Head_Layer2, PurchaseItem.PurchaseItemType.Product, canvas),
			Purchase("Belt", CustomizeItem.PlayerPartType.Tors_Layer6, PurchaseItem.PurchaseItemType.Subscription, canvas)
		};
		// Both lists hold the same two item objects, not copies.
		billing.AllPurchaseItems.AddRange(items);
		billing.GenericPurchaseItems.AddRange(items);

		Loader();
	}

	/// <summary>
	/// A purchase as the inspector holds it: fields set without the constructor (whose Init needs
	/// GUIManager awake). It sells the part sprite "Head_Market_Crown" etc., a file in Resources/Player/Market.
	/// </summary>
	static PurchaseItem Purchase(string item, CustomizeItem.PlayerPartType part, PurchaseItem.PurchaseItemType type, GameObject parent)
	{
		// The part name is cut at its first underscore. Head_Layer2 with "Crown" gives
		// "Head_Market_Crown" and SKU "head_market_crown"; Tors_Layer6 with "Belt" gives
		// "Tors_Market_Belt".
		string spriteName = part.ToString().Split('_')[0] + "_Market_" + item;
		PurchaseGameObject sold = Obj(item + "PurchaseGameObject", parent).AddComponent<PurchaseGameObject>();
		sold.SKU = spriteName.ToLowerInvariant();
		sold.PartSprite = S(spriteName);
		sold.PartType = part;

		// GetUninitializedObject runs no constructor and no field initializers. Only the fields
		// set below have values; every other field keeps its type's default.
		PurchaseItem purchase = (PurchaseItem)RuntimeHelpers.GetUninitializedObject(typeof(PurchaseItem));
		purchase.SKU = sold.SKU;
		purchase.PurchaseButton = MakeButton(item + "PurchaseButton", parent);
		purchase.ItemType = type;
		purchase.PurchaseObjects = new List<PurchaseGameObject> { sold };
		return purchase;
	}

	#endregion

	#region Fighters

	/// <summary>A fighter facing the other: tagged Player, with body, box, animator and part sprites.</summary>
	static T Fighter<T>(string name, int index, Collider2D loseZone) where T : Player
	{
		GameObject go = Obj(name);
		go.tag = "Player";
		// Player 1 (side −1) stands at x −1.5, unflipped and moving right. Player 2 stands at x
		// 1.5, mirrored on x and moving left, so each faces the other.
		float side = index == 1 ? -1 : 1;
		go.transform.position = new Vector3(1.5f * side, 0, 0);
		go.transform.localScale = new Vector3(-side, 1, 1);
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		// Mass 1 and drag 3 on the body, with a solid box 1.5 wide and 3 high.
		body.mass = 1;
		body.drag = 3;
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 3);
		// A touch box a little wider than the body, on a child: its trigger contact gives Player its TouchPushPower.
		GameObject touchBox = Obj(name + "Touch", go);
		touchBox.tag = "Player";
		BoxCollider2D touch = touchBox.AddComponent<BoxCollider2D>();
		touch.size = new Vector2(1.7f, 3);
		touch.isTrigger = true;
		go.AddComponent<Animator>();
		PlayerPartsController parts = go.AddComponent<PlayerPartsController>();
		// One SpriteRenderer child per fighter part, named after the fighter and part type, with
		// the part's "_1" sprite recorded as a part point.
		foreach (CustomizeItem.PlayerPartType type in FighterParts)
		{
			SpriteRenderer part = Obj(name + type, go).AddComponent<SpriteRenderer>();
			part.sprite = S(type + "_1");
			parts.AllPartsPoints.Add(new PlayerPartPoint { type = type, PreviewPartSprite = part });
		}

		// The Player script is added after its body, colliders, animator and parts exist.
		T player = go.AddComponent<T>();
		player.PlayerIndex = index;
		player.MoveVector3 = new Vector3(-side, 0, 0);
		// loseZone is null in the online scene.
		player.PlayerLoseZone = loseZone;
		player.NameLable = MakeInput(name + "NameLable", go);
		return player;
	}

	static Collider2D LoseZone(string name, float x)
	{
		GameObject go = Obj(name);
		// A trigger 1 wide and 10 high, tagged PlayersLoseZone, placed at x −6 or 6, beyond the
		// fighters at ±1.5.
		go.tag = "PlayersLoseZone";
		go.transform.position = new Vector3(x, 0, 0);
		BoxCollider2D zone = go.AddComponent<BoxCollider2D>();
		zone.size = new Vector2(1, 10);
		zone.isTrigger = true;
		return zone;
	}

	static PushUIButton PushButton(string name, GameObject parent, Player player)
	{
		// The button starts on the PushUp sprite, and ButtonImage is the same Image the button
		// shows.
		PushUIButton push = MakeButton(name, parent, "PushUp").gameObject.AddComponent<PushUIButton>();
		push.ButtonImage = push.GetComponent<Image>();
		push.PushUpSprite = S("PushUp");
		push.PushDownSprite = S("PushDown");
		push.player = player;
		return push;
	}

	/// <summary>Terra, Fire, Water and Wind buttons for one fighter, each opening at more clicks.</summary>
	static SkillButton[] Skills(GameObject parent, Player player, PushUIButton push)
	{
		// One button per SkillButtonType in declaration order, named after the player and type, as
		// in "Player1TerraSkillButton". The i-th type needs 10·(i+1) clicks to open, so 10, 20, 30
		// and so on.
		SkillButton[] skills = ((SkillButton.SkillButtonType[])System.Enum.GetValues(typeof(SkillButton.SkillButtonType))).Select((type, i) =>
		{
			string name = player.name + type;
			SkillButton skill = MakeButton(name + "SkillButton", parent, type + "Skill").gameObject.AddComponent<SkillButton>();
			skill.SkillType = type;
			skill.MyPlayer = player;
			skill.PushButtonMyPlayer = push;
			skill.OreolImage = MakeImage(name + "OreolImage", skill.gameObject, "Oreol");
			skill.OreolImage.gameObject.AddComponent<Animator>();
			skill.ClickForOpenSkill = 10 * (i + 1);
			// One skill sprite per fighter part, named type_part.
			skill.SkillSprites = FighterParts.Select(part => S(type + "_" + part)).ToArray();
			return skill;
		}).ToArray();
		// Set after all of a fighter's skill buttons exist, so the push button lists only that
		// fighter's skills.
		push.AllSkillButon = skills;
		return skills;
	}

	#endregion

	#region Match

	static void Game(bool withBot)
	{
		GameObject camera = MainCamera();
		camera.AddComponent<CameraShake>();
		AspectControll(camera);
		// Three background objects, each with its own named sprite.
		Obj("GameBackgroundManager").AddComponent<GameBackgroundManager>().BackgroundObjects = Enumerable.Range(1, 3).Select(i =>
		{
			GameObject background = Obj("Background" + i);
			background.AddComponent<SpriteRenderer>().sprite = S("Background" + i);
			return background;
		}).ToArray();

		// The lose zones come first because Fighter takes them.
		Collider2D zone1 = LoseZone("Player1LoseZone", -6), zone2 = LoseZone("Player2LoseZone", 6);
		Player player1 = Fighter<Player>("Player1", 1, zone1);
		Player player2 = withBot ? Fighter<PlayerBot>("Player2", 2, zone2) : Fighter<Player>("Player2", 2, zone2);
		// ItsBot is set either way, so it is false when two humans play.
		player2.ItsBot = withBot;

		GameObject canvas = Obj("Canvas");
		GameManager game = Obj("GameManager").AddComponent<GameManager>();
		game.Player1 = player1;
		game.Player2 = player2;
		game.WinSprite = S("WinMark");
		game.LoseSprite = S("LoseMark");
		game.StarGongAudio = Clip("Gong");
		game.WinAudio = Clip("Win");
		game.LossAudio = Clip("Loss");
		game.FightBackgroundMusic = Clip("FightMusic");
		game.BackgroundVolumeTutorial = 0.3f;

		// The lobby
		// The lobby manager lives on the lobby panel, so it (and its Escape) stops with the panel.
		GameObject prepare = game.PrepareGUI = Panel("PrepareGUI", canvas);
		PrepareToGameManager lobby = prepare.AddComponent<PrepareToGameManager>();
		// PlayWithBot copies withBot, so the lobby and player 2 agree.
		lobby.PlayWithBot = withBot;
		lobby.Player1StartButton = MakeButton("Player1StartButton", prepare);
		lobby.Player2StartButton = MakeButton("Player2StartButton", prepare);
		lobby.Player1StatusButton = MakeButton("Player1StatusButton", prepare, "StatusNone");
		lobby.Player2StatusButton = MakeButton("Player2StatusButton", prepare, "StatusNone");
		lobby.DefaultZeroStatusSprite = S("StatusNone");
		lobby.GoodStatusSprite = S("StatusReady");
		lobby.BadStatusSprite = S("StatusDecline");
		// The bad-word filter holds both name fields as children, lists them in AllInputFields and
		// has two entries in its word list.
		BadWordsFilter filter = Obj("BadWordsFilter", prepare).AddComponent<BadWordsFilter>();
		lobby.Player1NameInputField = MakeInput("Player1NameInputField", filter.gameObject);
		lobby.Player2NameInputField = MakeInput("Player2NameInputField", filter.gameObject);
		filter.AllInputFields.Add(lobby.Player1NameInputField);
		filter.AllInputFields.Add(lobby.Player2NameInputField);
		filter.AllBadWordsList.AddRange(new[] { "idiot", "stupid" });
		lobby.Player1PreviewButton = MakeButton("Player1PreviewButton", prepare);
		lobby.Player2PreviewButton = MakeButton("Player2PreviewButton", prepare);
		lobby.Player1PreviewImage = MakeImage("Player1PreviewImage", prepare, "Player1Preview");
		lobby.Player2PreviewImage = MakeImage("Player2PreviewImage", prepare, "Player2Preview");
		lobby.PlayerSprites = new[] { S("Player1Preview"), S("Player2Preview") };
		lobby.Player1PartsPoints = PreviewParts("Player1", lobby.Player1PreviewImage.gameObject);
		lobby.Player2PartsPoints = PreviewParts("Player2", lobby.Player2PreviewImage.gameObject);
		lobby.timeOutScript = Obj("timeOutScript", prepare).AddComponent<TimeOutScript>();
		// This label is only a named child of the timeout object; no field holds it.
		MakeText("TimeLable", lobby.timeOutScript.gameObject);
		lobby.PrepateToFightBackgroundMusic = Clip("PrepareMusic");
		game.PrepareTutorialButton = MakeButton("PrepareTutorialButton", prepare);
		game.PrepareHelpPanel = Panel("PrepareHelpPanel", prepare, false);
		game.ClosePrepareTutorialButton = MakeButton("ClosePrepareTutorialButton", game.PrepareHelpPanel);
		// Both fighters' part controllers point at the same lobby.
		player1.GetComponent<PlayerPartsController>().PrepareToGameManager = lobby;
		player2.GetComponent<PlayerPartsController>().PrepareToGameManager = lobby;

		PlayerCumtomizeManager customize = Obj("PlayerCumtomizeManager").AddComponent<PlayerCumtomizeManager>();
		// One customize item per part type, with sprites "type_1" and "type_2". The collection
		// initializer adds to the item's own PartSpritesList, so that list must already exist.
		foreach (CustomizeItem.PlayerPartType type in PartTypes)
			customize.AllCustomizeItems.Add(new CustomizeItem { Name = type.ToString(), PartType = type, PartSpritesList = { S(type + "_1"), S(type + "_2") } });

		// The match
		GameObject gui = game.GameGUI = Obj("GameGUI", canvas, false);
		game.GameTimeOutImage = MakeImage("GameTimeOutImage", gui, "Countdown", false);
		game.GameTimeOutLable = MakeText("GameTimeOutLable", game.GameTimeOutImage.gameObject);
		game.GameTimeOutImageLable = MakeText("GameTimeOutImageLable", gui);
		game.PauseButton = MakeButton("PauseButton", gui);
		game.GameTutorialButton = MakeButton("GameTutorialButton", gui);
		game.GameHelpPanel = Panel("GameHelpPanel", gui, false);
		game.CloseGameTutorialButton = MakeButton("CloseGameTutorialButton", game.GameHelpPanel);
		game.WEBGameHelpPanel = Panel("WEBGameHelpPanel", gui, false);
		game.CloseWEBGameTutorialButton = MakeButton("CloseWEBGameTutorialButton", game.WEBGameHelpPanel);
		game.WinImage = MakeImage("WinImage", gui, "WinBanner", false);
		game.WinText = MakeText("WinText", game.WinImage.gameObject);
		// Three win-mark slots per player, all showing "WinMarkEmpty" at start.
		game.P1WinImages = Enumerable.Range(1, 3).Select(i => MakeImage("P1WinImage" + i, gui, "WinMarkEmpty")).ToArray();
		game.P2WinImages = Enumerable.Range(1, 3).Select(i => MakeImage("P2WinImage" + i, gui, "WinMarkEmpty")).ToArray();

		PushUIButton push1 = PushButton("PushButtonPlayer1", gui, player1);
		PushUIButton push2 = PushButton("PushButtonPlayer2", gui, player2);
		game._pushButtons = new[] { push1, push2 };
		ControllManager controls = Obj("ControllManager").AddComponent<ControllManager>();
		controls.PushButtonPlayer1 = push1.gameObject;
		controls.PushButtonPlayer2 = push2.gameObject;
		controls.Player1SkillButtons = Skills(gui, player1, push1);
		controls.Player2SkillButtons = Skills(gui, player2, push2);
		if (withBot)
		{
			// The bot gets both its own push button and the human's.
			PlayerBot bot = (PlayerBot)player2;
			bot.BotButton = push2;
			bot.PlayerPushUIButton = push1;
		}

		// Pause and the end of a match
		Image pause = game.PausePanel = MakeImage("PausePanel", canvas, null, false);
		game.RestartButton = MakeButton("RestartButton", pause.gameObject);
		game.RestartButtonText = MakeText("RestartButtonText", game.RestartButton.gameObject, "Restart");
		game.GoToMenuButton = MakeButton("GoToMenuButton", pause.gameObject);
		game.GoToMenuButtonText = MakeText("GoToMenuButtonText", game.GoToMenuButton.gameObject, "Menu");
		game.MusicButton = MakeButton("MusicButton", pause.gameObject, "MusicOn");
		game.SoundButton = MakeButton("SoundButton", pause.gameObject, "SoundOn");
		game.MusicEnabledSprite = S("MusicOn");
		game.MusicDisabledSprite = S("MusicOff");
		game.SoundEnabledSprite = S("SoundOn");
		game.SoundDisabledSprite = S("SoundOff");
		game.LevelExpSlider = Obj("LevelExpSlider", pause.gameObject).AddComponent<Slider>();
		game.SliderText = MakeText("SliderText", pause.gameObject);
		game.WinExpText = Obj("WinExpText", pause.gameObject, false);
		game.WinExpText.AddComponent<Text>();
		game.WinExpText.AddComponent<ExpText>();

		game.NotEnoughPanel = Panel("NotEnoughPanel", canvas, false);
		game.YesButton = MakeButton("YesButton", game.NotEnoughPanel);
		game.NoButton = MakeButton("NoButton", game.NotEnoughPanel);

		GameAchievementManager banners = Obj("GameAchievementManager").AddComponent<GameAchievementManager>();
		banners.AchievementImage = MakeImage("AchievementImage", canvas);
		// The banner sits at y 400, is shown for 2, moves 100 and waits 0.01 per move frame.
		banners.AchievementImage.rectTransform.localPosition = new Vector3(0, 400, 0);
		banners.AllOpenSpriteAchievement = Achievements.Select(a => S(a.Index)).ToList();
		banners.TimeShowAchievement = 2;
		banners.WaitForMoveFrame = 0.01f;
		banners.DistanceMoveAchievement = 100;

		Loader();
	}

	static List<PrevievPartPoint> PreviewParts(string player, GameObject parent)
	{
		// One preview Image per part type, all of them rather than only the fighters' nine, named
		// like "Player1Preview" plus the type.
		return PartTypes.Select(type => new PrevievPartPoint { type = type, PreviewPartImage = MakeImage(player + "Preview" + type, parent, type + "_1") }).ToList();
	}

	#endregion

	#region Online match

	static void GooglePlay()
	{
		// The online scene has a shaking camera but no lose zones, aspect control or Loader, and
		// both fighters are plain Players.
		MainCamera().AddComponent<CameraShake>();
		GameObject canvas = Obj("Canvas");
		Player player1 = Fighter<Player>("Player1", 1, null);
		Player player2 = Fighter<Player>("Player2", 2, null);

		GooglePlayOnlineManager online = Obj("GooglePlayOnlineManager").AddComponent<GooglePlayOnlineManager>();
		online.Player1 = player1;
		online.Player2 = player2;
		online.StartAuthenticateButton = MakeButton("StartAuthenticateButton", canvas);
		online.StartRandomRoomButton = MakeButton("StartRandomRoomButton", canvas);
		online.StartInvitationRoomButton = MakeButton("StartInvitationRoomButton", canvas);
		online.StartAcceptInvitationRoomButton = MakeButton("StartAcceptInvitationRoomButton", canvas);
		online.ShowAllParcipiansButton = MakeButton("ShowAllParcipiansButton", canvas);
		online.GetMyIDButton = MakeButton("GetMyIDButton", canvas);
		online.LeaveGameButton = MakeButton("LeaveGameButton", canvas);

		PlayerControllOnline controls = Obj("PlayerControllOnline").AddComponent<PlayerControllOnline>();
		controls.Player1 = player1;
		controls.Player2 = player2;
		controls.Player1Button = MakeButton("Player1Button", canvas);
		controls.Player2Button = MakeButton("Player2Button", canvas);

		Obj("ByteManager").AddComponent<ByteManager>();
		Obj("MessageManager").AddComponent<MessageManager>();
		// The log label's name comes from DebugLogger.LogLebleName instead of a field name.
		MakeText(DebugLogger.LogLebleName, canvas);
	}

	#endregion
}

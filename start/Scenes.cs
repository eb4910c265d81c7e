// The host's part that Unity's scene files play: the Splash and Game scenes, built in code with the
// game's scripts, their data and their button wiring. Art is blank named placeholders.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Maps each scene name to the method that builds it. Host.Launch calls this before
	/// Engine.LoadScene ("Splash"), so a name must be here before any load asks for it.
	/// </summary>
	public static void Register ()
	{
		Engine.Scenes ["Splash"] = Splash;
		Engine.Scenes ["Game"] = Game;
	}

	static void Splash ()
	{
		// The Splash scene is a single root object carrying the LoadScene script; nothing else
		// exists in it.
		Obj ("Splash", null).AddComponent<LoadScene> ();
	}

	/// <summary>
	/// Builds the whole Game scene in code, filling each script's public fields as a scene file
	/// would: controllers, audio, the queue, timer and powers, both stores, the camera rig and the
	/// UI canvas. Where one script refers to another, the object or component made for one is
	/// handed to the other, so both hold the same instance.
	/// </summary>
	static void Game ()
	{
		// One Normal and one GrayScale instance go to StoreController, Store2Controller and
		// UIController alike, so all three hold the same material objects.
		Material normal = new Material ("Normal"), gray = new Material ("GrayScale");
		// Sprites appends the index to the prefix: count 19 gives "Character 0" through "Character
		// 18". This one array feeds both the queue prefabs and the store.
		Sprite[] characters = Sprites ("Character ", 19);
		Sprite[] backgrounds = Sprites ("Background ", 9);
		Sprite[] packs = { new Sprite ("Diamond Pack 1500"), new Sprite ("Diamond Pack 4500") };
		Sprite[] iceSprites = Sprites ("Ice Power ", 5), sheepSprites = Sprites ("Sheep Power ", 5);
		Sprite doubleDiamonds = new Sprite ("Double Diamonds");
		// Places, unlock scores and the unlock texts further down each have nine entries, one per
		// background sprite by index; index 0, CASTLE, unlocks at score 0 with an empty text.
		string[] places = { "CASTLE", "SHIP", "BAR", "SNOW", "SPACE", "DOJO", "ISLAND", "CANDY", "PIXEL" };
		int[] unlockPoints = { 0, 25, 50, 75, 100, 150, 300, 500, 600 };
		// Five entries, price 0 at index 0. This same array serves as the ice and sheep prices in
		// both stores.
		int[] powerPrices = { 0, 100, 200, 400, 800 };

		Obj ("EventController", null).AddComponent<EventController> ();
		Analytics analytics = Obj ("Analytics", null).AddComponent<Analytics> ();
		// Analytics reaches the GoogleAnalyticsV3 component through v3; both sit on the same
		// object.
		analytics.v3 = analytics.gameObject.AddComponent<GoogleAnalyticsV3> ();
		Obj ("AdsController", null).AddComponent<AdsController> ();
		Obj ("SocialController", null).AddComponent<SocialController> ();
		Obj ("ShopController", null).AddComponent<ShopController> ();

		GameObject audio = Obj ("AudioManager", null);
		audio.AddComponent<AudioSource> ();
		// Each listed effect gets a child object with its own AudioSource, named as in the list.
		// AudioManager is added only after the loop, so these children already exist when it is
		// created.
		foreach (string effect in new[] { "Jump", "FallWater", "FallGarbage", "FallSpace", "GameOver", "Countdown", "ButtonPress", "BuyButton", "BonusDiamonds", "CharacterSwap", "BackgroundSwap", "InGame", "MenuSound", "Sheep", "Ice" })
			Obj (effect, audio.transform).AddComponent<AudioSource> ();
		audio.AddComponent<AudioManager> ();

		GameManager game = Obj ("GameManager", null).AddComponent<GameManager> ();
		game.DiamondRateDefault = 10;
		game.CountDownTime = 6;
		game.PayToContinuePrice = 50;

		GameObject queueObject = Obj ("Queue", null);
		queueObject.AddComponent<SpriteRenderer> ();
		QueueController queue = queueObject.AddComponent<QueueController> ();
		queue.JumpInterval = 0.05f;
		queue.MonsterChance = 40;
		queue.WaypointStepSize = 3;
		// The waypoints are children of this container, so their positions are local to it.
		queue.WaypointContainer = Obj ("Waypoints", queueObject.transform).transform;
		for (int i = 0; i < 12; i++)
			Point ("Waypoint " + i, queue.WaypointContainer, i - 12, -8);
		// Gate and Away lie to the right of the line on the same y = -8. Edge and Fall, on the
		// next line, go straight down from x = 0 to y = -10 and then y = -40.
		queue.AlowedWaypoints = new[] { Point ("Gate", queueObject.transform, 2, -8), Point ("Away", queueObject.transform, 20, -8) };
		queue.DeniedWaypoints = new[] { Point ("Edge", queueObject.transform, 0, -10), Point ("Fall", queueObject.transform, 0, -40) };
		queue.ScenarioBackgrounds = backgrounds;
		queue.CharacterPrefabs = new GameObject[19];
		for (int i = 0; i < 19; i++)
			queue.CharacterPrefabs [i] = Character ("Character " + i, characters [i], false, false);
		queue.MonsterPrefabs = new GameObject[9];
		for (int i = 0; i < 9; i++)
			queue.MonsterPrefabs [i] = Character ("Monster " + i, new Sprite ("Monster " + i), true, false);
		queue.SheepPrefab = Character ("Sheep", new Sprite ("Sheep"), false, true);
		queue.SheepController = new RuntimeAnimatorController ("Sheep");
		SpriteRenderer smoke = Spr ("Smoke", null);
		// The smoke object is built first, with DestroyAfterTime set to one second. It is then
		// passed through Engine.Asset, like the character prefabs, and the queue keeps the result.
		smoke.gameObject.AddComponent<DestroyAfterTime> ().Seconds = 1;
		queue.SmokePrefab = Engine.Asset (smoke.gameObject);
		queue.Offset = new Vector3 (0, 1, 0);

		Timer timer = Obj ("Timer", null).AddComponent<Timer> ();
		timer.maxTime = 20;
		timer.filter = 1;
		timer.interval = 5;
		timer.IncreaseRate = 1.5f;
		timer.decreaseRate = 0.005f;
		timer.minFilter = 0.5f;

		PowerManager power = Obj ("PowerManager", null).AddComponent<PowerManager> ();
		power.FillRate = 20;
		power.FillFactor = 1;
		power.MinFillRate = 5;
		// Each power array has five entries, as many as powerPrices: index 0 has duration 0 and
		// freeze factor 1, and the values rise from index 1.
		power.IceDuration = new float[] { 0, 12, 15, 18, 21 };
		power.SheepDuration = new float[] { 0, 12, 15, 18, 21 };
		power.FreezeFactor = new float[] { 1, 2, 2.5f, 3, 3.5f };

		GameObject storeObject = Obj ("StoreController", null);
		// The store's scenery sprites are children of the StoreController object. Spr names each
		// sprite after its object.
		Transform scenery = storeObject.transform;
		StoreController store = storeObject.AddComponent<StoreController> ();
		store.character = Spr ("StoreCharacter", scenery);
		store.characterTopo = Spr ("CharacterTopo", scenery);
		store.BackGroundPart = Spr ("BackgroundPart", scenery);
		store.castleTower = Spr ("CastleTower", scenery).gameObject;
		store.castleChains = Spr ("CastleChains", scenery).gameObject;
		store.shipGrade = Spr ("ShipGrade", scenery).gameObject;
		store.barRope = Spr ("BarRope", scenery).gameObject;
		// DojoObjects, IslandObjects, SpaceObjects and BarObjects are plain parents with one
		// sprite child each, so each group shows or hides as a whole.
		store.dojoObjects = Obj ("DojoObjects", scenery);
		Spr ("DojoRoof", store.dojoObjects.transform);
		store.islandObjects = Obj ("IslandObjects", scenery);
		Spr ("Palm", store.islandObjects.transform);
		store.spaceObjects = Obj ("SpaceObjects", scenery);
		Spr ("Planet", store.spaceObjects.transform);
		store.skyClouds = Spr ("Clouds", scenery).gameObject;
		store.barObjetcs = Obj ("BarObjects", scenery);
		Spr ("Barrel", store.barObjetcs.transform);
		store.barTrash = Spr ("BarTrash", scenery).gameObject;
		store.WaterSquirt = Obj ("WaterSquirt", scenery).AddComponent<Animator> ();
		store.characters = characters;
		store.backgrounds = backgrounds;
		store.backgroundParts = Sprites ("Background Part ", 9);
		store.characterPrices = new int[19];
		store.characterIds = new string[19];
		store.characterNames = new string[19];
		for (int i = 0; i < 19; i++) {
			// Character i costs 50 * i: 0 for character 0, 900 for character 18. Its id
			// "character" + i and its name share the same index.
			store.characterPrices [i] = 50 * i;
			store.characterIds [i] = "character" + i;
			store.characterNames [i] = "Character " + i;
		}
		store.backgroundNames = places;
		store.backgroundUnlockPoints = unlockPoints;
		// These texts line up with unlockPoints: index 4 reads "SCORE 100" beside the value 100.
		store.backgroundUnlockTexts = new[] { "", "SCORE 25", "SCORE 50", "SCORE 75", "SCORE 100", "SCORE 150 TWICE IN A ROW", "SCORE 300 THREE TIMES IN A ROW", "SCORE 500 WITH CHARACTER 16", "SCORE 600 WITH CHARACTER 17" };
		store.backgroundEnemies = new string[9];
		for (int i = 0; i < 9; i++)
			store.backgroundEnemies [i] = places [i] + " MONSTER";
		store.normalMaterial = normal;
		store.grayScaleMaterial = gray;
		// The pack values and prices are parallel arrays: 1500 diamonds for 0.99 and 4500 for
		// 2.99. These amounts match the ones ShopController credits.
		store.DiamondPackValues = new float[] { 1500, 4500 };
		store.DiamondPackSprites = packs;
		store.DiamondPackPrices = new float[] { 0.99f, 2.99f };
		store.DoubleDiamondsSprite = doubleDiamonds;
		store.DoubleDiamondPrice = 1.99f;
		store.IcePowerSprites = iceSprites;
		store.IcePowerPrices = powerPrices;
		store.SheepPowerSprites = sheepSprites;
		store.SheepPowerPrices = powerPrices;
		store.SheepSprite = new Sprite ("Sheep");
		// GameManager gets the very CharacterTopo object that the store draws on.
		game.CharacterTopo = store.characterTopo.gameObject;

		Store2Controller upgrade = Obj ("Store2Controller", null).AddComponent<Store2Controller> ();
		// Store2Controller carries no characters, so its four character arrays are empty. Its
		// diamond, double-diamond and power data are the same arrays and sprites given to
		// StoreController.
		upgrade.characters = new Sprite[0];
		upgrade.characterPrices = new int[0];
		upgrade.characterIds = new string[0];
		upgrade.characterNames = new string[0];
		upgrade.normalMaterial = normal;
		upgrade.grayScaleMaterial = gray;
		upgrade.DiamondPackValues = store.DiamondPackValues;
		upgrade.DiamondPackSprites = packs;
		upgrade.DiamondPackPrices = store.DiamondPackPrices;
		upgrade.DoubleDiamondsSprite = doubleDiamonds;
		upgrade.DoubleDiamondPrice = store.DoubleDiamondPrice;
		upgrade.IcePowerSprites = iceSprites;
		upgrade.IcePowerPrices = powerPrices;
		upgrade.SheepPowerSprites = sheepSprites;
		upgrade.SheepPowerPrices = powerPrices;

		GameObject cameraContainer = Obj ("CameraContainer", null);
		// CameraContainer holds CameraRig, which holds Main Camera. GameManager gets the Animator
		// of both the container and the rig.
		game.cameraContainerAnimator = cameraContainer.AddComponent<Animator> ();
		GameObject cameraRig = Obj ("CameraRig", cameraContainer.transform);
		game.cameraAnimator = cameraRig.AddComponent<Animator> ();
		CameraManager cameraManager = cameraRig.AddComponent<CameraManager> ();
		Obj ("Main Camera", cameraRig.transform).AddComponent<Camera> ().orthographicSize = 16;
		// Bottom sits at y = -16, as far down as the orthographic size of 16, which is half the
		// view's height. It is a root object, not under the camera rig.
		cameraManager.bottom = Point ("Bottom", null, 0, -16).gameObject;

		// The score display is a root object outside the canvas, with a TextMesh rather than UI
		// text. It starts inactive.
		GameObject scoreMenu = Obj ("ScoreMenu", null, false);
		TextMesh score = Mesh ("Score", scoreMenu.transform);
		score.gameObject.AddComponent<Animator> ();

		// Ui adds a RectTransform, so this root and every Ui, Txt, Img and Btn object under it is
		// laid out as UI; the canvas transform is the parent of all the menus.
		GameObject uiObject = Ui ("UIController", null);
		Transform canvas = uiObject.transform;
		UIController ui = uiObject.AddComponent<UIController> ();
		ui.ScoreMenu = scoreMenu;
		ui.ScoreMesh = score;
		ui.normalMaterial = normal;
		ui.grayScaleMaterial = gray;
		ui.headCharacters = Sprites ("Head Character ", 19);
		ui.headEnemies = Sprites ("Head Monster ", 9);
		ui.IceBarFill = new Sprite ("Ice Bar");
		ui.NormalBarFill = new Sprite ("Timer Bar");
		ui.musicOn = new Sprite ("Music On");
		ui.musicOff = new Sprite ("Music Off");

		ui.MainMenu = Ui ("MainMenu", canvas);
		Transform menu = ui.MainMenu.transform;
		Btn ("Play", menu, ui.Play);
		ui.StoreButton = Btn ("Store", menu, ui.EnterStore);
		ui.UpgradeButton = Btn ("Upgrade", menu, ui.EnterUpgradeStore);
		// Btn has already put an Image on each button, so the music icon is the Music button's own
		// image.
		ui.musicButton = Btn ("Music", menu, ui.SwitchAudio).GetComponent<Image> ();
		// The lambda reads RateController.instance only when clicked. RateController is created
		// near the end of this method, after this line, and still receives the call.
		Btn ("RateUs", menu, () => RateController.instance.ShowRate (1));
		// Leaderboard hangs from the canvas, not from MainMenu, so deactivating MainMenu leaves it
		// showing.
		ui.LeaderboardButton = Btn ("Leaderboard", canvas, ui.ShowLeaderboard).gameObject;
		ui.CreditsButton = Ui ("CreditsButtons", canvas);
		ui.creditsButton = Btn ("Credits", ui.CreditsButton.transform, () => ui.ShowCredits (true)).gameObject;
		// Credits and CreditsBack share the CreditsButtons parent; the back button starts inactive
		// and the credits screen starts hidden.
		ui.creditsBackButton = Btn ("CreditsBack", ui.CreditsButton.transform, () => ui.ShowCredits (false), false).gameObject;
		ui.Credits = Txt ("CreditsScreen", canvas, "CREDITS", false).gameObject;

		ui.HighscoreMenu = Ui ("HighscoreMenu", canvas);
		ui.MaxScoreMesh = Mesh ("MaxScore", ui.HighscoreMenu.transform);
		// StoreMenu and UpgradeMenu are children of HighscoreMenu and start inactive, so they can
		// show only while HighscoreMenu is active.
		ui.StoreMenu = Ui ("StoreMenu", ui.HighscoreMenu.transform, false);
		Transform storeMenu = ui.StoreMenu.transform;
		ui.CharacterLeftButton = Btn ("CharacterLeft", storeMenu, () => ui.ChangeCharacter (false)).gameObject;
		ui.CharacterRightButton = Btn ("CharacterRight", storeMenu, () => ui.ChangeCharacter (true)).gameObject;
		ui.BackgroundLeftButton = Btn ("BackgroundLeft", storeMenu, () => ui.ChangeBackground (false)).gameObject;
		ui.BackgroundRightButton = Btn ("BackgroundRight", storeMenu, () => ui.ChangeBackground (true)).gameObject;
		ui.BuyButtonObj = Btn ("Buy", storeMenu, ui.BuyCharacter);
		// The store's BuyAnimator is the Animator that Btn put on the Buy button.
		store.BuyAnimator = ui.BuyButtonObj.GetComponent<Animator> ();
		ui.BuyButtonDiamonds = Btn ("BuyDiamonds", storeMenu, null);
		ui.PlayButton = Btn ("StorePlay", storeMenu, ui.Play);
		ui.CharacterPrice = Txt ("CharacterPrice", ui.BuyButtonObj.transform);
		ui.DiamondPackPrice = Txt ("DiamondPackPrice", ui.BuyButtonDiamonds.transform);
		ui.BackgroundName = Txt ("BackgroundName", storeMenu);
		ui.BackgroundUnlockText = Txt ("BackgroundUnlockText", storeMenu);
		ui.UnlockBackgroundAnimation = Ui ("UnlockBackground", storeMenu).AddComponent<Animator> ();

		ui.UpgradeMenu = Ui ("UpgradeMenu", ui.HighscoreMenu.transform, false);
		Transform upgradeMenu = ui.UpgradeMenu.transform;
		// The upgrade store's item sprite lives inside UpgradeMenu, unlike the main store's
		// scenery.
		upgrade.character = Spr ("UpgradeItem", upgradeMenu);
		ui.UpgradeLeftButton = Btn ("UpgradeLeft", upgradeMenu, () => ui.ChangeUpgrade (false)).gameObject;
		ui.UpgradeRightButton = Btn ("UpgradeRight", upgradeMenu, () => ui.ChangeUpgrade (true)).gameObject;
		ui.BuyButtonUpgrade = Btn ("BuyUpgrade", upgradeMenu, ui.BuyUpgrade);
		upgrade.BuyAnimator = ui.BuyButtonUpgrade.GetComponent<Animator> ();
		ui.BuyButtonUpgradeDiamonds = Btn ("BuyUpgradeMoney", upgradeMenu, ui.BuyUpgrade);
		ui.UpgradePlayButton = Btn ("UpgradePlay", upgradeMenu, upgrade.Play);
		ui.UpgradePrice = Txt ("UpgradePrice", ui.BuyButtonUpgrade.transform);
		ui.UpgradeDiamondPackPrice = Txt ("UpgradeDiamondPackPrice", ui.BuyButtonUpgradeDiamonds.transform);
		// powerInfo holds three entries: double diamonds at 0, ice at 1, sheep at 2. powerLevels
		// and powerTexts have only ice at 0 and sheep at 1, built under powerInfo [1] and [2], so
		// their index is one lower.
		upgrade.powerInfo = new[] { Txt ("DoubleDiamondsInfo", upgradeMenu, "DOUBLE DIAMONDS", false).gameObject, Ui ("IceInfo", upgradeMenu, false), Ui ("SheepInfo", upgradeMenu, false) };
		upgrade.powerLevels = new[] { Mesh ("IceLevel", upgrade.powerInfo [1].transform), Mesh ("SheepLevel", upgrade.powerInfo [2].transform) };
		upgrade.powerTexts = new[] { Mesh ("IceText", upgrade.powerInfo [1].transform), Mesh ("SheepText", upgrade.powerInfo [2].transform) };

		ui.Gameplay = Ui ("Gameplay", canvas, false);
		Transform gameplay = ui.Gameplay.transform;
		Btn ("Pause", gameplay, ui.Pause);
		ui.TimerSlider = Ui ("TimerSlider", gameplay).AddComponent<Slider> ();
		((RectTransform)ui.TimerSlider.transform).sizeDelta = new Vector2 (400, 40);
		ui.TimerFill = Img ("TimerFill", ui.TimerSlider.transform, "Timer Bar", true);
		// The Timer and the UIController hold the same slider, and the Timer's two rects are the
		// slider's and its fill's transforms.
		timer.slider = ui.TimerSlider;
		timer.normalRect = (RectTransform)ui.TimerSlider.transform;
		timer.fillRect = (RectTransform)ui.TimerFill.transform;
		ui.PowerSlider = Ui ("PowerSlider", gameplay).AddComponent<Slider> ();
		ui.PowerSlider.maxValue = 100;
		ui.winDiamond = Ui ("WinDiamond", gameplay).AddComponent<Animation> ();
		ui.imgTutorialRight = Img ("TutorialRight", gameplay, null, false);
		ui.TutorialRight = ui.imgTutorialRight.gameObject;
		ui.imgTutorialLeft = Img ("TutorialLeft", gameplay, null, false);
		ui.TutorialLeft = ui.imgTutorialLeft.gameObject;
		ui.opacityRight = Img ("OpacityRight", gameplay, "Dim", false).gameObject;
		ui.opacityLeft = Img ("OpacityLeft", gameplay, "Dim", false).gameObject;
		ui.IceEnablePanel = Txt ("IceEnablePanel", canvas, "ICE POWER!", false).gameObject;
		ui.SheepEnablePanel = Txt ("SheepEnablePanel", canvas, "SHEEP POWER!", false).gameObject;
		ui.IceScreenEffect = Img ("IceScreenEffect", canvas, "Ice Effect", false).gameObject;

		// The dim overlays all start inactive, each with its own sprite name.
		ui.Opacity = Img ("Opacity", canvas, "Dim", false).gameObject;
		ui.ParteCasteloOpacidade = Img ("ParteCasteloOpacidade", canvas, "Dim Castle", false).gameObject;
		ui.ParteCasteloOpacidadeCorrente = Img ("ParteCasteloOpacidadeCorrente", canvas, "Dim Castle Chain", false).gameObject;
		ui.ParteBarcoOpacidade = Img ("ParteBarcoOpacidade", canvas, "Dim Ship", false).gameObject;
		ui.DojoGameOver = Img ("DojoGameOver", canvas, "Dim Dojo", false).gameObject;
		ui.IslandGameOver = Img ("IslandGameOver", canvas, "Dim Island", false).gameObject;

		ui.PauseMenu = Ui ("PauseMenu", canvas, false);
		Btn ("Resume", ui.PauseMenu.transform, ui.Resume);

		ui.CountdownMenu = Ui ("CountdownMenu", canvas, false);
		Transform countdown = ui.CountdownMenu.transform;
		ui.CountdownTimer = Txt ("CountdownTimer", countdown);
		ui.countdownButton = Btn ("Continue", countdown, ui.Continue);
		ui.payToContinueButton = Btn ("PayToContinue", countdown, ui.PayToContinue);
		Btn ("Skip", countdown, ui.Skip);
		ui.CountdownUnpause = Ui ("CountdownUnpause", canvas, false);
		ui.CountdownTimerUnpause = Txt ("CountdownTimerUnpause", ui.CountdownUnpause.transform);

		ui.GameOverMenu = Ui ("GameOverMenu", canvas, false);
		Transform gameOver = ui.GameOverMenu.transform;
		// These buttons chain several calls. The game-over menu is hidden only after the
		// UIController call that comes before it has returned.
		Btn ("Retry", gameOver, () => {
			ui.Retry ();
			ui.GameOverMenu.SetActive (false);
		});
		Btn ("GameOverStore", gameOver, () => {
			ui.OpenStoreGameOver ();
			ui.ShowStoreScreen ();
			ui.GameOverMenu.SetActive (false);
		});
		Btn ("Home", gameOver, () => {
			game.PlayCameraAnimation (false);
			ui.ShowMainMenu ();
		});
		ui.bonusDiamondsButton = Btn ("BonusDiamonds", gameOver, ui.MoreDiamonds);
		// imgBonus is the Image that Btn put on the bonus button.
		ui.imgBonus = ui.bonusDiamondsButton.GetComponent<Image> ();
		ui.NewRecord = Txt ("NewRecord", gameOver, "NEW RECORD!", false).gameObject;
		ui.ThemeUnlocked = Txt ("ThemeUnlocked", gameOver, "THEME UNLOCKED!", false).gameObject;
		ui.DoubleDiamondsIcon = Img ("DoubleDiamondsIcon", gameOver, "Double Diamonds", false).gameObject;
		ui.MoneyMenu = Ui ("MoneyMenu", gameOver);
		ui.CoinsGameOver = Txt ("CoinsGameOver", ui.MoneyMenu.transform);
		ui.MoneyBonusMenu = Ui ("MoneyBonusMenu", gameOver, false);
		ui.CoinsBonus = Txt ("CoinsBonus", ui.MoneyBonusMenu.transform);
		// LittleDiamondStart, here, and DiamondCounter, below, are empty UI objects used only for
		// their positions.
		ui.LittleDiamondStart = Ui ("LittleDiamondStart", gameOver);

		ui.AllMoneyMenu = Ui ("AllMoneyMenu", canvas);
		ui.CoinsStore = Txt ("Diamonds", ui.AllMoneyMenu.transform);
		ui.LittleDiamondEnd = Point ("DiamondCounter", ui.AllMoneyMenu.transform, 400, 900).gameObject;
		// The little diamond is built active at the root and then passed through Engine.Asset,
		// like the other prefabs, before UIController keeps it.
		GameObject littleDiamond = Img ("LittleDiamond", null, "Diamond", true).gameObject;
		littleDiamond.AddComponent<LittleDiamond> ();
		ui.LittleDiamondsPrefab = Engine.Asset (littleDiamond);

		GameObject daily = Ui ("DailyRewards", canvas);
		CanvasGroup group = daily.AddComponent<CanvasGroup> ();
		group.alpha = 0;
		// With alpha 0, Host.Look skips the panel and everything in it. With the group neither
		// interactable nor blocking raycasts, Host.Pressable refuses Claim, until DailyRewards
		// changes the group.
		group.blocksRaycasts = group.interactable = false;
		Transform rewards = Ui ("Rewards", daily.transform).transform;
		DailyRewards dailyRewards = daily.AddComponent<DailyRewards> ();
		dailyRewards.diamondPositions = new Transform[5];
		for (int i = 0; i < 5; i++) {
			Txt ("Day " + (i + 1), rewards, "DAY " + (i + 1));
			// For i = 0 to 4 the labels read DAY 1 to DAY 5, and the diamond points sit at x =
			// -200, -100, 0, 100, 200 on y = 0.
			dailyRewards.diamondPositions [i] = Point ("Diamonds " + (i + 1), rewards, 100 * i - 200, 0);
		}
		Btn ("Claim", daily.transform, dailyRewards.GiveReward);

		GameObject rateObject = Ui ("RateController", canvas);
		RateController rate = rateObject.AddComponent<RateController> ();
		// The rate panel starts inactive; its Rate and Cancel buttons are its children, so they
		// show only with it.
		rate.ratePanel = Txt ("RatePanel", rateObject.transform, "ENJOYING THE GAME? RATE IT!", false).gameObject;
		Btn ("Rate", rate.ratePanel.transform, rate.Rate);
		Btn ("Cancel", rate.ratePanel.transform, rate.CancelRate);
	}

	/// <summary>
	/// Every other helper goes through this one. A null parent leaves the object at the root, which
	/// is where Host.Look begins its walk.
	/// </summary>
	static GameObject Obj (string name, Transform parent, bool active = true, params Type[] types)
	{
		GameObject go = new GameObject (name, types);
		go.transform.SetParent (parent);
		go.active = active;
		return go;
	}

	/// <summary>
	/// The RectTransform marks the object as UI; Host.Click and the timer cast such transforms to
	/// RectTransform.
	/// </summary>
	static GameObject Ui (string name, Transform parent, bool active = true)
	{
		return Obj (name, parent, active, typeof(RectTransform));
	}

	/// <summary>
	/// A point is a bare UI object used only for its position, which is local to its parent.
	/// </summary>
	static Transform Point (string name, Transform parent, float x, float y)
	{
		Transform point = Ui (name, parent).transform;
		point.localPosition = new Vector3 (x, y, 0);
		return point;
	}

	static Sprite[] Sprites (string prefix, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites [i] = new Sprite (prefix + i);
		return sprites;
	}

	static SpriteRenderer Spr (string name, Transform parent)
	{
		SpriteRenderer renderer = Obj (name, parent).AddComponent<SpriteRenderer> ();
		renderer.sprite = new Sprite (name);
		return renderer;
	}

	/// <summary>
	/// A null sprite leaves the image bare; Host.Look lists an Image only when it has a sprite or a
	/// material.
	/// </summary>
	static Image Img (string name, Transform parent, string sprite, bool active)
	{
		Image image = Ui (name, parent, active).AddComponent<Image> ();
		if (sprite != null)
			image.sprite = new Sprite (sprite);
		return image;
	}

	static Text Txt (string name, Transform parent, string text = "", bool active = true)
	{
		Text label = Ui (name, parent, active).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The TextMesh gets a MeshRenderer and a SortingLayerExposer on the same object.
	/// </summary>
	static TextMesh Mesh (string name, Transform parent)
	{
		GameObject go = Obj (name, parent);
		go.AddComponent<MeshRenderer> ();
		go.AddComponent<SortingLayerExposer> ();
		return go.AddComponent<TextMesh> ();
	}

	/// <summary>
	/// Every button gets an Image and an Animator, which is why GetComponent on a button elsewhere
	/// in this method finds one. A null click adds no listener.
	/// </summary>
	static Button Btn (string name, Transform parent, UnityAction click, bool active = true)
	{
		GameObject go = Ui (name, parent, active);
		go.AddComponent<Image> ();
		go.AddComponent<Animator> ();
		Button button = go.AddComponent<Button> ();
		if (click != null)
			button.onClick.AddListener (click);
		return button;
	}

	/// <summary>
	/// A prefab of a queue character.
	/// </summary>
	static GameObject Character (string name, Sprite sprite, bool monster, bool sheep)
	{
		// Each character, monster and sheep prefab gets the same stopping distance, smoothing and
		// difficulty values; only the two flags differ. It is built at the root and returned
		// through Engine.Asset.
		GameObject go = Obj (name, null);
		go.AddComponent<SpriteRenderer> ().sprite = sprite;
		go.AddComponent<Animator> ();
		CharacterController character = go.AddComponent<CharacterController> ();
		character.StopingDistance = 0.1f;
		character.MoveSmooth = 5;
		character.DificultyFactor = 20;
		character.IsMonster = monster;
		character.IsSheep = sheep;
		return Engine.Asset (go);
	}
}

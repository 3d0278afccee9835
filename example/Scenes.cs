// Builds each scene when SceneManager raises sceneLoaded, as the scene file would in Unity: the
// objects, the scripts on them with their inspector values, the buttons wired to the scripts'
// handlers, and the prefabs as assets. It also moves the runners by their animation's root motion.
using System;
using System.Linq;
using ReuseScroller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// These are kept static because Build receives only the scene, so Open must set them before
	/// the first load.
	/// </summary>
	static GameServer gameServer;
	static MatchServer matchServer;

	// Points the scripts at the servers and loads "Login".
	public static void Open(GameServer game, MatchServer match)
	{
		gameServer = game;
		matchServer = match;
		// Build is subscribed before LoadScene so that Login is built as well.
		SceneManager.sceneLoaded += Build;
		// Engine calls this after each fixed step's FixedUpdate, so the motion uses
		// Time.fixedDeltaTime.
		Engine.fixedStep = RootMotion;
		SceneManager.LoadScene("Login");
		// This frame ends with SceneManager.Load, so the Login scene is loaded before Open
		// returns.
		Engine.Frame();
	}

	// Unity moves a runner by its clips' root motion: forward at the Animator's "Speed", unless its
	// Rigidbody is frozen.
	static void RootMotion()
	{
		foreach (GameObject go in Engine.objects.ToArray())
		{
			Animator anim = go.GetComponent<Animator>();
			// Every active object with an Animator must also have a Rigidbody, since its
			// constraints are read without a check.
			if (go.activeInHierarchy && anim && go.GetComponent<Rigidbody>().constraints != RigidbodyConstraints.FreezeAll)
			{
				// Example: a Speed of 4 with a 0.02 s step moves the runner 0.08 along its forward
				// axis.
				go.transform.position = go.transform.position + go.transform.forward * anim.GetFloat("Speed") * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Scenes not named here are left empty.
	/// </summary>
	static void Build(Scene scene)
	{
		switch (scene.name)
		{
		case "Login":
			Login();
			break;
		case "ModeSelection":
			ModeSelection();
			break;
		case "CharacterSelectionScreen":
			CharacterSelection();
			break;
		case "Test100m":
			Race();
			break;
		case "Match":
			Match();
			break;
		case "Boxes":
			Boxes();
			break;
		}
	}

	static void Login()
	{
		GameObject manager = Make("FacebookManager");
		FacebookManager fbm = manager.AddComponent<FacebookManager>();
		manager.AddComponent<NetworkClient>().url = gameServer.url;
		fbm.GameScene = "ModeSelection";
		fbm.mainPanel = Make("MainPanel");
		fbm.discPanel = Make("DisclaimerPanel");
		// No handler is given, so these buttons get no listener here; FacebookManager receives
		// them as fields instead.
		fbm.loginBttn = Click("Login", fbm.mainPanel, null);
		fbm.discBttn = Click("Disclaimer", fbm.mainPanel, null);
		fbm.closeBttn = Click("Close", fbm.discPanel, null);
		Label("DisclaimerText", fbm.discPanel, "Scores and friends are kept on the game's server.");
		Label("TapToPlay", fbm.mainPanel, "Log in to play").gameObject.AddComponent<BlinkText>();
		// The profile image sits at the root, outside both panels.
		fbm.fbimagen = Add<Image>("ProfileImage").gameObject;
	}

	static void ModeSelection()
	{
		ModeSelection selection = Add<ModeSelection>("ModeSelection");
		selection.myMainCamera = Make("Main Camera").transform;
		// Each mode is made with Prefab as an asset; the two races both lead to
		// CharacterSelectionScreen and differ only in useEnergyMeter.
		selection.modes = new[] {
			Mode(1, "100 m tapping race", false, "CharacterSelectionScreen"),
			Mode(2, "100 m energy race", true, "CharacterSelectionScreen"),
			Mode(3, "Match", false, "Match"),
			Mode(4, "Falling boxes", false, "Boxes") };
		selection.ModeNameText = Label("ModeName");
		Click("Left", null, selection.GoLeft);
		Click("Right", null, selection.GoRight);
		Click("Select", null, selection.SelectMode);
	}

	static GameObject Mode(int id, string name, bool useEnergyMeter, string scene)
	{
		GameMode mode = Prefab(name).AddComponent<GameMode>();
		mode.ModeId = id;
		mode.ModeName = name;
		mode.useEnergyMeter = useEnergyMeter;
		mode.GameModeScene = scene;
		return mode.gameObject;
	}

	// Three runners; the first one is already bought. Goal times ascend: gold, silver, bronze.
	static GameObject[] Runners()
	{
		// Both CharacterSelection and Race call this, so each scene gets its own fresh runner
		// prefabs with the same stats; the cost rises with base speed, as 0, 500 and 2000.
		return new[] {
			Runner("Dash", 1, 4f, 0, new[] { 29f, 33f, 38f }, true),
			Runner("Blaze", 2, 4.4f, 500, new[] { 27f, 31f, 36f }, false),
			Runner("Comet", 3, 5f, 2000, new[] { 24f, 28f, 33f }, false) };
	}

	static GameObject Runner(string name, int id, float baseSpeed, int unlockCost, float[] prizesGoal, bool purchased)
	{
		BotControlScript bot = Prefab(name).AddComponent<BotControlScript>();
		bot.gameObject.AddComponent<AnimTriggers>();
		bot.characterName = name;
		bot.characterId = id;
		bot.baseSpeed = baseSpeed;
		bot.unlockCost = unlockCost;
		bot.prizesGoal = prizesGoal;
		bot.purchased = purchased;
		return bot.gameObject;
	}

	static void CharacterSelection()
	{
		// There is one clip, so 0 is the only music index that AudioManager.PlayMusic can take
		// here.
		Add<AudioManager>("AudioManager").music = new[] { new AudioClip { name = "Theme" } };
		CharacterSelection cs = Add<CharacterSelection>("CharacterSelection");
		cs.myMainCamera = Make("Main Camera").transform;
		cs.SceneName = "Test100m";
		cs.characters = Runners();
		cs.characterNameText = Label("CharacterName");
		// Ten images, named Star1 to Star10.
		cs.starSpeed = Enumerable.Range(1, 10).Select(i => Add<Image>("Star" + i)).ToArray();
		// Gold, silver, bronze, the same order as each runner's prizesGoal.
		cs.goalTimesText = new[] { Label("GoldTime"), Label("SilverTime"), Label("BronzeTime") };
		cs.goalTimesTextShadows = new[] { Label("GoldTimeShadow"), Label("SilverTimeShadow"), Label("BronzeTimeShadow") };
		cs.cupsEarned = new[] { Make("GoldCup"), Make("SilverCup"), Make("BronzeCup") };
		cs.bestTimeText = Label("BestTime");
		cs.totalCoinsText = Label("TotalCoins");
		cs.lockImage = Add<Image>("Lock");
		cs.levelCostText = Label("Cost");
		cs.levelCostTextX = Label("CostX", null, "x");
		cs.costImage = Click("BuyCharacter", null, cs.BuyCoinClick).gameObject;
		cs.upgradeImage = Click("BuyUpgrade", null, cs.BuyUpgradeClick).gameObject;
		cs.buyGroup = Make("BuyGroup");
		cs.buyText = Label("BuyText", cs.buyGroup);
		cs.buyshadowText = Label("BuyShadowText", cs.buyGroup);
		Click("Buy", cs.buyGroup, cs.BuyClick);
		Click("Cancel", cs.buyGroup, cs.BuyCancelClick);
		Click("Left", null, cs.GoLeft);
		Click("Right", null, cs.GoRight);
		Click("Select", null, cs.SelectCharacter);

		GameObject panel = Make("LeaderboardPanel");
		// The CloseButton on Leaderboard opens the panel and the one on CloseLeaderboard closes
		// it, as doOpen says.
		Panel(Click("Leaderboard", null, cs.LeaderboardClick), panel, true);
		Panel(Click("CloseLeaderboard", panel, null), panel, false);
		// The FacebookManager is found through FacebookManager.Instance when the button is
		// clicked, not when this scene is built.
		Click("Friends", panel, () => FacebookManager.Instance().GetFriendsScore());
		cs.fbimagen = Add<Image>("MyPicture", panel).gameObject;
		cs.myDisplayName = Label("MyName", panel);
		cs.ScoreText = Label("MyBestTime", panel);
		cs.SubScore1Text = Label("MyGoldCups", panel);
		cs.SubScore2Text = Label("MySilverCups", panel);
		cs.SubScore3Text = Label("MyBronzeCups", panel);
		cs.leaderboardUI = panel.AddComponent<ExampleController>();
		ScoreCell cell = Add<ScoreCell>("ScoreCell", panel);
		cell.profileImg = Add<Image>("Picture", cell.gameObject);
		cell.txtRank = Label("Rank", cell.gameObject);
		cell.txtDisplayName = Label("Name", cell.gameObject);
		cell.txtCupsGold = Label("Gold", cell.gameObject);
		cell.txtCupsSilver = Label("Silver", cell.gameObject);
		cell.txtCupsBronze = Label("Bronze", cell.gameObject);
		cell.txtScore = Label("Score", cell.gameObject);
		// The panel is deactivated last, after its children exist; while it stays inactive, the
		// engine awakens none of the scripts on it or under it.
		panel.SetActive(false);
	}

	static void Panel(Button button, GameObject panel, bool doOpen)
	{
		CloseButton close = button.gameObject.AddComponent<CloseButton>();
		close.closeBttn = button;
		close.myPanel = panel;
		close.doOpen = doOpen;
	}

	// The runner starts on the start line at x = -1 and runs along +x to the goal 100 on.
	static void Race()
	{
		LevelStart level = Add<LevelStart>("LevelStart");
		level.playerprefabs = Runners();
		// The camera starts at the start line's x, 3 up and 10 back.
		level.mCamera = Make("Main Camera", null, -1f, 3f, -10f);
		level.mCamera.AddComponent<CameraFollow>();
		// Order: gold, silver and bronze cup, then coin.
		level.cupsprefabs = new[] { Cup("GoldCupPrize"), Cup("SilverCupPrize"), Cup("BronzeCupPrize"), Cup("CoinPrize") };
		level.paceSlider = Slider("PaceSlider");
		level.energySlider = Slider("EnergySlider");
		level.velocityText = Label("Velocity");
		level.racetimeText = Label("RaceTime");
		// The start is at x -1, the jump zone at 50 and the goal at 99; the width argument becomes
		// the box's x scale along the track.
		Trigger("RaceStart", -1f, 0.2f);
		Trigger("JumpTrigger", 50f, 2f);
		Trigger("RaceGoal", 99f, 0.2f);
		Make("Laser", null, 70f, 0.2f, -5f).AddComponent<LaserBeam>();
		PausedScript pause = Add<PausedScript>("Pause");
		// The pause object is itself the button that calls PauseClick.
		pause.gameObject.AddComponent<Button>().onClick.AddListener(pause.PauseClick);
		pause.pausedimg = Add<Image>("PausedImage");
		pause.overlayimg = Add<Image>("Overlay");
		pause.pausedtext = Label("PausedText", null, "PAUSED");
	}

	static GameObject Cup(string name)
	{
		return Prefab(name).AddComponent<WaveEffect>().gameObject;
	}

	static Slider Slider(string name)
	{
		Slider slider = Add<Slider>(name);
		// Both sliders run up to 100.
		slider.maxValue = 100f;
		return slider;
	}

	static void Trigger(string name, float x, float width)
	{
		GameObject trigger = Make(name, null, x, 0f, 0f);
		trigger.transform.localScale = new Vector3(width, 4f, 10f);
		trigger.AddComponent<BoxCollider>();
	}

	static void Match()
	{
		MyGameManager gm = Add<MyGameManager>("GameManager");
		gm.drawHealth = true;
		// Show prints the textures OnGUI draws by name, so these appear as "gui Frame" and "gui
		// Health".
		gm.frameTexture = new Texture2D(1, 1) { name = "Frame" };
		gm.healthTexture = new Texture2D(1, 1) { name = "Health" };
		gm.minTimeText = Label("Minutes");
		gm.sepTimeText = Label("Separator", null, ":");
		gm.segTimeText = Label("Seconds");
		gm.roundNumberText = Label("Round");
		// Player one's health bar is at x 300 and player two's at 340, both at y 20.
		gm.p1hX = 300;
		gm.p1hY = 20;
		gm.p2hX = 340;
		gm.p2hY = 20;
		// The towers stand 5 either side of the origin.
		gm.p1Tower = Make("Tower1", null, -5f, 0f, 0f);
		Label("Tower1Label", gm.p1Tower, "YOU").gameObject.AddComponent<UIDirectionControl>();
		gm.p2Tower = Make("Tower2", null, 5f, 0f, 0f);
		gm.p2Tower.AddComponent<ShakeEffect>();
		MatchNetworkClient client = Add<MatchNetworkClient>("MatchClient");
		// The client connects over loopback to the port the MatchServer took.
		client.hostserver = "127.0.0.1";
		client.hostport = matchServer.port;
		client.gm = gm;
	}

	static void Boxes()
	{
		WaveManager waves = Add<WaveManager>("WaveManager");
		waves.player = Make("Player").transform;
		// The box prefab carries CubeFall, which moves it down and removes it once it is 30 below
		// its player.
		waves.cubepf = Prefab("Box");
		waves.cubepf.AddComponent<CubeFall>();
		waves.pointsText = Label("Points");
	}

	/// <summary>
	/// SetParent with worldPositionStays false makes x, y and z relative to the parent, or world
	/// coordinates when there is none.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent ? parent.transform : null, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Prefab(string name)
	{
		// A prefab is never parented or positioned; only the asset flag sets it apart from Make.
		return new GameObject(name) { asset = true };
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static Text Label(string name, GameObject parent = null, string text = "")
	{
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// With a null handler the button gets no listener.
	/// </summary>
	static Button Click(string name, GameObject parent, Action onClick)
	{
		Button button = Add<Button>(name, parent);
		if (onClick != null)
		{
			button.onClick.AddListener(onClick);
		}
		return button;
	}
}

// Stands in for the engine's scene loading: the game's scene (controller, UI and its panes, the town,
// the cap, cameras, pools and their prefabs) built from blank placeholders, with the numbers and
// parts the scene would hold where the game's code needs them.
using System;
using UnityEngine;

public static class Scene
{
	public static GameController controller;
	public static UIControl ui;
	public static Town town;
	public static Cap cap;
	public static Collider swipeArea;

	// A straight road segment's length, and the distance from a turn's start to its turning point
	const float segmentLength = 60f, turnLength = 20f;

	public static void BuildScene()
	{
		Host.LoadScene(Build);
	}

	static void Build()
	{
		// The main objects, in the order they wake: the time first, the cap's text camera before the
		// controller dresses the cap.
		New<TimeManager>("TimeManager");
		CapTextBaker baker = New<CapTextBaker>("CapTextCamera", typeof(Camera));
		AudioControl audio = New<AudioControl>("Audio");
		New<UICam>("UICamera", typeof(Camera), typeof(STouchSCamController));
		MainCam mainCam = New<MainCam>("MainCamera", typeof(Camera), typeof(STouchSCamController));
		cap = New<Cap>("Cap", typeof(Animator), typeof(CapBlinker), typeof(CapTimer), typeof(Collider));
		controller = New<GameController>("GameController");
		Powerups powerups = Child<Powerups>(controller);
		CapItemManager items = Child<CapItemManager>(controller);
		Child<StreetCompletionTimer>(controller);
		Child<RunTimer>(controller);
		Child<CoinRotator>(controller);
		ui = New<UIControl>("UI");
		town = New<Town>("Town");
		TownBuilder builder = New<TownBuilder>("TownBuilder");
		NickRegistration registration = New<NickRegistration>("Registration");
		SwipeController swipe = New<SwipeController>("SwipeArea", typeof(Collider));
		swipeArea = swipe.GetComponent<Collider>();

		// The minigames' touches go through the main camera's dispatcher, off until a minigame needs it.
		controller.minigameTouchControl = mainCam.GetComponent<STouchSCamController>();
		controller.minigameTouchControl.enabled = false;

		Component[] mains = { baker, audio, mainCam, cap, controller, ui, town, builder, registration, swipe };
		Component[] shared = { controller, ui, cap, town, builder, audio, baker, powerups, items, registration };
		foreach(Component main in mains) {
			foreach(MonoBehaviour script in main.GetComponentsInChildren<MonoBehaviour>(true)) {
				Host.Fill(script, shared);
			}
		}
		// The outfits the shop shows and the cap wears
		items.itemSets = new CapItemSet[3];
		for(int i = 0; i < items.itemSets.Length; i++) {
			CapItemSet set = items.itemSets[i] = Child<CapItemSet>(items);
			set.id = i;
			set.price = new Price(1000 * i, 0);
			Host.Fill(set);
		}
		// Art and parts the displays read from their own objects
		ui.countdown.textures = Blanks(4);
		ui.comic.pages = Blanks(3);
		baker.displayObject.AddComponent<TextMesh>();
		ui.powerupDisplay.gameObject.AddComponent<UIFloatingElement>();
		OrderMinigameHelpBar helpBar = controller.orderMinigame.helpBar;
		helpBar.left.AddComponent<UIFloatingElement>();
		helpBar.right.AddComponent<UIFloatingElement>();
		Host.Fill(helpBar.right.AddComponent<OrderMinigameClock>(), shared);
		cap.ripple.gameObject.AddComponent<ParticleSystem>();
		audio.coinAudio.gameObject.AddComponent<AudioSource>();
		audio.coinAudio.coinClips = new AudioClip[15];
		for(int i = 0; i < 15; i++) {
			audio.coinAudio.coinClips[i] = new AudioClip();
		}
		// The run's displays are parts of the HUD; the panes, popups and overlays start hidden.
		foreach(Component part in new Component[] { ui.coinCountDisplay, ui.diamondCountDisplay, ui.distanceDisplay, ui.goldCapCountDisplay,
				ui.platinumCapCountDisplay, ui.levelIndicator, ui.powerupDisplay, ui.powerDisplay, ui.superJumpButton, ui.pauseButton.transform }) {
			part.transform.SetParent(ui.hud.transform, false);
		}
		foreach(Transform part in ui.transform) {
			part.gameObject.SetActive(false);
		}
		ui.popupKiteTutorial.PREFS_KEY = "ShowKiteTutorial";
		// The shop's outfit page is hidden until the shop has set it up.
		ui.shopPane.itemSetPane.gameObject.SetActive(false);

		// The rankings' rows: copies of a row prefab, the top three with cups
		RollingList list = ui.rankingPane.rollingList;
		RollingListItem row = Prefab<RollingListItem>("RankingRow");
		Host.Fill(row);
		row.nameDisplay.gameObject.AddComponent<Renderer>();
		list.itemPrefab = row.gameObject;
		list.cups = new[] { Point(list.transform, "Cup", 0f), Point(list.transform, "Cup", 0f), Point(list.transform, "Cup", 0f) };
		list.itemHeight = 0.1f;

		BuildTown(builder);
		BuildButtons();
		RegisterResources();

		// Every part of the scene is drawn (blank).
		foreach(Component main in mains) {
			foreach(Transform part in main.GetComponentsInChildren<Transform>(true)) {
				if(part.GetComponent<Renderer>() == null) {
					part.gameObject.AddComponent<Renderer>();
				}
			}
		}
	}

	// ---- The town ----

	static void BuildTown(TownBuilder builder)
	{
		// The anchors move with the town's moving part; the first street starts just behind the cap.
		foreach(Transform anchor in new[] { town.startingAnchor, town.spawnablesAnchor, town.roadsAnchor, town.buildingsAnchor }) {
			anchor.SetParent(town.town, false);
		}
		town.startingAnchor.localPosition = new Vector3(0f, 0f, -5f);
		town.speed = 60f;
		builder.groundStreetsToChangeMin = 2;
		builder.groundStreetsToChangeMax = 4;
		builder.waterStreetsToChangeMin = 1;
		builder.waterStreetsToChangeMax = 3;
		builder.townStreetsToChangeMin = 1;
		builder.townStreetsToChangeMax = 3;

		// The first run's tutorial: the colliders that stop the run at each step along the tutorial
		// street (its straight, then the left corner), off until the tutorial starts.
		town.tutorialObject.transform.SetParent(town.town, false);
		float[] stepAt = { 8f, 18f, 28f, 38f, segmentLength + 2f };
		controller.tutorialColliders = new Collider[stepAt.Length];
		for(int i = 0; i < stepAt.Length; i++) {
			TutorialCollider step = Point(town.tutorialObject.transform, "TutorialStep", stepAt[i]).gameObject.AddComponent<TutorialCollider>();
			step.control = controller;
			step.stepToChangeTo = 2 * i + 1;
			controller.tutorialColliders[i] = step.gameObject.AddComponent<Collider>();
			controller.tutorialColliders[i].enabled = false;
		}

		RoadSegmentManager roads = builder.roadSegmentManager;
		Stock(roads.straightPool, Straight(GroundType.Beach), Straight(GroundType.Beach));
		Stock(roads.straightWaterPool, Straight(GroundType.Water));
		Stock(roads.straightTownPool, Straight(GroundType.Town));
		Stock(roads.straightBridgePool, Straight(GroundType.Bridges));
		Stock(roads.specialPrefabBridgePool, Straight(GroundType.Bridges));
		Stock(roads.straightGroundToWaterPool, Straight(GroundType.Water, true));
		Stock(roads.straightWaterToGroundPool, Straight(GroundType.Beach, true));
		Stock(roads.straightGroundToTownPool, Straight(GroundType.Town, true));
		Stock(roads.straightTownToGroundPool, Straight(GroundType.Beach, true));
		Stock(roads.straightWaterToTownPool, Straight(GroundType.Town, true));
		Stock(roads.straightTownToWaterPool, Straight(GroundType.Water, true));
		Stock(roads.finalTurnPool, Turn(RoadSegment.Type.CornerLeft, true, false), Turn(RoadSegment.Type.CornerRight, false, true));
		Stock(roads.finalTurnWaterPool, Turn(RoadSegment.Type.CornerLeftWater, true, false), Turn(RoadSegment.Type.CornerRightWater, false, true));
		Stock(roads.finalTurnTownPool, Turn(RoadSegment.Type.CornerLeftTown, true, false), Turn(RoadSegment.Type.CornerRightTown, false, true));
		Stock(roads.finalTurnBridgePool, Turn(RoadSegment.Type.Intersection, true, true));

		RoadItemSpawner spawner = builder.roadItemSpawner;
		Stock(spawner.coinPile, MakeCoin(Coin.Type.Normal));
		Stock(spawner.diamondPile, MakeCoin(Coin.Type.Diamond));
		Stock(spawner.specialCoinPile, MakeCoin(Coin.Type.Rocket), MakeCoin(Coin.Type.DoubleCoins), MakeCoin(Coin.Type.Minigame));
		Stock(spawner.magnetCoinPool, MakeCoin(Coin.Type.Magnet));
		Stock(spawner.letterCoinPool, MakeCoin(Coin.Type.Letter));
		Stock(spawner.goldCapPool, MakeCoin(Coin.Type.GoldCap));
		Stock(spawner.platinumCapPool, MakeCoin(Coin.Type.PlatinumCap));
		foreach(Pool pool in new[] { spawner.smallObstaclePile, spawner.smallWaterObstaclePool, spawner.smallTownObstaclePool,
				spawner.sideObstaclePile, spawner.sideWaterObstaclePool, spawner.sideTownObstaclePool, spawner.bridgeObstaclePool,
				spawner.wideObstaclePool, spawner.wideWaterObstaclePool }) {
			Stock(pool, MakeObstacle());
		}
		Stock(spawner.minigameTextPool, TextSet());
		// Coins in a row of five down a lane, an obstacle beside them.
		foreach(RoadItemPattern pattern in new[] { spawner.straightPattern, spawner.upWavePattern, spawner.downWavePattern, spawner.leftWavePattern, spawner.rightWavePattern }) {
			pattern.coinSlots = new Transform[5];
			for(int i = 0; i < 5; i++) {
				pattern.coinSlots[i] = Point(pattern.coinAnchor, "CoinSlot", 3f * i);
			}
			pattern.smallObstacleSlot.localPosition = new Vector3(0f, 0f, 6f);
		}
	}

	// A pool of copies of the prefabs, kept inactive out of the scene until handed out
	static void Stock(Pool pool, params PoolItem[] prefabs)
	{
		pool.prefabs = prefabs;
		pool.gameObject.SetActive(false);
	}

	static RoadSegment Straight(GroundType ground, bool groundChange = false)
	{
		RoadSegment segment = Prefab<RoadSegment>("Straight" + ground);
		segment.nextStraightSegmentAnchor = Point(segment.transform, "Next", segmentLength);
		segment.itemAnchors = new RoadSegmentItemAnchor[2];
		for(int i = 0; i < 2; i++) {
			segment.itemAnchors[i] = Point(segment.transform, "Items", segmentLength * (i + 3) / 6).gameObject.AddComponent<RoadSegmentItemAnchor>();
			segment.itemAnchors[i].groundType = ground;
		}
		if(groundChange) {
			Trigger<GroundChangeTrigger>(segment.transform, 1f).type = ground;
		}
		// A bridge has a gap over the water in its middle lane.
		if(ground == GroundType.Bridges) {
			Obstacle gap = Point(segment.transform, "Gap", segmentLength * 3 / 4).gameObject.AddComponent<Obstacle>();
			gap.groundOverride = GroundOverride.Water;
			Trigger<ObstacleTrigger>(gap.transform, 0f).parent = gap;
		}
		Host.Fill(segment);
		return segment;
	}

	// A final turn: its entry, its threshold at the turning point, and the anchors of the streets it turns to
	static TurnRoadSegment Turn(RoadSegment.Type type, bool left, bool right)
	{
		TurnRoadSegment turn = Prefab<TurnRoadSegment>("Turn" + type);
		turn.type = type;
		turn.turningPoint = Point(turn.transform, "TurningPoint", turnLength);
		turn.nextLeftSegmentAnchor = Point(turn.transform, "Left", turnLength, -90f);
		turn.nextRightSegmentAnchor = Point(turn.transform, "Right", turnLength, 90f);
		Host.Fill(turn);
		// The filler's placeholders where the turn has no way on
		turn.nextStraightSegmentAnchor = null;
		turn.nextLeftSegmentAnchor = left ? turn.nextLeftSegmentAnchor : null;
		turn.nextRightSegmentAnchor = right ? turn.nextRightSegmentAnchor : null;
		Trigger<TurnRoadSegmentTrigger>(turn.transform, 1f).control = turn;
		TurnRoadSegmentTrigger threshold = Trigger<TurnRoadSegmentTrigger>(turn.transform, turnLength);
		threshold.control = turn;
		threshold.type = TurnRoadSegmentTrigger.Type.TurnThreshold;
		return turn;
	}

	static Coin MakeCoin(Coin.Type type)
	{
		Coin coin = Prefab<Coin>("Coin" + type, typeof(Collider));
		coin.type = type;
		Host.Fill(coin);
		return coin;
	}

	static Obstacle MakeObstacle()
	{
		Obstacle obstacle = Prefab<Obstacle>("Obstacle");
		Trigger<ObstacleTrigger>(obstacle.transform, 0f).parent = obstacle;
		Host.Fill(obstacle);
		return obstacle;
	}

	// The word minigame's three words across the road, each with its own trigger and obstacle
	static MinigameTextSet TextSet()
	{
		MinigameTextSet set = Prefab<MinigameTextSet>("TextSet", typeof(Collider));
		set.colliders = new MinigameTextSetCollider[3];
		set.wordDisplays = new TextMesh[3];
		set.obstacles = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			set.colliders[i] = Trigger<MinigameTextSetCollider>(set.transform, 0f);
			set.colliders[i].transform.localPosition = new Vector3(10f * (i - 1), 0f, 0f);
			set.colliders[i].control = set;
			set.colliders[i].number = i;
			set.wordDisplays[i] = Point(set.colliders[i].transform, "Word", 0f).gameObject.AddComponent<TextMesh>();
			set.wordDisplays[i].gameObject.AddComponent<Renderer>();
			set.obstacles[i] = Point(set.colliders[i].transform, "Obstacle", 0f).gameObject;
		}
		Host.Fill(set);
		return set;
	}

	// ---- The buttons ----

	static void BuildButtons()
	{
		CodeRedeemPane codes = ui.codeRedeemPane;
		ShopPane shop = ui.shopPane;
		// Bought with coins, and with diamonds through the server
		LifePowerupItem life = Child<LifePowerupItem>(shop.powerupPane);
		life.price = 40;
		NormalPowerupItem doublePoints = Child<NormalPowerupItem>(shop.powerupPane);
		doublePoints.shopItemID = ShopItemID.DoublePoints;
		doublePoints.diamondPrice = 5;
		Host.Fill(life);
		Host.Fill(doublePoints);
		GameObject fbButton = Child<ConnectFBButton>(codes.fbNotConnectedGroup.transform).gameObject;
		var table = new (GameObject at, Component target, string action)[] {
			(Part(ui.registerPane.nickChooser), ui.registerPane.nickChooser, "InputAction"),
			(Part(ui.mainMenu), ui, "ShopAction"),
			(Part(ui.mainMenu), ui, "RankingsAction"),
			(Part(ui.mainMenu), ui, "CodeRedeemAction"),
			(Part(ui.mainMenu), ui, "ContestAction"),
			(fbButton, ui, "ShowAcceptEULAPopup"),
			(Part(ui.fbAcceptEULAPopup), ui, "AcceptEULAAction"),
			(Part(codes), codes, "InputAction"),
			(Part(codes), codes, "BackAction"),
			(life.purchaseButton, life, "ClickedAction"),
			(doublePoints.purchaseButton, doublePoints, "ClickedAction"),
			(Part(ui.bailoutPrompt), ui, "ContinueAction"),
			(Part(ui.bailoutPrompt), ui, "GiveUpAction"),
			(ui.gameOverPane.againButton, ui, "PlayAgainAction"),
			(Part(ui.gameOverPane), ui, "BackToMainAction"),
			(Part(ui.contestMenuPane), ui, "BridgesAction"),
			(Part(ui.contestMenuPane), ui, "KiteAction"),
			(Part(ui.popupBridgesTutorial), ui.popupBridgesTutorial, "Close"),
			(Part(ui.popupKiteTutorial), ui.popupKiteTutorial, "Close"),
			(Part(ui.successOverlay), ui.successOverlay, "HideAction"),
		};
		foreach(var b in table) {
			Button(b.at, b.target, b.action);
		}
		// The comic closes at a touch anywhere once its button shows.
		ui.comic.continueButton.AddComponent<Collider>();
	}

	// A touchable button sending the action to the target
	static void Button(GameObject at, Component target, string action)
	{
		ButtonWithEvent button = at.AddComponent<ButtonWithEvent>();
		button.target = target.gameObject;
		button.action = action;
		at.AddComponent<Collider>();
	}

	// ---- What the code loads by name ----

	static void RegisterResources()
	{
		foreach(string type in new[] { "Large", "Small", "Happy", "Sad" }) {
			Popup popup = Prefab<Popup>("Popup" + type);
			Host.Fill(popup);
			Button(popup.closeButton, popup, "CloseAction");
			Resources.Register("Prefabs/Popups/Popup" + type, popup.gameObject);
		}
		Resources.Register("Prefabs/Other/TutorialGO", Host.CreatePrefab("TutorialGO"));
	}

	// ---- Helpers ----

	// A new object holding T (and the other components)
	static T New<T>(string name, params Type[] others) where T : Component
	{
		GameObject go = new GameObject(name);
		foreach(Type t in others) {
			go.AddComponent(t);
		}
		return go.AddComponent<T>();
	}

	static T Child<T>(Component parent) where T : Component
	{
		T c = New<T>(typeof(T).Name);
		c.transform.SetParent(parent.transform, false);
		return c;
	}

	static GameObject Part(Component parent)
	{
		return Part(parent.gameObject);
	}

	static GameObject Part(GameObject parent)
	{
		return Point(parent.transform, "Button", 0f).gameObject;
	}

	static T Prefab<T>(string name, params Type[] others) where T : Component
	{
		GameObject prefab = Host.CreatePrefab(name);
		foreach(Type t in others) {
			prefab.AddComponent(t);
		}
		return prefab.AddComponent<T>();
	}

	// A child at z along its parent, turned by yaw degrees
	static Transform Point(Transform parent, string name, float z, float yaw = 0f)
	{
		Transform t = new GameObject(name).transform;
		t.SetParent(parent, false);
		t.localPosition = new Vector3(0f, 0f, z);
		t.localRotation = Quaternion.Euler(0f, yaw, 0f);
		return t;
	}

	// A trigger collider at z along its parent, with the script that hears it
	static T Trigger<T>(Transform parent, float z) where T : Component
	{
		Transform t = Point(parent, typeof(T).Name, z);
		t.gameObject.AddComponent<Collider>();
		return t.gameObject.AddComponent<T>();
	}

	static Texture2D[] Blanks(int count)
	{
		Texture2D[] textures = new Texture2D[count];
		for(int i = 0; i < count; i++) {
			textures[i] = new Texture2D(1, 1);
		}
		return textures;
	}
}

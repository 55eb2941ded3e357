// Stands in for the engine's scene loading: the game's scene (controller, UI and its panes, the town,
// the cap, cameras, pools and their prefabs) built from blank placeholders, with the numbers and
// parts the scene would hold where the game's code needs them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	public static GameController controller;
	public static UIControl ui;
	public static Town town;
	public static Cap cap;
	public static Collider swipeArea;
	// The scene's main scripts, which the placeholders' fields of their types point to
	static Component[] shared;

	// A straight road segment's length, and the distance from a turn's start to its turning point
	const float segmentLength = 120f, turnLength = 20f;
	// The boxes of the colliders: one lane (the lanes are 10 apart), and the whole road
	static readonly Vector3 lane = new Vector3(4f, 4f, 2f), road = new Vector3(30f, 4f, 2f);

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
		// The cap sits on its anchor, which moves it between the lanes; its body and its coin collider take a lane.
		cap.anchor = new GameObject("CapAnchor").transform;
		cap.transform.SetParent(cap.anchor, false);
		cap.coinCollider = Point(cap.transform, "CoinCollider", 0f);
		cap.GetComponent<Collider>().size = cap.coinCollider.gameObject.AddComponent<Collider>().size = lane;
		// (the UI's coins popup hides itself as it wakes, before the controller sets up the UI)
		MinigameCoinsPopup coinsPopup = New<MinigameCoinsPopup>("MinigameCoinsPopup");
		controller = New<GameController>("GameController");
		Powerups powerups = Child<Powerups>(controller);
		CapItemManager items = Child<CapItemManager>(controller);
		Child<StreetCompletionTimer>(controller);
		Child<RunTimer>(controller);
		Child<CoinRotator>(controller);
		ui = New<UIControl>("UI");
		ui.minigameCoinsPopup = coinsPopup;
		coinsPopup.transform.SetParent(ui.transform, false);
		town = New<Town>("Town");
		TownBuilder builder = New<TownBuilder>("TownBuilder");
		NickRegistration registration = New<NickRegistration>("Registration");
		SwipeController swipe = New<SwipeController>("SwipeArea", typeof(Collider));
		swipeArea = swipe.GetComponent<Collider>();

		// The minigames' touches go through the main camera's dispatcher, off until a minigame needs it.
		controller.minigameTouchControl = mainCam.GetComponent<STouchSCamController>();
		controller.minigameTouchControl.enabled = false;

		Component[] mains = { baker, audio, mainCam, cap, controller, ui, town, builder, registration, swipe };
		shared = new Component[] { controller, ui, cap, town, builder, audio, baker, powerups, items, registration };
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
			// (the last one is priced in diamonds)
			set.price = i < 2 ? new Price(1000 * i, 0) : new Price(0, 10);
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
		// The music plays from the start; the sounds (a click for every button among them) follow the settings' volumes.
		audio.bgm.gameObject.AddComponent<MusicVolumeControl>().playOnAwake = true;
		Child<ButtonAudioSource>(audio).gameObject.AddComponent<AudioSource>();
		foreach(AudioSource source in audio.GetComponentsInChildren<AudioSource>(true)) {
			if(source != audio.bgm) {
				source.gameObject.AddComponent<SoundVolumeControl>();
			}
		}
		// The run's displays are parts of the HUD; the panes, popups and overlays start hidden (but the
		// coins popup, which hides itself).
		foreach(Component part in new Component[] { ui.coinCountDisplay, ui.diamondCountDisplay, ui.distanceDisplay, ui.goldCapCountDisplay,
				ui.platinumCapCountDisplay, ui.levelIndicator, ui.powerupDisplay, ui.powerDisplay, ui.superJumpButton, ui.pauseButton.transform }) {
			part.transform.SetParent(ui.hud.transform, false);
		}
		foreach(Transform part in ui.transform) {
			part.gameObject.SetActive(part == coinsPopup.transform);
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
		BuildUI();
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
			controller.tutorialColliders[i].size = road;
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
		foreach(Pool pool in new[] { spawner.sideObstaclePile, spawner.sideWaterObstaclePool, spawner.sideTownObstaclePool, spawner.bridgeObstaclePool,
				spawner.wideObstaclePool, spawner.wideWaterObstaclePool }) {
			Stock(pool, MakeObstacle());
		}
		// The small ones also come as one that the cap trips over from behind, and as a balloon.
		foreach(Pool pool in new[] { spawner.smallObstaclePile, spawner.smallWaterObstaclePool, spawner.smallTownObstaclePool }) {
			Stock(pool, MakeObstacle(), MakeRoadObstacle(false), MakeRoadObstacle(true));
		}
		Stock(spawner.minigameTextPool, TextSet());
		// The roadside props (some too costly for the low quality), the flashing signs, the godray and the banner
		PropSpawner props = builder.propSpawner;
		Stock(props.lampPool, MakeProp("Lamp", false));
		Stock(props.signPool, MakeProp("Sign", false, typeof(Renderer), typeof(BuildingFlashingSign)));
		Stock(props.otherPool, MakeProp("Bench", false), MakeProp("Palm", true));
		Stock(props.godrayPool, Prefab<Godray>("Godray"));
		PoolItem banner = MakeProp("Banner", false, typeof(Renderer));
		// (the billboard's texture, which takes the server's banner image)
		banner.GetComponent<Renderer>().sharedMaterial.mainTexture = (Texture)Resources.Load("Billboards/billboard1_replacable");
		Stock(props.bannerPool, banner);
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
		// Its items go on anchors in pairs, the second of each without obstacles (a word minigame's
		// street puts its word sets on the first of each pair from the second pair on).
		segment.itemAnchors = new RoadSegmentItemAnchor[8];
		for(int i = 0; i < 8; i++) {
			segment.itemAnchors[i] = Point(segment.transform, "Items", segmentLength * (i + 0.5f) / 8).gameObject.AddComponent<RoadSegmentItemAnchor>();
			segment.itemAnchors[i].groundType = ground;
			segment.itemAnchors[i].obstaclesDisabled = i % 2 == 1;
		}
		// Its props stand on both sides, the slots turned to the road.
		segment.propSlots = new Transform[8];
		for(int i = 0; i < 8; i++) {
			segment.propSlots[i] = Point(segment.transform, "PropSlot", segmentLength * (i / 2) / 4, i % 2 == 0 ? 90f : 270f);
			segment.propSlots[i].localPosition += new Vector3(i % 2 == 0 ? -20f : 20f, 0f, 0f);
		}
		if(groundChange) {
			Trigger<GroundChangeTrigger>(segment.transform, 1f, road).type = ground;
		}
		// A bridge has a gap over the water in its middle lane.
		if(ground == GroundType.Bridges) {
			Obstacle gap = Point(segment.transform, "Gap", segmentLength * 3 / 4).gameObject.AddComponent<Obstacle>();
			gap.groundOverride = GroundOverride.Water;
			Trigger<ObstacleTrigger>(gap.transform, 0f, lane).parent = gap;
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
		// (its inside spans the turn up to the turning point)
		Trigger<TurnRoadSegmentTrigger>(turn.transform, turnLength / 2, new Vector3(road.x, road.y, turnLength)).control = turn;
		TurnRoadSegmentTrigger threshold = Trigger<TurnRoadSegmentTrigger>(turn.transform, turnLength, road);
		threshold.control = turn;
		threshold.type = TurnRoadSegmentTrigger.Type.TurnThreshold;
		return turn;
	}

	static Coin MakeCoin(Coin.Type type)
	{
		// (the minigame's coin tells the controller when it shows)
		Coin coin = type == Coin.Type.Minigame ? Prefab<MinigameCoin>("Coin" + type, typeof(Collider)) : Prefab<Coin>("Coin" + type, typeof(Collider));
		coin.GetComponent<Collider>().size = lane;
		coin.type = type;
		Host.Fill(coin);
		return coin;
	}

	static Obstacle MakeObstacle()
	{
		Obstacle obstacle = Prefab<Obstacle>("Obstacle");
		Trigger<ObstacleTrigger>(obstacle.transform, 0f, lane).parent = obstacle;
		Host.Fill(obstacle);
		return obstacle;
	}

	// An obstacle whose front hits the cap and whose back trips it, or a balloon
	static Obstacle MakeRoadObstacle(bool balloon)
	{
		Obstacle obstacle = Prefab<Obstacle>(balloon ? "Balloon" : "RoadObstacle");
		RoadObstacleTrigger front = balloon ? Trigger<BalloonObstacleTrigger>(obstacle.transform, 0f, lane) : Trigger<RoadObstacleTrigger>(obstacle.transform, 0f, lane);
		front.front = true;
		Host.Fill(front);
		if(!balloon) {
			Host.Fill(Trigger<RoadObstacleTrigger>(obstacle.transform, 2f, lane));
		}
		Host.Fill(obstacle);
		return obstacle;
	}

	static PoolItem MakeProp(string name, bool expensive, params Type[] others)
	{
		PoolItem prop = Prefab<PoolItem>(name, others);
		prop.gameObject.AddComponent<Prop>().isExpensive = expensive;
		return prop;
	}

	// The word minigame's three words across the road, each with its own trigger and obstacle
	static MinigameTextSet TextSet()
	{
		MinigameTextSet set = Prefab<MinigameTextSet>("TextSet", typeof(Collider));
		set.GetComponent<Collider>().size = road;
		set.colliders = new MinigameTextSetCollider[3];
		set.wordDisplays = new TextMesh[3];
		set.obstacles = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			set.colliders[i] = Trigger<MinigameTextSetCollider>(set.transform, 0f, lane);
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

	// ---- The UI's parts and buttons ----

	static void BuildUI()
	{
		ShopPane shop = ui.shopPane;
		ItemSetPane outfits = shop.itemSetPane;
		RegisterPane register = ui.registerPane;
		SettingsPane settings = ui.settingsPane;
		StatsPane stats = ui.statsPane;
		// The shop's items: bought with coins, and with diamonds through the server; the upgrades have six levels.
		LifePowerupItem life = Add<LifePowerupItem>(shop.powerupPane.transform);
		life.price = 40;
		NormalPowerupItem doublePoints = Add<NormalPowerupItem>(shop.powerupPane.transform);
		doublePoints.shopItemID = ShopItemID.DoublePoints;
		doublePoints.diamondPrice = 5;
		foreach(Type kind in new[] { typeof(DoubleCoinsPowerupItem), typeof(ExtraTimePowerupItem), typeof(MagnetPowerupItem), typeof(TurboPowerupItem), typeof(LevelPowerupItem) }) {
			PowerupItem item = (PowerupItem)Add(kind, shop.powerupPane.transform);
			item.price = 5000;
			if(item is UpgradablePowerupItem upgrade) {
				upgrade.levelIndicators = new GameObject[6];
				upgrade.priceTiers = new int[6];
				for(int i = 0; i < 6; i++) {
					upgrade.levelIndicators[i] = Part(item);
					upgrade.priceTiers[i] = 500 * (i + 1);
				}
			}
		}
		outfits.nameDisplay = new[] { Point(outfits.transform, "Name", 0f).gameObject.AddComponent<TextMesh>(), Point(outfits.transform, "Name", 0f).gameObject.AddComponent<TextMesh>() };
		// The coin display flashes when the coins run short; the shop shows the coins and diamonds, the contests the caps.
		Add<CoinDisplayRefresh>(shop.transform);
		Add<CurrencyDisplay>(shop.transform);
		Add<SpecialCapDisplay>(ui.contestMenuPane.transform);
		// A drag scrolls the shop's items and the rankings.
		shop.powerupPane.rollerEndCoord = 1f;
		foreach(Roller roller in new[] { shop.powerupPane.roller, ui.rankingPane.rollingList }) {
			RollerControl control = Part(roller.transform.parent).AddComponent<RollerControl>();
			control.roller = roller;
			control.gameObject.AddComponent<Collider>();
		}
		// The rows of the stats (the records on the single-run page) and of the achievements, tier by tier
		StatsPage page = stats.statsPage.AddComponent<StatsPage>();
		Host.Fill(page, shared);
		foreach(Stats.Stat stat in Enum.GetValues(typeof(Stats.Stat))) {
			Add<StatsItem>((stat <= Stats.Stat.RecordRunTime ? page.singleRunPage : page.totalPage).transform).currentType = stat;
		}
		foreach(Achievements.Type type in Enum.GetValues(typeof(Achievements.Type))) {
			for(int tier = 1; tier <= 3; tier++) {
				AchievItem row = Add<AchievItem>(stats.achievPage.transform);
				row.achievType = type;
				row.achievTier = tier;
				row.shareID = (int)type * 10 + tier;
				Button(row.shareButton, row, "ShareAction");
			}
		}
		// The settings: the quality buttons, the volume sliders and the toggles
		Host.Fill(settings.qualitySettings.AddComponent<SettingsDetails>(), shared);
		VolumeSlider music = Add<VolumeSlider>(settings.transform), sound = Add<VolumeSlider>(settings.transform);
		music.isMusic = true;
		// (their indicators move along a track)
		music.startX = sound.startX = -0.3f;
		music.endX = sound.endX = 0.3f;
		foreach(Touchable control in new Touchable[] { music, sound,
				Add<SettingsShareToggle>(settings.fbSettingsConnectedGroup.transform), Add<SettingsSteeringChange>(settings.steeringSettings.transform) }) {
			control.gameObject.AddComponent<Collider>();
		}
		ui.infoPane.pages = Blanks(6);
		// The order minigame's words and their slots
		OrderMinigameWordGroup words = controller.orderMinigame.wordGroup;
		words.slots = new Transform[4];
		words.unorderedSlots = new Transform[4];
		words.unorderedWords = new OrderMinigameWord[4];
		for(int i = 0; i < 4; i++) {
			words.slots[i] = Point(words.transform, "Slot", 0f);
			words.unorderedSlots[i] = Point(words.transform, "Place", 0f);
			words.unorderedSlots[i].localPosition = new Vector3(2f * i - 3f, -1f, 0f);
			(words.unorderedWords[i] = Add<OrderMinigameWord>(words.transform)).gameObject.AddComponent<Collider>();
			// (a word centred on its position, small enough to stay within its slot's spacing)
			ShadowedTextMesh display = words.unorderedWords[i].display;
			display.SetAnchor(TextAnchor.MiddleCenter);
			display.textMesh.characterSize = display.shadowMesh.characterSize = 0.2f;
		}
		ui.rankingPane.secondRanking.rankNum = 1;
		// The rating prompt, its popup hidden, and the count of days in a row the game was opened
		Rating rating = New<Rating>("Rating");
		Host.Fill(rating, shared);
		New<ConsecutiveLaunchChecker>("ConsecutiveLaunchChecker");
		// The quality's materials and light, the flashing signs, the buttons' click effect, the loading's spinner
		Host.Fill(New<QualitySetter>("QualitySetter"));
		Host.Fill(New<FlashingSignManager>("FlashingSignManager"));
		New<ButtonClickEffect>("ButtonClickEffect", typeof(ParticleSystem));
		Add<Spinner>(ui.loadingOverlay.transform);
		ui.errorOverlay.errorMessageDisplay.gameObject.AddComponent<GUITextScaleAdjuster>();

		// The panes' inner popups start hidden.
		foreach(GameObject popup in new[] { rating.popup, register.error, register.regWithLogoutPopup, register.forceLoggedOutPopup,
				register.allowPostingPopup.gameObject, settings.logoutPopup, stats.loadingOverlay, ui.rankingPane.loadingLabel, ui.rankingPane.errorLabel }) {
			popup.SetActive(false);
		}
		foreach(PowerupItem item in shop.GetComponentsInChildren<PowerupItem>(true)) {
			item.infoPane.SetActive(false);
		}

		GameObject fbButton = Child<ConnectFBButton>(ui.codeRedeemPane.fbNotConnectedGroup.transform).gameObject;
		GameObject survey = Child<SurveyButton>(ui.mainMenu).gameObject;
		var table = new (GameObject at, Component target, string action)[] {
			(Part(ui.mainMenu), ui, "ShopAction"),
			(Part(ui.mainMenu), ui, "RankingsAction"),
			(Part(ui.mainMenu), ui, "StatsAction"),
			(Part(ui.mainMenu), ui, "SettingsAction"),
			(Part(ui.mainMenu), ui, "InfoAction"),
			(Part(ui.mainMenu), ui, "CodeRedeemAction"),
			(Part(ui.mainMenu), ui, "ContestAction"),
			(survey, ui, "SurveyAction"),
			(Part(ui.infoPane), ui, "InfoCloseAction"),
			(fbButton, ui, "ShowAcceptEULAPopup"),
			(Part(ui.fbAcceptEULAPopup), ui, "AcceptEULAAction"),
			(Part(ui.fbAcceptEULAPopup), ui, "CloseEULAAction"),
			(ui.pauseButton, ui, "PauseAction"),
			(Part(ui.pausePane), ui, "ResumeAction"),
			(Part(ui.pausePane), ui, "SettingsAction"),
			(Part(ui.pausePane), ui, "BackToMainAction"),
			(Part(ui.bailoutPrompt), ui, "ContinueAction"),
			(Part(ui.bailoutPrompt), ui, "GiveUpAction"),
			(ui.gameOverPane.againButton, ui, "PlayAgainAction"),
			(Part(ui.gameOverPane), ui, "BackToMainAction"),
			(Part(ui.contestMenuPane), ui, "BridgesAction"),
			(Part(ui.contestMenuPane), ui, "KiteAction"),
			(Part(ui.popupBridgesTutorial), ui.popupBridgesTutorial, "Close"),
			(Part(ui.popupKiteTutorial), ui.popupKiteTutorial, "Close"),
			(Part(ui.popupBridgesTutorial), ui.popupBridgesTutorial, "CheckToggle"),
			(Part(ui.popupKiteTutorial), ui.popupKiteTutorial, "CheckToggle"),
			(Part(register.error), register, "ErrorConfirmed"),
			(Part(ui.goldPlatinumSummaryPane), ui.goldPlatinumSummaryPane, "Close"),
			(ui.codeRedeemPane.minimalModeButton, ui.codeRedeemPane, "MinimalModeButtonAction"),
			(outfits.button, outfits, "ClickedAction"),
			(outfits.coinPriceButton, outfits, "ClickedAction"),
			(outfits.diamondPriceButton, outfits, "ClickedAction"),
			(Part(outfits), outfits, "SwitchLeft"),
			(Part(outfits), outfits, "SwitchRight"),
			(Part(settings.logoutPopup), settings, "ConfirmLogoutAction"),
			(Part(register.regWithLogoutPopup), register, "ConfirmRegWithLogoutAction"),
			(Part(register.regWithLogoutPopup), register, "CancelRegWithLogoutAction"),
			(Part(register.forceLoggedOutPopup), register, "HideLoggedOutPopupAction"),
			(Part(rating.popup), rating, "RateAction"),
			(Part(rating.popup), rating, "DelayRateAction"),
			(Part(rating.popup), rating, "NeverRateAction"),
		};
		foreach(var b in table) {
			Button(b.at, b.target, b.action);
		}
		foreach(PowerupItem item in shop.GetComponentsInChildren<PowerupItem>(true)) {
			Button(item.purchaseButton, item, "ClickedAction");
		}
		// Every other action that a part of the UI answers has its button on that part.
		foreach(MonoBehaviour script in ui.GetComponentsInChildren<MonoBehaviour>(true)) {
			for(Type t = script.GetType(); t.Assembly == typeof(UIControl).Assembly && script != ui; t = t.BaseType) {
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(m.Name.EndsWith("Action") && m.Name != "HardwareBackAction"
							&& !script.GetComponentsInChildren<ButtonWithEvent>(true).Any(b => b.target == script.gameObject && b.action == m.Name)) {
						Button(Part(script), script, m.Name);
					}
				}
			}
		}
		// The comic closes at a touch anywhere once its button shows.
		ui.comic.continueButton.AddComponent<Collider>();
	}

	// A touchable button sending the action to the target
	static void Button(GameObject at, Component target, string action)
	{
		// (the main menu's buttons play the click effect)
		ButtonWithEvent button = at.transform.parent == ui.mainMenu.transform ? at.AddComponent<ButtonWithEffect>() : at.AddComponent<ButtonWithEvent>();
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

	// A new child holding T, its fields filled with blank placeholders
	static T Add<T>(Transform parent) where T : Component
	{
		return (T)Add(typeof(T), parent);
	}

	static Component Add(Type type, Transform parent)
	{
		Component c = new GameObject(type.Name).AddComponent(type);
		c.transform.SetParent(parent, false);
		Host.Fill(c, shared);
		return c;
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

	// A trigger collider of that size at z along its parent, with the script that hears it
	static T Trigger<T>(Transform parent, float z, Vector3 size) where T : Component
	{
		Transform t = Point(parent, typeof(T).Name, z);
		t.gameObject.AddComponent<Collider>().size = size;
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

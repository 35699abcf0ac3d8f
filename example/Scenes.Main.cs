/*
 * Registers the main gameplay scene and its resources, and builds that scene when it loads.
 * RegisterMain fixes the script execution order and registers the scene, factories for five level
 * prefabs, the core level materials, two speed-up panel materials and a tree placeholder.
 * LevelPrefab builds each level's core and a "default" variant of every component holder, then
 * hands the level to AddLevelElements. LevelChoicesFor and DecorationsFor build per-character
 * profiles whose names match those CharacterPrefab writes. MainScene creates the managers,
 * cameras, view markers, anchor and particle systems, then calls MainGUI, which builds
 * GUIManager's canvas and wires its buttons by method name to GUIManager.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
	// A run: the level manager lays LevelPrefabs/level1..5 end to end, the chosen character swings through them.
	const int LevelCount = 5;
	/// <summary>
	/// This width sets each level's ground length and centre (x 30) and the finish position (x 55).
	/// </summary>
	const float LevelWidth = 60f;
	/// <summary>
	/// These are exactly the six coreMat values in CharacterTable. A new coreMat needs an entry
	/// here, or its material resource is never registered.
	/// </summary>
	static readonly string[] CoreLevelMaterialNames = { "grass", "city", "jungle", "space", "ice", "sea" };
	/// <summary>
	/// Each of these seven holders gets a "default" child in every level, which is the path
	/// AddLevelElements looks up.
	/// </summary>
	static readonly string[] LevelComponentHolders = { "obstacles", "enemies", "collectibles", "powerupsmysteryitems", "checkpoints", "decorations", "generatedDecorations" };

	static void RegisterMain()
	{
		// the project's script execution order: the character is in the scene before the others look for it, and
		// GUIManager starts the run (GameStart) once the runner and the rest have started and listen; the chameleon
		// takes the core level material that LevelManager makes as it starts
		Player.SetExecutionOrder(typeof(CharacterManagerScript), -100);
		Player.SetExecutionOrder(typeof(GUIManager), 100);
		Player.SetExecutionOrder(typeof(chameleonCharacterSpecificScript), 100);

		Player.RegisterScene("main", MainScene);
		for (int i = 1; i <= LevelCount; i++)
		{
			// The for loop's i is shared by all iterations, so each factory captures its own copy
			// n.
			int n = i;
			Player.RegisterResource("LevelPrefabs/level" + n, () => LevelPrefab(n));
		}
		foreach (string m in CoreLevelMaterialNames) Player.RegisterResource("CoreLevelMaterials/" + m, () => new Material());
		Player.RegisterResource("Materials/speedUpPanelMaterial", () => new Material());
		Player.RegisterResource("Materials/speedUpPanelHitMaterial", () => new Material { color = Color.green });
		// The name "tree" is what DecorationsFor gives as shortTreeTypePlaceholderString. The box
		// is 1 wide and 3 high.
		Player.RegisterResource("GeneratedDecorationsPlaceholders/shortTreeTypePlaceholderPrefabs/tree", () => LevelBox("tree", null, 0f, 0f, 1f, 3f));
	}

	// A blank box: a renderer and, if solid, a collider.
	static GameObject LevelBox(string name, GameObject parent, float x, float y, float width, float height, bool solid = true)
	{
		var go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0f);
		// Size comes from scale, with depth always 4.
		go.transform.localScale = new Vector3(width, height, 4f);
		go.AddComponent<MeshRenderer>();
		if (solid) go.AddComponent<BoxCollider>();
		return go;
	}

	// A placeholder level, 60 wide: its core (ground, a platform of the alternate colour, two boxes to swing from,
	// the course markers) and a "default" variant of each component holder, which every character's level choices pick
	// (checkpoints only in levels 2 and 3, the mystery item only for a character that has one). LevelManager activates
	// the core and the chosen variants only: what AddLevelElements adds goes under one of those (e.g.
	// "obstacles/default"). The finish is in level 4: the course is measured to the start of the last level (inactive
	// when measured), which level 1 covers on each loop.
	static GameObject LevelPrefab(int n)
	{
		var level = Obj("level" + n);
		var core = Obj("corelevel", level);
		// The ground is centred at (30, -5) and is 60 × 2, so its top is at y -4. The 1-high
		// platform, centred at y -3.5, spans -4 to -3, resting on it from x 25 to 35.
		LevelBox("ground", core, LevelWidth / 2f, -5f, LevelWidth, 2f);
		LevelBox("platform", core, LevelWidth / 2f, -3.5f, 10f, 1f).layer = LayerMask.NameToLayer("coreLevelAlternatelyColored");
		// The box names take the x value, giving "attachmentBox15" and "attachmentBox45".
		foreach (var (x, y) in new[] { (15f, 12f), (45f, 10f) })
		{
			var box = LevelBox("attachmentBox" + x, core, x, y, 3f, 3f);
			box.tag = "AttachmentTriggerBox";
			box.AddComponent<AttachmentTriggerBoxScript>();
		}
		Obj("StartCourseMarker", core).tag = "StartCourseMarker";
		Obj("EndCourseMarker", core).tag = "EndCourseMarker";

		// Each holder name maps to the "default" child created under a new holder of that name.
		var variants = LevelComponentHolders.ToDictionary(h => h, h => Obj("default", Obj(h, level)));
		// Every level gets the sign, but LevelChoicesFor picks checkpoints only in levels 2 and 3.
		var sign = LevelBox("checkpointSign", variants["checkpoints"], 30f, 0f, 1f, 3f, false);
		sign.tag = "CheckpointSign";
		var tree = Obj("treePlaceholder", variants["generatedDecorations"]);
		tree.tag = "shortTreeTypePlaceholder";
		tree.transform.localPosition = new Vector3(20f, -3f, 2f);
		LevelBox("editorShape", tree, 0f, 0f, 1f, 1f, false);
		ColouredSigns(variants["decorations"]);
		// the scripts of a character's own levels: in level 1, its own variant of the decorations, which its level choices pick
		foreach (var specific in CharacterSpecificScripts.Where(c => n == 1))
		{
			// The variant is a sibling of "default" under the decorations holder and is named
			// after the character. That is the name LevelChoicesFor gives as decorationString for
			// level 1.
			var variant = Obj(specific.Key, variants["decorations"].transform.parent.gameObject);
			ColouredSigns(variant);
			Obj(specific.Key + "Specifics", variant).AddComponent(specific.Value);
		}
		// With LevelCount 5 this is level 4. The finish is centred at (55, 5) and is 20 high,
		// spanning y -5 to 15. It becomes a trigger on "Ignore Raycast".
		if (n == LevelCount - 1)
		{
			var finish = LevelBox("finish", variants["obstacles"], LevelWidth - 5f, 5f, 2f, 20f);
			finish.layer = LayerMask.NameToLayer("Ignore Raycast");
			finish.GetComponent<BoxCollider>().isTrigger = true;
			var script = finish.AddComponent<finishTriggerScript>();
			script.timeToDelayScoringScreenLoadFor = 3f;
			script.slowDownTime = true;
			script.slowDownTimeForSeconds = 0.2f;
			script.explodeCharacterAfterSetTime = true;
			script.explodeCharacterAfterSetTimeSeconds = 0.5f;
		}
		// This must come after the holders exist, because AddLevelElements finds
		// "obstacles/default" and the rest by path.
		AddLevelElements(level, n);
		return level;
	}

	/// <summary>
	/// The keys must be CharacterTable keys. vaporwave maps to the chameleon script, which
	/// RegisterMain orders after LevelManager.
	/// </summary>
	static readonly Dictionary<string, System.Type> CharacterSpecificScripts = new Dictionary<string, System.Type>
	{
		["astronaut"] = typeof(astronautCharacterSpecificScript), ["diver"] = typeof(diverCharacterSpecificScript), ["vaporwave"] = typeof(chameleonCharacterSpecificScript)
	};

	static void ColouredSigns(GameObject variant)
	{
		// The tags mark which colour each sign takes: the core level colour at x 10 and alternate
		// colour 2 at x 40.
		LevelBox("coreColouredSign", variant, 10f, 0f, 1f, 1f, false).tag = "ColorWithCoreLevelColor";
		LevelBox("alternateColouredSign", variant, 40f, 0f, 1f, 1f, false).tag = "ColorWithAlternateColor2";
	}

	/// <summary>
	/// For example, toucan has no mystery item or specific script, so it gets "" for power-ups and
	/// "default" decorations everywhere. Diver gets "diver" decorations in level 1. An unknown
	/// character throws at CharacterTable[character].
	/// </summary>
	static levelChoicesProfile LevelChoicesFor(string character)
	{
		return new levelChoicesProfile
		{
			name = character + "LevelChoices",
			LevelChoices = Enumerable.Range(1, LevelCount).Select(n => new LevelChoice
			{
				level = n, obstaclesString = "default", enemiesString = "default", collectiblesString = "default", powerUpsMysteryItemsString = CharacterTable[character].mysteryItem != "" ? "default" : "",
				checkpointsString = n == 2 || n == 3 ? "default" : "", decorationString = n == 1 && CharacterSpecificScripts.ContainsKey(character) ? character : "default", generatedDecorationsString = "default"
			}).ToArray()
		};
	}

	/// <summary>
	/// Only the short tree placeholder is used, with the name "tree". Every other slot is empty.
	/// </summary>
	static generatedDecorationsProfile DecorationsFor(string character)
	{
		return new generatedDecorationsProfile
		{
			name = character + "Decorations", shortTreeTypePlaceholderString = "tree", shortTreeAlternateTypePlaceholderString = "", shortFlowerTypePlaceholderString = "",
			shortFlatOccasionalItemTypePlaceholderString = "", shortFlatOccasionalAlternateItemPlaceholderString = "", shortForegroundPlantTypePlaceholderString = "", largePlaceholderString = ""
		};
	}

	static void MainScene()
	{
		EnsureAudio();
		Obj("GameEventManager").AddComponent<GameEventManager>();
		Obj("mainSceneObject").AddComponent<mainSceneScript>().PlayerCameraMarkerOffset = 10f;
		Obj("DebugManager").AddComponent<DebugScript>();
		Obj("CharacterManager").AddComponent<CharacterManagerScript>();
		Obj("MobileDeviceManager").AddComponent<MobileDevice>();
		var levels = Obj("LevelManager").AddComponent<LevelManagerScript>();
		// One profile of each kind is built per character, in table order.
		levels.levelChoicesProfiles = CharacterTable.Keys.Select(LevelChoicesFor).ToArray();
		levels.generatedDecorationsProfiles = CharacterTable.Keys.Select(DecorationsFor).ToArray();

		var cameras = Obj("CameraManager").AddComponent<cameraManagerScript>();
		var mainCamera = Obj("Main Camera", cameras.gameObject);
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(15f, 5f, -30f);
		cameras.mainCamera = mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<CameraController>();
		var finger = Obj("cameraTutorialFinger", mainCamera);
		finger.tag = "CameraFinger";
		finger.AddComponent<cameraTutorialFinger>();
		var closeCamera = Obj("ClosePlayerCamera", cameras.gameObject);
		closeCamera.transform.position = new Vector3(5f, 8f, -10f);
		cameras.closePlayerCamera = closeCamera.AddComponent<Camera>();
		// The close camera starts disabled, so the main camera at (15, 5, -30) is the one
		// rendering at the start.
		cameras.closePlayerCamera.enabled = false;

		// the guidelines mark the view's top and bottom; the ceiling keeps the runner in it (out of the rope's reach)
		LevelBox("LowerGuidelineCube", null, 15f, -10f, 1f, 1f, false);
		// The guidelines sit at y -10 and 20. The ceiling box, 30 × 30 at (5, 40), spans y 25 to
		// 55.
		LevelBox("HigherGuidelineCube", null, 15f, 20f, 1f, 1f, false);
		LevelBox("CeilingStopCube", null, 5f, 40f, 30f, 30f).layer = LayerMask.NameToLayer("Ignore Raycast");
		foreach (string side in new[] { "Bottom", "Top" })
		{
			var marker = Obj("OffscreenMarker" + side);
			// Each marker sits 1 outside its guideline (y -11 and 21). Its two cubes, 0.6 apart,
			// have their renderers turned off.
			marker.transform.position = new Vector3(5f, side == "Bottom" ? -11f : 21f, -1f);
			LevelBox("OffscreenMarker" + side + "Cube1", marker, 0f, 0f, 0.5f, 0.5f, false).GetComponent<MeshRenderer>().enabled = false;
			LevelBox("OffscreenMarker" + side + "Cube2", marker, 0f, 0.6f, 0.5f, 0.5f, false).GetComponent<MeshRenderer>().enabled = false;
		}
		var anchor = Obj("Anchor");
		anchor.tag = "Anchor";
		// The anchor has a kinematic body, so physics does not move it.
		anchor.AddComponent<Rigidbody>().isKinematic = true;
		var anchorIndicator = LevelBox("AnchorIndicator", null, 0f, 0f, 1f, 1f, false);
		anchorIndicator.tag = "AnchorIndicator";
		anchorIndicator.GetComponent<MeshRenderer>().enabled = false;
		anchorIndicator.AddComponent<Animator>();
		var anchorParticles = Obj("AnchorIndicatorParticleSystem");
		anchorParticles.AddComponent<ParticleSystem>();
		anchorParticles.AddComponent<ParticleSystemRenderer>();
		Obj("PlayerCameraMarker").tag = "PlayerCameraMarker";
		var bubble = LevelBox("launcherShieldBubble", null, 0f, 0f, 3f, 3f, false);
		bubble.tag = "launcherShieldBubble";
		var particles = Obj("ParticleSystems");
		// "RunnerBumpCollisionParticleSystem" is the name that activateAndMoveParticleSystem in
		// level 1 looks for.
		foreach (string name in new[] { "RunnerBumpCollisionParticleSystem", "LauncherTravelParticleSystem", "SpeedUpSignParticleSystem", "CoinParticleSystem", "blueAirBubbleParticleSystem" })
			Obj(name, particles).AddComponent<ParticleSystem>();

		// The GUI is built last, after every object listed above exists.
		MainGUI();
	}

	// GUIManager and its canvas: the panels it switches between, the HUD counters, the pause screen's, the modals.
	static void MainGUI()
	{
		var manager = Obj("GUIManager");
		manager.tag = "GUIManager";
		var gui = manager.AddComponent<GUIManager>();
		GameObject Label(string name, GameObject parent, string text = "")
		{
			var go = Obj(name, parent);
			go.AddComponent<TextMeshProUGUI>().text = text;
			return go;
		}
		GameObject Picture(string name, GameObject parent, bool active = true)
		{
			var go = Obj(name, parent, active);
			go.AddComponent<Image>();
			return go;
		}
		// A counter is a CanvasGroup with uiAnimations timings of 0.5 s in, 3 s shown and 0.5 s
		// out. It has a child label named name + "TP" that turns green through uiTextAnimations.
		// The out parameter returns that child for GUIManager's text field.
		GameObject Counter(string name, GameObject parent, string text, out GameObject textObject)
		{
			var go = Obj(name, parent);
			go.AddComponent<CanvasGroup>();
			var fade = go.AddComponent<uiAnimations>();
			fade.timeToFadeIn = 0.5f;
			fade.timeToShowFor = 3f;
			fade.timeToFadeOut = 0.5f;
			textObject = Label(name + "TP", go, text);
			var grow = textObject.AddComponent<uiTextAnimations>();
			grow.animatedColor = Color.green;
			return go;
		}
		Sprite Icon(string name) { return new Sprite { name = name }; }

		gui.GUICanvas = Obj("GUICanvas", manager);
		var inGame = Obj("inGamePanel", gui.GUICanvas);
		gui.scoreDisplay = Obj("scoreDisplay", inGame);
		gui.scoreDisplay.AddComponent<Animator>();
		gui.scoreDisplayColorOnceAnimated = Color.green;
		gui.charScoringTypeIcon = Picture("charScoringTypeIcon", gui.scoreDisplay);
		gui.scoreDisplayTPGO = Label("scoreDisplayTP", gui.scoreDisplay);
		gui.coinDisplay = Counter("coinDisplay", inGame, "0", out gui.coinDisplayTPGO);
		// The lives counter starts at "3", as does the pause screen's lives label.
		gui.livesDisplay = Counter("livesDisplay", inGame, "3", out gui.livesDisplayTPGO);
		gui.totalStarDisplay = Counter("totalStarDisplay", inGame, "0", out gui.totalStarDisplayTPGO);
		gui.pauseButton = WiredButton("pauseButton", inGame, manager, "showPausePanel");
		gui.NoFingerIcon = Picture("NoFingerIcon", inGame);
		// Only the Image is disabled; the object stays active.
		gui.NoFingerIcon.GetComponent<Image>().enabled = false;
		gui.timeTrialIcon = Icon("timeTrialIcon");
		gui.maxDistanceIcon = Icon("maxDistanceIcon");
		gui.countdownIcon = Icon("countdownIcon");
		gui.numberOfRopesThrownIcon = Icon("numberOfRopesThrownIcon");

		// The loading panel is not stored on GUIManager.
		Obj("loadingPanel", gui.GUICanvas);
		var pause = Obj("pausePanel", gui.GUICanvas, false);
		gui.pauseScreenCharScoringTypeIcon = Picture("pauseScreenCharScoringTypeIcon", pause);
		gui.scoreDisplayPauseTPGO = Label("scoreDisplayPauseTP", pause);
		gui.coinDisplayPauseTPGO = Label("coinDisplayPauseTP", pause);
		gui.livesDisplayPauseTPGO = Label("livesDisplayPauseTP", pause, "3");
		var target = Obj("targetScore", pause);
		gui.targetScorePauseTPGO = Label("targetScorePauseTP", target);
		gui.scoreText = Label("scoreText", target);
		gui.bestText = Label("bestText", target, "Best");
		gui.targetScoreStar1 = Picture("targetScoreStar1", target);
		// As on the select screen, stars 2 and 3 are children of star 1.
		gui.targetScoreStar2 = Picture("targetScoreStar2", gui.targetScoreStar1);
		gui.targetScoreStar3 = Picture("targetScoreStar3", gui.targetScoreStar1);
		gui.musicEnabledOptionImage = Picture("musicEnabledOptionImage", pause);
		gui.soundEffectEnabledOptionImage = Picture("soundEffectEnabledOptionImage", pause);
		GameObject howToPlay = Obj("howToPlayPanel", gui.GUICanvas, false), revive = Obj("revivePanel", gui.GUICanvas, false);
		var screenshot = Obj("screenshotPanel", gui.GUICanvas, false);
		gui.logoForScreenShot = Picture("logoForScreenShot", screenshot, false);
		gui.screenshotPanelBackButton = WiredButton("screenshotPanelBackButton", screenshot, manager, "exitScreenshotPanelClick");
		gui.screenshotPanelTakeScreenshotButton = WiredButton("screenshotPanelTakeScreenshotButton", screenshot, manager, "shareScreenshotClick");
		// Every button in this list is wired to a handler on GUIManager by name, so each string
		// must match a GUIManager method.
		foreach (var (parent, name, method) in new[] { (pause, "resumeButton", "showInGamePanelClick"), (pause, "restartButton", "restartClick"), (pause, "endRunButton", "endRunClick"),
			(pause, "mainMenuButton", "returnToMainMenu"), (pause, "screenshotButton", "showScreenshotPanelClick"), (pause, "howToPlayButton", "showHowToPlayPanel"),
			(howToPlay, "howToPlayResumeButton", "showInGamePanelClick"), (revive, "watchAdToReviveButton", "watchAdToReviveClick"), (revive, "endRunFromReviveButton", "endRunClickFromRevive") })
			WiredButton(name, parent, manager, method);
		Obj("blankLoadingPanel", gui.GUICanvas, false);

		gui.finishPane = Obj("finishPane", manager);
		// The skip button is parented to the manager, not the canvas. It starts non-interactable,
		// and its uiAnimations is set to start invisible, fade in over 0.5 s and not fade out.
		gui.readyToSkipFinishAnimationButton = WiredButton("readyToSkipFinishAnimationButton", manager, manager, "setReadyToSkipFinishAnimation");
		gui.readyToSkipFinishAnimationButton.GetComponent<Button>().interactable = false;
		gui.readyToSkipFinishAnimationButton.AddComponent<CanvasGroup>();
		var skipFade = gui.readyToSkipFinishAnimationButton.AddComponent<uiAnimations>();
		skipFade.startInvisible = true;
		skipFade.dontFadeOut = true;
		skipFade.timeToFadeIn = 0.5f;
		// The modals are created with Modal under the manager. The quit confirmation calls
		// modalQuitClick.
		gui.modalCanvas2Choices = Modal("modalCanvas2Choices", manager);
		WiredButton("quitYesButton", gui.modalCanvas2Choices, manager, "modalQuitClick");
		gui.modalCanvasInternetFailure = Modal("modalCanvasInternetFailure", manager);
		gui.modalCanvasConnectingToInternet = Obj("modalCanvasConnectingToInternet", manager, false);
	}
}

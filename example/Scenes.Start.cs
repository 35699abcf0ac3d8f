/*
 * Registers and builds the splash, story intro, main menu, loading and trailer card scenes. Each
 * builder makes its scene script and the named objects, then hands them to Wire, which puts each
 * object into the script's public field of the same name. Splash makes the persistent object,
 * Master Audio and the playlist controller. Story intro, loading and main menu call EnsureAudio
 * instead, and the trailer card needs only a camera. Buttons are recorded with the object whose
 * method they call. PrivacyTexts builds the two privacy notices used by both splash and main menu.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

// The start and the menus: splash (the first scene, holding the persistent and audio objects), storyIntro, mainMenu,
// loading, and trailerCard (art only).
public static partial class Scenes
{
	static void RegisterStart()
	{
		Player.RegisterScene("splash", Splash);
		Player.RegisterScene("storyIntro", StoryIntro);
		Player.RegisterScene("mainMenu", MainMenu);
		Player.RegisterScene("loading", Loading);
		// The trailer card has no script: just a camera and a canvas holding one Image.
		Player.RegisterScene("trailerCard", () => { MenuCamera(); With<Image>("trailerCardImage", Obj("trailerCardCanvas")); });
	}

	static void Splash()
	{
		PersistentGameObject();
		MasterAudioObject();
		// The playlist controller and camera go into the splash script directly, not through Wire.
		var s = Obj("splashSceneObject").AddComponent<splashSceneScript>();
		s.PlaylistControllerGO = PlaylistControllerObject();
		s.cameraPrefab = MenuCamera();
		s.privacyBGColor = Color.white;
		// Both animator controllers are empty, with only a name set.
		s.originalFrogAnimatorController = new RuntimeAnimatorController { name = "logoFrogAnimation" };
		s.altSimpleAnimatorController = new RuntimeAnimatorController { name = "logoSimpleAnimation" };
		// The two privacy modals start hidden at the root, beside mainCanvas rather than inside
		// it.
		GameObject mainCanvas = Obj("mainCanvas"), privacy = Obj("modalPrivacyCanvas", null, false), analytics = Obj("modalAnalyticsPrivacyCanvas", null, false);
		// Each object's name must match a public field of splashSceneScript, or Wire throws. An
		// object made by With<Animator> gives its Animator to a field of that type and itself to a
		// GameObject field.
		Wire(s, mainCanvas, Obj("logoText", mainCanvas), With<Animator>("logoFrogAnimationHolder"), Obj("orangutanSmile", null, false),
			Obj("blackPanel", null, false), privacy, analytics);
		// An array fills the params argument, so the eight notice texts go in by the same name
		// rule.
		Wire(s, PrivacyTexts(privacy, analytics, s.gameObject));
	}

	static void StoryIntro()
	{
		EnsureAudio();
		MenuCamera();
		var s = Obj("storyIntroSceneObject").AddComponent<storyIntroSceneScript>();
		GameObject mainCanvas = Obj("mainCanvas"), story = With<Animator>("storyAnimationHolder");
		// Both buttons call methods on the story scene object, and the how-to-play panel starts
		// hidden.
		WiredButton("skipButton", Obj("inGamePanel", mainCanvas), s.gameObject, "skipButtonClick");
		WiredButton("startButton", Obj("howToPlayPanel", mainCanvas, false), s.gameObject, "howToPlayStartClick");
		Wire(s, mainCanvas, story);
		// the story animation turns this on at its end
		With<sceneMovementScript>("storyEnd", story, false).GetComponent<sceneMovementScript>().storyIntroSceneObject = s.gameObject;
	}

	static void Loading()
	{
		EnsureAudio();
		MenuCamera();
		// The container is 800 by 40 and the bar starts 0 wide inside it, so the bar begins empty.
		GameObject canvas = Obj("loadingCanvas"), container = Obj("progressBarContainer", canvas), bar = Obj("progressBar", container);
		((RectTransform)container.transform).sizeDelta = new Vector2(800, 40);
		((RectTransform)bar.transform).sizeDelta = new Vector2(0, 40);
		var s = Obj("loadingSceneObject").AddComponent<loadingScreenScript>();
		// Wired by name into loadingScreenScript; the wait-time text starts hidden.
		Wire(s, container, bar, Obj("mainLogo", canvas), With<Text>("waitTimeTest", canvas, false));
	}

	static void MainMenu()
	{
		EnsureAudio();
		// first, so that its scripts find or make the persistent object before the panels' scripts look for it
		GameObject sceneObject = Obj("mainMenuSceneObject");
		var menu = sceneObject.AddComponent<mainMenuScript>();
		var buttons = sceneObject.AddComponent<startGameButtonScript>();
		// Found by name: when the scene starts alone, it exists only because EnsureAudio ran
		// first.
		menu.PlaylistControllerGO = GameObject.Find("PlaylistController");
		// Sprites with only a name set.
		buttons.signInGPGSIcon = new Sprite { name = "signInGPGSIcon" };
		buttons.signedInGPGPSIcon = new Sprite { name = "signedInGPGPSIcon" };
		buttons.signedInIOSGCIcon = new Sprite { name = "signedInIOSGCIcon" };

		// Only the main panel starts active; the other panels and the left menu start hidden.
		GameObject canvas = Obj("mainCanvas"), main = Obj("mainPanel", canvas), options = Obj("optionsPanel", canvas, false);
		GameObject code = Obj("hiddenCodeEntry", canvas, false), privacy = Obj("dataPrivacyPanel", canvas, false), analytics = Obj("dataAnalyticsPrivacyPanel", canvas, false);
		GameObject howToPlay = Obj("howToPlayPanel", canvas, false), languages = Obj("languagesPanel", canvas, false);
		GameObject leftMenu = Obj("LeftMenuContainerNotTooManyChildren", main, false);

		// The gift button carries a Button and an Animator, and the timer container sits inside
		// it.
		GameObject gift = With<Button>("freeGiftTimeButtonGO", main, true, typeof(Animator)), timer = Obj("freeGiftTimerContainer", gift);
		menu.mainCameraGO = MenuCamera();
		// the ad button and the debug warnings show only when debugging (ropeGameConstants.debugOn)
		Wire(menu, With<Text>("testText", main), canvas, gift, timer, With<Text>("freeGiftTimerContainerTextGO", timer),
			Obj("freeGiftNormalContainer", gift), With<Button>("prizeMachineButton", main), With<Button>("charSelectButton", main, true, typeof(Animator)),
			With<Button>("quitButton", main), With<Button>("hiddenCodeEntryButton", main), With<Button>("watchAdButton", main, false),
			Obj("debugWarning", main, false), Obj("debugButtonsWarning", main, false),
			Modal("modalCanvas2Choices"));
		// The Select makes the nine debug buttons under the main panel, and Wire puts each into
		// mainMenuScript's field of that name.
		Wire(menu, new[] { "clearPlayerDataButton", "unlockNonHiddenNonSecretCharsButton", "unlockAllCharsButton", "testBuyPenguinButton", "testGPPurchasedButton",
			"testGPCanceledButton", "testGPItemUnavailableButton", "testAddNewPlayerStringSettingButton", "testTrailerCard" }.Select(n => With<Button>(n, main)).ToArray());
		// Both layer names are in Scenes.Layers, at indices 13 and 12.
		GameObject moneyCat = Obj("moneyCat"), cow = Obj("cow");
		moneyCat.layer = LayerMask.NameToLayer("hiddenMainMenuMoneyCat");
		cow.layer = LayerMask.NameToLayer("hiddenMainMenuCow");
		Wire(menu, cow, Obj("cowAnchor"), Obj("robot"), Obj("robotAnchor"), moneyCat, Obj("moneyCatAnchor"), Obj("toucan"), Obj("toucanAnchor"));

		options.AddComponent<optionsPanel>();
		// Each option button is tagged, carries buttonMethods and calls optionButtonPress on
		// itself. Each also has a tagged Toggle child.
		foreach (string option in new[] { "soundEffectEnabledOption", "musicEnabledOption", "basicGraphicsEnabledOption", "notificationsEnabledOption" })
		{
			GameObject button = With<Button>(option, options, true, typeof(buttonMethods));
			button.tag = "optionButton";
			Wire(button, button, "optionButtonPress");
			With<Toggle>("Toggle", button).tag = "optionToggle";
		}
		GameObject failure = Modal("modalCanvasInternetFailure"), restore = Modal("modalRestorePurchasesResult"), about = Modal("aboutPageModal");
		// startGameButtonScript gets the canvas, the options panel's buttons, the modals and their
		// texts, and the code entry's result text and enter image, each by its name.
		Wire(buttons, canvas, With<Button>("optionsButton", main, true, typeof(Animator)), With<Image>("socialSignInButtonImage", main, true, typeof(Button)),
			With<Button>("trophyButton", options, true, typeof(Animator)), With<Button>("grantPermissionButton", options), With<Button>("privacyButton", options),
			Modal("scoringTypesModal"), about, failure, With<Text>("modalQuestionText", failure), With<Text>("modalAlternateText", failure, false),
			Obj("modalCanvasConnectingToInternet", null, false), restore, With<Text>("modalRestorePurchasesText", restore),
			MenuText("ResultTextGO", code), With<Image>("EnterButtonImage", code, true, typeof(Button)));
		Wire(buttons, PrivacyTexts(privacy, analytics, sceneObject));
		// The link calls followLink on its own hyperLinkButton, which holds the URL.
		GameObject link = With<hyperLinkButton>("aboutPageLink", about, true, typeof(Button));
		link.GetComponent<hyperLinkButton>().URL = "https://swing-skills.example/about";
		Wire(link, link, "followLink");
		// Ten keypad buttons, 0 to 9. Each shows its digit, points at the scene object and calls
		// buttonClick on itself.
		for (int digit = 0; digit <= 9; digit++)
		{
			GameObject button = With<Button>("hiddenCodeButton" + digit, code, true, typeof(hiddenCodeEntryButton));
			button.GetComponent<hiddenCodeEntryButton>().mainMenuSceneGameObject = sceneObject;
			MenuText("Text", button, digit.ToString());
			Wire(button, button, "buttonClick");
		}
		// Reads menu.modalCanvas2Choices, which the Wire call above set, so this line must come
		// after it.
		WiredButton("quitYesButton", menu.modalCanvas2Choices, sceneObject, "modalQuitClick");
		// the buttons wired to the scene object's methods: those above, by name, and the panels' others
		foreach (var (name, method) in new[] { ("freeGiftTimeButtonGO", "freeGiftClick"), ("prizeMachineButton", "prizeMachineClick"), ("charSelectButton", "characterSelect"),
			("quitButton", "showModalQuitPanel"), ("hiddenCodeEntryButton", "showHiddenCodeEntryPanel"), ("watchAdButton", "watchAnAdClick"), ("optionsButton", "showOptionsPanel"),
			("socialSignInButtonImage", "socialSignInButtonClick"), ("clearPlayerDataButton", "clearPlayerDataPress"),
			("unlockNonHiddenNonSecretCharsButton", "unlockNonHiddenNonSecretCharactersFromPrizeMachine"), ("unlockAllCharsButton", "unlockAllCharactersFromPrizeMachine"),
			("testBuyPenguinButton", "testBuyPenguinClick"), ("testGPPurchasedButton", "testBuyGPPurchasedClick"), ("testGPCanceledButton", "testGPCanceledClick"),
			("testGPItemUnavailableButton", "testGPItemUnavailableClick"), ("testAddNewPlayerStringSettingButton", "testUpdateTwiddlyPlayerStringSetting"),
			("testTrailerCard", "testOpenTrailerCardClick"), ("trophyButton", "openTrophyCabinet"), ("grantPermissionButton", "grantPermissionsClick"),
			("privacyButton", "showDataPrivacyPanel"), ("EnterButtonImage", "ResultTextValidate") })
			Wire(canvas.transform.FindDeepChild(name).gameObject, sceneObject, method);
		// The loop above wires objects made earlier, while this one makes each button under its
		// parent. For example, it makes optionsBackButton under the options panel, calling
		// showMainPanel on the scene object.
		foreach (var (parent, name, method) in new[] { (main, "playButton", "startNormally"), (main, "leftMenuUpButton", "showLeftMenu"),
			(leftMenu, "leftMenuDownButton", "hideLeftMenu"), (leftMenu, "storyButton", "watchStoryIntro"), (leftMenu, "progressTutorialButton", "openScoringProgressTutorial"),
			(options, "optionsBackButton", "showMainPanel"), (options, "howToPlayButton", "showHowToPlayPanel"), (options, "languagesButton", "showLanguagesPanel"),
			(options, "scoringTypesButton", "showScoringTypesPanel"), (options, "aboutButton", "showAboutPageModal"), (options, "rateUsButton", "rateUsClick"),
			(options, "restorePurchasesButton", "restorePurchasesClick"), (options, "signOutButton", "socialSignOutButtonClick"),
			(howToPlay, "howToPlayStartButton", "howToPlayStartClick"), (languages, "languagesBackButton", "showOptionsPanel"),
			(code, "codeClearButton", "ResultTextReset"), (code, "codeBackButton", "showMainPanel") })
			WiredButton(name, parent, sceneObject, method);
	}

	// The privacy notices' texts, named alike in splashSceneScript and startGameButtonScript; each answer's text is on
	// its button, wired to the method of that name in both.
	static GameObject[] PrivacyTexts(GameObject privacy, GameObject analytics, GameObject target)
	{
		// The button's name comes from the method: acceptPrivacyClick gives acceptPrivacyButton,
		// which calls that method on the target. Answer returns the text child, not the button, so
		// the array holds only the eight text objects that Wire stores.
		GameObject Answer(string text, GameObject panel, string method) { return MenuText(text, WiredButton(method.Replace("Click", "Button"), panel, target, method)); }
		return new[] { MenuText("modalPrivacyTitle", privacy), MenuText("modalPrivacyText", privacy), Answer("modalPrivacyYesText", privacy, "acceptPrivacyClick"),
			Answer("modalPrivacyNoText", privacy, "denyPrivacyClick"), MenuText("modalAnalyticsPrivacyTitle", analytics), MenuText("modalAnalyticsPrivacyText", analytics),
			Answer("modalAnalyticsPrivacyYesText", analytics, "yesAnalyticsPrivacyClick"), Answer("modalAnalyticsPrivacyNoText", analytics, "noAnalyticsPrivacyClick") };
	}

	static GameObject MenuCamera()
	{
		// Tagged MainCamera and returned, so callers can store it.
		GameObject camera = With<Camera>("Main Camera");
		camera.tag = "MainCamera";
		return camera;
	}

	// An object with a component of type T, and any others named.
	static GameObject With<T>(string name, GameObject parent = null, bool active = true, params Type[] more) where T : Component
	{
		// T is added first, then the other types in their order.
		return Obj(name, parent, active, more.Prepend(typeof(T)).ToArray());
	}

	static GameObject MenuText(string name, GameObject parent, string text = "")
	{
		// The text defaults to empty; the keypad buttons pass their digit.
		GameObject go = With<TextMeshProUGUI>(name, parent);
		go.GetComponent<TextMeshProUGUI>().text = text;
		return go;
	}

	// As the inspector: each object goes in the script's public field of its name (a component field takes its component).
	static void Wire(MonoBehaviour script, params GameObject[] objects)
	{
		foreach (GameObject go in objects)
		{
			// The field is looked up by the object's name, and a missing public field throws an
			// ArgumentException naming the script type and the name. A GameObject field gets the
			// object itself. Any other field gets the first component its type can hold, and First
			// throws if there is none. So a Text field named testText gets the Text that
			// With<Text> added.
			var field = script.GetType().GetField(go.name) ?? throw new ArgumentException(script.GetType().Name + " has no field " + go.name);
			field.SetValue(script, field.FieldType == typeof(GameObject) ? go : go.GetComponents<Component>().First(field.FieldType.IsInstanceOfType));
		}
	}
}

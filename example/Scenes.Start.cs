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
		Player.RegisterScene("trailerCard", () => { MenuCamera(); With<Image>("trailerCardImage", Obj("trailerCardCanvas")); });
	}

	static void Splash()
	{
		PersistentGameObject();
		MasterAudioObject();
		var s = Obj("splashSceneObject").AddComponent<splashSceneScript>();
		s.PlaylistControllerGO = PlaylistControllerObject();
		s.cameraPrefab = MenuCamera();
		s.privacyBGColor = Color.white;
		s.originalFrogAnimatorController = new RuntimeAnimatorController { name = "logoFrogAnimation" };
		s.altSimpleAnimatorController = new RuntimeAnimatorController { name = "logoSimpleAnimation" };
		GameObject mainCanvas = Obj("mainCanvas"), privacy = Obj("modalPrivacyCanvas", null, false), analytics = Obj("modalAnalyticsPrivacyCanvas", null, false);
		Wire(s, mainCanvas, Obj("logoText", mainCanvas), With<Animator>("logoFrogAnimationHolder"), Obj("orangutanSmile", null, false),
			Obj("blackPanel", null, false), privacy, analytics);
		Wire(s, PrivacyTexts(privacy, analytics));
	}

	static void StoryIntro()
	{
		EnsureAudio();
		MenuCamera();
		var s = Obj("storyIntroSceneObject").AddComponent<storyIntroSceneScript>();
		GameObject mainCanvas = Obj("mainCanvas"), story = With<Animator>("storyAnimationHolder");
		Obj("inGamePanel", mainCanvas);
		Obj("howToPlayPanel", mainCanvas, false);
		Wire(s, mainCanvas, story);
		// the story animation turns this on at its end
		With<sceneMovementScript>("storyEnd", story, false).GetComponent<sceneMovementScript>().storyIntroSceneObject = s.gameObject;
	}

	static void Loading()
	{
		EnsureAudio();
		MenuCamera();
		GameObject canvas = Obj("loadingCanvas"), container = Obj("progressBarContainer", canvas), bar = Obj("progressBar", container);
		((RectTransform)container.transform).sizeDelta = new Vector2(800, 40);
		((RectTransform)bar.transform).sizeDelta = new Vector2(0, 40);
		var s = Obj("loadingSceneObject").AddComponent<loadingScreenScript>();
		Wire(s, container, bar, Obj("mainLogo", canvas), With<Text>("waitTimeTest", canvas, false));
	}

	static void MainMenu()
	{
		EnsureAudio();
		// first, so that its scripts find or make the persistent object before the panels' scripts look for it
		GameObject sceneObject = Obj("mainMenuSceneObject");
		var menu = sceneObject.AddComponent<mainMenuScript>();
		var buttons = sceneObject.AddComponent<startGameButtonScript>();
		menu.PlaylistControllerGO = GameObject.Find("PlaylistController");
		buttons.signInGPGSIcon = new Sprite { name = "signInGPGSIcon" };
		buttons.signedInGPGPSIcon = new Sprite { name = "signedInGPGPSIcon" };
		buttons.signedInIOSGCIcon = new Sprite { name = "signedInIOSGCIcon" };

		GameObject canvas = Obj("mainCanvas"), main = Obj("mainPanel", canvas), options = Obj("optionsPanel", canvas, false);
		GameObject code = Obj("hiddenCodeEntry", canvas, false), privacy = Obj("dataPrivacyPanel", canvas, false), analytics = Obj("dataAnalyticsPrivacyPanel", canvas, false);
		Obj("howToPlayPanel", canvas, false);
		Obj("languagesPanel", canvas, false);
		Obj("leftMenuUpButton", main);
		Obj("LeftMenuContainerNotTooManyChildren", main, false);

		GameObject gift = With<Button>("freeGiftTimeButtonGO", main, true, typeof(Animator)), timer = Obj("freeGiftTimerContainer", gift);
		menu.mainCameraGO = MenuCamera();
		Wire(menu, With<Text>("testText", main), canvas, gift, timer, With<Text>("freeGiftTimerContainerTextGO", timer),
			Obj("freeGiftNormalContainer", gift), With<Button>("prizeMachineButton", main), With<Button>("charSelectButton", main, true, typeof(Animator)),
			With<Button>("quitButton", main), With<Button>("hiddenCodeEntryButton", main), With<Button>("watchAdButton", main),
			Obj("debugWarning", main, false), Obj("debugButtonsWarning", main, false),
			MenuModal("modalCanvas2Choices"));
		Wire(menu, new[] { "clearPlayerDataButton", "unlockNonHiddenNonSecretCharsButton", "unlockAllCharsButton", "testBuyPenguinButton", "testGPPurchasedButton",
			"testGPCanceledButton", "testGPItemUnavailableButton", "testAddNewPlayerStringSettingButton", "testTrailerCard" }.Select(n => With<Button>(n, main)).ToArray());
		GameObject moneyCat = Obj("moneyCat"), cow = Obj("cow");
		moneyCat.layer = LayerMask.NameToLayer("hiddenMainMenuMoneyCat");
		cow.layer = LayerMask.NameToLayer("hiddenMainMenuCow");
		Wire(menu, cow, Obj("cowAnchor"), Obj("robot"), Obj("robotAnchor"), moneyCat, Obj("moneyCatAnchor"), Obj("toucan"), Obj("toucanAnchor"));

		options.AddComponent<optionsPanel>();
		foreach (string option in new[] { "soundEffectEnabledOption", "musicEnabledOption", "basicGraphicsEnabledOption", "notificationsEnabledOption" })
		{
			GameObject button = With<Button>(option, options, true, typeof(buttonMethods));
			button.tag = "optionButton";
			With<Toggle>("Toggle", button).tag = "optionToggle";
		}
		GameObject failure = MenuModal("modalCanvasInternetFailure"), restore = MenuModal("modalRestorePurchasesResult"), about = MenuModal("aboutPageModal");
		Wire(buttons, canvas, With<Button>("optionsButton", main, true, typeof(Animator)), With<Image>("socialSignInButtonImage", main),
			With<Button>("trophyButton", options, true, typeof(Animator)), With<Button>("grantPermissionButton", options), With<Button>("privacyButton", options),
			MenuModal("scoringTypesModal"), about, failure, With<Text>("modalQuestionText", failure), With<Text>("modalAlternateText", failure, false),
			Obj("modalCanvasConnectingToInternet", null, false), restore, With<Text>("modalRestorePurchasesText", restore),
			MenuText("ResultTextGO", code), With<Image>("EnterButtonImage", code, true, typeof(Button)));
		Wire(buttons, PrivacyTexts(privacy, analytics));
		With<hyperLinkButton>("aboutPageLink", about).GetComponent<hyperLinkButton>().URL = "https://swing-skills.example/about";
		for (int digit = 0; digit <= 9; digit++)
		{
			GameObject button = With<Button>("hiddenCodeButton" + digit, code, true, typeof(hiddenCodeEntryButton));
			button.GetComponent<hiddenCodeEntryButton>().mainMenuSceneGameObject = sceneObject;
			MenuText("Text", button, digit.ToString());
		}
	}

	// The privacy notices' texts, named alike in splashSceneScript and startGameButtonScript.
	static GameObject[] PrivacyTexts(GameObject privacy, GameObject analytics)
	{
		return new[] { MenuText("modalPrivacyTitle", privacy), MenuText("modalPrivacyText", privacy), MenuText("modalPrivacyYesText", privacy), MenuText("modalPrivacyNoText", privacy),
			MenuText("modalAnalyticsPrivacyTitle", analytics), MenuText("modalAnalyticsPrivacyText", analytics), MenuText("modalAnalyticsPrivacyYesText", analytics),
			MenuText("modalAnalyticsPrivacyNoText", analytics) };
	}

	static GameObject MenuCamera()
	{
		GameObject camera = With<Camera>("Main Camera");
		camera.tag = "MainCamera";
		return camera;
	}

	// An object with a component of type T, and any others named.
	static GameObject With<T>(string name, GameObject parent = null, bool active = true, params Type[] more) where T : Component
	{
		return Obj(name, parent, active, more.Prepend(typeof(T)).ToArray());
	}

	static GameObject MenuText(string name, GameObject parent, string text = "")
	{
		GameObject go = With<TextMeshProUGUI>(name, parent);
		go.GetComponent<TextMeshProUGUI>().text = text;
		return go;
	}

	// A modal canvas, hidden until shown; its close button calls modalMethods.closeModal.
	static GameObject MenuModal(string name)
	{
		return With<modalMethods>(name, null, false);
	}

	// As the inspector: each object goes in the script's public field of its name (a component field takes its component).
	static void Wire(MonoBehaviour script, params GameObject[] objects)
	{
		foreach (GameObject go in objects)
		{
			var field = script.GetType().GetField(go.name) ?? throw new ArgumentException(script.GetType().Name + " has no field " + go.name);
			field.SetValue(script, field.FieldType == typeof(GameObject) ? go : go.GetComponents<Component>().First(field.FieldType.IsInstanceOfType));
		}
	}
}

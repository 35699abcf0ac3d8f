/*
 * Builds the character, outfit and trophy select scene from code. RegisterCharacterSelect
 * registers CharacterOutfitTrophySelect under a scene name, and that builder adds a
 * characterOutfitTrophySelectScript and fills its fields with holders, a camera, sprites, colours,
 * UI elements and three modals. The local Button helper wires each button to a method on the
 * script's own GameObject, named by a string, so every such string must match a method on
 * characterOutfitTrophySelectScript. The parent passed to each call sets the hierarchy, so where
 * an element sits decides what hides or moves with it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
	static void RegisterCharacterSelect()
	{
		// The scene is not built here: this registers the builder under the name
		// "characterOutfitTrophySelect", which must match the name used to load it.
		Player.RegisterScene("characterOutfitTrophySelect", CharacterOutfitTrophySelect);
	}

	// The character, outfit and trophy screen: the rows of spawned objects (holders), the camera that moves along them,
	// the UI panel with its buttons, texts and stars, and the modals.
	static void CharacterOutfitTrophySelect()
	{
		EnsureAudio();
		// Each sprite carries only a name and no image data.
		Sprite Art(string name) { return new Sprite { name = name }; }
		// Every later line fills a field of this one component, and its GameObject is the target
		// of every button that the Button helper wires.
		var s = Obj("characterOutfitTrophySelectSceneObject").AddComponent<characterOutfitTrophySelectScript>();
		// The method is passed as a string, so renaming a handler on the script means changing it
		// here too. The optional flag is handed to WiredButton as the button's active state.
		GameObject Button(string name, GameObject parent, string method, bool active = true) { return WiredButton(name, parent, s.gameObject, method, active); }
		s.spaceBetweencotObjects = 5f;
		s.MainCamera = With<Camera>("MainCamera", null);
		s.MainCamera.tag = "MainCamera";
		s.MainCamera.transform.position = new Vector3(0, 1, -20);
		s.charactersHolder = Obj("charactersHolder");
		s.outfitsHolder = Obj("outfitsHolder");
		s.trophiesHolder = Obj("trophiesHolder");
		s.hiddenObjectsHolder = Obj("hiddenObjectsHolder", null, false);
		s.generalUseBackgroundQuad = Obj("generalUseBackgroundQuad");
		s.alternateColorgeneralUseBackgroundQuad = Obj("alternateColorgeneralUseBackgroundQuad");
		s.incentiveColorgeneralUseBackgroundQuad = Obj("incentiveColorgeneralUseBackgroundQuad");
		s.prizeMachineCapsule = Obj("prizeMachineCapsule");
		s.moneyCatParticleSystem = With<ParticleSystem>("moneyCatParticleSystem", null);
		s.animControl = new RuntimeAnimatorController { name = "cotDisplayAnimatorController" };
		// The anchor is produced by a factory passed to Player.Asset: an object at (0, 6, 0) with
		// a LineRenderer and an NPCRope with drawRope set.
		s.anchorCube = Player.Asset(() =>
		{
			var anchor = new GameObject("anchorCube");
			anchor.transform.position = new Vector3(0, 6, 0);
			anchor.AddComponent<LineRenderer>();
			anchor.AddComponent<NPCRope>().drawRope = true;
			return anchor;
		});
		s.decoratedStarSprite = Art("decoratedStar");
		s.greyStarSprite = Art("greyStar");
		s.greyStarColor = Color.grey;
		// RGB (1, 0.85, 0.2) gives a warm yellow, against the plain white of the non-highlighted
		// state.
		s.highlightedColor = new Color(1f, 0.85f, 0.2f);
		s.nonHighlightedColor = Color.white;
		s.timeTrialIcon = Art("timeTrialIcon");
		s.maxDistanceIcon = Art("maxDistanceIcon");
		s.countdownIcon = Art("countdownIcon");
		s.numberOfRopesThrownIcon = Art("numberOfRopesThrownIcon");
		s.signInGPGPSIcon = Art("signInGPGPSIcon");
		s.leaderboardsGPGPSIcon = Art("leaderboardsGPGPSIcon");
		s.iosLeaderboardsIcon = Art("iosLeaderboardsIcon");

		var canvas = Obj("Canvas");
		s.loadingPanel = Obj("loadingPanel", canvas);
		s.progressBar = Obj("progressBar", s.loadingPanel);
		((RectTransform)s.progressBar.transform).sizeDelta = new Vector2(0, 20);
		// A CanvasGroup lets the whole panel's alpha and interactability be set at once.
		s.mainPanel = With<CanvasGroup>("mainPanel", canvas);
		s.Title = With<TextMeshProUGUI>("Title", s.mainPanel);
		s.leftTopContainer = Obj("leftTopContainer", s.mainPanel);
		s.optionsContainer = Obj("optionsContainer", s.mainPanel);
		Button("backButton", s.leftTopContainer, "backButtonClick");
		Button("shareButton", s.optionsContainer, "shareFromCotScreenClick");
		s.leaderboardButton = Button("leaderboardButton", s.optionsContainer, "leaderboardsButtonClick");
		Button("prevButton", s.mainPanel, "prevButtonClick");
		Button("nextButton", s.mainPanel, "nextButtonClick");
		s.socialLeaderboardsImage = With<Image>("socialLeaderboardsImage", s.leaderboardButton);
		s.chooseCharacterButton = Button("chooseCharacterButton", s.mainPanel, "moveToOutfits");
		// This button and the three buy and unlock buttons that follow are created with the active
		// flag false. The character button above keeps the default true.
		s.chooseOutfitButton = Button("chooseOutfitButton", s.mainPanel, "choosecotObjectClick", false);
		s.watchAdToUnlockOutfitButton = Button("watchAdToUnlockOutfitButton", s.mainPanel, "watchAdToUnlockOutfitClick", false);
		s.buyCharacterButton = Button("buyCharacterButton", s.mainPanel, "buyCharacterButtonClick", false);
		s.buyCharacterButtonTextGO = With<Text>("buyCharacterButtonText", s.buyCharacterButton);
		s.buyOutfitButton = Button("buyOutfitButton", s.mainPanel, "buyOutfitButtonClick", false);
		s.buyOutfitButtonTextGO = With<Text>("buyOutfitButtonText", s.buyOutfitButton);
		s.debugUnlockButton = Button("debugUnlockButton", s.mainPanel, "debugUnlockButtonClick");
		s.trophyShortDescriptionGO = With<Text>("trophyShortDescription", s.mainPanel);
		s.starDisplay = Obj("starDisplay", s.mainPanel);
		s.star1 = With<Image>("star1", s.starDisplay);
		s.star2 = With<Image>("star2", s.starDisplay);
		s.star3 = With<Image>("star3", s.starDisplay);
		s.TargetScore = Obj("TargetScore", s.mainPanel);
		s.targetScoreStar1 = With<Image>("targetScoreStar1", s.TargetScore);
		// Stars 2 and 3 are children of star 1, not of TargetScore, so hiding or moving star 1
		// carries them with it.
		s.targetScoreStar2 = With<Image>("targetScoreStar2", s.targetScoreStar1);
		s.targetScoreStar3 = With<Image>("targetScoreStar3", s.targetScoreStar1);
		s.scoreText = With<TextMeshProUGUI>("scoreText", s.TargetScore);
		s.bestText = Obj("bestText", s.TargetScore, false);
		s.unlockedObjectsDisplay = Obj("unlockedObjectsDisplay", s.mainPanel);
		s.characterIcon = Obj("characterIcon", s.unlockedObjectsDisplay);
		s.trophiesIcon = Obj("trophiesIcon", s.unlockedObjectsDisplay);
		s.unlockedCharsNumber = With<TextMeshProUGUI>("unlockedCharsNumber", s.unlockedObjectsDisplay);
		s.totalStarDisplay = Obj("totalStarDisplay", s.mainPanel);
		s.starsUnlockedNumber = With<TextMeshProUGUI>("starsUnlockedNumber", s.totalStarDisplay);
		s.descriptionButton = Button("descriptionButton", s.mainPanel, "showModalCanvasLongText");
		s.descriptionButton.AddComponent<Animator>();
		s.charScoringTypeIconButton = Button("charScoringTypeIconButton", s.mainPanel, "showModalCanvasCharacterScoringTypes");
		s.charScoringTypeIcon = With<Image>("charScoringTypeIcon", s.charScoringTypeIconButton);
		s.logoForScreenShot = Obj("logoForScreenShot", canvas, false);

		s.modalCanvasLongText = Modal("modalCanvasLongText", canvas);
		s.modalLongTextTitleGO = With<Text>("modalLongTextTitle", s.modalCanvasLongText);
		s.modalLongTextGO = With<TextMeshProUGUI>("modalLongText", s.modalCanvasLongText);
		// Each link slot is a hyperLinkButton with an extra Button component, created with the
		// active flag false. Its click goes to its own followLink, and it has a child Text for the
		// label.
		GameObject Link(int n)
		{
			var button = With<hyperLinkButton>("insertableScrollViewButton" + n, s.modalCanvasLongText, false, typeof(Button));
			Wire(button, button, "followLink");
			With<Text>("Text", button);
			return button;
		}
		s.insertableScrollViewButton1 = Link(1);
		s.insertableScrollViewButton2 = Link(2);
		s.insertableScrollViewButton3 = Link(3);
		// It uses the same handler as the main buy button, so buying from the modal and from the
		// panel runs the same code.
		s.modalBuyCharacterButton = Button("modalBuyCharacterButton", s.modalCanvasLongText, "buyCharacterButtonClick", false);
		s.modalBuyCharacterButtonTextGO = With<Text>("modalBuyCharacterButtonText", s.modalBuyCharacterButton);

		s.modalCanvasCharacterScoringTypes = Modal("modalCanvasCharacterScoringTypes", canvas);
		// There are four rows, one per scoring type. The English type name is both the row's
		// object name and the localization key for its caption. Each row's Image gets the matching
		// icon sprite.
		foreach (var (type, icon) in new[] { ("Maximum Distance", s.maxDistanceIcon), ("Number Of Ropes", s.numberOfRopesThrownIcon), ("Time Trial", s.timeTrialIcon), ("Countdown", s.countdownIcon) })
		{
			var row = With<Image>(type, s.modalCanvasCharacterScoringTypes);
			row.GetComponent<Image>().sprite = icon;
			With<Text>("text", row).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get(type);
		}

		s.modalCanvasInternetFailure = Modal("modalCanvasInternetFailure", canvas);
		s.modalQuestionText = With<Text>("modalQuestionText", s.modalCanvasInternetFailure);
		// The localized text is set once, when the scene is built.
		s.modalQuestionText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Check Internet Connection");
		s.modalAlternateText = With<Text>("modalAlternateText", s.modalCanvasInternetFailure, false);
		s.modalCanvasConnectingToInternet = Obj("modalCanvasConnectingToInternet", canvas, false);
	}
}

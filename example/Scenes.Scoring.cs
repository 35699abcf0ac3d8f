/*
 * Builds the scoring scene. It first makes the scoringSceneScript object. Then it creates the
 * panels, offer columns, tray, unlock panel, gift box choice, tutorial panels, 3D stages and
 * modals. Through F, most objects go by reflection into the script's public field of their name. W
 * records which scoringSceneScript method each button calls. Both helpers read the static scoring
 * field, so Build sets it before it calls either one. Objects made with plain Obj go into no
 * field.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

// The scoring scene: scoringSceneObject with scoringSceneScript's inspector fields, each an object named after its field
// (with the component the code gets from it), inside the panels, stages and column containers the code finds by name.
public static partial class Scenes
{
	/// <summary>
	/// Register calls this after giving every scene in SceneList an empty builder, then registers
	/// Build under the name scoring.
	/// </summary>
	static void RegisterScoring()
	{
		Player.RegisterScene("scoring", ScoringScene.Build);
	}

	// Its builder and helpers, apart from the other scenes'.
	static class ScoringScene
	{
		/// <summary>
		/// This is the script of the scene being built, shared by F and W. Each Build replaces it,
		/// so the helpers always act on the newest scene's script.
		/// </summary>
		static scoringSceneScript scoring;

		// An object named after a field of scoringSceneScript, with these components, set as that field.
		static GameObject F(string field, GameObject parent, bool active, params Type[] components)
		{
			// The object is named after the field, and the field gets the GameObject itself, not a
			// component, so each field named here must be able to hold a GameObject. GetField sees
			// only public fields; an unknown name gives null, and SetValue on it throws.
			GameObject go = Obj(field, parent, active, components);
			typeof(scoringSceneScript).GetField(field).SetValue(scoring, go);
			return go;
		}

		static GameObject F(string field, GameObject parent, params Type[] components) { return F(field, parent, true, components); }

		// A button wired in the editor to call this method of scoringSceneScript.
		static GameObject W(GameObject button, string method) { return Wire(button, scoring.gameObject, method); }

		/// <summary>
		/// Short names for the component types handed to F and Obj.
		/// </summary>
		static readonly Type Tmp = typeof(TextMeshProUGUI), Txt = typeof(Text), Btn = typeof(Button), Anim = typeof(Animator), Ps = typeof(ParticleSystem);

		internal static void Build()
		{
			// Makes MasterAudio and PlaylistController only when missing, so the scene also builds
			// when started on its own.
			EnsureAudio();
			// Set before anything else, since every F and W call below reads this field.
			scoring = Obj("scoringSceneObject").AddComponent<scoringSceneScript>();
			GameObject canvas = F("mainCanvas", null);

			GameObject main = Obj("mainPanel", canvas, true);
			F("bigScoreTextTP", main, Tmp, typeof(uiTextAnimations));
			F("bigScoreParticleSystem", main, Ps);
			// Each pass makes one star with its two particle systems. For example, i = 2 fills
			// star2, star2ParticleSystem and star2CoinParticleSystem.
			for (int i = 1; i <= 3; i++)
			{
				GameObject star = F("star" + i, main, Anim);
				F("star" + i + "ParticleSystem", star, Ps);
				F("star" + i + "CoinParticleSystem", star, Ps);
			}
			GameObject target = F("targetScore", main, Anim);
			GameObject starsAndColon = F("starsAndColonContainer", target);
			for (int i = 1; i <= 3; i++) F("targetScoreStar" + i, starsAndColon);
			F("targetScoreText", target, Txt);
			GameObject best = F("BestScoreContainer", target);
			F("bestText", best, Txt);
			F("bestScoreText", best, Tmp);
			F("starParticleSystem", target, Ps);
			// The one-column button calls show3ColumnLayout and the three-column button calls
			// show1ColumnLayout. W returns the button, so its tag is set on the same line.
			W(Obj("oneColumnLayoutButton", main, true, Btn), "show3ColumnLayout").tag = "1ColumnButton";
			W(Obj("threeColumnLayoutButton", main, true, Btn), "show1ColumnLayout").tag = "3ColumnButton";

			// The offer columns.
			GameObject middle = F("middleVerticalLayoutContainer", main, Anim);
			// Every offer column starts inactive, through the false argument.
			GameObject freeGift = F("freeGiftColumnContainer", middle, false);
			F("freeGiftColumnTopText", freeGift, Txt);
			// W returns the button it wired, so one expression both stores it in its field and
			// keeps it as the parent for its children.
			GameObject freeGiftButton = W(F("freeGiftColumnButton", freeGift, Btn, Anim), "scoringScreenFreeGiftClick");
			F("scoringScreenGiftBox", F("freeGiftColumnActiveButtonIcons", freeGiftButton), typeof(MeshRenderer));
			F("freeGiftColumnWaitingText", freeGiftButton, Tmp);
			GameObject prize = F("prizeMachineColumnContainer", middle, false);
			F("prizeMachineTopText", prize, Txt);
			GameObject prizeButton = W(F("prizeMachineButton", prize, Btn), "scoringScreenPrizeMachineClick");
			F("activePrizeMachineButtonsContainer", prizeButton);
			F("prizeMachineInactiveText", prizeButton, Tmp);
			W(F("watchAnAdButton", F("watchAnAdColumnContainer", middle, false), Btn, Anim), "watchAnAdColumnClick");
			for (int i = 1; i <= 3; i++)
			{
				GameObject column = F("characterOrOutfitColumnContainer" + i, middle, false);
				// F stores the object in characterOrOutfitPlaceholder1 to 3 before the rename. The
				// field keeps the object, while all three columns end up with a placeholder of the
				// same name.
				F("characterOrOutfitPlaceholder" + i, column).name = "characterOrOutfitPlaceholder";
				// These children are made with Obj, so they go into no field, and each column
				// repeats the same child names.
				Obj("columnTopTextTP", column, true, Txt);
				Obj("columnSubText", column, true, Tmp);
				GameObject single = Obj("singleButton", column, true, Btn, Anim, typeof(buttonMethods));
				// The target is the button's own object, which carries buttonMethods, not the
				// scene object.
				Wire(single, single, "characterOrOutfitButtonClick");
				Obj("buttonText", single, true, Txt);
				Obj("watchAnAdImage", single, false, typeof(Image));
				Obj("tryText", single, false, Txt);
			}
			W(Obj("likeUsButton", F("likeUsColumnContainer", middle, false), true, Btn), "likeUsClick");
			GameObject rateUs = F("rateUsColumnContainer", middle, false);
			F("rateUsAnimation", rateUs, Anim);
			W(Obj("rateUsButton", rateUs, true, Btn), "rateUsClick");
			GameObject share = F("shareColumnContainer", middle, false);
			F("screenshotQuad", share, typeof(RawImage));
			W(Obj("shareColumnButton", share, true, Btn), "shareColumnClick");

			// The tray under the columns.
			GameObject tray = F("lowerVerticalLayoutContainer", main, typeof(uiAnimations), typeof(CanvasGroup));
			W(Obj("playAgainButton", tray, true, Btn), "loadMainGameSceneClick");
			W(F("characterSelectButton", tray, Btn, Anim), "characterSelectButtonClick");
			// The wired leaderboards button is only a parent here: it goes into no field, while
			// its Image child does.
			F("socialLeaderboardsImage", W(Obj("leaderboardsButton", tray, true, Btn), "leaderboardsButtonClick"), typeof(Image));
			W(F("trayShareButton", tray, Btn), "shareFromScoringTrayButtonClick");
			// This back button hangs under the main panel rather than the tray.
			W(F("mainPanelBackButton", main, Btn, typeof(uiAnimations), typeof(CanvasGroup)), "loadMainMenuSceneClick");

			GameObject collectibles = Obj("collectiblesContainer", canvas, true);
			F("totalCoinDisplayText", collectibles, Tmp, typeof(uiTextAnimations));
			F("totalStarDisplayText", collectibles, Tmp, typeof(uiTextAnimations));
			F("totalStarIcon", collectibles, Anim);

			GameObject unlock = Obj("unlockPrizeMachineOrGiftPanel", canvas, false);
			F("unlockText", unlock, Txt);
			W(F("unlockPanelBackButton", unlock, Btn), "unlockPanelBackButtonClick");
			GameObject unlockButtons = F("unlockButtonsContainer", unlock);
			W(F("shareButton", unlockButtons, Btn, Anim), "shareFromUnlockScreenClick");
			W(F("watchAdButton", unlockButtons, Btn), "watchAnAdButtonUnlockScreenButtonClick");
			W(F("playButton", unlockButtons, Btn, Anim), "playButtonClick");
			// The coin button's text is a child of the wired button and has its own field.
			F("useCoinButtonText", W(F("useCoinButton", unlockButtons, Btn, Anim), "useCoinButtonClick"), Tmp);
			W(F("agreeButton", unlockButtons, Btn), "agreeButtonClick");
			W(F("giftBoxUnlockButton", unlockButtons, Btn), "giftBoxUnlockButtonClick");

			// The gift box choice: a column of each box, with its button, its ad button and what it held.
			GameObject choice = Obj("freeGiftChoicePanel", canvas, false);
			F("freeGiftChoiceTitle", choice, Tmp);
			W(F("freeGiftChoicePanelBackButton", choice, Btn), "freeGiftChoicePanelBackButtonClick");
			// The array fields are set directly, since F stores single objects; the loop fills all
			// three slots.
			scoring.giftBoxColumnContainers = new GameObject[3];
			scoring.giftBoxes = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// Slot i holds the column named with i + 1, so slot 0 is columnContainer1.
				GameObject column = scoring.giftBoxColumnContainers[i] = Obj("columnContainer" + (i + 1), choice, true);
				scoring.giftBoxes[i] = Obj("giftBox", column, true, typeof(MeshRenderer));
				scoring.giftBoxes[i].tag = "giftBoxChoiceGiftBox";
				// The greyed box, chest, ad button and missed-coins text start inactive, and every
				// column repeats the same names and tags.
				Obj("greyedGiftBox", column, false, typeof(MeshRenderer)).tag = "greyedGiftBox";
				Obj("chestCompartmented", column, false);
				GameObject single = Obj("singleButton", column, true, Btn, typeof(buttonMethods)), ad = Obj("watchAdButton", column, false, Btn, typeof(buttonMethods));
				// Each button calls a method on its own buttonMethods: the plain one
				// giftBoxOptionPress, the ad one giftBoxOptionPressAdSupported.
				Wire(single, single, "giftBoxOptionPress");
				Wire(ad, ad, "giftBoxOptionPressAdSupported");
				Obj("unlockedCoinsText", Obj("whatCoinsYouMissed", column, false), true, Tmp);
			}

			// The two arrays are matched by index. For i = 0, the loop makes
			// progressTutorialPanelFirstPanel and sets progressTutorialTitleFirstTMPGO and
			// progressTutorialGuideFirstTextTMPGO. Its next button calls
			// showProgressTutorialSecondPanel, and the third panel's button calls
			// finishedReadingProgressTutorial.
			string[] tutorial = { "First", "Second", "Third" };
			string[] next = { "showProgressTutorialSecondPanel", "showProgressTutorialThirdPanel", "finishedReadingProgressTutorial" };
			for (int i = 0; i < 3; i++)
			{
				GameObject panel = Obj("progressTutorialPanel" + tutorial[i] + "Panel", canvas, false);
				F("progressTutorialTitle" + tutorial[i] + "TMPGO", panel, Tmp);
				F("progressTutorialGuide" + tutorial[i] + "TextTMPGO", panel, Tmp);
				W(Obj("nextButton", panel, true, Btn), next[i]);
			}
			Obj("blankLoadingPanel", canvas, false);

			// The 3D stages behind the unlock panel.
			GameObject stages = F("Stages", null);
			// The inner F makes the hidden prizeMachineStage under Stages, and the orangutan goes
			// inside it. Every stage here starts inactive.
			F("helpfulPrizeMachineOrangutan", F("prizeMachineStage", stages, false, Anim), Anim);
			F("unlockScreenGiftBox", F("giftBoxStage", stages, false), typeof(MeshRenderer), Anim, typeof(wobbleScript));
			GameObject characterStage = F("unlockCharacterOrOutfitStage", stages, false);
			F("penguinPlaceholder", characterStage);
			// The rope's anchor is set to its own object.
			NPCRope rope = F("anchor", characterStage, typeof(LineRenderer), typeof(NPCRope)).GetComponent<NPCRope>();
			rope.NPCAnchor = rope.gameObject;
			F("charScoringTypeIcon", characterStage, typeof(Image));
			F("unlockedCoinsText", F("unlockCoinsStage", stages, false), Tmp);
			F("trophyPlaceholder", F("unlockTrophyStage", stages, false));
			GameObject highScore = F("highScoreStage", stages, false);
			F("clappingCharacterPlaceholder", highScore);
			F("highScoreText", highScore, Tmp);

			// The overlay canvas comes from Obj, so only its three hidden children are fields.
			GameObject overlay = Obj("overlayCanvas");
			F("flashPanel", overlay, false, typeof(CanvasGroup));
			F("screenshotDisplayPanel", overlay, false, typeof(RawImage));
			F("logoForScreenShot", overlay, false);
			// Modal already builds the hidden canvas and its close button, so the field is
			// assigned by hand; F would make a second object.
			GameObject failure = scoring.modalCanvasInternetFailure = Modal("modalCanvasInternetFailure");
			F("modalQuestionText", failure, Txt);
			F("modalAlternateText", failure, false, Txt);
			// It sits at the root and starts hidden like the failure modal, but Modal is not used,
			// so it has no close button.
			F("modalCanvasConnectingToInternet", null, false);
		}
	}
}

using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

// The scoring scene: scoringSceneObject with scoringSceneScript's inspector fields, each an object named after its field
// (with the component the code gets from it), inside the panels, stages and column containers the code finds by name.
public static partial class Scenes
{
	static void RegisterScoring()
	{
		Player.RegisterScene("scoring", Scoring);
	}

	static scoringSceneScript scoring;

	// An object named after a field of scoringSceneScript, with these components, set as that field.
	static GameObject F(string field, GameObject parent, bool active, params Type[] components)
	{
		GameObject go = Obj(field, parent, active);
		foreach (Type t in components) go.AddComponent(t);
		typeof(scoringSceneScript).GetField(field).SetValue(scoring, go);
		return go;
	}

	static GameObject F(string field, GameObject parent, params Type[] components) { return F(field, parent, true, components); }

	static GameObject Ui(string name, GameObject parent, bool active, params Type[] components)
	{
		GameObject go = Obj(name, parent, active);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static readonly Type Tmp = typeof(TextMeshProUGUI), Txt = typeof(Text), Btn = typeof(Button), Anim = typeof(Animator), Ps = typeof(ParticleSystem);

	static void Scoring()
	{
		EnsureAudio();
		scoring = Obj("scoringSceneObject").AddComponent<scoringSceneScript>();
		GameObject canvas = F("mainCanvas", null);

		GameObject main = Ui("mainPanel", canvas, true);
		F("bigScoreTextTP", main, Tmp, typeof(uiTextAnimations));
		F("bigScoreParticleSystem", main, Ps);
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
		Ui("oneColumnLayoutButton", main, true, Btn).tag = "1ColumnButton";
		Ui("threeColumnLayoutButton", main, true, Btn).tag = "3ColumnButton";

		// The offer columns.
		GameObject middle = F("middleVerticalLayoutContainer", main, Anim);
		GameObject freeGift = F("freeGiftColumnContainer", middle, false);
		F("freeGiftColumnTopText", freeGift, Txt);
		GameObject freeGiftButton = F("freeGiftColumnButton", freeGift, Btn, Anim);
		F("scoringScreenGiftBox", F("freeGiftColumnActiveButtonIcons", freeGiftButton), typeof(MeshRenderer));
		F("freeGiftColumnWaitingText", freeGiftButton, Tmp);
		GameObject prize = F("prizeMachineColumnContainer", middle, false);
		F("prizeMachineTopText", prize, Txt);
		GameObject prizeButton = F("prizeMachineButton", prize, Btn);
		F("activePrizeMachineButtonsContainer", prizeButton);
		F("prizeMachineInactiveText", prizeButton, Tmp);
		F("watchAnAdButton", F("watchAnAdColumnContainer", middle, false), Btn, Anim);
		for (int i = 1; i <= 3; i++)
		{
			GameObject column = F("characterOrOutfitColumnContainer" + i, middle, false);
			F("characterOrOutfitPlaceholder" + i, column).name = "characterOrOutfitPlaceholder";
			Ui("columnTopTextTP", column, true, Txt);
			Ui("columnSubText", column, true, Tmp);
			GameObject single = Ui("singleButton", column, true, Btn, Anim, typeof(buttonMethods));
			Ui("buttonText", single, true, Txt);
			Ui("watchAnAdImage", single, false, typeof(Image));
			Ui("tryText", single, false, Txt);
		}
		Ui("likeUsButton", F("likeUsColumnContainer", middle, false), true, Btn);
		F("rateUsAnimation", F("rateUsColumnContainer", middle, false), Anim);
		F("screenshotQuad", F("shareColumnContainer", middle, false), typeof(RawImage));

		// The tray under the columns.
		GameObject tray = F("lowerVerticalLayoutContainer", main, typeof(uiAnimations), typeof(CanvasGroup));
		Ui("playAgainButton", tray, true, Btn);
		F("characterSelectButton", tray, Btn, Anim);
		F("socialLeaderboardsImage", Ui("leaderboardsButton", tray, true, Btn), typeof(Image));
		F("trayShareButton", tray, Btn);
		F("mainPanelBackButton", main, Btn, typeof(uiAnimations), typeof(CanvasGroup));

		GameObject collectibles = Ui("collectiblesContainer", canvas, true);
		F("totalCoinDisplayText", collectibles, Tmp, typeof(uiTextAnimations));
		F("totalStarDisplayText", collectibles, Tmp, typeof(uiTextAnimations));
		F("totalStarIcon", collectibles, Anim);

		GameObject unlock = Ui("unlockPrizeMachineOrGiftPanel", canvas, false);
		F("unlockText", unlock, Txt);
		F("unlockPanelBackButton", unlock, Btn);
		GameObject unlockButtons = F("unlockButtonsContainer", unlock);
		F("shareButton", unlockButtons, Btn, Anim);
		F("watchAdButton", unlockButtons, Btn);
		F("playButton", unlockButtons, Btn, Anim);
		F("useCoinButtonText", F("useCoinButton", unlockButtons, Btn, Anim), Tmp);
		F("agreeButton", unlockButtons, Btn);
		F("giftBoxUnlockButton", unlockButtons, Btn);

		// The gift box choice: a column of each box, with its button, its ad button and what it held.
		GameObject choice = Ui("freeGiftChoicePanel", canvas, false);
		F("freeGiftChoiceTitle", choice, Tmp);
		F("freeGiftChoicePanelBackButton", choice, Btn);
		scoring.giftBoxColumnContainers = new GameObject[3];
		scoring.giftBoxes = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject column = scoring.giftBoxColumnContainers[i] = Ui("columnContainer" + (i + 1), choice, true);
			scoring.giftBoxes[i] = Ui("giftBox", column, true, typeof(MeshRenderer));
			scoring.giftBoxes[i].tag = "giftBoxChoiceGiftBox";
			Ui("greyedGiftBox", column, false, typeof(MeshRenderer)).tag = "greyedGiftBox";
			Ui("chestCompartmented", column, false);
			Ui("singleButton", column, true, Btn, typeof(buttonMethods));
			Ui("watchAdButton", column, false, Btn, typeof(buttonMethods));
			Ui("unlockedCoinsText", Ui("whatCoinsYouMissed", column, false), true, Tmp);
		}

		string[] tutorial = { "First", "Second", "Third" };
		foreach (string n in tutorial)
		{
			GameObject panel = Ui("progressTutorialPanel" + n + "Panel", canvas, false);
			F("progressTutorialTitle" + n + "TMPGO", panel, Tmp);
			F("progressTutorialGuide" + n + "TextTMPGO", panel, Tmp);
		}
		Ui("blankLoadingPanel", canvas, false);

		// The 3D stages behind the unlock panel.
		GameObject stages = F("Stages", null);
		F("helpfulPrizeMachineOrangutan", F("prizeMachineStage", stages, false, Anim), Anim);
		F("unlockScreenGiftBox", F("giftBoxStage", stages, false), typeof(MeshRenderer), Anim, typeof(wobbleScript));
		GameObject characterStage = F("unlockCharacterOrOutfitStage", stages, false);
		F("penguinPlaceholder", characterStage);
		NPCRope rope = F("anchor", characterStage, typeof(LineRenderer), typeof(NPCRope)).GetComponent<NPCRope>();
		rope.NPCAnchor = rope.gameObject;
		F("charScoringTypeIcon", characterStage, typeof(Image));
		F("unlockedCoinsText", F("unlockCoinsStage", stages, false), Tmp);
		F("trophyPlaceholder", F("unlockTrophyStage", stages, false));
		GameObject highScore = F("highScoreStage", stages, false);
		F("clappingCharacterPlaceholder", highScore);
		F("highScoreText", highScore, Tmp);

		GameObject overlay = Obj("overlayCanvas");
		F("flashPanel", overlay, false, typeof(CanvasGroup));
		F("screenshotDisplayPanel", overlay, false, typeof(RawImage));
		F("logoForScreenShot", overlay, false);
		GameObject failure = F("modalCanvasInternetFailure", null, false);
		F("modalQuestionText", failure, Txt);
		F("modalAlternateText", failure, false, Txt);
		F("modalCanvasConnectingToInternet", null, false);
	}
}

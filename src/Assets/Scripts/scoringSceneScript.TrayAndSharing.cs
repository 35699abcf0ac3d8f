/*
 * Handles the scoring screen's tray: leaving for the loading or character-select scenes, Google
 * Play Games leaderboards with sign-in on demand, screenshot sharing, the internet and purchase
 * modals, and a three-panel progress tutorial. Scene exits call cleanUpBeforeLeavingScoringScreen
 * before SceneManager.LoadScene. Sharing shows a logo or a full-screen screenshot panel and hands
 * off to persistedPlayerDataController. Coroutines then wait two end-of-frame points before hiding
 * that panel again. The queue methods only store flags and text for the modals instead of changing
 * them directly. Tutorial panels are found by child name under mainCanvas, so those names must
 * match the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DarkTonic.MasterAudio;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using TMPro;

using UnityEngine.Purchasing;
using I2.Loc;

 using EasyMobile;

public partial class scoringSceneScript : MonoBehaviour {

	public void loadMainGameSceneClick(){
		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f, null, 0f, "melodic2_click1");

		loadMainGameScene();
	}

	public void loadMainGameScene() {

		Debug.Log("returning to main scene via loading scene");

		// Cleanup runs before LoadScene so it acts on this scene's objects while they still exist;
		// the main game is reached through the intermediate "loading" scene, not loaded directly.
		cleanUpBeforeLeavingScoringScreen();
		SceneManager.LoadScene("loading");
	}

	/// <summary>
	/// Hides every object in OneColumnButtons, then shows every one in ThreeColumnButtons; an
	/// object listed in both ends up active because the second loop runs last.
	/// </summary>
	public void show3ColumnLayout() {


		foreach (GameObject go in OneColumnButtons) {
			go.SetActive(false);
		}
		foreach (GameObject go in ThreeColumnButtons) {
			go.SetActive(true);
		}
	}




	public void testDebugLog() {
		Debug.Log("button clicked");
	}
	
	
	

	public void characterSelectButtonClick(){

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f, null, 0f, "melodic2_click1");
		cleanUpBeforeLeavingScoringScreen();

		// Written to the persistent runtimeVariables before the load, so the character select
		// scene can read which of its screens to open, here the character browse state.
		PersistentGameObject.GetComponent<runtimeVariables>().characterOutfitTrophySelectSelectedScreen = characterOutfitTrophySelectScreenState.CharacterBrowse;

		SceneManager.LoadScene("characterOutfitTrophySelect");

	}




	public void leaderboardsButtonClick() {

		// Signed in: the current character's score is pushed to the social leaderboard before the
		// leaderboard UI opens. Not signed in: the connecting modal is shown and authentication
		// starts. SignInCallback hides the modal and swaps the icon but does not open the
		// leaderboard, so the player taps again.
		if (PlayGamesPlatform.Instance.localUser.authenticated){
			this.persistedPlayerDataController.updateSocialLeaderboard(this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}
		else {
			modalCanvasConnectingToInternet.SetActive(true);

			PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
		}
	}

	/// <summary>
	/// Completion handler for the authentication started by leaderboardsButtonClick; both branches
	/// hide the connecting modal and set the button sprite to match the result.
	/// </summary>
	public void SignInCallback(bool success)
    {
        if (success)
        {
			Debug.Log("Signed in!");

			// swap button graphics from sign-in to leaderboards
			socialLeaderboardsImage.GetComponent<UnityEngine.UI.Image>().sprite = leaderboardsGPGPSIcon;
			modalCanvasConnectingToInternet.SetActive(false);


			this.persistedPlayerDataController.updateSocialLeaderboard(this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);

			// Queued achievement unlocks are attempted here, once the platform reports a
			// successful sign-in.
			this.persistedPlayerDataController.attemptUnlockQueuedAppStoreAchievementUnlocks();


			// Both branches store true, unlike splashSceneScript.SignInCallback, which stores
			// false on failure; so even after a failed sign-in here, the splash scene tries
			// automatic authentication again on the next launch for a returning player.
			this.persistedPlayerDataController.setPlayerOption("wantsToSignIntoSocial",true);


        }
        else
        {
			Debug.Log("Sign-in failed...");

			// Restores the question text in the failure modal and hides any purchase message
			// before the modal is shown.
			showSceneInternetFailureMessage();
			socialLeaderboardsImage.GetComponent<UnityEngine.UI.Image>().sprite = signInGPGPSIcon;
			modalCanvasConnectingToInternet.SetActive(false);
			modalCanvasInternetFailure.SetActive(true);

			// leave this in here!
			this.persistedPlayerDataController.setPlayerOption("wantsToSignIntoSocial",true);
        }
    }



	/// <summary>
	/// Sets interactable on each Button found under lowerVerticalLayoutContainer;
	/// GetComponentsInChildren without includeInactive skips buttons on inactive objects, so those
	/// keep their current state.
	/// </summary>
	public void setTrayButtonsActive(bool inputBool) {


		Button[] lowerVerticalLayoutContainerButtons = lowerVerticalLayoutContainer.GetComponentsInChildren<Button>();

		foreach(Button verticalButton in lowerVerticalLayoutContainerButtons) {
			verticalButton.interactable = inputBool;
		}

		// if inputBool is true, existing screenshot in place and the button becomes interactive
		// if inputBool is false, no existing screenshot, so the button becomes non-interactive
		if ( inputBool && (this.persistedPlayerDataController.textureSS != null) ) {
			// The share button is set after the loop, so this rule decides its state even if it
			// also sits inside the container: enabling the tray still leaves it off while
			// persistedPlayerDataController.textureSS is null.
			trayShareButton.GetComponent<Button>().interactable = true;
		} else {
			trayShareButton.GetComponent<Button>().interactable = false;
		}

	}




	/// <summary>
	/// Assigns giftBoxMaterials to the renderers in rotating order starting at index, wrapping
	/// after four materials, then advances index so each call shifts the pattern by one. Example:
	/// index 2 with three renderers gives materials 2, 3, 0 and leaves index at 3. giftBoxMaterials
	/// needs at least four entries.
	/// </summary>
	public void cycleGiftBoxMaterials() {
		i=index;

		foreach (MeshRenderer theGiftRenderer in this.giftBoxMeshRenderers) {
			// The wrap check comes before the lookup, so i is at most 3 when it indexes the array.
			if (i==4) {
				i=0;
			}

			theGiftRenderer.material = giftBoxMaterials[i];

			i++;
		}


		index=index+1;
		if (index==4) {
			index=0;
		}

	}




	/// <summary>
	/// Only records the requested visibility and raises needToUpdateModalInternetCanvases; this
	/// method leaves the canvases untouched, so the change appears only when those flags are read
	/// and applied.
	/// </summary>
	public void queueShowModalCanvases(bool showConnectingToInternet, bool showInternetFailure) {

		needToUpdateModalInternetCanvases=true;
		modalInternetFailureShow=showInternetFailure;
		modalConnectingToInternetShow=showConnectingToInternet;
	}



	/// <summary>
	/// Stores whether to show the alternative text and which message to show, flagged by
	/// needToUpdateInternetFailureText, instead of writing the modal text directly.
	/// </summary>
	public void queueShowAlternateMessageText(bool showAlt, string inputMessage) {

		needToUpdateInternetFailureText=true;
		alternativeTextShowInternetFailureShow=showAlt;
		queuedPurchaseFailureString=inputMessage;

	}




	/// <summary>
	/// Unlike the queue methods, this and showModalCanvasInternetFailure change the canvas at once.
	/// </summary>
	public void showModalCanvasConnectingToInternet(bool show) {

		modalCanvasConnectingToInternet.SetActive(show);
	}


	public void showModalCanvasInternetFailure(bool show) {

		modalCanvasInternetFailure.SetActive(show);
	}









	/// <summary>
	/// Prepares the unlock screen for sharing: shows the screenshot logo, hides the unlock buttons,
	/// and stops the outfit's random rotation at a fixed 200° yaw so it faces the same way in every
	/// share.
	/// </summary>
	public void shareFromUnlockScreenClick() {

		logoForScreenShot.SetActive(true);
		unlockButtonsContainer.SetActive(false);

		if (spawnedOutfit!=null) {
			rotateRandomly rotateRandomlyComponent = spawnedOutfit.GetComponent<rotateRandomly>();

			if (rotateRandomlyComponent!=null) {
				rotateRandomlyComponent.enabled = false;
				spawnedOutfit.transform.localRotation = Quaternion.Euler(new Vector3(0,200,0));
			}
		}

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f, null, 0f, "melodic2_click1");

		this.persistedPlayerDataController.OneStepSharing(inputShareMessage);

		// Started after OneStepSharing is called; the logo stays on and the buttons stay hidden
		// through two frame ends, so whatever is rendered in that window shows the logo without
		// the buttons.
		StartCoroutine(reenableUnlockButtonsContainer());

	}



	/// <summary>
	/// rotateRandomly is not re-enabled, so the outfit keeps its fixed pose after sharing.
	/// </summary>
	public IEnumerator reenableUnlockButtonsContainer() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		logoForScreenShot.SetActive(false);
		unlockButtonsContainer.SetActive(true);

		yield return null;
	}



	public void shareFromScoringTrayButtonClick() {

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f, null, 0f, "melodic2_click1");

		// Both share buttons log the same event, differing only in the reason field, then take the
		// same share path.
		AnalyticsExtenderTR.Custom("shareScreenshot", new Dictionary<string, object>{
					{"scene", SceneManager.GetActiveScene().name},
					{"reason", "shareFromScoringTrayButtonClick"},
					{"currentlySelectedCharacterHardName", this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
					{"totalStarsUnlocked", this.persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked},
					{"inputShareMessageFormattedScore", inputShareMessageFormattedScore}

		});


		shareScreenshotTakenDuringGameplay();

	}
	public void shareColumnClick() {

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f, null, 0f, "melodic2_click1");

		AnalyticsExtenderTR.Custom("shareScreenshot", new Dictionary<string, object>{
					{"scene", SceneManager.GetActiveScene().name},
					{"reason", "shareColumnClick"},
					{"currentlySelectedCharacterHardName", this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
					{"totalStarsUnlocked", this.persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked},
					{"inputShareMessageFormattedScore", inputShareMessageFormattedScore}

		});


		shareScreenshotTakenDuringGameplay();

	}
	/// <summary>
	/// Shows the screenshot panel, then waitThenShare waits 1.5 seconds before sharing, giving the
	/// panel time to be on screen.
	/// </summary>
	public void shareScreenshotTakenDuringGameplay() {

		screenshotDisplayPanel.SetActive(true); // full screen image panel

		StartCoroutine(waitThenShare());


	}


	public IEnumerator waitThenShare() {

		yield return new WaitForSeconds(1.5f);

		// For a character whose localized name is X and a formatted score of 120, the result is
		// "X! Best 120" followed by the hashtag and URL constants, each separated by one space;
		// the name key is "Characters/" + hard name + "NiceName".
		string inputScreenshotMessage = ScriptLocalization.Get("Characters/" + this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName + "NiceName") + "! " + ScriptLocalization.Get("Best") + " " + inputShareMessageFormattedScore + " " + ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL;			

		Debug.Log("inputScreenshotMessage:"+inputScreenshotMessage);

		// Only the message is passed; no texture is handed over from this script.
		this.persistedPlayerDataController.ShareFromTexture2D(inputScreenshotMessage);


		StartCoroutine(disableScreenshotPanel());


		yield return null;
	}

	/// <summary>
	/// Keeps the screenshot panel up through two frame ends after the share call, then hides it.
	/// </summary>
	public IEnumerator disableScreenshotPanel() {


		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		screenshotDisplayPanel.SetActive(false);
		yield return null;

	}

	/// <summary>
	/// Switches the failure modal to the alternate text and fills it with inputMessage;
	/// showSceneInternetFailureMessage reverses the switch.
	/// </summary>
	public void showScenePurchaseFailureMessage(string inputMessage) {

		modalQuestionText.SetActive(false);
		modalAlternateText.SetActive(true);
		modalAlternateText.GetComponent<Text>().text = inputMessage;
	}


	public void showSceneInternetFailureMessage() {

		modalQuestionText.SetActive(true);
		modalAlternateText.SetActive(false);
	}



	/// <summary>
	/// Fills all three tutorial panels, with the same title on each and a separate guide text per
	/// panel. Then it hides the main panel and collectibles and shows only the first panel.
	/// </summary>
	public void showProgressTutorialFirstPanel() {


		//get strings
		string progressTutorialTitleText = ScriptLocalization.Get("progressTutorialTitle");

		//set strings to the three separate areas
		progressTutorialTitleFirstTMP = progressTutorialTitleFirstTMPGO.GetComponent<TextMeshProUGUI>();
		progressTutorialTitleFirstTMP.SetText(progressTutorialTitleText);

		progressTutorialTitleSecondTMP = progressTutorialTitleSecondTMPGO.GetComponent<TextMeshProUGUI>();
		progressTutorialTitleSecondTMP.SetText(progressTutorialTitleText);

		progressTutorialTitleThirdTMP = progressTutorialTitleThirdTMPGO.GetComponent<TextMeshProUGUI>();
		progressTutorialTitleThirdTMP.SetText(progressTutorialTitleText);

		//let's get the rest of the strings and put them in the panels just because...

		progressTutorialGuideFirstTextTMP = progressTutorialGuideFirstTextTMPGO.GetComponent<TextMeshProUGUI>();
		progressTutorialGuideFirstTextTMP.SetText(ScriptLocalization.Get("progressTutorialGuideFirstText"));

		progressTutorialGuideSecondTextTMP = progressTutorialGuideSecondTextTMPGO.GetComponent<TextMeshProUGUI>();
		progressTutorialGuideSecondTextTMP.SetText(ScriptLocalization.Get("progressTutorialGuideSecondText"));

		progressTutorialGuideThirdTextTMP = progressTutorialGuideThirdTextTMPGO.GetComponent<TextMeshProUGUI>();
		progressTutorialGuideThirdTextTMP.SetText(ScriptLocalization.Get("progressTutorialGuideThirdText"));



		// let's show the progress tutorial...
		mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
		mainCanvas.transform.Find("collectiblesContainer").gameObject.SetActive(false);
		// hideAllProgressTutorialPanels runs first so exactly one tutorial panel is visible; the
		// second and third panel methods follow the same pattern.
		hideAllProgressTutorialPanels ();
		mainCanvas.transform.Find("progressTutorialPanelFirstPanel").gameObject.SetActive(true);

	}
	public void showProgressTutorialSecondPanel() {

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);

		hideAllProgressTutorialPanels ();
		mainCanvas.transform.Find("progressTutorialPanelSecondPanel").gameObject.SetActive(true);

	}
	public void showProgressTutorialThirdPanel() {

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);

		hideAllProgressTutorialPanels ();
		mainCanvas.transform.Find("progressTutorialPanelThirdPanel").gameObject.SetActive(true);

	}
	public void finishedReadingProgressTutorial() {

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);

		// The viewed flag is saved to file before any scene change, so it persists even when a
		// scene load follows.
		this.persistedPlayerDataController.updatePersistedPlayerString("hasViewedProgressTutorial","yes");
		this.persistedPlayerDataController.fileSave();
		hideAllProgressTutorialPanels ();

		// When the unlock was opened from another scene, the flag is reset and the player is sent
		// back. sceneToReturnTo is copied and cleared before LoadScene, so it does not carry into
		// a later visit. An empty value falls back to "mainMenu". Otherwise the player stays here
		// on the main scoring panel.
		if (this.runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame) {
			this.runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame = false;
			if (this.runtimeVariables.sceneToReturnTo != string.Empty) {

				string tempSceneToLoad = this.runtimeVariables.sceneToReturnTo;
				this.runtimeVariables.sceneToReturnTo = string.Empty;

				// hide main panel for main menu...
				mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
				// Swaps the main panel for the blank loading panel, so the scoring screen is
				// hidden while the next scene loads.
				mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);


				SceneManager.LoadScene(tempSceneToLoad);
			}
			else {
				this.runtimeVariables.sceneToReturnTo = string.Empty;
				Debug.Log("scene to return to not specified. defaulting to main menu.");

								// hide main panel for main menu...
				mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
				mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);

				SceneManager.LoadScene("mainMenu");
			}

		} else{
			showMainScoringPanel();
		}
	}

	/// <summary>
	/// Find returns null for a missing child name and the .gameObject access then throws, so all
	/// three panel names must exist under mainCanvas.
	/// </summary>
	public void hideAllProgressTutorialPanels() {
		mainCanvas.transform.Find("progressTutorialPanelFirstPanel").gameObject.SetActive(false);
		mainCanvas.transform.Find("progressTutorialPanelSecondPanel").gameObject.SetActive(false);
		mainCanvas.transform.Find("progressTutorialPanelThirdPanel").gameObject.SetActive(false);
	}

}

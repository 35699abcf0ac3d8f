/*
 * Drives the scoring scene's buttons, ad callbacks and panel changes. Most handlers set
 * runtimeVariables.priorityUnlockScreen to a queuedUnlockScreen and then call
 * showUnlockPrizeMachineOrGiftPanel, always in that order. Each ad callback only raises a trigger
 * flag, and a matching ViaUpdate method does the reward work later. The agree and back buttons
 * pick where to go next from shared flags: stillHaveUnlocksToShow, returnToGiftChoice,
 * moreGiftsToChoose and runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame.
 * The free gift choice panel is built in passes keyed on
 * numTimesGiftBoxScreenOpenedSinceSeenMainPanel and showWhatGiftsYouMissed. Two coroutines play an
 * animation for a fixed time and then open the next unlock screen.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using I2.Loc;
using TMPro;

public partial class scoringSceneScript : MonoBehaviour {
    /// <summary>
    /// Loads an outfit prefab from Resources under RiggedCharacterPrefabs/Outfits and puts an
    /// instance where the placeholder is. If the load returns null, only an error is logged and the
    /// placeholder is left as it was.
    /// </summary>
    public void spawnOutfitAtPlaceholder(string outfitHardName, GameObject placeholderToReplace) {
        Debug.Log("spawning character: " + outfitHardName);

        GameObject preSpawnedOutfit = null;

        GameObject go = (GameObject)Resources.Load("RiggedCharacterPrefabs/Outfits/" + outfitHardName);

        if(go == null) {
            Debug.LogError("requested resource " + outfitHardName + " not loaded successfully TR");
        } else {
            preSpawnedOutfit = GameObject.Instantiate(go);
        }

        if(preSpawnedOutfit != null) {
            placeholderToReplace.SetActive(true);
            RectTransform placeholderRectTransform = placeholderToReplace.GetComponent<RectTransform>();
    
            // The parent is set first, and the world position is then copied, so the outfit lands
            // on the placeholder. localScale is a local value, so copying it gives the same size
            // only because both objects now share a parent.
            preSpawnedOutfit.transform.parent = placeholderToReplace.transform.parent;
            preSpawnedOutfit.transform.position = placeholderToReplace.transform.position;
            preSpawnedOutfit.transform.localScale = placeholderToReplace.transform.localScale;
            preSpawnedOutfit.AddComponent(typeof(Animator));
            // The outfit gets a fresh Animator driven by wavingController.
            preSpawnedOutfit.GetComponent<Animator>().runtimeAnimatorController = wavingController;

            // The placeholder is hidden, not destroyed, so it stays in the hierarchy for later
            // use.
            placeholderToReplace.SetActive(false);
        }
    }

    /// <summary>
    /// Iterating a Transform visits only its direct children, so deeper descendants keep their own
    /// active state.
    /// </summary>
    public void hideAllUnlockButtons() {
        foreach(Transform child in unlockButtonsContainer.transform) {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each visit resets moreGiftsToChoose to true and selectFromMultiGiftBoxClick to false. This
    /// is the state agreeButtonClick and unlockPanelBackButtonClick start from on the next gift
    /// round.
    /// </summary>
    public void showMainScoringPanel() {
        hideAllMenuPanels();
        mainCanvas.transform.Find("mainPanel").gameObject.SetActive(true);
        mainCanvas.transform.Find("collectiblesContainer").gameObject.SetActive(true);

        moreGiftsToChoose = true;

        selectFromMultiGiftBoxClick = false;

        // The character select button only animates when a newly unlocked character hasn't been
        // viewed and no upsell is in progress. Otherwise the animator is switched off.
        if(persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince && !upsellingSoRemoveDistractions) {
            characterSelectButton.GetComponent<Animator>().enabled = true;
        } else {
            characterSelectButton.GetComponent<Animator>().enabled = false;

            // ColorBlock is a struct, so it is copied, changed and assigned back. Setting
            // normalColor to highlightedColor makes the button rest in its highlighted look.
            ColorBlock characterSelectButtonColors = characterSelectButton.GetComponent<UnityEngine.UI.Button>().colors;
            characterSelectButtonColors.normalColor = characterSelectButtonColors.highlightedColor;
            characterSelectButton.GetComponent<UnityEngine.UI.Button>().colors = characterSelectButtonColors;
        }

        // Nothing below runs until the first main panel animation has played. The tutorial opens
        // only when the stored value is exactly "no". Any other value restores the panel directly.
        if(initialMainPanelAnimationHasBeenPlayed) {
            string hasViewedProgressTutorial = persistedPlayerDataController.getPersistedPlayerStringValue("hasViewedProgressTutorial");

            if(hasViewedProgressTutorial == "no") {
                showProgressTutorialFirstPanel();
            } else {
                middleVerticalLayoutContainer.SetActive(true);
                // The animator is turned off and the scale forced to 1, so the container shows at
                // full size with nothing driving it.
                middleVerticalLayoutContainer.GetComponent<Animator>().enabled = false;
                middleVerticalLayoutContainer.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                
                lowerVerticalLayoutContainer.SetActive(true);
                lowerVerticalLayoutContainer.GetComponent<CanvasGroup>().alpha = 1;
                setTrayButtonsActive(true);

                mainPanelBackButton.SetActive(true);
                mainPanelBackButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                mainPanelBackButton.GetComponent<CanvasGroup>().alpha = 1;

                updateScoreScreenColumnsOnReturnToScreen();

                // This counter is reset here because showfreeGiftChoicePanel reads it. At 0 it
                // lays out a fresh "Daily Reward!" choice, and at 1 the "Earn More!" layout.
                numTimesGiftBoxScreenOpenedSinceSeenMainPanel = 0;

                adSupportedGiftClick = false;
            }
        }
    }

    /// <summary>
    /// The button's pulse stops and its resting color becomes the highlighted one. Only two panel
    /// states act on the click. In prizeMachine it pays for a spin. In characterUnlock it queues
    /// the prize machine screen and reopens the panel. In any other state the click only plays the
    /// sound.
    /// </summary>
    public void useCoinButtonClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        
        useCoinButton.GetComponent<Animator>().enabled = false;

        ColorBlock useCoinButtonColors = useCoinButton.GetComponent<UnityEngine.UI.Button>().colors;
        useCoinButtonColors.normalColor = useCoinButtonColors.highlightedColor;
        useCoinButton.GetComponent<UnityEngine.UI.Button>().colors = useCoinButtonColors;

        if(unlockpanelState == unlockPrizeMachineOrGiftPanelState.prizeMachine) {
            useCoinButton.SetActive(false);
            helpfulPrizeMachineOrangutan.GetComponent<Animator>().enabled = false;
            // The back button is made non-interactive while the prize machine spins, so the player
            // can't leave mid-animation.
            unlockPanelBackButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            prizeMachineStage.GetComponent<Animator>().enabled = true;

            // Coins are spent before the balance text is set, so the display shows the new total.
            persistedPlayerDataController.spendCoins(ropeGameConstants.prizeMachinePrice);
            totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalCoinBalance.ToString());
            StartCoroutine (prizeMachineAnimation());
        } else if(unlockpanelState == unlockPrizeMachineOrGiftPanelState.characterUnlock) {
            runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.prizeMachine,"",0,0);
            showUnlockPrizeMachineOrGiftPanel();
        }
    }

    /// <summary>
    /// This handler and watchAnAdColumnClick both call showRewardBasedAd. They differ only in the
    /// adRequestScenario they store on the controller first.
    /// </summary>
    public void watchAnAdButtonUnlockScreenButtonClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.scoringSceneUnlockScreenAdRequest;
        persistedPlayerDataController.showRewardBasedAd();
    }

    /// <summary>
    /// Only raises a flag. The reward is applied in watchAnAdFromUnlockScreenCallbackViaUpdate.
    /// </summary>
    public void watchAnAdFromUnlockScreenCallback() {
        triggerWatchAnAdFromUnlockScreenCallbackInUpdate = true;
    }

    /// <summary>
    /// Queues a coins unlock tagged "adSupported" worth coinsToRewardPerStandardAdWatch and records
    /// the ad view. It sets the column update scenario, logs balances and unlock counts to
    /// analytics, then opens the unlock panel.
    /// </summary>
    public void watchAnAdFromUnlockScreenCallbackViaUpdate() {
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.coinsUnlock,"adSupported",ropeGameConstants.coinsToRewardPerStandardAdWatch,0);
        persistedPlayerDataController.recordSuccessfulAdView();
        currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justWatchedAdFromUnlockScreen;

        countCharInfos allCharInfosCount = persistedPlayerDataController.countUnlockedCharInfos();
        AnalyticsExtenderTR.Custom("adWatchSuccessful", new Dictionary<string, object>{{"reason","scoring_watchAnAdFromUnlockScreenCallbackViaUpdate"},{"totalCoinBalance",persistedPlayerDataController.persistedPlayerData.totalCoinBalance},{"totalCoinsSpent",persistedPlayerDataController.persistedPlayerData.totalCoinsSpent},{"totalUnlockedBuyOnly",allCharInfosCount.totalBuyOnly},{"totalUnlockedEarnableFromPrizeMachine",allCharInfosCount.totalEarnableFromPrizeMachine}});

        showUnlockPrizeMachineOrGiftPanel();
    }

    public void watchAnAdColumnClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        watchAnAdButton.GetComponent<Animator>().enabled = false;

        ColorBlock watchAnAdButtonColors = watchAnAdButton.GetComponent<UnityEngine.UI.Button>().colors;
        watchAnAdButtonColors.normalColor = watchAnAdButtonColors.highlightedColor;
        watchAnAdButton.GetComponent<UnityEngine.UI.Button>().colors = watchAnAdButtonColors;

        persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.scoringSceneAdRequest;
        persistedPlayerDataController.showRewardBasedAd();
    }

    /// <summary>
    /// Only raises a flag. The outfit reward is applied in
    /// watchAnAdForOutfitUnlockScoringScreenCallbackViaUpdate.
    /// </summary>
    public void watchAnAdForOutfitUnlockScoringScreenCallback() {
        triggerWatchAnAdForOutfitUnlockScoringScreenCallbackInUpdate = true;
    }

    public void watchAnAdForOutfitUnlockScoringScreenCallbackViaUpdate() {
        // selectedCharOrOutfitHardName must already hold the outfit's name, because it becomes
        // both the queued screen's name and the analytics "reward" value.
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.outfitUnlock,selectedCharOrOutfitHardName,0,0);
        
        persistedPlayerDataController.updateColumnViewDataClickedAtTime("salamiSelectionOutfits");
        persistedPlayerDataController.recordSuccessfulAdView();

        currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justWatchedAdToUnlockColumnItem;
        countCharInfos allCharInfosCount = persistedPlayerDataController.countUnlockedCharInfos();
        AnalyticsExtenderTR.Custom("adWatchSuccessful", new Dictionary<string, object>{{"reason","scoring_watchAnAdForOutfitUnlockScoringScreenCallbackViaUpdate"},{"reward",selectedCharOrOutfitHardName},{"totalCoinBalance",persistedPlayerDataController.persistedPlayerData.totalCoinBalance},{"totalCoinsSpent",persistedPlayerDataController.persistedPlayerData.totalCoinsSpent},{"totalUnlockedBuyOnly",allCharInfosCount.totalBuyOnly},{"totalUnlockedEarnableFromPrizeMachine",allCharInfosCount.totalEarnableFromPrizeMachine}});
        showUnlockPrizeMachineOrGiftPanel();
    }

    /// <summary>
    /// Only raises a flag. The coin reward is applied in watchAnAdScoringScreenCallbackViaUpdate.
    /// </summary>
    public void watchAnAdScoringScreenCallback() {
        triggerWatchAnAdScoringScreenCallbackInUpdate = true;
    }

    public void watchAnAdScoringScreenCallbackViaUpdate() {
        // The queued reward is the same as the unlock screen ad path. This path marks the
        // "watchAnAd" column as clicked instead of calling recordSuccessfulAdView, and its
        // analytics event also carries hidden and secret unlock counts.
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.coinsUnlock,"adSupported",ropeGameConstants.coinsToRewardPerStandardAdWatch,0);
        persistedPlayerDataController.updateColumnViewDataClickedAtTime("watchAnAd");

        countCharInfos allCharInfosCount = persistedPlayerDataController.countUnlockedCharInfos();
        AnalyticsExtenderTR.Custom("adWatchSuccessful", new Dictionary<string, object>{{"reason","scoring_watchAnAdScoringScreenCallbackViaUpdate"},{"totalCoinBalance",persistedPlayerDataController.persistedPlayerData.totalCoinBalance},{"totalCoinsSpent",persistedPlayerDataController.persistedPlayerData.totalCoinsSpent},{"totalUnlockedBuyOnly",allCharInfosCount.totalBuyOnly},{"totalUnlockedEarnableFromPrizeMachine",allCharInfosCount.totalEarnableFromPrizeMachine},{"totalUnlockedHidden",allCharInfosCount.totalHidden},{"totalUnlockedSecret",allCharInfosCount.totalSecret}});

        currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justWatchedAd;
        showUnlockPrizeMachineOrGiftPanel();
    }

    /// <summary>
    /// Starts the prize machine animation and waits 7 seconds. It then stops the machine's
    /// animator, restarts the orangutan's, and queues a characterUnlock screen to show the prize.
    /// </summary>
    public IEnumerator prizeMachineAnimation() {
        prizeMachineStage.GetComponent<Animator>().SetTrigger("startAnimatePrizeMachine");

        yield return new WaitForSeconds(7f);
        prizeMachineStage.GetComponent<Animator>().enabled = false;
        helpfulPrizeMachineOrangutan.GetComponent<Animator>().enabled = true;

        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.characterUnlock,"",0,0);
        showUnlockPrizeMachineOrGiftPanel();
    }

    /// <summary>
    /// runningGiftBoxOpenAnimation and hiding the button both block repeat clicks during the 1.3
    /// second animation. The counter increment switches the next gift choice layout from fresh to
    /// "Earn More!". The free gift wait timer is only restarted when the click was not ad
    /// supported.
    /// </summary>
    public void giftBoxUnlockButtonClick() {
        if(!runningGiftBoxOpenAnimation) {
            runningGiftBoxOpenAnimation = true;
            giftBoxUnlockButton.SetActive(false);

            MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
            runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.coinsUnlock,"giftBoxOpen",0,0);
            numTimesGiftBoxScreenOpenedSinceSeenMainPanel++;

            if(!adSupportedGiftClick) {
                Debug.Log("updating gift wait time");
                persistedPlayerDataController.updateFreeGiftWaitTime();
            }

            currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justOpenedFreeGift;

            StartCoroutine (giftBoxUnlockAnimation());
        }
    }

    /// <summary>
    /// Once the wait ends, the guard flag is cleared, the button shown again and the unlock panel
    /// opened. The gift box scale is then set back to 200 on each axis.
    /// </summary>
    public IEnumerator giftBoxUnlockAnimation() {
        unlockScreenGiftBox.GetComponent<Animator>().SetTrigger("start200scaleTransformAngryWriggle");

        yield return new WaitForSeconds(1.3f);

        runningGiftBoxOpenAnimation = false;
        giftBoxUnlockButton.SetActive(true);
        showUnlockPrizeMachineOrGiftPanel();

        unlockScreenGiftBox.transform.localScale = new Vector3(200,200,200);
    }

    /// <summary>
    /// Like giftBoxUnlockButtonClick, but with no animation, guard, counter or scenario change. It
    /// always restarts the free gift wait timer.
    /// </summary>
    public void debugGiftBoxUnlockClick() {
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.coinsUnlock,"giftBoxOpen",0,0);
        persistedPlayerDataController.updateFreeGiftWaitTime();
        showUnlockPrizeMachineOrGiftPanel();
    }

    public void debugCalculateScoreScreenColumnsClick() {
        calculateWhichScoreScreenColumnsToShow();
    }

    /// <summary>
    /// Spends the prize machine price and picks a character straight away. There is no animation,
    /// and the balance text is not refreshed here.
    /// </summary>
    public void debugPrizeMachineClick() {
        Debug.Log("used debug prize machine click");

        persistedPlayerDataController.spendCoins(ropeGameConstants.prizeMachinePrice);

        pickRandomCharacterHardNameFromPrizeMachineAndUnlock();
    }

    /// <summary>
    /// Does nothing while unlockedCharacterHardName is empty. The "unlocked and not viewed" flag is
    /// only cleared when the character is newly unlocked. The selection is saved to file before the
    /// game scene loads.
    /// </summary>
    public void playButtonClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        Debug.Log("play button click");
        
        if(unlockedCharacterHardName != string.Empty) {
            if(unlockedNewChar) {
                persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince = false;
            }

            persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = unlockedCharacterHardName;
            persistedPlayerDataController.fileSave();

            loadMainGameScene();
        }
    }

    /// <summary>
    /// Checked in order: pending unlocks, then the gift choice return, then leaving. Example: with
    /// returnToGiftChoice and moreGiftsToChoose both true, the first agree clears moreGiftsToChoose
    /// and reopens the choice. The second clears returnToGiftChoice and sets
    /// showWhatGiftsYouMissed, so the missed gifts are revealed. The third leaves the scene or
    /// returns to the main panel.
    /// </summary>
    public void agreeButtonClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");

        if(stillHaveUnlocksToShow) {
            showUnlockPrizeMachineOrGiftPanel();
        } else if(moreGiftsToChoose && returnToGiftChoice) {
            moreGiftsToChoose = false;
            showfreeGiftChoicePanel();
        } else if(returnToGiftChoice) {
            returnToGiftChoice = false;
            moreGiftsToChoose = true;
            showWhatGiftsYouMissed = true;
            showfreeGiftChoicePanel();
        } else {
            if(runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame) {
                runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame = false;

                // The stored scene name is read and then cleared before loading, so a later unlock
                // screen won't reuse it. The main panel is swapped for the blank loading panel so
                // nothing clickable shows during the load.
                if(runtimeVariables.sceneToReturnTo != string.Empty) {
                    string sceneToReturnTo = runtimeVariables.sceneToReturnTo;
                    runtimeVariables.sceneToReturnTo = string.Empty;

                    mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
                    mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);
                    SceneManager.LoadScene(sceneToReturnTo);
                } else {
                    runtimeVariables.sceneToReturnTo = string.Empty;
                    Debug.Log("scene to return to not specified. defaulting to main menu.");
                    mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
                    mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);
                    SceneManager.LoadScene("mainMenu");
                }
            } else {
                showMainScoringPanel();
            }
        }
    }

    public void scoringScreenPrizeMachineClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.prizeMachine,"",0,0);
        showUnlockPrizeMachineOrGiftPanel();
    }

    /// <summary>
    /// Test entry points with no click sound. They queue a fixed unlock state and open the panel.
    /// </summary>
    public void scoringScreenTestHighScoreClick() {
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.highScore,"",0,0);
        showUnlockPrizeMachineOrGiftPanel();
    }

    public void scoringScreenTestCharacterClick() {
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.characterUnlock,"",0,0);
        showUnlockPrizeMachineOrGiftPanel();
    }

    public void scoringScreenTrophyClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.trophyUnlock,"",0,0);
        showUnlockPrizeMachineOrGiftPanel();
    }

    /// <summary>
    /// On the first gift, the gift box's material is kept in currentGiftBoxMaterial when a
    /// MeshRenderer is present, and the box opening screen is queued. After that, the click goes to
    /// the gift choice panel instead.
    /// </summary>
    public void scoringScreenFreeGiftClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");

        if(persistedPlayerDataController.persistedPlayerData.firstTimeOpeningGift) {
            runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.giftBoxOpen,"",0,0);

            MeshRenderer scoringScreenGiftBoxMeshRenderer = scoringScreenGiftBox.GetComponent<MeshRenderer> ();

            if(scoringScreenGiftBoxMeshRenderer != null) {
                currentGiftBoxMaterial = scoringScreenGiftBox.GetComponent<MeshRenderer>().material;
            }

            showUnlockPrizeMachineOrGiftPanel();
        } else {
            showfreeGiftChoicePanel();
        }
    }

    /// <summary>
    /// When the unlock was opened from elsewhere, this back button always loads mainMenu. It does
    /// not read runtimeVariables.sceneToReturnTo the way agreeButtonClick does.
    /// </summary>
    public void freeGiftChoicePanelBackButtonClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click2");

        hideAllMenuPanels();

        if(runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame) {
            runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame = false;

            mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
            mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);
            SceneManager.LoadScene("mainMenu");
        } else {
            showMainScoringPanel();
        }
    }

    /// <summary>
    /// Follows the same routing as agreeButtonClick, minus the pending unlocks check, and it hides
    /// all menu panels first.
    /// </summary>
    public void unlockPanelBackButtonClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click2");

        hideAllMenuPanels();

        if(moreGiftsToChoose && returnToGiftChoice) {
            moreGiftsToChoose = false;
            showfreeGiftChoicePanel();
        } else if(returnToGiftChoice) {
            returnToGiftChoice = false;
            moreGiftsToChoose = true;
            showWhatGiftsYouMissed = true;
            showfreeGiftChoicePanel();
        } else {
            if(runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame) {
                runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame = false;

                if(runtimeVariables.sceneToReturnTo != string.Empty) {
                    string sceneToReturnTo = runtimeVariables.sceneToReturnTo;
                    runtimeVariables.sceneToReturnTo = string.Empty;

                    mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
                    mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);
                    SceneManager.LoadScene(sceneToReturnTo);
                } else {
                    runtimeVariables.sceneToReturnTo = string.Empty;
                    Debug.Log("scene to return to not specified. defaulting to main menu.");
                    mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
                    mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);
                    SceneManager.LoadScene("mainMenu");
                }
            } else {
                showMainScoringPanel();
            }
        }
    }

    /// <summary>
    /// Opens the external page, then flags the "likeUs" column through
    /// disableScoreScreenColumnViewData. It saves at once so the flag survives the app being left.
    /// </summary>
    public void likeUsClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        Application.OpenURL("https://www.facebook.com/ExampleGamePage");
        persistedPlayerDataController.disableScoreScreenColumnViewData("likeUs");
        persistedPlayerDataController.fileSave();
    }

    /// <summary>
    /// Opens the store listing through the market URL scheme, then flags and saves the "rateUs"
    /// column the same way likeUsClick does.
    /// </summary>
    public void rateUsClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        Debug.Log("rate us: IRIRIRISP8");
        Application.OpenURL("market://details?id=com.examplestudio.ropegame");
        persistedPlayerDataController.disableScoreScreenColumnViewData("rateUs");
        persistedPlayerDataController.fileSave();
    }

    /// <summary>
    /// The back button is activated before hideAllMenuPanels. The panel itself is shown only at the
    /// end, after every pass has set up the columns.
    /// </summary>
    public void showfreeGiftChoicePanel() {
        freeGiftChoicePanelBackButton.SetActive(true);

        hideAllMenuPanels();

        if(numTimesGiftBoxScreenOpenedSinceSeenMainPanel == 0) {
            freeGiftChoiceTitle.GetComponent<TextMeshProUGUI>().SetText(ScriptLocalization.Get("Daily Reward!"));
            
            // Clears the clicked flags at indexes 0 to 4 so a new round starts with no gift
            // chosen.
            for(int i = 0; i < 5; i++) {
                freeGiftBoxAlreadyClicked[i] = false;
            }

            foreach(GameObject giftBoxColumnContainer in giftBoxColumnContainers) {
                foreach (Transform child in giftBoxColumnContainer.transform) {
                    if(child.gameObject.CompareTag("giftBoxChoiceGiftBox")) {
                        child.gameObject.SetActive(true);
                    } else if(child.gameObject.CompareTag("greyedGiftBox")) {
                        child.gameObject.SetActive(false);
                    } else if(child.gameObject.name == "chestCompartmented") {
                        child.gameObject.SetActive(false);
                    } else if(child.gameObject.name == "singleButton") {
                        child.gameObject.SetActive(true);
                        child.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    } else if(child.gameObject.name == "watchAdButton") {
                        child.gameObject.SetActive(false);
                        child.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    } else if(child.gameObject.name == "whatCoinsYouMissed") {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }

        if(numTimesGiftBoxScreenOpenedSinceSeenMainPanel == 1) {
            freeGiftChoiceTitle.GetComponent<TextMeshProUGUI>().SetText(ScriptLocalization.Get("Earn More!"));

            int giftBoxColumnNumber = 0;

            foreach(GameObject giftBoxColumnContainer in giftBoxColumnContainers) {
                // The column number comes from the container's name. For example,
                // "columnContainer3" leaves "3", which gives 3. A name whose remainder isn't an
                // integer makes Convert.ToInt32 throw a FormatException.
                giftBoxColumnNumber = Convert.ToInt32(giftBoxColumnContainer.name.Replace("columnContainer",string.Empty));

                foreach (Transform child in giftBoxColumnContainer.transform) {
                    if(child.gameObject.name == "singleButton") {
                        if(child.gameObject.activeSelf) {
                            child.gameObject.SetActive(false);
                        }
                    } else if(child.gameObject.name == "watchAdButton") {
                        // Columns not yet chosen offer the watch-ad button. Chosen columns swap
                        // their gift box for the opened compartmented chest.
                        if(!freeGiftBoxAlreadyClicked[giftBoxColumnNumber]) {
                            child.gameObject.SetActive(true);
                        }
                    } else if(child.gameObject.CompareTag("giftBoxChoiceGiftBox")) {
                        if(freeGiftBoxAlreadyClicked[giftBoxColumnNumber]) {
                            child.gameObject.SetActive(false);
                        }
                    } else if(child.gameObject.name == "chestCompartmented") {
                        if(freeGiftBoxAlreadyClicked[giftBoxColumnNumber]) {
                            child.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        // Reveals what the player passed up. Ad buttons are hidden, chosen columns show their
        // opened chest, and the flag is cleared, so the reveal runs once per request.
        if(showWhatGiftsYouMissed) {
            freeGiftChoiceTitle.GetComponent<TextMeshProUGUI>().SetText(" ");

            foreach(GameObject giftBoxColumnContainer in giftBoxColumnContainers) {
                int giftBoxColumnNumber = Convert.ToInt32(giftBoxColumnContainer.name.Replace("columnContainer",string.Empty));

                foreach (Transform child in giftBoxColumnContainer.transform) {
                    if(child.gameObject.name == "watchAdButton") {
                        child.gameObject.SetActive(false);
                    } else if(child.gameObject.name == "chestCompartmented") {
                        if(freeGiftBoxAlreadyClicked[giftBoxColumnNumber]) {
                            child.gameObject.SetActive(true);
                        }
                    } else if(child.gameObject.CompareTag("giftBoxChoiceGiftBox")) {
                        if(freeGiftBoxAlreadyClicked[giftBoxColumnNumber]) {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
            }

            showWhatGiftsYouMissed = false;
            Transform watchAdIfUnluckyButton; Transform whatCoinsMissedHolder;

            bool missedAnyGifts = false;
            bool haveReservedHighValueGiftAlready = false;
            // A coin flip decides whether the single high value reward appears in columns 1 and 2
            // or in columns 3 and up. Here i counts columns from 1 in container order.
            bool highValueGiftInFirstColumns = probability(50);
            int i = 1;

            foreach(GameObject giftBoxColumnContainer in giftBoxColumnContainers) {
                missedAnyGifts = false;

                watchAdIfUnluckyButton = giftBoxColumnContainer.transform.Find("singleButton");

                if(watchAdIfUnluckyButton != null) {
                    watchAdIfUnluckyButton.gameObject.SetActive(false);
                }

                foreach (Transform child in giftBoxColumnContainer.transform) {    
                    if(child.gameObject.CompareTag("greyedGiftBox")) {
                        // A column counts as missed once any greyed gift box in it is shown for an
                        // unchosen gift.
                        if(!freeGiftBoxAlreadyClicked[i]) {
                            child.gameObject.SetActive(true);
                            missedAnyGifts = true;
                        }
                    } else if(child.gameObject.CompareTag("giftBoxChoiceGiftBox")) {
                        child.gameObject.SetActive(false);
                    }
                }

                if(missedAnyGifts) {
                    whatCoinsMissedHolder = giftBoxColumnContainer.transform.Find("whatCoinsYouMissed");

                    if(whatCoinsMissedHolder != null) {
                        whatCoinsMissedHolder.gameObject.SetActive(true);

                        int valueOfRewardMissed;

                        // At most one column gets the high value amount: the first missed column
                        // on the chosen side. Example: the flip is true and column 1 was chosen,
                        // so column 2 gets the high value if it was missed. If neither of the
                        // first two columns was missed, no high value appears.
                        if((highValueGiftInFirstColumns && i < 3) || (!highValueGiftInFirstColumns && i >= 3)) {
                            if(!haveReservedHighValueGiftAlready) {
                                haveReservedHighValueGiftAlready = true;
                                valueOfRewardMissed = rand.Next(ropeGameConstants.prizeMachinePrice,ropeGameConstants.maxToRewardFromFreeGift);
                                valueOfRewardMissed = numberExtensionsTR.roundUpToNearestTen(valueOfRewardMissed);
                                whatCoinsMissedHolder.Find("unlockedCoinsText").GetComponent<TextMeshProUGUI>().SetText(valueOfRewardMissed.ToString());
                                // continue skips the i++ at the bottom of the loop, so the counter
                                // must advance here or the next column would reuse this number.
                                i++;
                                continue;
                            }
                        }

                        // Every other missed column shows an amount drawn between the
                        // second-gift-for-ad base and upper bound constants, passed through
                        // roundUpToNearestTen.
                        valueOfRewardMissed = rand.Next(ropeGameConstants.secondGiftRewardedForAdBaseAmount,ropeGameConstants.secondGiftRewardedForAdUpperBoundAmount);
                        valueOfRewardMissed = numberExtensionsTR.roundUpToNearestTen(valueOfRewardMissed);
                        whatCoinsMissedHolder.Find("unlockedCoinsText").GetComponent<TextMeshProUGUI>().SetText(valueOfRewardMissed.ToString());
                    }
                }

                i++;
            }
        }

        mainCanvas.transform.Find("freeGiftChoicePanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides every three-column button and shows every one-column button.
    /// </summary>
    public void show1ColumnLayout() {
        foreach(GameObject ThreeColumnButton in ThreeColumnButtons) {
            ThreeColumnButton.SetActive(false);
        }

        foreach(GameObject OneColumnButton in OneColumnButtons) {
            OneColumnButton.SetActive(true);
        }
    }

    public void cleanUpBeforeLeavingScoringScreen() {
    }

    /// <summary>
    /// The main panel is swapped for the blank loading panel before the scene load starts.
    /// </summary>
    public void loadMainMenuSceneClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click2");
        
        mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
        mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);

        loadMainMenuScene();
    }

    public void loadMainMenuScene() {
        cleanUpBeforeLeavingScoringScreen();
        SceneManager.LoadScene("mainMenu");
    }
}

/*
 * Runs the main scoring panel after a run. It reveals the score, the star rating and the coin and
 * star totals with timed animations and sounds, then sets up the prize machine button and picks
 * what follows: a queued unlock or gift panel, the progress tutorial, or the lower tray and back
 * button. showMainScoringPanelAnimation drives the whole sequence and calls animateScoreText and
 * setTargetOrBestScoreContainerDisplay along the way. Picking a gift box, or the rewarded ad path,
 * ends in animateGiftBoxOnGiftBoxSelectScreen, which queues a gift-box-open screen as the priority
 * unlock and shows the unlock panel. A flash overlay helper fades a full-screen panel out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public partial class scoringSceneScript : MonoBehaviour
{
    /// <summary>
    /// Shows the best score once the character has all three stars, otherwise the score needed for
    /// the next star. Every container and star icon is switched off first, so a repeat call leaves
    /// no stale icons. For example, with starsUnlocked 1, two icons light and twoStarScore is shown
    /// as the target.
    /// </summary>
    public void setTargetOrBestScoreContainerDisplay()
    {
        starsAndColonContainer.SetActive(false);
        BestScoreContainer.SetActive(false);
        targetScoreStar1.SetActive(false);
        targetScoreStar2.SetActive(false);
        targetScoreStar3.SetActive(false);
        float inputScore = 0;

        // On a miss, TryGetValue leaves charStarScores null; the method only logs this and carries
        // on.
        ropeGameConstants.playableCharacterToStarScoresDict.TryGetValue(currentCharacterInfo.characterHardName,out charStarScores);
        if (charStarScores == null)
        {
            Debug.LogError("error getting star scores for this character. Have they been defined? Or is this a trial?");
        }

        // With more than three stars nothing is switched back on, so both containers stay hidden.
        if (currentCharacterInfo.starsUnlocked > 3)
        {
            Debug.LogError("something's wrong here, more than 3 stars on this unlock?");
        }
        else if (currentCharacterInfo.starsUnlocked == 3)
        {
            BestScoreContainer.SetActive(true);
            inputScore = currentCharacterInfo.topScore;
            // Formatted with the character's scoring type. Only this three-star branch also stores
            // the string in inputShareMessageFormattedScore.
            string _scoreNumberFormattedString = numberExtensionsTR.scoreNumberFormattedString(inputScore, CharacterInformationScript.charScoringType, timeSpan, CharacterInformationScript.startTimeForCountdownSeconds,true);
            bestScoreText.GetComponent<TextMeshProUGUI>().text = _scoreNumberFormattedString;
            inputShareMessageFormattedScore = _scoreNumberFormattedString;
        }
        else
        {
            starsAndColonContainer.SetActive(true);
            // The icons show the star being aimed at, not the ones already held. With 2 stars
            // held, three icons light and threeStarScore is the target. A negative count shows the
            // colon container with no icons and a target of 0.
            if (currentCharacterInfo.starsUnlocked == 2)
            {
                targetScoreStar1.SetActive(true);
                targetScoreStar2.SetActive(true);
                targetScoreStar3.SetActive(true);
                inputScore = charStarScores.threeStarScore;
            }
            else if (currentCharacterInfo.starsUnlocked == 1)
            {
                targetScoreStar1.SetActive(true);
                targetScoreStar2.SetActive(true);
                inputScore = charStarScores.twoStarScore;
            }
            else if (currentCharacterInfo.starsUnlocked == 0)
            {
                targetScoreStar1.SetActive(true);
                inputScore = charStarScores.oneStarScore;
            }
            targetScoreText.GetComponent<Text>().text = numberExtensionsTR.scoreNumberFormattedString(inputScore, CharacterInformationScript.charScoringType, timeSpan, CharacterInformationScript.startTimeForCountdownSeconds, true);
        }
    }

    /// <summary>
    /// Steps run in order: count up the score, pop the earned stars, update the totals, show the
    /// target or best score, award star coins, set the prize machine, then choose the next screen.
    /// Each wait below sets the pacing of the reveal.
    /// </summary>
    public IEnumerator showMainScoringPanelAnimation()
    {
        // Starts at zero scale and inactive, so the later animator trigger can grow it into view.
        middleVerticalLayoutContainer.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 1);
        middleVerticalLayoutContainer.SetActive(false);

        float mainScoreAnimationSeconds = 1f;
        // Runs alongside this coroutine and counts from 0 to the run's score over the same second
        // that is waited below. The true argument also writes the high score text when it
        // finishes.
        StartCoroutine(animateScoreText(bigScoreTextTP, mainScoreAnimationSeconds, justPlayedGameScoreFormat, scoreFromIncomingGame, 0f,true));

        if (scoreFromIncomingGame > 0)
        {
            MasterAudio.PlaySoundAndForget("numberIncrease_TR");
        }

        yield return new WaitForSeconds(mainScoreAnimationSeconds);
        Debug.Log("if it fails at the next line it probably means that you've forgotten to set the main panel active again in the editor while debugging an unlock panel or something. You can ignore this message otherwise.");
        uiTextAnimations uiTA = bigScoreTextTP.GetComponent<uiTextAnimations>();
        if (uiTA != null)
        {
            uiTA.AnimateText();
        }
        else
        {
            Debug.LogError("have you set main panel active again? or are you just debugging an unlock screen?");
        }
        bigScoreParticleSystem.GetComponent<ParticleSystem>().Play();

        // New stars get a full second each for their sound and particles; stars already held only
        // take 0.2s each.
        float waitBetweenStarsTime;
        if (totalNumberOfStarsIncreased)
        {
            waitBetweenStarsTime = 1f;
        }
        else
        {
            waitBetweenStarsTime = 0.2f;
        }

        float soundDelayTime = 0.6f;

        // Each earned star pops. When it is a newly counted star, the sound is scheduled 0.6s
        // ahead, the coroutine waits those 0.6s, fires the particles, then waits the remaining
        // 0.4s. That makes 1s per star, so a rating of 2 with new stars takes 2s.
        if (currentGameStarRating > 0)
        {
            star1.GetComponent<Animator>().SetTrigger("startShrinkAndPopStar");
            if (currentCharacterInfo.starsUnlocked > 0 && totalNumberOfStarsIncreased)
            {
                MasterAudio.PlaySoundAndForget("star1", 0.2f, null, soundDelayTime);
                yield return new WaitForSeconds(soundDelayTime);
                star1ParticleSystem.GetComponent<ParticleSystem>().Play();
                star1CoinParticleSystem.GetComponent<ParticleSystem>().Play();
                yield return new WaitForSeconds(waitBetweenStarsTime - soundDelayTime);
            }
            else
            {
                yield return new WaitForSeconds(waitBetweenStarsTime);
            }
        }

        if (currentGameStarRating > 1)
        {
            star2.GetComponent<Animator>().SetTrigger("startShrinkAndPopStar");
            if (currentCharacterInfo.starsUnlocked > 1 && totalNumberOfStarsIncreased)
            {
                MasterAudio.PlaySoundAndForget("star2", 0.2f, null, soundDelayTime);
                yield return new WaitForSeconds(soundDelayTime);
                star2ParticleSystem.GetComponent<ParticleSystem>().Play();
                star2CoinParticleSystem.GetComponent<ParticleSystem>().Play();
                yield return new WaitForSeconds(waitBetweenStarsTime - soundDelayTime);
            }
            else
            {
                yield return new WaitForSeconds(waitBetweenStarsTime);
            }
        }

        if (currentGameStarRating > 2)
        {
            star3.GetComponent<Animator>().SetTrigger("startShrinkAndPopStar");
            if (currentCharacterInfo.starsUnlocked > 2 && totalNumberOfStarsIncreased)
            {
                MasterAudio.PlaySoundAndForget("star3", 0.2f, null, soundDelayTime);
                yield return new WaitForSeconds(soundDelayTime);
                star3ParticleSystem.GetComponent<ParticleSystem>().Play();
                star3CoinParticleSystem.GetComponent<ParticleSystem>().Play();
                yield return new WaitForSeconds(waitBetweenStarsTime - soundDelayTime);
            }
            else
            {
                yield return new WaitForSeconds(waitBetweenStarsTime);
            }
        }
        if (totalNumberOfStarsIncreased == false)
        {
            yield return new WaitForSeconds(0.2f);
        }

        // When no new stars were won, each earned star gets a chime. There is no wait after the
        // third, since the 0.3s pause follows.
        if (currentCharacterInfo != null && !runtimeVariables.currentGameCharacterWasOnTrial)
        {
            if (currentGameStarRating > 0 && totalNumberOfStarsIncreased == false)
            {
                MasterAudio.PlaySoundAndForget("NFF-good-tip-high", 0.2f, null, 0.1f);
                yield return new WaitForSeconds(waitBetweenStarsTime);
            }
            if (currentGameStarRating > 1 && totalNumberOfStarsIncreased == false)
            {
                MasterAudio.PlaySoundAndForget("NFF-good-tip-high", 0.2f, null, 0.1f);
                yield return new WaitForSeconds(waitBetweenStarsTime);
            }
            if (currentGameStarRating > 2 && totalNumberOfStarsIncreased == false)
            {
                MasterAudio.PlaySoundAndForget("NFF-good-tip-high", 0.2f, null, 0.1f);
            }
        }

        yield return new WaitForSeconds(0.3f);

        // This is the only place the coin total is refreshed when coins rose without new stars.
        // With new stars, the coin total is counted up below, after the star reward is added.
        if (totalNumberOfCoinsIncreased && totalNumberOfStarsIncreased==false)
        {
            totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalCoinBalance.ToString());
            totalCoinDisplayText.GetComponent<uiTextAnimations>().AnimateText();

            MasterAudio.PlaySoundAndForget("coin_TR2", 0.2f);
            yield return new WaitForSeconds(0.5f);


        }

        if(totalNumberOfStarsIncreased==true)
        {
            // Shown as held/possible, such as 5/30.
            totalStarDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked.ToString() + "/" + totalPossibleStars);
            totalStarDisplayText.GetComponent<uiTextAnimations>().AnimateText();
            MasterAudio.PlaySoundAndForget("NFF-good-tip-high", 0.2f,1.11f);
            totalStarIcon.GetComponent<Animator>().enabled = true;
        }
        if (!runtimeVariables.currentGameCharacterWasOnTrial && currentCharacterInfo != null)
        {
            setTargetOrBestScoreContainerDisplay();
        }
        if (currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore == false)
        {
            targetScore.GetComponent<Animator>().SetTrigger("startHalfScalePulse");
        }

        // Star reward: each newly unlocked star adds coinsToRewardPerStar coins, so two new stars
        // add twice that amount. The total then counts up from the old balance to the new one over
        // 2.5s. Trials and runs ended by hand get no reward.
        if (totalNumberOfStarsIncreased && !runtimeVariables.currentGameCharacterWasOnTrial && currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore==false)
        {
            int prevCoinsBeforeAddingStarCoins = persistedPlayerDataController.persistedPlayerData.totalCoinBalance;
            int earntCoinsFromStars = extraStarsUnlocked * ropeGameConstants.coinsToRewardPerStar;
            persistedPlayerDataController.addCoins(earntCoinsFromStars);

            float starCoinAnimationTime = 2.5f;
            // The false argument leaves the high score text untouched, because this count is of
            // coins.
            StartCoroutine(animateScoreText(totalCoinDisplayText, starCoinAnimationTime, scoreFormat.integerPossiblyLarge, persistedPlayerDataController.persistedPlayerData.totalCoinBalance, prevCoinsBeforeAddingStarCoins,false));

            yield return new WaitForSeconds(starCoinAnimationTime);

            
            // Checked again after the 2.5s wait, since the coin text may have been hidden or
            // removed while waiting.
            if (totalCoinDisplayText != null && totalCoinDisplayText.activeInHierarchy == true)
            {
                totalCoinDisplayText.GetComponent<uiTextAnimations>().AnimateText();
                MasterAudio.PlaySoundAndForget("coin_TR2");
                yield return new WaitForSeconds(0.5f);
            }

        }

        // The button and its active container are enabled only when the balance covers the
        // machine. Otherwise the inactive text shows the price followed by TextMeshPro's inline
        // sprite 0.
        if (persistedPlayerDataController.userHasEnoughCoinsForMachine() == true)
        {
            prizeMachineButton.GetComponent<Button>().interactable = true;
            prizeMachineInactiveText.SetActive(false);
            activePrizeMachineButtonsContainer.SetActive(true);
        }
        else
        {
            prizeMachineButton.GetComponent<Button>().interactable = false;
            activePrizeMachineButtonsContainer.SetActive(false);
            int stillNeededCoins = ropeGameConstants.prizeMachinePrice - persistedPlayerDataController.persistedPlayerData.totalCoinBalance;
            prizeMachineInactiveText.SetActive(true);
            prizeMachineInactiveText.GetComponent<TextMeshProUGUI>().SetText(ropeGameConstants.prizeMachinePrice + " <sprite=0>");
        }
        
        // Made active again while still at the zero scale set at the start; the branches below
        // decide when it grows.
        middleVerticalLayoutContainer.SetActive(true);

        yield return new WaitForSeconds(0.1f);


        string hasViewedProgressTutorial = persistedPlayerDataController.getPersistedPlayerStringValue("hasViewedProgressTutorial");
        // && binds tighter than ||, so this reads: a priority screen exists, or the queue exists
        // and is not empty. Unlock screens take precedence over the tutorial.
        if (runtimeVariables.priorityUnlockScreen != null || runtimeVariables.queuedUnlockScreens != null && runtimeVariables.queuedUnlockScreens.Count > 0)
        {
            yield return new WaitForSeconds(0.5f);
            showUnlockPrizeMachineOrGiftPanel();
        }
        else if (hasViewedProgressTutorial == "no")
        {

            yield return new WaitForSeconds(2f);
            showProgressTutorialFirstPanel();

        }
        else
        {
            middleVerticalLayoutContainer.GetComponent<Animator>().SetTrigger("startScaleTo1FromZeroWithSlightOverage");

            yield return new WaitForSeconds(0.8f);
            // The tray, its buttons and the back button animate in only when the lower container
            // is active in the hierarchy.
            if (lowerVerticalLayoutContainer.activeInHierarchy == true)
            {
                lowerVerticalLayoutContainer.GetComponent<uiAnimations>().Animate(false);
                setTrayButtonsActive(true);

                mainPanelBackButton.SetActive(true);
                mainPanelBackButton.GetComponent<Button>().interactable = true;
                mainPanelBackButton.GetComponent<uiAnimations>().Animate(false);
                

                // The character select button pulses while a newly unlocked character has not been
                // seen or played, unless an upsell is under way. Otherwise its animator is stopped
                // and its normal colour is set to the highlighted colour.
                if (persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince == true && upsellingSoRemoveDistractions==false)
                {
                    characterSelectButton.GetComponent<Animator>().enabled = true;
                }
                else
                {
                    characterSelectButton.GetComponent<Animator>().enabled = false;
                    ColorBlock cb = characterSelectButton.GetComponent<Button>().colors;
                    cb.normalColor = cb.highlightedColor;
                    characterSelectButton.GetComponent<Button>().colors = cb;
                }
            }
        }

        yield return null;


        // While this test flag is set, the game scene reloads two seconds after every scoring
        // screen, which repeats the cycle.
        if (ropeGameConstants.runUnitTestForIntermittentBlackTextureProblem == true)
        {          
            yield return new WaitForSeconds(2);
            loadMainGameScene();
        }
    }

    public IEnumerator animateTextAfterTime(float secondsToWaitFor, GameObject inputGO)
    {
        yield return new WaitForSeconds(secondsToWaitFor);
        inputGO.GetComponent<uiTextAnimations>().AnimateText();
    }

    /// <summary>
    /// Counts the text linearly from startScore to targetScore. For example, going from 0 to 120
    /// over 1s shows 60 at 0.5s. Inside the loop, text is written only while the value is below the
    /// target, so a downward count shows nothing until the end. After the loop the exact target is
    /// always written in the chosen format. Nothing is written if the object has no
    /// TextMeshProUGUI.
    /// </summary>
    public IEnumerator animateScoreText(GameObject inputTextGO,float animationSeconds, scoreFormat scoreFormat,float targetScore,float startScore, bool alsoSetHighScoreText)
    {
        float timeElapsed = 0;
        float scoreDifference = targetScore - startScore;
        float currentScore = 0;

        TextMeshProUGUI TMP = inputTextGO.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI highScoreTextTMP = highScoreText.GetComponent<TextMeshProUGUI>();

        TimeSpan scoreTimeSpan = TimeSpan.FromSeconds(targetScore);

        if (TMP != null)
        {
            while (timeElapsed < animationSeconds)
            {
                timeElapsed += Time.deltaTime;
                // timeElapsed can pass animationSeconds on the last frame, so the value can
                // overshoot. The currentScore < targetScore check skips that frame, and the final
                // write after the loop sets the exact value.
                currentScore = startScore + (scoreDifference * (timeElapsed / animationSeconds));
                if (currentScore < targetScore)
                {
                    if (scoreFormat == scoreFormat.mmssmmTimeShortHand)
                    {
                        // In the time format the score is taken as a number of seconds.
                        scoreTimeSpan = TimeSpan.FromSeconds(currentScore);
                        TMP.SetText(scoreTimeSpan.FormattedTimeSpanStringMMSSmsms());
                    }
                    else if (scoreFormat == scoreFormat.integerPossiblyLarge)
                    {
                        TMP.SetText(Mathf.RoundToInt(currentScore).ToString());
                    }
                    else if (scoreFormat == scoreFormat.integerMetres)
                    {
                        TMP.SetText(Mathf.RoundToInt(currentScore).ToString() + "m");
                    }
                    else
                    {
                        TMP.SetText(currentScore.ToString());
                    }
                }
                yield return null;
            }
            //final score
            if (scoreFormat == scoreFormat.mmssmmTimeShortHand)
            {
                scoreTimeSpan = TimeSpan.FromSeconds(targetScore);
                TMP.SetText(scoreTimeSpan.FormattedTimeSpanStringMMSSmsms());
                if (alsoSetHighScoreText == true)
                {
                    highScoreTextTMP.SetText(scoreTimeSpan.FormattedTimeSpanStringMMSSmsms());
                }
            }
            else if (scoreFormat == scoreFormat.integerPossiblyLarge)
            {
                TMP.SetText(Mathf.RoundToInt(targetScore).ToString());
                if (alsoSetHighScoreText == true)
                {
                    highScoreTextTMP.SetText(Mathf.RoundToInt(targetScore).ToString());
                }
            }
            else if (scoreFormat == scoreFormat.integerMetres)
            {
                TMP.SetText(Mathf.RoundToInt(targetScore).ToString()+"m");
                if (alsoSetHighScoreText == true)
                {
                    highScoreTextTMP.SetText(Mathf.RoundToInt(targetScore).ToString() + "m");
                }
            }
            else
            {
                // In the fallback format the main text gets the raw float, but the high score text
                // is rounded to an integer.
                TMP.SetText(targetScore.ToString());
                if (alsoSetHighScoreText == true)
                {
                    highScoreTextTMP.SetText(Mathf.RoundToInt(targetScore).ToString());
                }
            }
        }
        Debug.Log("routine complete");
        yield return null;
    }

    /// <summary>
    /// The panel index comes from the container's name with "columnContainer" removed, so
    /// "columnContainer2" marks index 2 of freeGiftBoxAlreadyClicked. Any leftover text that is not
    /// an integer makes Convert.ToInt32 throw.
    /// </summary>
    public void giftBoxSelected(Transform parentColumnContainer)
    {
        Debug.Log(parentColumnContainer.name);
        int panelId = Convert.ToInt32(parentColumnContainer.name.Replace("columnContainer", string.Empty));
        foreach (Transform giftBoxGO in parentColumnContainer)
        {
            if (giftBoxGO.gameObject.CompareTag("giftBoxChoiceGiftBox"))
            {
                // The box's material is remembered for the opening animation. Hiding the watch-ad
                // button stops the same column from offering an ad after its box was picked.
                currentGiftBoxMaterial = giftBoxGO.gameObject.GetComponent<MeshRenderer>().material;
                freeGiftBoxAlreadyClicked[panelId] = true;
            }
            if (giftBoxGO.gameObject.name == "watchAdButton")
            {
                giftBoxGO.gameObject.SetActive(false);
                freeGiftBoxAlreadyClicked[panelId] = true;
            }

        }
        if (moreGiftsToChoose == true)
        {
            returnToGiftChoice = true;
        }
        StartCoroutine(animateGiftBoxOnGiftBoxSelectScreen());
    }

    /// <summary>
    /// Records the ad scenario before requesting the rewarded ad. It keeps the column in
    /// giftBoxParentContainerToDisable because watchAnAdFromGiftBoxScreenCallbackViaUpdate reads it
    /// later. That handler needs this method to have run first.
    /// </summary>
    public void giftBoxAdButtonSelected(Transform parentColumnContainer)
    {
        Debug.Log(parentColumnContainer.name);

        moreGiftsToChoose = false; //don't show ads again choice after ad shown
        returnToGiftChoice = true; //go back to gift choice after animating the box clicked on to remind what it did
        adSupportedGiftClick = true;
        persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.scoringSceneGiftBoxAdRequest;
        persistedPlayerDataController.showRewardBasedAd();
        giftBoxParentContainerToDisable = parentColumnContainer;
    }

    /// <summary>
    /// Does no work of its own. It only raises the flag for the deferred handler below.
    /// </summary>
    public void watchAnAdFromGiftBoxScreenCallback()
    {
        triggerWatchAnAdFromGiftBoxScreenCallbackInUpdate = true;
    }

    /// <summary>
    /// Takes the chosen box's material, marks its column as used, records the ad view, and sends
    /// the analytics event with the coin and unlock counts. Then it opens the box in the same way
    /// as a free pick.
    /// </summary>
    public void watchAnAdFromGiftBoxScreenCallbackViaUpdate()
    {
        foreach (Transform giftBoxGO in giftBoxParentContainerToDisable)
        {
            if (giftBoxGO.gameObject.CompareTag("giftBoxChoiceGiftBox"))
            {
                currentGiftBoxMaterial = giftBoxGO.gameObject.GetComponent<MeshRenderer>().material;
            }

        }

        int panelId = Convert.ToInt32(giftBoxParentContainerToDisable.name.Replace("columnContainer", string.Empty));
        freeGiftBoxAlreadyClicked[panelId] = true;

        persistedPlayerDataController.recordSuccessfulAdView();

        countCharInfos countCharInfos = persistedPlayerDataController.countUnlockedCharInfos();
        AnalyticsExtenderTR.Custom("adWatchSuccessful", new Dictionary<string, object>
      {
        { "reason", "scoring_watchAnAdFromGiftBoxScreenCallbackViaUpdate" },
        { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
        { "totalCoinsSpent", persistedPlayerDataController.persistedPlayerData.totalCoinsSpent },
        { "totalUnlockedBuyOnly", countCharInfos.totalBuyOnly },
        { "totalUnlockedEarnableFromPrizeMachine", countCharInfos.totalEarnableFromPrizeMachine }
      });

        StartCoroutine(animateGiftBoxOnGiftBoxSelectScreen());

    }

    /// <summary>
    /// Hides the back button during the opening. Any existing priority unlock screen is replaced
    /// with a gift-box-open entry before the unlock panel is shown.
    /// </summary>
    public IEnumerator animateGiftBoxOnGiftBoxSelectScreen()
    {
        freeGiftChoicePanelBackButton.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        selectFromMultiGiftBoxClick = true;
        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.giftBoxOpen, string.Empty, 0, 0);
        showUnlockPrizeMachineOrGiftPanel();
        yield return null;
    }
    #region hide panels stuff
    /// <summary>
    /// Only direct children are deactivated; deeper objects keep their own active flags and are
    /// hidden through their parents.
    /// </summary>
    public void hideAllMenuPanels()
    {
        foreach (Transform child in mainCanvas.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void hideAllStages()
    {
        foreach (Transform child in Stages.transform)
        {
            child.gameObject.SetActive(false);
        }
    }
    #endregion
    #region flash functions
    /// <summary>
    /// The flashing flag drops calls made while a fade is running, so two fades never fight over
    /// the alpha.
    /// </summary>
    public void showFlashPanelFlash()
    {
        if (flashing == false)
        {

            flashing = true;
            StartCoroutine(fadeOutFlashPanelOverTime());
        }
    }

    /// <summary>
    /// The panel holds at full alpha for 0.2s, then takes 17 steps of 1/16 over about a second. The
    /// final assignment pins alpha to exactly 0 and leaves the panel active but invisible.
    /// </summary>
    public IEnumerator fadeOutFlashPanelOverTime()
    {
        flashPanel.SetActive(true);
        flashPanel.GetComponent<CanvasGroup>().alpha = 1;
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i <= 16; i++)
        {
            flashPanel.GetComponent<CanvasGroup>().alpha -= 1f / 16f;
            yield return new WaitForSeconds(1f / 16f);
        }
        flashPanel.GetComponent<CanvasGroup>().alpha = 0;
        flashing = false;

    }
    #endregion
    /// <summary>
    /// Gives callers a plain method that starts the unlock panel coroutine on this component.
    /// </summary>
    public void showUnlockPrizeMachineOrGiftPanel()
    {
        StartCoroutine(unlockPrizeMachineOrGiftPanelCoRoutine());
    }
}

/*
 * Shows one unlock screen on the scoring scene's unlock panel, run as a coroutine so it can wait
 * for flashes, sounds and coin-count animations. It takes the pending priority screen, or else the
 * front of the runtime queue. It then branches on that screen's state to show the gift box, prize
 * machine, character, outfit, coins, trophy or high-score stage. Each branch records what it
 * grants through persistedPlayerDataController, sends an analytics event where one applies, builds
 * the share message and sets the panel's buttons. Partial-class fields such as
 * stillHaveUnlocksToShow, returnToGiftChoice, the spawned models and currentUpdateSSCScenario
 * carry state between calls. Each call consumes exactly one queued screen, and a call that reaches
 * the end saves the player file.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class scoringSceneScript : MonoBehaviour
{
    /// <summary>
    /// Clears the panel to a known state, consumes one queued screen and builds that screen's
    /// stage. Calling it again shows the next screen, because the queue shrinks by one each time
    /// and stillHaveUnlocksToShow reports whether more remain.
    /// </summary>
    public IEnumerator unlockPrizeMachineOrGiftPanelCoRoutine()
    {
        // Every stage, unlock button and the unlock text are hidden first, so that only the branch
        // chosen below turns its own pieces back on.
        hideAllMenuPanels();
        mainCanvas.transform.Find("unlockPrizeMachineOrGiftPanel").gameObject.SetActive(true);
        mainCanvas.transform.Find("collectiblesContainer").gameObject.SetActive(true);
        hideAllStages();
        hideAllUnlockButtons();
        unlockText.SetActive(false);

        // The coin display starts from the balance before this screen grants anything, so the
        // later coin animations count up from here.
        totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalCoinBalance.ToString());
        // Counted before any unlock in this call is recorded, so the analytics totals and
        // numCharsUnlocked below reflect the state before this screen.
        countCharInfos ccis = persistedPlayerDataController.countUnlockedCharInfos();

        queuedUnlockScreen currentQueuedUnlockScreen = null;

        checkForAchievementUnlocks();

        // A priority screen wins over the queue and is cleared once taken, so it is shown a single
        // time. Otherwise the front of the queue is removed, which makes the queue first-in,
        // first-out.
        if (runtimeVariables.priorityUnlockScreen != null)
        {
            currentQueuedUnlockScreen = runtimeVariables.priorityUnlockScreen;
            runtimeVariables.priorityUnlockScreen = null;
        } else if (runtimeVariables.queuedUnlockScreens != null && runtimeVariables.queuedUnlockScreens.Count > 0)
        {
            currentQueuedUnlockScreen = runtimeVariables.queuedUnlockScreens[0];
            runtimeVariables.queuedUnlockScreens.RemoveAt(0);
        }

        // Reached when neither source holds a screen. The error code replaces the coin count and
        // the coroutine ends, so the final file save below does not run on this path.
        if (currentQueuedUnlockScreen == null)
        {
            Debug.LogError("issue jordan reported with freezing happened! View your paper notes on this, as well as your log file in game folder - problems");
            totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText("ERR90X0");
            yield break;
        } else
        {
            unlockpanelState = currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState;
        }

        // This check runs after the current screen has been removed. The flag is therefore true
        // only when at least one more screen follows this one.
        stillHaveUnlocksToShow = false;

        if (runtimeVariables.queuedUnlockScreens != null && runtimeVariables.queuedUnlockScreens.Count > 0)
        {
            stillHaveUnlocksToShow = true;
            // While more screens are queued, the back button stays disabled, so the player steps
            // through them with the panel's other buttons.
            unlockPanelBackButton.GetComponent<Button>().interactable = false; //dont' allow back click if have more unlocks, will confuse state machine look out!
        } else
        {
            unlockPanelBackButton.GetComponent<Button>().interactable = true;
        }

        // returnToGiftChoice is kept only across zero-coin gift and coin screens. Any other screen
        // clears it, so the second-gift check in the coins branch cannot fire after an unrelated
        // unlock.
        if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState != unlockPrizeMachineOrGiftPanelState.zeroCoinGiftUnlock && currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState != unlockPrizeMachineOrGiftPanelState.coinsUnlock)
        {
            returnToGiftChoice = false;
        }

        // Gift box screen. The back button is disabled here even when it is the last screen, and
        // backClickLeadsToGiftBoxOptions is set for the back handling.
        if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.zeroCoinGiftUnlock) //showing giftbox unlock
        {
            giftBoxStage.SetActive(true);
            unlockPanelBackButton.GetComponent<Button>().interactable = false;
            backClickLeadsToGiftBoxOptions = true;
            giftBoxUnlockButton.SetActive(true);

            MeshRenderer giftBoxMesh = unlockScreenGiftBox.GetComponent<MeshRenderer>();
            // The stored gift box material is applied only when both the renderer and the material
            // exist, so a missing material leaves the mesh's current one.
            if (giftBoxMesh != null && currentGiftBoxMaterial != null)
            {
                giftBoxMesh.material = currentGiftBoxMaterial;
            }

            wobbleScript ws = unlockScreenGiftBox.GetComponent<wobbleScript>();
            if (ws != null)
            {
                ws.startAnimationRepeating();
            }

        } else if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.prizeMachine)
        {
            prizeMachineStage.SetActive(true);
            useCoinButton.SetActive(true);

            // The coin button is always shown but clickable only when the player can afford a
            // pull. Its animator is switched on only in the affordable case.
            if (!persistedPlayerDataController.userHasEnoughCoinsForMachine())
            {
                useCoinButton.GetComponent<Button>().interactable = false;
            } else
            {
                useCoinButton.GetComponent<Button>().interactable = true;
                useCoinButton.GetComponent<Animator>().enabled = true;
            }

        }
        else if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.characterUnlock)
        {
            // Each reveal branch flashes first and waits 0.3 seconds before the sound and stage
            // appear, so the stage shows after the flash.
            showFlashPanelFlash();
            yield return new WaitForSeconds(0.3f);
            MasterAudio.PlaySoundAndForget("longBlingySuccess");
            unlockCharacterOrOutfitStage.SetActive(true);
            // Cleared so that a failed pick or load below does not reuse the previous screen's
            // character name.
            unlockedCharacterHardName = string.Empty;
            anchor.GetComponent<NPCRope>().drawRope = false;

            // A non-empty relevantString names a specific character to grant. A relevantFloat of
            // exactly 1 marks it buy-only: 1f gives buyOnly true, and 0f or any other value gives
            // false.
            if (currentQueuedUnlockScreen.relevantString != string.Empty)
            {
                bool buyOnly = false;
                if (currentQueuedUnlockScreen.relevantFloat == 1f)
                {
                    buyOnly = true;
                }

                persistedPlayerDataController.addCharacterUnlock(currentQueuedUnlockScreen.relevantString, buyOnly);

                if (buyOnly)
                {
                    currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justBoughtItem;
                }

                // Sets the flag for an unseen new character and saves straight away, so the grant
                // is on disk before any model is loaded.
                persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince = true;
                persistedPlayerDataController.fileSave();
                unlockedCharacterHardName = currentQueuedUnlockScreen.relevantString;
            } else
            {
                //pick at random
                unlockedCharacterHardName = pickRandomCharacterHardNameFromPrizeMachineAndUnlock();
            }

            // DestroyImmediate removes the previous screen's models at once rather than at the end
            // of the frame, so they never overlap the new one.
            if (spawnedOutfit != null)
            {
                DestroyImmediate(spawnedOutfit);
            }
            if (spawnedCharacter != null)
            {
                DestroyImmediate(spawnedCharacter);
            }

            Debug.Log("spawning character: " + unlockedCharacterHardName);

            inputShareMessage = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Characters/" + unlockedCharacterHardName + "NiceName") + "! " + ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL;
            Debug.Log(inputShareMessage);

            // The default outfit prefab is the model that gets spawned. Its path is the character
            // name plus "Default".
            GameObject charDefaultOutfitResource = (GameObject)Resources.Load("RiggedCharacterPrefabs/Outfits/" + unlockedCharacterHardName + "Default");
            GameObject riggedCharResource = (GameObject)Resources.Load("RiggedCharacterPrefabs/" + unlockedCharacterHardName);

            // If the prefab is missing, spawnedCharacter stays a destroyed or null reference.
            // Unity's null comparison then treats it as null, so the error branch further down
            // runs.
            if (charDefaultOutfitResource == null)
            {
                Debug.LogError("requested resource " + unlockedCharacterHardName + "Default not loaded successfully TR");
            }
            else
            {
                spawnedCharacter = Instantiate(charDefaultOutfitResource);
            }

            if (spawnedCharacter != null)
            {
                penguinPlaceholder.SetActive(true);

                //throw and forget method of getting both the character info script and the score category to set the icon
                GameObject tempGetCharInfo = Instantiate(charDefaultOutfitResource);
                if (tempGetCharInfo != null)
                {
                    CharacterInformationScript cis = tempGetCharInfo.GetComponent<CharacterInformationScript>();
                    if (cis != null)
                    {

                        switch (cis.charScoringType)
                        {
                            case characterScoringType.maxDistance:
                                charScoringTypeIcon.GetComponent<Image>().sprite = maxDistanceIcon;
                                break;
                            case characterScoringType.numberOfRopesThrown:
                                charScoringTypeIcon.GetComponent<Image>().sprite = numberOfRopesThrownIcon;
                                break;
                            case characterScoringType.timeTrial:
                                charScoringTypeIcon.GetComponent<Image>().sprite = timeTrialIcon;
                                break;
                            case characterScoringType.countdown:
                                charScoringTypeIcon.GetComponent<Image>().sprite = countdownIcon;
                                break;
                            // A scoring type with no matching icon hides the icon image instead of
                            // leaving the previous screen's sprite.
                            default:
                                charScoringTypeIcon.GetComponent<Image>().enabled = false;
                                break;
                        }

                    }
                    Destroy(tempGetCharInfo);
                }
                //end throw and forget

                RectTransform rtp = penguinPlaceholder.GetComponent<RectTransform>();

                // The model takes the placeholder's parent, world position and local scale, so it
                // lands where the placeholder was laid out in the scene.
                spawnedCharacter.transform.parent = penguinPlaceholder.transform.parent;
                spawnedCharacter.transform.position = penguinPlaceholder.transform.position;
                spawnedCharacter.transform.localScale = penguinPlaceholder.transform.localScale;

                // The prefab is given a fresh Animator with the shared controller. The rope is
                // then attached to the model's deep child "LeftArmRopeConnectPoint" and drawn
                // again, after being turned off at the start of this branch.
                Animator anim = spawnedCharacter.AddComponent<Animator>();
                anim.runtimeAnimatorController = animatorController;

                anchor.GetComponent<NPCRope>().NPCLeftArmRopeConnectPoint = TransformDeepSearch.FindDeepChild(spawnedCharacter.transform, "LeftArmRopeConnectPoint").gameObject;
                anchor.GetComponent<NPCRope>().drawRope = true;

                // unlockedNewChar is read after the unlock call and picks the analytics method. A
                // new character logs "notBought", a bought one logs "Bought", and any other case
                // logs "Duplicate" with duplicate text.
                if (unlockedNewChar)
                {

                    AnalyticsExtenderTR.Custom("unlockedCharacter", new Dictionary<string, object>
                    {
                        { "method", "notBought" },
                        { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
                        { "unlockedCharacterHardName", unlockedCharacterHardName },
                        { "totalUnlockedBuyOnly", ccis.totalBuyOnly },
                        { "totalUnlockedEarnableFromPrizeMachine", ccis.totalEarnableFromPrizeMachine },
                        { "totalUnlockedHidden", ccis.totalHidden },
                        { "totalUnlockedSecret", ccis.totalSecret }
                    });

                    unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Character") + ": " + ScriptLocalization.Get("Characters/" + unlockedCharacterHardName + "NiceName") + "!";

                }
                else if (runtimeVariables.unlockedCharacterByBuyingIt)
                {
                    AnalyticsExtenderTR.Custom("unlockedCharacter", new Dictionary<string, object>
                    {
                        { "method", "Bought" },
                        { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
                        { "unlockedCharacterHardName", unlockedCharacterHardName },
                        { "totalUnlockedBuyOnly", ccis.totalBuyOnly },
                        { "totalUnlockedEarnableFromPrizeMachine", ccis.totalEarnableFromPrizeMachine },
                        { "totalUnlockedHidden", ccis.totalHidden },
                        { "totalUnlockedSecret", ccis.totalSecret }
                    });

                    // The buy flag is consumed here so it does not carry into a later screen. The
                    // bought character becomes the selected one, and the file save at the end
                    // persists this.
                    runtimeVariables.unlockedCharacterByBuyingIt = false;
                    persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = unlockedCharacterHardName;

                    unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Character") + ": " + ScriptLocalization.Get("Characters/" + unlockedCharacterHardName + "NiceName") + "!";
                }
                else
                {
                    AnalyticsExtenderTR.Custom("unlockedCharacter", new Dictionary<string, object>
                    {
                        { "method", "Duplicate" },
                        { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
                        { "unlockedCharacterHardName", unlockedCharacterHardName },
                        { "totalUnlockedBuyOnly", ccis.totalBuyOnly },
                        { "totalUnlockedEarnableFromPrizeMachine", ccis.totalEarnableFromPrizeMachine },
                        { "totalUnlockedHidden", ccis.totalHidden },
                        { "totalUnlockedSecret", ccis.totalSecret }
                    });

                    unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Duplicate") + " " + ScriptLocalization.Get("Character") + ": " + ScriptLocalization.Get("Characters/" + unlockedCharacterHardName + "NiceName");
                }

                // The placeholder is only switched on while it is used as a position reference. It
                // is hidden again once the model is in place.
                penguinPlaceholder.SetActive(false);

            }
            else
            {

                AnalyticsExtenderTR.Custom("unlockedCharacter", new Dictionary<string, object>
                {
                    { "method", "Error" },
                    { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
                    { "unlockedCharacterHardName", unlockedCharacterHardName }
                });

                unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Error");
            }


            unlockText.SetActive(true);
            // The play and coin buttons appear only on the last screen of the queue, so the player
            // cannot leave mid-sequence.
            if (!stillHaveUnlocksToShow) //only show play button on final unlock screen!
            {
                playButton.SetActive(true);
                useCoinButton.SetActive(true);
            }

            // With two or fewer character unlocks saved, the back button is locked and the agree
            // button is shown but not clickable. The share button is held in its highlighted
            // colour without animation, and the play button animates, which steers the player
            // toward playing.
            if (persistedPlayerDataController.persistedPlayerData.characterUnlocks.Count <= 2)
            {
                unlockPanelBackButton.GetComponent<Button>().interactable = false;

                agreeButton.SetActive(true);
                agreeButton.GetComponent<Button>().interactable = false;

                shareButton.GetComponent<Animator>().enabled = false;
                // ColorBlock is a struct, so it is copied, changed and written back to the button.
                // Changing the copy alone would have no effect.
                ColorBlock shareButtonColors = shareButton.GetComponent<Button>().colors;
                shareButtonColors.normalColor = shareButtonColors.highlightedColor;
                shareButton.GetComponent<Button>().colors = shareButtonColors;
                if (playButton.activeInHierarchy)
                {
                    playButton.GetComponent<Animator>().enabled = true;
                }
            }
            else
            {
                agreeButton.SetActive(true);
                agreeButton.GetComponent<Button>().interactable = true;

                // With more than two unlocks, the share button animates only for a new character.
                // A duplicate gets the static highlighted colour instead, and the play button is
                // made static but highlighted.
                shareButton.GetComponent<Animator>().enabled = unlockedNewChar;
                if (!unlockedNewChar)
                {
                    ColorBlock shareButtonColors = shareButton.GetComponent<Button>().colors;
                    shareButtonColors.normalColor = shareButtonColors.highlightedColor;
                    shareButton.GetComponent<Button>().colors = shareButtonColors;
                }
                if (playButton.activeInHierarchy)
                {
                    playButton.GetComponent<Animator>().enabled = false;
                    ColorBlock playButtonColors = playButton.GetComponent<Button>().colors;
                    playButtonColors.normalColor = playButtonColors.highlightedColor;
                    playButton.GetComponent<Button>().colors = playButtonColors;
                }


            }
            shareButton.SetActive(true);


            // Checked again here because this branch turns the coin button on for the final
            // screen.
            if (!persistedPlayerDataController.userHasEnoughCoinsForMachine())
            {
                useCoinButton.GetComponent<Button>().interactable = false;
            } else
            {
                useCoinButton.GetComponent<Button>().interactable = true;
            }

            // A buy earlier in this branch keeps the justBoughtItem scenario. Any other character
            // screen marks the prize machine as just used.
            if (currentUpdateSSCScenario != updateScoreScreenColumnsScenario.justBoughtItem)
            {
                currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justUsedPrizeMachine;
            }

            // Bonus coins are added first, and the display then counts from the old to the new
            // balance over 3 seconds. The coroutine waits those 3 seconds before the text pulse
            // and then a further 0.5 seconds. A hidden display skips the animation, but the coins
            // are still added.
            if (currentQueuedUnlockScreen.coinsToReward > 0)
            {
                int prevCoinBalance = persistedPlayerDataController.persistedPlayerData.totalCoinBalance;
                persistedPlayerDataController.addCoins(currentQueuedUnlockScreen.coinsToReward);

                if (totalCoinDisplayText != null && totalCoinDisplayText.activeInHierarchy)
                {
                    StartCoroutine(animateScoreText(totalCoinDisplayText, 3f, scoreFormat.integerPossiblyLarge, persistedPlayerDataController.persistedPlayerData.totalCoinBalance, prevCoinBalance, false));
                    yield return new WaitForSeconds(3f);
                    totalCoinDisplayText.GetComponent<uiTextAnimations>().AnimateText();
                    yield return new WaitForSeconds(0.5f);
                }

            }

            // This uses the counts taken at the start, so the character granted on this screen is
            // not included. For example, a player's first unlock gives 0 here and does not set the
            // permission flag.
            int numCharsUnlocked = ccis.totalBuyOnly + ccis.totalEarnableFromPrizeMachine + ccis.totalHidden + ccis.totalSecret;

            if (numCharsUnlocked >= 1)
            {
                runtimeVariables.readyToAskForSDCardPermission = true;
            }

            // The permission request is made only once the flag is set and permission is missing.
            // It waits 1 second and sets the intent to fileSave before asking.
            if (!persistedPlayerDataController.CheckPermissions() && runtimeVariables.readyToAskForSDCardPermission)
            {
                yield return new WaitForSeconds(1f);
                persistedPlayerDataController.currentRequestPermissionIntent = requestPermissionIntent.fileSave;
                persistedPlayerDataController.showReminderOfPermissionOptionOnCancel = true;
                persistedPlayerDataController.askForPermissionThenTakeActionIfGranted();
            }

        } else if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.outfitUnlock)
        {
            showFlashPanelFlash();
            yield return new WaitForSeconds(0.3f);
            MasterAudio.PlaySoundAndForget("blingyCelebration");
            unlockCharacterOrOutfitStage.SetActive(true);
            string unlockedOutfitHardName = string.Empty;
            // An outfit screen needs a name in relevantString and uses the same relevantFloat == 1
            // buy-only rule as characters. An empty name only logs an error, so the load below is
            // expected to fail.
            if (currentQueuedUnlockScreen.relevantString != string.Empty)
            {

                bool buyOnly = false;
                if (currentQueuedUnlockScreen.relevantFloat == 1f)
                {
                    buyOnly = true;
                }

                if (buyOnly)
                {
                    currentUpdateSSCScenario = updateScoreScreenColumnsScenario.justBoughtItem;
                }

                persistedPlayerDataController.addOutfitUnlock(currentQueuedUnlockScreen.relevantString, buyOnly);
                unlockedOutfitHardName = currentQueuedUnlockScreen.relevantString;
            }
            else
            {
                Debug.LogError("Outfit unlock name not set!");
            }

            // Both the old outfit and the old character are destroyed, because either kind may be
            // on the panel from an earlier screen.
            if (spawnedOutfit != null)
            {
                DestroyImmediate(spawnedOutfit);
            }
            if (spawnedCharacter != null)
            {
                DestroyImmediate(spawnedCharacter);
            }

            GameObject charOutfitResource = (GameObject)Resources.Load("RiggedCharacterPrefabs/Outfits/" + unlockedOutfitHardName);

            if (charOutfitResource == null)
            {
                Debug.LogError("requested resource not loaded successfully TR:RiggedCharacterPrefabs/Outfits/" + unlockedOutfitHardName);
            }
            else
            {
                spawnedOutfit = Instantiate(charOutfitResource);
            }

            // The analytics event is sent only once the outfit model exists, so a failed load logs
            // nothing and shows the error text instead.
            if (spawnedOutfit != null)
            {

                AnalyticsExtenderTR.Custom("unlockedOutfit", new Dictionary<string, object>
                {
                    { "unlockedOutfitHardName", unlockedOutfitHardName },
                    { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
                    { "totalUnlockedCharactersBuyOnly", ccis.totalBuyOnly },
                    { "totalUnlockedCharactersEarnableFromPrizeMachine", ccis.totalEarnableFromPrizeMachine },
                    { "totalUnlockedCharactersHidden", ccis.totalHidden },
                    { "totalUnlockedCharactersSecret", ccis.totalSecret }
                });

                inputShareMessage = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Outfits/" + unlockedOutfitHardName + "NiceName") + "! " + ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL;
                Debug.Log(inputShareMessage);


                penguinPlaceholder.SetActive(true);
                RectTransform rtp = penguinPlaceholder.GetComponent<RectTransform>();


                spawnedOutfit.transform.parent = penguinPlaceholder.transform.parent;
                spawnedOutfit.transform.position = penguinPlaceholder.transform.position;
                spawnedOutfit.transform.localScale = penguinPlaceholder.transform.localScale;

                // The label names the character the outfit belongs to, read from the spawned
                // outfit's OutfitInformationScript. The model spins about the vertical axis at 50
                // degrees per second.
                string originalCharNice = ScriptLocalization.Get("Characters/" + spawnedOutfit.GetComponent<OutfitInformationScript>().parentCharacterHardName + "NiceName");
                spawnedOutfit.AddComponent<rotateRandomly>();
                spawnedOutfit.GetComponent<rotateRandomly>().rotationVelocity = new Vector3(0f, 50f, 0f);

                unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Outfit for") + originalCharNice + ": " + ScriptLocalization.Get("Outfits/" + unlockedOutfitHardName + "NiceName") + "!";

                penguinPlaceholder.SetActive(false);

            } else
            {

                unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Error");
            }

            unlockText.SetActive(true);

            agreeButton.SetActive(true);
            agreeButton.GetComponent<Button>().interactable = true;
            shareButton.SetActive(true);
        }
        else if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.coinsUnlock)
        {
            showFlashPanelFlash();
            yield return new WaitForSeconds(0.3f);

            MasterAudio.PlaySoundAndForget("coinsCollect");
            MasterAudio.PlaySoundAndForget("clap", 1f, null, 0.7f);

            unlockCoinsStage.SetActive(true);
            agreeButton.SetActive(true);
            agreeButton.GetComponent<Button>().interactable = true;

            // 150 is the starting value. An empty relevantString or "adSupported" replaces it with
            // relevantFloat rounded to the nearest integer, and any other string except
            // "giftBoxOpen" keeps 150.
            int unlockedCoins = 150;

            if (currentQueuedUnlockScreen.relevantString == string.Empty)
            {
                // Mathf.RoundToInt rounds a value that ends in exactly .5 to the even neighbour,
                // so 2.5 becomes 2 and 3.5 becomes 4.
                unlockedCoins = Mathf.RoundToInt(currentQueuedUnlockScreen.relevantFloat);
            } else if (currentQueuedUnlockScreen.relevantString == "adSupported")
            {
                unlockedCoins = Mathf.RoundToInt(currentQueuedUnlockScreen.relevantFloat);
                // The ad-supported variant uses the same amount rule but also shows the watch-ad
                // button.
                watchAdButton.SetActive(true);
            } else if (currentQueuedUnlockScreen.relevantString == "giftBoxOpen")
            {
                if (persistedPlayerDataController.persistedPlayerData.firstTimeOpeningGift)
                {
                    persistedPlayerDataController.persistedPlayerData.firstTimeOpeningGift = false;
                }
                // This is the shortfall to one prize machine pull, and 0 when the balance already
                // covers the price. Say the price is 500 and the balance is 430: the shortfall is
                // 70.
                int amountTo1KCoins = 0;
                if (persistedPlayerDataController.persistedPlayerData.totalCoinBalance < ropeGameConstants.prizeMachinePrice)
                {
                    amountTo1KCoins = ropeGameConstants.prizeMachinePrice - persistedPlayerDataController.persistedPlayerData.totalCoinBalance;
                }
                Debug.Log("free gift time iteration is " + persistedPlayerDataController.persistedPlayerData.freeGiftTimeIteration);

                // A gift counts as the second one only when no more gifts remain to choose and
                // returnToGiftChoice survived the reset near the top.
                bool isSecondGift = false;
                if (!moreGiftsToChoose && returnToGiftChoice)
                {
                    Debug.Log("it's the second gift now");
                    isSecondGift = true;
                }

                // For a first gift in the early iterations, the grant is the pull price plus 0,
                // 10, 20 or 30, rounded up to a ten. Say the price is 500 and rand.Next(4) gives
                // 2: the grant is 520.
                if (persistedPlayerDataController.persistedPlayerData.freeGiftTimeIteration <= 2 && !isSecondGift)
                {
                    unlockedCoins = ropeGameConstants.prizeMachinePrice;
                    int rounding = rand.Next(4);
                    rounding *= 10; // generate a number between 0 and 30 in intervals of 10
                    unlockedCoins += rounding;
                    unlockedCoins = numberExtensionsTR.roundUpToNearestTen(unlockedCoins);
                } else
                {
                    System.TimeSpan timeSinceLastCharacterUnlock = persistedPlayerDataController.getTimeSinceLastCharacterUnlock();
                    int numStarsNotEarnedYet = persistedPlayerDataController.getNumberStarsNotYetEarntForUnlockedCharacters();

                    // doPoor is set only when 40 or more hours have passed since the last
                    // character unlock and the balance is not above the price. A balance above the
                    // price always leaves it false.
                    bool noCharacterUnlockForLong = false;
                    bool balanceAbovePrizeMachinePrice = false;
                    if (timeSinceLastCharacterUnlock.TotalHours >= 40d)
                    {
                        noCharacterUnlockForLong = true;
                    }
                    if (persistedPlayerDataController.persistedPlayerData.totalCoinBalance > ropeGameConstants.prizeMachinePrice)
                    {
                        balanceAbovePrizeMachinePrice = true;
                    }

                    bool doPoor = false;
                    if (noCharacterUnlockForLong && !balanceAbovePrizeMachinePrice)
                    {
                        doPoor = true;
                    } else if (balanceAbovePrizeMachinePrice)
                    {
                        doPoor = false;
                    }

                    if (isSecondGift)
                    {

                        // rand.Next(1, L + 1) returns 1 to L inclusive, so the big payout has a
                        // one in L chance. It also needs the balance to be under the cutoff. Both
                        // upper bounds passed to rand.Next here are exclusive.
                        int poss = rand.Next(1, (ropeGameConstants.bigSecondGiftPayoutLikelihood + 1));
                        if (poss == ropeGameConstants.bigSecondGiftPayoutLikelihood && persistedPlayerDataController.persistedPlayerData.totalCoinBalance < ropeGameConstants.bigFreeGiftPayoutCutoff)
                        {
                            int amountToAdd = rand.Next(ropeGameConstants.prizeMachinePrice, ropeGameConstants.maxToRewardFromFreeGift);
                            unlockedCoins = numberExtensionsTR.roundUpToNearestTen(amountToAdd);
                        } else
                        {
                            int amountToAdd = rand.Next(ropeGameConstants.secondGiftRewardedForAdBaseAmount, ropeGameConstants.secondGiftRewardedForAdUpperBoundAmount);
                            unlockedCoins = numberExtensionsTR.roundUpToNearestTen(amountToAdd);
                        }
                    }
                    else if (doPoor)
                    {
                        // rand.Next(2, 5) gives 2, 3 or 4, so this adds 20, 30 or 40 on top of the
                        // shortfall. With the shortfall of 70 and a draw of 3, the grant is 100
                        // and the new balance of 530 covers a pull.
                        int amountToAdd = rand.Next(2, 5);
                        amountToAdd *= 10;
                        unlockedCoins = amountTo1KCoins + amountToAdd;
                        unlockedCoins = numberExtensionsTR.roundUpToNearestTen(unlockedCoins);
                    }
                    else
                    {
                        // A regular gift uses the same one-in-L draw with its own likelihood
                        // constant. Otherwise it pays from 20 up to, but not including, the ad
                        // base amount, rounded up to a ten.
                        int poss = rand.Next(1, (ropeGameConstants.bigFreeGiftPayoutLikelihood + 1));
                        int amountToAdd;
                        if (poss == ropeGameConstants.bigFreeGiftPayoutLikelihood && persistedPlayerDataController.persistedPlayerData.totalCoinBalance < ropeGameConstants.bigFreeGiftPayoutCutoff)
                        {
                            amountToAdd = rand.Next(ropeGameConstants.prizeMachinePrice, ropeGameConstants.maxToRewardFromFreeGift);
                        } else
                        {
                            amountToAdd = rand.Next(20, ropeGameConstants.secondGiftRewardedForAdBaseAmount);
                        }

                        unlockedCoins = numberExtensionsTR.roundUpToNearestTen(amountToAdd);
                    }
                }
            }

            // Any grant under 10, including zero or a negative relevantFloat, is raised to 20. For
            // example, a relevantFloat of 4 becomes 20.
            if (unlockedCoins < 10)
            {
                unlockedCoins = 20;
            }

            // When the grant still leaves the player short of a pull, the remainder is shown. A
            // balance of 430, a grant of 40 and a price of 500 show "30 to go..".
            if (persistedPlayerDataController.persistedPlayerData.totalCoinBalance + unlockedCoins < ropeGameConstants.prizeMachinePrice) //they still don't have enough for one pull after this
            {
                int amountLeft = ropeGameConstants.prizeMachinePrice - (persistedPlayerDataController.persistedPlayerData.totalCoinBalance + unlockedCoins);
                unlockText.SetActive(true);
                unlockText.GetComponent<Text>().text = amountLeft.ToString() + " " + ScriptLocalization.Get("to go") + "..";
            }

            // "<sprite=0>" is TextMeshPro rich-text markup that draws the first sprite of the
            // text's sprite asset after the amount.
            unlockedCoinsText.GetComponent<TextMeshProUGUI>().SetText(unlockedCoins.ToString() + " <sprite=0>");

            // The display is set to balance plus grant before addCoins runs, so it already shows
            // the new total when the pulse animation plays.
            totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText((persistedPlayerDataController.persistedPlayerData.totalCoinBalance + unlockedCoins).ToString());
            persistedPlayerDataController.addCoins(unlockedCoins);
            totalCoinDisplayText.GetComponent<uiTextAnimations>().AnimateText();

            yield return new WaitForSeconds(0.5f);

        } else if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.trophyUnlock)
        {
            showFlashPanelFlash();
            yield return new WaitForSeconds(0.3f);
            unlockTrophyStage.SetActive(true);
            MasterAudio.PlaySoundAndForget("pickupTrophy");
            trophyPlaceholder.SetActive(true);

            string unlockedTrophyHardName;
            // The trophy is recorded only when relevantString names it. An empty string logs an
            // error and shows "saturn" without recording any trophy unlock.
            if (currentQueuedUnlockScreen.relevantString != string.Empty)
            {
                unlockedTrophyHardName = currentQueuedUnlockScreen.relevantString;

                persistedPlayerDataController.addTrophyUnlock(currentQueuedUnlockScreen.relevantString);

            } else
            {
                Debug.LogError("there was no relevant string passed to do the trophy unlock. hopefully this is on purpose.");
                unlockedTrophyHardName = "saturn";
            }

            // Only the previous trophy model is cleared here. Character or outfit models from
            // earlier screens are left as they are.
            if (spawnedTrophy != null)
            {
                DestroyImmediate(spawnedTrophy);
            }

            GameObject trophyResource = (GameObject)Resources.Load("Trophies/" + unlockedTrophyHardName);

            if (trophyResource == null)
            {
                Debug.LogError("requested trophy resource not loaded successfully TR");
            }
            else
            {
                spawnedTrophy = Instantiate(trophyResource);
            }

            if (spawnedTrophy != null)
            {

                inputShareMessage = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Trophies/" + unlockedTrophyHardName + "NiceName") + "! " + ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL;
                Debug.Log(inputShareMessage);

                spawnedTrophy.transform.parent = trophyPlaceholder.transform.parent;
                spawnedTrophy.transform.position = trophyPlaceholder.transform.position;
                spawnedTrophy.transform.localScale = trophyPlaceholder.transform.localScale;
                spawnedTrophy.AddComponent<rotateRandomly>();
                spawnedTrophy.GetComponent<rotateRandomly>().rotationVelocity = new Vector3(0f, 50f, 0f);


                unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Unlocked") + " " + ScriptLocalization.Get("Trophy") + ": " + ScriptLocalization.Get("Trophies/" + unlockedTrophyHardName + "NiceName") + "!";

                // The new trophy is flagged as unseen and selected, then saved at once.
                persistedPlayerDataController.persistedPlayerData.haveUnlockedTrophyAndNotViewedTrophySelectScreenSince = true;
                persistedPlayerDataController.persistedPlayerData.currentlySelectedTrophyHardName = unlockedTrophyHardName;
                persistedPlayerDataController.fileSave();

                AnalyticsExtenderTR.Custom("unlockedTrophy", new Dictionary<string, object>
                {
                    { "unlockedTrophyHardName", unlockedTrophyHardName },
                    { "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
                    { "totalTimePlayed", persistedPlayerDataController.persistedPlayerData.totalTimePlayed }
                });

            }
            else
            {

                unlockText.GetComponent<Text>().text = ScriptLocalization.Get("Error");
            }

            // Achievements are checked again after the trophy has been added, so they see this
            // trophy as already granted.
            checkForAchievementUnlocks();

            trophyPlaceholder.SetActive(false);
            agreeButton.SetActive(true);
            agreeButton.GetComponent<Button>().interactable = true;
            shareButton.SetActive(true);
            unlockText.SetActive(true);
        }
        else if (currentQueuedUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.highScore)
        {
            showFlashPanelFlash();

            // The clapping character wears the selected character's chosen outfit when one is set,
            // except for "orangutan", which is skipped. An empty outfit name leaves it unchanged.
            if (persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName != "orangutan")
            {
                string outfitName = persistedPlayerDataController.getChosenOutfit(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
                if (outfitName.Length > 0)
                {
                    clappingCharacterPlaceholder.applyOutfit(outfitName);
                }
            }

            yield return new WaitForSeconds(0.3f);
            MasterAudio.PlaySoundAndForget("cheer_and_clap");
            highScoreStage.SetActive(true);
            unlockText.SetActive(true);
            unlockText.GetComponent<Text>().text = ScriptLocalization.Get("New High Score!");

            // relevantFloat holds the coin bonus. The int cast truncates toward zero, so 12.9
            // grants 12. The display animates for 0.5 seconds, the coroutine waits, pulses the
            // text, then waits a further 0.5 seconds.
            if (currentQueuedUnlockScreen.relevantFloat > 0f)
            {
                int prevCoinBalance = persistedPlayerDataController.persistedPlayerData.totalCoinBalance;
                persistedPlayerDataController.addCoins((int)currentQueuedUnlockScreen.relevantFloat);

                if (totalCoinDisplayText != null && totalCoinDisplayText.activeInHierarchy)
                {
                    StartCoroutine(animateScoreText(totalCoinDisplayText, 0.5f, scoreFormat.integerPossiblyLarge, persistedPlayerDataController.persistedPlayerData.totalCoinBalance, prevCoinBalance, false));
                    yield return new WaitForSeconds(0.5f);
                    totalCoinDisplayText.GetComponent<uiTextAnimations>().AnimateText();
                    yield return new WaitForSeconds(0.5f);
                }
            }

            // The high-score share message names the currently selected character rather than an
            // unlocked item.
            inputShareMessage = ScriptLocalization.Get("New High Score!") + " " + ScriptLocalization.Get("Characters/" + persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName + "NiceName") + " on " + ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL;
            Debug.Log(inputShareMessage);

            shareButton.SetActive(true);
            shareButton.GetComponent<Animator>().enabled = true;

            agreeButton.SetActive(true);
            agreeButton.GetComponent<Button>().interactable = true;


        }


        // Saves every change made by the branch that ran. A yield of null then ends the coroutine
        // one frame later.
        persistedPlayerDataController.fileSave();
        yield return null;

    }
}

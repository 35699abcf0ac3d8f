/*
 * Picks up to three offer columns for the score screen after a round, saves which ones were
 * picked, and builds their UI. calculateWhichScoreScreenColumnsToShow chooses the columns in
 * stages. A trial character gets its buy column. Otherwise overdue columns are forced in and the
 * remaining slots are filled by probability rolls. If nothing was chosen, a free-gift column is
 * used. It then rotates the list, updates the persisted view data, saves, hides the old columns
 * and calls showScoreScreenColumn for each pick. showScoreScreenColumn fills shared containers,
 * using findUnusedCharacterOrOutfitColumnContainer and randomiseColumnPositionInSiblingHierarchy.
 * It also writes the characterOrOutfitString1..3 fields and the upsellingSoRemoveDistractions
 * flag, which the rest of the class shares.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using TMPro;
using UnityEngine.Purchasing;

public partial class scoringSceneScript : MonoBehaviour
{
    /// <summary>
    /// Runs once per score screen. It picks the columns, saves the updated counters, and then shows
    /// the columns. Saving comes before any UI work, so the persisted view data reflects the
    /// columns chosen even if building their UI fails partway.
    /// </summary>
    public void calculateWhichScoreScreenColumnsToShow()
    {
        // An empty view-data list is treated as a first run. One entry per column in
        // ropeGameConstants.scoreScreenColumns is created, keyed by column ID, so every configured
        // column has view data to look up below.
        if (persistedPlayerDataController.persistedPlayerData.scoreScreenColumnViewDatas.Count == 0)
        {
            // this means this is the first time the game has run. populate the data
            foreach (scoreScreenColumn thisScoreColumn in ropeGameConstants.scoreScreenColumns)
            {
                persistedPlayerDataController.persistedPlayerData.scoreScreenColumnViewDatas.Add(new scoreScreenColumnViewData(thisScoreColumn.ID));
            }
        }

        // Both lists are rebuilt on every call, so nothing chosen for a previous score screen
        // carries over.
        currentScoreColumnQueue = new List<scoreScreenColumn>();
        outputScoreColumns = new List<scoreScreenColumn>();

        // Stores the countUnlockedCharInfos result in unlockedCCI before any column is chosen.
        unlockedCCI = persistedPlayerDataController.countUnlockedCharInfos();

        scoreScreenColumn tempScoreColumn = null;

        scoreScreenColumnViewData tempScoreColumnViewData = null;

        // Once this is true, the later selection stages are skipped. outputScoreColumns is then
        // kept as it is, apart from the cap to three, the free-gift fallback check and the random
        // rotation.
        bool outputFinalColumns = false;

        // check if this minigame was played with a character on trial
        // if so, offer to buy that character
        persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate += 1;
        // The calculation counter was raised just above, before any gap is measured below. A round
        // played with a trial character shows only the buyCharacterAfterTrial column and skips
        // every other stage. If that lookup gives null, outputFinalColumns stays false and normal
        // selection runs instead.
        if (runtimeVariables.currentGameCharacterWasOnTrial)
        {
            tempScoreColumn = ropeGameConstants.getScoreScreenColumn(scoreScreenColumnType.buyCharacterAfterTrial);
            if (tempScoreColumn != null)
            {
                outputScoreColumns.Insert(0, tempScoreColumn);
                outputFinalColumns = true;
            }
        }

        // Normal selection has two stages. First, columns left unshown too long are forced in.
        // Then any free slots are filled by random rolls.
        if (!outputFinalColumns) // if not on trial column
        {
            foreach (scoreScreenColumn thisScoreScreenColumn in ropeGameConstants.scoreScreenColumns)
            {
                // Only columns whose prerequisites pass become candidates for either stage. A
                // column that fails them can never be forced in, however long it has gone unshown.
                if (scoreScreenColumnMeetsPreRequisites(thisScoreScreenColumn))
                {
                    currentScoreColumnQueue.Add(thisScoreScreenColumn);
                }
            }

            // Sorting by descending rating means overdue columns with a higher probabilityRating
            // are checked first. So the first overdue exclusive column found, which ends the scan,
            // is the highest-rated one.
            currentScoreColumnQueue = currentScoreColumnQueue.OrderByDescending(o => o.probabilityRating).ToList();

            // columns that have not been shown for more rounds than their maximum are added to the output straight away
            List<scoreScreenColumn> halfCompleteOutput = new List<scoreScreenColumn>();
            int numRoundNotShown;
            foreach (scoreScreenColumn thisScoreColumn in currentScoreColumnQueue)
            {
                // find the score screen column view data - how many time the game has been played since this column was last shown
                tempScoreColumnViewData = persistedPlayerDataController.getScoreScreenColumnViewData(thisScoreColumn.ID);
                // The gap is the current calculation count minus the count stored when the column
                // was last shown. Example: the counter was raised to 10 above and the column was
                // last shown at calculation 6, so numRoundNotShown is 4.
                numRoundNotShown = persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate - tempScoreColumnViewData.lastShownAtWhichColumnCalculation;

                // A maximumTimesToNotShow of 0 turns forcing off for that column. The test is
                // strict: with a maximum of 3, a gap of 3 does not force the column, but a gap of
                // 4 does.
                if (thisScoreColumn.maximumTimesToNotShow != 0 && numRoundNotShown > thisScoreColumn.maximumTimesToNotShow)
                {
                    halfCompleteOutput.Add(thisScoreColumn);
                    // An overdue exclusive column throws away any overdue columns already
                    // collected, becomes the only column and ends the scan. showExclusiveFirstTime
                    // makes a column exclusive only while its timesShown is still 0.
                    if (thisScoreColumn.exclusive || (thisScoreColumn.showExclusiveFirstTime && tempScoreColumnViewData.timesShown == 0))
                    {
                        halfCompleteOutput = new List<scoreScreenColumn>();
                        halfCompleteOutput.Add(thisScoreColumn);
                        outputFinalColumns = true;
                        break;
                    }
                }
            }

            // Only the exclusive case above sets the flag inside this stage, so this branch takes
            // the single-column list.
            if (outputFinalColumns)
            {
                outputScoreColumns = halfCompleteOutput;
            }

            // Exactly three overdue columns fill the screen, and the random stage is skipped. With
            // four or more, the random stage still runs, and the trim to three further down keeps
            // the first three overdue columns in descending rating order.
            if (halfCompleteOutput.Count == 3)
            {
                outputFinalColumns = true;
                outputScoreColumns = halfCompleteOutput;
            }


            if (!outputFinalColumns)
            {
                List<scoreScreenColumn> buildingOutput = new List<scoreScreenColumn>();
                // The loop stops once enough columns are gathered. So columns near the end of this
                // ascending order are reached only when the earlier ones fail their rolls.
                currentScoreColumnQueue = currentScoreColumnQueue.OrderBy(o => o.probabilityRating).ToList(); // the list will be ordered in reverse here - the value of the column's probability defines how likely it will be at the bottom of the queue, not the top

                // Set when a randomly picked exclusive column must replace everything else, rather
                // than be merged with the overdue columns.
                bool isExclusiveColumns = false;


                foreach (scoreScreenColumn thisScoreColumn in currentScoreColumnQueue)
                {
                    // Each candidate gets one independent roll based on its own probabilityRating.
                    // A failed roll skips the column for this calculation only.
                    if (probability(thisScoreColumn.probabilityRating))
                    {

                        tempScoreColumnViewData = persistedPlayerDataController.getScoreScreenColumnViewData(thisScoreColumn.ID);
                        if (thisScoreColumn.exclusive || (thisScoreColumn.showExclusiveFirstTime && tempScoreColumnViewData.timesShown == 0))
                        {
                            // A randomly picked exclusive column is used only when no column was
                            // forced in as overdue. It then becomes the sole column, and the loop
                            // stops at once.
                            if (halfCompleteOutput.Count == 0)
                            {
                                buildingOutput = new List<scoreScreenColumn>();
                                buildingOutput.Add(thisScoreColumn);
                                isExclusiveColumns = true;
                                break;
                            }
                            else
                            {
                                continue; // don't show exclusive columns if we already have one from the maximum time not shown columns
                            }

                        }
                        else
                        {
                            // An overdue column can also win its random roll. Skipping it here
                            // keeps the same column from filling two slots.
                            if (halfCompleteOutput.Count != 0 && halfCompleteOutput.Contains(thisScoreColumn))
                            {
                                continue; // don't add columns that are in the half complete columns twice
                            }
                            buildingOutput.Add(thisScoreColumn);
                        }
                        // Example: with one overdue column, 3 - 1 = 2 slots remain. The loop stops
                        // when buildingOutput reaches 3, giving 4 columns in total, and the cap
                        // further down drops the last random one. With no overdue columns it stops
                        // at 4 gathered, which is then cut to 3.
                        if (buildingOutput.Count > (3 - halfCompleteOutput.Count)) // stop once more columns than the remaining slots have been gathered
                        {
                            break;
                        }
                    }
                }

                // Exclusive picks happen only when halfCompleteOutput is empty, so the single
                // exclusive column is the whole output.
                if (isExclusiveColumns)
                {
                    outputScoreColumns = buildingOutput;
                }
                else
                {

                    // Random picks are appended after the overdue columns. The trim to three
                    // therefore always drops random picks before overdue ones.
                    foreach (scoreScreenColumn thisScoreColumn in buildingOutput)
                    {
                        halfCompleteOutput.Add(thisScoreColumn);
                    }
                    outputScoreColumns = halfCompleteOutput;
                }

            }
        }



        // Caps the screen at three columns by removing everything from index 3 onward. Columns
        // earlier in the list win.
        if (outputScoreColumns.Count > 3)
        {
            outputScoreColumns.RemoveRange(3, outputScoreColumns.Count - 3);
        }

        bool forceOut = false;

        // When selection produced nothing, the free-gift column is shown instead: freeGift if a
        // gift can be claimed now, otherwise freeGiftTimeRemaining.
        if (forceOut || outputScoreColumns.Count == 0)
        {
            UnityEngine.Debug.Log("did not generate any columns, show just showing freeGift or freeGiftTimeRemaining");
            if (persistedPlayerDataController.freeGiftIsAvailable())
            {
                tempScoreColumn = ropeGameConstants.getScoreScreenColumn(scoreScreenColumnType.freeGift);
            } else
            {
                tempScoreColumn = ropeGameConstants.getScoreScreenColumn(scoreScreenColumnType.freeGiftTimeRemaining);
            }

            // If the chosen free-gift column is not configured and the lookup gives null, the list
            // stays empty and no column is shown.
            if (tempScoreColumn != null)
            {
                outputScoreColumns.Insert(0, tempScoreColumn);
            }
        }


        // randomly rotate
        bool winState = true;
        if (newScoreIsBetter == false) { winState = false; }
        UnityEngine.Debug.Log("winstate is currently: " + winState);

        // A 50% chance moves the last column to the front. Example: [A, B, C] becomes [C, A, B].
        // With three columns, a second 50% roll repeats the move, giving [B, C, A]. This order
        // decides which numbered container each character or outfit column takes.
        if (outputScoreColumns.Count > 1 && probability(50))
        {


            outputScoreColumns.Insert(0, outputScoreColumns[outputScoreColumns.Count-1]);
            outputScoreColumns.RemoveAt(outputScoreColumns.Count - 1);


            // The count check keeps a two-column list from rotating back to its original order.
            if (probability(50) && outputScoreColumns.Count > 2)
            {
                outputScoreColumns.Insert(0, outputScoreColumns[outputScoreColumns.Count - 1]);
                outputScoreColumns.RemoveAt(outputScoreColumns.Count - 1);
            }
        }

            UnityEngine.Debug.Log("output columns for col calculation " + persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate + ": "
            + outputScoreColumns.Count + " columns");
        // Every column in the final list has its persisted view data updated, including the trial
        // and free-gift columns. This happens even if showScoreScreenColumn later shows nothing
        // for it.
        foreach (scoreScreenColumn thisOutput in outputScoreColumns)
        {
            UnityEngine.Debug.Log("column: " + thisOutput.ID);

            persistedPlayerDataController.incrementScoreScreenColumnViewDataValues(thisOutput.ID);
        }

        // Called after the view data changes and before the save below, so the stored calculation
        // time is included in the same save.
        persistedPlayerDataController.updateScoreColumnCalculationTime();
        UnityEngine.Debug.Log("coin balance: " + persistedPlayerDataController.persistedPlayerData.totalCoinBalance);

        UnityEngine.Debug.Log("currently time until free gift is: " + persistedPlayerDataController.freeGiftTimeRemainingFormattedString());

        // The counter increment, the first-run view data and the per-column updates are all
        // persisted by this single save.
        persistedPlayerDataController.fileSave();


        // Deactivates every child of the middle layout before building the new columns.
        // findUnusedCharacterOrOutfitColumnContainer picks containers by activeInHierarchy, so any
        // container left active would be treated as taken.
        foreach (Transform child in middleVerticalLayoutContainer.transform)
        {
            child.gameObject.SetActive(false);
        }



        // Columns are shown in list order. Each character or outfit column takes the
        // lowest-numbered free container, so the rotation above affects which container each one
        // uses.
        foreach (scoreScreenColumn thisScoreScreenColumn in outputScoreColumns)
        {
            showScoreScreenColumn(thisScoreScreenColumn);
        }


        // Calls updateFreeGiftTime by name at once and then every second. Renaming that method
        // silently stops the updates.
        InvokeRepeating("updateFreeGiftTime", 0, 1);
    }

    /// <summary>
    /// Chooses what to build from the column's type. Several types share containers: both free-gift
    /// types use one container, and the character, outfit and secret-tease types draw from three
    /// numbered containers. A type not matched below, or a Share column with no screenshot, shows
    /// nothing.
    /// </summary>
    public void showScoreScreenColumn(scoreScreenColumn inputScoreScreenColumn)
    {
        if (inputScoreScreenColumn.columnType == scoreScreenColumnType.freeGift)
        {
            // The claimable state shows the active icons, hides the waiting text, and enables the
            // button together with its Animator.
            freeGiftColumnContainer.SetActive(true);

            freeGiftColumnWaitingText.SetActive(false);
            freeGiftColumnActiveButtonIcons.SetActive(true);

            freeGiftColumnTopText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Free Gift") + "!";
            freeGiftColumnButton.GetComponent<Animator>().enabled = true;
            freeGiftColumnButton.GetComponent<Button>().interactable = true;
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.freeGiftTimeRemaining)
        {
            UnityEngine.Debug.Log("showing free gift time remaining column.");
            freeGiftColumnContainer.SetActive(true);

            // The waiting state shows the time left through the TextMeshPro inline sprite tag with
            // index 2. The button is then made idle and non-interactable.
            freeGiftColumnWaitingText.SetActive(true);
            freeGiftColumnActiveButtonIcons.SetActive(false);

            freeGiftColumnTopText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Free Gift");

            freeGiftColumnWaitingText.GetComponent<TextMeshProUGUI>().SetText("<sprite=2> " + persistedPlayerDataController.freeGiftTimeRemainingFormattedString());


            // The returnToIdle trigger is set before the Animator is disabled.
            freeGiftColumnButton.GetComponent<Animator>().SetTrigger("returnToIdle");
            freeGiftColumnButton.GetComponent<Animator>().enabled = false;

            freeGiftColumnButton.GetComponent<Button>().interactable = false;
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.prizeMachine)
        {
            prizeMachineColumnContainer.SetActive(true);
            // With too few coins, the button is disabled and its active contents are hidden. Text
            // then shows ropeGameConstants.prizeMachinePrice followed by the inline sprite with
            // index 0.
            if (persistedPlayerDataController.userHasEnoughCoinsForMachine())
            {
                prizeMachineButton.GetComponent<Button>().interactable = true;
                prizeMachineInactiveText.SetActive(false);
                activePrizeMachineButtonsContainer.SetActive(true);
            }
            else
            {
                prizeMachineButton.GetComponent<Button>().interactable = false;
                activePrizeMachineButtonsContainer.SetActive(false);
                prizeMachineInactiveText.SetActive(true);
                prizeMachineInactiveText.GetComponent<TextMeshProUGUI>().SetText(ropeGameConstants.prizeMachinePrice.ToString() + " <sprite=0>");
            }

            randomiseColumnPositionInSiblingHierarchy(prizeMachineColumnContainer.transform);
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.watchAnAd)
        {
            watchAnAdColumnContainer.SetActive(true);

            // The daily ad count is refreshed through checkNumAdsWatchedToday before it is read.
            persistedPlayerDataController.checkNumAdsWatchedToday();
            if (persistedPlayerDataController.persistedPlayerData.numAdsWatchedToday > 0)
            {

                watchAnAdButton.GetComponent<Animator>().enabled = false;
                // ColorBlock is a struct, so the copy must be changed and then assigned back to
                // the Button for the new normal colour to apply.
                ColorBlock cb = watchAnAdButton.GetComponent<Button>().colors;
                cb.normalColor = cb.highlightedColor;
                watchAnAdButton.GetComponent<Button>().colors = cb;
            }


            randomiseColumnPositionInSiblingHierarchy(watchAnAdColumnContainer.transform);
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.buyCharacter || inputScoreScreenColumn.columnType == scoreScreenColumnType.piggyBank || inputScoreScreenColumn.columnType == scoreScreenColumnType.buyCharacterAfterTrial)
        {
            UnityEngine.Debug.Log("testing buy character column");
            // Buy and upsell column types set this shared flag. It is never cleared in this file.
            upsellingSoRemoveDistractions = true;
            String randomCharacter = null;
            // The piggy bank column offers only moneyCat, and only when the player has no unlock
            // record for it. If such a record exists, randomCharacter stays null and nothing is
            // shown.
            if (inputScoreScreenColumn.columnType == scoreScreenColumnType.piggyBank)
            {
                characterUnlock catCharacterUnlock = persistedPlayerDataController.getCharacterUnlock("moneyCat");
                if (catCharacterUnlock == null)
                {
                    randomCharacter = "moneyCat";
                }
            } else
            {
                // A random character is always requested. For the after-trial column it is then
                // replaced by the currently selected character, the one that was on trial.
                string[] returnStringArray = pickRandomCharacterHardNamesToDisplay(1, false, false);
                randomCharacter = inputScoreScreenColumn.columnType == scoreScreenColumnType.buyCharacterAfterTrial ? persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName : returnStringArray[0];
            }

            if (randomCharacter != null && randomCharacter != String.Empty)
            {
                // The container's name decides which characterOrOutfitString field records the
                // character. The names are tested for "1", "2" and "3" in that order.
                GameObject targetCharacterOrOutfitColumnContainer = findUnusedCharacterOrOutfitColumnContainer();

                if (targetCharacterOrOutfitColumnContainer.name.Contains("1"))
                {
                    characterOrOutfitString1 = randomCharacter;
                }
                else if (targetCharacterOrOutfitColumnContainer.name.Contains("2"))
                {
                    characterOrOutfitString2 = randomCharacter;
                }
                else if (targetCharacterOrOutfitColumnContainer.name.Contains("3"))
                {
                    characterOrOutfitString3 = randomCharacter;
                }

                targetCharacterOrOutfitColumnContainer.SetActive(true);
                randomiseColumnPositionInSiblingHierarchy(targetCharacterOrOutfitColumnContainer.transform);


                GameObject tempPartPlaceholder = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "characterOrOutfitPlaceholder").gameObject;
                // Characters are previewed with their outfit named as the hard name plus
                // "Default".
                spawnOutfitAtPlaceholder(randomCharacter + "Default", tempPartPlaceholder);

                // Character columns get a child named characterMarker, while outfit columns get
                // outfitMarker, so the kind of item in a container can be told apart by child
                // name.
                GameObject markerObject = new GameObject();
                markerObject.name = "characterMarker";
                markerObject.transform.parent = targetCharacterOrOutfitColumnContainer.transform;


                GameObject tempTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnTopTextTP").gameObject;
                // The title comes from the localization key "Characters/" + hard name +
                // "NiceName".
                tempTextObject.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Characters/" +randomCharacter + "NiceName");


                GameObject tempSubTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnSubText").gameObject;
                tempSubTextObject.SetActive(true);
                // Shows the buy offer, including the coin reward from
                // ropeGameConstants.buyCharacterFromScoreScreenCoinReward.
                tempSubTextObject.GetComponent<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.Get("Buy me now and get") + " +" + ropeGameConstants.buyCharacterFromScoreScreenCoinReward.ToString() + " <sprite=0>!");


                GameObject buttonObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "singleButton").gameObject;
                // Only the buttonText child stays active. Every other child of singleButton is
                // hidden.
                foreach (Transform child in buttonObject.transform)
                {
                    if (child.name == "buttonText")
                    {
                        child.gameObject.SetActive(true);
                        Product tempProduct = persistedPlayerDataController.getProductMetadata(persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(randomCharacter, productTypeTR.character));

                        // The price comes from the store product metadata. If there is no product
                        // or no price string, an error message is shown, and the button's Animator
                        // is turned off.
                        if (tempProduct != null && tempProduct.metadata.localizedPriceString != null)
                        {
                            child.gameObject.GetComponent<Text>().text = tempProduct.metadata.localizedPriceString;
                        }
                        else
                        {
                            child.gameObject.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Error") + ": " + I2.Loc.ScriptLocalization.Get("Check Internet Connection");
                            child.parent.gameObject.GetComponent<Animator>().enabled = false;
                        }



                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.salamiSelectionCharacters)
        {
            upsellingSoRemoveDistractions = true;
            UnityEngine.Debug.Log("testing salami selection characters");


            string[] targetCharacterStrings = new string[3];
            // pickUpToThreeBuyableCharacters sets how many character columns appear. Empty or null
            // entries are skipped below, so fewer than three may be shown.
            targetCharacterStrings = pickUpToThreeBuyableCharacters();



            foreach (string targetCharacterString in targetCharacterStrings)
            {
                if (targetCharacterString != String.Empty && targetCharacterString != null)
                {
                    // Each character takes the next inactive container. When containers 1 and 2
                    // are both active, container 3 is returned whether or not it is free.
                    GameObject targetCharacterOrOutfitColumnContainer = findUnusedCharacterOrOutfitColumnContainer();

                    if (targetCharacterOrOutfitColumnContainer.name.Contains("1"))
                    {
                        characterOrOutfitString1 = targetCharacterString;
                    }
                    else if (targetCharacterOrOutfitColumnContainer.name.Contains("2"))
                    {
                        characterOrOutfitString2 = targetCharacterString;
                    }
                    else if (targetCharacterOrOutfitColumnContainer.name.Contains("3"))
                    {
                        characterOrOutfitString3 = targetCharacterString;
                    }

                    targetCharacterOrOutfitColumnContainer.SetActive(true);
                    randomiseColumnPositionInSiblingHierarchy(targetCharacterOrOutfitColumnContainer.transform);

                    GameObject tempPartPlaceholder = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "characterOrOutfitPlaceholder").gameObject;
                    spawnOutfitAtPlaceholder(targetCharacterString + "Default", tempPartPlaceholder);
                    
                    GameObject markerObject = new GameObject();
                    markerObject.name = "characterMarker";
                    markerObject.transform.parent = targetCharacterOrOutfitColumnContainer.transform;


                    GameObject tempTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform,"columnTopTextTP").gameObject;
                    tempTextObject.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Characters/" + targetCharacterString + "NiceName");


                    GameObject tempSubTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnSubText").gameObject;
                    tempSubTextObject.SetActive(true);
                    tempSubTextObject.GetComponent<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.Get("Buy me now and get") + " +" + ropeGameConstants.buyCharacterFromScoreScreenCoinReward.ToString() + " <sprite=0>!");



                    GameObject buttonObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "singleButton").gameObject;
                    foreach (Transform child in buttonObject.transform)
                    {
                        if (child.name == "buttonText")
                        {
                            child.gameObject.SetActive(true);
                            Product tempProduct = persistedPlayerDataController.getProductMetadata(persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(targetCharacterString, productTypeTR.character));

                            if (tempProduct != null && tempProduct.metadata.localizedPriceString != null)
                            {
                                child.gameObject.GetComponent<Text>().text = tempProduct.metadata.localizedPriceString;
                            }
                            else
                            {
                                child.gameObject.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Error") + ": " + I2.Loc.ScriptLocalization.Get("Check Internet Connection");
                                child.parent.gameObject.GetComponent<Animator>().enabled = false;
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.salamiSelectionOutfits)
        {
            upsellingSoRemoveDistractions = true;

            UnityEngine.Debug.Log("testing salami selection outfits");

            List<string> targetOutfitStrings = new List<string>();

            string currentCharacterHardName = persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName;

            // Outfits are gathered first from the currently selected character's outfit list.
            List<string> lastOutfits = ropeGameConstants.playableCharacterToOutfitList[currentCharacterHardName];
            cotObjectInformation tempCOTOI;

            // add all locked, visible outfits from the currently playing character to the outfit list
            foreach (string lastOutfit in lastOutfits)
            {
                tempCOTOI = null;
                // An outfit qualifies when it is locked, is not a Default outfit, has an
                // information entry, and is neither hidden nor secret.
                if (!persistedPlayerDataController.isOutfitUnlocked(lastOutfit) && !lastOutfit.Contains("Default"))
                {
                    ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue(lastOutfit, out tempCOTOI);
                    if (tempCOTOI != null && !tempCOTOI.hidden && !tempCOTOI.secret)
                    {
                        targetOutfitStrings.Add(lastOutfit);
                    }
                }
            }

            // More than three candidates are shuffled by sorting on new GUIDs, then cut to three.
            if (targetOutfitStrings.Count > 3)
            {
                targetOutfitStrings = targetOutfitStrings.OrderBy(o => Guid.NewGuid()).ToList();
                targetOutfitStrings.RemoveRange(3,targetOutfitStrings.Count - 3);
            }


            // Fewer than three candidates triggers one extra attempt. A random unlocked character
            // is drawn, and if it is the current character, nothing is added.
            if (targetOutfitStrings.Count < 3)
            {
                int randIndex = rand.Next(persistedPlayerDataController.persistedPlayerData.characterUnlocks.Count);
                characterUnlock randomCharacter = persistedPlayerDataController.persistedPlayerData.characterUnlocks.ElementAt(randIndex);

                if (randomCharacter.characterHardName != currentCharacterHardName)
                {
                    lastOutfits = ropeGameConstants.playableCharacterToOutfitList[randomCharacter.characterHardName];
                    foreach (string lastOutfit in lastOutfits)
                    {
                        if (!persistedPlayerDataController.isOutfitUnlocked(lastOutfit) && !lastOutfit.Contains("Default"))
                        {
                            ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue(lastOutfit, out tempCOTOI);
                            if (tempCOTOI != null && !tempCOTOI.hidden && !tempCOTOI.secret)
                            {
                                targetOutfitStrings.Add(lastOutfit);
                            }
                        }

                        // Stops as soon as three outfits are held. Example: two came from the
                        // current character, so the first qualifying outfit of the other character
                        // makes three.
                        if (targetOutfitStrings.Count >= 3)
                        {
                            break;
                        }
                    }
                }
            }

            // Duplicates are removed before the final shuffle. The same outfit can appear in both
            // lists.
            targetOutfitStrings = targetOutfitStrings.Distinct().ToList();

            targetOutfitStrings = targetOutfitStrings.OrderBy(o => Guid.NewGuid()).ToList();

            foreach (string targetOutfitString in targetOutfitStrings)
            {
                if (targetOutfitString != String.Empty && targetOutfitString != null)
                {
                    GameObject targetCharacterOrOutfitColumnContainer = findUnusedCharacterOrOutfitColumnContainer();

                    if (targetCharacterOrOutfitColumnContainer.name.Contains("1"))
                    {
                        characterOrOutfitString1 = targetOutfitString;
                    }
                    else if (targetCharacterOrOutfitColumnContainer.name.Contains("2"))
                    {
                        characterOrOutfitString2 = targetOutfitString;
                    }
                    else if (targetCharacterOrOutfitColumnContainer.name.Contains("3"))
                    {
                        characterOrOutfitString3 = targetOutfitString;
                    }

                    targetCharacterOrOutfitColumnContainer.SetActive(true);
                    randomiseColumnPositionInSiblingHierarchy(targetCharacterOrOutfitColumnContainer.transform);

                    GameObject tempPartPlaceholder = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "characterOrOutfitPlaceholder").gameObject;
                    // Outfit columns preview the outfit itself, not a character's Default outfit.
                    spawnOutfitAtPlaceholder(targetOutfitString, tempPartPlaceholder);

                    GameObject markerObject = new GameObject();
                    markerObject.name = "outfitMarker";
                    markerObject.transform.parent = targetCharacterOrOutfitColumnContainer.transform;



                    GameObject tempTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnTopTextTP").gameObject;
                    // The title combines the localized outfit name with the localized word
                    // "Outfit". No sub text is shown for outfits.
                    tempTextObject.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Outfits/" + targetOutfitString + "NiceName") + " " + I2.Loc.ScriptLocalization.Get("Outfit");


                    GameObject tempSubTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnSubText").gameObject;
                    tempSubTextObject.SetActive(false);


                    GameObject buttonObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "singleButton").gameObject;
                    cotObjectInformation targetOutfitInformation = null;
                    ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue(targetOutfitString, out targetOutfitInformation);
                    String targetTransformName;
                    // Outfits marked buyOnly show a store price. All others show the watch-ad
                    // image instead, which hides the price text.
                    if (targetOutfitInformation != null && targetOutfitInformation.buyOnly)
                    {
                        targetTransformName = "buttonText";
                    } else
                    {
                        targetTransformName = "watchAnAdImage";
                    }


                    foreach (Transform child in buttonObject.transform)
                    {
                        if (child.name == targetTransformName)
                        {
                            child.gameObject.SetActive(true);
                            // The price lookup uses the outfit product type. On failure an error
                            // message is shown, but the button's Animator stays as it is.
                            if (child.name == "buttonText")
                            {
                                Product tempProduct = persistedPlayerDataController.getProductMetadata(persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(targetOutfitString, productTypeTR.outfit));

                                if (tempProduct != null && tempProduct.metadata.localizedPriceString != null)
                                {
                                    child.gameObject.GetComponent<Text>().text = tempProduct.metadata.localizedPriceString;
                                }
                                else
                                {
                                    child.gameObject.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Error") + ": " + I2.Loc.ScriptLocalization.Get("Check Internet Connection");

                                }
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.likeUs)
        {
            upsellingSoRemoveDistractions = true;
            likeUsColumnContainer.SetActive(true);

            randomiseColumnPositionInSiblingHierarchy(likeUsColumnContainer.transform);
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.rateUs)
        {
            rateUsColumnContainer.SetActive(true);

            randomiseColumnPositionInSiblingHierarchy(rateUsColumnContainer.transform);
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.secretCharacterTease)
        {
            // Requests one character for the tease. An empty result leaves the screen without this
            // column.
            String[] targetCharacterStrings = pickRandomCharacterHardNamesToDisplay(1, false, true);
            String targetCharacter;
            if (targetCharacterStrings.Count() == 0)
            {
                return;
            }
            targetCharacter = targetCharacterStrings[0];


            if (targetCharacter != String.Empty && targetCharacter != null)
            {
                GameObject targetCharacterOrOutfitColumnContainer = findUnusedCharacterOrOutfitColumnContainer();

                if (targetCharacterOrOutfitColumnContainer.name.Contains("1"))
                {
                    characterOrOutfitString1 = targetCharacter;
                }
                else if (targetCharacterOrOutfitColumnContainer.name.Contains("2"))
                {
                    characterOrOutfitString2 = targetCharacter;
                }
                else if (targetCharacterOrOutfitColumnContainer.name.Contains("3"))
                {
                    characterOrOutfitString3 = targetCharacter;
                }

                targetCharacterOrOutfitColumnContainer.SetActive(true);

                GameObject tempPartPlaceholder = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "characterOrOutfitPlaceholder").gameObject;
                spawnOutfitAtPlaceholder(targetCharacter + "Default", tempPartPlaceholder);

                GameObject tempTextObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnTopTextTP").gameObject;
                // The tease hides the name behind "???" and hides the sub text.
                tempTextObject.GetComponent<Text>().text = "???";
               
                GameObject tempTextPlaceholder = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "columnSubText").gameObject;
                tempTextPlaceholder.SetActive(false);

                MeshRenderer[] renderers = targetCharacterOrOutfitColumnContainer.GetComponentsInChildren<MeshRenderer>();
                // The shader is looked up by name. If it is not found, the models keep their
                // normal materials.
                Shader shader = Shader.Find("Custom/blackShaderTR");
                if (shader != null)
                {
                    foreach (MeshRenderer renderer in renderers)
                    {
                        // Reading renderer.material gives this renderer its own material instance,
                        // so changing its shader does not alter the shared material.
                        Material tempMaterial = renderer.material;
                        tempMaterial.shader = shader;
                    }
                }



                GameObject buttonObject = TransformDeepSearch.FindDeepChild(targetCharacterOrOutfitColumnContainer.transform, "singleButton").gameObject;
                // The tease cannot be bought. The button is disabled, and its only visible child
                // shows "?".
                buttonObject.GetComponent<Button>().interactable = false;
                foreach (Transform child in buttonObject.transform)
                {
                    if (child.name == "buttonText")
                    {
                        child.gameObject.SetActive(true);
                        child.gameObject.GetComponent<Text>().text = "?";
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                randomiseColumnPositionInSiblingHierarchy(targetCharacterOrOutfitColumnContainer.transform);
            }
        }
        else if (inputScoreScreenColumn.columnType == scoreScreenColumnType.Share && persistedPlayerDataController.textureSS != null)
        {
            // This branch runs only when persistedPlayerDataController.textureSS is set. The
            // screenshot is then shown on the RawImage of screenshotQuad.
            shareColumnContainer.SetActive(true);
            randomiseColumnPositionInSiblingHierarchy(shareColumnContainer.transform);
            screenshotQuad.GetComponent<RawImage>().texture = persistedPlayerDataController.textureSS;
        }
    }

    /// <summary>
    /// Moves a column to the start or end of its siblings with equal chance. Each column moves
    /// after the ones before it were placed, so the final order depends on every move.
    /// </summary>
    public void randomiseColumnPositionInSiblingHierarchy(Transform inputTransform)
    {
        // Random.Next(0, 2) returns 0 or 1, because its upper bound is exclusive.
        int randomSibling = rand.Next(0, 2);
        if (randomSibling == 0)
        {
            inputTransform.SetAsFirstSibling();
        }
        else
        {
            inputTransform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Returns the first character or outfit container that is inactive, checking them in the order
    /// 1, 2, 3. Container 3 is the fallback even when it is already active.
    /// </summary>
    public GameObject findUnusedCharacterOrOutfitColumnContainer()
    {
        if (!characterOrOutfitColumnContainer1.activeInHierarchy)
        {
            return characterOrOutfitColumnContainer1;
        } else if (!characterOrOutfitColumnContainer2.activeInHierarchy)
        {
            return characterOrOutfitColumnContainer2;
        } else
        {
            return characterOrOutfitColumnContainer3;
        }
    }

}

/*
 * Runs the score screen's column logic and the rewards it hands out. Tapping one of three
 * character or outfit offer columns starts a purchase, a rewarded ad or a trial. Later,
 * updateScoreScreenColumnsOnReturnToScreen reads currentlySelectedCharacterOrOutfitColumn and
 * currentUpdateSSCScenario to refresh the columns, then resets the scenario to none.
 * scoreScreenColumnMeetsPreRequisites decides whether a candidate column may appear. The remaining
 * methods check achievement rules against this game's and lifetime stats, queue unlock screens,
 * and pick characters for offers and the prize machine. All random picks share the rand field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using System;
using System.Linq;
using UnityEngine.Purchasing;

public partial class scoringSceneScript : MonoBehaviour {

	/// <summary>
	/// Finds the tapped column from a digit in the container's name, checking "1", then "2", then
	/// "3". It then acts on the first active child it finds, checking the buy button, then the
	/// watch-ad image, then the try text. A name that contains several digits is matched by the
	/// lowest one checked.
	/// </summary>
	public void characterOrOutfitSelected(Transform parentColumnContainer){
		selectedCharOrOutfitHardName = string.Empty;
		// These are reset before matching. A container name with none of the digits leaves the
		// name empty and the column at 0, and the switch in
		// updateScoreScreenColumnsOnReturnToScreen ignores 0.
		currentlySelectedCharacterOrOutfitColumn = 0;
		string possTheyGotInstead = string.Empty;
		if (parentColumnContainer.name.Contains ("1")) {			
			selectedCharOrOutfitHardName = characterOrOutfitString1;
			currentlySelectedCharacterOrOutfitColumn = 1;
			// Holds the other two columns' strings joined by a space, for analytics. For example,
			// with strings "a", "b" and "c" and column 2 selected, the value is "a c".
			possTheyGotInstead = characterOrOutfitString2 + " " + characterOrOutfitString3;
		} else if (parentColumnContainer.name.Contains ("2")) {			
			selectedCharOrOutfitHardName = characterOrOutfitString2;
			currentlySelectedCharacterOrOutfitColumn = 2;
			possTheyGotInstead = characterOrOutfitString1 + " " + characterOrOutfitString3;
		} else if (parentColumnContainer.name.Contains ("3")) {			
			selectedCharOrOutfitHardName = characterOrOutfitString3;
			currentlySelectedCharacterOrOutfitColumn = 3;
			possTheyGotInstead = characterOrOutfitString1 + " " + characterOrOutfitString2;
		}
		Debug.Log ("SELECTED: " + selectedCharOrOutfitHardName);
		if (TransformDeepSearch.FindDeepChild (parentColumnContainer, "buttonText").gameObject.activeInHierarchy) {
			UnityEngine.Debug.Log ("purchasing something SDPRFJOC here to unlock " + selectedCharOrOutfitHardName);
			countCharInfos cci = persistedPlayerDataController.countUnlockedCharInfos ();
			// Records the names of up to four active children of the middle layout, in sibling
			// order, for the analytics event. A fifth or later active child is counted but its
			// name is not recorded.
			int numActiveColumns = 0;
			string activeColumnName1 = string.Empty;
			string activeColumnName2 = string.Empty;
			string activeColumnName3 = string.Empty;
			string activeColumnName4 = string.Empty;
			foreach (Transform child in middleVerticalLayoutContainer.transform) {
				if (child.gameObject.activeSelf) {
					switch (numActiveColumns) {
					case 0:
						activeColumnName1 = child.gameObject.name;
						break;
					case 1:
						activeColumnName2 = child.gameObject.name;
						break;
					case 2:
						activeColumnName3 = child.gameObject.name;
						break;
					case 3:
						activeColumnName4 = child.gameObject.name;
						break;
					}
					numActiveColumns++;
				}
			}
			Debug.Log ("about to send analytics. activeColumnName1:" + activeColumnName1 + "activeColumnName2:" + activeColumnName2 + "activeColumnName3:" + activeColumnName3 + "activeColumnName4:" + activeColumnName4);
			AnalyticsExtenderTR.Custom ("iapAttempt", new Dictionary<string, object>
				{
					{ "reason", "scoring_characterOrOutfitSelected" },
					{"comparedWithOtherCharactersOrOutfitsInSalami",possTheyGotInstead},
					{ "activeColumnName1", activeColumnName1},
					{ "activeColumnName2", activeColumnName2},
					{ "activeColumnName3", activeColumnName3},
					{ "activeColumnName4", activeColumnName4},
					{ "totalUnlockedBuyOnly", cci.totalBuyOnly }
				}
			);
			// The product type comes from which marker child exists, and the character marker is
			// checked first. If neither marker is found, pt stays empty and no purchase starts,
			// but the analytics event above and the click times below are still recorded.
			productTypeTR pt = productTypeTR.empty;
			if(TransformDeepSearch.FindDeepChild (parentColumnContainer.transform, "characterMarker")){
				pt = productTypeTR.character;
			}else if(TransformDeepSearch.FindDeepChild (parentColumnContainer.transform, "outfitMarker")){
				pt = productTypeTR.outfit;
			} 
			if (pt != productTypeTR.empty) {
				if (pt == productTypeTR.character) {					
					// A character bought from this screen passes the score-screen coin reward
					// constant, while an outfit passes 0.
					this.persistedPlayerDataController.BuyProductID (this.persistedPlayerDataController.convertInternalIdToGoogleAppleProductId (selectedCharOrOutfitHardName,productTypeTR.character),ropeGameConstants.buyCharacterFromScoreScreenCoinReward);
				}else if(pt == productTypeTR.outfit){					
					this.persistedPlayerDataController.BuyProductID (this.persistedPlayerDataController.convertInternalIdToGoogleAppleProductId (selectedCharOrOutfitHardName,productTypeTR.outfit),0);
				}				
			}
			// Click times are recorded for both the salamiSelectionCharacters and buyCharacter
			// column ids, whatever product type was bought.
			this.persistedPlayerDataController.updateColumnViewDataClickedAtTime ("salamiSelectionCharacters");
			this.persistedPlayerDataController.updateColumnViewDataClickedAtTime ("buyCharacter");
		} else if (TransformDeepSearch.FindDeepChild (parentColumnContainer, "watchAnAdImage").gameObject.activeInHierarchy) {
			// The scenario is stored on the controller before the rewarded ad is requested.
			this.persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.scoringSceneOutfitUnlockAdRequest;					
			this.persistedPlayerDataController.showRewardBasedAd ();
		}else if(TransformDeepSearch.FindDeepChild (parentColumnContainer.transform, "tryText").gameObject.activeInHierarchy){
			UnityEngine.Debug.Log ("send them off to trial CPOISUDLKCJOI to try " + selectedCharOrOutfitHardName);
			// Marks the character as on trial and makes it the selected character. The data is
			// saved before the "loading" scene starts loading asynchronously, so the new selection
			// is written before the scene changes.
			this.persistedPlayerDataController.persistedPlayerData.currentCharacterOnTrial = true;
			this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = selectedCharOrOutfitHardName;
			this.persistedPlayerDataController.fileSave ();
			SceneManager.LoadSceneAsync ("loading");
		}
	}

	/// <summary>
	/// Does nothing while the free gift column is hidden. Otherwise it switches that column between
	/// the countdown and the claimable gift, depending on freeGiftIsAvailable.
	/// </summary>
	public void updateFreeGiftTime(){
		if (freeGiftColumnContainer.activeInHierarchy) {
			if (this.persistedPlayerDataController.freeGiftIsAvailable () == false) {
				this.showScoreScreenColumn (
					new scoreScreenColumn ("freeGiftTimeRemaining",
						scoreScreenColumnType.freeGiftTimeRemaining));
			} else {
				this.showScoreScreenColumn (new scoreScreenColumn ("freeGift", scoreScreenColumnType.freeGift));
			}
		}
	}

	/// <summary>
	/// Applies whichever return scenario was set, then resets it to none at the end so each
	/// scenario is applied only once. Every column it shows also increments that column's view-data
	/// counters.
	/// </summary>
	public void updateScoreScreenColumnsOnReturnToScreen(){
		UnityEngine.Debug.Log ("updating screen columns...");
		returnToGiftChoice = false;
		scoreScreenColumn thisColumn;
		// The prize machine column is refreshed if it is already visible, or after any of the
		// three ad-watching scenarios.
		if (prizeMachineColumnContainer.activeInHierarchy || currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justWatchedAd
			|| currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justWatchedAdToUnlockColumnItem
			|| currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justWatchedAdFromUnlockScreen) { //prize machine column!
			thisColumn = new scoreScreenColumn ("prizeMachine", scoreScreenColumnType.prizeMachine);
			showScoreScreenColumn (thisColumn);
			this.persistedPlayerDataController.incrementScoreScreenColumnViewDataValues (thisColumn.ID);
		}

		if (currentUpdateSSCScenario != updateScoreScreenColumnsScenario.none) {
			if (currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justUsedPrizeMachine) {
				thisColumn = new scoreScreenColumn ("watchAnAd", scoreScreenColumnType.watchAnAd);
				showScoreScreenColumn (thisColumn);
				this.persistedPlayerDataController.incrementScoreScreenColumnViewDataValues (thisColumn.ID);
			}
			if (currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justOpenedFreeGift) { //change it to 'come back in x hrs x mins'
				
				// When the scoring columns have been generated at most once, the gift column is
				// hidden instead of being switched to a countdown.
				if (persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate <= 1) { //no outcome screen here on first go
					freeGiftColumnContainer.SetActive (false);
				} else {
					//return the timer to the container
					showScoreScreenColumn (
						new scoreScreenColumn ("freeGiftTimeRemaining", scoreScreenColumnType.freeGiftTimeRemaining));
					this.persistedPlayerDataController.incrementScoreScreenColumnViewDataValues ("freeGiftTimeRemaining");
				}
				showScoreScreenColumn (new scoreScreenColumn ("prizeMachine", scoreScreenColumnType.prizeMachine)); //send them to try the prize machine a bit
				this.persistedPlayerDataController.incrementScoreScreenColumnViewDataValues ("prizeMachine");

			}
			// After a gift, the watch-ad column is added only when the player cannot afford the
			// machine and freeGiftTimeIteration is 4 or more.
			if (currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justOpenedFreeGift && !this.persistedPlayerDataController.userHasEnoughCoinsForMachine () && this.persistedPlayerDataController.persistedPlayerData.freeGiftTimeIteration > 3) {				
				thisColumn = new scoreScreenColumn ("watchAnAd", scoreScreenColumnType.watchAnAd);
				showScoreScreenColumn (thisColumn);
				this.persistedPlayerDataController.incrementScoreScreenColumnViewDataValues (thisColumn.ID);
			}
			// Hides the column whose item was just unlocked or bought, using the index stored by
			// characterOrOutfitSelected. A value of 0 matches no case, and the index is then
			// cleared.
			if (currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justWatchedAdToUnlockColumnItem
				|| currentUpdateSSCScenario == updateScoreScreenColumnsScenario.justBoughtItem) { //disable the column to show
				switch (currentlySelectedCharacterOrOutfitColumn) {
				case 1:
					characterOrOutfitColumnContainer1.SetActive (false);
					break;
				case 2:
					characterOrOutfitColumnContainer2.SetActive (false);
					break;
				case 3:
					characterOrOutfitColumnContainer3.SetActive (false);
					break;
				
				}
				currentlySelectedCharacterOrOutfitColumn = 0; //reset this
			}
		}
		currentUpdateSSCScenario = updateScoreScreenColumnsScenario.none;
	}

	/// <summary>
	/// Runs a chain of checks, each of which can return false early, and returns true only if every
	/// check passes. The checks that use view data run only when a view-data entry exists for the
	/// column's ID, so a column with no entry skips them.
	/// </summary>
	public bool scoreScreenColumnMeetsPreRequisites(scoreScreenColumn sColumn){
		scoreScreenColumnViewData correspondingIndividualColumnViewData = this.persistedPlayerDataController.persistedPlayerData.scoreScreenColumnViewDatas.Find (
			delegate(scoreScreenColumnViewData r) {
				return r.scoreScreenColumnID == sColumn.ID;
			}
		);
		if (sColumn.columnType == scoreScreenColumnType.characterSpecific){
			if(sColumn.specificToCharacterHardName != persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName) {
				return false;
			}
		}
		// A buyCharacterAfterTrial column never passes this method.
		if (sColumn.columnType == scoreScreenColumnType.buyCharacterAfterTrial) {
			return false;
		}
		if (correspondingIndividualColumnViewData != null) {
			if (correspondingIndividualColumnViewData.disabled) {
				return false;
			}
			// While freeGiftTimeIteration is still 0, only the freeGift column can pass among
			// columns that have view data.
			if (sColumn.columnType != scoreScreenColumnType.freeGift
				&& persistedPlayerDataController.persistedPlayerData.freeGiftTimeIteration == 0) {
				return false;
			}
			// Columns other than the gift, countdown and prize machine need at least two unlocked
			// buy-only or prize-earnable characters, read from the cached unlockedCCI. For
			// example, 1 buy-only and 0 earnable gives 1, so the column is hidden.
			if (sColumn.columnType != scoreScreenColumnType.freeGift
				&& sColumn.columnType != scoreScreenColumnType.prizeMachine
				&& sColumn.columnType != scoreScreenColumnType.freeGiftTimeRemaining) {
				countCharInfos cci = unlockedCCI;
				int numOtherButtonedUni = cci.totalBuyOnly + cci.totalEarnableFromPrizeMachine;
				if (numOtherButtonedUni < 2) {
					return false;
				}
			}
			// Enforces spacing between shows. For example, with a minimum of 3 and a generation
			// count of 10, a column last shown at 8 gives a gap of 2 and is hidden, while one last
			// shown at 7 gives 3 and passes. A minimum of 0 turns this off.
			if(sColumn.minimumTimesBetweenShows != 0 && persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate - correspondingIndividualColumnViewData.lastShownAtWhichColumnCalculation < sColumn.minimumTimesBetweenShows){
				return false;
			}
			if (sColumn.preReqTimesUserHasSeenScoringScreen > 0 && persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate < sColumn.preReqTimesUserHasSeenScoringScreen) {
				return false;
			}
			if (sColumn.minimumRealtimeSecondsAfterClickToShowAgain > 0 &&
				correspondingIndividualColumnViewData.lastClickedAtTimestampString != null && 
				correspondingIndividualColumnViewData.lastClickedAtTimestampString != string.Empty) {
				// The click time is stored as a DateTime.ToBinary value inside a string. The
				// cooldown is added to it, and the column stays hidden while the result is still
				// ahead of the controller's current time. For example, a click at 10:00 with a
				// 3600-second cooldown hides the column until 11:00.
				DateTime StartDate = DateTime.FromBinary (Convert.ToInt64 (correspondingIndividualColumnViewData.lastClickedAtTimestampString));
				StartDate = StartDate.AddSeconds (sColumn.minimumRealtimeSecondsAfterClickToShowAgain);
				TimeSpan ts = StartDate - persistedPlayerDataController.getPossibleDebugDateTimeNow();
				if (ts.TotalSeconds > 0) {
					return false;
				}
			}
			// Keeps the outfit and character salami columns off consecutive generations. For
			// example, at a count of 12, a character column last shown at 11 gives 11 >= 11, so
			// the outfit column is hidden.
			if (sColumn.columnType == scoreScreenColumnType.salamiSelectionOutfits) {
				scoreScreenColumnViewData correspondingCharColumnViewData = this.persistedPlayerDataController.persistedPlayerData.scoreScreenColumnViewDatas.Find (
					delegate(scoreScreenColumnViewData r) {
						return r.scoreScreenColumnID == "salamiSelectionCharacters";
					}
				);
				if (correspondingCharColumnViewData != null) {
					if (correspondingCharColumnViewData.lastShownAtWhichColumnCalculation >= persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate - 1) {
						return false;
					}
				}
			}

		}		
		// Win-only columns need a better score. The rateUs column also needs the total stars to
		// have gone up and a rating of at least 3.
		if (sColumn.onlyShowAfterWinState) {
			if (!newScoreIsBetter) {
				return false;
			} else if (sColumn.columnType == scoreScreenColumnType.rateUs) {					
				if (!totalNumberOfStarsIncreased) {
					return false;
				}
				if (currentGameStarRating < 3f) {
					return false;
				}
			} 
		}
		// The character salami column is hidden after a better score and is spaced from the outfit
		// column in the same way as above. Unlike the outfit check, this one runs even when the
		// column has no view data of its own.
		if (sColumn.columnType == scoreScreenColumnType.salamiSelectionCharacters) {
			if (newScoreIsBetter) {
				return false;
			}
			scoreScreenColumnViewData correspondingOutfitColumnViewData = this.persistedPlayerDataController.persistedPlayerData.scoreScreenColumnViewDatas.Find (
				delegate(scoreScreenColumnViewData r) {
					return r.scoreScreenColumnID == "salamiSelectionOutfits";
				}
			);
			if (correspondingOutfitColumnViewData != null) {
				if (correspondingOutfitColumnViewData.lastShownAtWhichColumnCalculation >= persistedPlayerDataController.persistedPlayerData.timesScoringColumnsGeneratedToDate - 1) {
					return false;
				}
			}
		}
		// While a free gift is waiting, or on the first column calculation of the day, the salami,
		// rate and like columns are held back.
		if (persistedPlayerDataController.freeGiftIsAvailable () || this.persistedPlayerDataController.isfirstScoreColumnCalculationOfDay ()) {
			if (sColumn.columnType == scoreScreenColumnType.salamiSelectionOutfits
				|| sColumn.columnType == scoreScreenColumnType.salamiSelectionCharacters
				|| sColumn.columnType == scoreScreenColumnType.rateUs
				|| sColumn.columnType == scoreScreenColumnType.likeUs) {
				return false;
			}
		}
		// The requirement is compared directly with totalTimePlayed, and a requirement of 0 or
		// less is ignored.
		if (sColumn.preReqTotalSecondsUserHasPlayedGame > 0 && 
			this.persistedPlayerDataController.persistedPlayerData.totalTimePlayed < sColumn.preReqTotalSecondsUserHasPlayedGame) {
			return false;
		}

		if (sColumn.columnType == scoreScreenColumnType.freeGift) {
			if (persistedPlayerDataController.freeGiftIsAvailable () == false) {
				return false;
			}
		} else if (sColumn.columnType == scoreScreenColumnType.freeGiftTimeRemaining) {
			if (persistedPlayerDataController.freeGiftIsAvailable ()) {
				return false;
			}
		} else if (sColumn.columnType == scoreScreenColumnType.prizeMachine) {
			int charUnlockable = unlockedCCI.totalEarnableFromPrizeMachine;
			// The prize machine column is hidden once the unlocked prize-earnable count reaches
			// the constant total for that kind of character.
			if (charUnlockable >= ropeGameConstants.totalCountCharInfos.totalEarnableFromPrizeMachine) {
				UnityEngine.Debug.Log ("not showing prize machine because user has already unlocked all chars available from prize machine.");
				return false;
			}
		} else if (sColumn.columnType == scoreScreenColumnType.buyCharacter) {
			int charUnlockable = unlockedCCI.totalEarnableFromPrizeMachine;
			int totalUnlocked = charUnlockable + unlockedCCI.totalBuyOnly;
			// The buy column is hidden once the unlocked buy-only and earnable characters together
			// reach the combined totals.
			if (totalUnlocked >= ropeGameConstants.totalCountCharInfos.totalEarnableFromPrizeMachine + ropeGameConstants.totalCountCharInfos.totalBuyOnly) {
				return false;
			}
		}else if (sColumn.columnType == scoreScreenColumnType.salamiSelectionCharacters) {
			int charUnlockable = unlockedCCI.totalEarnableFromPrizeMachine;
			int totalUnlocked = charUnlockable + unlockedCCI.totalBuyOnly;

			int totalUnlockables = ropeGameConstants.totalCountCharInfos.totalEarnableFromPrizeMachine +
				ropeGameConstants.totalCountCharInfos.totalBuyOnly;
			// Hidden when fewer than three of those characters remain locked. For example, with 20
			// in total, 17 unlocked gives 17 >= 17, so the column is hidden, while 16 unlocked
			// passes.
			if (totalUnlocked >= totalUnlockables-3) { //need three buyable chars to show this after the others have gone
				return false;
			}
		} else if (sColumn.columnType == scoreScreenColumnType.salamiSelectionOutfits) {
			// Hidden once every outfit listed for the current character is unlocked. If
			// getOutfitUnlocksForCharacter returns null, this check is skipped and the column
			// passes.
			List<outfitUnlock> outfitUnlocks = persistedPlayerDataController.getOutfitUnlocksForCharacter (persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
			if (outfitUnlocks != null) {
				int totalOutfitsUnlocked = outfitUnlocks.Count ();
				List<string> totalOutfitsPossibleForPlayer = ropeGameConstants.playableCharacterToOutfitList [persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName];
				int totalOutfitsPossible = totalOutfitsPossibleForPlayer.Count ();
				if (totalOutfitsUnlocked >= totalOutfitsPossible) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Draws an integer from 0 to 99 and compares it with the percentage. For example, 33 returns
	/// true for draws 0 to 32, which is 33 of 100 outcomes. Any value of 100 or more is always
	/// true, and 0 or less is never true.
	/// </summary>
	public bool probability(float inputFloat){
		int coinToss = rand.Next (100);
		if (coinToss < inputFloat) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Checks each achievement that is not yet unlocked and either has no character set or matches
	/// the selected character. It picks a metric value, compares it with the trigger, and lets
	/// prerequisite trophies override that result. Each unlock is persisted and queues its screens,
	/// and the coroutine is started once after the loop.
	/// </summary>
	public void checkForAchievementUnlocks(){
		UnityEngine.Debug.Log ("checking for achievement unlocks");
		bool achievementUnlock = false;
		float dataToTest = 0.0f;
		foreach (achievement ach in ropeGameConstants.achievements) {			
			achievementUnlock = false;
			dataToTest = 0.0f;
			if (persistedPlayerDataController.persistedPlayerData.achievementUnlockHardNames.Contains(ach.achievementHardName)) {
				continue; // (skip to next time)
			}
			if (ach.specificToCharacterHardName != string.Empty && ach.specificToCharacterHardName != persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName) {
				continue; // (skip to next time)
			}
			// Each metric is read per game or over the lifetime, depending on the achievement
			// type. RopesThrown is read only per game, and trophiesUnlocked only over the
			// lifetime, so the other combinations leave the value at 0.
			if (ach.achievementMetric == achievementMetric.RopesThrown) {
				if (ach.achievementType == achievementType.perIndividualGame) {
					dataToTest = runtimeVariables.currentGameRopesThrown;
				}
			} else if (ach.achievementMetric == achievementMetric.coinsCollected) {
				if (ach.achievementType == achievementType.perIndividualGame) {
					dataToTest = runtimeVariables.currentGameCoinsCollected;
				} else {
					dataToTest = persistedPlayerDataController.persistedPlayerData.totalCoinsCollected;
				}
			} else if (ach.achievementMetric == achievementMetric.starScore) {
				if (ach.achievementType == achievementType.perIndividualGame) {
					dataToTest = currentGameStarRating;
				} else {
					dataToTest = persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked;
				}

			} else if (ach.achievementMetric == achievementMetric.timeSpent) {
				if (ach.achievementType == achievementType.perIndividualGame) {
					dataToTest = runtimeVariables.currentGameElapsedTime;
				} else {
					dataToTest = persistedPlayerDataController.persistedPlayerData.totalTimePlayed;
				}
			} else if (ach.achievementMetric == achievementMetric.trophiesUnlocked) {
				if (ach.achievementType != achievementType.perIndividualGame) {
					dataToTest = persistedPlayerDataController.persistedPlayerData.trophyUnlocks.Count;
				}
			}
			// A value of 0 or less never unlocks through the metric. The less-than subtype unlocks
			// when the value is at most the trigger, so a trigger of 5 with 3 ropes unlocks. The
			// other subtype needs the value to exceed the trigger, so with a trigger of 100, 100
			// coins does not unlock and 101 does.
			if (dataToTest > 0) {	
				if (ach.achievementSubType == achievementSubType.less_than_trigger_value) {
					if (dataToTest <= ach.triggerValue) {				
						achievementUnlock = true;
					}
				} else if (ach.achievementSubType == achievementSubType.greater_than_or_equal_to_trigger_value) {
					if (dataToTest > ach.triggerValue) {				
						achievementUnlock = true;
					}
				}
			}
			// When prerequisite trophies are listed, they replace the metric result entirely. The
			// achievement unlocks only if the count of listed names found in trophyUnlocks equals
			// the list's length.
			if(ach.prerequisiteTrophyUnlockHardNames != null && ach.prerequisiteTrophyUnlockHardNames.Length > 0){
				int counter = 0;
				achievementUnlock = false;
				foreach(string s in ach.prerequisiteTrophyUnlockHardNames){
					if (persistedPlayerDataController.persistedPlayerData.trophyUnlocks.Contains (s)) {
						counter++;						
					}
				}
				if (counter == ach.prerequisiteTrophyUnlockHardNames.Length) {
					achievementUnlock = true;
				} else {
					achievementUnlock = false;
				}
			}

			if (achievementUnlock) {
				UnityEngine.Debug.Log ("achievement unlocked! adding to persistentdata.achievementUnlocks: " + ach.achievementHardName);
				persistedPlayerDataController.addAchievementUnlock (ach.achievementHardName);
				// Store achievements are only queued here, and the delayed coroutine submits them.
				if(ach.appStoreAchievement){
					this.persistedPlayerDataController.persistedPlayerData.queuedAppStoreAchievementUnlocks.Add(ach.achievementHardName);
				}
				AnalyticsExtenderTR.AchievementUnlocked (ach.achievementHardName, new Dictionary<string, object>
					{
						{ "reason", "scoring_checkForAchievementUnlocks" },
						{ "totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
						{ "totalCoinsSpent", persistedPlayerDataController.persistedPlayerData.totalCoinsSpent },
						{ "totalTimePlayed", persistedPlayerDataController.persistedPlayerData.totalTimePlayed }
					}
				);

				// Outfit and trophy screens are inserted at the front of the queue, while
				// character screens are appended at the end. The trophy is inserted after the
				// outfit, so it ends up ahead of the outfit. Each screen is queued only if that
				// item was not already unlocked.
				if (ach.unlockOutfitHardName != string.Empty && !persistedPlayerDataController.isOutfitUnlocked (ach.unlockOutfitHardName)) {
					this.stillHaveUnlocksToShow = true;
					persistedPlayerDataController.addOutfitUnlock (ach.unlockOutfitHardName, false);
					runtimeVariables.queuedUnlockScreens.Insert (0, new queuedUnlockScreen (unlockPrizeMachineOrGiftPanelState.outfitUnlock, ach.unlockOutfitHardName, 0f, 0));
				}
				if (ach.unlockTrophyHardName != string.Empty && !persistedPlayerDataController.isTrophyUnlocked (ach.unlockTrophyHardName)) {
					this.stillHaveUnlocksToShow = true;
					persistedPlayerDataController.addTrophyUnlock (ach.unlockTrophyHardName);
					runtimeVariables.queuedUnlockScreens.Insert (0, new queuedUnlockScreen (unlockPrizeMachineOrGiftPanelState.trophyUnlock, ach.unlockTrophyHardName, 0f, 0));

				}
				if (ach.unlockCharacterHardName != string.Empty && !persistedPlayerDataController.isCharacterUnlocked (ach.unlockCharacterHardName)) { 
					this.stillHaveUnlocksToShow = true;
					this.unlockedNewChar = true;
					persistedPlayerDataController.addCharacterUnlock (ach.unlockCharacterHardName,false);
					runtimeVariables.queuedUnlockScreens.Add (new queuedUnlockScreen (unlockPrizeMachineOrGiftPanelState.characterUnlock, ach.unlockCharacterHardName, 0f, 0));
				}
			}
		}
		StartCoroutine (attemptUnlockQueuedAppStoreAchievementUnlocksAfterDelay ());
	}

	/// <summary>
	/// Waits two seconds before asking the controller to submit the queued store achievements.
	/// </summary>
	public IEnumerator attemptUnlockQueuedAppStoreAchievementUnlocksAfterDelay(){
		yield return new WaitForSeconds (2.0f);
		this.persistedPlayerDataController.attemptUnlockQueuedAppStoreAchievementUnlocks();
		yield return null;
	}

	/// <summary>
	/// Keeps locked characters that pass the chosen filter. buyOnlyOnly keeps visible buy-only
	/// characters, hiddenOnly keeps hidden ones, and otherwise any visible character is kept, with
	/// buyOnlyOnly taking precedence. Secret characters are always excluded. The result is shuffled
	/// and its nulls are moved to the back before the first howManyToRetrieve entries are returned,
	/// so any shortfall is null.
	/// </summary>
	public string[] pickRandomCharacterHardNamesToDisplay(int howManyToRetrieve,bool buyOnlyOnly, bool hiddenOnly){
		try{
			int numChars = ropeGameConstants.playableCharacterHardNames.Count;			
			string[] allFilteredCharacterHardOptionNames = new string[numChars];
			string[] allFilteredCharacterOptionsRandomised = new string[numChars];
			string[] allNullFilteredCharacterOptionsRandomised = new string[numChars];
			string[] outputCharacterOptions = new string[howManyToRetrieve];
			int key = 0;		
			int numCharacters = rand.Next (0, numChars - 1);				
			int counter = rand.Next (0, numChars - 1);			

			int i = 0;
			bool charPasses;
			cotObjectInformation coi;
			string currentString;

			for (i = 0; i <= numChars - 1; i++) {										
				charPasses = false;
				coi = null;
				currentString = string.Empty;
				currentString = ropeGameConstants.playableCharacterHardNames.ElementAt (i);
				if (currentString != null && currentString != string.Empty && 
					!persistedPlayerDataController.isCharacterUnlocked (currentString)) {
					ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue (currentString, out coi);
					if (coi != null) {
						if (buyOnlyOnly) { //big prize... don't give away free ones
							if (!coi.hidden && !coi.secret && coi.buyOnly) {
								charPasses = true;
							}
						} else if (hiddenOnly) { //once per time char only			
							if (coi.hidden && !coi.secret) {
								charPasses = true;
							}
						} else {							
							if (!coi.hidden && !coi.secret) {								
								charPasses = true;
							}
						}
					}
					if (charPasses) {						
						allFilteredCharacterHardOptionNames[key] = currentString;						
						key++;
					}
				}
			}			
			// Ordering by a random key also scatters the nulls from unfilled slots, which is why
			// the following loop packs the non-null names to the front.
			allFilteredCharacterOptionsRandomised = allFilteredCharacterHardOptionNames.OrderBy (z => rand.Next ()).ToArray ();
			int keyNull = 0;
			foreach(string s in allFilteredCharacterOptionsRandomised){
				if (s != null) {
					allNullFilteredCharacterOptionsRandomised[keyNull] = s;
					keyNull++;
				}
			}
			// If howManyToRetrieve is greater than the number of playable characters, this
			// indexing throws. The catch block then returns a one-element array holding null.
			for(int j = 0; j <= howManyToRetrieve-1; j++){
				outputCharacterOptions [j] = allNullFilteredCharacterOptionsRandomised [j];
			}
			return outputCharacterOptions;
		} catch (Exception e) {
			Debug.LogError ("there was an exception in the pickRandomCharacterHardNamesToDisplay function: " + e.Message);
			string[] s = new string[1];
			s [0] = null;
			return s;
		}
	}


	/// <summary>
	/// A draw of 0 from 0, 1 and 2, so on one call in three, first tries three buy-only characters.
	/// The check that follows is a separate if, not an else. It runs both when that step was
	/// skipped, asking for 3, and when it came up short.
	/// </summary>
	public string [] pickUpToThreeBuyableCharacters(){
		try{
			string[] buyableCharacterHardNames = new string[3];
			int numNonNullOfferslength = 0;
			int numOptions = rand.Next (0, 3);
			if (numOptions == 0) {
				
				buyableCharacterHardNames = pickRandomCharacterHardNamesToDisplay (3, true, false);

				foreach (string option in buyableCharacterHardNames) {
					if (option != null) {
						numNonNullOfferslength++;
					}
				}
			} if (numNonNullOfferslength < 3) {
				string[] buyableCharacterHardNames2 = new string[3];					
				buyableCharacterHardNames2 = pickRandomCharacterHardNamesToDisplay (3 - numNonNullOfferslength, false, false);					
				// Union removes duplicates and collapses the nulls into one entry. For example,
				// {a,b,null} topped up with {c} gives {a,b,null,c}, which the loop below packs
				// into {a,b,c}.
				buyableCharacterHardNames = buyableCharacterHardNames.Union (buyableCharacterHardNames2).ToArray ();

				//this operation leaves nulls mixed in... take them out...
				string[] buyableCharacterHardNames3 = new string[3];
				int keyNull = 0;
				foreach(string s in buyableCharacterHardNames){
					if (s != null) {
						buyableCharacterHardNames3[keyNull] = s;
						keyNull++;
					}
				}
				buyableCharacterHardNames = buyableCharacterHardNames3;
			}
			return buyableCharacterHardNames;
		} catch (Exception e) {
			Debug.LogError ("there was an exception in the pickUpToThreeBuyableCharacters function: " + e.Message);
			string[] s = new string[3];
			s[0]=null;
			s[1]=null;
			s[2]=null;
			return s;
		}
	}

	/// <summary>
	/// Returns the character for a prize machine result. The result is either a newly unlocked
	/// character, which is persisted, or one the player already owns. The miss counter and
	/// timestamps are updated, and the data is saved on every call.
	/// </summary>
	public string pickRandomCharacterHardNameFromPrizeMachineAndUnlock(){
		string pickedCharacterHardName = string.Empty;
		bool charProbability = false;
		unlockedNewChar = false;
		int totalCoinBalance = persistedPlayerDataController.persistedPlayerData.totalCoinBalance;
		countCharInfos countUnlockedCharInfos = persistedPlayerDataController.countUnlockedCharInfos ();		
		int totalUnlockedChars = countUnlockedCharInfos.totalBuyOnly + countUnlockedCharInfos.totalEarnableFromPrizeMachine + countUnlockedCharInfos.totalHidden + countUnlockedCharInfos.totalSecret;
		TimeSpan timeSinceLastCharacterUnlock = persistedPlayerDataController.getTimeSinceLastCharacterUnlock ();
		int numCharsNecessaryUnlockedToStarRate = (totalUnlockedChars * 3) - persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked;
		bool increasedRate = true;
		countCharInfos countUnlockableCharacterInfos = persistedPlayerDataController.countUnlockableCharacterInfos ();
		// Once every prize-earnable character is unlocked, increasedRate is false, so no new
		// character can be picked and an owned one is reused.
		if (countUnlockedCharInfos.totalEarnableFromPrizeMachine >= countUnlockableCharacterInfos.totalEarnableFromPrizeMachine) {
			increasedRate = false;
		}
		// The first four unlocks follow a fixed sequence based on the total unlocked. For example,
		// a total of 1 gives "toucan" and 2 gives "toothpaste". These bypass the chance and
		// increasedRate checks.
		if (totalUnlockedChars == 1) {
			pickedCharacterHardName = "toucan";
			unlockedNewChar = true;
		}
		if (totalUnlockedChars == 2) {
			pickedCharacterHardName = "toothpaste";
			unlockedNewChar = true;
		}
		if (totalUnlockedChars == 3) {
			pickedCharacterHardName = "diver";
			unlockedNewChar = true;
		}
		if (totalUnlockedChars == 4) {
			pickedCharacterHardName = "robot";
			unlockedNewChar = true;
		}
		if (pickedCharacterHardName == string.Empty) {
			int minimumConsecutiveTimesUsedPrizeMachineToIncreaseChanceOfWinningOutfit = 0;
			float chanceToWinOutfitTimesOutOf100 = 100f;
			// A new character is guaranteed after more than 18 hours since the last unlock while
			// below the second boundary, after more than 90 hours at any count, or after more than
			// 18 hours with at least 4 ads watched today.
			if (timeSinceLastCharacterUnlock.TotalHours > 18f && totalUnlockedChars < ropeGameConstants.secondNumberOfCharsUnlockedBoundary) {
				//raise the chance to 100
				charProbability = true;
			}
			if (timeSinceLastCharacterUnlock.TotalHours > 90f) {
				//raise the chance to 100
				charProbability = true;
			}
			if (persistedPlayerDataController.persistedPlayerData.numAdsWatchedToday >= 4 && timeSinceLastCharacterUnlock.TotalHours > 18f) {
				charProbability = true;
			}
			if (!charProbability) {
				// Otherwise the chance depends on the unlocked count. Below the first boundary a
				// new character is always given, because a threshold of 0 means the miss check
				// always passes. Below the second boundary the chance is 50%, guaranteed after 2
				// misses. Beyond that it is 33%, guaranteed after 3 misses.
				if (totalUnlockedChars < ropeGameConstants.firstNumberOfCharsUnlockedBoundary) {
					minimumConsecutiveTimesUsedPrizeMachineToIncreaseChanceOfWinningOutfit = 0;
					chanceToWinOutfitTimesOutOf100 = 100f;
				} else if (totalUnlockedChars < ropeGameConstants.secondNumberOfCharsUnlockedBoundary) {
					minimumConsecutiveTimesUsedPrizeMachineToIncreaseChanceOfWinningOutfit = 2;
					chanceToWinOutfitTimesOutOf100 = 50f;
				} else if (totalUnlockedChars < ropeGameConstants.thirdNumberOfCharsUnlockedBoundary) {
					minimumConsecutiveTimesUsedPrizeMachineToIncreaseChanceOfWinningOutfit = 3;
					chanceToWinOutfitTimesOutOf100 = 33f;
				}else {
					minimumConsecutiveTimesUsedPrizeMachineToIncreaseChanceOfWinningOutfit = 3;
					chanceToWinOutfitTimesOutOf100 = 33f;
				} 
				bool ignoreNumTimes = false;
				// Within 18 hours of the last unlock, and above the first boundary, the chance
				// drops to 15 and the consecutive-miss guarantee is skipped.
				if (timeSinceLastCharacterUnlock.TotalHours < 18f && totalUnlockedChars > ropeGameConstants.firstNumberOfCharsUnlockedBoundary) { //unless some completely crazy use of prize machine
					chanceToWinOutfitTimesOutOf100 = 15;
					ignoreNumTimes = true;
				}
				// For example, in the 50% tier with 2 consecutive misses the new character is
				// guaranteed, while with 1 miss it rolls probability(50).
				if (!ignoreNumTimes && persistedPlayerDataController.persistedPlayerData.consecutiveTimesUsedPrizeMachineWithoutNewCharacter >= minimumConsecutiveTimesUsedPrizeMachineToIncreaseChanceOfWinningOutfit) {
					charProbability = true;
				} else {
					charProbability = probability (chanceToWinOutfitTimesOutOf100);
				}
			}

			int counter = 0;
			string currentString;
			cotObjectInformation coi;
			if (charProbability && increasedRate) {
				int numChars = ropeGameConstants.playableCharacterHardNames.Count;				
				// Starts at a random index and walks forward, wrapping to 0, for at most one pass.
				// It takes the first locked character that is not buy-only, hidden or secret.
				int characterIndex = rand.Next (0, numChars - 1);	
				while (counter <= numChars - 1) {
					coi = null;
					currentString = string.Empty;
					if (characterIndex == numChars) {
						characterIndex = 0;
					}
					currentString = ropeGameConstants.playableCharacterHardNames.ElementAt (characterIndex);
					Debug.Log ("testing char " + currentString);
					if (currentString != null && currentString != string.Empty && !persistedPlayerDataController.isCharacterUnlocked (currentString)) {
						ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue (currentString, out coi);
						if (coi != null && !coi.buyOnly && !coi.hidden && !coi.secret) {
							pickedCharacterHardName = currentString;
							unlockedNewChar = true;
							break;
						}
					}
					characterIndex++;
					counter++;
					// After one full pass with no match, the name stays empty, and the else branch
					// below turns it into "orangutan".
					if (counter >= numChars) { //we've iterated over them once
						unlockedNewChar = false;
						break;
					}
				}
			} else {				
				// Reuses a character the player already owns, scanning characterUnlocks with the
				// same wrapping walk. If none qualifies in one pass, it falls back to "orangutan".
				// Because unlockedNewChar stays false here, nothing new is added.
				int characterIndex = rand.Next (0, totalUnlockedChars - 1);					
				while (counter <= totalUnlockedChars - 1) {
					if (characterIndex == totalUnlockedChars) {
						characterIndex = 0;
					}
					currentString = persistedPlayerDataController.persistedPlayerData.characterUnlocks.ElementAt (characterIndex).characterHardName;
					ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue (currentString, out coi);
					if (coi != null && !coi.buyOnly && !coi.hidden && !coi.secret) {
						pickedCharacterHardName = currentString;
						break;
					}
					counter++;
					characterIndex++;
					if (counter >= totalUnlockedChars) {
						pickedCharacterHardName = "orangutan";
						break;
					}
				}
			}
		}
		// A new character records the unlock time, sets the not-yet-viewed flag, clears the miss
		// counter and adds the unlock. Otherwise the miss counter rises, which feeds the guarantee
		// rule above.
		if (unlockedNewChar) {
			persistedPlayerDataController.updatelastCharacterUnlockTimestamp ();
			persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince = true;
			persistedPlayerDataController.persistedPlayerData.consecutiveTimesUsedPrizeMachineWithoutNewCharacter = 0;
			persistedPlayerDataController.addCharacterUnlock (pickedCharacterHardName,false);
		} else {			
			Debug.Log ("did not unlock a new character cos none suitable left to unlock or could not find one. using this char anyway. " + pickedCharacterHardName);
			if (pickedCharacterHardName == string.Empty) {
				Debug.Log ("defaulted to orangutan");
				pickedCharacterHardName = "orangutan";
			}
			persistedPlayerDataController.persistedPlayerData.consecutiveTimesUsedPrizeMachineWithoutNewCharacter++;
		}
		persistedPlayerDataController.fileSave ();
		return pickedCharacterHardName;
	}

}

/*
 * Holds everything kept between sessions: the selected character and trophy, the unlock lists,
 * running totals, gift and ad counters, and timestamps. Its initialisers are the new-player
 * defaults: firstRun and firstTimeOpeningGift start true, and every list starts empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// the save game, written with BinaryFormatter by persistedPlayerDataController. A new one is a first run;
// persistedPlayerDataController.checkForPersistentDataUpdates fills in the default options, settings and unlocks.
[System.Serializable]
public class PersistedPlayerData
{
	public bool initialised;
	/// <summary>
	/// mainSceneScript copies this into showTutorial, then clears it and saves once that run's
	/// levels have loaded, so the tutorial is shown on one run only.
	/// </summary>
	public bool firstRun = true;

	/// <summary>
	/// CharacterManagerScript loads RiggedCharacterPrefabs/ plus this name as the player, so it
	/// must name a prefab there.
	/// </summary>
	public string currentlySelectedCharacterHardName;
	public string currentlySelectedTrophyHardName;
	public bool currentCharacterOnTrial;

	public List<characterUnlock> characterUnlocks = new List<characterUnlock>();
	public List<outfitUnlock> outfitUnlocks = new List<outfitUnlock>();
	public List<string> trophyUnlocks = new List<string>();
	public List<string> achievementUnlockHardNames = new List<string>();
	public List<string> queuedAppStoreAchievementUnlocks = new List<string>();
	/// <summary>
	/// Read through persistedPlayerDataController.getChosenOutfit; when that returns an empty name,
	/// CharacterManagerScript applies no outfit and the character keeps its own look.
	/// </summary>
	public List<genericKeyValueStringPairTR> chosenOutfits = new List<genericKeyValueStringPairTR>();
	public List<playerOption> playerOptions = new List<playerOption>();
	public List<playerStringSetting> playerStringSettings = new List<playerStringSetting>();
	public List<scoreScreenColumnViewData> scoreScreenColumnViewDatas = new List<scoreScreenColumnViewData>();

	public int totalCoinBalance;
	public int totalCoinsCollected;
	public int totalCoinsSpent;
	public int totalStarsUnlocked;
	public float totalTimePlayed;

	public int timesScoringColumnsGeneratedToDate;
	public int freeGiftTimeIteration;
	public bool freeGiftDailyNotTimed;
	public bool firstTimeOpeningGift = true;
	public int consecutiveTimesUsedPrizeMachineWithoutNewCharacter;
	public int numAdsWatched;
	public int numAdsWatchedToday;

	/// <summary>
	/// Seconds from persistedPlayerDataController.startLoadMainSceneProcessTimeStamp to the frame
	/// mainSceneScript finds the levels loaded, both in realtimeSinceStartup time.
	/// </summary>
	public float mainSceneLoadTime;

	public bool haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince;
	public bool haveUnlockedTrophyAndNotViewedTrophySelectScreenSince;

	// DateTime.ToBinary() strings; empty until written
	public string firstRunTimeStampString = string.Empty;
	public string freeGiftTimerEndTimestampString = string.Empty;
	public string freeGiftDailyLastTimestampString = string.Empty;
	public string lastAdWatchedTimestampString = string.Empty;
	public string lastColumnsCalculationTimestampString = string.Empty;
	public string lastCharacterUnlockTimestampString = string.Empty;
	public string debugDebugDateTimeNowTimestampString = string.Empty;
}

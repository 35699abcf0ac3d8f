using UnityEngine;
using System;

// one offer the scoring screen can show in a column, and the rules for when to show it
[System.Serializable]
public class scoreScreenColumn
{
	public string ID;
	public scoreScreenColumnType columnType;
	public bool exclusive; // shown alone
	public bool showExclusiveFirstTime; // shown alone until it has been shown once
	public bool onlyShowAfterWinState;
	public float probabilityRating; // percent chance of being picked
	public int preReqTotalSecondsUserHasPlayedGame;
	public int preReqTimesUserHasSeenScoringScreen;
	public string specificToCharacterHardName;
	public int minimumTimesBetweenShows;
	public float maximumTimesToNotShow; // shown for certain once it has been left out for more rounds than this
	public int minimumRealtimeSecondsAfterClickToShowAgain;

	public scoreScreenColumn(string inputID, scoreScreenColumnType inputColumnType)
	{
		ID = inputID;
		columnType = inputColumnType;
	}

	// the 7th argument (true for freeGift, buyCharacterAfterTrial, likeUs, rateUs and the salami selections) is read by nothing
	public scoreScreenColumn(string inputID, scoreScreenColumnType inputColumnType, bool inputExclusive, bool inputShowExclusiveFirstTime, bool inputOnlyShowAfterWinState, float inputProbabilityRating, bool inputRandomiseVisibility, int inputPreReqTotalSecondsUserHasPlayedGame, int inputPreReqTimesUserHasSeenScoringScreen, string inputSpecificToCharacterHardName, int inputMinimumTimesBetweenShows, float inputMaximumTimesToNotShow, int inputMinimumRealtimeSecondsAfterClickToShowAgain)
	{
		ID = inputID;
		columnType = inputColumnType;
		exclusive = inputExclusive;
		showExclusiveFirstTime = inputShowExclusiveFirstTime;
		onlyShowAfterWinState = inputOnlyShowAfterWinState;
		probabilityRating = inputProbabilityRating;
		preReqTotalSecondsUserHasPlayedGame = inputPreReqTotalSecondsUserHasPlayedGame;
		preReqTimesUserHasSeenScoringScreen = inputPreReqTimesUserHasSeenScoringScreen;
		specificToCharacterHardName = inputSpecificToCharacterHardName;
		minimumTimesBetweenShows = inputMinimumTimesBetweenShows;
		maximumTimesToNotShow = inputMaximumTimesToNotShow;
		minimumRealtimeSecondsAfterClickToShowAgain = inputMinimumRealtimeSecondsAfterClickToShowAgain;
	}
}

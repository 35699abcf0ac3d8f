using System.Collections.Generic;
using UnityEngine;

// State carried between scenes on the persistent object: the last run's results and what the scoring screen is to show.
public class runtimeVariables : MonoBehaviour
{
	public bool currentGameCharacterWasOnTrial;
	public bool currentGameCharactersMysteryItemCollected;
	public int currentGameCoinsCollected;
	public float currentGameDistanceTravelled;
	public float currentGameElapsedTime;
	public bool currentGameEndedRunManually;
	public bool currentGameIsFirstRunTutorial;
	public int currentGameRopesThrown;
	public Vector3 currentGameActualCharacterPositionOnEnd;

	public bool jumpStraightToGiftBoxChoice;
	public bool jumpStraightToProgressTutorial;
	// not serialized: it is null until an unlock screen is queued
	[System.NonSerialized]
	public queuedUnlockScreen priorityUnlockScreen;
	public List<queuedUnlockScreen> queuedUnlockScreens = new List<queuedUnlockScreen>();
	public string sceneToReturnTo = string.Empty;
	public bool unlockCalledFromElsewhereNotThroughScoringCurrentGame;
	public bool unlockedCharacterByBuyingIt;
	public bool readyToAskForSDCardPermission;
	public characterOutfitTrophySelectScreenState characterOutfitTrophySelectSelectedScreen;
}

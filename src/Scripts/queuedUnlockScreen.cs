using UnityEngine;
using System;

// an unlock panel waiting to be shown on the scoring screen
[System.Serializable]
public class queuedUnlockScreen
{
	public unlockPrizeMachineOrGiftPanelState unlockPrizeMachineOrGiftPanelState;
	public string relevantString; // e.g. the hard name of what is unlocked
	public float relevantFloat;
	public int coinsToReward;

	public queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState inputState, string inputRelevantString, float inputRelevantFloat, int inputCoinsToReward)
	{
		unlockPrizeMachineOrGiftPanelState = inputState;
		relevantString = inputRelevantString;
		relevantFloat = inputRelevantFloat;
		coinsToReward = inputCoinsToReward;
	}
}

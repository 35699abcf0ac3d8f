using UnityEngine;
using System;

// what the player has seen of one scoring screen column, saved in PersistedPlayerData.scoreScreenColumnViewDatas
[System.Serializable]
public class scoreScreenColumnViewData
{
	public string scoreScreenColumnID;
	public bool disabled;
	public int lastShownAtWhichColumnCalculation;
	public int timesShown;
	public string lastClickedAtTimestampString; // DateTime.ToBinary() string

	public scoreScreenColumnViewData(string inputScoreScreenColumnID)
	{
		scoreScreenColumnID = inputScoreScreenColumnID;
	}
}

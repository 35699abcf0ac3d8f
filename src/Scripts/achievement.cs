/*
 * A serializable achievement definition: a metric compared with triggerValue in the way its
 * sub-type names, optionally limited to one character, and the trophy, outfit or character it
 * unlocks. The constructor sets every field, in declaration order, from one argument each.
 */
using UnityEngine;
using System;

[System.Serializable]
public class achievement
{
	public string achievementHardName;
	public float triggerValue;
	public achievementType achievementType;
	public achievementSubType achievementSubType;
	public achievementMetric achievementMetric;
	public string specificToCharacterHardName; // empty: any character
	public bool appStoreAchievement;
	public string[] prerequisiteTrophyUnlockHardNames;
	public string unlockTrophyHardName;
	public string unlockOutfitHardName;
	public string unlockCharacterHardName;

	/// <summary>
	/// greater_than_or_equal_to_trigger_value has the same value as greater_than_trigger_value, and
	/// RopesThrown the same as ropeThrows, so either name passed here stores the same sub-type or
	/// metric.
	/// </summary>
	public achievement(string inputAchievementHardName, float inputTriggerValue, achievementType inputAchievementType, achievementSubType inputAchievementSubType, achievementMetric inputAchievementMetric, string inputSpecificToCharacterHardName, bool inputAppStoreAchievement, string[] inputPrerequisiteTrophyUnlockHardNames, string inputUnlockTrophyHardName, string inputUnlockOutfitHardName, string inputUnlockCharacterHardName)
	{
		achievementHardName = inputAchievementHardName;
		triggerValue = inputTriggerValue;
		achievementType = inputAchievementType;
		achievementSubType = inputAchievementSubType;
		achievementMetric = inputAchievementMetric;
		specificToCharacterHardName = inputSpecificToCharacterHardName;
		appStoreAchievement = inputAppStoreAchievement;
		prerequisiteTrophyUnlockHardNames = inputPrerequisiteTrophyUnlockHardNames;
		unlockTrophyHardName = inputUnlockTrophyHardName;
		unlockOutfitHardName = inputUnlockOutfitHardName;
		unlockCharacterHardName = inputUnlockCharacterHardName;
	}
}

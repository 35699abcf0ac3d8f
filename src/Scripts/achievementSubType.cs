public enum achievementSubType
{
	greater_than_trigger_value,
	less_than_trigger_value,
	greater_than_or_equal_to_trigger_value = greater_than_trigger_value // the name checkForAchievementUnlocks tests; one value
}

public enum achievementMetric
{
	starScore,
	ropeThrows,
	coinsCollected,
	timeSpent,
	trophiesUnlocked,
	RopesThrown = ropeThrows // the name checkForAchievementUnlocks tests; one value
}

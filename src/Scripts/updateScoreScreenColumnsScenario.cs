/// <summary>
/// What has just happened when the scoring screen columns are updated, or none.
/// </summary>
public enum updateScoreScreenColumnsScenario
{
	none,
	justWatchedAd,
	justWatchedAdToUnlockColumnItem,
	justWatchedAdFromUnlockScreen,
	justUsedPrizeMachine,
	justOpenedFreeGift,
	justBoughtItem
}

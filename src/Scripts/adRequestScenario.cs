/// <summary>
/// Seven values, one for each screen and purpose an ad is requested for.
/// </summary>
public enum adRequestScenario
{
	mainMenuAdRequest,
	scoringSceneAdRequest,
	scoringSceneOutfitUnlockAdRequest,
	scoringSceneUnlockScreenAdRequest,
	scoringSceneGiftBoxAdRequest,
	cotScreenUnlockOutfitAdRequest,
	mainSceneReviveAdRequest
}

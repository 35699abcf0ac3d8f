public enum unlockPrizeMachineOrGiftPanelState
{
	prizeMachine,
	giftBoxOpen,
	coinsUnlock,
	characterUnlock,
	outfitUnlock,
	trophyUnlock,
	highScore,
	zeroCoinGiftUnlock = giftBoxOpen // the name the unlock panel tests for the gift box screen; one value
}

public enum unlockPrizeMachineOrGiftPanelState
{
	prizeMachine,
	giftBoxOpen,
	coinsUnlock,
	zeroCoinGiftUnlock,
	characterUnlock,
	outfitUnlock,
	trophyUnlock,
	highScore
}

/// <summary>
/// The kinds of offer a scoring screen column can show, held in scoreScreenColumn.columnType.
/// </summary>
public enum scoreScreenColumnType
{
	freeGift,
	freeGiftTimeRemaining,
	prizeMachine,
	watchAnAd,
	buyCharacterAfterTrial,
	buyCharacter,
	likeUs,
	rateUs,
	piggyBank,
	salamiSelectionCharacters,
	salamiSelectionOutfits,
	secretCharacterTease,
	Share,
	characterSpecific
}

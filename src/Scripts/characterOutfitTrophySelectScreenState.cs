/// <summary>
/// Type of runtimeVariables.characterOutfitTrophySelectSelectedScreen: which of the three browse
/// views is selected.
/// </summary>
public enum characterOutfitTrophySelectScreenState
{
	CharacterBrowse,
	OutfitBrowse,
	TrophyBrowse
}

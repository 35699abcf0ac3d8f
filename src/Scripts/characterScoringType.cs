public enum characterScoringType
{
	maxDistance,
	numberOfRopesThrown,
	timeTrial,
	countdown,
	/// <summary>
	/// Both names share one value, so Enum.ToString on it may give either name.
	/// </summary>
	timer = timeTrial // the name scoringSceneScript.cs uses; one value
}

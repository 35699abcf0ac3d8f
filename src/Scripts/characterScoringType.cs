public enum characterScoringType
{
	maxDistance,
	numberOfRopesThrown,
	timeTrial,
	countdown,
	timer = timeTrial // the name Main/scoringSceneScript.cs uses; one value
}

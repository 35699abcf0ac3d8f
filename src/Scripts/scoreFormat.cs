public enum scoreFormat
{
	integerPossiblyLarge,
	integerStraight,
	integerMetres,
	time,
	mmssmmTimeShortHand = time // the name animateScoreText tests; one value
}

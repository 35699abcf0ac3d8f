using UnityEngine;
using System;

public static class numberExtensionsTR
{
	// a score as the character's scoring type shows it: metres, a whole number, or m:ss. In a run a countdown's score is the
	// time elapsed and it shows the time left, negative ("-") once time is up; a stored score (a best or target score,
	// isStoredScore) is already the time left.
	public static string scoreNumberFormattedString(float score, characterScoringType scoringType, TimeSpan timeSpan, float startTimeForCountdownSeconds = 0f, bool isStoredScore = false)
	{
		switch (scoringType)
		{
			case characterScoringType.maxDistance:
				return Mathf.RoundToInt(score).ToString() + "m";
			case characterScoringType.timeTrial:
			case characterScoringType.countdown:
				float seconds = score;
				if (scoringType == characterScoringType.countdown && !isStoredScore)
				{
					seconds = startTimeForCountdownSeconds - score;
				}
				timeSpan = TimeSpan.FromSeconds(Math.Abs(seconds));
				return (seconds < 0f ? "-" : string.Empty) + (int)timeSpan.TotalMinutes + ":" + timeSpan.Seconds.ToString("00");
			default:
				return Mathf.RoundToInt(score).ToString();
		}
	}

	public static int roundUpToNearestTen(int value)
	{
		return (int)Math.Ceiling(value / 10.0) * 10;
	}

	// mm:ss.hh (hundredths)
	public static string FormattedTimeSpanStringMMSSmsms(this TimeSpan timeSpan)
	{
		TimeSpan length = timeSpan.Duration();
		return (timeSpan < TimeSpan.Zero ? "-" : string.Empty) + ((int)length.TotalMinutes).ToString("00") + ":" + length.Seconds.ToString("00") + "." + (length.Milliseconds / 10).ToString("00");
	}
}

/*
 * Holds the scores for one, two and three stars; the constructor takes them in that order and
 * stores them unchecked.
 */
using UnityEngine;
using System;

[System.Serializable]
public class starScores
{
	public float oneStarScore;
	public float twoStarScore;
	public float threeStarScore;

	public starScores(float score1Star, float score2Star, float score3Star)
	{
		oneStarScore = score1Star;
		twoStarScore = score2Star;
		threeStarScore = score3Star;
	}
}

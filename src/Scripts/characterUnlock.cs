/*
 * One character's save record; the constructor sets only name and bought, leaving starsUnlocked
 * and topScore at zero.
 */
using UnityEngine;
using System;

[System.Serializable]
public class characterUnlock
{
	public string characterHardName;
	public bool bought;
	public int starsUnlocked;
	public float topScore;

	public characterUnlock(string inputCharacterHardName, bool inputBought)
	{
		characterHardName = inputCharacterHardName;
		bought = inputBought;
	}
}

/*
 * Serializable record of an outfit name and a bought flag, both set by its constructor.
 */
using UnityEngine;
using System;

[System.Serializable]
public class outfitUnlock {
	
	public string outfitHardName;
	
	public bool bought;
	
	public outfitUnlock(string inputOutfitHardName, bool inputBought)
	{
		outfitHardName = inputOutfitHardName;
		
		bought = inputBought;
	}
	
}

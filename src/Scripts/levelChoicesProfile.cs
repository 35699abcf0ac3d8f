/*
 * Serializable pairing of a name with an array of LevelChoice entries.
 */
using UnityEngine;
using System;

[System.Serializable]
public class levelChoicesProfile {

	public string name;
	public LevelChoice[] LevelChoices;

}

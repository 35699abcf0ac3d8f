using UnityEngine;
using System;

// one level of a levelChoicesProfile: the level prefab (LevelPrefabs/level<level>) and the name of the variant of each of its components to use
[System.Serializable]
public class LevelChoice
{
	public int level;
	public string obstaclesString;
	public string enemiesString;
	public string collectiblesString;
	public string powerUpsMysteryItemsString;
	public string checkpointsString;
	public string decorationString;
	public string generatedDecorationsString;
}

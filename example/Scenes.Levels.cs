using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
	// What a placeholder level holds besides its core, boxes and markers: one of each thing the runner meets.
	static void AddLevelElements(GameObject level, int levelNumber)
	{
	}
}

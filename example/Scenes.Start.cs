using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
	static void RegisterStart()
	{
	}
}

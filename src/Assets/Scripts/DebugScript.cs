using UnityEngine;

// Debug switches on DebugManager in the main scene, set in the scene.
public class DebugScript : MonoBehaviour
{
	public bool levelCycling = true;
	public bool showDebugMarkers;
	public bool outputLevelUsageTotals;
	public bool lowGraphicsMode;
	public bool showAllLevelsAtStart;
	public bool enforceRopeLengthRestriction;
	public bool disableSpringInRope;
	public bool startAtSetHeight;
	public bool leaveCeilingStopCubeEnormous;
}

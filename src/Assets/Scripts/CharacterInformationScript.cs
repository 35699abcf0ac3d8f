/*
 * Read by mainSceneScript: charScoringType picks the score shown in a run,
 * startTimeForCountdownSeconds caps a countdown's recorded time, and audioPlaylistName is the
 * playlist started at GameStart.
 */
using UnityEngine;

// A character's settings, given by its prefab in RiggedCharacterPrefabs.
public class CharacterInformationScript : MonoBehaviour
{
	public characterScoringType charScoringType;
	public float startTimeForCountdownSeconds;
	public Color ropeColor;
	public string coreLevelMat;
	public Color coreLevelColor;
	public Color coreLevelAlternateColor;
	public Color AlternateColor2;
	public string levelChoicesProfileName;
	public string generatedDecorationsProfileName;
	public float overrideStartingY;
	public string audioPlaylistName;
	public string mysteryItemTrophyName;
}

using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
	// Each playable character's playlist (its CharacterInformationScript.audioPlaylistName).
	public static readonly string[] CharacterPlaylists = { };

	static void RegisterCharacters()
	{
	}
}

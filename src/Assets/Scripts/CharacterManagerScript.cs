using UnityEngine;

// On CharacterManager in the main scene: puts the chosen character, in its chosen outfit, in the run as the current player.
// Runs in Awake so that the other scripts find the player when they start.
public class CharacterManagerScript : MonoBehaviour
{
	void Awake()
	{
		GameObject PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
		if (PersistentGameObject == null)
		{
			Debug.Log("persistent game object not found, you must be playing from editor. spawning it...");
			PersistentGameObject = (GameObject)Instantiate(Resources.Load("PersistentObjects/PersistentGameObject"));
			DontDestroyOnLoad(PersistentGameObject);
		}
		persistedPlayerDataController persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
		string characterHardName = persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName;

		GameObject character = (GameObject)Instantiate(Resources.Load("RiggedCharacterPrefabs/" + characterHardName));
		character.tag = "CurrentPlayer";
		character.name = "CurrentPlayer"; // the diver's script finds it by this name

		string outfitName = persistedPlayerDataController.getChosenOutfit(characterHardName);
		if (outfitName.Length > 0)
		{
			character.applyOutfit(outfitName);
		}
	}
}

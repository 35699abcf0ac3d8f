using UnityEngine;

// On the persistent object: the debug start offset the main menu's start-at buttons set for the next run.
public class PersistentGameObjectScript : MonoBehaviour
{
	public int CharacterStartOffset;
}

using UnityEngine;

// On an outfit prefab: the character the outfit belongs to.
public class OutfitInformationScript : MonoBehaviour
{
	public string parentCharacterHardName;
}

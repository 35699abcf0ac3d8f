using UnityEngine;

// On a trophy prefab; nothing reads a member of it.
public class trophyInformationScript : MonoBehaviour
{
}

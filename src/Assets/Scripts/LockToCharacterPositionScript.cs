using UnityEngine;

// While locked, keeps its object above the runner: its x and z follow the runner's, its height is its own.
public class LockToCharacterPositionScript : MonoBehaviour
{
	public bool locked;

	private GameObject CharacterRoot;

	void Start()
	{
		CharacterRoot = GameObject.FindWithTag("CurrentPlayer").findDeepChildWithTag("CharacterRoot");
	}

	void Update()
	{
		if (locked)
		{
			transform.position = new Vector3(CharacterRoot.transform.position.x, transform.position.y, CharacterRoot.transform.position.z);
		}
	}
}

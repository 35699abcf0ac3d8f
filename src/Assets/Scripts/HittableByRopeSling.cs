using UnityEngine;

// On an object the thrown rope can hit: told when the rope hits it.
public class HittableByRopeSling : MonoBehaviour
{
	public void reactToRopeHit()
	{
		Debug.Log(gameObject.name + " reacts to rope hit");
	}
}

using UnityEngine;

// On the character's torso and limbs: a collision lets the runner jump and plays its bump noise.
public class BodyCollider : MonoBehaviour
{
	private Runner runner;

	void OnCollisionEnter(Collision collision)
	{
		if (runner == null)
		{
			for (Transform t = transform; t != null && runner == null; t = t.parent)
			{
				runner = t.GetComponent<Runner>();
			}
		}
		if (runner != null)
		{
			runner.torsoColliderTouchingSomething = true;
			runner.playBumpNoiseIfNotAlready(transform.position);
		}
	}
}

using UnityEngine;

// Spins a displayed object by rotationVelocity (degrees a second about each axis).
public class rotateRandomly : MonoBehaviour
{
	public Vector3 rotationVelocity;

	void Update()
	{
		// Right-multiplying turns about the object's own axes, and deltaTime makes the rate per
		// second rather than per frame.
		transform.rotation = transform.rotation * Quaternion.Euler(rotationVelocity * Time.deltaTime);
	}
}

/*
 * With the defaults each cycle sets z to 10, -10, 5, -5 and then 0 degrees, 0.1 seconds apart, and
 * rests 1.5 seconds, so one cycle takes 2 seconds; the wobbling flag keeps a second start from
 * stacking another coroutine.
 */
using System.Collections;
using UnityEngine;

// The gift box's wobble: once started, it rocks about z and rests, again and again.
public class wobbleScript : MonoBehaviour
{
	public float wobbleAngle = 10f;
	public float wobbleStepSeconds = 0.1f;
	public float restSeconds = 1.5f;

	private bool wobbling;

	public void startAnimationRepeating()
	{
		if (!wobbling)
		{
			wobbling = true;
			StartCoroutine(wobbleRepeating());
		}
	}

	IEnumerator wobbleRepeating()
	{
		Quaternion originalRotation = transform.localRotation;
		// Each angle is applied to the rotation captured at the start, not added to the last one,
		// and the final 0 leaves the box square during each rest.
		float[] angles = new float[] { wobbleAngle, -wobbleAngle, wobbleAngle / 2f, -wobbleAngle / 2f, 0f };
		while (true)
		{
			foreach (float angle in angles)
			{
				transform.localRotation = originalRotation * Quaternion.Euler(new Vector3(0f, 0f, angle));
				yield return new WaitForSeconds(wobbleStepSeconds);
			}
			yield return new WaitForSeconds(restSeconds);
		}
	}
}

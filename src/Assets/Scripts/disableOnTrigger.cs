/*
 * Deactivates this object 0.1 seconds after the runner enters its trigger. The this != null check
 * skips deactivation if the component was destroyed during the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class disableOnTrigger : MonoBehaviour
{
	IEnumerator triggerReaction(){
		yield return new WaitForSeconds (0.1f);
		if (this != null) {
			transform.gameObject.SetActive (false);
		}
		yield return null;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
		{
			StartCoroutine (triggerReaction ());
		}
	}
}

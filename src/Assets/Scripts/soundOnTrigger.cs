/*
 * Plays soundEffectString through MasterAudio when the runner enters this trigger, using the same
 * 0.1 second flag as soundOnCollision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class soundOnTrigger : MonoBehaviour
{
	public string soundEffectString = "crash_TR";
	private bool reactionStarted;

	IEnumerator triggerReaction(){
		if (!reactionStarted) {
			reactionStarted = true;
			MasterAudio.PlaySoundAndForget (soundEffectString);
		}
		// Each entry's coroutine clears the flag 0.1 seconds after it started.
		yield return new WaitForSeconds (0.1f);
		reactionStarted = false;
		yield return null;
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
		{
			StartCoroutine (triggerReaction());
		}
	}
}

/*
 * Activates matchingParticleTriggerSystem when the runner enters and deactivates it after
 * secondsToPlayFor seconds. isPlaying blocks re-triggering until then. Start logs an error naming
 * this object when no system is assigned, and entries then do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class particleTriggerScript : MonoBehaviour {

	public int secondsToPlayFor = 20;
	bool isPlaying;
	public GameObject matchingParticleTriggerSystem;

	// Use this for initialization
	void Start () {
		if (matchingParticleTriggerSystem == null) {
			Debug.LogError ("TR Particle Trigger Cube has no matching particle trigger system set: " + name);
		}
	}

	void OnTriggerEnter(Collider other){
		Debug.Log ("trigger enter");
		if (!isPlaying) {
			if (other.gameObject.layer == LayerMask.NameToLayer ("Runner")) {
				Debug.Log ("hit runner");
				if (matchingParticleTriggerSystem != null) {
					Debug.Log ("matching trigger system isnt nil. playing");
					isPlaying = true;
					StartCoroutine (startCountdownToStopParticleSystem ());
					matchingParticleTriggerSystem.SetActive (true);
				}
			}
		}
	}

	IEnumerator startCountdownToStopParticleSystem(){
		// The int converts to float seconds; the wait uses scaled time.
		yield return new WaitForSeconds (secondsToPlayFor);
		matchingParticleTriggerSystem.SetActive (false);
		isPlaying = false;
		yield return null;
	}
}

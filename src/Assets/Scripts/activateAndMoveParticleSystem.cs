/*
 * When the runner enters, finds the scene object named chosenParticleSystem, moves it to this
 * trigger's position and plays its ParticleSystem. With reEnableAfterTime set, the trigger rearms
 * after one second; otherwise it fires once. An empty name makes the trigger do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class activateAndMoveParticleSystem : MonoBehaviour {

	public string chosenParticleSystem;
	private GameObject chosenParticleSystemObject;
	private bool reactionStarted;
	public bool reEnableAfterTime = false;
	IEnumerator triggerReaction(){
		if (!reactionStarted && chosenParticleSystem != string.Empty) {
			reactionStarted = true;
			// GameObject.Find returns only active objects, so the named system must be active in
			// the scene.
			chosenParticleSystemObject = GameObject.Find (chosenParticleSystem);
			if(chosenParticleSystemObject != null){
				chosenParticleSystemObject.transform.position = transform.position;
				chosenParticleSystemObject.GetComponent<ParticleSystem> ().Play();
			}
			if(reEnableAfterTime){
				yield return new WaitForSeconds (1f);
				reactionStarted = false;
			}
			yield return null;
		}
	}	

	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer ("Runner") && !reactionStarted) {
			StartCoroutine(triggerReaction());
		}
	}
}

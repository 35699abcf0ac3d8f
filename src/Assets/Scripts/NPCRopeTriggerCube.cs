/*
 * When the runner enters, turns on rope drawing in targetNPCGameObject's NPCRope and makes every
 * child Rigidbody non-kinematic so physics moves it. It then destroys the NPC one second later.
 * Nothing happens if the target or its NPCRope is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCRopeTriggerCube : MonoBehaviour {

	public GameObject targetNPCGameObject;
	private NPCRope NPCRope;
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer ("Runner") && this != null && targetNPCGameObject != null) {
			NPCRope = targetNPCGameObject.GetComponent<NPCRope> ();
			if (NPCRope != null) {
				NPCRope.drawRope = true;
				Rigidbody[] rbsInChildren = targetNPCGameObject.GetComponentsInChildren<Rigidbody>();
				foreach(Rigidbody rb in rbsInChildren){
					rb.isKinematic = false;
				}
				StartCoroutine (removeNPC ());
			}
		}
	}

	IEnumerator removeNPC(){
		yield return new WaitForSeconds(1);
		Destroy (targetNPCGameObject);
		yield return null;
	}
}

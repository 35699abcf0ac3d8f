/*
 * On the runner's entry, hands the parent object to physics by clearing isKinematic on every
 * Rigidbody under it. When enableLockPositionScript is on, it first sets locked on the
 * LockToCharacterPositionScript found under the parent. reactionStarted is never reset, so this
 * runs once per instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class OtherGameObjectRigidBodyEnableScript : MonoBehaviour {

	private GameObject parentGameObject;
	private bool reactionStarted;
	LockToCharacterPositionScript chosenLockToCharacterPositionScript;
	public bool enableLockPositionScript = true;
	IEnumerator triggerReaction(){
		if (!reactionStarted) {
			reactionStarted = true;
			parentGameObject = transform.parent.gameObject;
			if(parentGameObject != null){
				if(enableLockPositionScript){
					// With enableLockPositionScript on, a LockToCharacterPositionScript must exist
					// on the parent or one of its children, because its result is used without a
					// check.
					chosenLockToCharacterPositionScript = parentGameObject.GetComponentInChildren<LockToCharacterPositionScript> ();
					chosenLockToCharacterPositionScript.locked = true;
				}
				Debug.Log("dropping object");
				Rigidbody[] rbsInChildren = parentGameObject.GetComponentsInChildren<Rigidbody>();
				if(rbsInChildren != null){
					foreach(Rigidbody rb in rbsInChildren){
						rb.isKinematic = false;
					}
				}
			}
		}
		yield return null;
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer ("Runner")) {
			StartCoroutine(triggerReaction());
		}
	}
}

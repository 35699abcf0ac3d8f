/*
 * Forwards a runner entering this trigger to the customNPCCoinCollectControllerScript on the
 * parent object by calling startReaction. It does nothing if the parent has no such controller.
 */
using UnityEngine;

public class customNPCCoinCollectTriggerScript : MonoBehaviour {
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer ("Runner")) {
			GameObject parentGameObject = transform.parent.gameObject;
			if(parentGameObject != null){
				customNPCCoinCollectControllerScript customNPCCoinCollectControllerScriptInstance = parentGameObject.GetComponent<customNPCCoinCollectControllerScript>();
				if(customNPCCoinCollectControllerScriptInstance != null){
					customNPCCoinCollectControllerScriptInstance.startReaction();
				}
			}
		}
	}
}

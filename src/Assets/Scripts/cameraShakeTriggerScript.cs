/*
 * Shakes the main camera once, when the runner enters the trigger or collides with this object. It
 * sets cameraStopped on the CameraController, waits delaySeconds and optionally plays an explosion
 * sound. It then jitters the camera's x and y around its current position for duration seconds and
 * puts it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class cameraShakeTriggerScript : MonoBehaviour {

	public float delaySeconds;
	public float duration;
	float x;
	float y;
	float percentComplete;
	float damper;
	private bool reactionStarted;
	GameObject mainCamera;
	CameraController cameraControllerScript;
	public float magnitude = 1f;
	public bool playExplosionNoiseOnShake;
	// Use this for initialization
	void Start () {
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		cameraControllerScript = mainCamera.GetComponent<CameraController> ();
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer("Runner")) {
			StartCoroutine(Shake());
		}
    }

	void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.layer ==LayerMask.NameToLayer("Runner")) {
 			StartCoroutine(Shake());
        }
    }

	IEnumerator Shake () {
		if (!reactionStarted) {
			reactionStarted = true;
			cameraControllerScript.cameraStopped = true;
			yield return new WaitForSeconds(delaySeconds);
			if(playExplosionNoiseOnShake){
				MasterAudio.PlaySoundAndForget ("explosion_TR");
			}
			float elapsed = 0.0f;
			// Read after the delay, so the shake centres on wherever the camera is then, and the
			// camera returns there afterwards.
			Vector3 originalCamPos = Camera.main.transform.position;

			while (elapsed < duration) {

				elapsed += Time.deltaTime;          

				percentComplete = elapsed / duration;         
				// damper stays 1 for the first 75% of the duration, then falls linearly to 0. At
				// percentComplete 0.5 the clamp gives 0, so damper is 1; at 0.875 the clamp gives
				// 0.5, so damper is 0.5; at 1 damper is 0.
				damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

				// map value to [-1, 1]
				x = Random.value * 2.0f - 1.0f;
				y = Random.value * 2.0f - 1.0f;
				// Each frame's offset lies within plus or minus magnitude times damper on each
				// axis; z is never changed.
				x *= magnitude * damper;
				y *= magnitude * damper;

				Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

				yield return null;
			}
			Camera.main.transform.position = originalCamPos;
		}
		yield return null;
	}
}

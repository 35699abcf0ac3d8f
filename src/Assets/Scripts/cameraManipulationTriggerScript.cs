/*
 * On the runner's first entry, asks the scene's cameraManagerScript to switch to the close player
 * camera. If releaseCameraAfterTime is set, it switches back to the main camera after
 * releaseAfterSeconds. The manager is looked up by object name on Start, OnEnable and each
 * GetGameReferences event. reactionStarted is never cleared, so each instance fires once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class cameraManipulationTriggerScript : MonoBehaviour {
	public bool releaseCameraAfterTime;
	public float releaseAfterSeconds;
	private GameObject MainCamera;
	private GameObject GameEventManagerObject;

	private GameEventManager GameEventManager;
	private bool reactionStarted;
	private GameObject CameraManager;
	private cameraManagerScript cameraManagerScript;

	void Start()
	{
		GetGameReferences();
		GameEventManager.GetGameReferences += GetGameReferences;
	}

	/// <summary>
	/// Requires objects named GameEventManager and CameraManager. The this != null guard skips
	/// destroyed instances that are still subscribed to the event.
	/// </summary>
	void GetGameReferences()
	{
		if (this != null)
		{
			GameEventManagerObject = GameObject.Find("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
			CameraManager = GameObject.Find("CameraManager");
			cameraManagerScript = CameraManager.GetComponent<cameraManagerScript> ();
		}
	}
	void OnEnable()
	{
		GetGameReferences();
	}

	IEnumerator TriggerReaction(){
		if (!reactionStarted) {
			reactionStarted = true;
			cameraManagerScript.setClosePlayerCameraActive();
			if(releaseCameraAfterTime){
				yield return new WaitForSeconds(releaseAfterSeconds);
				cameraManagerScript.setMainCameraActive();
			}
		}
		yield return null;
	}	

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
		{
			StartCoroutine(TriggerReaction());
		}
	}
}

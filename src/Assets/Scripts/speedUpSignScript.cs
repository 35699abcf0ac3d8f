/*
 * Reacts once to the object tagged CharacterRoot entering this trigger. If the sign panel is
 * active, it swaps in the hit material and plays the shared SpeedUpSignParticleSystem at the
 * panel. It also spins the panel a full turn over 0.3 seconds and plays a speed-up sound. Start
 * records the panel's resting rotation and applies the neutral material. Both materials are loaded
 * from Resources in GetGameReferences, which also reruns on each GetGameReferences event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class speedUpSignScript : MonoBehaviour {

	private GameObject CharacterRoot;
	private GameObject CurrentPlayer;
	private GameObject mainSceneObject;
	private mainSceneScript mainSceneScript;
	private Transform preciseCheckpointCube;
	private bool alreadyUsed;
	private GameObject GameEventManagerObject;

	private GameEventManager GameEventManager;
	private Material signPanelMat;
	private Quaternion originalRotation;
	private GameObject signPanelGameObject;
	private GameObject LevelManager;
	private LevelManagerScript LevelManagerScript;
	private Material speedUpPanelHitMaterial;
	private Material neutralSignPanelMaterial;
	private GameObject SpeedUpSignParticleSystem;
	private GameObject MasterAudioGO;

	// Use this for initialization
	void Start () {
		GetGameReferences();
		GameEventManager.GetGameReferences += GetGameReferences;
		// Must follow GetGameReferences, which finds the panel at child path sign/panel. spinSign
		// snaps back to this stored rotation.
		originalRotation = signPanelGameObject.transform.localRotation;
		signPanelGameObject.GetComponent<Renderer> ().material = neutralSignPanelMaterial;

	}

	void GetGameReferences()
	{
		if (this != null)
		{
			GameEventManagerObject = GameObject.Find("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
			CurrentPlayer = GameObject.FindGameObjectWithTag ("CurrentPlayer");
			// Requires an object tagged CurrentPlayer to exist at lookup time.
			CharacterRoot = CurrentPlayer.findDeepChildWithTag ("CharacterRoot");
			signPanelGameObject = transform.Find ("sign").Find ("panel").gameObject;
			signPanelMat = signPanelGameObject.GetComponent<MeshRenderer> ().material;
			// Resources.Load returns null when no asset matches the path, and the as cast gives
			// null for a non-material.
			speedUpPanelHitMaterial = Resources.Load("Materials/speedUpPanelHitMaterial", typeof(Material)) as Material;
			neutralSignPanelMaterial = Resources.Load("Materials/speedUpPanelMaterial", typeof(Material)) as Material;
			SpeedUpSignParticleSystem = GameObject.Find ("SpeedUpSignParticleSystem");
			MasterAudioGO = GameObject.Find ("MasterAudio");
		}
	}

	void OnTriggerEnter(Collider other){
		// Matches by tag, not layer. alreadyUsed is set even when the panel is inactive, so an
		// inactive sign is used up with no effect.
		if (other.gameObject.tag == "CharacterRoot" && !alreadyUsed) {
			alreadyUsed = true;
			if (signPanelGameObject.activeInHierarchy) {
				signPanelGameObject.GetComponent<Renderer> ().material = speedUpPanelHitMaterial;
				SpeedUpSignParticleSystem.transform.position = signPanelGameObject.transform.position;
				SpeedUpSignParticleSystem.GetComponent<ParticleSystem> ().Play ();
				StartCoroutine (spinSign ());
				MasterAudio.PlaySoundAndForget ("speedup_TR");
			}
		}
	}

	IEnumerator spinSign(){
		float elapsedTime = 0f;
		float seconds = 0.3f;
		float angle = 360f;
		Vector3 originalPosition = signPanelGameObject.transform.position;
		while (elapsedTime < seconds) {
			// Turns 360 * deltaTime / 0.3 degrees per frame about the world up axis through the
			// panel's starting position. At 60 fps that is 20 degrees a frame for about 18 frames.
			signPanelGameObject.transform.RotateAround (originalPosition, Vector3.up, angle * Time.deltaTime / seconds);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// The last frame can overshoot a full turn, so the rotation is reset to the stored value.
		signPanelGameObject.transform.localRotation = originalRotation;
	}
}

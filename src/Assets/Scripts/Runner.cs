/*
 * Controls the player's ragdoll character across a run. Start looks up scene objects, records each
 * limb's local pose and joints in name-keyed dictionaries, and subscribes to the game event
 * manager's events. It then hides and freezes the character and disables itself until GameStart
 * turns them back on. Each frame, Update moves the camera marker, ceiling cube, particle root and
 * audio object along with the root body, blinks the off-screen markers, applies jumps, and calls
 * KillPlayer below a height. resetCharacterOrientation restores the recorded pose and leaves the
 * limbs kinematic until restartCharacterLimbs releases them; coroutines run the shield bubble,
 * colour flashing and bump-sound limiting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class Runner : MonoBehaviour
{
	/// <summary>
	/// Ring buffer of recent root heights, written by monitorChangeInY; currentYArrayValue is the
	/// next slot to overwrite and wraps to 0 after the last slot.
	/// </summary>
	float[] recentYValues;
	int currentYArrayValue;
	/// <summary>
	/// Sum of absolute differences between neighbouring buffer slots in array order, so one pair
	/// compares the newest height with the oldest.
	/// </summary>
	public float recentChangeInY;
	/// <summary>
	/// Public and set true from outside; Update only clears it after a jump, so each contact allows
	/// one jump.
	/// </summary>
	public bool torsoColliderTouchingSomething;
	int boosts;

	GameObject CharacterRoot;
	GameObject CharacterPelvis;
	GameObject CurrentPlayer;
	GameObject MobileDeviceManager;
	Rigidbody runnerRB;
	Rigidbody pelvisRB;
	Rigidbody currentLimbRB;
	MobileDevice MobileDeviceScript;
	GameObject GameEventManagerObject;
	GameEventManager GameEventManager;
	GameObject GUIManagerObject;
	GUIManager GUIManager;
	GameObject DebugManager;
	DebugScript DebugScript;
	GameObject PlayerCameraMarker;
	GameObject MainCamera;
	CameraController CameraControllerScript;
	GameObject CeilingStopCube;
	GameObject LowerGuidelineCube;
	GameObject HigherGuidelineCube;
	/// <summary>
	/// Taken once in Start from the guideline cubes; GetGameReferences finds the cubes again but
	/// does not update these heights.
	/// </summary>
	float offScreenBottomY;
	float offScreenTopY;
	GameObject OffscreenMarkerBottom;
	GameObject OffscreenMarkerTop;
	MeshRenderer OffscreenMarkerBottomCube1MeshRenderer;
	MeshRenderer OffscreenMarkerBottomCube2MeshRenderer;
	MeshRenderer OffscreenMarkerTopCube1MeshRenderer;
	MeshRenderer OffscreenMarkerTopCube2MeshRenderer;
	GameObject launcherShieldBubble;
	GameObject mainSceneObject;
	mainSceneScript mainSceneScript;

	/// <summary>
	/// Applied with ForceMode.VelocityChange, so it adds 40 units per second of upward speed
	/// whatever the mass.
	/// </summary>
	public Vector3 jumpVelocity = new Vector3 (0f, 40, 0);
	public Quaternion characterStartingRotation;
	/// <summary>
	/// Every pose and joint dictionary is keyed by GameObject name, so limbs that share a name
	/// overwrite one another, and the last one visited wins.
	/// </summary>
	Dictionary<string, Vector3> limbsDict;
	Dictionary<string, Vector3> jointsPositionDict;
	Dictionary<string, Quaternion> jointsRotationDict;
	Dictionary<string, Vector3> jointsPositionRBDict;
	Dictionary<string, Quaternion> jointsRotationRBDict;
	/// <summary>
	/// Holds the joint to copy from on reset; after each reset it points at the new copy, because
	/// the old component is destroyed.
	/// </summary>
	Dictionary<string, CharacterJoint> jointsStorageDict;
	Dictionary<string, string> connectedBodyNameDict;

	CharacterJoint currentCharJoint;
	public bool flashingColorsPlayerRoutineRunning;
	Material originalRunnerMat;
	public float gameOverY = -30f;

	GameObject ParticleSystems;
	public GameObject LauncherTravelParticleSystem;

	CharacterInformationScript CharacterInformationScript;

	/// <summary>
	/// Filled on the first flash, keyed by renderer name; renderer.material returns that renderer's
	/// own instance, so editing these entries recolours the character.
	/// </summary>
	Dictionary<string, Material> originalMaterialsDict;
	Dictionary<string, Texture> originalTexturesDict;

	GameObject MasterAudioGO;

	bool bumpNoisePlayedRecently;
	bool crashNoisePlayedRecently;
	float bumpVolume;
	int bumpTests;
	int crashTests;

	Vector3 recentlyCollidedObjectPoint = Vector3.zero;
	Vector3 lastBumpPosition;
	Vector3 lastCrashPosition;
	public bool playingLauncherMusic;

	/// <summary>
	/// Sets the length of the Y buffer when Start allocates it; changing it after Start does not
	/// resize the array.
	/// </summary>
	int numberOfYValuesStored = 5;

	MasterAudio.Playlist testPl;

	GameObject RunnerBumpCollisionParticleSystemGameObject;
	ParticleSystem RunnerBumpCollisionParticleSystem;

	// Use this for initialization
	void Start () {
		// Must run first, because everything below reads the cached references.
		GetGameReferences ();
		characterStartingRotation = transform.rotation;

		offScreenBottomY = LowerGuidelineCube.transform.position.y;
		offScreenTopY = HigherGuidelineCube.transform.position.y;

		boosts = 0;

		// GetGameReferences is also subscribed, so the event manager can make this component look
		// up its scene objects again.
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
		GameEventManager.GetGameReferences += GetGameReferences;
		GameEventManager.GameExitOrRestart += GameExitOrRestart;
		GameEventManager.GameFinish += GameFinish;

		// Hidden renderer, kinematic root and disabled component keep the character inert until
		// GameStart reverses all three.
		GetComponent<Renderer> ().enabled = false;
		runnerRB.GetComponent<Rigidbody> ().isKinematic = true;
		enabled = false;

		if (DebugScript.startAtSetHeight) {
			Debug.Log ("Setting to set height of 5 via Debug");
			CurrentPlayer.transform.position = new Vector3 (CurrentPlayer.transform.position.x, 5, 0);
		}

		// Applied after the debug height, so a non-zero override wins over the debug value of 5;
		// zero means no override.
		if (CharacterInformationScript.overrideStartingY != 0) {
			CurrentPlayer.transform.position = new Vector3 (CurrentPlayer.transform.position.x, CharacterInformationScript.overrideStartingY, 0);
		}

		// Centres the shrunk ceiling cube on the player's x; from then on, Update keeps it
		// following the root.
		if (!DebugScript.leaveCeilingStopCubeEnormous) {
			CeilingStopCube.transform.localScale = new Vector3 (30f, 30f, 30f);
			CeilingStopCube.transform.position = new Vector3 (CurrentPlayer.transform.position.x, CeilingStopCube.transform.position.y, CeilingStopCube.transform.position.z);
		}

		OffscreenMarkerBottom.transform.position = new Vector3 (CurrentPlayer.transform.position.x, OffscreenMarkerBottom.transform.position.y, OffscreenMarkerBottom.transform.position.z);

		recentYValues = new float[numberOfYValuesStored];
		for (int i = 0; i < numberOfYValuesStored; i++) {
			recentYValues [i] = 0;
		}

		limbsDict = new Dictionary<string, Vector3> ();
		jointsPositionDict = new Dictionary<string, Vector3> ();
		jointsRotationDict = new Dictionary<string, Quaternion> ();
		jointsPositionRBDict = new Dictionary<string, Vector3> ();
		jointsRotationRBDict = new Dictionary<string, Quaternion> ();
		jointsStorageDict = new Dictionary<string, CharacterJoint> ();
		connectedBodyNameDict = new Dictionary<string, string> ();

		// Starts at the player's first child, so the player transform itself is not recorded.
		recursivelyFindChildrenAndAddToDictionary (CurrentPlayer.transform.GetChild(0));

		originalRunnerMat = CharacterPelvis.GetComponent<MeshRenderer> ().material;

		originalMaterialsDict = new Dictionary<string, Material> ();
		originalTexturesDict = new Dictionary<string, Texture> ();
	
		// Must come after the material dictionaries are created, because it iterates them; while
		// they are empty, it only clears the flash flag.
		EndCharacterColoursFlashing ();

		if (playingLauncherMusic) {
			endLauncherMusic ();
		}

	}

	/// <summary>
	/// Only clears the flag and plays the exit sound when main-game input is allowed; it does not
	/// stop any music itself.
	/// </summary>
	public void endLauncherMusic() {
		if (playingLauncherMusic) {
			playingLauncherMusic = false;
			if (mainSceneScript != null && mainSceneScript.AllowMainGameInput) {
				MasterAudio.PlaySoundAndForget ("launcherExit_TR",1f);
			}
		}
	}
	/// <summary>
	/// Fades launcherMusic over 2 seconds while the character's playlist starts at once, then
	/// hard-stops any launcherMusic still playing after 2.1 seconds.
	/// </summary>
	public IEnumerator transitionLauncherMusic() {

		playingLauncherMusic = false;

		float fadeOutTime = 2f;
		MasterAudio.FadeOutAllOfSound ("launcherMusic", fadeOutTime);
		MasterAudio.StopAllPlaylists ();
		MasterAudio.StartPlaylist (CharacterInformationScript.audioPlaylistName);

		yield return new WaitForSeconds (fadeOutTime + 0.1f);
		MasterAudio.StopAllOfSound ("launcherMusic");
		yield return null;
	}

	public void GetGameReferences() {
		// Unity's overloaded null check is false once this component is destroyed, so a call
		// through a stale event subscription does nothing.
		if (this != null) {
			// Scene lookups by name or tag; an object that isn't found makes the following
			// GetComponent call throw, except for the guarded CurrentPlayer and bump particle
			// lookups.
			MainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
			CameraControllerScript = MainCamera.GetComponent<CameraController> ();
			mainSceneObject = GameObject.Find ("mainSceneObject");
			mainSceneScript = mainSceneObject.GetComponent<mainSceneScript> ();
			DebugManager = GameObject.Find ("DebugManager");
			LowerGuidelineCube = GameObject.Find ("LowerGuidelineCube");
			HigherGuidelineCube = GameObject.Find ("HigherGuidelineCube");
			DebugScript = DebugManager.GetComponent<DebugScript> ();
			GameEventManagerObject = GameObject.Find ("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager> ();
			GUIManagerObject = GameObject.Find ("GUIManager");
			GUIManager = GUIManagerObject.GetComponent<GUIManager> ();
			CurrentPlayer = GameObject.FindWithTag ("CurrentPlayer");
			CharacterRoot = CurrentPlayer.findDeepChildWithTag ("CharacterRoot");
			CharacterPelvis = CurrentPlayer.findDeepChildWithTag ("CharacterPelvis");
			pelvisRB = CharacterPelvis.GetComponent<Rigidbody> ();
			CeilingStopCube = GameObject.Find ("CeilingStopCube");
			runnerRB = CharacterRoot.GetComponent<Rigidbody> ();
			MobileDeviceManager = GameObject.Find ("MobileDeviceManager");
			MobileDeviceScript = MobileDeviceManager.GetComponent<MobileDevice> ();
			PlayerCameraMarker = GameObject.FindGameObjectWithTag ("PlayerCameraMarker");
			ParticleSystems = GameObject.Find ("ParticleSystems");
			LauncherTravelParticleSystem = GameObject.Find ("LauncherTravelParticleSystem");

			OffscreenMarkerBottom = GameObject.Find ("OffscreenMarkerBottom");
			OffscreenMarkerBottomCube1MeshRenderer = GameObject.Find("OffscreenMarkerBottomCube1").GetComponent<MeshRenderer>(); 
			OffscreenMarkerBottomCube2MeshRenderer = GameObject.Find("OffscreenMarkerBottomCube2").GetComponent<MeshRenderer>();
			OffscreenMarkerTop = GameObject.Find ("OffscreenMarkerTop");
			OffscreenMarkerTopCube1MeshRenderer = GameObject.Find("OffscreenMarkerTopCube1").GetComponent<MeshRenderer>(); 
			OffscreenMarkerTopCube2MeshRenderer = GameObject.Find("OffscreenMarkerTopCube2").GetComponent<MeshRenderer>();
			launcherShieldBubble = GameObject.FindGameObjectWithTag ("launcherShieldBubble");

			if (CurrentPlayer != null) {
				CharacterInformationScript = CurrentPlayer.GetComponent<CharacterInformationScript> ();
			}
			MasterAudioGO = GameObject.Find("MasterAudio");

			RunnerBumpCollisionParticleSystemGameObject = GameObject.Find ("RunnerBumpCollisionParticleSystem");

			if (RunnerBumpCollisionParticleSystemGameObject != null) {
				RunnerBumpCollisionParticleSystem = RunnerBumpCollisionParticleSystemGameObject.GetComponent<ParticleSystem> ();
			}
		}

	}

	// Update is called once per frame
	void Update () {
		// The camera marker tracks the root, shifted on x by the scene's offset.
		PlayerCameraMarker.transform.position = new Vector3 (CharacterRoot.transform.position.x + mainSceneScript.PlayerCameraMarkerOffset, 
			CharacterRoot.transform.position.y, CharacterRoot.transform.position.z);

		// Time.time % .2 < .1 is true for the first half of each 0.2-second period, so markers
		// blink five times a second; for example, with the guideline at -4, the bottom marker
		// shows only while the root is below -7.
		if (CharacterRoot.transform.position.y < offScreenBottomY - 3 && Time.time % .2 < .1) {
			OffscreenMarkerBottom.transform.position = new Vector3 (CharacterRoot.transform.position.x, OffscreenMarkerBottom.transform.position.y, OffscreenMarkerBottom.transform.position.z);
			OffscreenMarkerBottomCube1MeshRenderer.enabled = true;
			OffscreenMarkerBottomCube2MeshRenderer.enabled = true;

		} else if (CharacterRoot.transform.position.y > offScreenTopY + .5 && Time.time % .2 < .1) {

		} else {
			OffscreenMarkerBottomCube1MeshRenderer.enabled = false;
			OffscreenMarkerBottomCube2MeshRenderer.enabled = false;
			OffscreenMarkerTopCube1MeshRenderer.enabled = false;
			OffscreenMarkerTopCube2MeshRenderer.enabled = false;
		}

		// Hides all markers while the kill routine runs, overriding the blink logic above.
		if (mainSceneScript.killPlayerSubroutineAlreadyRunning) {
			OffscreenMarkerBottomCube1MeshRenderer.enabled = false;
			OffscreenMarkerBottomCube2MeshRenderer.enabled = false;
			OffscreenMarkerTopCube1MeshRenderer.enabled = false;
			OffscreenMarkerTopCube2MeshRenderer.enabled = false;
		}
		if (torsoColliderTouchingSomething) {

			if (Input.GetButtonDown ("Jump") || MobileDeviceScript.DeviceShaking) {

				// Fetched again from the current root, because GameStart may have replaced
				// CharacterRoot.
				runnerRB = CharacterRoot.GetComponent<Rigidbody> ();
				runnerRB.AddForce (jumpVelocity, ForceMode.VelocityChange);
				torsoColliderTouchingSomething = false;

			}
		}

		// Checked every frame; with the default of -30, any root height below -30 triggers
		// KillPlayer.
		if (CharacterRoot.transform.position.y < gameOverY) {
			mainSceneScript.KillPlayer (1);
		}

		CeilingStopCube.transform.position = new Vector3 (CharacterRoot.transform.position.x, CeilingStopCube.transform.position.y, CeilingStopCube.transform.position.z);

		ParticleSystems.transform.position = CharacterRoot.transform.position;
		// Moves the MasterAudio object with the root when it exists.
		if (MasterAudioGO != null) {
			MasterAudioGO.transform.position = CharacterRoot.transform.position;	
		}
	}

	/// <summary>
	/// Visits children before their parent and records every transform's local position; for
	/// rigidbodies and joints, it also records local pose, the joint component and the connected
	/// body's name. A joint with no connected body makes the name read throw.
	/// </summary>
	void recursivelyFindChildrenAndAddToDictionary(Transform InputTransform) {

		if (InputTransform.childCount > 0) {
			foreach (Transform child in InputTransform) {
				recursivelyFindChildrenAndAddToDictionary (child);
			}
		}

		limbsDict[InputTransform.gameObject.name] = InputTransform.localPosition;

		currentLimbRB = null;
		currentLimbRB = InputTransform.GetComponent<Rigidbody>();

		CharacterJoint currentCharacterJoint = InputTransform.GetComponent<CharacterJoint>();

		if (currentCharacterJoint != null) {
			jointsStorageDict[InputTransform.gameObject.name] = currentCharacterJoint;
			// Stored by name so that a reset can find the connected body again after the joint is
			// replaced.
			connectedBodyNameDict[InputTransform.gameObject.name] = currentCharacterJoint.connectedBody.name;
		}

		if (currentLimbRB != null) {
			jointsPositionRBDict[InputTransform.gameObject.name] = currentLimbRB.transform.localPosition;
			jointsRotationRBDict[InputTransform.gameObject.name] = currentLimbRB.transform.localRotation;
		}

		currentCharJoint = null;
		currentCharJoint = InputTransform.gameObject.GetComponent<CharacterJoint>();

		if (currentCharJoint != null) {
			jointsPositionDict [InputTransform.gameObject.name] = currentCharJoint.transform.localPosition;
			jointsRotationDict [InputTransform.gameObject.name] = currentCharJoint.transform.localRotation;
		}

	}

	public void resetCharacterOrientation() { 
		// Slerp with t = 1 returns the target, so this just sets the starting rotation.
		CurrentPlayer.transform.rotation =	Quaternion.Slerp(CurrentPlayer.transform.rotation,characterStartingRotation,1);

		foreach(KeyValuePair<string, Vector3> kvp in limbsDict) {
			
			GameObject limb = CurrentPlayer.transform.FindDeepChild(kvp.Key).gameObject;

			limb.transform.localPosition = kvp.Value;

			// Identity by default; limbs with a rigidbody get their recorded rotation further
			// down.
			limb.transform.localRotation = Quaternion.identity;

			currentCharJoint = null;

			currentCharJoint = limb.GetComponent<CharacterJoint> ();

			if (currentCharJoint != null) {
				currentCharJoint.connectedBody = null;
				// Destroy takes effect at the end of the frame, so on the first reset, the stored
				// joint (this same component) can still be read for the copy below.
				Destroy (currentCharJoint);
				CharacterJoint storedJoint = jointsStorageDict [kvp.Key];


				if (storedJoint != null) {
					Debug.Log ("copying component " + kvp.Key);
					currentCharJoint = ComponentCopy.CopyComponent (jointsStorageDict [kvp.Key], limb);
					// Replaces the entry with the live copy, so the next reset copies from a
					// component that still exists.
					jointsStorageDict [kvp.Key] = currentCharJoint;
					GameObject connectedBodyGO = CurrentPlayer.transform.FindDeepChild (connectedBodyNameDict [kvp.Key]).gameObject;
					currentCharJoint.connectedBody = connectedBodyGO.GetComponent<Rigidbody> ();
					currentCharJoint.projectionAngle = 123;
				}
			}

			currentLimbRB = null;
			currentLimbRB = limb.GetComponent<Rigidbody>();
			if (currentLimbRB != null) {
				currentLimbRB.angularVelocity = Vector3.zero;
				currentLimbRB.velocity = Vector3.zero;
				// Limbs stay kinematic and asleep until restartCharacterLimbs sets isKinematic
				// back to false.
				currentLimbRB.isKinematic = true;
				currentLimbRB.transform.localPosition = jointsPositionRBDict [kvp.Key];
				currentLimbRB.transform.localRotation = 
					Quaternion.Slerp (
						currentLimbRB.transform.localRotation,
						jointsRotationRBDict [kvp.Key], 1f);
				currentLimbRB.Sleep ();
			}
		}

	}

	/// <summary>
	/// Counterpart to resetCharacterOrientation; it only changes kinematic state and leaves pose
	/// and velocity alone.
	/// </summary>
	public void restartCharacterLimbs() {
		foreach(KeyValuePair<string, Vector3> kvp in limbsDict) {

			GameObject limb = CurrentPlayer.transform.FindDeepChild(kvp.Key).gameObject;
			currentLimbRB = limb.GetComponent<Rigidbody>();

			if (currentLimbRB != null) {
				currentLimbRB.isKinematic = false;
			}
		}
	}
	void GameStart() {
		boosts = 0;
		Time.timeScale = 1f;
		GUIManager.SetLivesText (mainSceneScript.livesLeft);
		GetComponent<Renderer> ().enabled = true;
		// Finds the player and root again by tag, so a different tagged player is picked up; the
		// pelvis and other cached references are not refreshed here.
		CurrentPlayer = GameObject.FindWithTag ("CurrentPlayer");
		CharacterRoot = CurrentPlayer.findDeepChildWithTag ("CharacterRoot");
		Rigidbody currentPlayerRB = CharacterRoot.GetComponent<Rigidbody>();
		currentPlayerRB.GetComponent<Rigidbody> ().isKinematic = false;
		enabled = true;
	}

	void GameOver() {
		if (this != null) {
		}
	}

	/// <summary>
	/// Stops any flash and launcher music before stopping every playlist.
	/// </summary>
	void GameExitOrRestart() {
		EndCharacterColoursFlashing ();
		if (playingLauncherMusic) {
			endLauncherMusic ();
		}
		MasterAudio.StopAllPlaylists ();
	}

	void GameFinish() {
		if (playingLauncherMusic) {
			endLauncherMusic ();
		}
		MasterAudio.StopAllPlaylists ();
	}
		
	/// <summary>
	/// Example: a buffer of [1, 2, 4, 3, 3] gives 1 + 2 + 1 + 0 = 4.
	/// </summary>
	void monitorChangeInY() {

		if (this != null) {

			recentYValues [currentYArrayValue] = CharacterRoot.transform.position.y;

			currentYArrayValue++;
			if (currentYArrayValue > numberOfYValuesStored - 1) {
				currentYArrayValue = 0;
			}

			recentChangeInY = 0;
			for (int i = 0; i < numberOfYValuesStored - 1; i++) {
				recentChangeInY += Mathf.Abs (recentYValues [i + 1] - recentYValues [i]);
			}
		}

	}
		
	/// <summary>
	/// Keeps the bubble on the root's x and y at z = -1 every frame for the given seconds, then
	/// hides it; disableLauncherShieldBubble can hide it sooner, but this loop keeps moving it.
	/// </summary>
	public IEnumerator enableLauncherShieldBubble (float disableInputForNumberSeconds) {
		float endTime = Time.time + disableInputForNumberSeconds;
		Vector3 bubblePosition = Vector3.zero;
		launcherShieldBubble.SetActive (true);

		while (Time.time < endTime) {
			bubblePosition.y = CharacterRoot.transform.position.y;
			bubblePosition.x = CharacterRoot.transform.position.x;
			bubblePosition.z = -1f;
			launcherShieldBubble.transform.position = bubblePosition;
			yield return null;
		}

		launcherShieldBubble.SetActive (false);
		yield return null;
	}

	public void disableLauncherShieldBubble() {
		launcherShieldBubble.SetActive (false);
	}

	/// <summary>
	/// The flag stops a second flash from starting while one runs. Each cycle lasts flashColor1Time
	/// + flashOriginalColorTime, and the loop runs while the total is at most flashSeconds. For
	/// example, with 1, 0.25 and 0.25, flashTime goes 0, 0.5, 1.0, giving three cycles, about 1.5
	/// seconds.
	/// </summary>
	public IEnumerator flashCharacterColour(Color color1, float flashSeconds, float flashColor1Time, float flashOriginalColorTime) {
		float flashTime = 0;
		if (this != null && !flashingColorsPlayerRoutineRunning) {
			
			flashingColorsPlayerRoutineRunning = true;

			Component[] MeshRenderers = CurrentPlayer.GetComponentsInChildren(typeof(MeshRenderer));

			if (MeshRenderers != null && flashingColorsPlayerRoutineRunning) {

				foreach (MeshRenderer renderer in MeshRenderers) {

					// Only the first renderer seen under each name has its material and texture
					// saved.
					if (!originalMaterialsDict.ContainsKey (renderer.name)) {
						originalMaterialsDict [renderer.name] = renderer.material;
						originalTexturesDict [renderer.name] = renderer.material.mainTexture;	
					}
				}
			}

			while (flashTime <= flashSeconds) {

				// Checked before each half-cycle, so EndCharacterColoursFlashing stops the
				// recolouring at once, though the loop keeps waiting until its time runs out.
				if (flashingColorsPlayerRoutineRunning && originalMaterialsDict != null && originalMaterialsDict.Count > 0) {
					foreach (KeyValuePair<string, Material> body in originalMaterialsDict) {
						body.Value.mainTexture = null;
						body.Value.color = color1;
					}
				}

				yield return new WaitForSeconds (flashColor1Time);

				if (flashingColorsPlayerRoutineRunning && originalMaterialsDict != null && originalMaterialsDict.Count > 0) {
					foreach (KeyValuePair<string, Material> body in originalMaterialsDict) {
						body.Value.mainTexture = originalTexturesDict[body.Key];
						body.Value.color = Color.white;
					}
				}

				flashTime += (flashColor1Time + flashOriginalColorTime);

				yield return new WaitForSeconds (flashOriginalColorTime);

			}

			EndCharacterColoursFlashing ();
			yield return null;

		}
		yield return null;
	}

	/// <summary>
	/// Clearing the flag also stops any running flash from recolouring; then every saved material
	/// gets back its texture and a white tint.
	/// </summary>
	public void EndCharacterColoursFlashing() {
		flashingColorsPlayerRoutineRunning = false;
		if (this != null) {
			foreach (KeyValuePair<string, Material> body in originalMaterialsDict) {
				body.Value.mainTexture = originalTexturesDict[body.Key];

				body.Value.color = Color.white;
			}
		}
	}

	public void playBumpNoiseIfNotAlready(Vector3 pointOfContact) {
		// While the gate is closed, new contacts are ignored and the contact point is not updated.
		if (!bumpNoisePlayedRecently) {
			recentlyCollidedObjectPoint = pointOfContact;
			StartCoroutine ("disableBumpNoisePlayedRecently");
		}
	}

	/// <summary>
	/// Sets the gate, plays the bump sound, then checks every 0.1 seconds for up to 70 checks
	/// (about 7 seconds). The gate reopens early once the root is more than 5 units from where the
	/// bump happened.
	/// </summary>
	IEnumerator disableBumpNoisePlayedRecently() {
		if (this != null) {
			bumpNoisePlayedRecently = true;
			MasterAudio.PlaySoundAndForget ("bump_TR",1f);
			bumpTests = 0;
			lastBumpPosition = CharacterRoot.transform.position;
			while (bumpNoisePlayedRecently && bumpTests < 70) {
				yield return new WaitForSeconds (.1f);
				if (Vector3.Distance (lastBumpPosition, CharacterRoot.transform.position) > 5f) {
					bumpNoisePlayedRecently = false;
				}
				bumpTests++;
			}
			// this is still like a distance cap, vs. a 'only one of this' kind of cap, but probably fine
			bumpNoisePlayedRecently = false;
		}
	}
}

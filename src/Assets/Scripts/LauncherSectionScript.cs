/*
 * When the runner enters this trigger, starts a timed launcher sequence. It sets
 * playingLauncherMusic on the runner, plays an entry sound and calls DestroyRope on the player's
 * SwingController. It then disables input and flashes the character white for
 * disableInputForNumberSeconds, and plays the runner's launcher travel particles. Scene references
 * are looked up on Start, on OnEnable and again each time GameEventManager raises
 * GetGameReferences. The cached camera, GUI manager and player components therefore follow the
 * current scene objects. reactionStarted blocks re-entry until the wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class LauncherSectionScript : MonoBehaviour
{
	private GameObject MainCamera;
	private CameraController CameraControllerScript;

	private GameObject GameEventManagerObject;

	private GameEventManager GameEventManager;

	private GameObject GUIManagerObject;

	private GUIManager GUIManager;

	/// <summary>
	/// Seconds that input stays disabled and the character flashes; also the time before this
	/// trigger can fire again.
	/// </summary>
	public float disableInputForNumberSeconds;

	private Vector3 originalCameraPosition;

	public string Reminder = "Remember, the disableInputForNumberSeconds variable should be set high so it doesnt stop blinking the no finger symbol before youve left the section on a slow run of the section, as the exit launcher cube will disable it on exit anyway. and remember to put in a launcher exit section cube to disable the blinking too.";

	private bool reactionStarted;
	private Vector3 velocity = Vector3.zero;

	private GameObject CurrentPlayer;
	private Runner RunnerScript;
	private float distCovered;
	private SwingController SwingControllerScript = null;

	void Start()
	{
		GetGameReferences();
		GameEventManager.GetGameReferences += GetGameReferences;
	}

	/// <summary>
	/// Re-finds the manager, camera, GUI and player objects by name or tag. The this != null check
	/// skips the work when a destroyed component is still subscribed to the event. The player
	/// components keep their previous values when no object is tagged CurrentPlayer.
	/// </summary>
	void GetGameReferences()
	{
		if (this != null)
		{
			GameEventManagerObject = GameObject.Find("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
			MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			CameraControllerScript = MainCamera.GetComponent<CameraController>();
			GUIManagerObject = GameObject.Find("GUIManager");
			GUIManager = GUIManagerObject.GetComponent<GUIManager>();
			// Captured at lookup time, so it holds wherever the camera was at the most recent
			// refresh.
			originalCameraPosition = MainCamera.transform.position;
			CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
			if(CurrentPlayer != null)
			{
				SwingControllerScript = CurrentPlayer.GetComponent<SwingController>();
				RunnerScript = CurrentPlayer.GetComponent<Runner>();
			}
		}
	}

	void OnEnable()
	{
		GetGameReferences();
	}

	IEnumerator LauncherSectionReaction()
	{
		if (!reactionStarted)
		{
			reactionStarted = true;
			RunnerScript.playingLauncherMusic = true;
			MasterAudio.PlaySoundAndForget("launcherEntry_TR");
			SwingControllerScript.DestroyRope();
			StartCoroutine(GUIManager.disableInputForTimePeriod(disableInputForNumberSeconds, true));
			StartCoroutine(RunnerScript.flashCharacterColour(Color.white, disableInputForNumberSeconds, 0.15f, 0.15f));
			RunnerScript.LauncherTravelParticleSystem.GetComponent<ParticleSystem>().Play();
			// The flag is cleared only after the same duration used for the input lock and
			// flashing, so a second entry during that window does nothing.
			yield return new WaitForSeconds(disableInputForNumberSeconds);
			reactionStarted = false;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
		{
			StartCoroutine(LauncherSectionReaction());
		}
	}
}

/*
 * Ends the course when the runner enters. It plays the game over sound, stops the playlist and
 * asks GameEventManager to load the scoring screen after timeToDelayScoringScreenLoadFor seconds.
 * It optionally kills the player after a delay and slows time. reactionStarted is never cleared,
 * so it fires once per instance. References are refreshed on Start, OnEnable and each
 * GetGameReferences event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class finishTriggerScript : MonoBehaviour
{
	public float timeToDelayScoringScreenLoadFor;
	public bool explodeCharacterAfterSetTime;
	public float explodeCharacterAfterSetTimeSeconds;
	public bool slowDownTime;
	public float slowDownTimeForSeconds;

	private bool reactionStarted;
	private GameObject CurrentPlayer;
	private GameObject GameEventManagerObject;

	private GameEventManager GameEventManager;
	private GameObject CharacterRoot;

	private GameObject mainSceneObject;
	private mainSceneScript mainSceneScript;

	void Start()
	{
		GetGameReferences();
		GameEventManager.GetGameReferences += GetGameReferences;
		// Logs an error when the parent is named corelevel, since a finish cube there would end a
		// run wherever that level is reused mid-course.
		if (gameObject.transform.parent.name == "corelevel") {
			Debug.LogError ("finish trigger cubes should not be in core level! if you reuse the level it will trigger end in middle of another course!");
		}
	}

	void GetGameReferences()
	{
		if (this != null)
		{
			GameEventManagerObject = GameObject.Find("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
			mainSceneObject = GameObject.Find ("mainSceneObject");
			mainSceneScript = mainSceneObject.GetComponent<mainSceneScript> ();
		}
	}

	void OnEnable()
	{
		GetGameReferences();
	}

	IEnumerator triggerReaction(){
		if (!reactionStarted) {
			reactionStarted = true;
			MasterAudio.PlaySoundAndForget ("game_over");
			MasterAudio.StopPlaylist ();
			GameEventManager.TriggerLoadScoringScreenAfterDelay (timeToDelayScoringScreenLoadFor, true);
			if(explodeCharacterAfterSetTime){
				StartCoroutine (explodeCharacterAfterSetTimeRoutine ());
			}
			if (slowDownTime) {
				StartCoroutine (slowDownTimeRoutine ());
			}
		}
		yield return null;
	}

	IEnumerator slowDownTimeRoutine(){
		// fixedDeltaTime is scaled by the same factor so that physics steps stay in step with the
		// slowed clock; for example 0.02 becomes 0.002.
		float slowDownFactor = 0.1f;
		float originalTimeScale = Time.timeScale;
		float originalFixedDeltaTime = Time.fixedDeltaTime;
		Time.timeScale = slowDownFactor;
		Time.fixedDeltaTime = originalFixedDeltaTime * Time.timeScale;
		// WaitForSeconds counts scaled time, so at 0.1 speed this wait lasts about ten times
		// slowDownTimeForSeconds in real time. Both values are then restored.
		yield return new WaitForSeconds (slowDownTimeForSeconds);
		Time.timeScale = originalTimeScale;
		Time.fixedDeltaTime = originalFixedDeltaTime;
	}

	IEnumerator explodeCharacterAfterSetTimeRoutine(){
		// This wait is also in scaled time, so it stretches while slowDownTimeRoutine has time
		// slowed.
		yield return new WaitForSeconds (explodeCharacterAfterSetTimeSeconds);
		mainSceneScript.KillPlayer (2);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer ("Runner")) {
			StartCoroutine (triggerReaction ());
		}
	}
}

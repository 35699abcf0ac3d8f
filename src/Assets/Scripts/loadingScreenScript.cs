/*
 * Holds the player on the loading screen for a configured total time, then loads the main scene.
 * Start subtracts the last measured main scene load time and the intro animation time from that
 * total, so a slower load means a shorter wait here. The coroutine plays a short progress bar
 * animation, waits out the remainder, records when loading began and loads the main scene
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using UnityEngine.UI;
using System;
using TMPro;

public class loadingScreenScript : MonoBehaviour
{
	GameObject PersistentGameObject;
	PersistentGameObjectScript PersistentGameObjectScript;
	persistedPlayerDataController ppdc;
	float timeElapsedOnLoadingScreen;
	ropeGameConstants rgc;
	public Text waitTimeTest;
	public GameObject progressBarContainer;
	public GameObject progressBar;
	public GameObject mainLogo;
	RectTransform mainLogoRect;
	private runtimeVariables runtimeVariables;

	float introAnimationTime = 0.2f;

	void Start ()
	{
		Time.timeScale = 1.0f;

		// The persistent object survives scene loads and is only created here when none tagged is
		// found, such as when this scene runs first.
		PersistentGameObject = GameObject.FindGameObjectWithTag ("PersistentGameObject");
		if (PersistentGameObject == null) {
			PersistentGameObject = Instantiate ((GameObject)Resources.Load ("PersistentObjects/PersistentGameObject"));
			DontDestroyOnLoad (PersistentGameObject);
		}
		PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript> ();
		runtimeVariables = PersistentGameObject.GetComponent<runtimeVariables> ();
		ppdc = PersistentGameObject.GetComponent<persistedPlayerDataController> ();
		mainLogoRect = mainLogo.GetComponent<RectTransform> ();
		timeElapsedOnLoadingScreen = 0;
		Debug.Log ("mainSceneLoadTime is currently" + ppdc.persistedPlayerData.mainSceneLoadTime);
		// On first run, or with the debug flag, the wait is 0.01 seconds, so the main scene is
		// reached almost at once.
		if (ropeGameConstants.loadAsFastAsPossibleDebug || ppdc.persistedPlayerData.firstRun) {
			Debug.Log ("its first run or rope game constants - loadAsFastAsPossible is turned on, so loading as fast as possible.");
			StartCoroutine (waitForTimeIfNecessaryThenLoadMainScene (.01f));
		} else {
			// The stored load time is capped at the total in the in-memory player data, so the
			// subtraction below cannot go far below zero.
			if (ppdc.persistedPlayerData.mainSceneLoadTime > ropeGameConstants.totalTimeToWaitOnLoadingScreen) {
				ppdc.persistedPlayerData.mainSceneLoadTime = ropeGameConstants.totalTimeToWaitOnLoadingScreen;
			}
			// For a total of 3 and a load time of 1.5 this gives 3 - 1.5 - 0.2 = 1.3 seconds; a
			// load time of 2.9 gives -0.1, which is raised to 0.1 below.
			float secondsToWait = ropeGameConstants.totalTimeToWaitOnLoadingScreen - ppdc.persistedPlayerData.mainSceneLoadTime - introAnimationTime;
			if (secondsToWait < .1f) {
				Debug.Log ("seconds to wait on loading screen is " + secondsToWait);
				secondsToWait = .1f;
			}
			Debug.Log ("seconds to wait is" + secondsToWait);
			StartCoroutine (waitForTimeIfNecessaryThenLoadMainScene (secondsToWait));
		}
	}

	IEnumerator waitForTimeIfNecessaryThenLoadMainScene (float secondsToWait)
	{
		GC.Collect();
		yield return null;
		if (ppdc.persistedPlayerData.timesScoringColumnsGeneratedToDate >= 1) {
			runtimeVariables.readyToAskForSDCardPermission = true;
		}
		yield return null;
		float timeElapsed = 0.0f;
		float totalPossibleWidth = progressBarContainer.GetComponent<RectTransform> ().rect.width;
		Vector3 startPosition = mainLogoRect.anchoredPosition;
		Vector3 endPosition = new Vector3 (0f, -50f, 0f);
		totalPossibleWidth *= 0.95f;
		RectTransform progressBarRect = progressBar.GetComponent<RectTransform> ();
		// During the 0.2 second intro the bar grows by 15 units per frame but stops short of 95%
		// of the container width, then it is set to exactly that width.
		while (timeElapsed < introAnimationTime) {
			timeElapsed += Time.deltaTime;
			if (progressBarRect.rect.width < totalPossibleWidth - 15f) {
				progressBarRect.sizeDelta = new Vector2 (progressBarRect.rect.width + 15f, progressBarRect.rect.height);
			}
			yield return null;
		}
		progressBarRect.sizeDelta = new Vector2 (totalPossibleWidth, progressBarRect.rect.height);
		float endTime = Time.time + secondsToWait;
		while (Time.time < endTime) {
			timeElapsedOnLoadingScreen += Time.deltaTime;
			if (waitTimeTest.isActiveAndEnabled) {
				waitTimeTest.text = timeElapsedOnLoadingScreen.ToString ();
			}
			yield return null;
		}
		if (ppdc != null) {
			// Real time since startup is stored on the controller just before unused assets are
			// unloaded and the main scene load starts.
			ppdc.startLoadMainSceneProcessTimeStamp = Time.realtimeSinceStartup;
		}
		Debug.Log("unloading unused assets");
		yield return Resources.UnloadUnusedAssets();
		Debug.Log("loading main scene");
		yield return SceneManager.LoadSceneAsync ("main");
	}

}

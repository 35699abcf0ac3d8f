/*
 * Runs the story intro: the animated in-game panel plays with screen sleep disabled until the
 * player skips to the how-to-play panel, whose start button loads the loading scene. Skipping
 * stops the animator and all MasterAudio sound, and restores the system sleep setting after five
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DarkTonic.MasterAudio;

public class storyIntroSceneScript : MonoBehaviour {


	public GameObject mainCanvas;
	public GameObject storyAnimationHolder;


	void Start () {

		mainCanvas.transform.Find("inGamePanel").gameObject.SetActive(true);
		mainCanvas.transform.Find("howToPlayPanel").gameObject.SetActive(false);

		// Keeps the screen awake during the story animation; howToPlayStartClick or
		// reEnableSystemSleepSettings restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}

	// Update is called once per frame
	void Update () {

	}


	public void skipButtonClick() {


		AnalyticsExtenderTR.CutsceneSkip("CutsceneSkip_storyIntro", new Dictionary<string, object>{
					{"timeSinceLevelLoad", Time.timeSinceLevelLoad}
		});

		showHowToPlayPanel();
	}


	public void howToPlayStartClick() {
		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);
		// Restored here too, because loading the next scene destroys this object and stops
		// reEnableSystemSleepSettings if its five seconds have not yet passed.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		AnalyticsExtenderTR.FirstInteraction("FirstInteraction_howToPlayStartClick", new Dictionary<string, object>{
					{"realtimeSinceStartup", Time.realtimeSinceStartup},
					{"timeSinceLevelLoad", Time.timeSinceLevelLoad}
		});


		SceneManager.LoadScene("loading");
	}




	public void showHowToPlayPanel() {

		StartCoroutine(reEnableSystemSleepSettings());

		storyAnimationHolder.GetComponent<Animator>().enabled = false;

		MasterAudio.StopEverything();

		mainCanvas.transform.Find("inGamePanel").gameObject.SetActive(false);
		mainCanvas.transform.Find("howToPlayPanel").gameObject.SetActive(true);

	}

	public IEnumerator reEnableSystemSleepSettings() {
		yield return new WaitForSeconds(5.0f);

		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		yield return null;
	}

}

/*
 * Counts time since the last resetTimer call. Once the count passes enableAfterTime, each frame
 * sets showFinger on every direct child's tutorialScript that is not yet passedThrough. resetTimer
 * zeroes the count and calls hideFinger on every child tutorialScript.
 */
using UnityEngine;

public class tutorialControllerScript : MonoBehaviour {

	public float enableAfterTime = 3f; 
	private float timer;
	private bool fingersEnabled = true;
	private tutorialScript currentTutorialScript;
	public void resetTimer(){
		timer = 0;
		foreach (Transform child in this.transform) {
			currentTutorialScript = child.gameObject.GetComponent<tutorialScript> ();
			if(currentTutorialScript != null){
				currentTutorialScript.hideFinger ();
			}
		}
	}


	void Update () {
		timer += Time.deltaTime;
			// This stays true every frame until resetTimer is called, so children are re-checked
			// each frame.
			if (timer > enableAfterTime) {
				foreach (Transform child in this.transform) {
					currentTutorialScript = child.gameObject.GetComponent<tutorialScript> ();
					if(currentTutorialScript != null){
						if(!currentTutorialScript.passedThrough){
							currentTutorialScript.showFinger = true;
						}
					}
				}
			}
	}
}

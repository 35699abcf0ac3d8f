/*
 * Cycles through the GameObjects prefabs one per second, starting after half a second: each tick
 * destroys the previous instance, spawns the next at the world origin and logs the result, and
 * once all have been shown it activates finishCanvas and loads the detectiveUnitTest scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class detectiveUnitTestScript : MonoBehaviour
{
	public GameObject finishCanvas;
	public GameObject[] GameObjects;
	GameObject currentGO;
	int currentGONum;

	void Start ()
	{
		Debug.Log ("starting to spawn objects");
		InvokeRepeating ("spawnObjectsOverTime", 0.5f, 1);
	}

	void spawnObjectsOverTime ()
	{
		if (currentGONum < GameObjects.Length) {
			Destroy (currentGO);
			currentGO = Instantiate (GameObjects [currentGONum]);
			if (currentGO != null) {
				Debug.Log ("spawned object " + currentGO.name);
				currentGO.transform.position = Vector3.zero;
			} else {
				Debug.Log ("spawning object failed");
			}
			currentGONum++;
		} else {
			finishCanvas.SetActive (true);
			SceneManager.LoadScene ("detectiveUnitTest");
		}
	}

	public void goBackClick(){
		SceneManager.LoadScene ("mainMenu");
	}
}

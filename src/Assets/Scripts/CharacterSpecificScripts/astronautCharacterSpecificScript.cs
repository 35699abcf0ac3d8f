/*
 * Hides the camera tutorial finger under the main camera once the main scene reports that its
 * levels have loaded, and does this only once per instance. Start stores the current
 * Physics.gravity and the Anchor and RopeTargetObject objects. It also hooks GetGameReferences and
 * GameExitOrRestart to GameEventManager, so the camera and main scene references are refreshed
 * each time GetGameReferences fires.
 */
using UnityEngine;

public class astronautCharacterSpecificScript : MonoBehaviour {

    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;
    private Vector3 originalGravitySetting;
    private GameObject anchor;
    private GameObject RopeTargetObject;
    private GameObject MainCamera;
    private GameObject mainSceneObject;
	private mainSceneScript mainSceneScript;
    private bool initialisedAstronaut;

    void Start () {

        GetGameReferences();

        GameEventManager.GetGameReferences += GetGameReferences;
        GameEventManager.GameExitOrRestart += GameExitOrRestart;

        originalGravitySetting = Physics.gravity;

        anchor = GameObject.FindGameObjectWithTag("Anchor");
        RopeTargetObject = GameObject.FindGameObjectWithTag("RopeTargetObject");
    }

    public void GetGameReferences()
    {
        // Unity makes a destroyed component compare equal to null, so this skips the lookups if
        // the event fires after this component is gone.
        if (this != null)
        {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();

            MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            mainSceneObject = GameObject.Find("mainSceneObject");
			mainSceneScript = mainSceneObject.GetComponent<mainSceneScript>();
        }
    }

    private void GameExitOrRestart()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame. The flag is set before the finger lookup, so the block runs once
        // even when no finger is found.
        if ((!initialisedAstronaut) && (mainSceneScript != null)  && (!mainSceneScript.getStillWaitingForLevelsToLoad()))
        {
            initialisedAstronaut = true;

            GameObject CameraFinger = GameObjectExtensions.findDeepChildWithTag(MainCamera, "CameraFinger");

            if (CameraFinger != null)
            {
                cameraTutorialFinger CameraFingerScript = CameraFinger.GetComponent<cameraTutorialFinger>();
                CameraFingerScript.hideFinger();
            }
        }
    }

}

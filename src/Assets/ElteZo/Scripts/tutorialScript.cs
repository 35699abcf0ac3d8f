/*
 * Drives a tutorial hint: a finger graphic that bobs up and down with four push markers, shown
 * until a collider on the Runner layer passes through this object's trigger. References are
 * fetched on enable, and again in Start and hideFinger. Start removes the hint when the main scene
 * turns the tutorial off; otherwise it starts a repeating animation. Passing through hides the
 * finger, sets passedThrough and resets the parent tutorial controller's timer.
 */
using UnityEngine;

public class tutorialScript : MonoBehaviour {


    private GameObject finger;
    private GameObject fingerPush1;
    private GameObject fingerPush2;
    private GameObject fingerPush3;
    private GameObject fingerPush4;

    private bool fingerMovedUp;
    private Vector3 originalPosition;
    private Vector3 alteredPosition;

    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;


    private GameObject mainSceneObject;
    private mainSceneScript mainSceneScript;

    private tutorialControllerScript tutorialControllerScript;

    public bool showFinger = true;

    public bool passedThrough;
    // Use this for initialization
    void Start () {
        GetGameReferences();
        // Destroy takes effect at the end of the frame, so the rest of Start still runs on this
        // object.
        if (mainSceneScript.showTutorial == false)
        {
            Destroy(this.gameObject);
        }
        fingerPush1.SetActive(false);
        fingerPush2.SetActive(false);
        fingerPush3.SetActive(false);
        fingerPush4.SetActive(false);

        originalPosition = finger.transform.localPosition;
        // The raised pose sits 0.005 local units above the starting position; animateFinger swaps
        // between the two.
        alteredPosition = new Vector3(finger.transform.localPosition.x,finger.transform.localPosition.y + 0.005f,finger.transform.localPosition.z);

        finger.SetActive(false);
        // The first call comes after 4 seconds, then one every 0.4 seconds, so a full up-and-down
        // cycle takes 0.8 seconds.
        InvokeRepeating("animateFinger",4f,0.400f);
    }

    


    private void GetGameReferences()
    {
        if(this != null)
        {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();


            mainSceneObject = GameObject.Find("mainSceneObject");
            mainSceneScript = mainSceneObject.GetComponent<mainSceneScript>();

            Transform parent = this.transform.parent;
            if(parent != null)
            {
                tutorialControllerScript = parent.gameObject.GetComponent<tutorialControllerScript>();
            }
            finger = this.transform.Find("finger").gameObject;
            fingerPush1 = finger.transform.Find("fingerPush1").gameObject;
            fingerPush2 = finger.transform.Find("fingerPush2").gameObject;
            fingerPush3 = finger.transform.Find("fingerPush3").gameObject;
            fingerPush4 = finger.transform.Find("fingerPush4").gameObject;
        }

    }

    /// <summary>
    /// OnEnable runs before Start for an object enabled in the scene, so the lookups are in place
    /// before Start reads mainSceneScript.
    /// </summary>
    void OnEnable()
    {
        GetGameReferences();
    }

    void animateFinger(){
        if (showFinger)
        {
            finger.SetActive(true);
            // Each call flips fingerMovedUp, so the markers show only in the raised pose.
            if (fingerMovedUp == false)
            {
                finger.transform.localPosition = alteredPosition;
                fingerPush1.SetActive(true);
                fingerPush2.SetActive(true);
                fingerPush3.SetActive(true);
                fingerPush4.SetActive(true);
                fingerMovedUp = true;
            }
            else
            {
                finger.transform.localPosition = originalPosition;
                fingerPush1.SetActive(false);
                fingerPush2.SetActive(false);
                fingerPush3.SetActive(false);
                fingerPush4.SetActive(false);
                fingerMovedUp = false;
            }
        }

    }

    public void hideFinger(){
        GetGameReferences();
        finger.SetActive(true);
        finger.transform.localPosition = originalPosition;
        fingerPush1.SetActive(false);
        fingerPush2.SetActive(false);
        fingerPush3.SetActive(false);
        fingerPush4.SetActive(false);
        fingerMovedUp = false;
        // With showFinger false, the repeating animateFinger calls do nothing from now on, though
        // they keep being scheduled.
        finger.SetActive(false);
        showFinger = false;
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
        {
            hideFinger();
            passedThrough = true;
            if (tutorialControllerScript != null)
            {
                tutorialControllerScript.resetTimer();
            }
        }
    }

}

/*
 * Kills the player on the first Runner-layer collision with this prop. Once the prop has dropped
 * below the HigherGuidelineCube while within 3 units of the character, it also releases its
 * LockToCharacterPositionScript. References are gathered on enable and again in Start. Start also
 * subscribes to GameEventManager's refresh event and logs an error if the object has no collider.
 * reactionStarted limits the kill to one collision, and unlockedLockScript ends the per-frame
 * checks once the lock has been released.
 */
using UnityEngine;

public class droppableComedyObjectScript : MonoBehaviour
{

    private GameObject mainSceneObject;
	private mainSceneScript mainSceneScript;
    private GameObject HigherGuidelineCube;
    private GameObject CurrentPlayer;
    private Collider thisCollider;
    private GameObject CharacterRoot;
    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;
    private bool reactionStarted;
    private bool unlockedLockScript;

    private void GetGameReferences()
    {
        if (this != null)
        {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();

            mainSceneObject = GameObject.Find("mainSceneObject");
			mainSceneScript = mainSceneObject.GetComponent<mainSceneScript>();

            HigherGuidelineCube = GameObject.Find("HigherGuidelineCube");
            thisCollider = this.gameObject.GetComponent<Collider>();
            CurrentPlayer = GameObject.FindGameObjectWithTag("CurrentPlayer");
            CharacterRoot = GameObjectExtensions.findDeepChildWithTag(CurrentPlayer, "CharacterRoot");

        }
    }

    /// <summary>
    /// OnEnable runs before Start and on every re-enable, so references are fresh whenever the
    /// object becomes active.
    /// </summary>
    void OnEnable()
    {
        GetGameReferences();
    }
    // Use this for initialization
    void Start () {

        GetGameReferences();
        GameEventManager.GetGameReferences += GetGameReferences;
        // OnCollisionEnter never fires without a collider, so the kill reaction depends on one
        // being present.
        if (thisCollider == null)
        {
            Debug.LogError("TR gameobject " + this.gameObject.name + " has the droppable comedy script attached to it but does not have a collider! It needs one for this to work");
        }
	}

    void OnCollisionEnter(Collision collision)
    {

        if (!reactionStarted)
        {
            // Collisions with other layers are ignored and do not use up the one-shot flag.
            if (collision.gameObject.layer == LayerMask.NameToLayer("Runner"))
            {
                reactionStarted = true;
                Debug.Log("killing player");
			    mainSceneScript.KillPlayer(2);
            }

        }
    }
    // Update is called once per frame
    void Update () {
		if (!unlockedLockScript)
        {
            // Both checks need the character, so nothing happens until its root is found.
            if (CharacterRoot != null)
            {
                //check if the object has dropped below the HigherGuidelineCube and is nearby the character, if it is then unlock the lockto script
                if (this.transform.position.y < HigherGuidelineCube.transform.position.y)
                {
                    // Example: an object 2.5 units from the root passes this check; one at 3 or
                    // more does not.
                    if (Vector3.Distance(CharacterRoot.transform.position, this.transform.position) < 3)
                    {
                        var lockScript = this.gameObject.GetComponent<LockToCharacterPositionScript>();
                        // Without a lock script the flag stays false, so these checks repeat every
                        // frame.
                        if (lockScript != null)
                        {
                            lockScript.locked = false;
                            unlockedLockScript = true;
                        }

                    }
                }
            }
        }
	}
}

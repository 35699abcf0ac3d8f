/*
 * When a Runner first enters its trigger, squashes the current player's CharacterRoot and
 * CharacterPelvis along one axis and stretches them along the other two. It then makes every
 * Rigidbody under the player kinematic, and for the Y axis lifts the pelvis a little. Start finds
 * the player by tag, then its root, pelvis and Runner component. GameEventManager references are
 * resolved in OnEnable and in Start and on each refresh event. All the work happens in the first
 * step of a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class flattenPlayerScript : MonoBehaviour {

    public string Reminder = "You spent a couple hours on this but couldn't make it work. Keeping this here for reference but one problem is the camera angle - you'd have to zoom in and setup the angle of the camera correctly. 2. there's the problem of how the character's orientated - it just doesn't look right. Just leave it, there are other funny deaths you can do so don't worry about it.";

    public enum FlattenDirection { X, Y, Z};
    /// <summary>
    /// The field is private and is not reassigned here, so only the Y case runs.
    /// </summary>
    private FlattenDirection chosenFlattenDirection =  FlattenDirection.Y;
    /// <summary>
    /// With these values the Y case scales to (1.8, 0.2, 1.8): the flattened axis becomes 0.2 and
    /// the other two become 1.8.
    /// </summary>
    private float squashAmount = 0.2f;
    /// <summary>
    /// World-space height added to the pelvis in the Y case only.
    /// </summary>
    private float CharacterPelvisFudge = 0.2f;
    private float expandAmount = 1.8f;

    private bool reactionStarted;
    private GameObject CharacterPelvis;
    private GameObject CharacterRoot;
    private GameObject CurrentPlayer;
    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;
    private Rigidbody[] RigidbodiesInChildren;
    private Runner RunnerScript;

    void Start () {

        GetGameReferences();
        GameEventManager.GetGameReferences += GetGameReferences;

        CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
        CharacterRoot = GameObjectExtensions.findDeepChildWithTag(CurrentPlayer, "CharacterRoot");
        CharacterPelvis = GameObjectExtensions.findDeepChildWithTag(CurrentPlayer, "CharacterPelvis");
        RunnerScript = CurrentPlayer.GetComponent<Runner>();
    }

    void GetGameReferences()
    {
        if (this != null)
        {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
        }
    }

    void OnEnable()
    {
        GetGameReferences();
    }

    IEnumerator triggerReaction()
    {
        if (!reactionStarted)
        {
            // Set before any change, so a second trigger entry leaves the already flattened
            // character alone.
            reactionStarted = true;

            Debug.Log("flattening player");

            switch (chosenFlattenDirection)
            {
                case FlattenDirection.X:
                    CharacterRoot.transform.localScale = new Vector3(squashAmount, expandAmount, expandAmount);
                    CharacterPelvis.transform.localScale = new Vector3(squashAmount, expandAmount, expandAmount);
                    break;
                case FlattenDirection.Y:
                    CharacterRoot.transform.localScale = new Vector3(expandAmount, squashAmount, expandAmount);
                    CharacterPelvis.transform.localScale = new Vector3(expandAmount, squashAmount, expandAmount);
                    break;
                case FlattenDirection.Z:
                    CharacterRoot.transform.localScale = new Vector3(expandAmount, expandAmount, squashAmount);
                    CharacterPelvis.transform.localScale = new Vector3(expandAmount, expandAmount, squashAmount);
                    break;
            }


            // Making the bodies kinematic stops physics from moving the ragdoll parts, so the
            // scaled pose holds.
            RigidbodiesInChildren = CurrentPlayer.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody rg in RigidbodiesInChildren)
            {

                rg.isKinematic = true;
            }
            if (chosenFlattenDirection == FlattenDirection.Y)
            {
                CharacterPelvis.transform.position = new Vector3 (CharacterPelvis.transform.position.x, CharacterPelvis.transform.position.y + CharacterPelvisFudge, CharacterPelvis.transform.position.z);
            }

        }
        // The coroutine ends one frame after its single pass.
        yield return null;
    }
        
    private void OnTriggerEnter(Collider other)
    {
        // Only Runner-layer colliders start the reaction.
        if (other.gameObject.layer == LayerMask.NameToLayer("Runner")) {
            StartCoroutine(triggerReaction());
        }

    }
}

/*
 * Turns this object to face the current player's CharacterRoot each LateUpdate while the root is
 * within 40 units, and snaps the object back to its starting rotation and local position once the
 * root leaves that range. Start records the starting pose and then resolves references. It
 * re-resolves them whenever GameEventManager raises GetGameReferences. The eased rotation is kept
 * in the rotation field between frames, so each frame moves part of the way toward the look
 * direction instead of jumping there.
 */
using UnityEngine;

public class headFollow : MonoBehaviour
{
    public string reminder = "MUST BE POSITIONED FAR BACK ON Z SCALE TO WORK";

    private GameObject target;
    private GameObject item;
    private Quaternion lookRotation;
    private Quaternion rotation;
    private float anglecheck;
    private float distanceCheck;

    private GameObject CurrentPlayer;
    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;
    /// <summary>
    /// Only targets within this many degrees of the current forward are tracked; beyond it the
    /// object holds its present rotation.
    /// </summary>
    private float maximumAngle = 90f;
    private float turnSpeed = 5f;
    [Range(0.1f,1f)]
    private float turnPercentage = 1f;
    private float maximumReactionDistance = 40f;

    private Vector3 angle;
    private bool movedFromZeroRot = false;
    private Quaternion originalRotation;
    private Vector3 originalPosition;

    // Use this for initialization
    void Start()
    {
        rotation = transform.rotation;
        originalRotation = transform.rotation;
        originalPosition = transform.localPosition;
        GetGameReferences();
        // Subscribing after the first lookup lets the target be found again when the player object
        // is replaced.
        GameEventManager.GetGameReferences += GetGameReferences;
    }

    void GetGameReferences()
    {
        if (this != null)
        {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();

            CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
            // If this lookup finds nothing, target stays null and LateUpdate does nothing.
            target = GameObjectExtensions.findDeepChildWithTag(CurrentPlayer, "CharacterRoot");
        }
    }

    void LateUpdate()
    {
        item = this.gameObject;

        if ((item != null) && (target != null))
        {

            distanceCheck = Vector3.Distance(item.transform.position, target.transform.position);

            if (distanceCheck < maximumReactionDistance)
            {
                movedFromZeroRot = true;
                angle = (target.transform.position - item.transform.position).normalized;
                anglecheck = Vector3.Angle(item.transform.forward, angle);
                // Example: a target 120 degrees off forward gives anglecheck 120, which is not
                // below 90, so lookRotation is the current rotation and the object stays still.
                if (anglecheck < maximumAngle)
                {
                    // With turnPercentage at 1, this Slerp returns the full LookRotation.
                    lookRotation = Quaternion.Slerp(item.transform.rotation, Quaternion.LookRotation(angle), turnPercentage);
                }
                else
                {
                    lookRotation = item.transform.rotation;
                }
                // At 60 fps, 0.0167 * 5 is about 0.083, so each frame covers roughly 8% of the
                // remaining turn; the result goes to both the transform and the field.
                rotation = item.transform.rotation = Quaternion.Slerp(rotation, lookRotation, Time.deltaTime * turnSpeed);
            }

            else
            {
                // The flag makes the reset run once per exit from range, not every frame the
                // target is far away.
                if (movedFromZeroRot)
                {
                    movedFromZeroRot = false;
                    item.transform.rotation = originalRotation;
                    item.transform.localPosition = originalPosition;
                    rotation = originalRotation;
                }
            }
        }
    }
}

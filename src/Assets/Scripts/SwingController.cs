using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

/// <summary>
/// Throws a rope from the left arm on each tap or click and aims it at nearby attachable objects.
/// It draws the rope over a few frames and hangs the character from a short-lived spring joint.
/// </summary>
public class SwingController : MonoBehaviour {

	private GameObject anchor;
	private GameObject currentATBGameObject;	//used to access the AttachmentTriggerBoxScript so that anything attached to this game object can react to the Rope colliding with the AttachmentTriggerBox
	private int currentFarBehindArmPoint;
	private float farBehindArmDistance;
	private float FourCornersRaycastLength;
	private Vector3 farBehindArmPosition;
	private Vector3 targetDirectClickedPoint;
	private float maxRopeLength;
	private float loopsThroughPotentialPoints;
	private float nudgedUpClosestPointY;
	private float nudgedDownClosestPointY;
	private float newX;

	private float setYAboveOrBelow;

	private float distanceToOriginalClickedPosition;
    
	private float distanceFromArm;
	private float tooShortRopeLengthForDirectSling;

	private SpringJoint joint;
	private SpringJoint[] springJointCollection;
	private HingeJoint[] hingeJointCollection;
	private Vector3 directionFromVaguePointToCollider;
	int ropeCollectionArraySize = 50;
	float destroyRopeAfterSeconds = 1.2f;
	private HingeJoint myHingeJoint;
	private HingeJoint anchorJoint;

	public Vector3 directionFromArm;
	public Vector3 directionFromBehindArmPositionToClosestPoint;

	private bool foundATBNearby;	//used to record if an ATB was nearby, and to use that to execute the code to end a level.
	private float sphereRadius;

	private AttachmentTriggerBoxScript ATBS;

    private GameObject vagueGameObject;
	private RaycastHit hit;
	private Collider[] hitColliders;
	private Collider[] retreatedHitColliders;
    private Collider[] hitCollidersATB;
    private RaycastHit hitSpherePrecise;

	private JointSpring myJointSpring;

	public LayerMask acceptableLayers;
	public LayerMask collectibleLayer;
	float touchDuration = 0.0f;
	float currentZRotation;
	Touch touch;
	float numberTaps = 0.0f;
	private GameObject GameEventManagerObject;
	private GameEventManager GameEventManager;
	public float maxZrotation = 5; //n degrees forwards or backwards
	private bool AddDelayedForceToCharacterRunning;
	private float currentDistance;
	private float lowestDistance;
	public float minRopeLength = 3;
	private Rigidbody runnerRB;

	private GameObject DebugManager;
	private DebugScript DebugScript;
	private Rigidbody armRB;
	private GameObject[] LeftArmRopeConnectPoints;
	private GameObject mainSceneObject;
    private mainSceneScript mainSceneScript;

	private Vector3 spherePosition;
	private Vector3 currentClosestPoint;
	private Vector3 overallClosestPoint = Vector3.zero;

	Color originalRopeColor;

    private LineRenderer lr;
	private float dist;
	private float distToAnchor;
	private float percentageAlongLine;
	private CharacterInformationScript CharacterInformationScript;
	public Rope[] RopeCollection;
	private bool ropeDrawnToValidAnchorPoint;
	private bool successfullyHitObject;
	private bool hitObjectWithAutoAimVagueSphere;
    private Vector3 targetPosition;
    private GameObject LeftArmRopeConnectPoint;
    private GameObject hittableByRopeSlingGameObject;
    private collectibleScript collectibleScript;
    private GameObject CharacterRoot;
    private GameObject CurrentPlayer;
	private GameObject MainCamera;
	private GameObject AnchorIndicator;
	private MeshRenderer AnchorIndicatorMeshRenderer;
	private Animator AnchorIndicatorAnimator;
	private GameObject AnchorIndicatorParticleSystemGameObject;
	private ParticleSystem AnchorIndicatorParticleSystem;

	private Vector3 clickedPosition;
    private Vector2 clickedPositionPreProcessing;
    private bool inputDetected;

	private float ropeEstablishedAtTime;
	private GameObject TrailSystem;
	bool allowRotationTransition = false;
	Runner RunnerScript;
	Coroutine drawRopeCoroutine;

    // Use this for initialization
    void Start () {
        // References must be fetched before lr, CharacterInformationScript and the indicator
        // renderer are read below.
        GetGameReferences ();
		GameEventManager.GetGameReferences += GetGameReferences;

		originalRopeColor = lr.material.color;

		maxRopeLength = 35f;

		RopeCollection = new Rope[ropeCollectionArraySize];

		AnchorIndicatorMeshRenderer.material.color = CharacterInformationScript.ropeColor;
		// The particle renderer gets the same material as the indicator so both show the rope
		// colour.
		AnchorIndicatorParticleSystemGameObject.GetComponent<ParticleSystemRenderer> ().material = AnchorIndicatorMeshRenderer.material;

    }

    private void GetGameReferences ()
    {
        // Unity's overloaded equality makes this false once the component is destroyed, so a late
        // event call does nothing.
        if (this != null) {
            GameEventManagerObject = GameObject.Find ("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager> ();
        

            lr = GetComponent<LineRenderer> ();
            CurrentPlayer = GameObject.FindWithTag ("CurrentPlayer");
            CharacterRoot = CurrentPlayer.findDeepChildWithTag ("CharacterRoot");
            LeftArmRopeConnectPoint = CurrentPlayer.findDeepChildWithTag ("LeftArmRopeConnectPoint");

            anchor = GameObject.FindWithTag ("Anchor");
            MainCamera = GameObject.FindWithTag ("MainCamera");
            DebugManager = GameObject.Find ("DebugManager");
            DebugScript = DebugManager.GetComponent<DebugScript> ();
            mainSceneObject = GameObject.Find ("mainSceneObject");
            mainSceneScript = mainSceneObject.GetComponent<mainSceneScript> ();
            CharacterInformationScript = GetComponent<CharacterInformationScript> ();

			AnchorIndicator = GameObject.FindGameObjectWithTag ("AnchorIndicator");
			AnchorIndicatorMeshRenderer = AnchorIndicator.GetComponent<MeshRenderer> ();
			AnchorIndicatorAnimator = AnchorIndicator.GetComponent<Animator> ();

			AnchorIndicatorParticleSystemGameObject = GameObject.Find ("AnchorIndicatorParticleSystem");
			if (AnchorIndicatorParticleSystemGameObject != null) {
				AnchorIndicatorParticleSystem = AnchorIndicatorParticleSystemGameObject.GetComponent<ParticleSystem> ();
			}
        }
    }

	Vector3 myRotation = Vector3.zero;

	// Update is called once per frame
	void Update () {
        
		myRotation = CharacterRoot.transform.rotation.eulerAngles;

		// Euler z comes back in 0 to 360. A tilt below 180 is held at 0 to 100 and one at or above
		// 180 at 325 to 360, so 200 becomes 325 and 150 becomes 100.
		if (allowRotationTransition == false) {
			if (myRotation.z < 180) {
				myRotation.z = Mathf.Clamp (myRotation.z, 0, 100);
			} else if (myRotation.z >= 180) {
				myRotation.z = Mathf.Clamp (myRotation.z, 325, 360);
			}
		}

		currentZRotation = Mathf.Round(myRotation.z);

		// Clamping is skipped on the frame after the rounded angle reads 0 or 360, that is while
		// the body is upright, so it can cross the 0/360 seam.
		if (currentZRotation == 0 || currentZRotation == 360) {
			allowRotationTransition = true;
		} else {
			allowRotationTransition = false;
		}
		// The rotation is written back every frame, including frames where clamping was skipped.
		CharacterRoot.transform.rotation = Quaternion.Euler(myRotation);

        inputDetected = false;

		// Only a touch in its Began phase counts, so a held finger does not throw again. When a
		// mouse press and a touch happen together, the mouse position is used.
		if (Input.touchCount > 0 || Input.GetMouseButtonDown (0)) { //touch or mouse click input, instead of if (Input.anyKeydown)
            if (mainSceneScript.AllowMainGameInput)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    clickedPositionPreProcessing.x = Input.mousePosition.x;
                    clickedPositionPreProcessing.y = Input.mousePosition.y; //mousePosition is stored as pixel coordinates

                    inputDetected = true;
                }
                else if (Input.touchCount > 0)
                {
                    touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Began) //In iOS it's .Began. On PC it's MouseDown
                    {
                        clickedPositionPreProcessing.x = touch.position.x;
                        clickedPositionPreProcessing.y = touch.position.y; //position is stored as pixel coordinates, on 0-MainCamera width and height

                        inputDetected = true;
                    }
                }
            }
            
        }

        if (inputDetected && Camera.main != null)
        {
            // The old rope and its springs are removed before a new throw starts. Timed coroutines
            // from earlier throws keep running but find their slots emptied.
            DestroyRope();
            if (drawRopeCoroutine != null)
            {
                StopCoroutine(drawRopeCoroutine); //the rope still being drawn from an earlier tap gives way to the new one
            }

			// With the camera looking straight along z, this puts the world point on the z = 0
			// plane. A camera at z = -20 gives a depth of 20.
			Vector3 clickedPositionPreProcessingForPixelCoordinates = new Vector3 (clickedPositionPreProcessing.x, clickedPositionPreProcessing.y, Mathf.Abs (MainCamera.transform.position.z)); //z here is the distance from the camera at which the screen point is converted to world space

			clickedPosition = Camera.main.ScreenToWorldPoint (clickedPositionPreProcessingForPixelCoordinates);

            if (LeftArmRopeConnectPoint != null)
            {
                drawRopeCoroutine = StartCoroutine(DrawRope(clickedPosition));
            }
        }

		if (ropeDrawnToValidAnchorPoint == true) {
			dist = Vector3.Distance (LeftArmRopeConnectPoint.transform.position, anchor.transform.position);

			// A rope at or under minRopeLength (3) is dropped.
			if (dist <= minRopeLength) {
				DestroyRope ();
			} else if (mainSceneScript.AllowMainGameInput) {
				lr.enabled = true;
				lr.SetPosition (0, LeftArmRopeConnectPoint.transform.position);        //first vector3 is where the beginning of the LineRenderer is located
				lr.SetPosition (1, anchor.transform.position);        //second vector3 is where the end of the LineRenderer is located
			}
		}

    }

	private IEnumerator DrawRope(Vector3 clickedPosition) {
		percentageAlongLine = 0;

		if (mainSceneScript.recordPlayerData == true) {
			mainSceneScript.totalRopesThrown +=1;
		}

		mainSceneScript.ropesThrownInLastFewSeconds += 1;

		mainSceneScript.currentRopeOffset += 1;

        MasterAudio.PlaySoundAndForget("ropeSling3_TR", 1);

		// After the increment, a value of 49 (ropeCollectionArraySize - 1) or more resets to 0.
		// Slots 0 to 48 are handed out and slot 49 is never used.
		if (mainSceneScript.currentRopeOffset >= ropeCollectionArraySize-1) {
			mainSceneScript.currentRopeOffset = 0;
		}

		DestroyRopeJointsOnly (); //destroys the SpringJoint comnponent on LeftArmConnectPoint. This is done to ensure that if the player is swinging,
		//the new rope will be drawn correctly
		successfullyHitObject = false;
		sphereRadius = 4;
		directionFromArm = (clickedPosition - LeftArmRopeConnectPoint.transform.position).normalized; //this vector3 is defining the direction of the ray going from the arm to the clickedPosition

		//hittableByRopeSlingObject runs first, to check if the player has hit a object that should react to the Rope hitting it, then skips autoaim.

		bool skipAutoAim = false;
		// No layer mask here, so every tagged object along the 35-unit ray reacts, not only the
		// first one struck.
		RaycastHit[] itemHits = Physics.RaycastAll (LeftArmRopeConnectPoint.transform.position, directionFromArm, maxRopeLength);

		for (int itemHitIndex = 0; itemHitIndex < itemHits.Length; itemHitIndex++) {
			if (itemHits [itemHitIndex].transform.gameObject.CompareTag ("HittableByRopeSling")) {
				skipAutoAim = true;
				UnityEngine.Debug.Log ("hit this thing " + itemHits [itemHitIndex].transform.gameObject.name);

				hittableByRopeSlingGameObject = itemHits [itemHitIndex].transform.gameObject;
				HittableByRopeSling HittableByRopeSlingScript = hittableByRopeSlingGameObject.GetComponent <HittableByRopeSling>();

				if (HittableByRopeSlingScript != null) {
					HittableByRopeSlingScript.reactToRopeHit ();
				} else {
					UnityEngine.Debug.LogError ("TR HittableByRopeSling script not attached to object" + hittableByRopeSlingGameObject.name + " even though it is tagged with tag 'HittableByRopeSling'");
				}

				if (hittableByRopeSlingGameObject.layer == LayerMask.NameToLayer ("Collectibles")) {
					collectibleScript = null;
					collectibleScript = hittableByRopeSlingGameObject.GetComponent<collectibleScript> ();

					if (collectibleScript != null) {
						collectibleScript.beginMoveTowards (CharacterRoot.transform);
					}
				}
			}
		}

		spherePosition = clickedPosition;

		if (skipAutoAim == false) {
			//AUTO AIM CODE BEGINS
			//check if an ATB collider is within 5 of  Vector3 target.
			hitCollidersATB = Physics.OverlapSphere (spherePosition, sphereRadius + 1, (int)acceptableLayers); //this returns an array of colliders that are within the sphere's radius and are on the acceptable layers. This is using a bitmask. acceptableLayers = acceptableLayers | (1 << 8); would make it ignore the player layer, for example
			overallClosestPoint = clickedPosition;
			currentDistance = 0;
			lowestDistance = 1000000000;
			foundATBNearby = false;
			currentATBGameObject = null;
			foreach (var hitCollider in hitCollidersATB) { //we have hit an object with a collider that is within the sphere's radius

				if (hitCollider.gameObject.tag == "AttachmentTriggerBox") {
					foundATBNearby = true;
					successfullyHitObject = true;
					UnityEngine.Debug.Log ("Found an ATB!");

					currentClosestPoint = hitCollider.ClosestPointOnBounds (spherePosition);
					currentDistance = Vector3.Distance (currentClosestPoint, spherePosition);
					UnityEngine.Debug.Log ("hit ATB collider of game object " + hitCollider.gameObject.name);
					// Among ATBs the nearest by ClosestPointOnBounds wins. That point lies on the
					// axis-aligned bounds, not on the collider surface.
					if (currentDistance < lowestDistance) {
						lowestDistance = currentDistance;
						overallClosestPoint = currentClosestPoint;
						currentATBGameObject = hitCollider.gameObject;
					}
				}
			}

			if (foundATBNearby == true) { //trigger the ATB collider
				successfullyHitObject = true;
				targetPosition = overallClosestPoint;
				if (currentATBGameObject != null) {
					ATBS = currentATBGameObject.GetComponent<AttachmentTriggerBoxScript> (); //grabb A_Trigger_Box script component from the game object (or child) that holds the closest point returned from ClosestPointOnBounds
					if (ATBS != null) {
						ATBS.triggerBox ();
					} else {
						UnityEngine.Debug.LogError ("TR ATB has no AttachmentTriggerBoxScript attached! Needs fixing.");
					}

					// Waits one frame after triggering the box before carrying on.
					yield return null;
				}
			}
		}

		//if an ATB is not hit, than commence Vague auto aim
		if (successfullyHitObject == false && skipAutoAim == false) {
			//auto aim that resembles Spiderman. If you click where there isn't an object, the rope will shoot towards the object if there is an object near the click
			hitObjectWithAutoAimVagueSphere = false;
			sphereRadius = 5;

			if (DebugScript.showDebugMarkers == true) {
				GameObject originalVaguePositionIndicator = GameObject.Find ("originalVaguePositionIndicator");
				originalVaguePositionIndicator.transform.position = spherePosition;
			}

			hitColliders = Physics.OverlapSphere (spherePosition, sphereRadius, (int)acceptableLayers); //this returns an array of colliders that are within the sphere's radius and are on the acceptable layers. This is using a bitmask. acceptableLayers = acceptableLayers | (1 << 8); would make it ignore the player layer, for example
			overallClosestPoint = clickedPosition;
			currentDistance = 0;
			lowestDistance = 1000000000;
			vagueGameObject = null;
			foreach (var hitCollider in hitColliders) { //make sure the collider is valid per the mask you have already provided. it should be already.
				hitObjectWithAutoAimVagueSphere = true;

				//find the closestPoint on the collider(s) and measure the distance from it to the spherePosition. Store the closest
				currentClosestPoint = hitCollider.ClosestPointOnBounds (spherePosition);
				currentDistance = Vector3.Distance (currentClosestPoint, spherePosition);
				if (currentDistance < lowestDistance) {
					lowestDistance = currentDistance;
					overallClosestPoint = currentClosestPoint;
					vagueGameObject = hitCollider.gameObject;
				}
			}
			//we've established that the sphere position is close to a valid object, so we must try to hit the object
			if (hitObjectWithAutoAimVagueSphere == true) {
				if (DebugScript.showDebugMarkers == true) {
					GameObject closestPointOnBoundsIndicator = GameObject.Find ("closestPointOnBoundsIndicator");
					closestPointOnBoundsIndicator.transform.position = overallClosestPoint;
				}
			}
			if (hitObjectWithAutoAimVagueSphere == true) {
				loopsThroughPotentialPoints = 0;
				while (successfullyHitObject == false && loopsThroughPotentialPoints < 3) {

					//FAR BEHIND ARM SOLUTION
                    farBehindArmDistance = 100f; //this distance should basically always place the point being used defininig the ray behind the player, no matter what direction the player attempted a clicked the screen in.
					// Rays are 150 long so that, starting 100 behind the arm, they still pass
					// through and beyond the target area.
					FourCornersRaycastLength = farBehindArmDistance * 1.5f;

					Vector3[] farBehindArmPoints = new Vector3[5];
					// Index 0 is never filled or read; the candidate ray origins are 1 to 4. Point
					// 1 lies 100 units behind the arm, opposite to the aim.
					farBehindArmPoints [1] = LeftArmRopeConnectPoint.transform.position - (directionFromArm * farBehindArmDistance);

					newX = 0;
					setYAboveOrBelow = 40f;
					directionFromBehindArmPositionToClosestPoint = farBehindArmPoints [1] - overallClosestPoint;
					if (directionFromBehindArmPositionToClosestPoint.x >= 0) {
                        // Both branches give the same value: x mirrored across the closest point,
                        // 2 * closest.x - behind.x. For behind x = -90 and closest x = 10, newX =
                        // 110.
                        newX = farBehindArmPoints[1].x + (overallClosestPoint.x - farBehindArmPoints[1].x) * 2;

						farBehindArmPoints [2] = new Vector3 (newX, farBehindArmPoints [1].y, farBehindArmPoints [1].z); //it doesn't matter what number is used for the next two, as long as the length is long enough so that the raycast passes above and below the the clicked point, and going on forever, basically.
                    }
					else {
                        newX = farBehindArmPoints[1].x - (farBehindArmPoints[1].x - overallClosestPoint.x) * 2;
						farBehindArmPoints [2] = new Vector3 (newX, farBehindArmPoints [1].y, farBehindArmPoints [1].z);
                    }


					if (directionFromBehindArmPositionToClosestPoint.y >= 0) {
						// The y here is an absolute height of +40 or -40, not an offset. When the
						// point behind the arm sits at or above the closest point, the corners go
						// to y = -40, otherwise to +40.
						farBehindArmPoints [3] = new Vector3 (farBehindArmPoints [1].x, -setYAboveOrBelow, farBehindArmPoints [1].z);
					} else {
						farBehindArmPoints [3] = new Vector3 (farBehindArmPoints [1].x, setYAboveOrBelow, farBehindArmPoints [1].z);
					}

					if (directionFromBehindArmPositionToClosestPoint.y >= 0) {
						farBehindArmPoints [4] = new Vector3 (farBehindArmPoints [2].x, -setYAboveOrBelow, farBehindArmPoints [2].z);
					} else {
						farBehindArmPoints [4] = new Vector3 (farBehindArmPoints [2].x, setYAboveOrBelow, farBehindArmPoints [2].z);
					}


					if (DebugScript.showDebugMarkers == true) {
                        for (int indexOfFarBehindArmPoints = 1; indexOfFarBehindArmPoints <= 4; indexOfFarBehindArmPoints++)
                        { //areas that start at index 1 do not include 0). The reason why this starts at index 1 is because Unity inspector objects starts their objects at 1
                            GameObject farBehindArmRaycastIndicator = GameObject.Find("farBehindArmRaycastIndicator" + indexOfFarBehindArmPoints);
                            farBehindArmRaycastIndicator.transform.position = Vector3.zero;

                            farBehindArmRaycastIndicator.GetComponent<LineRenderer>().enabled = false;
                        }
					}

					for (int indexOfFarBehindArmPoints = 1; indexOfFarBehindArmPoints <= 4; indexOfFarBehindArmPoints++) { //areas that start at index 1 do not include 0). The reason why this starts at index 1 is because Unity inspector objects starts their objects at 1
						farBehindArmPosition = farBehindArmPoints[indexOfFarBehindArmPoints];


						directionFromBehindArmPositionToClosestPoint = (overallClosestPoint - farBehindArmPosition).normalized;

						if (DebugScript.showDebugMarkers == true) {
							GameObject farBehindArmRaycastIndicator = GameObject.Find ("farBehindArmRaycastIndicator" + indexOfFarBehindArmPoints);
							farBehindArmRaycastIndicator.transform.position = farBehindArmPosition;

							farBehindArmRaycastIndicator.GetComponent<LineRenderer> ().enabled = true;
							farBehindArmRaycastIndicator.GetComponent<LineRenderer>().SetPosition(0, farBehindArmRaycastIndicator.transform.position);
							farBehindArmRaycastIndicator.GetComponent<LineRenderer> ().SetPosition (1, farBehindArmRaycastIndicator.transform.position + (directionFromBehindArmPositionToClosestPoint * FourCornersRaycastLength));

						}

						RaycastHit[] hits = Physics.RaycastAll (farBehindArmPosition, directionFromBehindArmPositionToClosestPoint, FourCornersRaycastLength, (int)acceptableLayers);

						for (int indexOfHitObject = 0; indexOfHitObject < hits.Length; indexOfHitObject++) {
							// Hits are matched by name, so any object sharing the closest
							// collider's name also counts. vagueGameObject is not null here
							// because this loop only runs after at least one collider was found,
							// and the first one always beats the 1000000000 start distance.
							if (hits [indexOfHitObject].transform.gameObject.name == vagueGameObject.name) { //we are iterating through all of the objects that this raycast hit (all of the objects lying between its git and FourCornersRacastLength)
								distanceToOriginalClickedPosition = Vector3.Distance (hits [indexOfHitObject].point, clickedPosition); //clickedPosition is the position of where the player actually clicked
								// A hit only counts if it lies within sphereRadius (5) of where
								// the player actually clicked.
								if (distanceToOriginalClickedPosition <= sphereRadius) {
									successfullyHitObject = true;
									targetPosition = hits [indexOfHitObject].point;
								}
							}
						}
						if (successfullyHitObject == true) {
							break;
						}
					}
					if (successfullyHitObject == false) { //we did not successfully hit an object
						//But we are still loopsThroughPotentialPoints is less than 3, so we have not exhausted all the possibilites


						//NUDGE SOLUTION
						nudgedUpClosestPointY = overallClosestPoint.y + 2;
						nudgedDownClosestPointY = overallClosestPoint.y - 4;
						if (loopsThroughPotentialPoints == 0) {
							overallClosestPoint = new Vector3 (overallClosestPoint.x, nudgedUpClosestPointY, overallClosestPoint.z); //try nudging up first
						} 
						else if (loopsThroughPotentialPoints == 1) {
							overallClosestPoint = new Vector3 (overallClosestPoint.x, nudgedDownClosestPointY, overallClosestPoint.z); //try nudging down if nudging up is not workable
						}
				}
					loopsThroughPotentialPoints += 1;
				}
			}
		}

		//DIRECT SLING CODE BEGINS HERE

		if (DebugScript.enforceRopeLengthRestriction == true) {
            // A target further than maxRopeLength cancels the auto-aim result and falls through to
            // the direct sling.
            if (Vector3.Distance(LeftArmRopeConnectPoint.transform.position, targetPosition) > maxRopeLength)
            {
                successfullyHitObject = false;
            }
        }

        if (successfullyHitObject == false) {
			loopsThroughPotentialPoints = 0;
			targetDirectClickedPoint = clickedPosition;
			while (successfullyHitObject == false && loopsThroughPotentialPoints < 3) {
				directionFromArm = (targetDirectClickedPoint - LeftArmRopeConnectPoint.transform.position).normalized; //this vector3 is defining the direction of the ray going from the arm to the clickedPosition
				//recalculating directionFromArm in case we nudged our clickedPosition around
				RaycastHit[] hits = Physics.RaycastAll (LeftArmRopeConnectPoint.transform.position, directionFromArm, maxRopeLength, (int)acceptableLayers);

				distanceFromArm = 0;
				tooShortRopeLengthForDirectSling = 2;  //if the rope is longer than this value in a direct throw, it's okay to continue. Otherwise we attempt to nudge, move on.
				for (int indexOfHitObject = 0; indexOfHitObject < hits.Length; indexOfHitObject++) {
					// RaycastAll returns hits in no guaranteed order, so the first qualifying hit
					// in the array is taken, not necessarily the nearest. Hits within 2 units of
					// the arm are skipped.
					distanceFromArm = Vector3.Distance (hits [indexOfHitObject].point, LeftArmRopeConnectPoint.transform.position);
					if (distanceFromArm > tooShortRopeLengthForDirectSling) {
						if (DebugScript.enforceRopeLengthRestriction == true) {
							if (Vector3.Distance (LeftArmRopeConnectPoint.transform.position, hits [indexOfHitObject].point) > maxRopeLength) {
								successfullyHitObject = false;
							} else {
								successfullyHitObject = true;
								targetPosition = hits [indexOfHitObject].point;
								sphereRadius = 0;
								break;
							}
						} else {
							successfullyHitObject = true;
							targetPosition = hits [indexOfHitObject].point;
							sphereRadius = 0;
							break;
						}
					}
				}

				// After a HittableByRopeSling hit, only one direct attempt is made, with no
				// nudges.
				if (skipAutoAim == true) {
					break;
				}

				if (successfullyHitObject == false) {
					// Direct tries go y, y + 4, then y - 4, since the -8 is taken from the raised
					// point. For y = 10: 10, 14, 6.
					if (loopsThroughPotentialPoints == 0) {
						targetDirectClickedPoint = new Vector3 (targetDirectClickedPoint.x, targetDirectClickedPoint.y + 4, targetDirectClickedPoint.z); //try nudging up first
					} 
					else if (loopsThroughPotentialPoints == 1) {
						targetDirectClickedPoint = new Vector3 (targetDirectClickedPoint.x, targetDirectClickedPoint.y - 8, targetDirectClickedPoint.z); //try nudging down if nudging up is not workable
					} 

					loopsThroughPotentialPoints += 1;
				}
			}
		}

        //IF it still hasn't been determined if the player hit an object, then just set an end position for the end of runner rope and set the color to red
		if (successfullyHitObject == false) {
			targetPosition = clickedPosition;

			dist = Vector3.Distance (LeftArmRopeConnectPoint.transform.position, clickedPosition);
			// For a click 50 units away, the end point is placed 35 units along the same line.
			if (dist > maxRopeLength) { //clamp the line position to max line length
				targetPosition = Vector3.MoveTowards (LeftArmRopeConnectPoint.transform.position, clickedPosition, maxRopeLength);
			}
		}

        //DRAW ROPE CODE - DRAWS THE ROPE GRADUALLY.

        if (successfullyHitObject == false && skipAutoAim == false) {
			// The rope turns red only when nothing was hooked and no HittableByRopeSling object
			// was struck.
			lr.material.color = Color.red; //definetly hit an invalid object
		} else {
			lr.material.color = CharacterInformationScript.ropeColor; //hit a valid object

		}

		if (DebugScript.showDebugMarkers == true) {
			GameObject AutoAimVisualisationSphere = GameObject.Find ("AutoAimVisualisationSphere");
			AutoAimVisualisationSphere.GetComponent<MeshRenderer> ().enabled = true;
			AutoAimVisualisationSphere.transform.position = spherePosition;
			AutoAimVisualisationSphere.transform.localScale = new Vector3 (sphereRadius * 2, sphereRadius * 2, sphereRadius * 2);
		}

		percentageAlongLine = 0;
		// Steps run at 0, 0.15, ... 0.90. The next value, 1.05, ends the loop, so the drawn line
		// stops at 90% of the way. The draw takes at least 7 × 0.05 = 0.35 seconds. The start
		// point is re-read each step so the line follows the moving arm.
		while (percentageAlongLine <= 1) {
			dist = Vector3.Distance (LeftArmRopeConnectPoint.transform.position, targetPosition);
			Vector3 pointAlongLine = Vector3.Lerp (LeftArmRopeConnectPoint.transform.position, targetPosition, percentageAlongLine);

			lr.SetPosition (0, LeftArmRopeConnectPoint.transform.position);        //first vector3 is where the beginning of the LineRenderer is located
			lr.SetPosition (1, pointAlongLine);        //second vector3 is where the end of the LineRenderer is located

            if (mainSceneScript.AllowMainGameInput)
            {
                lr.enabled = true; //make the rope visible if we're moving forwards
            }
            else
            {
                lr.enabled = false;

            }

			yield return new WaitForSeconds (0.05f);

			percentageAlongLine += 0.15f;

		}

		//end draw rope loop;
		if (DebugScript.disableSpringInRope == true) {
			// With the spring disabled, the anchor moves to the target even when nothing was hit.
			anchor.transform.position= new Vector3(targetPosition.x, targetPosition.y, targetPosition.z);
		}

		lr.enabled = false;

		// Only a hit with the spring enabled places the anchor and starts the joint and its timed
		// removal.
		if (successfullyHitObject == true) { //has not been set to false in auto aim code chunk (AND maybe beyond that). Only legitimate things that will trigger the player state to change to MovingForward.

			if (DebugScript.disableSpringInRope == false) {
				ropeDrawnToValidAnchorPoint = true;

				anchor.transform.position= new Vector3(targetPosition.x, targetPosition.y, targetPosition.z);

				AnchorIndicatorMeshRenderer.enabled = true;
				AnchorIndicatorAnimator.SetTrigger ("reset");
				AnchorIndicatorAnimator.SetTrigger ("startAnchorAnimation");
				AnchorIndicatorParticleSystemGameObject.transform.position = anchor.transform.position;
				AnchorIndicatorParticleSystem.Play ();
                // Both coroutines get the offset as it stands now. A later throw that moves the
                // shared counter does not change which slot these two use.
                StartCoroutine(AddDelayedForceToCharacter(mainSceneScript.currentRopeOffset));
				StartCoroutine (RemoveRopeAfterTime(mainSceneScript.currentRopeOffset));
            }
        }
        
        yield return null;
    }
   


	/// <summary>
	/// AddDelayedForceToCharacter fills the slot 0.1 seconds after it starts, so a hooked rope
	/// lasts about 1.1 seconds. If a newer throw has emptied every slot through
	/// DestroyRopeJointsOnly, or no joint was ever made, the null check turns this into a no-op and
	/// the newer rope is left alone.
	/// </summary>
	private IEnumerator RemoveRopeAfterTime(int ropeNumber) {
		yield return new WaitForSeconds (destroyRopeAfterSeconds);

		if (RopeCollection [ropeNumber] != null) {
			DestroyRopeRopeOnly ();

			DestroyRopeViaRopeCollection (ropeNumber);
		}

    }

	public void DestroyRopeRopeOnly() {
		ropeDrawnToValidAnchorPoint = false;
		lr.enabled = false;
		AnchorIndicatorMeshRenderer.enabled = false;
	}

	public void DestroyRopeViaRopeCollection(int indexToDestroy) {
		if (RopeCollection [indexToDestroy] != null) {

			Destroy (RopeCollection [indexToDestroy].attachedJoint);
			RopeCollection [indexToDestroy] = null; //making it null

		}
	}


	public void DestroyRope() {
		DestroyRopeRopeOnly ();
		DestroyRopeJointsOnly ();
	}
	/// <summary>
	/// Removes every SpringJoint on the arm, not only the tracked one, and clears all
	/// RopeCollection slots.
	/// </summary>
	public void DestroyRopeJointsOnly() {

		if (joint != null) {
			Destroy (joint);
		}

		if (LeftArmRopeConnectPoint != null) {
			springJointCollection = LeftArmRopeConnectPoint.GetComponents<SpringJoint> ();
			foreach (var item in springJointCollection) {
				Destroy (item);
			}
		}

		if (RopeCollection != null) {
			for (int ropeCollectionItemIndex = 0; ropeCollectionItemIndex < RopeCollection.Length; ropeCollectionItemIndex++) {

				if (RopeCollection [ropeCollectionItemIndex] != null) {
                    Rope TheRope = RopeCollection[ropeCollectionItemIndex];

                    if (TheRope != null)
                    {
                        RopeCollection[ropeCollectionItemIndex] = null;

                    }
				}

			}
		}
		

	}

    private IEnumerator AddDelayedForceToCharacter(int ropeNumber)
    {
        yield return new WaitForSeconds(0.1f);

        // When input is blocked no joint is made and the slot stays null, so the matching
        // RemoveRopeAfterTime does nothing.
        if (mainSceneScript.AllowMainGameInput && !AddDelayedForceToCharacterRunning)
        {
			AddDelayedForceToCharacterRunning = true;

            // Besides removing the springs, this empties every RopeCollection slot, so removal
            // timers from earlier throws find null and skip.
            DestroyRopeJointsOnly(); //This will destroy the escape spring momentarily if the player was already hanging, so that they don't get the impulse from escaping into the new rope.

            runnerRB = CharacterRoot.GetComponent<Rigidbody>();

            runnerRB.velocity = Vector3.zero;
            runnerRB.angularVelocity = Vector3.zero;

            // Destroy in Unity takes effect at the end of the frame, so the joints removed just
            // above are still returned here. Either branch ends with exactly one new joint added.
            springJointCollection = LeftArmRopeConnectPoint.GetComponents<SpringJoint>();
            if (springJointCollection.Length == 0 ) { //if we don't have any SpringJoints at all to begin with
                joint = LeftArmRopeConnectPoint.AddComponent<SpringJoint>();
            }
            else //if we're trying to sling while we're already slinging (ie we have spring joints)
            {
                DestroyRopeJointsOnly();
                joint = LeftArmRopeConnectPoint.AddComponent<SpringJoint>();
            }

            joint.spring = 65;
            // maxDistance is the slack allowed before the spring (65, damped by 0.3) starts to
            // pull.
            joint.maxDistance = 3; //prevents the player from swinging down way too far

            joint.damper = 0.3f;

            joint.connectedBody = anchor.GetComponent<Rigidbody>(); //connecting the anchor to the the rope


            // The connection point is fixed at the anchor object's origin.
            joint.autoConfigureConnectedAnchor = false; //connecting the bottom of the connected body so that the bottom is at the origin of the anchor, instead of it being automatic
            joint.connectedAnchor = Vector3.zero; //connecting the bottom of the connected body so that the bottom is at the origin of the anchor, instead of it being automatic

            Rope TheRope = new Rope();
            TheRope.attachedJoint = joint;

            RopeCollection[ropeNumber] = TheRope;

            AddDelayedForceToCharacterRunning = false;
        }
	}
}

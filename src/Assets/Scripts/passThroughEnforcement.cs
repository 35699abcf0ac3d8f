/*
 * Half a second after the runner enters, checks whether the character root is more than 2 units
 * past this object on x. If it is, the box collider turns solid for 10 seconds, then back into a
 * trigger. The flag clears afterwards in either case, so later entries repeat the check. Player
 * references are taken on Start and on each GetGameReferences event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class passThroughEnforcement : MonoBehaviour {
	private bool reactionStarted;
	private GameObject CurrentPlayer;
	private GameObject GameEventManagerObject;

	private GameEventManager GameEventManager;
	private BoxCollider boxCollider;
	private GameObject CharacterRoot;

	void Start()
	{
		GetGameReferences();
		GameEventManager.GetGameReferences += GetGameReferences;
	}

	void GetGameReferences()
	{
		if (this != null)
		{
			GameEventManagerObject = GameObject.Find("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
			CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
			// CharacterRoot stays unset when no object is tagged CurrentPlayer, and the reaction
			// reads it.
			if(CurrentPlayer != null){
				CharacterRoot = CurrentPlayer.findDeepChildWithTag ("CharacterRoot");
			}
			boxCollider = GetComponent<BoxCollider>();
		}
	}

	IEnumerator passThroughEnforcementReaction(){
		if (!reactionStarted) {
			reactionStarted = true;
			Debug.Log ("starting reaction");
			yield return new WaitForSeconds (0.5f);
			// Example: with this object at x 10, the root must be beyond x 12 at the moment of the
			// check.
			if (CharacterRoot.transform.position.x > transform.position.x + 2f) {
				Debug.Log ("current player is far enough past, so enabling collider");
				// While isTrigger is false the box acts as a solid collider that other colliders
				// cannot pass through, and OnTriggerEnter does not fire.
				boxCollider.isTrigger = false;
				yield return new WaitForSeconds (10f);
				Debug.Log ("re-enabling trigger, disabling collider");
				boxCollider.isTrigger = true;

			}
			reactionStarted = false;
		}
	}

		void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
			{
			StartCoroutine (passThroughEnforcementReaction ());
			}
		}
	}

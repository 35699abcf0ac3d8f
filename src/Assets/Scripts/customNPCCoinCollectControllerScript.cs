/*
 * Makes an NPC pull coins toward its left arm along a rope drawn with a LineRenderer.
 * GetGameReferences finds the arm connect point by deep search and collects every direct child
 * tagged NPCCoinCollectHolder. startReaction, called from the trigger script, runs
 * startNPCCollectingCoins once. For each holder in turn, that routine draws the rope to the
 * holder's first child, waits, and pulls that coin in. When the coin gets close, it plays the coin
 * particle system at the arm and destroys the coin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class customNPCCoinCollectControllerScript : MonoBehaviour {

	GameObject NPCLeftArmRopeConnectPoint;
	List<GameObject> CoinHolders;
	GameObject GameEventManagerObject;
	private GameEventManager GameEventManager;
	Transform CurrentNPCCoinCollectHolder;
	bool alreadyReacting;
	GameObject CollectibleParticleSystemGameObject;
	MeshRenderer objectMeshRenderer;
	// Use this for initialization
	void Start () {
		GetGameReferences();
		GameEventManager.GetGameReferences += GetGameReferences;
	}

	void GetGameReferences()
	{
		if (this != null)
		{
			GameEventManagerObject = GameObject.Find("GameEventManager");
			GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
			CollectibleParticleSystemGameObject= GameObject.Find ("CoinParticleSystem");
			// The list is rebuilt on every refresh, so holders are not added twice when the event
			// fires again. Only direct children are checked, in hierarchy order.
			CoinHolders = new List<GameObject> ();
			Transform foundChild = TransformDeepSearch.FindDeepChild (transform, "NPCLeftArmRopeConnectPoint");
			if (foundChild != null) {
				NPCLeftArmRopeConnectPoint = foundChild.gameObject;
			}

			foreach(Transform child in transform){
				if(child.CompareTag ("NPCCoinCollectHolder")){
					CurrentNPCCoinCollectHolder = child;
					CoinHolders.Add (CurrentNPCCoinCollectHolder.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// alreadyReacting is never reset, so collection runs at most once per instance.
	/// </summary>
	public void startReaction(){
		if (!alreadyReacting) {
			alreadyReacting = true;
			StartCoroutine (startNPCCollectingCoins ());
		}
	}
		
	IEnumerator startNPCCollectingCoins(){
		// Needs a LineRenderer on the arm connect point; without one the routine logs an error and
		// stops before touching any coin.
		LineRenderer lr = NPCLeftArmRopeConnectPoint.GetComponent<LineRenderer> ();
		if (lr == null) {
			Debug.LogError ("TR attach a line renderer to the NPC's left arm connect point, for coin collecting NPC.");
			yield break;
		}
		lr.SetPosition(0, NPCLeftArmRopeConnectPoint.transform.position);
		foreach (GameObject coinHolder in CoinHolders) {
			lr.enabled = true;
			// GetChild(0) throws when a holder has no children, so each holder needs its coin as
			// its first child.
			GameObject coin = coinHolder.transform.GetChild (0).gameObject;
			if (coin != null) {
				lr.SetPosition (1, coin.transform.position);
				// Pause of 0.4 seconds with the rope already drawn to the coin before the coin
				// moves.
				yield return new WaitForSeconds (0.4f);
				float timeElapsed = 0;
				Vector3 originalPosition = coin.transform.position;
				float acceleration = 1.1f;
				while (timeElapsed < 1f) {
					// timeElapsed grows by twice the frame time, so the loop lasts about 0.5
					// seconds. The lerp factor is also multiplied by an acceleration that grows
					// 0.2 per frame, so it passes 1 early and Lerp clamps the coin onto the arm
					// point.
					timeElapsed += Time.deltaTime / 0.5f;
					coin.transform.position = Vector3.Lerp (originalPosition, NPCLeftArmRopeConnectPoint.transform.position, timeElapsed * acceleration);
					lr.SetPosition (1, coin.transform.position);
					acceleration += 0.2f;
					// Within 0.1 units the coin is hidden and the particle system is moved to the
					// arm and played.
					if (Vector3.Distance (coin.transform.position, NPCLeftArmRopeConnectPoint.transform.position) <= 0.1f) {
						coin.GetComponent<MeshRenderer>().enabled = false;
						CollectibleParticleSystemGameObject.transform.position = NPCLeftArmRopeConnectPoint.transform.position;
						CollectibleParticleSystemGameObject.GetComponent<ParticleSystem> ().Play ();
					}
					yield return null;
				}
				// The coin is destroyed after the loop whatever its distance. The rope is then
				// hidden and 0.5 seconds pass before the next holder.
				Destroy (coin);
				lr.enabled = false;
				yield return new WaitForSeconds (0.5f);
			}
		}
		yield return null;
	}
}

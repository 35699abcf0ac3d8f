using System.Collections;
using UnityEngine;

// A coin, or the character's mystery item: collected when the runner touches it, or once the rope has pulled it to the runner.
public class collectibleScript : MonoBehaviour
{
	public bool isMysteryItem;
	public float moveTowardsSpeed = 20f;

	private bool collected;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Runner"))
		{
			collect();
		}
	}

	public void beginMoveTowards(Transform target)
	{
		StartCoroutine(moveTowards(target));
	}

	IEnumerator moveTowards(Transform target)
	{
		while (!collected && Vector3.Distance(transform.position, target.position) > 0.5f)
		{
			transform.position = Vector3.MoveTowards(transform.position, target.position, moveTowardsSpeed * Time.deltaTime);
			yield return null;
		}
		collect();
	}

	void collect()
	{
		if (!collected)
		{
			collected = true;
			mainSceneScript mainSceneScript = GameObject.Find("mainSceneObject").GetComponent<mainSceneScript>();
			if (isMysteryItem)
			{
				mainSceneScript.mysteryItemCollected = true;
			}
			else
			{
				mainSceneScript.addCoins(1);
			}
			gameObject.SetActive(false);
		}
	}
}

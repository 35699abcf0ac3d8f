using UnityEngine;

public static class GameObjectExtensions
{
	// the first descendant (not the object itself) with this tag
	public static GameObject findDeepChildWithTag(this GameObject parent, string tag)
	{
		foreach (Transform child in parent.transform)
		{
			if (child.gameObject.CompareTag(tag))
			{
				return child.gameObject;
			}
			GameObject found = child.gameObject.findDeepChildWithTag(tag);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	// an outfit prefab is the character's rig dressed differently: each of its renderers gives its material to the
	// character's part of the same name, and a part the character lacks (a hat, glasses) is copied onto the same-named parent
	public static void applyOutfit(this GameObject character, string outfitHardName)
	{
		GameObject outfit = (GameObject)Resources.Load("RiggedCharacterPrefabs/Outfits/" + outfitHardName);
		if (outfit == null)
		{
			Debug.LogError("could not load outfit " + outfitHardName);
			return;
		}
		foreach (Renderer outfitRenderer in outfit.GetComponentsInChildren<Renderer>())
		{
			Transform outfitPart = outfitRenderer.transform;
			Transform part = outfitPart == outfit.transform ? character.transform : character.transform.FindDeepChild(outfitPart.name);
			if (part != null)
			{
				Renderer partRenderer = part.GetComponent<Renderer>();
				if (partRenderer != null)
				{
					partRenderer.material = outfitRenderer.material;
				}
			}
			else
			{
				Transform parent = outfitPart.parent == outfit.transform ? character.transform : character.transform.FindDeepChild(outfitPart.parent.name);
				if (parent != null)
				{
					GameObject added = Object.Instantiate(outfitPart.gameObject);
					added.name = outfitPart.name;
					added.transform.parent = parent;
					added.transform.localPosition = outfitPart.localPosition;
					added.transform.localRotation = outfitPart.localRotation;
					added.transform.localScale = outfitPart.localScale;
				}
			}
		}
	}

	public static string nameWithCloneSuffixesRemoved(this GameObject go)
	{
		return go.name.Replace("(Clone)", string.Empty);
	}
}

using UnityEngine;

public static class TransformDeepSearch
{
	// the first descendant with this name, searching each level before going deeper into it
	public static Transform FindDeepChild(this Transform aParent, string aName)
	{
		Transform result = aParent.Find(aName);
		if (result != null)
		{
			return result;
		}
		foreach (Transform child in aParent)
		{
			result = child.FindDeepChild(aName);
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}
}

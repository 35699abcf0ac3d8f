using UnityEngine;

// Added to an instantiated level in the editor: the original level it was made from.
public class referenceScript : MonoBehaviour
{
	/// <summary>
	/// Set in the editor; nothing in this class reads or assigns it.
	/// </summary>
	public GameObject referredObject;
}

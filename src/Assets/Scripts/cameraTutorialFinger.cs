using UnityEngine;

// The tutorial finger under the main camera.
public class cameraTutorialFinger : MonoBehaviour
{
	public void hideFinger()
	{
		gameObject.SetActive(false);
	}
}

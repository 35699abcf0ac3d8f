using UnityEngine;

// On a box the rope auto-aims to: told when a rope attaches to it.
public class AttachmentTriggerBoxScript : MonoBehaviour
{
	public void triggerBox()
	{
		Debug.Log("rope attached to attachment trigger box " + gameObject.name);
	}
}

using UnityEngine;

// While drawRope, draws this object's line from the NPC's left arm to its anchor.
public class NPCRope : MonoBehaviour
{
	public GameObject NPCLeftArmRopeConnectPoint;
	public GameObject NPCAnchor;
	public bool drawRope;

	private LineRenderer lr;

	void Start()
	{
		lr = GetComponent<LineRenderer>();
	}

	void Update()
	{
		lr.enabled = drawRope;
		if (drawRope)
		{
			lr.SetPosition(0, NPCLeftArmRopeConnectPoint.transform.position);
			lr.SetPosition(1, NPCAnchor.transform.position);
		}
	}
}

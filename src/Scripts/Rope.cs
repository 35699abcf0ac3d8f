using UnityEngine;
using System;

// a thrown rope: the joint that holds the runner to its anchor
[System.Serializable]
public class Rope
{
	public SpringJoint attachedJoint;
}

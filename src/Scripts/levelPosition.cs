using UnityEngine;

//holds position coordinates of the levels
public class levelPosition {

	/// <summary>
	/// Without System.Serializable, Unity neither shows nor saves these fields in the Inspector.
	/// </summary>
	public Transform levelTransform;

	public Vector3 initialPosition;

	public int currentRun; //keeps track of which level it's on in a given run
	public int prevLevel;
	public int nextLevel;

}

using UnityEngine;

// On the main camera: follows PlayerCameraMarker along x, faster after each loop of the course.
// A stop (cameraStopped, set by camera shakes) holds the camera; it follows again after resumeAfterStoppedSeconds, as nothing else releases it.
public class CameraController : MonoBehaviour
{
	public bool cameraStopped;
	public int loopedAroundSpedUpCameraMultiplier;
	public float followSpeed = 5f;
	public float speedUpPerLoop = 0.5f;
	public float resumeAfterStoppedSeconds = 2f;

	private GameObject PlayerCameraMarker;
	private float stoppedTime;

	void Start()
	{
		PlayerCameraMarker = GameObject.FindGameObjectWithTag("PlayerCameraMarker");
	}

	void Update()
	{
		if (cameraStopped)
		{
			stoppedTime += Time.deltaTime;
			if (stoppedTime < resumeAfterStoppedSeconds)
			{
				return;
			}
			cameraStopped = false;
		}
		stoppedTime = 0f;

		float speed = followSpeed * (1f + loopedAroundSpedUpCameraMultiplier * speedUpPerLoop);
		Vector3 target = new Vector3(PlayerCameraMarker.transform.position.x, transform.position.y, transform.position.z);
		transform.position = Vector3.Lerp(transform.position, target, Mathf.Clamp(speed * Time.deltaTime, 0f, 1f));
	}
}

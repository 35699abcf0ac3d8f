using UnityEngine;

// On MobileDeviceManager: DeviceShaking is true on a frame where the accelerometer's reading jumps by more than shakeThreshold.
public class MobileDevice : MonoBehaviour
{
	public float shakeThreshold = 2f;
	public bool DeviceShaking;
	private Vector3 lastAcceleration;

	void Start()
	{
		lastAcceleration = Input.acceleration;
	}

	void Update()
	{
		Vector3 acceleration = Input.acceleration;
		DeviceShaking = Vector3.Distance(acceleration, lastAcceleration) > shakeThreshold;
		lastAcceleration = acceleration;
	}
}

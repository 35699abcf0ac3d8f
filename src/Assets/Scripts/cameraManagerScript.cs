using UnityEngine;

// On CameraManager: switches between the main camera and the close-up camera of the player.
public class cameraManagerScript : MonoBehaviour
{
	public Camera mainCamera;
	public Camera closePlayerCamera;

	public void setMainCameraActive()
	{
		closePlayerCamera.enabled = false;
		mainCamera.enabled = true;
	}

	public void setClosePlayerCameraActive()
	{
		mainCamera.enabled = false;
		closePlayerCamera.enabled = true;
	}
}

using UnityEngine;

// On CameraManager: switches the close-up camera of the player on and off. The close-up is drawn after the main
// camera, over it, so the main camera stays on (and Camera.main) under it.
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
		closePlayerCamera.enabled = true;
	}
}

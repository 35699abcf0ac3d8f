// Stand-in for the UnityAndroidPermissions plugin (AndroidPermissionsManager, AndroidPermissionCallback; no namespace).
// This is a desktop platform, where nothing needs asking: every permission is granted, and a request calls the
// granted callback for each permission asked. No dialog shows and nothing calls the denied callback.
using System;

public class AndroidPermissionCallback
{
	internal readonly Action<string> onGranted;
	internal readonly Action<string> onDenied;

	public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
	{
		onGranted = onGrantedCallback;
		onDenied = onDeniedCallback;
	}
}

public static class AndroidPermissionsManager
{
	public static bool IsPermissionGranted(string permissionName) { return true; }

	public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
	{
		foreach (string permission in permissionNames)
		{
			UnityEngine.Debug.Log("[permissions] " + permission + " granted (desktop)");
			callback.onGranted(permission);
		}
	}
}

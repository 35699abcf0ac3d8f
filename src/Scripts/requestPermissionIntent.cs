public enum requestPermissionIntent
{
	fileSave,
	fileSaveAndShowGrantedDialog,
	shareFromTexture2D,
	oneStepSharing,
	takeScreenshotWhilePaused,
	fileSaveOnly = fileSave // the name persistedPlayerDataController tests; one value
}

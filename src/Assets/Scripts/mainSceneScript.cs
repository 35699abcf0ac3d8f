using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;

// On mainSceneObject in the main scene: runs a run. Input waits for the levels to load; the run's time, score,
// coins and lives are counted here and shown through GUIManager; deaths respawn the runner or open the revive panel;
// the run's results go to runtimeVariables when it ends, for the scoring scene.
public class mainSceneScript : MonoBehaviour
{
	public bool AllowMainGameInput;
	public bool killPlayerSubroutineAlreadyRunning;
	public float PlayerCameraMarkerOffset;
	public int currentRopeOffset;
	public bool recordPlayerData = true;
	public int totalRopesThrown;
	public int ropesThrownInLastFewSeconds;
	public float elapsedTime;
	public int livesLeft = 3;
	public bool revivePanelShowing;
	public bool showTutorial;
	public bool mysteryItemCollected;
	public float respawnDelaySeconds = 1f;
	public float countdownEndDelaySeconds = 2f;
	public float hitVelocity = 20f;

	private GameEventManager GameEventManager;
	private GUIManager GUIManager;
	private LevelManagerScript LevelManagerScript;
	private DebugScript DebugScript;
	private persistedPlayerDataController persistedPlayerDataController;
	private runtimeVariables runtimeVariables;
	private GameObject CurrentPlayer;
	private GameObject CharacterRoot;
	private Runner Runner;
	private SwingController SwingController;
	private CharacterInformationScript CharacterInformationScript;
	private int coinsCollected;
	private float distanceTravelled;
	private bool levelsLoaded;
	private bool runEnded;
	private float startX;
	private float playerStartX;

	void Start()
	{
		GameEventManager = GameObject.Find("GameEventManager").GetComponent<GameEventManager>();
		GUIManager = GameObject.Find("GUIManager").GetComponent<GUIManager>();
		LevelManagerScript = GameObject.Find("LevelManager").GetComponent<LevelManagerScript>();
		DebugScript = GameObject.Find("DebugManager").GetComponent<DebugScript>();
		GameObject PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
		persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
		runtimeVariables = PersistentGameObject.GetComponent<runtimeVariables>();
		CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
		CharacterRoot = CurrentPlayer.findDeepChildWithTag("CharacterRoot");
		Runner = CurrentPlayer.GetComponent<Runner>();
		SwingController = CurrentPlayer.GetComponent<SwingController>();
		CharacterInformationScript = CurrentPlayer.GetComponent<CharacterInformationScript>();

		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
		GameEventManager.GameExitOrRestart += GameExitOrRestart;
		// the kept persistent object finds this scene's GUIManager, for the revive ad's reward
		persistedPlayerDataController.findReferenceToSceneObject();

		showTutorial = persistedPlayerDataController.persistedPlayerData.firstRun;

		runtimeVariables.currentGameCharacterWasOnTrial = false;
		runtimeVariables.currentGameCharactersMysteryItemCollected = false;
		runtimeVariables.currentGameCoinsCollected = 0;
		runtimeVariables.currentGameDistanceTravelled = 0f;
		runtimeVariables.currentGameElapsedTime = 0f;
		runtimeVariables.currentGameEndedRunManually = false;
		runtimeVariables.currentGameRopesThrown = 0;
		runtimeVariables.currentGameActualCharacterPositionOnEnd = Vector3.zero;
		runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame = false;
		runtimeVariables.currentGameIsFirstRunTutorial = showTutorial;

		// distance counts from where the character starts, before a debug start offset moves it on
		startX = CharacterRoot.transform.position.x;
		playerStartX = CurrentPlayer.transform.position.x;
		PersistentGameObjectScript PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();
		if (PersistentGameObjectScript.CharacterStartOffset != 0)
		{
			CurrentPlayer.transform.position = new Vector3(CurrentPlayer.transform.position.x + PersistentGameObjectScript.CharacterStartOffset, CurrentPlayer.transform.position.y, CurrentPlayer.transform.position.z);
			PersistentGameObjectScript.CharacterStartOffset = 0;
		}
	}

	void Update()
	{
		if (!levelsLoaded || runEnded || revivePanelShowing)
		{
			return;
		}

		elapsedTime += Time.deltaTime;
		if (CharacterRoot.transform.position.x - startX > distanceTravelled)
		{
			distanceTravelled = CharacterRoot.transform.position.x - startX;
		}

		switch (CharacterInformationScript.charScoringType)
		{
			case characterScoringType.maxDistance:
				GUIManager.SetScoreText(distanceTravelled);
				break;
			case characterScoringType.numberOfRopesThrown:
				GUIManager.SetScoreText(totalRopesThrown);
				break;
			default:
				// time trial and countdown: GUIManager counts a countdown down from the character's start time
				GUIManager.SetScoreText(elapsedTime);
				break;
		}
	}

	// after the coroutines of the frame, so that nothing lets input in while the levels load
	void LateUpdate()
	{
		if (!levelsLoaded)
		{
			if (getStillWaitingForLevelsToLoad())
			{
				AllowMainGameInput = false;
			}
			else
			{
				levelsLoaded = true;
				GUIManager.showLoadingPanel(false);
				AllowMainGameInput = true;
				persistedPlayerDataController.persistedPlayerData.mainSceneLoadTime = Time.realtimeSinceStartup - persistedPlayerDataController.startLoadMainSceneProcessTimeStamp;
				if (showTutorial)
				{
					persistedPlayerDataController.persistedPlayerData.firstRun = false;
					persistedPlayerDataController.fileSave();
				}
			}
		}
	}

	public bool getStillWaitingForLevelsToLoad()
	{
		return DebugScript.levelCycling && !LevelManagerScript.getLevelsFullyLoadedStatus();
	}

	public bool getNeedToHideIconsOnStart()
	{
		return showTutorial;
	}

	public void addCoins(int coins)
	{
		coinsCollected += coins;
		GUIManager.SetCoinsText(coinsCollected);
	}

	// deathType 1: fell below the level; 2: hit (or exploded at the finish), which flings the body
	public void KillPlayer(int deathType)
	{
		if (killPlayerSubroutineAlreadyRunning)
		{
			return;
		}
		killPlayerSubroutineAlreadyRunning = true;

		if (deathType == 2)
		{
			foreach (Rigidbody rb in CurrentPlayer.GetComponentsInChildren<Rigidbody>())
			{
				rb.isKinematic = false;
				rb.velocity = new Vector3(Random.value * 2f - 1f, Random.value, Random.value * 2f - 1f) * hitVelocity;
			}
		}
		if (runEnded)
		{
			return;
		}

		AllowMainGameInput = false;
		SwingController.DestroyRope();
		livesLeft--;
		GUIManager.SetLivesText(livesLeft);

		if (livesLeft > 0)
		{
			StartCoroutine(respawnPlayer());
		}
		else
		{
			revivePanelShowing = true;
			GUIManager.showRevivePanel();
		}
	}

	public void startRespawnPlayerAfterReviveCoroutine()
	{
		revivePanelShowing = false;
		livesLeft = 1;
		GUIManager.SetLivesText(livesLeft);
		StartCoroutine(respawnPlayer());
	}

	// the runner comes back at the start of the level the camera is in, at its starting height: that level and the ones
	// ahead are already laid out, so the level cycling goes on from there
	IEnumerator respawnPlayer()
	{
		yield return new WaitForSeconds(respawnDelaySeconds);

		Runner.resetCharacterOrientation();
		if (DebugScript.levelCycling)
		{
			float levelX = LevelManagerScript.getCurrentLevelTransformPosition().x;
			CurrentPlayer.transform.position = new Vector3(levelX + playerStartX, CurrentPlayer.transform.position.y, CurrentPlayer.transform.position.z);
		}
		yield return null;

		Runner.restartCharacterLimbs();
		GameEventManager.triggerGetGameReferences();
		AllowMainGameInput = true;
		killPlayerSubroutineAlreadyRunning = false;
	}

	public void handleCountdownPlaymodeRunningOutOfTime()
	{
		if (!runEnded)
		{
			GameEventManager.TriggerLoadScoringScreenAfterDelay(countdownEndDelaySeconds, false);
		}
	}

	void GameStart()
	{
		MasterAudio.StartPlaylist(CharacterInformationScript.audioPlaylistName);
	}

	// the finish or a countdown running out: the run's screenshot is taken for the scoring scene to share
	void GameOver()
	{
		if (!runEnded)
		{
			endRun();
			persistedPlayerDataController.InvokeCaptureScreenshot();
		}
	}

	void GameExitOrRestart()
	{
		if (!runEnded)
		{
			endRun();
		}
	}

	void endRun()
	{
		runEnded = true;
		AllowMainGameInput = false;
		runtimeVariables.currentGameDistanceTravelled = distanceTravelled;
		// a countdown's time stops at its start time, where the countdown ran out
		float countdownStart = CharacterInformationScript.startTimeForCountdownSeconds;
		runtimeVariables.currentGameElapsedTime = CharacterInformationScript.charScoringType == characterScoringType.countdown && elapsedTime > countdownStart ? countdownStart : elapsedTime;
		runtimeVariables.currentGameRopesThrown = totalRopesThrown;
		runtimeVariables.currentGameCoinsCollected = coinsCollected;
		runtimeVariables.currentGameCharactersMysteryItemCollected = mysteryItemCollected;
		runtimeVariables.currentGameActualCharacterPositionOnEnd = CharacterRoot.transform.position;
	}
}

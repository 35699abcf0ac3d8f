/*
 * Runs the HUD and menu panels of the play scene. References to scene objects, persistent objects
 * and UI text components are found by name or tag and cached. Start attaches handlers to the
 * GameEventManager events and then fires the game start event. Other scripts push score, coin and
 * lives values through the Set*Text methods, and SetScoreText also moves the max-distance target
 * shown on the pause screen. Each panel is a named child of GUICanvas: show methods hide every
 * child and then activate one, and pausing sets Time.timeScale to 0 and turns off
 * mainSceneScript.AllowMainGameInput. Ad-revive and internet-modal requests only set flags, and
 * Update acts on them in the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;

using System;

using DarkTonic.MasterAudio;

using UnityEngine.Purchasing;


public class GUIManager : MonoBehaviour {
    public GameObject GUICanvas;
    /// <summary>
    /// Assigned to this in Start.
    /// </summary>
    private GUIManager instance;
    public GameObject NoFingerIcon;
    /// <summary>
    /// Highest score shown so far, for scoring types other than timeTrial and countdown.
    /// SetScoreText ignores any score that does not exceed it, so that display never counts down.
    /// </summary>
    public float maximumScoreSoFar;
    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;
    private GameObject PersistentGameObject;
    private PersistentGameObjectScript PersistentGameObjectScript;
    private persistedPlayerDataController persistedPlayerDataController;
    private runtimeVariables persistentGOruntimeVars;
    private GameObject MainCamera;
    private CameraController CameraController;
    private GameObject MobileDeviceManager;
    private MobileDevice MobileDeviceScript;
    /// <summary>
    /// True while the pause, how-to-play or revive panel is up. Escape uses it to choose between
    /// opening the pause panel and opening the quit modal.
    /// </summary>
    private bool gamePaused;
    private GameObject mainSceneObject;
    private mainSceneScript mainSceneScript;
    private GameObject CameraManager;
    private cameraManagerScript cameraManagerScript;
    private Touch touch;
    public bool blinkingGUI;
    /// <summary>
    /// Last score string copied while the HUD score text was active. The pause panel shows this
    /// value.
    /// </summary>
    string tempText;
    private int tempInt;
    private float differenceFromCountDownTotal;
    private Image img;
    private GameObject CurrentPlayer;
    private CharacterInformationScript CharacterInformationScript;
    /// <summary>
    /// Cached from the CurrentPlayer object in GetGameReferences. It keeps its default value if no
    /// object has that tag.
    /// </summary>
    private characterScoringType currentPlayerScoringType;

    public GameObject scoreDisplay;
    private Animator scoreDisplayAnimator;
    public Color scoreDisplayColorOnceAnimated;

    public GameObject charScoringTypeIcon;
    public GameObject pauseScreenCharScoringTypeIcon;
    /// <summary>
    /// Star thresholds of the selected character, looked up once in
    /// calculateTargetScoreForPauseScreenOnGameStartOnly and read again by
    /// recalculateMaxDistanceTargetScoreAndUpdatePauseScreen.
    /// </summary>
    private starScores charStarScores;
    public Sprite timeTrialIcon;
    public Sprite maxDistanceIcon;
    public Sprite countdownIcon;
    public Sprite numberOfRopesThrownIcon;

    public GameObject scoreDisplayTPGO;
    private TextMeshProUGUI scoreDisplayTP;

    public GameObject livesDisplayTPGO;
    private TextMeshProUGUI livesDisplayTP;
    private uiTextAnimations livesDisplayTPTextAnimationScript;
    private uiAnimations livesDisplayParentAnimationScript;

    public GameObject totalStarDisplayTPGO;
    private TextMeshProUGUI totalStarDisplayTP;

    public GameObject coinDisplayTPGO;
    private uiAnimations coinDisplayParentAnimationScript;
    private TextMeshProUGUI coinDisplayTP;
    private uiTextAnimations coinDisplayTPTextAnimationScript;

    public GameObject coinDisplayPauseTPGO;
    private TextMeshProUGUI coinDisplayPauseTP;

    public GameObject livesDisplayPauseTPGO;
    private TextMeshProUGUI livesDisplayPauseTP;

    public GameObject scoreDisplayPauseTPGO;
    private TextMeshProUGUI scoreDisplayPauseTP;

    /// <summary>
    /// Makes the target-score calculation run only once for the lifetime of this component.
    /// </summary>
    private bool targetScoreAlreadyCalculated;
    public GameObject targetScorePauseTPGO;
    private TextMeshProUGUI targetScorePauseTP;

    public GameObject targetScoreStar1;
    public GameObject targetScoreStar2;
    public GameObject targetScoreStar3;

    public GameObject scoreText;
    /// <summary>
    /// Target value last written to scoreText on the pause screen.
    /// </summary>
    public float scoreToShow;
    /// <summary>
    /// Threshold that SetScoreText compares max-distance scores against. Crossing it recalculates
    /// the target and plays the score animation. It becomes extremelyLargeNumber once no higher
    /// target remains, so the animation cannot fire again.
    /// </summary>
    public float currentMaxDistanceTargetScore;
    public GameObject bestText;
    /// <summary>
    /// Passed to scoreNumberFormattedString on every call; this class never assigns it.
    /// </summary>
    private TimeSpan timeSpan;

    /// <summary>
    /// True while reenableGameInputAfterTime is waiting out its 0.1 s delay.
    /// </summary>
    public bool reenableGameInputAfterTimeRunning = true;

    public GameObject coinDisplay;
    public GameObject livesDisplay;
    public GameObject totalStarDisplay;

    public GameObject musicEnabledOptionImage;
    public GameObject soundEffectEnabledOptionImage;

    /// <summary>
    /// Starts true, is cleared in Start and GameStart, and is set again by GameOver. Update
    /// combines it with readyToSkipFinishAnimation to decide when to exit automatically.
    /// </summary>
    public bool guiGameOver = true;
    public GameObject finishPane;

    public GameObject pauseButton;

    string currentScoreString;

    /// <summary>
    /// Coin balance read once in Start. SetCoinsText adds the run's coin total to it, so the coins
    /// argument is coins earned this run, not a new balance.
    /// </summary>
    int startingCoinBalance;
    string currentCoinsString;

    private bool initialised;

    public GameObject modalCanvas2Choices;

    public GameObject modalCanvasInternetFailure;
    public GameObject modalCanvasConnectingToInternet;

    /// <summary>
    /// These three fields hold modal canvas state written by queueShowModalCanvases. Update applies
    /// them on its next run.
    /// </summary>
    private bool needToUpdateModalInternetCanvases;
    private bool modalConnectingToInternetShow;
    private bool modalInternetFailureShow;

    /// <summary>
    /// Set by watchAnAdReviveCallback and consumed in Update, so the revive runs inside the normal
    /// frame loop.
    /// </summary>
    private bool triggerWatchAnAdReviveCallbackInUpdate;

    public GameObject logoForScreenShot;
    public GameObject screenshotPanelBackButton;
    public GameObject screenshotPanelTakeScreenshotButton;

    /// <summary>
    /// Only stored here; GameExitOrRestart sets it to true.
    /// </summary>
    public bool blankLoadingPanelNeedsToShow;

    /// <summary>
    /// Makes Update fire triggerGameExitOrRestart at most once after the finish.
    /// </summary>
    private bool alreadyTriggeredGameExitOrRestart;

    /// <summary>
    /// Time.time at GameFinish, and the time elapsed since then as measured in Update.
    /// </summary>
    private float timeAtFinish;
    private float timeSinceFinishTriggered;

    /// <summary>
    /// Set through setReadyToSkipFinishAnimation. Until it is true, Update never exits on its own
    /// after the finish.
    /// </summary>
    private bool readyToSkipFinishAnimation;
    public GameObject readyToSkipFinishAnimationButton;

    /// <summary>
    /// Unlock record of the selected character, loaded together with the first target score. When
    /// it is null, target updates do nothing.
    /// </summary>
    private characterUnlock currentCharacterUnlock;

    // Use this for initialization
    void Start() {
        instance = this;
        
        // References must be resolved first, because the GameEventManager used for subscribing
        // comes from GetGameReferences.
        GetGameReferences();
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;
        GameEventManager.GetGameReferences += GetGameReferences;
        GameEventManager.GameFinish += GameFinish;
        GameEventManager.GameExitOrRestart += GameExitOrRestart;
        // Fired only after the handlers above are attached, so this object's own GameStart can
        // receive it.
        GameEventManager.TriggerGameStart();

        guiGameOver = false;
        finishPane.SetActive(false);

        // Snapshot taken before any coins of this run are added; SetCoinsText builds on this
        // value.
        startingCoinBalance = persistedPlayerDataController.persistedPlayerData.totalCoinBalance;

        persistedPlayerDataController.textureSS = null;

        // White marks an enabled option and black a disabled one. If an option is missing from the
        // list, its image keeps its current colour. The same variable is reused for the music
        // option.
        var foundSEEffectOption = persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r => r.name == "soundEffectEnabledOption");
        if (foundSEEffectOption != null) {
            if (foundSEEffectOption.enabled) {
                soundEffectEnabledOptionImage.GetComponent<Image>().color = Color.white;
            } else {
                soundEffectEnabledOptionImage.GetComponent<Image>().color = Color.black;
            }
        }

        foundSEEffectOption = persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r => r.name == "musicEnabledOption");
        if (foundSEEffectOption != null) {
            if (foundSEEffectOption.enabled) {
                musicEnabledOptionImage.GetComponent<Image>().color = Color.white;
            } else {
                musicEnabledOptionImage.GetComponent<Image>().color = Color.black;
            }
        }

        // showInGamePanel hides every canvas child, so the loading panel must be activated after
        // it. In the reverse order the loading panel would be hidden again.
        showInGamePanel();
        showLoadingPanel(true);

        // In trailer recording mode, the whole GUI and the first child of the main camera are
        // turned off, and the main camera is used.
        if (ropeGameConstants.recordingForTrailer) {
            this.GUICanvas.SetActive(false);
            cameraManagerScript.setMainCameraActive();
            this.MainCamera.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Grows the finish pane and records the finish time for Update's 2-second check. The skip
    /// button is only offered once the player has at least three character unlocks.
    /// </summary>
    private void GameFinish() {
        StartCoroutine(expandFinishPane());
        if (persistedPlayerDataController.persistedPlayerData.characterUnlocks.Count>=3) {
            StartCoroutine(showSkipFinishAnimationButtonAfterTime());
        }
        timeAtFinish = Time.time;
    }
    /// <summary>
    /// Finds scene objects by exact name and caches their components. Besides Start, OnEnable, the
    /// GetGameReferences event and the end-run and restart clicks also call it. Only the persistent
    /// object and the current player are null-checked; every other lookup needs its object to be
    /// present.
    /// </summary>
    void GetGameReferences() {
        if (this != null) {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();

            MainCamera = GameObject.Find("Main Camera");
            CameraController = MainCamera.GetComponent<CameraController>();

            MobileDeviceManager = GameObject.Find("MobileDeviceManager");
            MobileDeviceScript = MobileDeviceManager.GetComponent<MobileDevice>();

            mainSceneObject = GameObject.Find("mainSceneObject");
            mainSceneScript = mainSceneObject.GetComponent<mainSceneScript>();

            CameraManager = GameObject.Find("CameraManager");
            cameraManagerScript = CameraManager.GetComponent<cameraManagerScript>();

            // The persistent object is found by tag, and its data controller and runtime variables
            // come from that same object.
            PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
            if(PersistentGameObject != null) {
                PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();
            }
            if (PersistentGameObject != null) {
                persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
                persistentGOruntimeVars = PersistentGameObject.GetComponent<runtimeVariables>();
            }

            CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
            if (CurrentPlayer != null) {
                CharacterInformationScript = CurrentPlayer.GetComponent<CharacterInformationScript>();
                // The scoring type is cached here for SetScoreText. GameStart reads it straight
                // from CharacterInformationScript instead.
                currentPlayerScoringType = CharacterInformationScript.charScoringType;
            }

            scoreDisplayTP = scoreDisplayTPGO.GetComponent<TextMeshProUGUI>();
            scoreDisplayAnimator = scoreDisplay.GetComponent<Animator>();

            livesDisplayTP = livesDisplayTPGO.GetComponent<TextMeshProUGUI>();
            // The uiAnimations scripts for lives and coins sit on the parents of the text objects,
            // and the uiTextAnimations scripts sit on the text objects themselves.
            livesDisplayParentAnimationScript = livesDisplayTPGO.transform.parent.gameObject.GetComponent<uiAnimations>();
            livesDisplayTPTextAnimationScript = livesDisplayTPGO.GetComponent<uiTextAnimations>();

            totalStarDisplayTP = totalStarDisplayTPGO.GetComponent<TextMeshProUGUI>();
            coinDisplayTP = coinDisplayTPGO.GetComponent<TextMeshProUGUI>();
            coinDisplayPauseTP = coinDisplayPauseTPGO.GetComponent<TextMeshProUGUI>();
            livesDisplayPauseTP = livesDisplayPauseTPGO.GetComponent<TextMeshProUGUI>();

            coinDisplayParentAnimationScript = coinDisplayTPGO.transform.parent.gameObject.GetComponent<uiAnimations>();
            coinDisplayTPTextAnimationScript = coinDisplayTPGO.GetComponent<uiTextAnimations>();

            scoreDisplayPauseTP = scoreDisplayPauseTPGO.GetComponent<TextMeshProUGUI>();
            targetScorePauseTP = targetScorePauseTPGO.GetComponent<TextMeshProUGUI>();
        }
    }
    /// <summary>
    /// Unity calls OnEnable before Start, so references exist before Start subscribes to events.
    /// </summary>
    private void OnEnable() {
        GetGameReferences();
    }
    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it
    /// resumes. Both cases open the pause panel unless screenshot mode is on. If the revive panel
    /// was up, it is shown again, because showPausePanel hides every panel.
    /// </summary>
    private void OnApplicationPause(bool paused) {
        if (!ropeGameConstants.disablePauseScreenAsTakingScreenshotsForAppStore) {
            showPausePanel();
            if (mainSceneScript.revivePanelShowing) {
                showRevivePanel();
            }
        }
    }
    void Update() {
        // Runs once, on the first Update after Start.
        if (!initialised) {
            initialised = true;
            // When icons must be hidden at start, they are deactivated and brought back after 5
            // seconds. Otherwise the coin, lives and star text is filled in, and the coin display
            // is faded in.
            if (mainSceneScript.getNeedToHideIconsOnStart()) {
                totalStarDisplay.SetActive(false);
                coinDisplay.SetActive(false);
                livesDisplay.SetActive(false);
                StartCoroutine(reenableIconsAfterTime());
            } else {
                currentCoinsString = (startingCoinBalance).ToString();
                coinDisplayTP.SetText(currentCoinsString);
                coinDisplay.GetComponent<CanvasGroup>().alpha = 1;
                coinDisplayParentAnimationScript.Animate(true);

                livesDisplayTP.SetText(mainSceneScript.livesLeft.ToString());
                livesDisplayPauseTP.SetText(mainSceneScript.livesLeft.ToString());

                // Shows unlocked stars over the fixed total, for example 12 of 45 as "12/45".
                totalStarDisplayTP.SetText(persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked + "/" + ropeGameConstants.totalPossibleStarsExcludingHiddenAndBuyOnlyCharsStars);
            }

            calculateTargetScoreForPauseScreenOnGameStartOnly();
        }

        // After game over, once skipping is allowed, waits until more than 2 s have passed since
        // timeAtFinish. For example, a finish at 30.0 fires the exit once Time.time passes 32.0.
        // If GameFinish never ran, timeAtFinish stays 0 and the check passes as soon as Time.time
        // exceeds 2.
        if(guiGameOver 
            && readyToSkipFinishAnimation 
            && alreadyTriggeredGameExitOrRestart == false)
        {
            timeSinceFinishTriggered = Time.time - timeAtFinish;
            if(timeSinceFinishTriggered > 2f)
            {
                this.alreadyTriggeredGameExitOrRestart = true;
                this.GameEventManager.triggerGameExitOrRestart();

            }
        }

        // Escape is also the Android back button. The first press pauses the game; a press while
        // paused opens the quit modal.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (!gamePaused) {
                showPausePanel();
            } else {
                showModalQuitPanel();
            }
            
        }

        // Applies the latest queued modal state once and then clears the request.
        if (needToUpdateModalInternetCanvases) {
            needToUpdateModalInternetCanvases = false;
            showModalCanvasInternetFailure(modalInternetFailureShow);
            showModalCanvasConnectingToInternet(modalConnectingToInternetShow);
        }

        // Runs the revive reward once per queued callback.
        if (triggerWatchAnAdReviveCallbackInUpdate) {
            triggerWatchAnAdReviveCallbackInUpdate = false;
            watchAnAdReviveCallbackViaUpdate();
        }
    }
    /// <summary>
    /// WaitForSeconds uses scaled time, so this wait stalls while Time.timeScale is 0.
    /// </summary>
    IEnumerator reenableIconsAfterTime() {
        yield return new WaitForSeconds(5f);
        totalStarDisplay.SetActive(true);
        coinDisplay.SetActive(true);
        livesDisplay.SetActive(true);
        yield return null;
    }
    /// <summary>
    /// Lets Update begin its 2-second check before exiting.
    /// </summary>
    public void setReadyToSkipFinishAnimation() {
        readyToSkipFinishAnimation = true;
    }
    /// <summary>
    /// Resets time scale, then gives the HUD icon and the pause-screen icon the sprite that matches
    /// the scoring type. A type not listed leaves both sprites unchanged.
    /// </summary>
    void GameStart() {
        Time.timeScale = 1;
        switch (CharacterInformationScript.charScoringType) {
            case characterScoringType.maxDistance:
                charScoringTypeIcon.GetComponent<Image>().sprite = maxDistanceIcon;
                pauseScreenCharScoringTypeIcon.GetComponent<Image>().sprite = maxDistanceIcon;
                break;
            case characterScoringType.numberOfRopesThrown:
                charScoringTypeIcon.GetComponent<Image>().sprite = numberOfRopesThrownIcon;
                pauseScreenCharScoringTypeIcon.GetComponent<Image>().sprite = numberOfRopesThrownIcon;
                break;
            case characterScoringType.timeTrial:
                charScoringTypeIcon.GetComponent<Image>().sprite = timeTrialIcon;
                pauseScreenCharScoringTypeIcon.GetComponent<Image>().sprite = timeTrialIcon;
                break;
            case characterScoringType.countdown:
                charScoringTypeIcon.GetComponent<Image>().sprite = countdownIcon;
                pauseScreenCharScoringTypeIcon.GetComponent<Image>().sprite = countdownIcon;
                break;
        }
        guiGameOver = false;
    }
    /// <summary>
    /// Undoes the pause state by restoring time scale and unpausing playlists. It then hides every
    /// panel, switches to the main camera and shows the blank loading panel.
    /// </summary>
    void GameExitOrRestart() {
        Time.timeScale = 1;
        MasterAudio.UnpauseAllPlaylists();
        hideAllMenuPanels();
        cameraManagerScript.setMainCameraActive();
        setBlankLoadingPanelNeedsToShow(true);
        showBlankLoadingPanel(true);
    }
    /// <summary>
    /// Marks the GUI as over, removes the pause button and stops the camera controller.
    /// </summary>
    void GameOver() {
        guiGameOver = true;
        pauseButton.SetActive(false);
        CameraController.enabled = false;
    }

    /// <summary>
    /// Calls made before mainSceneScript.elapsedTime passes 1 second are ignored, so start-up
    /// values neither update nor animate the lives display. The pause-screen copy is updated
    /// together with the HUD. The text animation only plays when its component is active and
    /// enabled.
    /// </summary>
    public void SetLivesText(int lives) {
        if(mainSceneScript.elapsedTime > 1f) {
            this.livesDisplayTP.SetText(lives.ToString());
            this.livesDisplayParentAnimationScript.Animate(true);


            this.livesDisplayPauseTP.SetText(lives.ToString());

            if (livesDisplayTPTextAnimationScript.isActiveAndEnabled) {
                livesDisplayTPTextAnimationScript.AnimateText();
            }
        }
    }
    /// <summary>
    /// Shows the starting balance plus this run's coins. For example, a start of 120 and
    /// SetCoinsText(5) shows "125". Setting alpha to 1 makes the display visible again after
    /// showInGamePanel has faded it out.
    /// </summary>
    public void SetCoinsText(int coins) {
        currentCoinsString = (startingCoinBalance + coins).ToString();
        coinDisplayTP.SetText(currentCoinsString);
        coinDisplay.GetComponent<CanvasGroup>().alpha = 1;
        coinDisplayParentAnimationScript.Animate(true);

        if (coinDisplayTPTextAnimationScript.isActiveAndEnabled) {
            coinDisplayTPTextAnimationScript.AnimateText();
        }
    }
    /// <summary>
    /// Time trial and countdown scores redraw the text on every call. Other types redraw only when
    /// the score beats maximumScoreSoFar, so an equal or lower score changes nothing.
    /// </summary>
    public void SetScoreText(float score) {
        if (currentPlayerScoringType == characterScoringType.timeTrial) {
            currentScoreString = numberExtensionsTR.scoreNumberFormattedString(score, characterScoringType.timeTrial, timeSpan);
            // This check only writes a log line; the text is set the same way either way.
            if (currentScoreString.Contains("10:00:")) {
                Debug.Log("set to not rich text");
            }
            scoreDisplayTP.SetText(currentScoreString);
        } else if (currentPlayerScoringType == characterScoringType.countdown) {
            currentScoreString = numberExtensionsTR.scoreNumberFormattedString(score, characterScoringType.countdown, timeSpan, CharacterInformationScript.startTimeForCountdownSeconds);
            // A minus sign in the formatted countdown means time has run out. The display is
            // clamped to "0:00", and the main scene is notified.
            if (currentScoreString.Contains("-")) {
                currentScoreString = "0:00";
                mainSceneScript.handleCountdownPlaymodeRunningOutOfTime();
            }
            scoreDisplayTP.SetText(currentScoreString);
        } else if(score > maximumScoreSoFar){
            
            currentScoreString = numberExtensionsTR.scoreNumberFormattedString(score, currentPlayerScoringType, timeSpan);

            // For max distance, passing the current target moves to the next target and plays the
            // score animation.
            if (currentPlayerScoringType == characterScoringType.maxDistance && score > currentMaxDistanceTargetScore) {
                recalculateMaxDistanceTargetScoreAndUpdatePauseScreen(score);
                animateScoreText();
            }

            scoreDisplayTP.SetText(currentScoreString);
            maximumScoreSoFar = score;
        }
    }
    /// <summary>
    /// Chooses the next target from the score, checking the best-score case first. With thresholds
    /// 100, 200 and 300: a score of 150 shows 200 with two stars; 250 shows 300 with three stars;
    /// 310 shows 300 and sets an unreachable target. With three stars already unlocked and a score
    /// above topScore, it shows "best" with topScore instead. If no branch matches, scoreToShow
    /// stays 0 and that zero is written.
    /// </summary>
    private void recalculateMaxDistanceTargetScoreAndUpdatePauseScreen(float currentScore) {
        scoreToShow = 0;
        if (currentCharacterUnlock!=null) {
            if (currentCharacterUnlock.starsUnlocked == 3 && currentScore > currentCharacterUnlock.topScore) {
                targetScoreStar1.SetActive(false);
                bestText.SetActive(true);

                scoreToShow = currentCharacterUnlock.topScore;
                currentMaxDistanceTargetScore = ropeGameConstants.extremelyLargeNumber;
            } else if (currentScore > charStarScores.threeStarScore) {
                targetScoreStar1.SetActive(true);
                bestText.SetActive(false);

                targetScoreStar1.GetComponent<Image>().enabled = true;
                targetScoreStar2.GetComponent<Image>().enabled = true;
                targetScoreStar3.GetComponent<Image>().enabled = true;

                scoreToShow = charStarScores.threeStarScore;
                currentMaxDistanceTargetScore = ropeGameConstants.extremelyLargeNumber;
            } else if (currentScore > charStarScores.twoStarScore) {
                targetScoreStar1.SetActive(true);
                bestText.SetActive(false);

                targetScoreStar1.GetComponent<Image>().enabled = true;
                targetScoreStar2.GetComponent<Image>().enabled = true;
                targetScoreStar3.GetComponent<Image>().enabled = true;

                scoreToShow = charStarScores.threeStarScore;
                currentMaxDistanceTargetScore = charStarScores.threeStarScore;
            } else if (currentScore > charStarScores.oneStarScore) {
                targetScoreStar1.SetActive(true);
                bestText.SetActive(false);

                targetScoreStar1.GetComponent<Image>().enabled = true;
                targetScoreStar2.GetComponent<Image>().enabled = true;
                targetScoreStar3.GetComponent<Image>().enabled = false;

                scoreToShow = charStarScores.twoStarScore;
                currentMaxDistanceTargetScore = charStarScores.twoStarScore;
            }

            if (CharacterInformationScript != null) {
                scoreText.GetComponent<TextMeshProUGUI>().SetText(numberExtensionsTR.scoreNumberFormattedString(scoreToShow, CharacterInformationScript.charScoringType, timeSpan, CharacterInformationScript.startTimeForCountdownSeconds, true));
            }
        }
    }
    /// <summary>
    /// Wrapper that lets callers outside coroutines start disableInputForTimePeriod.
    /// </summary>
    public void startDisableInputForTimePeriodCoRoutine(float disableForSeconds, bool showNoFingerIcon) {
        StartCoroutine(disableInputForTimePeriod(disableForSeconds,showNoFingerIcon));
    }
    /// <summary>
    /// Turns input off, waits the given scaled seconds and turns it back on. The optional blink
    /// coroutine also turns input back on when it ends.
    /// </summary>
    public IEnumerator disableInputForTimePeriod(float disableForSeconds, bool showNoFingerIcon) {
        if (showNoFingerIcon) {
            StartCoroutine(blinkGUIforTimePeriod(NoFingerIcon, disableForSeconds, 0.5f, 0.1f, true));
        }
        mainSceneScript.AllowMainGameInput = false;
        yield return new WaitForSeconds(disableForSeconds);
        mainSceneScript.AllowMainGameInput = true;
        yield return null;
    }
    /// <summary>
    /// Starts the pane flat and adds 0.05 to its y scale each frame, taking about 20 frames. The
    /// final assignment pins y to exactly 1, because the float steps can end slightly above it.
    /// </summary>
    IEnumerator expandFinishPane() {
        finishPane.SetActive(true);
        Vector3 finishPaneVector = new Vector3(1f, 0f, 1f);
        while (finishPaneVector.y < 1) {
            finishPaneVector.y += 0.05f;
            finishPane.transform.localScale = finishPaneVector;
            yield return null;
        }
        finishPaneVector.y = 1f;
        finishPane.transform.localScale = finishPaneVector;
        yield return null;
    }
    /// <summary>
    /// After 2 s of scaled time, makes the skip button interactable and plays its animation.
    /// </summary>
    IEnumerator showSkipFinishAnimationButtonAfterTime() {
        Debug.Log("clicked skip finish");
        yield return new WaitForSeconds(2f);
        readyToSkipFinishAnimationButton.GetComponent<Button>().interactable = true;
        readyToSkipFinishAnimationButton.GetComponent<uiAnimations>().Animate(false);
        yield return null;
    }
    /// <summary>
    /// Only one blink runs at a time: a call made while blinkingGUI is true does nothing. Each
    /// cycle shows the image for blinkOnTime, hides it for blinkOffTime and adds both times to
    /// blinkTime. With 2 s, 0.5 and 0.1, cycles start at 0, 0.6, 1.2 and 1.8, so the blink lasts
    /// about 2.4 s. Clearing blinkingGUI from outside ends the loop after the current cycle. Input
    /// is always turned back on at the end, even when enforceDisAllowMainGameInput is false.
    /// </summary>
    public IEnumerator blinkGUIforTimePeriod(GameObject inputObject,float blinkSeconds,float blinkOnTime,float blinkOffTime,bool enforceDisAllowMainGameInput) {
        float blinkTime = 0f;
        if(blinkingGUI==false){
            blinkingGUI = true;
            while(blinkTime <= blinkSeconds && blinkingGUI==true){
                if(blinkingGUI==true){
                    this.img = inputObject.GetComponent<Image>();
                    this.img.enabled = true;
                    if(enforceDisAllowMainGameInput==true){
                        mainSceneScript.AllowMainGameInput = false;
                    }
                }
                yield return new WaitForSeconds(blinkOnTime);
                this.img = inputObject.GetComponent<Image>();
                this.img.enabled = false;
                blinkTime += blinkOffTime + blinkOnTime;
                if(enforceDisAllowMainGameInput==true){
                    mainSceneScript.AllowMainGameInput = false;
                }
                yield return new WaitForSeconds(blinkOffTime);
            }
            blinkingGUI = false;
            mainSceneScript.AllowMainGameInput = true;
            yield return null;
        }
    }
    /// <summary>
    /// Input returns after 0.1 s of scaled time. showInGamePanel starts this wait before it sets
    /// Time.timeScale to 1, and the wait only advances once time is running.
    /// </summary>
    IEnumerator reenableGameInputAfterTime() {
        reenableGameInputAfterTimeRunning = true;
        yield return new WaitForSeconds(0.1f);
        mainSceneScript.AllowMainGameInput = true;
        reenableGameInputAfterTimeRunning = false;
        yield return null;
    }
    public void showInGamePanelClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click");
        showInGamePanel();
    }
    /// <summary>
    /// The unpause path: it hides every panel, shows the in-game panel, switches to the main
    /// camera, resumes time and playlists, and returns input after a short delay.
    /// </summary>
    public void showInGamePanel() {
        if (ropeGameConstants.recordingForTrailer) {
            GUICanvas.SetActive(false);
        }

        UnityEngine.Debug.Log("unpause");
        hideAllMenuPanels();
        GUICanvas.transform.Find("inGamePanel").gameObject.SetActive(true);
        cameraManagerScript.setMainCameraActive();
        StartCoroutine(reenableGameInputAfterTime());
        gamePaused = false;
        Time.timeScale = 1;
        MasterAudio.UnpauseAllPlaylists();

        //This is necessary to reanimate the coins
        coinDisplay.GetComponent<CanvasGroup>().alpha = 0;
        livesDisplay.GetComponent<CanvasGroup>().alpha = 0;
        totalStarDisplay.GetComponent<CanvasGroup>().alpha = 0;
    }
    public void toggleSoundClick() {
        MasterAudio.PlaySoundAndForget("chunkyClick");
    }
    /// <summary>
    /// Pauses like the pause panel by stopping time and input, but it neither changes the camera
    /// nor pauses music.
    /// </summary>
    public void showHowToPlayPanel() {
        mainSceneScript.AllowMainGameInput = false;
        gamePaused = true;
        Time.timeScale = 0;
        hideAllMenuPanels();
        GUICanvas.transform.Find("howToPlayPanel").gameObject.SetActive(true);
    }
    /// <summary>
    /// Blocks input and marks the game paused but leaves Time.timeScale unchanged, unlike the pause
    /// and how-to-play panels.
    /// </summary>
    public void showRevivePanel() {
        mainSceneScript.AllowMainGameInput = false;
        gamePaused = true;
        hideAllMenuPanels();
        GUICanvas.transform.Find("revivePanel").gameObject.SetActive(true);
    }
    /// <summary>
    /// Records analytics, then tags the ad request with the revive scenario before asking the data
    /// controller to show a rewarded ad.
    /// </summary>
    public void watchAdToReviveClick() {

        MasterAudio.PlaySoundAndForget("melodic2_click");

        AnalyticsExtenderTR.Custom("watchAdToReviveClick", new Dictionary<string, object> {
            {"timeSinceLevelLoad",Time.timeSinceLevelLoad},
            {"currentScoreString",currentScoreString },
            {"currentlySelectedCharacterHardName",persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
        });

        persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.mainSceneReviveAdRequest;
        persistedPlayerDataController.showRewardBasedAd();
    }

    /// <summary>
    /// Only sets a flag; Update runs the reward on its next frame.
    /// </summary>
    public void watchAnAdReviveCallback() {
        this.triggerWatchAnAdReviveCallbackInUpdate = true;
    }
    /// <summary>
    /// Records the ad view, returns to the in-game panel so time and input resume, and then starts
    /// the respawn.
    /// </summary>
    public void watchAnAdReviveCallbackViaUpdate() {
        Debug.Log("ad watched successfully - respawning player as reward.");

        countCharInfos totalUnlockedChars = persistedPlayerDataController.countUnlockedCharInfos();
        AnalyticsExtenderTR.Custom("adWatchSuccessful", new Dictionary<string, object> {
            {"reason","main_watchAnAdReviveCallbackViaUpdate"},
            {"currentScoreString",currentScoreString },
            {"currentlySelectedCharacterHardName",persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
            {"totalCoinBalance",persistedPlayerDataController.persistedPlayerData.totalCoinBalance},
            {"totalCoinsSpent",persistedPlayerDataController.persistedPlayerData.totalCoinsSpent},
            {"totalUnlockedBuyOnly",totalUnlockedChars.totalBuyOnly},
            {"totalUnlockedEarnableFromPrizeMachine",totalUnlockedChars.totalEarnableFromPrizeMachine},
        });

        persistedPlayerDataController.recordSuccessfulAdView();
        showInGamePanel();
        mainSceneScript.startRespawnPlayerAfterReviveCoroutine();
    }

    public void useCoinsToReviveClick() {
    }

    /// <summary>
    /// The local currentCharacterUnlock hides the field and is only used for analytics. Only
    /// characters that score by ropes thrown are marked as having ended the run manually. The exit
    /// event fires before the scoring scene starts loading.
    /// </summary>
    public void endRunClickFromRevive() {

        MasterAudio.PlaySoundAndForget("melodic2_click");

        Debug.Log("ending run from revive screen");

        characterUnlock currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
        AnalyticsExtenderTR.Custom("endRunClickFromRevive", new Dictionary<string, object> {
            {"timeSinceLevelLoad",Time.timeSinceLevelLoad},
            {"currentlySelectedCharacterHardName",persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
            {"currentCharacterUnlock.starsUnlocked",currentCharacterUnlock.starsUnlocked},
            {"currentScoreString",currentScoreString },
            {"currentCharacterUnlock.topScore",currentCharacterUnlock.topScore }
        });

        if (CharacterInformationScript != null && CharacterInformationScript.charScoringType == characterScoringType.numberOfRopesThrown) {
            this.persistentGOruntimeVars.currentGameEndedRunManually = true;
        }

        showInGamePanel();
        Debug.Log("triggering game exit or restart");
        GameEventManager.triggerGameExitOrRestart();
        Debug.Log("loading scoring");
        SceneManager.LoadSceneAsync("scoring");
    }
    /// <summary>
    /// Entered from the button, from Escape and from application pause. It pauses music, time and
    /// input and switches to the close player camera. tempText is refreshed only while the HUD
    /// score text is active; otherwise the pause screen shows the previous value.
    /// </summary>
    public void showPausePanel() {
        if (ropeGameConstants.recordingForTrailer) {
            GUICanvas.SetActive(true);
        }

        MasterAudio.PlaySoundAndForget("melodic2_click");

        UnityEngine.Debug.Log("pause");

        MasterAudio.PauseAllPlaylists();

        cameraManagerScript.setClosePlayerCameraActive();
        mainSceneScript.AllowMainGameInput = false;
        gamePaused = true;
        Time.timeScale = 0;
        if (scoreDisplayTP.isActiveAndEnabled) {
            tempText = currentScoreString;
        }

        hideAllMenuPanels();
        GUICanvas.transform.Find("pausePanel").gameObject.SetActive(true);
        scoreDisplayPauseTP.SetText(tempText);
        coinDisplayPauseTP.SetText(currentCoinsString);
    }
    /// <summary>
    /// Sets the first target from the number of stars already unlocked. With 0 stars it shows the
    /// one-star score and one star image, with 1 the two-star score, with 2 the three-star score,
    /// and with 3 the top score and "best" text. Any other count leaves scoreToShow at 0. For max
    /// distance, the value also becomes the threshold that SetScoreText compares against.
    /// </summary>
    public void calculateTargetScoreForPauseScreenOnGameStartOnly() {
        if (!targetScoreAlreadyCalculated) {
            targetScoreAlreadyCalculated = true;

            currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);

            ropeGameConstants.playableCharacterToStarScoresDict.TryGetValue(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName, out charStarScores);

            scoreToShow = 0;
            if (currentCharacterUnlock!=null) {
                
                if (currentCharacterUnlock.starsUnlocked == 3) {
                    targetScoreStar1.SetActive(false);
                    bestText.SetActive(true);

                    scoreToShow = currentCharacterUnlock.topScore;
                } else if (currentCharacterUnlock.starsUnlocked == 2) {
                    targetScoreStar1.SetActive(true);
                    bestText.SetActive(false);

                    targetScoreStar1.GetComponent<Image>().enabled = true;
                    targetScoreStar2.GetComponent<Image>().enabled = true;
                    targetScoreStar3.GetComponent<Image>().enabled = true;

                    scoreToShow = charStarScores.threeStarScore;
                } else if (currentCharacterUnlock.starsUnlocked == 1) {
                    targetScoreStar1.SetActive(true);
                    bestText.SetActive(false);

                    targetScoreStar1.GetComponent<Image>().enabled = true;
                    targetScoreStar2.GetComponent<Image>().enabled = true;
                    targetScoreStar3.GetComponent<Image>().enabled = false;

                    scoreToShow = charStarScores.twoStarScore;
                } else if (currentCharacterUnlock.starsUnlocked == 0) {
                    targetScoreStar1.SetActive(true);
                    bestText.SetActive(false);

                    targetScoreStar1.GetComponent<Image>().enabled = true;
                    targetScoreStar2.GetComponent<Image>().enabled = false;
                    targetScoreStar3.GetComponent<Image>().enabled = false;

                    scoreToShow = charStarScores.oneStarScore;
                }

                if (CharacterInformationScript != null) {
                    scoreText.GetComponent<TextMeshProUGUI>().SetText(numberExtensionsTR.scoreNumberFormattedString(scoreToShow, CharacterInformationScript.charScoringType, timeSpan, CharacterInformationScript.startTimeForCountdownSeconds, true));

                    if (currentPlayerScoringType == characterScoringType.maxDistance) {
                        currentMaxDistanceTargetScore = scoreToShow;
                    }
                }
            }
        }
    }
    /// <summary>
    /// The exit event runs before the main menu scene starts loading asynchronously.
    /// </summary>
    public void returnToMainMenu() {
        MasterAudio.PlaySoundAndForget("melodic2_click");
        GameEventManager.triggerGameExitOrRestart();
        SceneManager.LoadSceneAsync("mainMenu");
    }

    public void testDebugLog() {
        UnityEngine.Debug.Log("button clicked");
    }
    /// <summary>
    /// Deactivates every direct child of GUICanvas, including the in-game and loading panels. For
    /// that reason each show method activates its panel after calling this.
    /// </summary>
    public void hideAllMenuPanels() {
        foreach (Transform child in GUICanvas.transform) {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Without permission, it records the screenshot intent and asks for permission; the panel is
    /// not opened on that path. With permission, it switches to the main camera and opens the
    /// screenshot panel.
    /// </summary>
    public void showScreenshotPanelClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click");

        if (!persistedPlayerDataController.CheckPermissions()) {
            persistedPlayerDataController.currentRequestPermissionIntent = requestPermissionIntent.takeScreenshotWhilePaused;
            persistedPlayerDataController.showReminderOfPermissionOptionOnCancel = true;
            persistedPlayerDataController.askForPermissionThenTakeActionIfGranted();
        } else {
            cameraManagerScript.setMainCameraActive();
            hideAllMenuPanels();
            showScreenshotPanel(true);
        }
    }
    /// <summary>
    /// showPausePanel hides the panels again itself and restores the pause camera and text.
    /// </summary>
    public void exitScreenshotPanelClick() {
        hideAllMenuPanels();
        showPausePanel();
    }
    /// <summary>
    /// References are refreshed first. Unlike the revive path, this marks the run as ended manually
    /// for every scoring type, then fires the exit event and loads the scoring scene.
    /// </summary>
    public void endRunClick() {

        MasterAudio.PlaySoundAndForget("melodic2_click");

        characterUnlock currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
        AnalyticsExtenderTR.Custom("endRunClick", new Dictionary<string, object> {
            {"timeSinceLevelLoad",Time.timeSinceLevelLoad},
            {"currentlySelectedCharacterHardName",persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
            {"currentCharacterUnlock.starsUnlocked",currentCharacterUnlock.starsUnlocked},
            {"currentScoreString",currentScoreString },
            {"currentCharacterUnlock.topScore",currentCharacterUnlock.topScore }
        });

        GetGameReferences();
        this.persistentGOruntimeVars.currentGameEndedRunManually = true;
        GameEventManager.triggerGameExitOrRestart();
        SceneManager.LoadSceneAsync("scoring");
    }
    /// <summary>
    /// After analytics, the exit event fires and the run restarts through the loading scene.
    /// </summary>
    public void restartClick() {

        MasterAudio.PlaySoundAndForget("melodic2_click");

        GetGameReferences();

        characterUnlock currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
        AnalyticsExtenderTR.Custom("restartClick", new Dictionary<string, object> {
            {"timeSinceLevelLoad",Time.timeSinceLevelLoad},
            {"currentlySelectedCharacterHardName",persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
            {"currentCharacterUnlock.starsUnlocked",currentCharacterUnlock.starsUnlocked},
            {"currentScoreString",currentScoreString },
            {"currentCharacterUnlock.topScore",currentCharacterUnlock.topScore }
        });

        GameEventManager.triggerGameExitOrRestart();
        SceneManager.LoadSceneAsync("loading");
    }

    /// <summary>
    /// Toggles only the in-game panel and leaves the other panels as they are.
    /// </summary>
    public void justShowInGamePanel(bool show) {
        GUICanvas.transform.Find("inGamePanel").gameObject.SetActive(show);
    }
    /// <summary>
    /// These show methods find a child of GUICanvas by name. Transform.Find returns null when no
    /// child has that name, so renaming a child breaks the call.
    /// </summary>
    public void showLoadingPanel(bool show) {
        GUICanvas.transform.Find("loadingPanel").gameObject.SetActive(show);
    }


    public void showScreenshotPanel(bool show) {
        GUICanvas.transform.Find("screenshotPanel").gameObject.SetActive(show);
    }
    public void showBlankLoadingPanel(bool show) {
        GUICanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(show);
    }
    /// <summary>
    /// Only stores the flag; this class does not read it.
    /// </summary>
    public void setBlankLoadingPanelNeedsToShow(bool needsToShow) {
        this.blankLoadingPanelNeedsToShow = needsToShow;
    }

    public void showModalQuitPanel() {
        modalCanvas2Choices.SetActive(true);
    }
    /// <summary>
    /// Plays the click and quits. Application.Quit has no effect in the Unity editor.
    /// </summary>
    public void modalQuitClick() {

        UnityEngine.Debug.Log("quitting game.");

        characterUnlock currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);

        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        modalCanvas2Choices.SetActive(false);
        Application.Quit();
    }
    /// <summary>
    /// Stores both requested states for Update to apply. Both canvases are set on each apply, so
    /// passing false hides a canvas.
    /// </summary>
    public void queueShowModalCanvases(bool showConnectingToInternet, bool showInternetFailure) {
        this.needToUpdateModalInternetCanvases = true;
        this.modalInternetFailureShow = showInternetFailure;
        this.modalConnectingToInternetShow = showConnectingToInternet;
    }
    public void showModalCanvasConnectingToInternet(bool show) {
        modalCanvasConnectingToInternet.SetActive(show);
    }
    public void showModalCanvasInternetFailure(bool show) {
        modalCanvasInternetFailure.SetActive(show);
    }
    /// <summary>
    /// Before OneStepSharing is called, it shows the logo and the in-game HUD and hides the
    /// screenshot panel's buttons. reenableHiddenButtons reverses this afterwards.
    /// </summary>
    public void shareScreenshotClick() {
        logoForScreenShot.SetActive(true);

        screenshotPanelBackButton.SetActive(false);
        screenshotPanelTakeScreenshotButton.SetActive(false);
        GUICanvas.transform.Find("inGamePanel").gameObject.SetActive(true);

        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");

        characterUnlock currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);

        AnalyticsExtenderTR.Custom("shareScreenshot", new Dictionary<string, object> {
            {"scene",SceneManager.GetActiveScene().name },
            {"currentlySelectedCharacterHardName",persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
            {"totalStarsUnlocked",persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked},
            {"currentCharacterUnlock.starsUnlocked",currentCharacterUnlock.starsUnlocked},
            {"currentScoreString",currentScoreString },
            {"currentCharacterUnlock.topScore",currentCharacterUnlock.topScore }
        });

        persistedPlayerDataController.OneStepSharing(ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL);
        StartCoroutine(reenableHiddenButtons());
    }
    /// <summary>
    /// Waits for the end of two frames before restoring the buttons and hiding the logo and HUD
    /// again.
    /// </summary>
    public IEnumerator reenableHiddenButtons() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        logoForScreenShot.SetActive(false);

        screenshotPanelBackButton.SetActive(true);
        screenshotPanelTakeScreenshotButton.SetActive(true);
        GUICanvas.transform.Find("inGamePanel").gameObject.SetActive(false);
        yield return null;
    }
    /// <summary>
    /// Enables the animator before setting the trigger, then plays the sound at pitch 1.8. It
    /// recolours both the icon and the score text, and nothing in this class changes them back.
    /// </summary>
    public void animateScoreText() {
        this.scoreDisplayAnimator.enabled = true;
        this.scoreDisplayAnimator.SetTrigger("startScoreDisplayAnimation");

        MasterAudio.PlaySoundAndForget("lifeGet", 1f, 1.8f);

        charScoringTypeIcon.GetComponent<Image>().color = scoreDisplayColorOnceAnimated;
        scoreDisplayTP.color = scoreDisplayColorOnceAnimated;
    }
}

/*
 * Runs the screen shown after a game ends. On Start it finds the persistent object, or spawns it
 * from Resources when it is missing, and takes from it the constants, the results of the run just
 * played and the saved player data. If the screen was opened from elsewhere, Start jumps to a
 * pending gift choice, progress tutorial or unlock panel. Otherwise it scores the run for the
 * selected character's scoring type, compares it with the saved best score and the star
 * thresholds, adds the collected coins, queues unlock screens, saves, and starts the main panel
 * animation. Update then polls flags set by other members to show internet modals and run
 * ad-reward handlers, and it handles the Escape key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Purchasing;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine.Analytics;

public partial class scoringSceneScript : MonoBehaviour {

    /// <summary>
    /// Found by tag in Start, or instantiated from Resources and kept across scene loads; the
    /// constants, runtime results and persisted data controller are all read from its components.
    /// </summary>
    private GameObject PersistentGameObject;

    private persistedPlayerDataController persistedPlayerDataController;

    private int currentTotalCoins = 6;

    private ropeGameConstants ropeGameConstants;

    private runtimeVariables runtimeVariables;

    public GameObject mainCanvas;

    /// <summary>
    /// Both arrays are filled once in Start by tag lookup, and FindGameObjectsWithTag returns only
    /// objects that are active at that moment.
    /// </summary>
    private GameObject[] OneColumnButtons;
    private GameObject[] ThreeColumnButtons;

    public Material[] giftBoxMaterials;
    public GameObject[] giftBoxes;
    /// <summary>
    /// Created in Start with four slots and filled in the same order as giftBoxes, so index n holds
    /// the renderer of giftBoxes[n].
    /// </summary>
    private MeshRenderer[] giftBoxMeshRenderers;

    public GameObject[] giftBoxColumnContainers;
    public int numTimesGiftBoxScreenOpenedSinceSeenMainPanel = 0;
    public bool adSupportedGiftClick = false;
    public bool giftBoxScreenCalculated = false;
    public GameObject freeGiftChoicePanelBackButton;
    public GameObject unlockPanelBackButton;
    public GameObject mainPanelBackButton;
    private Material currentGiftBoxMaterial;
    private int index;
    /// <summary>
    /// Start declares a local i of its own, which hides this field, so the loop there never changes
    /// it.
    /// </summary>
    int i;
    public GameObject freeGiftChoiceTitle;


    /// <summary>
    /// What this number means depends on the character's scoring type: seconds left for countdown,
    /// elapsed seconds for timer, distance for maxDistance, and ropes thrown otherwise.
    /// </summary>
    private float scoreFromIncomingGame;
    private bool newScoreIsBetter = false;
    private bool totalNumberOfStarsIncreased = false;
    private bool totalNumberOfCoinsIncreased = false;
    private int coinsEarntInLastGame = 0;

    private int currentTotalStars = 0;

    /// <summary>
    /// Taken from the constants in Start; if it is zero or less, the star total shows "ERR" instead
    /// of "stars/total".
    /// </summary>
    private int totalPossibleStars;
    private bool moreGiftsToChoose = true;
    /// <summary>
    /// Stars earned by this run minus the stars the character already had, so it can be zero or
    /// negative; for example a two-star run on a character with one star gives 1.
    /// </summary>
    private int extraStarsUnlocked = 0;

    unlockPrizeMachineOrGiftPanelState unlockpanelState = unlockPrizeMachineOrGiftPanelState.prizeMachine;



    public GameObject scoringScreenGiftBox;
    public GameObject unlockScreenGiftBox;


    public GameObject bigScoreTextTP;
    public GameObject bigScoreParticleSystem;
    public GameObject totalCoinDisplayText;
    public GameObject totalStarDisplayText;

    scoreFormat justPlayedGameScoreFormat;

    public GameObject middleVerticalLayoutContainer;
    public GameObject lowerVerticalLayoutContainer;
    public GameObject characterSelectButton;
    public GameObject star1;
    public GameObject star1ParticleSystem;
    public GameObject star1CoinParticleSystem;
    public GameObject star2;
    public GameObject star2ParticleSystem;
    public GameObject star2CoinParticleSystem;
    public GameObject star3;
    public GameObject star3ParticleSystem;
    public GameObject star3CoinParticleSystem;

    public GameObject starsAndColonContainer;

    public GameObject BestScoreContainer;

    public GameObject targetScoreStar1;
    public GameObject targetScoreStar2;
    public GameObject targetScoreStar3;
    public GameObject targetScoreText;
    public GameObject bestScoreText;
    public GameObject bestText;
    public GameObject starParticleSystem;
    public GameObject totalStarIcon;

    public GameObject targetScore;

    public GameObject unlockText;

    public GameObject shareButton;
    public GameObject watchAdButton;
    public GameObject playButton;
    public GameObject useCoinButton;
    public GameObject useCoinButtonText;

    public GameObject agreeButton;
    public GameObject giftBoxUnlockButton;
    public GameObject unlockButtonsContainer;

    public GameObject Stages;
    public GameObject prizeMachineStage;
    public GameObject giftBoxStage;
    public GameObject unlockCharacterOrOutfitStage;
    public GameObject unlockCoinsStage;
    public GameObject unlockTrophyStage;
    public GameObject highScoreStage;

    public GameObject unlockedCoinsText;
    public GameObject helpfulPrizeMachineOrangutan;

    private bool initialMainPanelAnimationHasBeenPlayed = false;

    public GameObject trophyPlaceholder;
    GameObject spawnedTrophy;

    GameObject spawnedCharacter;
    GameObject spawnedOutfit;
    GameObject spawnedCurrentCharacterOutfit;

    public GameObject highScoreText;

    public GameObject clappingCharacterPlaceholder;


    public GameObject penguinPlaceholder;

    public Sprite timeTrialIcon;
    public Sprite maxDistanceIcon;
    public Sprite countdownIcon;
    public Sprite numberOfRopesThrownIcon;

    public GameObject charScoringTypeIcon;

    public achievement achievementTest;

    private GameObject CurrentCharacterSpawnedForReference;

    private CharacterInformationScript CharacterInformationScript;

    private TimeSpan timeSpan;

    /// <summary>
    /// Supplies the one, two and three star thresholds that Start compares the incoming score
    /// against.
    /// </summary>
    private starScores charStarScores;
    /// <summary>
    /// Star count (0 to 3) that this run alone reached, whatever was unlocked before.
    /// </summary>
    private int currentGameStarRating;

    /// <summary>
    /// Saved unlock record of the selected character; Start replaces it with a placeholder when
    /// none is saved, and fetches it again after the score update unless the run was a trial.
    /// </summary>
    private characterUnlock currentCharacterInfo;

    private bool stillHaveUnlocksToShow = false;


    public List<scoreScreenColumn> currentScoreColumnQueue;
    public List<scoreScreenColumn> outputScoreColumns;


    private System.Random rand;

    private countCharInfos unlockedCCI;
    private string unlockedCharacterHardName;

    /// <summary>
    /// When true, the run is shown but its score and stars are not compared or saved; it is set for
    /// manually ended timer, countdown or ropes-thrown runs and for trial characters.
    /// </summary>
    private bool currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore = false;


    public GameObject freeGiftColumnContainer;
    public GameObject freeGiftColumnTopText;
    public GameObject freeGiftColumnButton;
    public GameObject freeGiftColumnWaitingText;
    public GameObject freeGiftColumnActiveButtonIcons;
    /// <summary>
    /// Five entries, created fresh and all false in each Start.
    /// </summary>
    private bool[] freeGiftBoxAlreadyClicked;
    private bool backClickLeadsToGiftBoxOptions = false;
    private bool returnToGiftChoice = false;
    private bool showWhatGiftsYouMissed = false;

    public GameObject prizeMachineColumnContainer;
    public GameObject prizeMachineButton;
    public GameObject prizeMachineInactiveText;
    public GameObject prizeMachineTopText;
    public GameObject activePrizeMachineButtonsContainer;


    public GameObject watchAnAdColumnContainer;
    public GameObject watchAnAdButton;

    public GameObject characterOrOutfitColumnContainer1;
    public GameObject characterOrOutfitPlaceholder1;
    string characterOrOutfitString1;

    public GameObject characterOrOutfitColumnContainer2;
    public GameObject characterOrOutfitPlaceholder2;
    string characterOrOutfitString2;

    public GameObject characterOrOutfitColumnContainer3;
    public GameObject characterOrOutfitPlaceholder3;
    string characterOrOutfitString3;


    public GameObject likeUsColumnContainer;

    public GameObject rateUsColumnContainer;
    public GameObject rateUsAnimation;

    public GameObject shareColumnContainer;

    private GameObject MasterAudioGO;


    public RuntimeAnimatorController animatorController;
    public RuntimeAnimatorController wavingController;
    public GameObject anchor;

    private bool flashing;

    public GameObject flashPanel;

    private bool runningGiftBoxOpenAnimation = false;

    public GameObject socialLeaderboardsImage;
    public Sprite signInGPGPSIcon;
    public Sprite leaderboardsGPGPSIcon;
    public Sprite iosLeaderboardsIcon;

    bool selectFromMultiGiftBoxClick = false;
    updateScoreScreenColumnsScenario currentUpdateSSCScenario;

    public GameObject modalCanvasInternetFailure;
    public GameObject modalCanvasConnectingToInternet;


    private bool unlockedNewChar = false;
    private int currentlySelectedCharacterOrOutfitColumn = 0;
    private string selectedCharOrOutfitHardName = string.Empty;
    private Transform giftBoxParentContainerToDisable = null;

    /// <summary>
    /// These flags are written outside Update and read by it; the first one tells Update to apply
    /// the two show values below to the modal canvases.
    /// </summary>
    private bool needToUpdateModalInternetCanvases = false;
    private bool modalConnectingToInternetShow = false;
    private bool modalInternetFailureShow = false;
    private bool alternativeTextShowInternetFailureShow = false;
    /// <summary>
    /// Tells Update to refresh the failure text, using the queued purchase failure string when the
    /// alternative text flag is set.
    /// </summary>
    private bool needToUpdateInternetFailureText = false;

    /// <summary>
    /// Each flag makes Update run the matching watch-an-ad handler once on its next frame, clearing
    /// the flag first.
    /// </summary>
    private bool triggerWatchAnAdScoringScreenCallbackInUpdate = false;
    private bool triggerWatchAnAdForOutfitUnlockScoringScreenCallbackInUpdate = false;
    private bool triggerWatchAnAdFromUnlockScreenCallbackInUpdate = false;
    private bool triggerWatchAnAdFromGiftBoxScreenCallbackInUpdate = false;

    private string inputShareMessage;
    private string inputShareMessageFormattedScore;

    public GameObject logoForScreenShot;

    public GameObject screenshotDisplayPanel;
    public GameObject screenshotQuad;

    public GameObject trayShareButton;

    public GameObject modalQuestionText;
    public GameObject modalAlternateText;
    /// <summary>
    /// Shown by Update only when alternative text is requested and this string is not null.
    /// </summary>
    string queuedPurchaseFailureString;

    private bool upsellingSoRemoveDistractions;
    private GameObject columnToDisableOnUnlock;
    private AnalyticsResult analyticsresult;

    public GameObject progressTutorialTitleFirstTMPGO;
    private TextMeshProUGUI progressTutorialTitleFirstTMP;
    public GameObject progressTutorialTitleSecondTMPGO;
    private TextMeshProUGUI progressTutorialTitleSecondTMP;
    public GameObject progressTutorialTitleThirdTMPGO;
    private TextMeshProUGUI progressTutorialTitleThirdTMP;
    public GameObject progressTutorialGuideFirstTextTMPGO;
    private TextMeshProUGUI progressTutorialGuideFirstTextTMP;
    public GameObject progressTutorialGuideSecondTextTMPGO;
    private TextMeshProUGUI progressTutorialGuideSecondTextTMP;
    public GameObject progressTutorialGuideThirdTextTMPGO;
    private TextMeshProUGUI progressTutorialGuideThirdTextTMP;

    void Start () {

        // timeScale carries over between scenes, so it is set back to 1 here; at 0, scaled
        // animations and WaitForSeconds coroutines on this screen would not advance.
        Time.timeScale = 1.0f;

        // The audio object is located by name, and its position is reset only when it exists.
        MasterAudioGO = GameObject.Find("MasterAudio");
        if (MasterAudioGO != null) { MasterAudioGO.transform.position = Vector3.zero;  }

        // These flags are reset on every visit so that values left from an earlier scoring pass do
        // not carry into this one.
        currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore = false;
        moreGiftsToChoose = true;
        // set this to default value always.
        selectFromMultiGiftBoxClick = false;

        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");

        // Builds the text to share from the hashtag and URL constants joined by a space; the
        // formatted score part starts empty.
        inputShareMessage = ropeGameConstants.shareMessageHashTag + " " + ropeGameConstants.shareMessageURL;
        inputShareMessageFormattedScore = string.Empty;


        Debug.Log("starting auth attempt..");

        // The leaderboard button shows the leaderboards icon when the Google Play Games user is
        // signed in, and the sign-in icon otherwise.
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
            socialLeaderboardsImage.GetComponent<Image>().sprite = leaderboardsGPGPSIcon;
        }
        else {
            socialLeaderboardsImage.GetComponent<Image>().sprite = signInGPGPSIcon;
        }

        // Fallback when the scene is loaded without the persistent object: it is spawned from
        // Resources, kept across scene loads, and given fixed sample run results so that the
        // scoring path below has data to work with.
        if (PersistentGameObject == null) {
            Debug.Log("persistent game object not found, you must be playing from editor. spawning it...");
            PersistentGameObject = (GameObject)Instantiate(Resources.Load("PersistentObjects/PersistentGameObject"));
            DontDestroyOnLoad(PersistentGameObject);
            if (PersistentGameObject == null) {
                Debug.LogError("could not load persistent game object from resources?");
            }

            Debug.LogError("Running Scoring screen from nothing so setting xDEBUG runtime Variables for testing purposes!");
            PersistentGameObject.GetComponent<runtimeVariables>().currentGameCoinsCollected = 50;
            PersistentGameObject.GetComponent<runtimeVariables>().currentGameCharactersMysteryItemCollected = true;
            PersistentGameObject.GetComponent<runtimeVariables>().currentGameDistanceTravelled = 602f;
            PersistentGameObject.GetComponent<runtimeVariables>().currentGameElapsedTime = 90f;
            PersistentGameObject.GetComponent<runtimeVariables>().currentGameEndedRunManually = false;
            PersistentGameObject.GetComponent<runtimeVariables>().currentGameRopesThrown = 20;

        }

        if (PersistentGameObject != null) {
            // Awake is called explicitly here, so the constants are set up before Start reads them
            // below.
            ropeGameConstants = PersistentGameObject.GetComponent<ropeGameConstants>();
            Debug.Log("waking up rgconstants");
            ropeGameConstants.Awake();

            runtimeVariables = PersistentGameObject.GetComponent<runtimeVariables>();

            persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
            // findReferenceToSceneObject runs only when the controller exists, but fileLoad and
            // the reads after it expect the controller to be present.
            if (persistedPlayerDataController != null) {
                persistedPlayerDataController.findReferenceToSceneObject();
            }
            persistedPlayerDataController.fileLoad();

            // The trial flag is consumed: it is cleared in the persisted data, which is saved at
            // the end of the scoring path, and copied into runtimeVariables, which is what every
            // later check on this screen reads.
            if (persistedPlayerDataController.persistedPlayerData.currentCharacterOnTrial) {
                persistedPlayerDataController.persistedPlayerData.currentCharacterOnTrial = false;
                runtimeVariables.currentGameCharacterWasOnTrial = true;
            }


            // Shows the stored screenshot texture in the display panel when the controller holds
            // one.
            if (persistedPlayerDataController.textureSS != null) {
                screenshotDisplayPanel.GetComponent<RawImage>().texture = persistedPlayerDataController.textureSS;
            }    
        }


        ThreeColumnButtons = GameObject.FindGameObjectsWithTag("3ColumnButton");
        OneColumnButtons = GameObject.FindGameObjectsWithTag("1ColumnButton");

        // Each free gift box starts unclicked on every visit.
        freeGiftBoxAlreadyClicked = new bool[5];

        rand = new System.Random();

        giftBoxMeshRenderers = new MeshRenderer[4];

        int i = 0;
        foreach (GameObject thisBox in giftBoxes) {
            giftBoxMeshRenderers[i] = giftBoxes[i].GetComponent<MeshRenderer>();
            i++;
        }

        // "<sprite=0>" is a TextMeshPro inline sprite tag, so the price is followed by the first
        // sprite of the text's sprite asset.
        useCoinButtonText.GetComponent<TextMeshProUGUI>().SetText(ropeGameConstants.prizeMachinePrice + " <sprite=0>");


        // Tray buttons start disabled and the main panel back button starts non-interactable;
        // other panel code changes them later.
        setTrayButtonsActive(false);

        mainPanelBackButton.GetComponent<Button>().interactable = false;



        // A debug constant can open the main panel straight away, before any of the scoring below
        // has run.
        if (ropeGameConstants.autoLoadScoringScreenMainPanelDebug) {
            showMainScoringPanel();
        }

        // Looks up the saved unlock record for the character that was last played.
        currentCharacterInfo = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);

        // If no record exists, which can happen for a trial character, a new characterUnlock for
        // that name is built so that later reads of topScore and starsUnlocked do not fail.
        if (currentCharacterInfo == null) {
            Debug.LogError("could not spawn character info for currentlySelectedCharacterHardName: " + persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName + ", are you sure you have unlocked this character? The game thinks it was the last one you played. Or could be a trial?");
            currentCharacterInfo = new characterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName, false);
        }

        Debug.Log(" getting character info: currentCharacterInfo top score: " + currentCharacterInfo.topScore);
        Debug.Log(" getting character info: currentCharacterInfo stars unlocked: " + currentCharacterInfo.starsUnlocked);


        // Loads the character's prefab by its hard name and keeps it inactive; it is only used to
        // read its CharacterInformationScript, which gives the scoring type, countdown start time
        // and mystery trophy name.
        CurrentCharacterSpawnedForReference = (GameObject)Instantiate(Resources.Load("RiggedCharacterPrefabs/" + persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName));
        CharacterInformationScript = CurrentCharacterSpawnedForReference.GetComponent<CharacterInformationScript>();
        CurrentCharacterSpawnedForReference.SetActive(false);

        if (currentCharacterInfo == null) {
            Debug.LogError("could not retrieve current player data from persisted player data! is persisted player data correctly loaded and a currentlySelectedCharacterHardName set?");
        }


        // Set only when the screen was opened from elsewhere and none of the special panels apply,
        // so that the normal scoring path below still runs.
        bool normalUnlockmightBecalled = false;
        // Opened from elsewhere: the coin and star totals are shown as saved, because no coins
        // from a run are added on this path.
        if (runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame) {
            totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalCoinBalance.ToString());

            totalPossibleStars = ropeGameConstants.totalPossibleStarsExcludingHiddenAndBuyOnlyCharsStars;

            if (ropeGameConstants != null && totalPossibleStars > 0f) {
                totalStarDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked.ToString() + "/" + totalPossibleStars);
            }
            else {
                totalStarDisplayText.GetComponent<TextMeshProUGUI>().SetText("ERR");
                Debug.LogError("kim's issue with stars showing default text but coins showing ok, then screen freezing happened?");
            }


            // Order of precedence: a gift box choice comes first, then the progress tutorial, then
            // any priority or queued unlock screen; each jump flag is cleared before use so it
            // fires only once.
            if (runtimeVariables.jumpStraightToGiftBoxChoice) {
                runtimeVariables.jumpStraightToGiftBoxChoice = false;
                showfreeGiftChoicePanel();
            }
            else
            if (runtimeVariables.jumpStraightToProgressTutorial) {
                runtimeVariables.jumpStraightToProgressTutorial = false;
                showProgressTutorialFirstPanel();
            }

            else if (runtimeVariables.priorityUnlockScreen != null || (runtimeVariables.queuedUnlockScreens != null && runtimeVariables.queuedUnlockScreens.Count > 0 )) {
                showUnlockPrizeMachineOrGiftPanel();
            }
            else {
                normalUnlockmightBecalled = true;
            }
        }

        // Normal scoring path, reached after a game or through the fall-through above.
        if (!runtimeVariables.unlockCalledFromElsewhereNotThroughScoringCurrentGame || normalUnlockmightBecalled) {

            // A trial run shows only the stars container; otherwise the target or best score
            // display is set up.
            if (runtimeVariables.currentGameCharacterWasOnTrial) {
                starsAndColonContainer.SetActive(true);
            }
            else {
                setTargetOrBestScoreContainerDisplay();
            }


            comparisonOperator comparisonOp;
            // Converts the run into a score and picks the direction in which a score counts as
            // better. Countdown uses start time minus elapsed time, so a 120 second start with 90
            // seconds elapsed gives 30, and higher is better. Timer uses elapsed time and lower is
            // better. maxDistance uses distance and higher is better. Every other type uses ropes
            // thrown and lower is better.
            if (CharacterInformationScript.charScoringType == characterScoringType.countdown) {
                scoreFromIncomingGame = (CharacterInformationScript.startTimeForCountdownSeconds - runtimeVariables.currentGameElapsedTime);
                justPlayedGameScoreFormat = scoreFormat.time;
                comparisonOp = comparisonOperator.greater_than;
            }
            else if (CharacterInformationScript.charScoringType == characterScoringType.timer) {
                scoreFromIncomingGame = runtimeVariables.currentGameElapsedTime;
                justPlayedGameScoreFormat = scoreFormat.time;
                comparisonOp = comparisonOperator.less_than;
            }
            else if (CharacterInformationScript.charScoringType == characterScoringType.maxDistance) {
                scoreFromIncomingGame = runtimeVariables.currentGameDistanceTravelled;
                justPlayedGameScoreFormat = scoreFormat.integerStraight;
                comparisonOp = comparisonOperator.greater_than;
            }
            else {
                scoreFromIncomingGame = runtimeVariables.currentGameRopesThrown;
                justPlayedGameScoreFormat = scoreFormat.integerStraight;
                comparisonOp = comparisonOperator.less_than;
            }

            // A manually ended run is ignored for the timer, ropes and countdown types but still
            // counts for maxDistance, where the distance already covered stands as earned.
            if (CharacterInformationScript.charScoringType == characterScoringType.timer ||
                CharacterInformationScript.charScoringType == characterScoringType.numberOfRopesThrown ||
                CharacterInformationScript.charScoringType == characterScoringType.countdown) {
                if (runtimeVariables.currentGameEndedRunManually) {
                    currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore = true;
                }
            }

            if (runtimeVariables.currentGameCharacterWasOnTrial) {
                currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore = true;
            }

            // The coin text is set before addCoins, so it shows the balance from before this run's
            // coins are added.
            totalCoinDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalCoinBalance.ToString());


            // Coins are added only when the run collected some; totalNumberOfCoinsIncreased
            // records that the balance changed.
            if (runtimeVariables.currentGameCoinsCollected > 0 ) {
                persistedPlayerDataController.addCoins(runtimeVariables.currentGameCoinsCollected);
                totalNumberOfCoinsIncreased = true;
            }


            totalPossibleStars = ropeGameConstants.totalPossibleStarsExcludingHiddenAndBuyOnlyCharsStars;

            if (ropeGameConstants != null && totalPossibleStars > 0f) {
                totalStarDisplayText.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked.ToString() + "/" + totalPossibleStars);
            }
            else {
                totalStarDisplayText.GetComponent<TextMeshProUGUI>().SetText("ERR");
                Debug.LogError("Kims issue with stars showing default text but coins showing ok, then screen freezing happened?");
            }

            // Reset before scoring, so a run that is not recorded leaves no better score, no star
            // rating and no extra stars.
            newScoreIsBetter = false;
            extraStarsUnlocked = 0;
            currentGameStarRating = 0;
            if (!currentGameEndedManuallyOrThisIsTrialSoDoNotRecordScore) {
                // Higher is better: each threshold reached adds a star. With thresholds of 100,
                // 300 and 500, a score of 350 gives a rating of 2, and if one star was already
                // unlocked, extraStarsUnlocked becomes 1.
                if (comparisonOp == comparisonOperator.greater_than) {
                    if (scoreFromIncomingGame > currentCharacterInfo.topScore) { newScoreIsBetter = true; }
                    if (scoreFromIncomingGame >= charStarScores.oneStarScore) { extraStarsUnlocked++; currentGameStarRating++; }
                    if (scoreFromIncomingGame >= charStarScores.twoStarScore) { currentGameStarRating++; extraStarsUnlocked++; }
                    if (scoreFromIncomingGame >= charStarScores.threeStarScore) { currentGameStarRating++; extraStarsUnlocked++; }
                    extraStarsUnlocked = extraStarsUnlocked - currentCharacterInfo.starsUnlocked;
                }
                else {
                    // Lower is better: a saved topScore of 0 counts as no score yet, so any run
                    // beats it. With thresholds of 60, 50 and 40 seconds, a 45 second timer run
                    // meets the first two and gives 2 stars.
                    if (scoreFromIncomingGame < currentCharacterInfo.topScore || currentCharacterInfo.topScore == 0f) { newScoreIsBetter = true; }
                    if (scoreFromIncomingGame <= charStarScores.oneStarScore) { currentGameStarRating++; extraStarsUnlocked++; }
                    if (scoreFromIncomingGame <= charStarScores.twoStarScore) { currentGameStarRating++; extraStarsUnlocked++; }
                    if (scoreFromIncomingGame <= charStarScores.threeStarScore) { currentGameStarRating++; extraStarsUnlocked++; }
                    extraStarsUnlocked = extraStarsUnlocked - currentCharacterInfo.starsUnlocked;
                }
            }


            // Score and stars are saved only when the new score beats the old one; a run that
            // earns stars without beating the saved best saves nothing here.
            if (newScoreIsBetter) {
                persistedPlayerDataController.updateCharacterUnlockScoreAndStarsAndGlobalTotalStarsUnlocked(currentCharacterInfo.characterHardName, scoreFromIncomingGame, extraStarsUnlocked);
                if (extraStarsUnlocked > 0) {
                    totalNumberOfStarsIncreased = true;
                }

                // When the record read earlier has all 3 stars, a high score screen becomes the
                // priority unlock. It carries the coin reward only when the total star count did
                // not go up in this run, and 0 coins otherwise.
                if (currentCharacterInfo.starsUnlocked == 3) {
                    if (!totalNumberOfStarsIncreased) {
                        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.highScore, string.Empty, ropeGameConstants.coinsToRewardForHighScore, 0);
                    }
                    else {
                        runtimeVariables.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.highScore, string.Empty, 0, 0);
                    }

                }
            }

            // Adds the run's time to the total time played only when it is positive.
            if (runtimeVariables.currentGameElapsedTime > 0f) {
                persistedPlayerDataController.persistedPlayerData.totalTimePlayed += runtimeVariables.currentGameElapsedTime;
            }

            // The first-run tutorial sends a tutorial-complete event; every other run sends a
            // custom event. Both carry the same payload of run results.
            if (runtimeVariables.currentGameIsFirstRunTutorial) {
                // custom event tutorial ended (watch that it will only get sent for first playthroughs!)
                AnalyticsExtenderTR.TutorialComplete("TutorialComplete_" + "scoringSceneAfterLevel", new Dictionary<string, object> {
                    {"currentGameEndedManually", runtimeVariables.currentGameEndedRunManually},
                    {"currentlySelectedCharacterHardName", persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
                    {"currentCharacterUnlock.starsUnlocked", currentCharacterInfo.starsUnlocked},
                    {"scoreFromIncomingGame", scoreFromIncomingGame},
                    {"currentGameActualCharacterPositionOnEnd", runtimeVariables.currentGameActualCharacterPositionOnEnd},
                    {"currentGameCoinsCollected", runtimeVariables.currentGameCoinsCollected},
                    {"currentGameElapsedTime", runtimeVariables.currentGameElapsedTime},
                });
            }
            else {
                AnalyticsExtenderTR.Custom("scoringSceneAfterLevel", new Dictionary<string, object> {
                    {"currentGameEndedManually", runtimeVariables.currentGameEndedRunManually},
                    {"currentlySelectedCharacterHardName", persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName},
                    {"currentCharacterUnlock.starsUnlocked", currentCharacterInfo.starsUnlocked},
                    {"scoreFromIncomingGame", scoreFromIncomingGame},
                    {"currentGameActualCharacterPositionOnEnd", runtimeVariables.currentGameActualCharacterPositionOnEnd},
                    {"currentGameCoinsCollected", runtimeVariables.currentGameCoinsCollected},
                    {"currentGameElapsedTime", runtimeVariables.currentGameElapsedTime},
                });
            }

            // The display format chosen here replaces the one set while scoring: time for the
            // timer and countdown types, metres for maxDistance, and a large-integer format for
            // ropes thrown.
            if (CharacterInformationScript.charScoringType == characterScoringType.timer || CharacterInformationScript.charScoringType == characterScoringType.countdown) {
                justPlayedGameScoreFormat = scoreFormat.time;
            }
            else if (CharacterInformationScript.charScoringType == characterScoringType.maxDistance) {
                justPlayedGameScoreFormat = scoreFormat.integerMetres;
            }
            else {
                justPlayedGameScoreFormat = scoreFormat.integerPossiblyLarge;
            }

            // A trophy unlock screen goes to the front of the queue only when the mystery item was
            // collected, the character was not on trial, and that trophy is not already unlocked.
            if (runtimeVariables.currentGameCharactersMysteryItemCollected && !runtimeVariables.currentGameCharacterWasOnTrial && !persistedPlayerDataController.isTrophyUnlocked(CharacterInformationScript.mysteryItemTrophyName)) {
                runtimeVariables.queuedUnlockScreens.Insert(0, new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.trophyUnlock, CharacterInformationScript.mysteryItemTrophyName, 0, 0));
            }

            // The record is fetched again, so the achievement checks read the saved data after
            // this run's update; leaderboards are not updated for trial runs.
            if (!runtimeVariables.currentGameCharacterWasOnTrial) {
                currentCharacterInfo = persistedPlayerDataController.getCharacterUnlock(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
                checkForAchievementUnlocks();

                persistedPlayerDataController.updateSocialLeaderboard(persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName);
            }

            // The score screen columns are worked out before fileSave, so that saved state and
            // queued unlocks are already settled when the columns are chosen.
            calculateWhichScoreScreenColumnsToShow();

            persistedPlayerDataController.fileSave();

            initialMainPanelAnimationHasBeenPlayed = true;

            // The main panel animation starts only when the big score text is active in the
            // hierarchy.
            if (bigScoreTextTP.activeInHierarchy) { //  ie not in tutorial mode
                StartCoroutine(showMainScoringPanelAnimation());
            }
        }

    }


    /// <summary>
    /// Drains flags set by other members of the class. Each flag is cleared before its handler
    /// runs, so one request gives one call, handled on the next frame.
    /// </summary>
    public void Update() {
        if (needToUpdateModalInternetCanvases) {
            needToUpdateModalInternetCanvases = false;
            showModalCanvasInternetFailure(modalInternetFailureShow);
            showModalCanvasConnectingToInternet(modalConnectingToInternetShow);
        }

        // If alternative text is requested but no purchase failure string is queued, nothing is
        // shown and the flag is still cleared.
        if (needToUpdateInternetFailureText) {
            needToUpdateInternetFailureText = false;

            if(alternativeTextShowInternetFailureShow) {
                if(queuedPurchaseFailureString != null) {
                    showScenePurchaseFailureMessage(queuedPurchaseFailureString);
                }
            } else {
                showSceneInternetFailureMessage();
            }
        }

        if (triggerWatchAnAdScoringScreenCallbackInUpdate) {
            triggerWatchAnAdScoringScreenCallbackInUpdate = false;
            watchAnAdScoringScreenCallbackViaUpdate();
        }

        if (triggerWatchAnAdForOutfitUnlockScoringScreenCallbackInUpdate) {
            triggerWatchAnAdForOutfitUnlockScoringScreenCallbackInUpdate = false;
            watchAnAdForOutfitUnlockScoringScreenCallbackViaUpdate();
        }

        if (triggerWatchAnAdFromUnlockScreenCallbackInUpdate) {
            triggerWatchAnAdFromUnlockScreenCallbackInUpdate = false;
            watchAnAdFromUnlockScreenCallbackViaUpdate();
        }

        if (triggerWatchAnAdFromGiftBoxScreenCallbackInUpdate) {
            triggerWatchAnAdFromGiftBoxScreenCallbackInUpdate = false;
            watchAnAdFromGiftBoxScreenCallbackViaUpdate();
        }


        // Escape, which is also the Android back button in Unity, leaves for the main menu only
        // from the main panel. It first swaps in the blank loading panel while the scene loads
        // asynchronously; on any other panel it plays a negative sound instead.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if(mainCanvas.transform.Find("mainPanel").gameObject.activeInHierarchy) {
                mainCanvas.transform.Find("mainPanel").gameObject.SetActive(false);
                mainCanvas.transform.Find("blankLoadingPanel").gameObject.SetActive(true);
                SceneManager.LoadSceneAsync("mainMenu");
            }
            else {
                MasterAudio.PlaySoundAndForget("negative_2", 1f, null, 0f, null);
            }
        }
    }

}

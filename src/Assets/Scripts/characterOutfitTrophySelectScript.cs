/*
 * Runs a browsing screen that lays characters, outfits or trophies out in a row, slides the camera
 * along it and brings the selected object forward. Start reads the mode saved on the persistent
 * object and picks the name list, prefab folder and holder for it. spawnAllObjectsAtStart then
 * instantiates each prefab at a fixed spacing while it fills a loading bar. Each navigation step
 * stops the running foreground coroutine, puts the current object back in the row and starts
 * bringcotObjectToForegroundAndSpin for the new index, which sets the title, descriptions, stars,
 * prices and buttons. Ad, purchase and sign-in results set flags that Update acts on in a later
 * frame. Choosing, watching an ad and debug unlocks save data and then load another scene.
 */
using DarkTonic.MasterAudio;
using GoogleMobileAds.Api;
using GooglePlayGames;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class characterOutfitTrophySelectScript : MonoBehaviour
{
    /// <summary>
    /// The instance taken from the persistent object. Because this field shares its type's name,
    /// the static members of that type are reached through global::ropeGameConstants elsewhere in
    /// this class.
    /// </summary>
    private ropeGameConstants ropeGameConstants;
    private GameObject[] spawnedcotObjects;
    public GameObject charactersHolder;
    public GameObject outfitsHolder;
    public GameObject trophiesHolder;
    /// <summary>
    /// Distance along x between neighbouring objects. Camera targets are index times this value, so
    /// index 3 at spacing 5 puts the camera at x 15. moveToOutfits sets 3 and moveToCharacters sets
    /// 5, so the value depends on the current mode.
    /// </summary>
    public float spaceBetweencotObjects;
    /// <summary>
    /// Position where the next object is placed. It moves forward by the spacing only for objects
    /// that stay in the row, and it is reset to zero before a set of outfits is spawned.
    /// </summary>
    private Vector3 currentSpawnVector = Vector3.zero;
    /// <summary>
    /// SmoothDamp keeps its speed here between frames, so the field must not be reset while the
    /// camera is moving.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Name of the character whose outfits are currently under outfitsHolder. Opening the same
    /// character again reuses those outfits instead of spawning them again.
    /// </summary>
    private string lastOutfitSetSpawnedForCharacterHardName = string.Empty;
    private List<string> outfitListForThisCharacter = new List<string>();
    /// <summary>
    /// Outfit saved for the character being browsed. It is empty when no outfit is saved for that
    /// character.
    /// </summary>
    private string chosenOutfit = string.Empty;
    private CharacterInformationScript CharacterInformationScript;
    private float currentXPosition;
    private GameObject spawnedObject;
    private SwipeDetector SwipeDetector;
    private TimeSpan timeSpan;
    private GameObject PersistentGameObject;
    private persistedPlayerDataController persistedPlayerDataController;
    private runtimeVariables persistentGOruntimeVars;
    private PersistentGameObjectScript PersistentGameObjectScript;
    private float totalcotObjectStripWidth;
    public GameObject Title;
    private TextMeshProUGUI titleTextTP;
    public GameObject MainCamera;
    private float startTime;
    /// <summary>
    /// Index of the object in focus among the children of the active holder. Every camera target is
    /// computed from this index.
    /// </summary>
    private int currentcotObjectNum;
    /// <summary>
    /// Counts objects placed in the holder while spawning. When the saved name turns up, this count
    /// equals the child index that object will get.
    /// </summary>
    private int currentSpawnedcotObjectNum;
    private Vector2 startPos;
    /// <summary>
    /// Update eases the camera toward this position whenever its x differs from the camera's x.
    /// </summary>
    private Vector3 targetCameraPosition;
    private Quaternion targetRotation;
    /// <summary>
    /// Handle of the running foreground coroutine. For unlocked objects that coroutine loops
    /// forever, so it has to be stopped before another one starts.
    /// </summary>
    private Coroutine foregroundAndSpinCoroutine;
    /// <summary>
    /// Rotation given back to an object when it returns to the row.
    /// </summary>
    private Quaternion originalRotation;
    /// <summary>
    /// Object in focus. returncotObjectToBackground also sets it to the object being sent back.
    /// </summary>
    private GameObject currentcotObjectObject;
    private GameObject chosencotObject;
    private characterOutfitTrophySelectScreenState currentCOTSelectScreenState;
    /// <summary>
    /// Index of the character whose outfits are being browsed. It is kept because outfit browsing
    /// reuses currentcotObjectNum for outfit indices.
    /// </summary>
    private int chosenCharacterNum;
    public GameObject debugUnlockButton;
    public GameObject chooseCharacterButton;
    public GameObject buyCharacterButton;
    public GameObject buyCharacterButtonTextGO;
    private Text buyCharacterButtonText;
    public GameObject modalBuyCharacterButton;
    public GameObject modalBuyCharacterButtonTextGO;
    private Text modalBuyCharacterButtonText;
    public GameObject buyOutfitButton;
    public GameObject buyOutfitButtonTextGO;
    private Text buyOutfitButtonText;
    public GameObject chooseOutfitButton;
    public GameObject watchAdToUnlockOutfitButton;
    public GameObject leaderboardButton;
    public GameObject trophyShortDescriptionGO;
    private Text trophyShortDescription;
    public GameObject starDisplay;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject targetScoreStar1;
    public GameObject targetScoreStar2;
    public GameObject targetScoreStar3;
    public GameObject scoreText;
    public float scoreToShow;
    public GameObject bestText;
    public Sprite decoratedStarSprite;
    public Sprite greyStarSprite;
    public Color greyStarColor;
    public Color decoratedStarColor = Color.white;
    public GameObject TargetScore;
    public GameObject generalUseBackgroundQuad;
    public GameObject alternateColorgeneralUseBackgroundQuad;
    public GameObject incentiveColorgeneralUseBackgroundQuad;
    public GameObject unlockedObjectsDisplay;
    public GameObject unlockedCharsNumber;
    public GameObject starsUnlockedNumber;
    public GameObject trophiesIcon;
    public GameObject characterIcon;
    public GameObject totalStarDisplay;
    public GameObject descriptionButton;
    public GameObject moneyCatParticleSystem;
    private Button descriptionButtonButton;
    public Color highlightedColor;
    public Color nonHighlightedColor;
    private string niceName;
    private string nameWithCloneSuffixesRemoved;
    /// <summary>
    /// Holder chosen in Start for the screen's mode. bringcotObjectToForegroundAndSpin reads
    /// children from it in character and trophy modes.
    /// </summary>
    private Transform objectsHolderTransform;
    /// <summary>
    /// Prefix for localisation keys, either "Characters" or "Trophies".
    /// </summary>
    private string currentLocalisationCategory;
    public GameObject modalCanvasLongText;
    public GameObject modalCanvasCharacterScoringTypes;
    public GameObject modalLongTextTitleGO;
    private Text modalLongTextTitle;
    public GameObject modalLongTextGO;
    private TextMeshProUGUI modalLongTextTMP;
    public GameObject insertableScrollViewButton1;
    public GameObject insertableScrollViewButton2;
    public GameObject insertableScrollViewButton3;
    private Shader grayscaleShader;
    private Shader blackShader;
    private bool isBuyOnly;
    private bool isHidden;
    private bool isSecret;
    private bool isObjectUnlocked;
    private starScores charStarScores;
    private Image currentImage;
    private characterUnlock currentCharacterUnlock;
    private GameObject MasterAudioGO;
    public GameObject prizeMachineCapsule;
    public GameObject charScoringTypeIconButton;
    public GameObject charScoringTypeIcon;
    public Sprite timeTrialIcon;
    public Sprite maxDistanceIcon;
    public Sprite countdownIcon;
    public Sprite numberOfRopesThrownIcon;
    private string relevantResourcesFolder;
    private List<string> objectsList;
    private string currentlySelectedObjectHardName;
    /// <summary>
    /// Stays false until spawning has finished, so that camera easing and the Escape key do nothing
    /// while the loading panel is shown.
    /// </summary>
    private bool initialised;
    public GameObject mainPanel;
    public GameObject loadingPanel;
    public GameObject progressBar;
    private RectTransform progressBarRect;
    public GameObject hiddenObjectsHolder;
    public RuntimeAnimatorController animControl;
    public GameObject anchorCube;
    /// <summary>
    /// Rope colour of the last character in focus. Outfit ropes are drawn in this colour.
    /// </summary>
    private Color currentLineRendererColor;
    public GameObject modalCanvasInternetFailure;
    public GameObject modalCanvasConnectingToInternet;
    public GameObject socialLeaderboardsImage;
    public Sprite signInGPGPSIcon;
    public Sprite leaderboardsGPGPSIcon;
    public Sprite iosLeaderboardsIcon;
    private runtimeVariables runtimeVariables;
    /// <summary>
    /// Set by watchAnAdCallBack and consumed by Update, so the reward logic runs from Update rather
    /// than inside the ad callback.
    /// </summary>
    private bool triggerWatchAnAdCallBackInUpdate;
    /// <summary>
    /// Update applies the two stored modal states on its next run when this flag is set, then
    /// clears it.
    /// </summary>
    private bool needToUpdateModalInternetCanvases = false;
    private bool modalConnectingToInternetShow;
    private bool modalInternetFailureShow;
    private bool alternativeTextShowInternetFailureShow;
    /// <summary>
    /// Update shows either the purchase-failure text or the internet-failure question when this
    /// flag is set, then clears it.
    /// </summary>
    private bool needToUpdateInternetFailureText = false;
    public GameObject logoForScreenShot;
    public GameObject optionsContainer;
    public GameObject leftTopContainer;
    private string inputShareMessage;
    public GameObject modalQuestionText;
    public GameObject modalAlternateText;

    private string queuedPurchaseFailureString;

    /// <summary>
    /// Becomes true only after the first foreground coroutine has started, so reactToIAPInitalized
    /// has a handle to stop.
    /// </summary>
    private bool objectsPopulated;

    void Start()
    {
        // The rect is cached because the loading bar is resized on every spawn step.
        progressBarRect = progressBar.GetComponent<RectTransform>();

        // Share text used before any object is in focus. Bringing an object forward replaces it
        // with a text that includes the object's name.
        inputShareMessage = global::ropeGameConstants.shareMessageHashTag + " " + global::ropeGameConstants.shareMessageURL;

        // The camera starts 22.3 to the side and at z -70. Once initialised, Update eases it
        // toward targetCameraPosition.
        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x + 22.3f, MainCamera.transform.position.y, -70);

        // The loading panel is shown and the main panel is made transparent until spawning
        // finishes.
        loadingPanel.SetActive(true);
        mainPanel.GetComponent<CanvasGroup>().alpha = 0f;
        generalUseBackgroundQuad.SetActive(true);
        alternateColorgeneralUseBackgroundQuad.SetActive(false);
        incentiveColorgeneralUseBackgroundQuad.SetActive(false);

        // If the persistent object is not already in the scene, it is loaded from Resources and
        // kept across scene loads. PersistentGameObjectScript is assigned only in that branch.
        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");

        if (PersistentGameObject == null)
        {
            Debug.Log("instantiating persistent game object");
            PersistentGameObject = Instantiate((GameObject)Resources.Load("PersistentObjects/PersistentGameObject"));
            PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();
            DontDestroyOnLoad(PersistentGameObject);
        }

        this.persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();

        // When the controller component exists, it is pointed at this scene's objects.
        if (persistedPlayerDataController != null)
        {
            this.persistedPlayerDataController.findReferenceToSceneObject();
        }

        persistentGOruntimeVars = PersistentGameObject.GetComponent<runtimeVariables>();
        // The flag for a character unlocked by buying is reset each time this screen opens.
        persistentGOruntimeVars.unlockedCharacterByBuyingIt = false;
        this.ropeGameConstants = PersistentGameObject.GetComponent<ropeGameConstants>();
        descriptionButtonButton = descriptionButton.GetComponent<Button>();
        buyCharacterButtonText = buyCharacterButtonTextGO.GetComponent<Text>();
        modalBuyCharacterButtonText = modalBuyCharacterButtonTextGO.GetComponent<Text>();
        buyOutfitButtonText = buyOutfitButtonTextGO.GetComponent<Text>();
        titleTextTP = Title.GetComponent<TextMeshProUGUI>();
        modalLongTextTMP = modalLongTextGO.GetComponent<TextMeshProUGUI>();
        modalLongTextTitle = modalLongTextTitleGO.GetComponent<Text>();
        trophyShortDescription = trophyShortDescriptionGO.GetComponent<Text>();
        // These shaders are used by hideOrColorObjectDependingOnUnlockStatus to show hidden
        // objects in black and other locked objects in grey.
        grayscaleShader = Shader.Find("Custom/grayscaleShaderTR");
        blackShader = Shader.Find("Custom/blackShaderTR");
        MasterAudioGO = GameObject.Find("MasterAudio");

        // With saved data loaded, the mode requested by the previous scene is used. Without it,
        // the screen falls back to character browsing.
        if (this.persistedPlayerDataController.persistedPlayerData != null)
        {
            currentCOTSelectScreenState = persistentGOruntimeVars.characterOutfitTrophySelectSelectedScreen;
        }
        else
        {
            currentCOTSelectScreenState = characterOutfitTrophySelectScreenState.CharacterBrowse;
        }

        trophyShortDescriptionGO.SetActive(false);

        // The debug unlock button stays visible only when debugOn is set.
        if (!ropeGameConstants.debugOn)
        {
            debugUnlockButton.SetActive(false);
        }

        objectsList = null;
        relevantResourcesFolder = string.Empty;
        currentlySelectedObjectHardName = string.Empty;
        objectsHolderTransform = null;

        // Character and outfit modes both start from the character list. Outfits are spawned later
        // by moveToOutfits.
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse
            || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)

        {
            // Opening this screen clears the "unlocked a character and not yet viewed" flag, and
            // the change is written to disk straight away.
            if (this.persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince)
            {
                this.persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince = false;
                persistedPlayerDataController.fileSave();
            }

            objectsList = ropeGameConstants.playableCharacterHardNames;
            relevantResourcesFolder = "RiggedCharacterPrefabs/";
            currentlySelectedObjectHardName = persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName;
            objectsHolderTransform = charactersHolder.transform;

            currentLocalisationCategory = "Characters";
            characterIcon.SetActive(true);
            trophiesIcon.SetActive(false);

            var countCharInfo = this.persistedPlayerDataController.countUnlockableCharacterInfos();

            var countUnlockedCharInfo = this.persistedPlayerDataController.countUnlockedCharInfos();

            // The counter shows unlocked earnable characters over earnable plus hidden ones. For
            // example, 5 unlocked with 12 earnable and 3 hidden gives "5/15".
            unlockedCharsNumber.GetComponent<TextMeshProUGUI>().SetText(countUnlockedCharInfo.totalEarnableFromPrizeMachine.ToString() + "/" + (countCharInfo.totalEarnableFromPrizeMachine + countCharInfo.totalHidden).ToString());

            // Stars earned are shown over the static total of possible stars.
            starsUnlockedNumber.GetComponent<TextMeshProUGUI>().SetText(persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked.ToString() + "/" + global::ropeGameConstants.totalPossibleStarsExcludingHiddenAndBuyOnlyCharsStars.ToString());
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
        {
            // Trophy mode hides both choose buttons, the leaderboard button and the star displays,
            // and it shows the short-description line.
            chooseCharacterButton.SetActive(false);
            chooseOutfitButton.SetActive(false);
            trophyShortDescriptionGO.SetActive(true);
            leaderboardButton.SetActive(false);
            objectsList = ropeGameConstants.trophyHardNames;
            relevantResourcesFolder = "Trophies/";
            currentlySelectedObjectHardName = persistedPlayerDataController.persistedPlayerData.currentlySelectedTrophyHardName;
            objectsHolderTransform = trophiesHolder.transform;
            currentLocalisationCategory = "Trophies";
            characterIcon.SetActive(false);
            trophiesIcon.SetActive(true);

            starDisplay.SetActive(false);
            TargetScore.SetActive(false);
            totalStarDisplay.SetActive(false);

            var countTrophyInfo = this.persistedPlayerDataController.countUnlockableTrophies();

            // Trophy count: every saved trophy unlock over earnable plus hidden trophies.
            unlockedCharsNumber.GetComponent<TextMeshProUGUI>().SetText(this.persistedPlayerDataController.persistedPlayerData.trophyUnlocks.Count.ToString() + "/" + (countTrophyInfo.totalEarnableFromPrizeMachine + countTrophyInfo.totalHidden).ToString());

            // The visit is logged with the mode and the number of unlocked trophies.
            var attributes = new Dictionary<string, object>
            {
                {   "currentCOTSelectScreenState", "trophyBrowse" },
                { "totalTrophiesUnlocked", this.persistedPlayerDataController.persistedPlayerData.trophyUnlocks.Count.ToString() }
            };
            AnalyticsExtenderTR.ScreenVisit("characterOutfitTrophySelect_TrophyBrowse", attributes);
        }

        Debug.Log("starting auth attempt..");

        // The leaderboard button shows the leaderboard icon when the player is already
        // authenticated, and the sign-in icon otherwise.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            socialLeaderboardsImage.GetComponent<UnityEngine.UI.Image>().sprite = leaderboardsGPGPSIcon;
        }
        else
        {
            socialLeaderboardsImage.GetComponent<UnityEngine.UI.Image>().sprite = signInGPGPSIcon;
        }

        // Spawning runs as a coroutine so the loading bar can update between objects.
        StartCoroutine(spawnAllObjectsAtStart());
    }

    /// <summary>
    /// Spawns one object for each non-null name in objectsList and places the kept ones in a row.
    /// It works out which index holds the saved selection, then reveals the screen and brings that
    /// object forward. It expects Start to have set objectsList, relevantResourcesFolder and
    /// objectsHolderTransform.
    /// </summary>
    private IEnumerator spawnAllObjectsAtStart()
    {

        // A short wait before any instantiation.
        yield return new WaitForSeconds(0.1f);

        // 410 is the full width of the loading bar, split evenly across the list. For example, 41
        // names gives 10 units per object.
        var progressIncreasePerChar = 410f / objectsList.Count;
        foreach (var objectHardName in objectsList)
        {
            // Null entries are skipped completely: nothing is spawned, no slot is used and the bar
            // does not grow.
            if (objectHardName != null)
            {
                bool skippedChar = false;
                spawnedObject = null;
                // The object is instantiated and kept inactive while its shaders, parent and
                // components are set up.
                spawnedObject = (GameObject)Instantiate(Resources.Load(relevantResourcesFolder + objectHardName));
                spawnedObject.SetActive(false);
                spawnedObject.transform.position = currentSpawnVector;
                // These flags are fields shared across iterations, so they are cleared for each
                // object before being set again.
                isHidden = false;
                isSecret = false;
                isObjectUnlocked = false;
                isBuyOnly = false;

                if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse
                    || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
                {
                    CharacterInformationScript = spawnedObject.GetComponent<CharacterInformationScript>();
                    isObjectUnlocked = persistedPlayerDataController.isCharacterUnlocked(objectHardName);
                }
                else
                {
                    var trophyInformationScript = spawnedObject.GetComponent<trophyInformationScript>();
                    isObjectUnlocked = persistedPlayerDataController.isTrophyUnlocked(objectHardName);
                }

                // Hidden, secret and buy-only status are looked up by the prefab name with any
                // clone suffix removed.
                isHidden = this.ropeGameConstants.isThisGameObjectDeclaredAsHidden(spawnedObject.nameWithCloneSuffixesRemoved());
                isSecret = this.ropeGameConstants.isThisGameObjectDeclaredAsSecret(spawnedObject.nameWithCloneSuffixesRemoved());
                isBuyOnly = this.ropeGameConstants.isThisGameObjectDeclaredAsBuyOnly(spawnedObject.nameWithCloneSuffixesRemoved());

                // Only locked objects are treated here. In trophy mode a locked secret trophy is
                // neither skipped nor recoloured.
                if (!isObjectUnlocked)
                {
                    //If it's really a class A class B secret char that's not unlocked don't spawn it AT ALL. 
                    //Else color/hide it according to its state. Buy only characters do CHOOSABLE states of HIDDEN and BUYONLY - keep them on screen
                    if (isSecret)
                    {
                        // A locked secret character is skipped in character and outfit modes, so
                        // it never appears in the row.
                        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse
                            || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
                        {
                            skippedChar = true;
                        }
                    }
                    else
                    {
                        // Other locked objects are drawn in black when hidden and in grey
                        // otherwise.
                        hideOrColorObjectDependingOnUnlockStatus(spawnedObject, isHidden);
                    }
                }

                // "(Clone)" is removed so the name matches the hard names used in saved data and
                // in the unlock and localisation lookups.
                spawnedObject.name = spawnedObject.name.Replace("(Clone)", string.Empty);
                // The index is recorded before the count increases. If two objects were already
                // placed, the saved selection gets index 2, which is the child index it is about
                // to take.
                if (spawnedObject.name == currentlySelectedObjectHardName)
                {
                    currentcotObjectNum = currentSpawnedcotObjectNum; //don't increment when spawning it. 
                }

                // Skipped objects go under hiddenObjectsHolder. This keeps them out of the child
                // indices that navigation counts on.
                if (skippedChar)
                {
                    spawnedObject.transform.parent = hiddenObjectsHolder.transform;
                }
                else
                {
                    currentSpawnedcotObjectNum++;
                    spawnedObject.transform.parent = objectsHolderTransform;
                }

                if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse
                    || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
                {
                    // Physics and gameplay components are removed so the display copy does not
                    // simulate or collide.
                    stripSpawnedObjectOfExtras(spawnedObject);

                    //spawn the the drape and swing the top ball with it, but not for the secret characters. 
                    if (!skippedChar)
                    {
                        // Only unlocked, hidden or buy-only characters get an animator and a rope;
                        // other locked characters stay static.
                        if (isObjectUnlocked || isHidden || isBuyOnly)
                        {
                            spawnedObject.AddComponent<Animator>();
                            spawnedObject.GetComponent<Animator>().runtimeAnimatorController = animControl;
                            // This local variable hides the field of the same name, so the field
                            // keeps the value assigned earlier in the loop.
                            var CharacterInformationScript = spawnedObject.GetComponent<CharacterInformationScript>();
                            if (CharacterInformationScript != null)
                            {
                                spawnAnchorAndLineForCharacterOrOutfit(spawnedObject, CharacterInformationScript.ropeColor);
                            }
                        }
                    }
                }

                if (!skippedChar)
                {
                    // Position and x only advance for kept objects, so skipped ones leave no gap
                    // in the row.
                    currentSpawnVector = new Vector3(currentSpawnVector.x + spaceBetweencotObjects, currentSpawnVector.y, currentSpawnVector.z);
                    currentXPosition += spaceBetweencotObjects;
                }

                // The bar grows only while one more step still fits within 410. With a step of 10
                // it grows while its width is under 400, so it never goes past the full width.
                if (progressBarRect.rect.width < 410 - progressIncreasePerChar)
                {
                    progressBarRect.sizeDelta = new Vector2(
                        progressBarRect.rect.width + progressIncreasePerChar,
                        progressBarRect.rect.height);
                }

                if (!skippedChar)
                {
                    // The object is switched on only now, after all its setup is done.
                    spawnedObject.SetActive(true);
                    if (isObjectUnlocked || isHidden || isBuyOnly)
                    {
                        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse
                            || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
                        {
                            // The animator runs for about a frame and is then disabled. It is
                            // switched back on only when the object comes forward.
                            yield return new WaitForSeconds(Time.deltaTime);
                            var spawnedObjectAnimator = spawnedObject.GetComponent<Animator>();
                            if (spawnedObjectAnimator != null)
                            {
                                spawnedObjectAnimator.enabled = false;
                            }
                        }
                    }
                }

                // A small pause after each object spreads spawning over several frames so the
                // loading bar can be seen moving.
                yield return new WaitForSeconds(0.02f);

            }
        }

        // may as well just force it "in view" - it won't get complete otherwise
        progressBarRect.sizeDelta = new Vector2(410f, progressBarRect.rect.height);

        // Strip width is the number of objects placed in the holder times the spacing.
        totalcotObjectStripWidth = objectsHolderTransform.childCount * spaceBetweencotObjects;
        // This reads the first child, so at least one object must have been placed in the holder.
        originalRotation = objectsHolderTransform.GetChild(0).transform.rotation;

        // If the saved selection was never found, currentcotObjectNum stays 0 and the camera
        // targets the first object.
        targetCameraPosition = new Vector3(currentcotObjectNum * spaceBetweencotObjects, MainCamera.transform.position.y, -20);

        yield return new WaitForSeconds(0.1f);
        // The screen is revealed in steps: the loading panel is hidden, Update's camera easing is
        // enabled, the panel is made visible, the screen is marked as populated and the focused
        // object is brought forward.
        loadingPanel.SetActive(false);
        initialised = true;
        yield return new WaitForSeconds(0.1f);
        mainPanel.GetComponent<CanvasGroup>().alpha = 1f;
        yield return new WaitForSeconds(0.1f);
        objectsPopulated = true;
        foregroundAndSpinCoroutine = StartCoroutine(bringcotObjectToForegroundAndSpin(currentcotObjectNum));

        yield return new WaitForSeconds(0.1f);
        // If a playlist other than the main menu one is playing, the main menu playlist is started
        // instead. An error is logged if it cannot be found.
        if (DarkTonic.MasterAudio.MasterAudio.OnlyPlaylistController != null)
        {
            var currentPlaylist = DarkTonic.MasterAudio.MasterAudio.OnlyPlaylistController.CurrentPlaylist;
            if (currentPlaylist != null && currentPlaylist.playlistName != "mainMenuPlaylist")
            {
                currentPlaylist = DarkTonic.MasterAudio.MasterAudio.GrabPlaylist("mainMenuPlaylist", true);
                if (currentPlaylist != null)
                {
                    DarkTonic.MasterAudio.MasterAudio.StartPlaylist("mainMenuPlaylist");
                }
                else
                {
                    Debug.LogError("could not play main menu playlist");
                }
            }
        }

        yield return null;
    }


    /// <summary>
    /// Removes from a spawned character the swing, runner and line renderer on its root, plus every
    /// collider, joint, body collider and rigidbody in its hierarchy. Unity's Destroy takes effect
    /// at the end of the frame, not at once.
    /// </summary>
    private void stripSpawnedObjectOfExtras(GameObject spawnedObject)
    {
        var SwingController = spawnedObject.GetComponent<SwingController>();
        Destroy(SwingController);

        var Runner = spawnedObject.GetComponent<Runner>();
        Destroy(Runner);

        var LineRenderer = spawnedObject.GetComponent<LineRenderer>();
        Destroy(LineRenderer);

        Collider[] colliders = spawnedObject.GetComponentsInChildren<Collider>();
        foreach (var item in colliders)
        {
            Destroy(item);
        }

        Joint[] joints = spawnedObject.GetComponentsInChildren<Joint>();
        foreach (var item in joints)
        {
            Destroy(item);
        }

        BodyCollider[] trCollider = spawnedObject.GetComponentsInChildren<BodyCollider>();
        foreach (var item in trCollider)
        {
            Destroy(item);
        }

        var Rigidbody = spawnedObject.GetComponent<Rigidbody>();
        Destroy(Rigidbody);

        Rigidbody[] rigidbodies = spawnedObject.GetComponentsInChildren<Rigidbody>();
        foreach (var item in rigidbodies)
        {
            Destroy(item);
        }
    }

    void Update()
    {

        // Until spawning ends, the camera stays put and the Escape key is ignored.
        if (initialised)
        {
            // Only x is compared, so the camera stops moving once x matches, even if y or z have
            // not reached their targets. SmoothDamp with a 0.1 smoothing time gives the easing.
            if (MainCamera.transform.position.x != targetCameraPosition.x)
            {
                MainCamera.transform.position = Vector3.SmoothDamp(MainCamera.transform.position, targetCameraPosition, ref velocity, 0.1f);

                //move at same rate as the Main Camera so effect sounds come from the right place.
                MasterAudioGO.transform.position = MainCamera.transform.position;
            }

            // The Escape key behaves the same as the on-screen back button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                backButtonClick();
            }
        }

        // Each flag is cleared before it is acted on, so one queued request is applied only once.
        if (needToUpdateModalInternetCanvases)
        {
            needToUpdateModalInternetCanvases = false;
            showModalCanvasInternetFailure(modalInternetFailureShow);
            showModalCanvasConnectingToInternet(modalConnectingToInternetShow);
        }

        if (needToUpdateInternetFailureText)
        {
            needToUpdateInternetFailureText = false;
            if (alternativeTextShowInternetFailureShow)
            {
                // If the alternate text was requested with a null message, nothing is shown.
                if (queuedPurchaseFailureString != null)
                {
                    showScenePurchaseFailureMessage(queuedPurchaseFailureString);
                }
            }
            else
            {
                showSceneInternetFailureMessage();
            }
        }

        // The ad reward is handled here, in Update, and not inside the ad callback.
        if (triggerWatchAnAdCallBackInUpdate)
        {
            triggerWatchAnAdCallBackInUpdate = false;
            watchAnAdCallBackViaUpdate();
        }
    }

    #region ExtraScreens

    public void showModalCanvasLongText()
    {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click1");
        modalCanvasLongText.SetActive(true);
    }

    public void showModalCanvasCharacterScoringTypes()
    {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click1");
        modalCanvasCharacterScoringTypes.SetActive(true);
    }

    #endregion

    /// <summary>
    ///For animation - button scaling down or up using "Animator" component is reverted 
    /// without calling OnPointerExit when the button is hidden or shown, leaving 
    /// it incorrectly scalled down for instance so hide all the screens properly using this method instead.
    /// </summary> 
    public void hideAllScreens()
    {
        charactersHolder.SetActive(false);
        outfitsHolder.SetActive(false);
        trophiesHolder.SetActive(false);
        chooseCharacterButton.SetActive(false);
        chooseOutfitButton.SetActive(false);
        watchAdToUnlockOutfitButton.SetActive(false);
        unlockedObjectsDisplay.SetActive(false);
        // totalStarDisplay and descriptionButton are switched on here. moveToOutfits switches both
        // off again after calling this.
        totalStarDisplay.SetActive(true);
        descriptionButton.SetActive(true);
    }


    public void moveToOutfits()
    {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click1");
        alternateColorgeneralUseBackgroundQuad.SetActive(true);
        generalUseBackgroundQuad.SetActive(false);
        // The spacing is set before outfits spawn, so outfits are placed 3 apart.
        spaceBetweencotObjects = 3.0f;
        // The old object is put back while the state is still CharacterBrowse, so
        // returncotObjectToBackground takes it from charactersHolder.
        StopCoroutine(foregroundAndSpinCoroutine);
        var cotAnimatorToStop = currentcotObjectObject.GetComponent<Animator>();
        if (cotAnimatorToStop != null)
        {
            cotAnimatorToStop.enabled = false;
        }
        returncotObjectToBackground(currentcotObjectNum);
        currentCOTSelectScreenState = characterOutfitTrophySelectScreenState.OutfitBrowse;
        // The character index is saved before spawning, because spawnOutfitsForCharacter may reset
        // currentcotObjectNum to 0.
        chosenCharacterNum = currentcotObjectNum;
        outfitsHolder.SetActive(true);
        // This coroutine runs up to its first yield before the lines below. hideAllScreens then
        // switches outfitsHolder off, and the next lines switch it back on.
        StartCoroutine(spawnOutfitsForCharacter(currentcotObjectObject.name));

        hideAllScreens();
        outfitsHolder.SetActive(true);
        chooseOutfitButton.SetActive(true);
        starDisplay.SetActive(false);
        TargetScore.SetActive(false);
        unlockedObjectsDisplay.SetActive(false);
        totalStarDisplay.SetActive(false);
        descriptionButton.SetActive(false);
    }

    public void moveToCharacters()
    {
        // Reverses moveToOutfits. The state is still OutfitBrowse when returncotObjectToBackground
        // runs, so it takes the outfit from outfitsHolder.
        alternateColorgeneralUseBackgroundQuad.SetActive(false);
        generalUseBackgroundQuad.SetActive(true);
        spaceBetweencotObjects = 5.0f;
        StopCoroutine(foregroundAndSpinCoroutine);
        var cotAnimatorToStop = currentcotObjectObject.GetComponent<Animator>();
        if (cotAnimatorToStop != null)
        {
            cotAnimatorToStop.enabled = false;
        }
        returncotObjectToBackground(currentcotObjectNum);
        currentCOTSelectScreenState = characterOutfitTrophySelectScreenState.CharacterBrowse;

        hideAllScreens();

        // Focus returns to the character whose outfits were being browsed.
        currentcotObjectNum = chosenCharacterNum;
        charactersHolder.SetActive(true);
        totalcotObjectStripWidth = charactersHolder.transform.childCount;
        chooseCharacterButton.SetActive(true);

        // The camera jumps to the character at z 0 with a tiny x offset. That offset makes Update
        // see x differ from the target, so it eases the camera back to z -20. For example, index 2
        // gives camera x 10.00001 against a target of 10.
        MainCamera.transform.position = new Vector3(currentcotObjectNum * spaceBetweencotObjects + 0.00001f, MainCamera.transform.position.y, 0);
        targetCameraPosition = new Vector3(currentcotObjectNum * spaceBetweencotObjects, MainCamera.transform.position.y, -20);

        foregroundAndSpinCoroutine = StartCoroutine(bringcotObjectToForegroundAndSpin(currentcotObjectNum));
        starDisplay.SetActive(true);
        TargetScore.SetActive(true);
        unlockedObjectsDisplay.SetActive(true);
    }

    /// <summary>
    /// Adds a rope anchor under a character or outfit: a copy of anchorCube placed at the object's
    /// x and at the prefab's y and z. Its line is set to the given colour, and its NPCRope is
    /// linked to the object's left-arm connect point and to the cube itself.
    /// </summary>
    public void spawnAnchorAndLineForCharacterOrOutfit(GameObject inputGO, Color inputLRColor)
    {
        var spawnedCube = Instantiate(anchorCube);
        spawnedCube.transform.parent = inputGO.transform;
        spawnedCube.transform.position = new Vector3(inputGO.transform.position.x, anchorCube.transform.position.y, anchorCube.transform.position.z);
        var leftArmRopeConnectPoint = inputGO.findDeepChildWithTag("LeftArmRopeConnectPoint");

        spawnedCube.GetComponent<LineRenderer>().startColor = inputLRColor;

        NPCRope NPCrope = spawnedCube.GetComponent<NPCRope>();
        NPCrope.NPCLeftArmRopeConnectPoint = leftArmRopeConnectPoint;
        NPCrope.NPCAnchor = spawnedCube;
    }

    public IEnumerator spawnOutfitsForCharacter(string characterHardName)
    {
        // Looks up the saved outfit for this character. When no pair exists, chosenOutfit becomes
        // empty.
        var chosenOutfitPair = this.persistedPlayerDataController.persistedPlayerData.chosenOutfits.Find(m => m.Key == characterHardName);
        if (chosenOutfitPair != null)
        {
            chosenOutfit = chosenOutfitPair.Value;
        }
        else
        {
            chosenOutfit = string.Empty;
        }

        // Outfits are spawned again only when the character differs from the last one. Otherwise
        // the existing children are reused.
        if (lastOutfitSetSpawnedForCharacterHardName != characterHardName)
        {
            lastOutfitSetSpawnedForCharacterHardName = characterHardName;

            Debug.Log("removing all outfits previously spawned for last character");

            //behaviour by default destroys and removes children
            foreach (Transform child in outfitsHolder.transform)
            {
                // Destroy takes effect later in the frame, so each old child is deactivated first
                // to hide it at once.
                child.gameObject.SetActive(false);
                Destroy(child.gameObject);
            }

            Debug.Log("previously spawned outfits for last character destroyed, if they existed.");

            // Fetches this character's outfit names from the static map.
            global::ropeGameConstants.playableCharacterToOutfitList.TryGetValue(characterHardName, out outfitListForThisCharacter);

            Debug.Log(characterHardName);
            // Counters and spawn position are reset so outfit indices and positions start at zero.
            currentSpawnVector = Vector3.zero;
            currentcotObjectNum = 0;
            currentSpawnedcotObjectNum = 0;
            foreach (var outfitName in outfitListForThisCharacter)
            {
                if (outfitName != null)
                {
                    spawnedObject = (GameObject)Instantiate(Resources.Load("RiggedCharacterPrefabs/Outfits/" + outfitName));
                    spawnedObject.transform.position = currentSpawnVector;

                    isHidden = this.ropeGameConstants.isThisGameObjectDeclaredAsHidden(spawnedObject.nameWithCloneSuffixesRemoved());
                    isSecret = this.ropeGameConstants.isThisGameObjectDeclaredAsSecret(spawnedObject.nameWithCloneSuffixesRemoved());

                    // Unlocked outfits get an animator, which runs for about a frame before being
                    // disabled, and a rope drawn in the last character's rope colour.
                    if (this.persistedPlayerDataController.isOutfitUnlocked(outfitName))
                    {
                        spawnedObject.AddComponent<Animator>();

                        spawnedObject.GetComponent<Animator>().runtimeAnimatorController = animControl;
                        spawnAnchorAndLineForCharacterOrOutfit(spawnedObject, currentLineRendererColor);
                        yield return new WaitForSeconds(Time.deltaTime);
                        spawnedObject.GetComponent<Animator>().enabled = false;
                    }
                    else
                    {
                        // A locked secret outfit is destroyed and skipped, so it uses no index or
                        // position. Other locked outfits are shown in black or grey.
                        if (isSecret)
                        {
                            Debug.Log("hiding secret char/outfit/trophy from charOutfittrophyselect screen.");
                            Destroy(spawnedObject);
                            continue;
                        }
                        else
                        {
                            hideOrColorObjectDependingOnUnlockStatus(spawnedObject, isHidden);
                        }
                    }




                    spawnedObject.name = spawnedObject.name.Replace("(Clone)", string.Empty);

                    // Same indexing as for characters: the saved outfit's index is taken before
                    // the count increases.
                    if (chosenOutfit != string.Empty && spawnedObject.name == chosenOutfit)
                    {
                        currentcotObjectNum = currentSpawnedcotObjectNum; //don't increment the spawning. 
                    }

                    currentSpawnedcotObjectNum++;

                    spawnedObject.transform.parent = outfitsHolder.transform;

                    currentSpawnVector = new Vector3(currentSpawnVector.x + spaceBetweencotObjects, currentSpawnVector.y, currentSpawnVector.z);
                    Debug.Log("spawning outfit " + spawnedObject.name + " at position " + currentSpawnVector);
                    currentXPosition += spaceBetweencotObjects;

                    // A one-frame pause follows each outfit.
                    yield return new WaitForSeconds(Time.deltaTime);

                }
            }
        }
        else
        {
            // When reusing the outfits already spawned, the saved outfit is found by name, and its
            // sibling index is its index in the row.
            if (chosenOutfit != string.Empty)
            {
                Transform chosenOutfitTransform = outfitsHolder.transform.Find(chosenOutfit);
                currentcotObjectNum = chosenOutfitTransform.GetSiblingIndex();
            }
        }

        // The rotation restored on return is taken from the first character.
        totalcotObjectStripWidth = outfitsHolder.transform.childCount * spaceBetweencotObjects;
        originalRotation = charactersHolder.transform.GetChild(0).transform.rotation;

        // The camera jumps to the focused outfit at z -30, and Update then eases it to z -20.
        MainCamera.transform.position = new Vector3(currentcotObjectNum * spaceBetweencotObjects + 0.00001f, MainCamera.transform.position.y, -30);
        targetCameraPosition = new Vector3(currentcotObjectNum * spaceBetweencotObjects, MainCamera.transform.position.y, -20);

        foregroundAndSpinCoroutine = StartCoroutine(bringcotObjectToForegroundAndSpin(currentcotObjectNum));

        yield return null;
    }


    public void prevButtonClick()
    {
        // At index 0 nothing happens and no click sound plays.
        if (currentcotObjectNum > 0)
        {
            MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click1");
            currentcotObjectNum--;

            // The camera target is set first; Update performs the slide.
            targetCameraPosition = new Vector3(currentcotObjectNum * spaceBetweencotObjects, MainCamera.transform.position.y, -20);

            StopCoroutine(foregroundAndSpinCoroutine);
            var cotAnimatorToStop = currentcotObjectObject.GetComponent<Animator>();
            if (cotAnimatorToStop != null)
            {
                cotAnimatorToStop.enabled = false;
            }
            // The object one place to the right is the one that was just in focus, so it is sent
            // back to the row.
            returncotObjectToBackground(currentcotObjectNum + 1);
            foregroundAndSpinCoroutine = StartCoroutine(bringcotObjectToForegroundAndSpin(currentcotObjectNum));

        }
    }

    public void nextButtonClick()
    {
        // The click plays even when already at the end of the row.
        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click1");
        var OK = false;
        // The upper bound comes from the child count of the mode's holder. With 4 children, index
        // 3 cannot move further right.
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
        {
            if (currentcotObjectNum < charactersHolder.transform.childCount - 1)
            {
                OK = true;
            }
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            if (currentcotObjectNum < outfitsHolder.transform.childCount - 1)
            {
                OK = true;
            }
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
        {
            if (currentcotObjectNum < trophiesHolder.transform.childCount - 1)
            {
                OK = true;
            }
        }
        if (OK)
        {
            currentcotObjectNum ++;

            targetCameraPosition = new Vector3(currentcotObjectNum * spaceBetweencotObjects, MainCamera.transform.position.y, -20);

            StopCoroutine(foregroundAndSpinCoroutine);
            var cotAnimatorToStop = currentcotObjectObject.GetComponent<Animator>();
            if (cotAnimatorToStop != null)
            {
                cotAnimatorToStop.enabled = false;
            }
            // The object one place to the left was in focus before this step, so it is sent back
            // to the row.
            returncotObjectToBackground(currentcotObjectNum - 1);
            foregroundAndSpinCoroutine = StartCoroutine(bringcotObjectToForegroundAndSpin(currentcotObjectNum));
        }
    }

    /// <summary>
    /// Takes the child at charNum from the mode's holder and stores it in currentcotObjectObject.
    /// It resets the child's y and z to 0 and restores originalRotation, which undoes the forward
    /// move made by bringcotObjectToForegroundAndSpin. charNum must be a valid child index.
    /// </summary>
    private void returncotObjectToBackground(int charNum)
    {
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
        {
            if (charactersHolder.transform.childCount > 0)
            {
                currentcotObjectObject = charactersHolder.transform.GetChild(charNum).gameObject;
            }
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            if (outfitsHolder.transform.childCount > 0)
            {
                currentcotObjectObject = outfitsHolder.transform.GetChild(charNum).gameObject;
            }
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
        {
            if (trophiesHolder.transform.childCount > 0)
            {
                currentcotObjectObject = trophiesHolder.transform.GetChild(charNum).gameObject;
            }
        }

        if (currentcotObjectObject != null)
        {
            Debug.Log("returning object " + currentcotObjectObject.name + " to background ");
            currentcotObjectObject.transform.position = new Vector3(currentcotObjectObject.transform.position.x, 0, 0);
            currentcotObjectObject.transform.rotation = originalRotation;
        }
    }

    /// <summary>
    /// Brings the object at charNum into focus. It first resets the title, description, share text,
    /// price and button states for the mode. After 0.2 seconds it moves the object 10 units nearer
    /// the camera. An unlocked object then loops forever, spinning if it is a trophy and animating
    /// otherwise, until a caller stops the coroutine. A locked object gets its unlock hints and buy
    /// or ad buttons, and the coroutine ends.
    /// </summary>
    private IEnumerator bringcotObjectToForegroundAndSpin(int charNum)
    {
        Debug.Log("bringing to foreground");
        // Purchase buttons and the capsule are hidden first; later steps switch on only what fits
        // the new object.
        prizeMachineCapsule.SetActive(false);
        modalLongTextTMP.SetText(string.Empty);

        string longDescriptiontextValue = null;

        buyCharacterButton.SetActive(false);
        modalBuyCharacterButton.SetActive(false);
        buyOutfitButton.SetActive(false);

        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse
            || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
        {
            starDisplay.SetActive(false);
            TargetScore.SetActive(false);
            trophyShortDescriptionGO.SetActive(false);
            niceName = null;
            nameWithCloneSuffixesRemoved = null;
            trophyShortDescription.text = string.Empty;

            // In these modes the object is taken from the holder chosen in Start.
            if (objectsHolderTransform.childCount > 0)
            {
                currentcotObjectObject = objectsHolderTransform.transform.GetChild(charNum).gameObject;
            }

            nameWithCloneSuffixesRemoved = currentcotObjectObject.nameWithCloneSuffixesRemoved();

            bool checkCTObjectUnlockedForName = false;

            if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
            {
                checkCTObjectUnlockedForName = persistedPlayerDataController.isCharacterUnlocked(nameWithCloneSuffixesRemoved);
            }
            else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
            {
                checkCTObjectUnlockedForName = persistedPlayerDataController.isTrophyUnlocked(nameWithCloneSuffixesRemoved);
            }

            // A locked hidden object shows "????". Later code checks that exact string to
            // recognise hidden characters.
            if (!checkCTObjectUnlockedForName
                && this.ropeGameConstants.isThisGameObjectDeclaredAsHidden(currentcotObjectObject.nameWithCloneSuffixesRemoved()))
            {
                niceName = "????";
            }
            else
            {
                // Localisation keys follow Category/NameNiceName. For example, a character X in
                // character mode uses "Characters/XNiceName".
                niceName = I2.Loc.ScriptLocalization.Get(currentLocalisationCategory + "/" + nameWithCloneSuffixesRemoved + "NiceName");
            }

            inputShareMessage = niceName + " " + global::ropeGameConstants.shareMessageHashTag + " " + global::ropeGameConstants.shareMessageURL;
            Debug.Log(inputShareMessage);

            // A missing or empty localised name shows a visible error title.
            if (niceName != null && niceName.Length > 0)
            {
                titleTextTP.SetText(niceName);
            }
            else
            {
                titleTextTP.SetText("!!name error!!");
            } 
            
            if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
            {
                // The trophy in focus becomes the selected trophy in memory; it is not written to
                // disk here.
                persistedPlayerDataController.persistedPlayerData.currentlySelectedTrophyHardName = currentcotObjectObject.nameWithCloneSuffixesRemoved();
                
                if (this.ropeGameConstants.isThisGameObjectDeclaredAsHidden(currentcotObjectObject.nameWithCloneSuffixesRemoved()))
                {
                    trophyShortDescription.text = string.Empty;
                    trophyShortDescriptionGO.SetActive(false);
                }
                else
                {
                    var shortDescriptionValue = I2.Loc.ScriptLocalization.Get(currentLocalisationCategory + "/" + nameWithCloneSuffixesRemoved + "ShortDescription");
                    if (shortDescriptionValue != null && shortDescriptionValue.Length > 0)
                    {
                        trophyShortDescriptionGO.SetActive(true);
                        trophyShortDescription.text = shortDescriptionValue; //Localize  takes 1/3 length of time to set text
                        // The text is filled in while the line stays hidden. It is shown later
                        // only if the trophy is unlocked.
                        trophyShortDescriptionGO.SetActive(false);
                    }
                }
            }

            // The description button starts disabled and the normal background is restored; the
            // branch below may change both.
            descriptionButton.GetComponent<Button>().interactable = false;
            generalUseBackgroundQuad.SetActive(true);
            incentiveColorgeneralUseBackgroundQuad.SetActive(false);
            moneyCatParticleSystem.GetComponent<ParticleSystem>().Stop();
            moneyCatParticleSystem.SetActive(false);
            modalBuyCharacterButton.SetActive(false);

            // The same key pattern is used with the LongDescription suffix.
            longDescriptiontextValue = I2.Loc.ScriptLocalization.Get(currentLocalisationCategory + "/" + nameWithCloneSuffixesRemoved + "LongDescription");

            var textValue = string.Empty;

            insertableScrollViewButton1.SetActive(false);
            insertableScrollViewButton2.SetActive(false);
            insertableScrollViewButton3.SetActive(false);

            // The description button is enabled for unlocked objects that have a long description,
            // for every unlocked character, and always for the object named "moneyCat".
            if ((checkCTObjectUnlockedForName && ((longDescriptiontextValue != null && longDescriptiontextValue.Length > 0)
                    || currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)) || nameWithCloneSuffixesRemoved == "moneyCat")
            {

                descriptionButton.GetComponent<Button>().interactable = true;

                modalLongTextTitle.text = niceName;
                titleTextTP.SetText(niceName);

                // The button animator is changed only after the end of the frame.
                yield return new WaitForEndOfFrame();

                descriptionButton.GetComponent<Animator>().enabled = false;

                // ColorBlock is a struct, so the changed copy has to be assigned back to take
                // effect.
                var colorBlock = descriptionButtonButton.colors;
                colorBlock.normalColor = nonHighlightedColor;
                descriptionButtonButton.colors = colorBlock;
                descriptionButton.GetComponent<Animator>().enabled = false;

                if (nameWithCloneSuffixesRemoved == "moneyCat")
                {
                    // While moneyCat is locked, the description button animates, the modal buy
                    // button is shown and the incentive background replaces the normal one. Its
                    // particles play whether or not it is unlocked.
                    if (!checkCTObjectUnlockedForName)
                    {
                        descriptionButton.GetComponent<Animator>().enabled = true;
                        modalBuyCharacterButton.SetActive(true);
                        incentiveColorgeneralUseBackgroundQuad.SetActive(true);
                        generalUseBackgroundQuad.SetActive(false);
                    }

                    moneyCatParticleSystem.SetActive(true);
                    moneyCatParticleSystem.GetComponent<ParticleSystem>().Play();
                }

                if (longDescriptiontextValue != null && longDescriptiontextValue.Length > 0)
                {
                    // Only trophies and moneyCat put the raw long description into the modal.
                    // Characters build their modal text further down, together with their scoring
                    // type.
                    if (currentCOTSelectScreenState != characterOutfitTrophySelectScreenState.CharacterBrowse
                        || nameWithCloneSuffixesRemoved == "moneyCat")
                    {
                        modalLongTextTMP.SetText(longDescriptiontextValue);
                        colorBlock.normalColor = highlightedColor;
                        descriptionButtonButton.colors = colorBlock;
                        var i = 1;
                        var textValueForLink = string.Empty;
                        GameObject insertableScrollViewButton = null;
                        // Up to three hyperlink buttons are filled from keys such as
                        // "Hyperlinks/XLongDescriptionHyperlink2URL" and its "Text" pair. A button
                        // is shown only when both values are non-empty; for example, i = 2 uses
                        // the second button.
                        for (; i < 4; i++)
                        {
                            textValue = null;
                            textValueForLink = null;
                            textValueForLink = I2.Loc.ScriptLocalization.Get("Hyperlinks/" + nameWithCloneSuffixesRemoved + "LongDescriptionHyperlink" + i + "URL");
                            if (textValueForLink != null && textValueForLink.Length > 0)
                            {
                                switch (i)
                                {
                                    case 1:
                                        insertableScrollViewButton = insertableScrollViewButton1;
                                        break;
                                    case 2:
                                        insertableScrollViewButton = insertableScrollViewButton2;
                                        break;
                                    case 3:
                                        insertableScrollViewButton = insertableScrollViewButton3;
                                        break;
                                }

                                textValue = I2.Loc.ScriptLocalization.Get("Hyperlinks/" + nameWithCloneSuffixesRemoved + "LongDescriptionHyperlink" + i + "Text");

                                if (textValue != null && textValue.Length > 0)
                                {
                                    insertableScrollViewButton.SetActive(true);
                                    insertableScrollViewButton.transform.GetChild(0).GetComponent<Text>().text = textValue; //Localize  takes 1/3 length of time to set text
                                    insertableScrollViewButton.GetComponent<hyperLinkButton>().URL = textValueForLink;
                                }
                            }
                        }
                    }
                }
            }
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            niceName = null;
            nameWithCloneSuffixesRemoved = null;

            Debug.Log("getting outfit name from i2");

            // In outfit mode the object comes straight from outfitsHolder.
            currentcotObjectObject = outfitsHolder.transform.GetChild(charNum).gameObject;

            nameWithCloneSuffixesRemoved = currentcotObjectObject.nameWithCloneSuffixesRemoved();

            watchAdToUnlockOutfitButton.SetActive(false);
            chooseOutfitButton.SetActive(false);
            buyCharacterButton.SetActive(false);
            modalBuyCharacterButton.SetActive(false);
            buyOutfitButton.SetActive(false);

            // Any name containing "efault" uses the shared default outfit name and a share text
            // that leaves out the name.
            if (nameWithCloneSuffixesRemoved.Contains("efault"))
            {
                niceName = I2.Loc.ScriptLocalization.Get("Outfits/defaultOutfitNiceName");
                inputShareMessage = global::ropeGameConstants.shareMessageHashTag + " " + global::ropeGameConstants.shareMessageURL;
            }
            else
            {
                niceName = I2.Loc.ScriptLocalization.Get("Outfits/" + nameWithCloneSuffixesRemoved + "NiceName");
                inputShareMessage = niceName + "! " + global::ropeGameConstants.shareMessageHashTag + " " + global::ropeGameConstants.shareMessageURL;
            }

            if (niceName != null && niceName.Length > 0)
            {
                titleTextTP.SetText(niceName);
            }
            else
            {
                titleTextTP.SetText("!!name error!!");
            }


            Debug.Log(inputShareMessage);

        }

        var objectUnlocked = false;
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
        {
            objectUnlocked = persistedPlayerDataController.isCharacterUnlocked(currentcotObjectObject.name);

            var characterInformation = currentcotObjectObject.GetComponent<CharacterInformationScript>();
            if (characterInformation != null)
            {
                // The rope colour is kept so outfits spawned for this character later use it.
                currentLineRendererColor = characterInformation.ropeColor;
            }

            if (objectUnlocked)
            {

                chooseCharacterButton.SetActive(true);
                currentCharacterUnlock = persistedPlayerDataController.getCharacterUnlock(currentcotObjectObject.name);
                starDisplay.SetActive(true);
                TargetScore.SetActive(true);
                charStarScores = null;
                // Looks up this character's star score thresholds; if there is no entry, the
                // result is null.
                ropeGameConstants.playableCharacterToStarScoresDict.TryGetValue(currentcotObjectObject.name, out charStarScores);
                displayStarsForCharacter(currentCharacterUnlock.starsUnlocked);
                scoreToShow = 0f;
                // With 3 stars the best score is shown with its label. Otherwise the next
                // threshold is shown, with one target star image for each star it needs. For
                // example, 1 star shows two target stars and the two-star score.
                if (currentCharacterUnlock.starsUnlocked == 3)
                {
                    targetScoreStar1.SetActive(false);
                    bestText.SetActive(true);
                    scoreToShow = currentCharacterUnlock.topScore;
                }
                else if (currentCharacterUnlock.starsUnlocked == 2)
                {
                    targetScoreStar1.SetActive(true);
                    bestText.SetActive(false);
                    targetScoreStar1.GetComponent<Image>().enabled = true;
                    targetScoreStar2.GetComponent<Image>().enabled = true;
                    targetScoreStar3.GetComponent<Image>().enabled = true;
                    scoreToShow = charStarScores.threeStarScore;
                }
                else if (currentCharacterUnlock.starsUnlocked == 1)
                {
                    targetScoreStar1.SetActive(true);
                    bestText.SetActive(false);
                    targetScoreStar1.GetComponent<Image>().enabled = true;
                    targetScoreStar2.GetComponent<Image>().enabled = true;
                    targetScoreStar3.GetComponent<Image>().enabled = false;
                    scoreToShow = charStarScores.twoStarScore;
                }
                else if (currentCharacterUnlock.starsUnlocked == 0)
                {
                    targetScoreStar1.SetActive(true);
                    bestText.SetActive(false);
                    targetScoreStar1.GetComponent<Image>().enabled = true;
                    targetScoreStar2.GetComponent<Image>().enabled = false;
                    targetScoreStar3.GetComponent<Image>().enabled = false;
                    scoreToShow = charStarScores.oneStarScore;
                }

                CharacterInformationScript = currentcotObjectObject.GetComponent<CharacterInformationScript>();

                // The unlock guide is put in italics, followed by a blank line and then the long
                // description, to form the modal text.
                var unlockGuide = I2.Loc.ScriptLocalization.Get("Characters/" + currentcotObjectObject.name + "possibleUnlockGuideString");
                if (unlockGuide != null && unlockGuide.Length > 0)
                {
                    unlockGuide = "<i>" + unlockGuide + "</i>";
                }

                var scoringTypeText = string.Empty;

                if (unlockGuide != null && unlockGuide.Length > 0)
                {
                    scoringTypeText = unlockGuide +  "\n\n";
                }

                if (longDescriptiontextValue != null && longDescriptiontextValue.Length > 0)
                {
                    scoringTypeText = scoringTypeText  + longDescriptiontextValue;
                }

                if (CharacterInformationScript != null)
                {

                    // The score is formatted according to the character's scoring type, with the
                    // countdown start time passed in.
                    scoreText.GetComponent<TextMeshProUGUI>()
                        .SetText(numberExtensionsTR.scoreNumberFormattedString(
                        scoreToShow,
                        CharacterInformationScript.charScoringType,
                        timeSpan,
                        CharacterInformationScript.startTimeForCountdownSeconds, true));

                    unHighlightAllCharScoringInfoRows();
                    var spriteText = string.Empty;
                    descriptionButton.GetComponent<Button>().interactable = true;

                    // Each scoring type adds a TextMeshPro inline sprite, chosen by index, to the
                    // title and starts the modal text with the localised name of that type. Any
                    // other type hides the scoring icon.
                    switch (CharacterInformationScript.charScoringType)
                    {
                        case characterScoringType.maxDistance:
                            spriteText = "<sprite=" + 6 + ">";
                            titleTextTP.SetText(niceName + " " + spriteText);
                            modalLongTextTMP.SetText(I2.Loc.ScriptLocalization.Get("Maximum Distance") + " " + spriteText +  "\n\n" + scoringTypeText);
                            break;

                        case characterScoringType.numberOfRopesThrown:
                            spriteText = "<sprite=" + 5 + ">";
                            titleTextTP.SetText(niceName + " " + spriteText);
                            modalLongTextTMP.SetText(I2.Loc.ScriptLocalization.Get("Number Of Ropes") + " " + spriteText + "\n\n" + scoringTypeText);
                            break;

                        case characterScoringType.timeTrial:
                            spriteText = "<sprite=" + 3 + ">";
                            titleTextTP.SetText(niceName + " " + spriteText);
                            Debug.Log("time trial: " + I2.Loc.ScriptLocalization.Get("Time Trial"));
                            Debug.Log("spriteText: " + spriteText);
                            Debug.Log("existingText: " + longDescriptiontextValue);
                            modalLongTextTMP.SetText(I2.Loc.ScriptLocalization.Get("Time Trial") + " " + spriteText + "\n\n" + scoringTypeText);
                            break;

                        case characterScoringType.countdown:
                            spriteText = "<sprite=" + 4 + ">";
                            titleTextTP.SetText(niceName + " " + spriteText);
                            modalLongTextTMP.SetText(I2.Loc.ScriptLocalization.Get("Countdown") + " " + spriteText + "\n\n" + scoringTypeText);
                            break;

                        default:
                            charScoringTypeIcon.GetComponent<Image>().enabled = false;
                            break;

                    }
                }
            }
            else
            {

                // For a locked character the choose button is hidden; later steps decide whether
                // the buy button appears.
                if (!ropeGameConstants.debugOn)
                {
                    chooseCharacterButton.SetActive(false);
                }
                chooseCharacterButton.SetActive(false); //hide button to avoid error sounds
                buyCharacterButton.SetActive(false);
                // The price comes from store metadata for the character's product id. If it is
                // missing, both buy buttons show a localised connection error.
                var product = this.persistedPlayerDataController.getProductMetadata(this.persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(currentcotObjectObject.nameWithCloneSuffixesRemoved(), productTypeTR.character));
                if (product != null && product.metadata.localizedPriceString != null)
                {
                    buyCharacterButtonText.text = product.metadata.localizedPriceString;
                    modalBuyCharacterButtonText.text = product.metadata.localizedPriceString;
                }
                else
                {
                    buyCharacterButtonText.text = I2.Loc.ScriptLocalization.Get("Error") + ": " + I2.Loc.ScriptLocalization.Get("Check Internet Connection");
                    modalBuyCharacterButtonText.text = I2.Loc.ScriptLocalization.Get("Error") + ": " + I2.Loc.ScriptLocalization.Get("Check Internet Connection");
                }
            }
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            objectUnlocked = persistedPlayerDataController.isOutfitUnlocked(currentcotObjectObject.name);

            // Only locked buy-only outfits get a price; other locked outfits are offered through
            // the ad button.
            if (!objectUnlocked && this.ropeGameConstants.isThisGameObjectDeclaredAsBuyOnly(currentcotObjectObject.name))
            {

                var product = this.persistedPlayerDataController.getProductMetadata(this.persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(currentcotObjectObject.nameWithCloneSuffixesRemoved(), productTypeTR.outfit));

                if (product != null && product.metadata.localizedPriceString != null)
                {
                    buyOutfitButtonText.text = product.metadata.localizedPriceString;
                }
                else
                {
                    buyOutfitButtonText.text = I2.Loc.ScriptLocalization.Get("Error") + ": " + I2.Loc.ScriptLocalization.Get("Check Internet Connection");
                }
            }
        }
        else // trophy browse
        {
            objectUnlocked = persistedPlayerDataController.isTrophyUnlocked(currentcotObjectObject.name);
        }


        // The wait gives the camera time to start sliding before the object moves.
        yield return new WaitForSeconds(0.2f);
        Debug.Log("about to spin object " + currentcotObjectObject.name + " which is at pos " + currentcotObjectObject.transform.position);
        if (currentcotObjectObject != null)
        {
            originalRotation = currentcotObjectObject.transform.rotation;
            // The object moves 10 units toward the camera; returncotObjectToBackground sets z back
            // to 0.
            currentcotObjectObject.transform.position = new Vector3(currentcotObjectObject.transform.position.x, 0, currentcotObjectObject.transform.position.z - 10);
            Debug.Log("object now at pos" + currentcotObjectObject.transform.position);
        }

        // The target turns at 100 degrees per second, and the actual rotation follows at up to 500
        // degrees per second. At 60 fps the target moves about 1.67 degrees per frame.
        var rotationspeed = 100;
        float rotation = 0;
        targetRotation = currentcotObjectObject.transform.rotation;

        if (objectUnlocked)
        {
            if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
            {
                trophyShortDescriptionGO.SetActive(true);
            }
            else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
            {
                chooseOutfitButton.SetActive(true);
                watchAdToUnlockOutfitButton.SetActive(false);
            }
            var startedAnimation = false;

            // This loop never ends by itself; it stops only when a navigation method or
            // reactToIAPInitalized calls StopCoroutine on it.
            while (true)
            {
                if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.TrophyBrowse)
                {
                    rotation = rotationspeed * Time.deltaTime;
                    Vector3 axis = Vector3.up;
                    targetRotation *= Quaternion.AngleAxis(rotation, axis);
                    currentcotObjectObject.transform.rotation = Quaternion.RotateTowards(currentcotObjectObject.transform.rotation, targetRotation, 500 * Time.deltaTime);
                }
                else
                {
                    // Characters and outfits switch their animator on once instead of spinning.
                    if (!startedAnimation)
                    {
                        startedAnimation = true;
                        currentcotObjectObject.GetComponent<Animator>().enabled = true;
                    }
                }
                yield return null;
            }
        }
        else
        {
            // From here on the object is locked: the star and trophy displays are hidden.
            trophyShortDescriptionGO.SetActive(false);
            starDisplay.SetActive(false);
            TargetScore.SetActive(false);

            if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
            {
                var unlockGuide = I2.Loc.ScriptLocalization.Get("Characters/" + currentcotObjectObject.name + "possibleUnlockGuideString");

                if (niceName != "????") //isn't a hidden character
                {
                    // A buy-only character shows a note that it cannot come from the machine, and
                    // it animates. Any other locked character shows the prize machine capsule.
                    // Both cases show the buy button.
                    if (this.ropeGameConstants.isThisGameObjectDeclaredAsBuyOnly(currentcotObjectObject.name))
                    {
                        prizeMachineCapsule.SetActive(false);
                        trophyShortDescriptionGO.SetActive(true);
                        trophyShortDescription.text = "(" + I2.Loc.ScriptLocalization.Get("Cannot unlock from jail machine") + ")"; //Can't be unlocked from jail machine
                        currentcotObjectObject.GetComponent<Animator>().enabled = true;
                    }
                    else //default scenario
                    {
                        prizeMachineCapsule.SetActive(true);
                    }
                    buyCharacterButton.SetActive(true);
                }
                else //is a hidden character
                {
                    // A hidden character has no buttons. Its unlock guide is shown when one
                    // exists, and the machine note otherwise.
                    chooseCharacterButton.SetActive(false);
                    buyCharacterButton.SetActive(false);
                    currentcotObjectObject.GetComponent<Animator>().enabled = true;
                    trophyShortDescriptionGO.SetActive(true);
                    if (unlockGuide != null && unlockGuide.Length > 0)
                    {
                        trophyShortDescription.text = "-- " + unlockGuide + " --";
                    }
                    else
                    {
                        trophyShortDescription.text = "(" + I2.Loc.ScriptLocalization.Get("Cannot unlock from jail machine") + ")"; //Can't be unlocked from jail machine
                    }
                }
            }
            else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
            {
                // A locked buy-only outfit is sold; any other locked outfit is unlocked by
                // watching an ad.
                if (this.ropeGameConstants.isThisGameObjectDeclaredAsBuyOnly(currentcotObjectObject.name))
                {

                    buyOutfitButton.SetActive(true);
                }
                else
                {
                    watchAdToUnlockOutfitButton.SetActive(true);
                }
            }
        }
    }

    public void unHighlightAllCharScoringInfoRows()
    {
    }

    /// <summary>
    /// Sets all three stars to grey, then decorates the first n. For example, 2 decorates star1 and
    /// star2; any value above 3 acts like 3, and 0 or below leaves all three grey.
    /// </summary>
    public void displayStarsForCharacter(int stars)
    {
        currentImage = star1.GetComponent<Image>();
        currentImage.sprite = greyStarSprite;
        currentImage.color = greyStarColor;
        currentImage = star2.GetComponent<Image>();
        currentImage.sprite = greyStarSprite;
        currentImage.color = greyStarColor;
        currentImage = star3.GetComponent<Image>();
        currentImage.sprite = greyStarSprite;
        currentImage.color = greyStarColor;

        if (stars > 0)
        {
            currentImage = star1.GetComponent<Image>();
            currentImage.sprite = decoratedStarSprite;
            currentImage.color = decoratedStarColor;
        }

        if (stars > 1)
        {
            currentImage = star2.GetComponent<Image>();
            currentImage.sprite = decoratedStarSprite;
            currentImage.color = decoratedStarColor;
        }

        if (stars > 2)
        {
            currentImage = star3.GetComponent<Image>();
            currentImage.sprite = decoratedStarSprite;
            currentImage.color = decoratedStarColor;
        }
    }

    public void backButtonClick()
    {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click2");
        // From outfits, back returns to characters. From any other mode, the screen is hidden and
        // the main menu loads asynchronously.
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            moveToCharacters();
        }
        else
        {
            trophiesHolder.SetActive(false);
            charactersHolder.SetActive(false);
            mainPanel.SetActive(false);
            prizeMachineCapsule.SetActive(false);
            SceneManager.LoadSceneAsync("mainMenu");
        }
    }

    public void choosecotObjectClick()
    {
        MasterAudio.PlaySoundAndForget("start");
        // The outfit is read from outfitsHolder at currentcotObjectNum and the character from
        // charactersHolder at chosenCharacterNum, so both indices must already be set by outfit
        // browsing.
        chosencotObject = outfitsHolder.transform.GetChild(currentcotObjectNum).gameObject;
        var selectedCharacter = charactersHolder.transform.GetChild(chosenCharacterNum).gameObject;
        if (this.persistedPlayerDataController.persistedPlayerData == null)
        {
            Debug.LogError("TR are you trying to launch the character select screen on its own? this will cause errors. Start at the main menu first then move into the char select screen.");
        }
        // The selection and the outfit pairing are written to disk before the loading scene
        // starts.
        this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = selectedCharacter.name;
        this.persistedPlayerDataController.setChosenOutfit(selectedCharacter.name, chosencotObject.name);
        this.persistedPlayerDataController.fileSave();
        outfitsHolder.SetActive(false);
        mainPanel.SetActive(false);
        SceneManager.LoadSceneAsync("loading");
    }

    public void watchAdToUnlockOutfitClick()
    {
        chosencotObject = outfitsHolder.transform.GetChild(currentcotObjectNum).gameObject;
        var currentChosenCharacter = charactersHolder.transform.GetChild(chosenCharacterNum).gameObject;

        // The flow that asked for the ad is recorded before the rewarded ad is shown.
        this.persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.cotScreenUnlockOutfitAdRequest;

        var attributes = new Dictionary<string, object>
        {
            { "outfit", chosencotObject.name }, 
            { "timeSinceLevelLoad", Time.timeSinceLevelLoad }, 
            { "scene", SceneManager.GetActiveScene().name }
        };
        AnalyticsExtenderTR.Custom("watchAdToUnlockOutfitClick", attributes);

        // The reward arrives later through watchAnAdCallBack.
        this.persistedPlayerDataController.showRewardBasedAd();
    }

    public void watchAnAdCallBack()
    {
        // This only sets a flag; the reward runs in the next Update through
        // watchAnAdCallBackViaUpdate.
        triggerWatchAnAdCallBackInUpdate = true;
    }

    public void watchAnAdCallBackViaUpdate()
    {
        // The counts are read before the unlock, so the analytics event reflects the state before
        // the reward.
        var oldcountUnlockedCharInfo = this.persistedPlayerDataController.countUnlockedCharInfos();

        var customData = new Dictionary<string, object>
        {
            {"reason", "cotSelect_watchAnAdCallBackViaUpdate" },
            {"reward", chosencotObject.name },
            {"totalCoinBalance", persistedPlayerDataController.persistedPlayerData.totalCoinBalance },
            {"totalCoinsSpent", persistedPlayerDataController.persistedPlayerData.totalCoinsSpent },
            {"totalUnlockedBuyOnly", oldcountUnlockedCharInfo.totalBuyOnly },
            { "totalUnlockedEarnableFromPrizeMachine", oldcountUnlockedCharInfo.totalEarnableFromPrizeMachine
            }
        };
        AnalyticsExtenderTR.Custom("adWatchSuccessful", customData);



        this.persistedPlayerDataController.recordSuccessfulAdView();

        var selectedCharacter = charactersHolder.transform.GetChild(chosenCharacterNum).gameObject;
        this.persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = selectedCharacter.name;
        this.persistedPlayerDataController.setChosenOutfit(selectedCharacter.name, chosencotObject.name);
        Debug.Log("chosencotObject:" + chosencotObject.name);
        Debug.Log("persistentGOruntimeVars:" + persistentGOruntimeVars.currentGameRopesThrown);
        // The outfit unlock screen is queued for the scoring scene, and that scene is told to
        // return here afterwards.
        persistentGOruntimeVars.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.outfitUnlock, chosencotObject.name, 0, 0);
        persistentGOruntimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        persistentGOruntimeVars.sceneToReturnTo = "characterOutfitTrophySelect";

        // The scoring scene loads synchronously, which ends this screen.
        SceneManager.LoadScene("scoring");
    }

    public void debugUnlockButtonClick()
    {
        // Unlocks the object in focus according to the mode. Character and trophy unlocks also
        // become the current selection. The data is saved and the scene reloads so everything is
        // rebuilt.
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
        {
            persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = currentcotObjectObject.name;
            this.persistedPlayerDataController.addCharacterUnlock(currentcotObjectObject.name, false);
        }
        else if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            this.persistedPlayerDataController.addOutfitUnlock(currentcotObjectObject.name, false);
        }
        else
        {
            persistedPlayerDataController.persistedPlayerData.currentlySelectedTrophyHardName = currentcotObjectObject.name;
            this.persistedPlayerDataController.addTrophyUnlock(currentcotObjectObject.name);
        }

        this.persistedPlayerDataController.fileSave();

        SceneManager.LoadScene("characterOutfitTrophySelect");
    }

    private void hideOrColorObjectDependingOnUnlockStatus(GameObject spawnedObject, bool isHidden)
    {
        //shaders must cast shadows and receive shadows for shadows to be cast!
        if (isHidden) //hidden character - make all objects black
        {
            // Reading .material gives each renderer its own material instance, so other objects
            // sharing that material keep their shader. Inactive children are included.
            var allMeshRenderers = spawnedObject.GetComponentsInChildren<MeshRenderer>(true);
            foreach (var item in allMeshRenderers)
            {
                var material = item.material;
                material.shader = blackShader;
            }
        }
        else //buy only character/outfit or trophy - grey it out
        {
            var allMeshRenderers = spawnedObject.GetComponentsInChildren<MeshRenderer>(true);
            foreach (var item in allMeshRenderers)
            {
                var material = item.material;
                material.shader = grayscaleShader;
            }
        }
    }

    public void queueShowModalCanvases(bool showConnectingToInternet, bool showInternetFailure)
    {
        // The requested states are only stored here; Update applies both on its next run.
        needToUpdateModalInternetCanvases = true;
        modalInternetFailureShow = showInternetFailure;
        modalConnectingToInternetShow = showConnectingToInternet;
    }

    public void queueShowAlternateMessageText(bool showAlt, string inputMessage)
    {
        // Stored for Update: if showAlt is true, the message is shown as purchase-failure text;
        // otherwise the internet-failure question is shown.
        needToUpdateInternetFailureText = true;
        alternativeTextShowInternetFailureShow = showAlt;
        queuedPurchaseFailureString = inputMessage;
    }

    public void showModalCanvasConnectingToInternet(bool show)
    {
        modalCanvasConnectingToInternet.SetActive(show);
    }

    public void showModalCanvasInternetFailure(bool show)
    {
        modalCanvasInternetFailure.SetActive(show);
    }

    public void shareFromCotScreenClick()
    {
        // The logo is shown and the choose buttons and side containers are hidden before sharing;
        // reenableButtons restores them.
        logoForScreenShot.SetActive(true);

        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse)
        {
            chooseCharacterButton.SetActive(false);
        }
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse)
        {
            chooseOutfitButton.SetActive(false);
        }
        leftTopContainer.SetActive(false);
        optionsContainer.SetActive(false);

        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, "melodic2_click1");

        var countUnlockedCharInfo = this.persistedPlayerDataController.countUnlockedCharInfos();

        var customData = new Dictionary<string, object>
        {
            { "scene", SceneManager.GetActiveScene().name }, 
            { "object", currentcotObjectObject.name }, 
            { "totalStarsUnlocked", persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked },
            { "countUnlockedCharInfos_totalEarnableFromPrizeMachine", countUnlockedCharInfo.totalEarnableFromPrizeMachine },
            { "countUnlockedCharInfos_totalBuyOnly", countUnlockedCharInfo.totalBuyOnly },
            { "countUnlockedCharInfos_totalSecret", countUnlockedCharInfo.totalSecret },
            { "countUnlockedCharInfos_totalHidden", countUnlockedCharInfo.totalHidden }
        };
        AnalyticsExtenderTR.Custom("shareScreenshot", customData);

        // Shares the current share text, which was last set when an object came into focus.
        this.persistedPlayerDataController.OneStepSharing(inputShareMessage);

        StartCoroutine(reenableButtons());
    }

    /// <summary>
    /// Waits through two end-of-frame points so the logo-only layout is what renders for those
    /// frames. The logo is then hidden, the containers come back, and a choose button returns only
    /// if the object in focus is unlocked.
    /// </summary>
    public IEnumerator reenableButtons()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        logoForScreenShot.SetActive(false);
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.CharacterBrowse && persistedPlayerDataController.isCharacterUnlocked(currentcotObjectObject.name))
        {
            chooseCharacterButton.SetActive(true);
        }
        if (currentCOTSelectScreenState == characterOutfitTrophySelectScreenState.OutfitBrowse && persistedPlayerDataController.isOutfitUnlocked(currentcotObjectObject.name))
        {
            chooseOutfitButton.SetActive(true);
        }
        leftTopContainer.SetActive(true);
        optionsContainer.SetActive(true);

        yield return null;
    }



    public void leaderboardsButtonClick()
    {
        Debug.Log("leaderboards button clicked");
        var countUnlockedCharInfo = this.persistedPlayerDataController.countUnlockedCharInfos();

        var customData = new Dictionary<string, object>
        {
            { "scene", SceneManager.GetActiveScene().name },
            { "object", currentcotObjectObject.name },
            { "totalStarsUnlocked", persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked },
            { "countUnlockedCharInfos_totalEarnableFromPrizeMachine", countUnlockedCharInfo.totalEarnableFromPrizeMachine },
            { "countUnlockedCharInfos_totalBuyOnly", countUnlockedCharInfo.totalBuyOnly },
            { "countUnlockedCharInfos_totalSecret", countUnlockedCharInfo.totalSecret },
            { "countUnlockedCharInfos_totalHidden", countUnlockedCharInfo.totalHidden }
        };
        AnalyticsExtenderTR.Custom("leaderboardsButtonClick", customData);

        // When signed in, the leaderboard score is sent only for unlocked characters, and then the
        // leaderboard UI opens. Otherwise a connecting modal appears while sign-in runs, and
        // SignInCallback gets the result.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            if (persistedPlayerDataController.isCharacterUnlocked(currentcotObjectObject.nameWithCloneSuffixesRemoved()))
            {
                Debug.Log("updating leaderboard");
                persistedPlayerDataController.updateSocialLeaderboard(currentcotObjectObject.nameWithCloneSuffixesRemoved());
            }
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            modalCanvasConnectingToInternet.SetActive(true);
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
    }

    public void SignInCallback(bool success)
    {
        // On success the icon switches to leaderboards, the score is sent for an unlocked
        // character and queued achievements are retried. In both outcomes the player option to
        // sign into social is stored as true.
        if (success)
        {
            Debug.Log("Signed in!");
            socialLeaderboardsImage.GetComponent<UnityEngine.UI.Image>().sprite = leaderboardsGPGPSIcon;
            modalCanvasConnectingToInternet.SetActive(false);
            if (persistedPlayerDataController.isCharacterUnlocked(currentcotObjectObject.nameWithCloneSuffixesRemoved()))
            {
                Debug.Log("updating leaderboard");
                persistedPlayerDataController.updateSocialLeaderboard(currentcotObjectObject.nameWithCloneSuffixesRemoved());
            }
            persistedPlayerDataController.attemptUnlockQueuedAppStoreAchievementUnlocks();
            persistedPlayerDataController.setPlayerOption(playerOptionString.wantsToSignIntoSocial, true);
        }

        else
        {
            Debug.Log("Sign-in failed...");

            socialLeaderboardsImage.GetComponent<UnityEngine.UI.Image>().sprite = signInGPGPSIcon;


            // On failure the question text replaces the alternate text, and the failure modal
            // replaces the connecting modal.
            showSceneInternetFailureMessage();

            modalCanvasConnectingToInternet.SetActive(false);
            modalCanvasInternetFailure.SetActive(true);
            persistedPlayerDataController.setPlayerOption(playerOptionString.wantsToSignIntoSocial, true);
        }
    }

    /// <summary>
    /// The question text and the alternate text swap visibility; these two methods switch between
    /// the modal's messages.
    /// </summary>
    public void showScenePurchaseFailureMessage(string inputMessage)
    {
        modalQuestionText.SetActive(false);
        modalAlternateText.SetActive(true);
        modalAlternateText.GetComponent<Text>().text = inputMessage;
    }

    public void showSceneInternetFailureMessage()
    {
        modalQuestionText.SetActive(true);
        modalAlternateText.SetActive(false);
    }

    public void buyCharacterButtonClick()
    {
        Debug.Log("buy character button click");
        var oldcountUnlockedCharInfo = this.persistedPlayerDataController.countUnlockedCharInfos();

        var customData = new Dictionary<string, object>
        {
            { "reason", "cotscreen_buyCharacterButtonClick" }, 
            { "totalUnlockedBuyOnly", oldcountUnlockedCharInfo.totalBuyOnly }, 
            { "totalUnlockedEarnableFromPrizeMachine", oldcountUnlockedCharInfo.totalEarnableFromPrizeMachine }
        };
        AnalyticsExtenderTR.Custom("iapAttempt", customData);

        // Buying moneyCat passes a coin reward amount; every other character passes 0.
        if (currentcotObjectObject.nameWithCloneSuffixesRemoved() == "moneyCat")
        {
            this.persistedPlayerDataController.BuyProductID(persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(currentcotObjectObject.nameWithCloneSuffixesRemoved(), productTypeTR.character), global::ropeGameConstants.buyPiggyBankCharacterFromCharScreenCoinReward);
        }
        else
        {
            this.persistedPlayerDataController.BuyProductID(persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(currentcotObjectObject.nameWithCloneSuffixesRemoved(), productTypeTR.character), 0);
        }
    }

    public void buyOutfitButtonClick()
    {
        var oldcountUnlockedCharInfo = this.persistedPlayerDataController.countUnlockedCharInfos();

        var customData = new Dictionary<string, object>
        {
            {"reason", "cotscreen_buyOutfitButtonClick" },
            {"totalUnlockedBuyOnly", oldcountUnlockedCharInfo.totalBuyOnly },
            {"totalUnlockedEarnableFromPrizeMachine", oldcountUnlockedCharInfo.totalEarnableFromPrizeMachine }
        };
        AnalyticsExtenderTR.Custom("iapAttempt", customData);

        // The outfit is bought by its store product id with no coin reward.
        this.persistedPlayerDataController.BuyProductID(persistedPlayerDataController.convertInternalIdToGoogleAppleProductId(currentcotObjectObject.nameWithCloneSuffixesRemoved(), productTypeTR.outfit), 0);
    }

    //used by the screen object directly
    public void reactToIAPInitalized()
    {
        Debug.Log("IAP has just become initialised and we're on the COT screen, so re bring the object to foreground to show price");
        // Before the screen is populated there is no coroutine to stop. Afterwards, the object in
        // focus is brought forward again so its price is read again.
        if (objectsPopulated)
        {
            StopCoroutine(foregroundAndSpinCoroutine);
            returncotObjectToBackground(currentcotObjectNum);
            foregroundAndSpinCoroutine = StartCoroutine(bringcotObjectToForegroundAndSpin(currentcotObjectNum));
        }

    }
}

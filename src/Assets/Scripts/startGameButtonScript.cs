/*
 * Drives the main menu scene. Button handlers switch which panel under the main canvas is visible,
 * load other scenes, or pass state to components on a persistent tagged object that outlives scene
 * loads. Most handlers first call GetPersistentObjectReferences to re-fetch those components, then
 * act. watchAnAdCallBack and the queue methods only set flags and values; Update checks those
 * flags each frame, clears them, and then applies the modal change, message text or scene load. A
 * keypad builds a digit buffer that ResultTextValidate checks, and the privacy flow stores consent
 * strings, saves, and returns to the options panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using TMPro;
using I2.Loc;
using EasyMobile;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class startGameButtonScript : MonoBehaviour {

    /// <summary>
    /// Object found by the "PersistentGameObject" tag. The fields below it are components read from
    /// it, and GetPersistentObjectReferences refreshes all of them.
    /// </summary>
    private GameObject PersistentGameObject;
    private PersistentGameObjectScript PersistentGameObjectScript;
    private runtimeVariables persistentGOruntimeVars;
    /// <summary>
    /// Holds the same persistedPlayerDataController component as ppdc, because both are filled from
    /// the same GetComponent call. Either name reaches the same player data.
    /// </summary>
    private persistedPlayerDataController persistedPlayerDataController;
    public GameObject mainCanvas;
    public GameObject ResultTextGO;
    private TextMeshProUGUI ResultTextTP;
    public GameObject EnterButtonImage;
    private Image EnterButtonImageImage;
    private ropeGameConstants ropeGameConstants;
    public GameObject trophyButton;
    public GameObject optionsButton;
    public GameObject scoringTypesModal;
    public GameObject aboutPageModal;
    public GameObject socialSignInButtonImage;
    public Sprite signInGPGSIcon;
    public Sprite signedInGPGPSIcon;
    public Sprite signedInIOSGCIcon;
    public GameObject modalCanvasInternetFailure;
    public GameObject modalCanvasConnectingToInternet;
    /// <summary>
    /// Set by queueShowModalCanvases and consumed once by Update. The two bools that follow carry
    /// the requested visibility of each modal canvas until then.
    /// </summary>
    private bool needToUpdateModalInternetCanvases;
    private bool modalConnectingToInternetShow;
    private bool modalInternetFailureShow;
    
    /// <summary>
    /// When true, Update shows queuedPurchaseFailureString in the alternate text. Otherwise it
    /// restores the standard internet-failure question.
    /// </summary>
    private bool alternativeTextShowInternetFailureShow;
    private bool needToUpdateInternetFailureText;
    /// <summary>
    /// Set by watchAnAdCallBack so that the reward and scene load happen inside the next Update
    /// call rather than inside the callback itself.
    /// </summary>
    private bool triggerWatchAnAdCallBackInUpdate;
    private persistedPlayerDataController ppdc;
    public GameObject modalQuestionText;
    public GameObject modalAlternateText;
    private string queuedPurchaseFailureString;
    /// <summary>
    /// Makes Update activate modalRestorePurchasesResult on the next frame, in addition to the
    /// direct activation in queueShowRestorePurchasesResult.
    /// </summary>
    private bool needToShowRestorePurchasesModal;
    public GameObject modalRestorePurchasesResult;
    public GameObject modalRestorePurchasesText;
    public GameObject grantPermissionButton;
    public GameObject privacyButton;
    public GameObject modalPrivacyTitle;
    private TextMeshProUGUI modalPrivacyTitleTMP;
    public GameObject modalAnalyticsPrivacyTitle;
    private TextMeshProUGUI modalAnalyticsPrivacyTitleTMP;
    public GameObject modalPrivacyText;
    private TextMeshProUGUI modalPrivacyTextTMP;
    public GameObject modalAnalyticsPrivacyText;
    private TextMeshProUGUI modalAnalyticsPrivacyTextTMP;
    public GameObject modalPrivacyYesText;
    private TextMeshProUGUI modalPrivacyYesTextTMP;
    public GameObject modalPrivacyNoText;
    private TextMeshProUGUI modalPrivacyNoTextTMP;
    public GameObject modalAnalyticsPrivacyYesText;
    private TextMeshProUGUI modalAnalyticsPrivacyYesTextTMP;
    public GameObject modalAnalyticsPrivacyNoText;
    private TextMeshProUGUI modalAnalyticsPrivacyNoTextTMP;
    /// <summary>
    /// True only between OnURLReceived opening the privacy URL and the next
    /// OnApplicationFocus(true), which then closes the privacy panels.
    /// </summary>
    private bool sentToUnityAnalyticsPrivacyURL;

    // Use this for initialization
    void Start () {
        // Must run first: ppdc and persistedPlayerDataController are used further down in Start
        // and would otherwise still be null.
        GetPersistentObjectReferences();
        sentToUnityAnalyticsPrivacyURL = false;
        ResultTextTP = ResultTextGO.GetComponent<TextMeshProUGUI> ();
	    EnterButtonImageImage = EnterButtonImage.GetComponent<Image> ();
        
        // The options button pulses only while a trophy has been unlocked and the trophy screen
        // has not been viewed since.
        optionsButton.GetComponent<Animator>().enabled = persistedPlayerDataController.persistedPlayerData.haveUnlockedTrophyAndNotViewedTrophySelectScreenSince;

        // Hides the grant-permission button once permissions are already held.
        if (ppdc.CheckPermissions()) {
            grantPermissionButton.SetActive(false);
        }

        // Only EEA users get localized text for the consent and analytics-consent modals and a
        // visible privacy button. For other users these TextMeshPro fields stay null, and no code
        // outside this branch reads them.
        if (ppdc.userIsFromEuropeanEconomicArea()) {
            modalPrivacyTitleTMP = modalPrivacyTitle.GetComponent<TextMeshProUGUI>();
            modalPrivacyTextTMP = modalPrivacyText.GetComponent<TextMeshProUGUI>();
            modalPrivacyTitleTMP.SetText(ScriptLocalization.Get("Privacy Title"));
            modalPrivacyTextTMP.SetText(ScriptLocalization.Get("Privacy Text"));
            modalAnalyticsPrivacyTitleTMP = modalAnalyticsPrivacyTitle.GetComponent<TextMeshProUGUI>();
            modalAnalyticsPrivacyTextTMP= modalAnalyticsPrivacyText.GetComponent<TextMeshProUGUI>();
            modalAnalyticsPrivacyTitleTMP.SetText(ScriptLocalization.Get("Privacy Analytics Title"));
            modalAnalyticsPrivacyTextTMP.SetText(ScriptLocalization.Get("Privacy Analytics Text"));
            modalPrivacyYesTextTMP = modalPrivacyYesText.GetComponent<TextMeshProUGUI>();
            modalPrivacyNoTextTMP= modalPrivacyNoText.GetComponent<TextMeshProUGUI>();
            modalAnalyticsPrivacyYesTextTMP= modalAnalyticsPrivacyYesText.GetComponent<TextMeshProUGUI>();
            modalAnalyticsPrivacyNoTextTMP= modalAnalyticsPrivacyNoText.GetComponent<TextMeshProUGUI>();
            modalPrivacyYesTextTMP.SetText(ScriptLocalization.Get("Yes"));
            modalPrivacyNoTextTMP.SetText(ScriptLocalization.Get("No"));
            modalAnalyticsPrivacyYesTextTMP.SetText(ScriptLocalization.Get("Yes"));
            modalAnalyticsPrivacyNoTextTMP.SetText(ScriptLocalization.Get("No"));
            privacyButton.SetActive(true);
        } else {
            privacyButton.SetActive(false);
        }

        // Leaves the main panel as the only visible panel when the scene opens.
        showMainPanel();
    }

    public void Update() {
        // Each flag is cleared before its action runs, so a request is handled once even if the
        // action fails. The blocks run in a fixed order: modal canvases, then failure text, then
        // the restore modal, then the ad reward.
        if (needToUpdateModalInternetCanvases) {
            needToUpdateModalInternetCanvases = false;
            showModalCanvasInternetFailure(modalInternetFailureShow);
            showModalCanvasConnectingToInternet(modalConnectingToInternetShow);
        }
        if (needToUpdateInternetFailureText) {
            needToUpdateInternetFailureText = false;
            if (alternativeTextShowInternetFailureShow) {
                // If the alternate text was requested with a null message, nothing changes and the
                // modal keeps whatever text it showed before.
                if (queuedPurchaseFailureString != null)
                    showScenePurchaseFailureMessage(queuedPurchaseFailureString);
            } else {
                showSceneInternetFailureMessage();
            }
        }

        if (needToShowRestorePurchasesModal) {
            needToShowRestorePurchasesModal = false;
            modalRestorePurchasesResult.SetActive(true);
        }

        if (triggerWatchAnAdCallBackInUpdate) {
            triggerWatchAnAdCallBackInUpdate = false;
            // Runs the reward path, which ends by loading the scoring scene. It therefore has to
            // come last in Update.
            watchAnAdCallBackViaUpdate();
        }
    }

    /// <summary>
    /// FindGameObjectWithTag returns null when no object carries the tag, so the GetComponent call
    /// that follows would throw if this scene were opened without the persistent object.
    /// </summary>
    private void GetPersistentObjectReferences() {
        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
        PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();
        ppdc = PersistentGameObject.GetComponent<persistedPlayerDataController>();
        persistentGOruntimeVars = PersistentGameObject.GetComponent<runtimeVariables>();
        ropeGameConstants = PersistentGameObject.GetComponent<ropeGameConstants>();
        persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
    }

    /// <summary>
    /// Goes through the loading scene, unlike the start-offset shortcuts, which load main directly.
    /// </summary>
    public void startNormally() {
        GetPersistentObjectReferences();
        SceneManager.LoadScene("loading");
    }

    public void howToPlayStartClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click", 1, null, 0, null);
        showOptionsPanel();
    }

    /// <summary>
    /// The offset is stored on the persistent object, so it survives the load of the main scene,
    /// which can read it there.
    /// </summary>
    public void startAt1000() {
        GetPersistentObjectReferences();
        PersistentGameObjectScript.CharacterStartOffset = 1000;
        SceneManager.LoadScene("main");
    }

    public void startAt2000() {
        GetPersistentObjectReferences();
        PersistentGameObjectScript.CharacterStartOffset = 2000;
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Selects the character-browse view before the asynchronous load, so the target scene opens on
    /// that view.
    /// </summary>
    public void characterSelect() {
        GetPersistentObjectReferences();
        PersistentGameObject.GetComponent<runtimeVariables>().characterOutfitTrophySelectSelectedScreen =
            characterOutfitTrophySelectScreenState.CharacterBrowse;
        // This is the only scene change in this class that uses LoadSceneAsync.
        SceneManager.LoadSceneAsync("characterOutfitTrophySelect");
    }

    /// <summary>
    /// hideAllMenuPanels deactivates every child of the main canvas, mainPanel included, so
    /// mainPanel has to be reactivated here.
    /// </summary>
    public void showMainPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        mainCanvas.transform.Find("mainPanel").gameObject.SetActive(true);
        if (optionsButton != null)
        {
            if (persistedPlayerDataController.persistedPlayerData.haveUnlockedTrophyAndNotViewedTrophySelectScreenSince)
            {
                optionsButton.GetComponent<Animator>().enabled = true;
            }
            else
            {
                // Button.colors returns a struct copy. The edited ColorBlock must therefore be
                // assigned back for the static highlighted look to take effect.
                optionsButton.GetComponent<Animator>().enabled = false;
                var colors = optionsButton.GetComponent<Button>().colors;
                colors.normalColor = colors.highlightedColor;
                optionsButton.GetComponent<Button>().colors = colors;
            }
        }
        if (socialSignInButtonImage != null)
        {
            // Chooses the sign-in icon from the live Play Games authentication state rather than
            // from any saved option.
            if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
            {
                socialSignInButtonImage.GetComponent<Image>().sprite = signedInGPGPSIcon;
            }
            else
            {
                socialSignInButtonImage.GetComponent<Image>().sprite = signInGPGSIcon;
            }
        }
    }

    public void showOptionsPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        mainCanvas.transform.Find("optionsPanel").gameObject.SetActive(true);
        // Syncs the option toggles with the saved options after the panel becomes active.
        setOptionsButtonsEnabledOrDisabled();
        if (persistedPlayerDataController.persistedPlayerData.haveUnlockedTrophyAndNotViewedTrophySelectScreenSince)
        {
            // The trophy animator is enabled only when the button is actually visible in the
            // hierarchy. If the button is hidden, it is left alone.
            if (trophyButton.activeInHierarchy)
            {
                trophyButton.GetComponent<Animator>().enabled = true;
            }
        }
        else
        {
            // When there is no new trophy, the normal color is copied from the highlighted color
            // and the struct is written back, just as for the options button.
            var colors = trophyButton.GetComponent<Button>().colors;
            colors.normalColor = colors.highlightedColor;
            trophyButton.GetComponent<Button>().colors = colors;
        }
    }

    public void showHiddenCodeEntryPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        mainCanvas.transform.Find("hiddenCodeEntry").gameObject.SetActive(true);
        // Clears any code typed earlier, so every visit to the panel starts with an empty buffer.
        ResultTextReset();
    }

    public void showDataPrivacyPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        mainCanvas.transform.Find("dataPrivacyPanel").gameObject.SetActive(true);
        // Sends a screen-visit event with the time since load and two saved strings read from
        // player data: the EEA flag and the region code.
        AnalyticsExtenderTR.ScreenVisit(
            "mainMenu_showDataPrivacyPanel",
            new Dictionary<string, object> {
                { "timeSinceLevelLoad", Time.timeSinceLevelLoad},
                { "isInEEAForGDPR", persistedPlayerDataController.getPersistedPlayerStringValue("isInEEAForGDPR")},
                { "userCountry", persistedPlayerDataController.getPersistedPlayerStringValue("regionCode")}
            });
    }

    public void showDataAnalyticsPrivacyPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        mainCanvas.transform.Find("dataAnalyticsPrivacyPanel").gameObject.SetActive(true);
    }

    public void setOptionsButtonsEnabledOrDisabled() {
        //Load our persisted player data and update toggles to appropriate values.
        GameObject[] optionToggles = GameObject.FindGameObjectsWithTag("optionToggle");
        GameObject parentGO;
        playerOption currentPlayerOption;
        foreach (GameObject optionToggle in optionToggles) {
            parentGO = null;
            // Each toggle is matched to a saved option by its parent object's name, not by its own
            // name.
            parentGO = optionToggle.transform.parent.gameObject;
            currentPlayerOption = null;
                // List.Find returns the first option with that name, or null. With null, the
                // toggle keeps its current state.
                currentPlayerOption = ppdc.persistedPlayerData.playerOptions.Find(r => r.name == parentGO.name);
            if (currentPlayerOption != null) {
                optionToggle.GetComponent<Toggle>().isOn = currentPlayerOption.enabled;
            }
        }
    }

    public void showLanguagesPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        mainCanvas.transform.Find("languagesPanel").gameObject.SetActive(true);
        AnalyticsExtenderTR.ScreenVisit(
            "mainMenu_showLanguagesPanel",
            new Dictionary<string, object> {
                { "timeSinceLevelLoad", Time.timeSinceLevelLoad},
                { "isInEEAForGDPR", persistedPlayerDataController.getPersistedPlayerStringValue("isInEEAForGDPR")},
                { "userCountry", persistedPlayerDataController.getPersistedPlayerStringValue("regionCode")}
            });
    }
    
    public void showScoringTypesPanel() {
        GetPersistentObjectReferences();
        // The scoring-types panel is a modal that opens over the current panel, which is why no
        // panels are hidden first.
        scoringTypesModal.SetActive(true);
        AnalyticsExtenderTR.ScreenVisit(
            "mainMenu_showScoringTypesPanel",
            new Dictionary<string, object> {
                { "timeSinceLevelLoad", Time.timeSinceLevelLoad},
                { "isInEEAForGDPR", persistedPlayerDataController.getPersistedPlayerStringValue("isInEEAForGDPR")},
                { "userCountry", persistedPlayerDataController.getPersistedPlayerStringValue("regionCode")}
            });        
    }

    public void showAboutPageModal() {
        GetPersistentObjectReferences();
        aboutPageModal.SetActive(true);
    }

    public void showHowToPlayPanel() {
        GetPersistentObjectReferences();
        hideAllMenuPanels();
        // The analytics event is sent before the panel is activated. Both happen within the same
        // call.
        AnalyticsExtenderTR.ScreenVisit(
            "mainMenu_showHowToPlayPanel",
            new Dictionary<string, object> {
                { "timeSinceLevelLoad", Time.timeSinceLevelLoad},
                { "isInEEAForGDPR", persistedPlayerDataController.getPersistedPlayerStringValue("isInEEAForGDPR")},
                { "userCountry", persistedPlayerDataController.getPersistedPlayerStringValue("regionCode")}
            });        
        mainCanvas.transform.Find("howToPlayPanel").gameObject.SetActive(true);
    }

    public void clearPlayerDataPress () {
        ppdc.clearPersistentDataAndSaveNew();
    }

    /// <summary>
    /// The flag is cleared and saved before the scene changes. That stops the options and trophy
    /// buttons from animating on the next menu visit.
    /// </summary>
    public void openTrophyCabinet() {
        GetPersistentObjectReferences();
        persistedPlayerDataController.persistedPlayerData.haveUnlockedTrophyAndNotViewedTrophySelectScreenSince = false;
        persistedPlayerDataController.fileSave();
        // The runtime variables tell the shared select scene to open on trophy browsing rather
        // than characters.
        persistentGOruntimeVars.characterOutfitTrophySelectSelectedScreen = characterOutfitTrophySelectScreenState.TrophyBrowse;
        UnityEngine.SceneManagement.SceneManager.LoadScene("characterOutfitTrophySelect");
    }

    public void testDebugLog () {
        Debug.Log("button clicked");
    }

    public void unlockNonHiddenNonSecretCharactersFromPrizeMachine() {
        GetPersistentObjectReferences();
        cotObjectInformation charInfo;
        int unlockablescharUnlocked = 0;
        // TryGetValue sets charInfo to null on a miss, which the next check relies on. Example:
        // with 12 names, 1 missing and 3 hidden or secret, 8 are unlocked, and the log prints 8
        // against the prize-machine total.
        foreach (string hardname in ropeGameConstants.playableCharacterHardNames) {
            ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue(hardname, out charInfo);
            if (charInfo != null && (!charInfo.hidden && !charInfo.secret)) {
                ppdc.addCharacterUnlock(hardname, false);
                unlockablescharUnlocked += 1;
            }
        }
        Debug.Log("unlocked chars/unlockablechars: " + unlockablescharUnlocked + "/" + ropeGameConstants.totalCountCharInfos.totalEarnableFromPrizeMachine);
    }

    public void unlockAllCharactersFromPrizeMachine() {
        GetPersistentObjectReferences();
        cotObjectInformation charInfo;
        int unlockablescharUnlocked = 0;
        foreach (string hardname in ropeGameConstants.playableCharacterHardNames) {
            ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue(hardname, out charInfo);
            // Unlike the previous method, hidden and secret characters are also unlocked. Only
            // names with no information entry are skipped.
            if (charInfo != null) {
                ppdc.addCharacterUnlock(hardname, false);
                unlockablescharUnlocked += 1;
            }
        }
        Debug.Log("unlocked chars/unlockablechars: " + unlockablescharUnlocked + "/" + ropeGameConstants.totalCountCharInfos.totalEarnableFromPrizeMachine);
    }

    public void showLeftMenu() {
        GetPersistentObjectReferences();
        // The quit button is optional. Transform.Find returns null when it is absent, so the
        // button is hidden only if it exists.
        var quitButtonTransform = mainCanvas.transform.Find("mainPanel").Find("quitButton");
            if (quitButtonTransform != null) {
                quitButtonTransform.gameObject.SetActive(false);
            }
        // The up button and the menu container swap visibility: showing the menu hides the up
        // button, and hideLeftMenu reverses both.
        mainCanvas.transform.Find("mainPanel").Find("leftMenuUpButton").gameObject.SetActive(false);
        mainCanvas.transform.Find("mainPanel").Find("LeftMenuContainerNotTooManyChildren").gameObject.SetActive(true);
    }

    public void hideLeftMenu() {
        GetPersistentObjectReferences();
        var quitButtonTransform = mainCanvas.transform.Find("mainPanel").Find("quitButton");
            if (quitButtonTransform != null) {
                quitButtonTransform.gameObject.SetActive(true);
            }
        mainCanvas.transform.Find("mainPanel").Find("LeftMenuContainerNotTooManyChildren").gameObject.SetActive(false);
        mainCanvas.transform.Find("mainPanel").Find("leftMenuUpButton").gameObject.SetActive(true);
    }

    public void hideAllMenuPanels () {
        GetPersistentObjectReferences();
        // Closes the left menu first, so that when mainPanel is activated again it shows the
        // closed layout.
        hideLeftMenu();
        // Deactivates every direct child of the main canvas, including mainPanel. Each show method
        // then reactivates the panel it needs.
        foreach (Transform child in mainCanvas.transform) {
            child.gameObject.SetActive(false);
        }
    }

    public void ResultTextValidate () {
        GetPersistentObjectReferences();
        // Takes the buffer from the text shown on screen and compares it with the single
        // hard-coded code.
        totalText = ResultTextTP.text;
        var validCodeEntered = false;
        if (totalText == "992783") {
            ppdc.addOutfitUnlock("orangutanMarioSuit", false);
            // On success, the digits are replaced with a localized unlock message. totalText still
            // holds the digits, so the next keypad press appends to them and overwrites the
            // message.
            ResultTextTP.SetText(ScriptLocalization.Get("Characters/orangutanNiceName") + " " + ScriptLocalization.Get("Outfit") + " " + ScriptLocalization.Get("Unlocked") + "!");
            validCodeEntered = true;
        }
        if (validCodeEntered) {
            MasterAudio.PlaySoundAndForget("melodic2_click");
            EnterButtonImageImage.color = Color.green;
        } else {
            // A wrong code turns the Enter button red and empties both the buffer and the visible
            // text.
            EnterButtonImageImage.color = Color.red;
            ResultTextReset();
        }
        // Each press starts its own coroutine. After several quick presses, the earliest one can
        // return the button to white while a later color is still meant to show.
        StartCoroutine(resetEnterButtonImageImageColorAfterTime());
    }

    public IEnumerator resetEnterButtonImageImageColorAfterTime () {
        GetPersistentObjectReferences();
        // Waits three seconds of scaled game time before resetting the color.
        yield return new WaitForSeconds (3);
        // If the panel was hidden during the wait, the Image is inactive, so the color is not
        // reset and stays red or green.
        if (EnterButtonImageImage != null && EnterButtonImageImage.isActiveAndEnabled) {
            EnterButtonImageImage.color = Color.white;
        }
    }

    public void ResultTextReset () {
        GetPersistentObjectReferences();
        totalText = string.Empty;
        ResultTextTP.SetText(totalText);
    }

    /// <summary>
    /// Digits entered so far on the keypad. hiddenButtonPress appends to it, and ResultTextReset
    /// empties it.
    /// </summary>
    string totalText = string.Empty;

    public void hiddenButtonPress (string inputButtonNumber) {
        GetPersistentObjectReferences();
        // Plain string append, so pressing "1" then "2" gives "12". The length has no limit until
        // ResultTextValidate or ResultTextReset clears it.
        totalText += inputButtonNumber;
        ResultTextTP.SetText(totalText);
    }

    public void freeGiftClick() {
        GetPersistentObjectReferences();
        runtimeVariables runtimeVars = PersistentGameObject.GetComponent<runtimeVariables>();
        // Tells the scoring scene that the unlock flow was started from the menu, not from a
        // finished game, and to return to mainMenu afterwards.
        runtimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        runtimeVars.sceneToReturnTo = "mainMenu";
        // The first gift opening queues a gift-box unlock screen. Later openings instead make the
        // scoring scene jump straight to the gift-box choice.
        if (persistedPlayerDataController.persistedPlayerData.firstTimeOpeningGift) {
            persistentGOruntimeVars.priorityUnlockScreen =
                new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.giftBoxOpen, string.Empty, 0,0);
        } else {
            runtimeVars.jumpStraightToGiftBoxChoice = true;
        }

        // Logs the gift click together with the saved coin totals and gift-timing fields before
        // the scene changes.
        AnalyticsExtenderTR.Custom("mainMenu_freeGiftClick", new Dictionary<string, object> {
            { "timeSinceLevelLoad" , Time.timeSinceLevelLoad},
            { "freeGiftDailyLastTimestampString" , persistedPlayerDataController.persistedPlayerData.freeGiftDailyLastTimestampString},
            { "totalCoinBalance" , persistedPlayerDataController.persistedPlayerData.totalCoinBalance},
            { "totalCoinsSpent" , persistedPlayerDataController.persistedPlayerData.totalCoinsSpent},
            { "totalCoinsCollected" , persistedPlayerDataController.persistedPlayerData.totalCoinsCollected},
            { "consecutiveTimesUsedPrizeMachineWithoutNewCharacter" , persistedPlayerDataController.persistedPlayerData.consecutiveTimesUsedPrizeMachineWithoutNewCharacter},
            { "freeGiftTimeIteration" , persistedPlayerDataController.persistedPlayerData.freeGiftTimeIteration}
        });

        UnityEngine.SceneManagement.SceneManager.LoadScene("scoring");
    }

    public void prizeMachineClick() {
        GetPersistentObjectReferences();
        runtimeVariables runtimeVars = PersistentGameObject.GetComponent<runtimeVariables>();
        runtimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        runtimeVars.sceneToReturnTo = "mainMenu";
        // Queues the prize-machine screen with an empty label and zero amounts, then opens the
        // scoring scene to show it.
        runtimeVars.priorityUnlockScreen = new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.prizeMachine, string.Empty, 0,0);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scoring");
    }

    public void socialSignInButtonClick() {
        Debug.Log("starting auth attempt..");
        // A signed-in user is shown the achievements UI. Otherwise the connecting modal appears
        // and authentication starts, with SignInCallback receiving the result.
        if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated) {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
        } else {
            modalCanvasConnectingToInternet.SetActive(true);
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
    }

    public void socialSignOutButtonClick() {
        Debug.Log("signing out of play games services..");
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }
    
    public void SignInCallback (bool success) {
        // On success, the signed-in icon is set, queued store achievements are retried, and the
        // connecting modal is closed.
        if (success) {
            Debug.Log("Signed in!");
            socialSignInButtonImage.GetComponent<Image>().sprite = signedInGPGPSIcon;
            persistedPlayerDataController.attemptUnlockQueuedAppStoreAchievementUnlocks();
            persistedPlayerDataController.setPlayerOption("wantsToSignIntoSocial", true);
            modalCanvasConnectingToInternet.SetActive(false);   
        } else{
                Debug.Log("Sign-in failed...");
            // On failure, the standard failure question is restored, the sign-in icon is reset,
            // and the connecting modal is swapped for the failure modal. Both outcomes save
            // wantsToSignIntoSocial as true.
            showSceneInternetFailureMessage();
            socialSignInButtonImage.GetComponent<Image>().sprite = signInGPGSIcon;
            modalCanvasConnectingToInternet.SetActive(false);
            modalCanvasInternetFailure.SetActive(true);
            persistedPlayerDataController.setPlayerOption("wantsToSignIntoSocial", true);        }
    }

    public void watchAnAdClick() {
        GetPersistentObjectReferences();
        Debug.Log("watch an ad click() fired");
        // The scenario is stored on the controller before the ad is requested, so it is already
        // set when the ad result is handled.
        persistedPlayerDataController.currentAdRequestScenario = adRequestScenario.mainMenuAdRequest;
        persistedPlayerDataController.showRewardBasedAd();
    }

    public void watchAnAdCallBack () {
        // Only sets a flag. The reward and the scene load run in watchAnAdCallBackViaUpdate on the
        // next Update.
        triggerWatchAnAdCallBackInUpdate = true;
    }

    public void watchAnAdCallBackViaUpdate() {
        // Records the ad view, then queues a coin unlock screen worth the constant standard ad
        // reward and opens the scoring scene, returning to mainMenu.
        ppdc.recordSuccessfulAdView();
        persistentGOruntimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame =
            true;
        persistentGOruntimeVars.sceneToReturnTo = "mainMenu";
        persistentGOruntimeVars.priorityUnlockScreen =
            new queuedUnlockScreen(unlockPrizeMachineOrGiftPanelState.coinsUnlock, "adSupported",
                ropeGameConstants.coinsToRewardPerStandardAdWatch,0);
        AnalyticsExtenderTR.Custom("adWatchSuccessful",
            new Dictionary<string, object> {{"reason", "mainMenu_watchAnAdCallBackViaUpdate"}});
        UnityEngine.SceneManagement.SceneManager.LoadScene("scoring");
    }

    public void watchStoryIntro() {
        MasterAudio.StopPlaylist();
        AnalyticsExtenderTR.ScreenVisit(
            "mainMenu_watchStoryIntro",
            new Dictionary<string, object> {
                { "timeSinceLevelLoad", Time.timeSinceLevelLoad},
                { "totalStarsUnlocked", ppdc.persistedPlayerData.totalStarsUnlocked}});
        UnityEngine.SceneManagement.SceneManager.LoadScene("storyIntro");
    }

    public void queueShowModalCanvases(bool showConnectingToInternet, bool showInternetFailure) {
        // The requested visibility is stored until the next Update, which applies the failure
        // canvas first and then the connecting canvas.
        needToUpdateModalInternetCanvases = true;
        modalInternetFailureShow = showInternetFailure;
        modalConnectingToInternetShow = showConnectingToInternet;
    }

    public void queueShowAlternateMessageText(bool showAlt, string inputMessage) {
        // The message is kept until Update. If showAlt is false the message is ignored, and the
        // standard failure question is shown instead.
        needToUpdateInternetFailureText = true;
        alternativeTextShowInternetFailureShow = showAlt;
        queuedPurchaseFailureString = inputMessage;
    }

    public void showModalCanvasConnectingToInternet(bool show) {
        modalCanvasConnectingToInternet.SetActive(show);   
    }

    public void showModalCanvasInternetFailure(bool show) {
        modalCanvasInternetFailure.SetActive(show);
    }

    public void testBuyPenguinClick () {
        persistentGOruntimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        persistentGOruntimeVars.sceneToReturnTo = "mainMenu";
        // Test purchase buttons. Each one first marks the flow as a menu-started unlock that
        // returns to mainMenu, then buys a product ID with a second argument of 0.
        ppdc.BuyProductID("char_penguin", 0);
    }

    public void testBuyGPPurchasedClick () {
        persistentGOruntimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        persistentGOruntimeVars.sceneToReturnTo = "mainMenu";
        // These three IDs are Google Play's reserved static test products: success, cancellation
        // and item unavailable.
        ppdc.BuyProductID("android.test.purchased", 0);
    }

    public void testGPCanceledClick () {
        persistentGOruntimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        persistentGOruntimeVars.sceneToReturnTo = "mainMenu";
        ppdc.BuyProductID("android.test.canceled", 0);
    }

    public void testGPItemUnavailableClick () {
        persistentGOruntimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        persistentGOruntimeVars.sceneToReturnTo = "mainMenu";
        ppdc.BuyProductID("android.test.item_unavailable", 0);
    }

    public void showScenePurchaseFailureMessage(string inputMessage) {
        // The modal shows either the question text or the alternate text. These two methods switch
        // between them.
        modalQuestionText.SetActive(false);
        modalAlternateText.SetActive(true);
        // Writes to a legacy UI Text component, not a TextMeshPro one.
        modalAlternateText.GetComponent<Text>().text = inputMessage;
    }

    public void showSceneInternetFailureMessage() {
        modalQuestionText.SetActive(true);
        modalAlternateText.SetActive(false);
    }

    public void restorePurchasesClick() {
        ppdc.RestorePurchases();
    }

    public void grantPermissionsClick() {
        // The intent and the cancel-reminder setting are stored before the request is made, so
        // that the permission result carries them.
        ppdc.currentRequestPermissionIntent = requestPermissionIntent.fileSaveAndShowGrantedDialog;
        ppdc.showReminderOfPermissionOptionOnCancel = false;
        ppdc.askForPermissionThenTakeActionIfGranted();
    }

    public void testUpdateTwiddlyPlayerStringSetting () {
        // Logs the stored value from before the update, then overwrites it, so only the second run
        // logs the new value.
        string test = ppdc.getPersistedPlayerStringValue("twiddlytest");
        UnityEngine.Debug.Log(test);
        ppdc.updatePersistedPlayerString("twiddlytest", "twiddlyisntit");
    }

    public void testOpenTrailerCardClick() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("trailerCard");
    }

    public void queueShowRestorePurchasesResult() {
        // Activates the result modal and sets its localized success text at once. The flag makes
        // Update activate it again on the next frame.
        modalRestorePurchasesResult.SetActive(true);
        modalRestorePurchasesText.GetComponent<Text>().text = ScriptLocalization.Get("Restore Purchases") + " : " + ScriptLocalization.Get("Success");
        needToShowRestorePurchasesModal = true;
    }

    public void acceptPrivacyClick() {
        // Accepting skips the analytics question and closes directly. Denying continues to the
        // analytics consent panel.
        persistedPlayerDataController.updatePersistedPlayerString("gdprConsent", "accepted");
        closePrivacyPanels();
    }

    public void denyPrivacyClick() {
        persistedPlayerDataController.updatePersistedPlayerString("gdprConsent", "denied");
        MasterAudio.PlaySoundAndForget("melodic2_click");
        // The consent string is saved before moving to the analytics panel.
        ppdc.fileSave();

        hideAllMenuPanels();
        showDataAnalyticsPrivacyPanel();
    }

    public void closePrivacyPanels() {
        MasterAudio.PlaySoundAndForget("melodic2_click");
        // Saves, returns to the options panel, and then shows a native "Preferences Saved" alert.
        ppdc.fileSave();
        
        hideAllMenuPanels();
        showOptionsPanel();

        NativeUI.Alert(ScriptLocalization.Get("Data Privacy"),
            ScriptLocalization.Get("Preferences Saved"));
    }

    public void yesAnalyticsPrivacyClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click");
        // Stores the analytics consent value and then opens the analytics privacy page. The panels
        // close when the app regains focus.
        persistedPlayerDataController.updatePersistedPlayerString("analyticsConsent", "denied");
        OpenDataURL();
    }

    /// <summary>
    /// Failure callback for the privacy URL fetch. It logs the reason and shows a native error
    /// alert.
    /// </summary>
    static void OnFailure( string reason) {
        string message = "Failed:";
        Debug.LogWarning(message + " " + reason);
        NativeUI.Alert(
            ScriptLocalization.Get("Error"),
            ScriptLocalization.Get("Authentication Failed. Check Internet Connection"));
    }

    void OnURLReceived( string url) {
        // The flag is set before the URL opens, so OnApplicationFocus can close the panels when
        // focus returns.
        sentToUnityAnalyticsPrivacyURL = true;
        Application.OpenURL(url);
    }

    public void OpenDataURL() {
        UnityEngine.Analytics.DataPrivacy.FetchPrivacyUrl(OnURLReceived, OnFailure);
    }

    void OnApplicationFocus( bool hasFocus) {
        // Acts only on regaining focus after a privacy URL was opened, and clears the flag so the
        // panels are closed only once.
        if (hasFocus == true && sentToUnityAnalyticsPrivacyURL) {
            sentToUnityAnalyticsPrivacyURL = false;
            closePrivacyPanels();
        }
    }

    public void noAnalyticsPrivacyClick() {
        MasterAudio.PlaySoundAndForget("melodic2_click");
        // Stores the analytics consent value and closes the panels without opening any URL.
        persistedPlayerDataController.updatePersistedPlayerString("analyticsConsent", "accepted");
        closePrivacyPanels();
    }

    public void openScoringProgressTutorial() {
        GetPersistentObjectReferences();
        runtimeVariables runtimeVars = PersistentGameObject.GetComponent<runtimeVariables>();
        runtimeVars.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
        // Opens the scoring scene directly on the progress tutorial, returning to mainMenu.
        runtimeVars.jumpStraightToProgressTutorial = true;
        runtimeVars.sceneToReturnTo = "mainMenu";
        UnityEngine.SceneManagement.SceneManager.LoadScene("scoring");        
    }

    public void rateUsClick() {
        // Opens the game's store listing through a market URI on the device.
        Application.OpenURL("market://details?id=com.quavidex.ropegame");
    }
}

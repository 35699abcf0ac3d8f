/*
 * Sets up the main menu scene and handles its buttons. Start finds or creates the persistent
 * object, ends any character trial, starts the menu playlist if it is not already playing, and
 * puts the free gift button into either a countdown or a flashing ready state. It then enables
 * buttons according to saved coins, stars and unlocks, and shows or hides debug controls according
 * to ropeGameConstants flags. The first Update applies the graphics option to the decorative
 * characters once. updateFreeGiftTime refreshes the countdown every second, and Escape opens the
 * quit dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using UnityEngine.Purchasing;
using EasyMobile;
using DarkTonic.MasterAudio;


public class mainMenuScript : MonoBehaviour
{
    GameObject PersistentGameObject;
    public GameObject mainCameraGO;
    Camera mainCamera;
    PersistentGameObjectScript PersistentGameObjectScript;
    persistedPlayerDataController persistedPlayerDataController;
    public Text testText;
    startGameButtonScript startGameButtonScript;
    public GameObject cow;
    public GameObject cowAnchor;
    public GameObject robot;
    public GameObject robotAnchor;
    public GameObject moneyCat;
    public GameObject moneyCatAnchor;
    public GameObject toucan;
    public GameObject toucanAnchor;
    DebugScript DebugScript;
    public GameObject mainCanvas;
    public GameObject freeGiftTimeButtonGO;
    Button freeGiftTimeButton;
    Animator freeGiftTimeButtonAnimator;
    public GameObject freeGiftTimerContainer;
    public GameObject freeGiftNormalContainer;
    public GameObject freeGiftTimerContainerTextGO;
    public GameObject prizeMachineButton;
    Text freeGiftTimerContainerText;
    public GameObject charSelectButton;
    GameObject MasterAudioGO;
    public GameObject PlaylistControllerGO;
    public GameObject modalCanvas2Choices;
    public GameObject quitButton;
    public GameObject clearPlayerDataButton;
    public GameObject unlockNonHiddenNonSecretCharsButton;
    public GameObject unlockAllCharsButton;
    public GameObject debugWarning;
    public GameObject debugButtonsWarning;
    public GameObject hiddenCodeEntryButton;
    public GameObject watchAdButton;
    public GameObject testBuyPenguinButton;
    public GameObject testGPPurchasedButton;
    public GameObject testGPCanceledButton;
    public GameObject testGPItemUnavailableButton;
    public GameObject testAddNewPlayerStringSettingButton;
    public GameObject testTrailerCard;
    bool haveCustomisedCharacters;
    void Start()
	{
        // If no tagged persistent object exists, one is created from Resources and kept across
        // scene loads; the object is then looked up again by its tag.
        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
        if (PersistentGameObject == null)
        {
            PersistentGameObject = Instantiate((GameObject)Resources.Load("PersistentObjects/PersistentGameObject"));
            DontDestroyOnLoad(PersistentGameObject);
        }
        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
        PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();
        MasterAudioGO = GameObject.Find("MasterAudio");
        persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
        startGameButtonScript = this.GetComponent<startGameButtonScript>();
        // A character still on trial reverts to the orangutan when the menu is reached, and the
        // trial flag is cleared.
        if (persistedPlayerDataController != null && persistedPlayerDataController.persistedPlayerData.currentCharacterOnTrial) {
            persistedPlayerDataController.persistedPlayerData.currentCharacterOnTrial = false;
            persistedPlayerDataController.persistedPlayerData.currentlySelectedCharacterHardName = "orangutan";
        }
        if (persistedPlayerDataController != null)
        {
            persistedPlayerDataController.findReferenceToSceneObject();
        }
        
        freeGiftTimerContainerText = freeGiftTimerContainerTextGO.GetComponent<Text>();
        freeGiftTimeButton = freeGiftTimeButtonGO.GetComponent<Button>();
        freeGiftTimeButtonAnimator = freeGiftTimeButtonGO.GetComponent<Animator>();
        testText.text = "blah";
        Time.timeScale = 1.0f;
        mainCamera = mainCameraGO.GetComponent<Camera>();
        if (persistedPlayerDataController != null)
        {
            if (!persistedPlayerDataController.persistedPlayerData.firstRun)
            {
                // The menu playlist only starts when it is not already the current one, so coming
                // back to the menu does not restart the track; on first run no music is started
                // here.
                MasterAudio.Playlist CurrentPlaylist = MasterAudio.OnlyPlaylistController.CurrentPlaylist;
                if (CurrentPlaylist == null || CurrentPlaylist.playlistName != "mainMenuPlaylist")
                {
                    CurrentPlaylist = MasterAudio.GrabPlaylist("mainMenuPlaylist", true);
                    if (CurrentPlaylist != null)
                    {
                        MasterAudio.StartPlaylist("mainMenuPlaylist");
                    }
                    else
                    {
                        Debug.LogError("could not play main menu playlist");
                    }
                }
            }
        }
        // When the gift is not ready, the button is disabled, the countdown is shown and
        // updateFreeGiftTime is scheduled every second starting immediately; otherwise the ready
        // container is shown and the button flashes.
        if (persistedPlayerDataController.freeGiftIsAvailable() == false)
        {
            // free gift is not available, timer will be running
            freeGiftTimeButton.interactable = false;
            freeGiftTimerContainer.SetActive(true);
            freeGiftNormalContainer.SetActive(false);
            InvokeRepeating("updateFreeGiftTime", 0f, 1f);
        }
        else
        {
            freeGiftTimerContainer.SetActive(false);
            freeGiftNormalContainer.SetActive(true);
            freeGiftTimeButton.interactable = true;
            freeGiftTimeButtonAnimator.SetTrigger("startButtonFlashing");
        }
        if (persistedPlayerDataController.userHasEnoughCoinsForMachine())
        {
            prizeMachineButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            prizeMachineButton.GetComponent<Button>().interactable = false;
        }
        // The character select button only animates when a character was unlocked and not yet
        // viewed or played, and the button is active in the hierarchy.
        if (persistedPlayerDataController.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince && charSelectButton.activeInHierarchy)
        {
            charSelectButton.GetComponent<Animator>().enabled = true;
        }
        // With the detective test flag set, the test scene is loaded; the rest of Start still runs
        // in this frame.
        if (ropeGameConstants.detectiveUnitTest)
        {
            SceneManager.LoadScene("detectiveUnitTest");
        }
        // Test buttons stay hidden unless showDebugButtons is set, and the warnings below make it
        // visible when debug settings are on.
        if (ropeGameConstants.showDebugButtons == false)
        {
            clearPlayerDataButton.SetActive(false);
            unlockNonHiddenNonSecretCharsButton.SetActive(false);
            unlockAllCharsButton.SetActive(false);
            testBuyPenguinButton.SetActive(false);
            testGPCanceledButton.SetActive(false);
            testGPItemUnavailableButton.SetActive(false);
            testGPPurchasedButton.SetActive(false);
            testAddNewPlayerStringSettingButton.SetActive(false);
            testTrailerCard.SetActive(false);
        }
        if (ropeGameConstants.debugOn)
        {
            debugWarning.SetActive(true);
            watchAdButton.SetActive (true);
        }
        if (ropeGameConstants.showDebugButtons)
        {
            debugButtonsWarning.SetActive(true);
        }
        // The hidden code entry button appears from 21 total stars upward.
        if (persistedPlayerDataController.persistedPlayerData.totalStarsUnlocked > 20)
        {
            hiddenCodeEntryButton.SetActive(true);
        }
        else
        {
            hiddenCodeEntryButton.SetActive(false);
        }
        quitButton.SetActive(true);
    }

    /// <summary>
    /// Called every second by InvokeRepeating from Start; the UI is only updated while mainPanel is
    /// active in the hierarchy, so the text is not refreshed behind other panels.
    /// </summary>
    public void updateFreeGiftTime()
    {
        if (mainCanvas.transform.Find("mainPanel").gameObject.activeInHierarchy)
        {
            if (persistedPlayerDataController.freeGiftIsAvailable() == false)
            {
                string outputString = persistedPlayerDataController.freeGiftTimeRemainingFormattedString();
                freeGiftTimerContainerText.text = outputString;
            }
            else
            {
                // Once the gift becomes available, the countdown is swapped for the ready state,
                // matching the else branch in Start.
                freeGiftTimerContainer.SetActive(false);
                freeGiftNormalContainer.SetActive(true);
                freeGiftTimeButton.interactable = true;
                freeGiftTimeButtonAnimator.SetTrigger("startButtonFlashing");
            }
        }
    }

    void Update()
    {
        // Escape only opens the confirmation panel; the actual quit happens in modalQuitClick.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            showModalQuitPanel();
        }

        // The flag is set first, so customisation runs on the first frame only, even when the
        // option is missing from the saved options list.
        if (!haveCustomisedCharacters) {
            haveCustomisedCharacters = true;
            playerOption customisationPO = persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r=>r.name=="basicGraphicsEnabledOption");
            if (customisationPO != null) {
                // With basic graphics on, the four decorative characters and their anchors are
                // switched off; otherwise the camera is extended to render hidden layers for
                // unlocked characters.
                if (customisationPO.enabled == true) {
                    toucan.SetActive(false);
                    toucanAnchor.SetActive(false);
                    robot.SetActive(false);
                    robotAnchor.SetActive(false);
                    moneyCat.SetActive(false);
                    moneyCatAnchor.SetActive(false);
                    cow.SetActive(false);
                    cowAnchor.SetActive(false);
                } else {
                    if (persistedPlayerDataController.isCharacterUnlocked("moneyCat")) {
                        // The shift binds tighter than the OR, so 1 << NameToLayer gives that
                        // layer's bit; for layer 9 it is 512, and OR-ing it adds that layer to the
                        // mask without clearing the others.
                        mainCamera.cullingMask = mainCamera.cullingMask | 1 << LayerMask.NameToLayer("hiddenMainMenuMoneyCat");
                    }
                    if (persistedPlayerDataController.isCharacterUnlocked("cow")) {
                        mainCamera.cullingMask = mainCamera.cullingMask | 1 << LayerMask.NameToLayer("hiddenMainMenuCow");
                    }
                    StartCoroutine(customiseCharacters());
                }
            }
        }
    }
    /// <summary>
    /// Applies outfits for the unlocked characters, waiting until the end of the frame after the
    /// robot's outfit and before the toucan's.
    /// </summary>
    IEnumerator customiseCharacters() {
        if (persistedPlayerDataController.isCharacterUnlocked("vaporwave")) {
            robot.applyOutfit("vaporwaveDefault");
            yield return new WaitForEndOfFrame();
        }
        if (persistedPlayerDataController.isCharacterUnlocked("mystery")) {
            toucan.applyOutfit("mysteryDefault");
        }
        yield return null;
    }

    public void showModalQuitPanel()
    {
        modalCanvas2Choices.SetActive(true);
    }

    /// <summary>
    /// Plays the click sound without keeping a handle to it, closes the dialog and calls
    /// Application.Quit, which does nothing in the editor.
    /// </summary>
    public void modalQuitClick()
    {
        Debug.Log("quitting game.");
        MasterAudio.PlaySoundAndForget("melodic2_click", 1f, null, 0f, "melodic2_click1");
        modalCanvas2Choices.SetActive(false);
        Application.Quit();
    }
}

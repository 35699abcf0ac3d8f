/*
 * Keeps the player's progress record in memory and in a binary file under the persistent data
 * path, and runs the rewarded video ads, in-app purchases, leaderboard and achievement reporting,
 * screenshot sharing and Android storage-permission prompts that read or change it. Awake loads or
 * creates the record, fills in any lists and default settings it lacks, reads back the stored
 * timestamps, saves, and applies the audio options. Start then finds the controller script of the
 * active scene, sets up the ads SDK and its event handlers, and begins purchasing initialisation.
 * Timestamps are kept as strings of DateTime.ToBinary values, and every "now" comes from
 * getPossibleDebugDateTimeNow. Many mutators change the record only in memory, so a fileSave must
 * follow them, while WriteTimestamp and a few others save on their own. Ad and purchase callbacks
 * send results to whichever scene script findReferenceToSceneObject last stored, chosen by
 * currentAdRequestScenario or by the active scene's name.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.UnityAds;
using GoogleMobileAds.Api.Mediation.Vungle;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using EasyMobile;

using UnityEngine.Purchasing;

using DarkTonic.MasterAudio;

using I2.Loc;


using UnityEngine.SceneManagement;

using UnityEngine.Analytics;

using PreciseLocales;

/// <summary>
/// Implements IStoreListener because InitializePurchasing passes this instance to
/// UnityPurchasing.Initialize, so the store calls OnInitialized, OnInitializeFailed,
/// ProcessPurchase and OnPurchaseFailed here.
/// </summary>
public class persistedPlayerDataController : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Read by CheckPermissions and passed to the permission request in OnAlertCompleteHandler; on
	/// platforms other than Android it is never checked.
	/// </summary>
	private const string STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

	/// <summary>
	/// The single live record. fileLoad replaces it with the deserialized copy only while its
	/// initialised flag is false, and checkForPersistentDataUpdates sets that flag, so a later
	/// fileLoad call leaves the in-memory data alone.
	/// </summary>
	public PersistedPlayerData persistedPlayerData;
	/// <summary>
	/// Scratch fields for the result of the latest List.Find in the unlock helpers; each helper
	/// overwrites its field before reading it.
	/// </summary>
	private characterUnlock pcuTest;
	genericKeyValueStringPairTR gkvs;
	private string achievementTest;
	private outfitUnlock outfitTest;
	private string trophyTest;

	public float startLoadMainSceneProcessTimeStamp; // this is set by startGameButtonScript on the main menu after animation is complete to load further scenes.

	// ads
	private DateTime freeGiftTimerEndTimestamp;
	/// <summary>
	/// Time the last gift was opened once gifts switch to daily mode; it is only ever compared by
	/// calendar date.
	/// </summary>
	private DateTime freeGiftDailyLastTimestamp;
	/// <summary>
	/// Read by checkNumAdsWatchedToday to decide whether the daily ad counter must be reset.
	/// </summary>
	private DateTime lastAdWatchedTimestamp;

	// analytics
	private DateTime firstRunTimeStamp;

	// debug
	private DateTime dateTimeNowTimeStamp;
	/// <summary>
	/// These two are cached copies only; the methods that use them re-read the stored strings
	/// first, so the values set in Awake are not relied on later.
	/// </summary>
	private DateTime lastColumnsCalculationTimestamp;
	private DateTime lastCharacterUnlockTimestamp;
	/// <summary>
	/// When true, every "now" in this class is the stored debug timestamp rather than the device
	/// clock, which makes the gift timers and daily checks testable; Awake logs an error while it
	/// stays on.
	/// </summary>
	private bool debugUseDebugDateTimeNow = false;
    /// <summary>
    /// Sibling component fetched in Awake; it supplies the debug flags, the prize machine price,
    /// the name lists and the lookup from object name to its unlock flags.
    /// </summary>
    private ropeGameConstants ropeGameConstants;

    /// <summary>
    /// The SDK's shared rewarded-video instance, taken in Start where every handler below is
    /// attached to it.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
	/// <summary>
	/// While true, HandleOnAdFailedToLoad shows nothing. showRewardBasedAd clears it and
	/// HandleRewardBasedVideoClosed sets it again, so only a load that a waiting player asked for
	/// can raise the connection error, not a background preload.
	/// </summary>
	public bool hideConnectionErrorIfCantLoadAd = true;

	/// <summary>
	/// When true, showRewardBasedAd calls the reward handler at once with an empty Reward, so the
	/// scene callbacks run without any ad.
	/// </summary>
	private bool skipAdsEntirely = false;
	/// <summary>
	/// The test flag wins over the mediation-only flag when choosing the app id in Start and the ad
	/// unit id in RequestRewardBasedVideo.
	/// </summary>
	private bool showTestAdsOnly = false;
	private bool showVungleAdsOnly = false;

	/// <summary>
	/// Must be set by the caller before showRewardBasedAd; HandleRewardBasedVideoRewarded uses it
	/// to choose which scene callback receives the reward.
	/// </summary>
	public adRequestScenario currentAdRequestScenario;
	/// <summary>
	/// Set when a show is asked for before an ad has loaded; HandleRewardBasedVideoLoaded then
	/// shows the ad as soon as it arrives and clears the flag.
	/// </summary>
	public bool runVideoOnVideoLoaded = false;

	/// <summary>
	/// Each pair is a scene's root object and its controller script; after
	/// findReferenceToSceneObject only the pair for the active scene can be non-null, and the UI
	/// helpers below forward only to non-null pairs.
	/// </summary>
	private GameObject mainMenuSceneObject;
	private startGameButtonScript sgbs;

	private GameObject scoringSceneObject;
	private scoringSceneScript sss;

	private GameObject cotSceneObject;
	private characterOutfitTrophySelectScript cotss;

	private GameObject GUIManagerObject;
	private GUIManager guimanscript;

	// Native UI & Native Sharing
	public static string TwoStepScreenshotName = "QuaviDexScreen";
	/// <summary>
	/// This declaration makes TwoStepScreenshotPath (null until CRSaveScreenshot sets it) and
	/// OneStepScreenshotName, the file name ShareScreenshot uses.
	/// </summary>
	public static string TwoStepScreenshotPath, OneStepScreenshotName = "QuaviDex1SS";

	/// <summary>
	/// Tells the permission-granted callback in OnAlertCompleteHandler which action to resume once
	/// storage access is granted.
	/// </summary>
	public requestPermissionIntent currentRequestPermissionIntent;

	/// <summary>
	/// Last capture from CaptureScreenshot; ShareFromTexture2D and the permission callback share
	/// this texture, so a capture must finish before either runs.
	/// </summary>
	public Texture2D textureSS;

	// internet purchasing
	// https://docs.unity3d.com/Manual/UnityIAP.html

	// from iap example script

	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";

	/// <summary>
	/// Static, so once set they outlive this instance; Start starts purchasing only while
	/// m_StoreController is null, and IsInitialized needs both of these set.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
	/// <summary>
	/// Taken in OnInitialized to turn on ask-to-buy simulation and to register OnDeferred.
	/// </summary>
	private IAppleExtensions m_AppleExtensions;

	// for purchases that buypasses the scoring scene, in cases whereby coins are offered as a reward for a purchase.
	bool purchaseInitiatedByUserNotRestorePurchases = false; 
	/// <summary>
	/// Coins handed to the unlock screen when a player-started character purchase completes.
	/// BuyProductID sets it and the flag above to true on every call; RestorePurchases,
	/// ProcessPurchase, OnPurchaseFailed and OnDeferred set the flag back to false.
	/// </summary>
	int pendingCoinsToRewardForUnlock = 0;

	/// <summary>
	/// Kept as fields so their OnComplete handlers can be attached after the native alert is
	/// created.
	/// </summary>
	NativeUI.AlertPopup alert;
	NativeUI.AlertPopup reminderAlert;
	/// <summary>
	/// When true, a cancel or a denied request opens a second alert; both share paths set it before
	/// prompting.
	/// </summary>
	public bool showReminderOfPermissionOptionOnCancel = false;

	/// <summary>
	/// The share message kept across the asynchronous permission prompt so the granted callback can
	/// finish the share with it.
	/// </summary>
	private string shareStringAfterPermissionsAsk = string.Empty;

	/// <summary>
	/// Runs before any Start, so the record, the timestamps and the audio settings are ready before
	/// scenes or ads touch them.
	/// </summary>
	void Awake() {

			// Loads the file or creates a fresh record; it must come first because everything
			// below reads persistedPlayerData.
			fileLoad ();
			// Creates any list the stored record lacks, adds new default settings, and sets
			// initialised; unlock calls below would fail on a null list without it.
			checkForPersistentDataUpdates ();

			// ReadTimestamp returns the default when nothing is stored, so on a new install the
			// gift end time equals now and freeGiftIsAvailable reports a gift straight away.
			freeGiftTimerEndTimestamp = ReadTimestamp ("freeGiftTimerEndTimestamp", getPossibleDebugDateTimeNow());
			freeGiftDailyLastTimestamp = ReadTimestamp ("freeGiftDailyLastTimestamp", getPossibleDebugDateTimeNow ());
			lastAdWatchedTimestamp = ReadTimestamp ("lastAdWatchedTimestamp", getPossibleDebugDateTimeNow ());

			lastColumnsCalculationTimestamp = ReadTimestamp ("lastColumnsCalculationTimestamp", getPossibleDebugDateTimeNow ());
			lastCharacterUnlockTimestamp = ReadTimestamp ("lastCharacterUnlockTimestamp", getPossibleDebugDateTimeNow ());

			// checkForPersistentDataUpdates has already filled firstRunTimeStampString when it was
			// null, so here the default is used only for an empty stored string.
			firstRunTimeStamp = ReadTimestamp ("firstRunTimeStamp", getPossibleDebugDateTimeNow ());

			if (debugUseDebugDateTimeNow) {
				Debug.LogError ("xDEBUG: use debug datetimenow is still on!! disable it for production!!");
			}

			// Must be fetched here, before the unit-test branch below and before any method that
			// reads prices, flags or name lists.
			ropeGameConstants = this.GetComponent<ropeGameConstants> ();

			//unit test for character that has been killing the game with black textures:
			// only gets enabled if a particular value is enabled in ropeGameConstants.
			// normally false.
			if (ropeGameConstants.runUnitTestForIntermittentBlackTextureProblem) {
				// Test mode: forces the selected character and unlocks it so that character's
				// textures load at start-up.
				Debug.Log ("setting unit test up for character:" + ropeGameConstants.unitTestForIntermittentBlackTextureProblemCharacterString);
				persistedPlayerData.currentlySelectedCharacterHardName = ropeGameConstants.unitTestForIntermittentBlackTextureProblemCharacterString;
				addCharacterUnlock (ropeGameConstants.unitTestForIntermittentBlackTextureProblemCharacterString, false);
			}

			// Writes the merged record; on Android without storage permission nothing is written
			// and the changes live only in memory.
			fileSave ();

			// Pushes the stored sound and music options into the audio mixer.
			applyPlayerOptionsToGame ();

			// The orangutan unlock is already present after checkForPersistentDataUpdates, so in
			// effect this saves the file a second time.
			testSave();

	}

	/// <summary>
	/// Clears every scene reference, then looks up only the object that belongs to the active
	/// scene's name. A scene other than the four named here leaves all references null, so the UI
	/// helpers and reward routing do nothing there. The references are only as current as the
	/// latest call, which Start makes.
	/// </summary>
	public void findReferenceToSceneObject() {

		// three step - setting all to null first as failsafe
		mainMenuSceneObject = null;
		sgbs = null;

		scoringSceneObject = null;
		sss = null;

		cotSceneObject = null;
		cotss = null;

		GUIManagerObject = null;
		guimanscript = null;

		// get and store the scene for sgbs from sceneObjects
		Scene currentScene = SceneManager.GetActiveScene();
		Debug.Log ("Active scene is '" + currentScene.name + "'.");

		// The scene names and object names must match the scene assets exactly; a renamed object
		// leaves its pair null without any error.
		switch (currentScene.name) {

		case ("mainMenu"):
			mainMenuSceneObject = GameObject.Find("mainMenuSceneObject");
			if (mainMenuSceneObject != null) {
				sgbs = mainMenuSceneObject.GetComponent<startGameButtonScript>();
			}
			break;
		case ("scoring"):
			scoringSceneObject = GameObject.Find("scoringSceneObject");
			if (scoringSceneObject != null) {
				sss = scoringSceneObject.GetComponent<scoringSceneScript> ();
			}
			break;
		case ("main"):
			GUIManagerObject = GameObject.Find("GUIManager");
			if (GUIManagerObject != null) {
				guimanscript = GUIManagerObject.GetComponent<GUIManager> ();
			}
			break;
		case ("characterOutfitTrophySelect"):
			cotSceneObject = GameObject.Find ("characterOutfitTrophySelectSceneObject");
			if (cotSceneObject != null) {
				cotss = cotSceneObject.GetComponent<characterOutfitTrophySelectScript> ();
			}

			break;
		}

	}

	/// <summary>
	/// Order matters: scene references first so ad and purchase callbacks can reach the current
	/// scene, then the ads SDK with its handlers, then purchasing.
	/// </summary>
	public void Start() {

		findReferenceToSceneObject ();

		// Only logs; the bypass itself happens in showRewardBasedAd.
		if (skipAdsEntirely) {
			//debug:
			Debug.LogError ("skipAdsEntirely is ON!!!!!!!!!!!!!!!!!!! Must disable this on live!!!!!!!!!");
		}


		// The test flag is checked before the mediation-only flag, so with both set the test id is
		// used.
		string appId = string.Empty;

		if (showTestAdsOnly) {
			appId = "ca-app-pub-3940256099942544~3347511713";
		} else if (showVungleAdsOnly) {
			appId = "ADMOB_APP_ID_VUNGLE";
		} else {
			appId = "ADMOB_APP_ID";
		}

		// to set app to resume from where it was before its paused:
		MobileAds.SetiOSAppPauseOnBackground(true);

		// Initialize the Mobile Ads SDK.
		MobileAds.Initialize(appId);

		// Load reward based video ad.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		// Called when the user should be rewarded for watching a video.
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

		// Opening hides the connecting overlay, a failed load shows an error only while a player
		// is waiting, and a finished load may show the ad at once.
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;

		// Failures reach the player only while hideConnectionErrorIfCantLoadAd is false.
		rewardBasedVideo.OnAdFailedToLoad += HandleOnAdFailedToLoad;

		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;

		// On an EEA player's first launch no ad is preloaded here; the first request then comes
		// from showRewardBasedAd, by which time the gdprConsent setting may have been chosen.
		// userIsFromEuropeanEconomicArea also stores the region result as a side effect.
		if (persistedPlayerData.firstRun && userIsFromEuropeanEconomicArea()) {
			// do nothing
		} else {
			Debug.Log ("preloading video ..");
			RequestRewardBasedVideo ();
		}

		// Because the controller reference is static, a second instance's Start does not register
		// the products again.
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}



	}

	/// <summary>
	/// Picks the ad unit id with the same flag order as Start, passes the stored consent choice to
	/// the two mediation networks, and builds a PG-rated, child-directed request that is also
	/// non-personalised when an EEA player has denied consent. Loading is asynchronous; the outcome
	/// arrives in HandleRewardBasedVideoLoaded or HandleOnAdFailedToLoad.
	/// </summary>
	public void RequestRewardBasedVideo()
	{

		string Ad_Unit_ID = string.Empty;

		if (showTestAdsOnly) {

			// https://developers.google.com/admob/unity/test-ads

			// test code for the rewarded video ad:
			Ad_Unit_ID = "ca-app-pub-3940256099942544/5224354917";

		} else if (showVungleAdsOnly) {

			Ad_Unit_ID = "ADMOB_REWARDED_AD_UNIT_ID_VUNGLE";

		} else {
			Ad_Unit_ID = "ADMOB_REWARDED_AD_UNIT_ID";
		}

		Debug.Log ("requesting ad id: " + Ad_Unit_ID);

		// Null when the setting does not exist; otherwise "notyetset" until the player chooses.
		string gdprConsentString = getPersistedPlayerStringValue ("gdprConsent");
		// Only "accepted" and "denied" change the mediation consent; "notyetset" and any other
		// value leave both networks untouched.
		if (userIsFromEuropeanEconomicArea() && gdprConsentString != null) {
			if (gdprConsentString == "accepted") {
				UnityAds.SetGDPRConsentMetaData (true);
				Vungle.UpdateConsentStatus (VungleConsent.ACCEPTED);
			} else if (gdprConsentString == "denied") {
				UnityAds.SetGDPRConsentMetaData (false);
				Vungle.UpdateConsentStatus (VungleConsent.DENIED);
			}
		}


		var extras = new VungleRewardedVideoMediationExtras();
		// The same placement id is listed twice; both entries go to the mediation extras.
		extras.SetAllPlacements (new string [] {"VUNGLE_PLACEMENT_ID","VUNGLE_PLACEMENT_ID"});

		AdRequest request;

		// Same test as above with the "denied" value; example: EEA player with "denied" gets the
		// npa=1 extra, while "accepted" or "notyetset" gets the plain request.
		if (userIsFromEuropeanEconomicArea() && gdprConsentString != null && gdprConsentString == "denied") {

			Debug.Log ("settings ads to be non personalised as a result of being in an EEA country and gdprConsent choice being 'denied'");

			request = new AdRequest.Builder()
				.AddMediationExtras(extras)
				.AddExtra("max_ad_content_rating","PG")
				.AddExtra("npa", "1")
				.TagForChildDirectedTreatment(true)
				.Build();
		} else {

			Debug.Log ("setting ad to be normal, personalised version.");

			request = new AdRequest.Builder()
				.AddMediationExtras(extras)
				.AddExtra("max_ad_content_rating","PG")
				.TagForChildDirectedTreatment(true)
				.Build();
		}
		
		// Returns at once; the load result comes through the handlers attached in Start.
		rewardBasedVideo.LoadAd (request, Ad_Unit_ID);
	}

	/// <summary>
	/// Puts up the connecting overlay, lets load failures reach the player, then either shows a
	/// loaded ad or requests a new one and sets runVideoOnVideoLoaded so it is shown when it
	/// arrives. The reward itself arrives later in HandleRewardBasedVideoRewarded.
	/// </summary>
	public void showRewardBasedAd()
	{
		if (this.skipAdsEntirely) {
			// Goes through the normal reward handler so the scene callback chosen by
			// currentAdRequestScenario still runs; the method ends here and no overlay is shown.
			HandleRewardBasedVideoRewarded (new System.Object (), new Reward ());
			return;
		}

		showHideModalCanvases (true, false);

		// From now until the ad closes, a failed load shows the connection error.
		this.hideConnectionErrorIfCantLoadAd = false;

		Debug.Log ("checking whether video loaded.");
		if (this.rewardBasedVideo.IsLoaded()) {

			showHideModalCanvases (false, false);

			Debug.Log ("showing ad now");
			this.rewardBasedVideo.Show();
		}
		else {
			Debug.Log ("video not loaded (did you start offline?). loading a new one.");
			// The flag set next is read only when the load finishes, so setting it after starting
			// the request still works.
			RequestRewardBasedVideo ();
			runVideoOnVideoLoaded = true;
		}
	}

	/// <summary>
	/// Reached after any reward; restores silent failures and preloads the next ad so the following
	/// show can play at once.
	/// </summary>
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		hideConnectionErrorIfCantLoadAd = true;
		Debug.Log ("requesting another ad ready for next watch");
		RequestRewardBasedVideo ();
	}

	/// <summary>
	/// The ad is on screen, so the connecting overlay is no longer needed.
	/// </summary>
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		showHideModalCanvases (false, false);
	}

	/// <summary>
	/// With runVideoOnVideoLoaded false this is just a background preload, and the ad waits for
	/// showRewardBasedAd.
	/// </summary>
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		Debug.Log ("Video loaded successfully.");
		Debug.Log ("Video loaded from the following ad network: " + rewardBasedVideo.MediationAdapterClassName ());

		// Clearing the flag before showing means a later preload does not pop up a second ad.
		if (runVideoOnVideoLoaded) {
			runVideoOnVideoLoaded = false;
			showHideModalCanvases (false, false);
			this.rewardBasedVideo.Show();
		}

	}

	/// <summary>
	/// Forwards one overlay state to every stored scene script; normally only the active scene's
	/// pair is set, so just that scene reacts.
	/// </summary>
	public void showHideModalCanvases(bool showConnectingToInternet, bool showInternetFailure) {

		if (mainMenuSceneObject != null && sgbs != null) {
			sgbs.queueShowModalCanvases(showConnectingToInternet,showInternetFailure);
		}

		if (scoringSceneObject != null && sss != null) {
			sss.queueShowModalCanvases(showConnectingToInternet,showInternetFailure);
		}

		if (cotSceneObject != null && cotss != null) {
			cotss.queueShowModalCanvases(showConnectingToInternet,showInternetFailure);
		}

		if (GUIManagerObject != null && guimanscript != null) {
			guimanscript.queueShowModalCanvases(showConnectingToInternet,showInternetFailure);
		}

	}

	/// <summary>
	/// Clears any alternate text so the standard connection-failure message shows; the in-game
	/// GUIManager is not included here, though showHideModalCanvases does reach it.
	/// </summary>
	private void showInternetConnectionFailedMessage() {

		if (mainMenuSceneObject != null && sgbs != null) {
			sgbs.queueShowAlternateMessageText (false, string.Empty);
			sgbs.queueShowModalCanvases(false,true);
		}

		if (scoringSceneObject != null && sss != null) {
			sss.queueShowAlternateMessageText (false, string.Empty);
			sss.queueShowModalCanvases(false,true);
		}

		if (cotSceneObject != null && cotss != null) {
			cotss.queueShowAlternateMessageText (false, string.Empty);
			cotss.queueShowModalCanvases(false,true);
		}

	}

	/// <summary>
	/// Only the main menu script shows the restore result; in other scenes nothing appears.
	/// </summary>
	private void showRestorePurchasesResult() {

		if (mainMenuSceneObject != null && sgbs != null) {
			sgbs.queueShowRestorePurchasesResult ();
		}

	}

	/// <summary>
	/// Shows the given text in place of the standard failure text on the menu, scoring and
	/// selection scenes; the in-game GUIManager gets no message.
	/// </summary>
	private void showPurchaseFailedMessage(string inputMessage) {

		if (mainMenuSceneObject != null && sgbs != null) {
			sgbs.queueShowAlternateMessageText (true, inputMessage);
			sgbs.queueShowModalCanvases(false,true);
		}

		if (scoringSceneObject != null && sss != null) {
			sss.queueShowAlternateMessageText (true, inputMessage);
			sss.queueShowModalCanvases (false, true);
		}

		if (cotSceneObject != null && cotss != null) {
			cotss.queueShowAlternateMessageText (true, inputMessage);
			cotss.queueShowModalCanvases(false,true);
		}

	}

	/// <summary>
	/// Routes the reward to one scene callback chosen by currentAdRequestScenario; each branch
	/// needs the matching scene's script, so if the player is in a different scene nothing is
	/// granted. The Reward's type and amount do not affect the routing.
	/// </summary>
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{

		string type = args.Type;
		double amount = args.Amount;

		Debug.Log ("rewarded video successfully!");

		Debug.Log ("current ad request scenario: " + currentAdRequestScenario.ToString ());

		// Each branch hides the overlays before calling back, so the callback's own UI is not
		// covered.
		if (currentAdRequestScenario == adRequestScenario.mainMenuAdRequest) {

			if (mainMenuSceneObject != null && sgbs != null) {
				showHideModalCanvases (false, false);
				sgbs.watchAnAdCallBack ();
			}
		} else if (currentAdRequestScenario == adRequestScenario.scoringSceneAdRequest) {
			Debug.Log ("scoring scene ad request");

			if (scoringSceneObject != null && sss != null) {

				showHideModalCanvases (false, false);

				sss.watchAnAdScoringScreenCallback ();
			}
		} else if (currentAdRequestScenario == adRequestScenario.scoringSceneOutfitUnlockAdRequest) {
			if (scoringSceneObject != null && sss != null) {

				showHideModalCanvases (false, false);

				sss.watchAnAdForOutfitUnlockScoringScreenCallback ();
			}
		} else if (currentAdRequestScenario == adRequestScenario.scoringSceneUnlockScreenAdRequest) {

			if (scoringSceneObject != null && sss != null) {

				showHideModalCanvases (false, false);

				sss.watchAnAdFromUnlockScreenCallback ();
			}

		} else if (currentAdRequestScenario == adRequestScenario.scoringSceneGiftBoxAdRequest) {

			if (scoringSceneObject != null && sss != null) {

				showHideModalCanvases (false, false);

				sss.watchAnAdFromGiftBoxScreenCallback ();
			}
		} else if (currentAdRequestScenario == adRequestScenario.cotScreenUnlockOutfitAdRequest) {
			if (cotSceneObject != null && cotss != null) {
				
				showHideModalCanvases (false, false);

				cotss.watchAnAdCallBack ();
			}
		} else if (currentAdRequestScenario == adRequestScenario.mainSceneReviveAdRequest) {
			Debug.Log ("mainSceneReviveAdRequest reached");
			if (GUIManagerObject != null && guimanscript != null) {
				Debug.Log ("guimanscript found");
				showHideModalCanvases (false, false);

				guimanscript.watchAnAdReviveCallback ();
			}
		}
	}

	/// <summary>
	/// Silent while hideConnectionErrorIfCantLoadAd is true, which is the case for preloads from
	/// Start and after an ad closes.
	/// </summary>
	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		if (!hideConnectionErrorIfCantLoadAd) {

			Debug.Log ("Rewarded video ad failed to load: " + args.Message);
			showInternetConnectionFailedMessage();
			// Queues the failure canvas on all stored scripts, including GUIManager, which the
			// call above leaves out.
			showHideModalCanvases (false, true);
		}
	}

	/// <summary>
	/// On pause the gift end time is written, which also saves the file; on resume it is read back
	/// from the record.
	/// </summary>
	void OnApplicationPause(bool paused)
	{

		if (paused) {

			WriteTimestamp ("freeGiftTimerEndTimestamp", freeGiftTimerEndTimestamp);

		} else {
			freeGiftTimerEndTimestamp = ReadTimestamp ("freeGiftTimerEndTimestamp", getPossibleDebugDateTimeNow ());
		}
	}

	void OnApplicationQuit()
	{
		// WriteTimestamp saves the whole record, so any unsaved change is written here as well.
		WriteTimestamp ("freeGiftTimerEndTimestamp", freeGiftTimerEndTimestamp);


	}

	/// <summary>
	/// Local time from the device clock unless debug mode is on; in debug mode the stored debug
	/// timestamp is used, falling back to the clock when none is stored.
	/// </summary>
	public DateTime getPossibleDebugDateTimeNow() {

		if (!debugUseDebugDateTimeNow) {

			return DateTime.Now;

		}

		return ReadTimestamp ("debugDebugDateTimeNowTimestamp", DateTime.Now);

	}

	/// <summary>
	/// Maps the key to its string field in the record and decodes it with DateTime.FromBinary. An
	/// empty string, an unknown key or a stored 0 gives the default; a null string also ends as the
	/// default because Convert.ToInt64 returns 0 for null. A non-numeric string makes
	/// Convert.ToInt64 throw a FormatException.
	/// </summary>
	private DateTime ReadTimestamp(string key, DateTime defaultValue)
	{

		long binaryDateTimeValue = 0;

		if (key == "freeGiftTimerEndTimestamp") {

			if (persistedPlayerData.freeGiftTimerEndTimestampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.freeGiftTimerEndTimestampString);
			}
		} else if (key == "firstRunTimeStamp") {

			if (persistedPlayerData.firstRunTimeStampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.firstRunTimeStampString);
			}

		} else if (key == "freeGiftDailyLastTimestamp") {

			if (persistedPlayerData.freeGiftDailyLastTimestampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.freeGiftDailyLastTimestampString);
			}
		} else if (key == "debugDebugDateTimeNowTimestamp") {

			if (persistedPlayerData.debugDebugDateTimeNowTimestampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.debugDebugDateTimeNowTimestampString);
			}
		} else if (key == "lastAdWatchedTimestamp") {

			if (persistedPlayerData.lastAdWatchedTimestampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.lastAdWatchedTimestampString);
			}

		} else if (key == "lastColumnsCalculationTimestamp") {
			if (persistedPlayerData.lastColumnsCalculationTimestampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.lastColumnsCalculationTimestampString);
			}
		} else if (key == "lastCharacterUnlockTimestamp") {
			if (persistedPlayerData.lastCharacterUnlockTimestampString != string.Empty) {
				binaryDateTimeValue = Convert.ToInt64 (persistedPlayerData.lastCharacterUnlockTimestampString);
			}
		}

		// Example: a string written from DateTime.Now.ToBinary() decodes back to the same local
		// time and kind; with nothing stored, the default (usually now) is returned.
		if(binaryDateTimeValue == 0) {
			return defaultValue;
		}

		return DateTime.FromBinary(binaryDateTimeValue);
	}

	/// <summary>
	/// Encodes the time with ToBinary into the matching string field and then saves the whole file.
	/// The first-run key is deliberately not written, the debug key has no branch, and an unknown
	/// key changes nothing but still triggers the save.
	/// </summary>
	private void WriteTimestamp(string key, DateTime time)
	{

		if (key == "freeGiftTimerEndTimestamp") {

			persistedPlayerData.freeGiftTimerEndTimestampString = time.ToBinary ().ToString ();

		} else if (key == "firstRunTimeStamp") {

			// the first run timestamp is never overwritten

		} else if (key == "freeGiftDailyLastTimestamp") {

			persistedPlayerData.freeGiftDailyLastTimestampString = time.ToBinary ().ToString ();
		}else if (key == "lastAdWatchedTimestamp") {

			persistedPlayerData.lastAdWatchedTimestampString = time.ToBinary ().ToString ();

		} else if (key == "lastColumnsCalculationTimestamp") {
			persistedPlayerData.lastColumnsCalculationTimestampString = time.ToBinary ().ToString ();
		} else if (key == "lastCharacterUnlockTimestamp") {
			persistedPlayerData.lastCharacterUnlockTimestampString = time.ToBinary ().ToString ();
		}


		fileSave ();
	}

	/// <summary>
	/// Marks now as the moment of the latest score-column calculation; the write saves the file.
	/// </summary>
	public void updateScoreColumnCalculationTime() {

		Debug.Log ("updating score column calculation time");

		WriteTimestamp ("lastColumnsCalculationTimestamp", getPossibleDebugDateTimeNow ());

	}

	/// <summary>
	/// Compares calendar dates only. Example: stored 23:50 yesterday and now 00:10 returns true;
	/// with nothing stored the default is now, so it returns false.
	/// </summary>
	public bool isfirstScoreColumnCalculationOfDay() {

		Debug.Log ("checking if its the first column calculation of the day.");

		lastColumnsCalculationTimestamp = ReadTimestamp ("lastColumnsCalculationTimestamp", getPossibleDebugDateTimeNow());

		if (lastColumnsCalculationTimestamp.Date != getPossibleDebugDateTimeNow().Date) {

			Debug.Log ("it is.");
			return true;
		}

		Debug.Log ("it isn't.");

		return false;

	}

	/// <summary>
	/// The write also saves the file.
	/// </summary>
	public void updatelastCharacterUnlockTimestamp() {

		WriteTimestamp ("lastCharacterUnlockTimestamp", getPossibleDebugDateTimeNow());

	}

	/// <summary>
	/// With nothing stored the default is now, so the result is about zero.
	/// </summary>
	public TimeSpan getTimeSinceLastCharacterUnlock() {

		lastCharacterUnlockTimestamp = ReadTimestamp ("lastCharacterUnlockTimestamp", getPossibleDebugDateTimeNow());

		return getPossibleDebugDateTimeNow() - lastCharacterUnlockTimestamp;

	}

	/// <summary>
	/// In timed mode sets the next gift's end time from freeGiftTimeIteration: 0→1 minute, 1→4,
	/// 2→35 minutes, 3→1 hour, 4→3, 5→7 hours, or 5 seconds each with the debug flag. Iteration 6
	/// switches the record to daily mode. Example: iteration 2 sets now+35 minutes and advances to
	/// 3. In daily mode it only stamps the opening time.
	/// </summary>
	public void updateFreeGiftWaitTime () {

		// Save the time when the gift was opened
		Debug.Log ("Gift Opened:");

		// In daily mode the timed schedule and the iteration counter are no longer used.
		if (persistedPlayerData.freeGiftDailyNotTimed) {

				// write the last gift opened
				WriteTimestamp ("freeGiftDailyLastTimestamp", getPossibleDebugDateTimeNow ());

			Debug.Log ("daily last timestamp set to: " + getPossibleDebugDateTimeNow ());

		} else {

			switch (persistedPlayerData.freeGiftTimeIteration)
			{
			case 0:
				if (ropeGameConstants.debugQuickFreeGiftTimes) {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddSeconds (5);
				} else {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddMinutes (1);
				}
				break;
			case 1:
				if (ropeGameConstants.debugQuickFreeGiftTimes) {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddSeconds (5);
				} else {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddMinutes (4);
				}
				break;
			case 2:
				if (ropeGameConstants.debugQuickFreeGiftTimes) {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddSeconds (5);
				} else {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddMinutes (35);
				}
				break;
			case 3:
				if (ropeGameConstants.debugQuickFreeGiftTimes) {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddSeconds (5);
				} else {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddHours (1);
				}
				break;
			case 4:
				if (ropeGameConstants.debugQuickFreeGiftTimes) {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddSeconds (5);
				} else {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddHours (3);
				}
				break;
			case 5:
				if (ropeGameConstants.debugQuickFreeGiftTimes) {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddSeconds (5);
				} else {
					freeGiftTimerEndTimestamp = getPossibleDebugDateTimeNow().AddHours (7);
				}
				break;
			default:
				// Reached only at iteration 6; from now on this method and freeGiftIsAvailable
				// take the daily path.
				persistedPlayerData.freeGiftDailyNotTimed = true;

				Debug.Log ("set free gift to DAILY, not timed.");

					// write the last gift opened
				WriteTimestamp ("freeGiftDailyLastTimestamp", getPossibleDebugDateTimeNow ());

				break;
			}

			// Writes the future timestamp that should be waited until before the next gift
			WriteTimestamp ("freeGiftTimerEndTimestamp", freeGiftTimerEndTimestamp);

			Debug.Log ("freeGiftTimerEndTimestamp now set to : " + freeGiftTimerEndTimestamp);

            Debug.Log (freeGiftTimeRemainingFormattedString());

			// stop just before one week
			if (persistedPlayerData.freeGiftTimeIteration < 6) {
				persistedPlayerData.freeGiftTimeIteration++;
			}

			Debug.Log ("persistedPlayerData.freeGiftTimeIteration now set to " + persistedPlayerData.freeGiftTimeIteration);
		}

		// Needed because the iteration and daily flag changes above are not covered by
		// WriteTimestamp's own save when they happen after it.
		fileSave ();

	}

	/// <summary>
	/// Re-reads both times from the record. Daily mode: false if the last gift was opened today.
	/// Timed mode: false while any time remains, so exactly at the end time the gift is available.
	/// </summary>
	public bool freeGiftIsAvailable() {

		freeGiftTimerEndTimestamp = ReadTimestamp ("freeGiftTimerEndTimestamp", getPossibleDebugDateTimeNow());
		freeGiftDailyLastTimestamp = ReadTimestamp ("freeGiftDailyLastTimestamp", getPossibleDebugDateTimeNow());

		TimeSpan freeGiftTimeRemaining = freeGiftTimerEndTimestamp - getPossibleDebugDateTimeNow();

		if (persistedPlayerData.freeGiftDailyNotTimed) {
			if (freeGiftDailyLastTimestamp.Date == getPossibleDebugDateTimeNow ().Date) {
				return false;
			}
		} else {
            if (freeGiftTimeRemaining.TotalSeconds > 0)
            {
                return false;
            }
		}

		return true;
	}


	/// <summary>
	/// Stores the click time on the matching column entry as a ToBinary string; an unknown id
	/// changes nothing, but the file is still saved.
	/// </summary>
	public void updateColumnViewDataClickedAtTime(string colID) {

		// find and update the scorescreenviewdata with the time these datas were clicked
		scoreScreenColumnViewData tr = persistedPlayerData.scoreScreenColumnViewDatas.Find(r=>r.scoreScreenColumnID == colID);
		if (tr != null) {
			tr.lastClickedAtTimestampString = getPossibleDebugDateTimeNow ().ToBinary ().ToString ();
			Debug.Log ("updated column view data clicked at time");
		}

		fileSave ();
	}

	/// <summary>
	/// Tallies every known trophy by its flags. The flags can overlap, so a trophy both hidden and
	/// secret counts in both totals, while the prize-machine total counts only trophies with none
	/// of the three flags. Names missing from the lookup are skipped; TryGetValue resets cot to
	/// null on a miss, so no earlier trophy's flags carry over.
	/// </summary>
	public countCharInfos countUnlockableTrophies() {

		// need to know the tally for how many trophies there are in total (as they are uniquely defined: secret prize machine trophy, buy only trophy, hidden unlock trophy, regular unlock trophy
		countCharInfos tr = new countCharInfos();

		cotObjectInformation cot;

		foreach (string trophyHardName in ropeGameConstants.trophyHardNames) {

			ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue (trophyHardName, out cot);
			if (cot != null) {
				if (cot.secret) {
					tr.totalSecret++;
				}
				if (cot.hidden) {
					tr.totalHidden++;
				}
				if (cot.buyOnly) {
					tr.totalBuyOnly++;
				}
				if (!cot.buyOnly && !cot.hidden && !cot.secret) {
					tr.totalEarnableFromPrizeMachine++;
				}
			}

		}

		return tr;
	}

	/// <summary>
	/// Same tally as above, but over the characters the player has unlocked.
	/// </summary>
	public countCharInfos countUnlockedCharInfos() {

		// need to know the tally for how many characters total are unlockable, given that there can be multiple method types 
		countCharInfos tr = new countCharInfos ();

		cotObjectInformation cot;

		foreach (characterUnlock unlockedCharacter in persistedPlayerData.characterUnlocks) {

				ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue (unlockedCharacter.characterHardName, out cot);
				if (cot != null) {
					if (cot.secret) {
						tr.totalSecret++;
					}
					if (cot.hidden) {
						tr.totalHidden++;
					}
					if (cot.buyOnly) {
						tr.totalBuyOnly++;
					}
					if (!cot.buyOnly && !cot.hidden && !cot.secret) {
						tr.totalEarnableFromPrizeMachine++;
					}
				}
			

		}

		return tr;
	}

	/// <summary>
	/// Same tally over all playable characters; together with countUnlockedCharInfos it gives
	/// unlocked-versus-total per category.
	/// </summary>
	public countCharInfos countUnlockableCharacterInfos() {

		// need to know the tally for how many characters total are unlockable, given that there can be multiple method types 
		countCharInfos tr = new countCharInfos();

		cotObjectInformation cot;

		foreach (string charHardName in ropeGameConstants.playableCharacterHardNames) {
				
			ropeGameConstants.cotObjectToCOTObjectInformation.TryGetValue (charHardName, out cot);
			if (cot != null) {
				if (cot.secret) {
					tr.totalSecret++;
				}
				if (cot.hidden) {
					tr.totalHidden++;
				}
				if (cot.buyOnly) {
					tr.totalBuyOnly++;
				}
				if (!cot.buyOnly && !cot.hidden && !cot.secret) {
					tr.totalEarnableFromPrizeMachine++;
				}
			}

		}

		return tr;
	}

	/// <summary>
	/// Daily mode gives the localized "Tomorrow" once today's gift is taken, otherwise empty. Timed
	/// mode with more than one second left: 19s gives "00:19", 79s gives "01m:19s", and 2h30m gives
	/// "2h". TimeSpan.Hours drops whole days, so 26 hours would also read "2h". One second or less
	/// gives an empty string.
	/// </summary>
	public string freeGiftTimeRemainingFormattedString() {

		// Get and set the freegifttimer end timestamp

		freeGiftTimerEndTimestamp = ReadTimestamp ("freeGiftTimerEndTimestamp", getPossibleDebugDateTimeNow());
		freeGiftDailyLastTimestamp = ReadTimestamp ("freeGiftDailyLastTimestamp", getPossibleDebugDateTimeNow());

		if (persistedPlayerData.freeGiftDailyNotTimed) {

			if (freeGiftDailyLastTimestamp.Date == getPossibleDebugDateTimeNow().Date) {
				return ScriptLocalization.Get ("Tomorrow");
			}

		} else {

			TimeSpan freeGiftTimeRemaining = freeGiftTimerEndTimestamp - getPossibleDebugDateTimeNow();

			if (freeGiftTimeRemaining.TotalSeconds > 1) {

				if (freeGiftTimeRemaining.TotalSeconds < 60) {
					// 00:19 = total 19 secs left
					return String.Format ("00:{0:D2}", freeGiftTimeRemaining.Seconds);
				} else if (freeGiftTimeRemaining.TotalMinutes < 60) {
					// 01m:19s = total 1 minute:19 secs left
					return String.Format ("{0:D2}m:{1:D2}s", freeGiftTimeRemaining.Minutes, freeGiftTimeRemaining.Seconds);
				} else {
					// 1h = total 1 hour left
					return String.Format ("{0:D1}h", freeGiftTimeRemaining.Hours);
				}

			} else {
				return string.Empty;
			}

		}

		return string.Empty;

	}

	/// <summary>
	/// Assumes three stars per unlocked character; example: 4 characters and 7 stars earned give 12
	/// - 7 = 5.
	/// </summary>
	public int getNumberStarsNotYetEarntForUnlockedCharacters() {

		return persistedPlayerData.characterUnlocks.Count * 3 - persistedPlayerData.totalStarsUnlocked;

	}

	/// <summary>
	/// checkForPersistentDataUpdates fills the first-run string on a new record, so this is
	/// normally the time since the record was created.
	/// </summary>
	public TimeSpan getTimeSinceFirstRun() {

		firstRunTimeStamp = ReadTimestamp ("firstRunTimeStamp", getPossibleDebugDateTimeNow());

		return getPossibleDebugDateTimeNow() - firstRunTimeStamp;
	}

	/// <summary>
	/// Deserializes the saved record when the file exists, and replaces it with a fresh record if
	/// deserialization throws SerializationException. A new install gets a fresh record that is
	/// saved at once only with storage permission. Nothing happens once the record is initialised,
	/// so clearPersistentDataAndSaveNew is the way to reset.
	/// </summary>
	public void fileLoad() {

		if (!persistedPlayerData.initialised) {
			Debug.Log("attempt to load persisted data at " + Application.persistentDataPath);

			if (File.Exists(Application.persistentDataPath + "/PersistedPlayerData.dat"))
			{
				Debug.Log("found persistent data");

				BinaryFormatter bf = new BinaryFormatter();
				FileStream file = File.Open(Application.persistentDataPath + "/PersistedPlayerData.dat", FileMode.Open);
				try {
					// BinaryFormatter needs PersistedPlayerData and every type it holds to be
					// serializable; renaming or removing a serialized field can make old files
					// fail here.
					persistedPlayerData = (PersistedPlayerData)bf.Deserialize(file);
				} catch (SerializationException) {
					// corrupt or from an incompatible version: start afresh as a new install does, the next save replaces it
					persistedPlayerData = new PersistedPlayerData ();
				}

				// The stream stays open only for the read; in the failure branch above the fresh
				// record is not written here, but Awake's fileSave replaces the file.
				file.Close();
			} else {

				// it's a new install so create a new one and save it.
				Debug.Log("its a new install so create a new PersistedPlayerData ");
				persistedPlayerData = new PersistedPlayerData ();

				if (CheckPermissions()) {
					Debug.Log ("we have permission to save it so let's save it.");

					fileSave ();
				}
			}
		}
	}

	/// <summary>
	/// Overwrites the whole file with the current record; File.Create truncates any earlier
	/// contents. On Android without storage permission it only logs, so changes stay in memory
	/// until a later save succeeds.
	/// </summary>
	public void fileSave() {

		Debug.Log("attempt to save data file");

		if (!CheckPermissions ()) {
			Debug.Log ("unable to save file as we do not have permission yet.");
		} else {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Create(Application.persistentDataPath + "/PersistedPlayerData.dat");

			bf.Serialize(file, persistedPlayerData);
			file.Close();
		}
	}

	/// <summary>
	/// Replaces the record with a fresh one, reruns the setup so the lists and defaults exist, and
	/// saves, overwriting the old file when storage access is allowed.
	/// </summary>
	public void clearPersistentDataAndSaveNew() {

		Debug.Log ("clearing player data!!! ");

		persistedPlayerData = null;
		persistedPlayerData = new PersistedPlayerData ();

		checkForPersistentDataUpdates ();

		fileSave ();
	}

	/// <summary>
	/// Brings any record, new or loaded, up to the current shape: creates lists that are null, sets
	/// a default character, and adds default options and string settings by name only when absent,
	/// so stored player choices are never overwritten. The lists must exist before the unlock calls
	/// at the end, which add to characterUnlocks, outfitUnlocks and chosenOutfits.
	/// </summary>
	public void checkForPersistentDataUpdates() {

		persistedPlayerData.initialised = true;

		// PERSIST FREE GIFT TIME INFORMATION:

		if (persistedPlayerData.firstRunTimeStampString == null) {
			// Set only when null, so the first-run time is written once and kept for the record's
			// life.
			persistedPlayerData.firstRunTimeStampString = getPossibleDebugDateTimeNow().ToBinary().ToString();
		}

		if (persistedPlayerData.characterUnlocks == null) {
			persistedPlayerData.characterUnlocks = new List<characterUnlock> ();
		}

		if (persistedPlayerData.trophyUnlocks == null) {
			persistedPlayerData.trophyUnlocks = new List<string> ();
		}

		if (persistedPlayerData.achievementUnlockHardNames == null) {
			persistedPlayerData.achievementUnlockHardNames = new List<string> ();
		}

		if (persistedPlayerData.outfitUnlocks == null) {
			persistedPlayerData.outfitUnlocks = new List<outfitUnlock> ();
		}

		if (persistedPlayerData.playerOptions == null) {
			persistedPlayerData.playerOptions = new List<playerOption> ();
		}

		// Both null and empty fall back to the character that is always unlocked below.
		if (persistedPlayerData.currentlySelectedCharacterHardName == null || persistedPlayerData.currentlySelectedCharacterHardName == string.Empty) {
			persistedPlayerData.currentlySelectedCharacterHardName = "orangutan";
		}

		if (persistedPlayerData.chosenOutfits == null) {

			// initialise the list
			persistedPlayerData.chosenOutfits = new List<genericKeyValueStringPairTR> ();
		}

		if (persistedPlayerData.queuedAppStoreAchievementUnlocks == null) {
			persistedPlayerData.queuedAppStoreAchievementUnlocks = new List<string> ();
		}

		if (persistedPlayerData.scoreScreenColumnViewDatas == null) {
			persistedPlayerData.scoreScreenColumnViewDatas = new List<scoreScreenColumnViewData>();
		}

		// ----------------

		// these values will always be updated when the app is about to save
		// create a new list of default options
		List<playerOption> freshPlayerOptions = null;

		// Defaults for new installs and for options added in later builds; existing entries with
		// these names keep the player's value.
		freshPlayerOptions = new List<playerOption> ();
		freshPlayerOptions.Add (new playerOption ("soundEffectEnabledOption", true));
		freshPlayerOptions.Add (new playerOption ("musicEnabledOption", true));
		freshPlayerOptions.Add (new playerOption ("basicGraphicsEnabledOption", false));
		freshPlayerOptions.Add (new playerOption ("notificationsEnabledOption", false));
		freshPlayerOptions.Add (new playerOption ("wantsToSignIntoSocial", true));

		// add any new playerOption that doesn't appear in the persisted player data yet
		foreach (playerOption inputPlayerOption in freshPlayerOptions) {

			// only if the player option isn't in the list, add it, so that upgrades don't overwrite player choice.
			if(persistedPlayerData.playerOptions.Find(r=>r.name == inputPlayerOption.name) == null) {
				Debug.Log ("added option" + inputPlayerOption.name);
				// A new instance is added rather than the template itself, so the defaults list
				// shares no objects with the record.
				persistedPlayerData.playerOptions.Add (new playerOption (inputPlayerOption.name, inputPlayerOption.enabled));
			}

		}

		if (persistedPlayerData.playerStringSettings == null) {
			persistedPlayerData.playerStringSettings = new List<playerStringSetting> ();
		}

		List<playerStringSetting> freshPlayerStringSettings;

		freshPlayerStringSettings = new List<playerStringSetting> ();

		// "notyetset" is the value RequestRewardBasedVideo and userIsFromEuropeanEconomicArea
		// treat as no answer yet.
		freshPlayerStringSettings.Add (new playerStringSetting ("gdprConsent", "notyetset"));

		freshPlayerStringSettings.Add (new playerStringSetting ("analyticsConsent", "notyetset"));

		freshPlayerStringSettings.Add (new playerStringSetting ("isInEEAForGDPR", "notyetset"));

		freshPlayerStringSettings.Add (new playerStringSetting ("regionCode", "notyetset"));

		freshPlayerStringSettings.Add (new playerStringSetting ("twiddlytest", "noitsnotsetyet"));

		freshPlayerStringSettings.Add (new playerStringSetting ("hasViewedProgressTutorial", "no"));

		Debug.Log ("current pss after launch");
		listAllPersistedPlayerStringSettings ();

		Debug.Log ("adding new player settings if they dont already exist");
		foreach (playerStringSetting inputPlayerStringSetting in freshPlayerStringSettings) {

			// only if the player option isn't in the list, add it
			if(persistedPlayerData.playerStringSettings.Find(r=>r.name == inputPlayerStringSetting.name) == null) {
				Debug.Log ("added player string setting " + inputPlayerStringSetting.name);
				persistedPlayerData.playerStringSettings.Add (new playerStringSetting (inputPlayerStringSetting.name, inputPlayerStringSetting.value));
			}

		}

		Debug.Log ("current pss after any updates: ");
		listAllPersistedPlayerStringSettings ();

		// add basic character unlocks, outfit unlocks (everything must always be unlocked and selectable)
		addCharacterUnlock("orangutan", false);
		// addOutfitUnlock skips names already present, so this does not duplicate the default
		// outfit added by the call above.
		addOutfitUnlock("orangutanDefault", false);
		addOutfitUnlock("orangutanBusinessSuit", false);

	}

	/// <summary>
	/// Adds the character once by exact name, and on a new unlock also adds its default outfit
	/// (name + "Default", e.g. "toucan" gives "toucanDefault") and makes it the chosen outfit,
	/// replacing any earlier choice. The outfit add does no duplicate check. Nothing is saved here.
	/// </summary>
	public void addCharacterUnlock(string inputHardName,bool bought) {

		// check for existing value 
		pcuTest = persistedPlayerData.characterUnlocks.Find(r=>r.characterHardName == inputHardName);

		if (pcuTest == null) {
			persistedPlayerData.characterUnlocks.Add (new characterUnlock (inputHardName, bought));
			Debug.Log ("added character unlock: " + inputHardName);

			// evolution of the game since beginning of 2015 has been to allow for multiple outfits per character. So, on char unlock, add the default outfit and set it to selected.

			persistedPlayerData.outfitUnlocks.Add(new outfitUnlock(inputHardName + "Default", false));

			setChosenOutfit (inputHardName, inputHardName + "Default");

		} else {
			Debug.Log ("player already unlocked this character (or it doesnt exist)");
		}

	}

	/// <summary>
	/// Returns the stored entry itself, so changes to it alter the record; null when the character
	/// is not unlocked.
	/// </summary>
	public characterUnlock getCharacterUnlock(string inputCharacterHardName) {

		pcuTest = persistedPlayerData.characterUnlocks.Find(r=>r.characterHardName == inputCharacterHardName);

		if (pcuTest != null) {
			return pcuTest;
		}

		return null;

	}

	/// <summary>
	/// True only for an entry whose stored name is non-empty; false when the list is null or no
	/// entry matches.
	/// </summary>
	public bool isCharacterUnlocked(string inputHardName) {

		// check for existing value 
		pcuTest = null;
		if (persistedPlayerData.characterUnlocks != null) {

			pcuTest = persistedPlayerData.characterUnlocks.Find(r=>r.characterHardName == inputHardName);

			if (pcuTest == null) {
				return false;
			} else {

				if (pcuTest.characterHardName != null && pcuTest.characterHardName.Length > 0) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Keeps one entry per character: the earlier one, if any, is removed before the new pair is
	/// added, and List.Remove with null changes nothing when there was no entry. Nothing is saved
	/// here.
	/// </summary>
	public void setChosenOutfit(string characterHardName, string outfitHardName) {

		Debug.Log ("setting chosen outfit " + outfitHardName + " for character " + characterHardName);

		gkvs = null;
		genericKeyValueStringPairTR previousChoice = persistedPlayerData.chosenOutfits.Find(m=>m.Key == characterHardName);
		persistedPlayerData.chosenOutfits.Remove (previousChoice);
		persistedPlayerData.chosenOutfits.Add(new genericKeyValueStringPairTR(characterHardName,outfitHardName));
	}

	/// <summary>
	/// Empty string when the character has no chosen outfit or the list is null.
	/// </summary>
	public string getChosenOutfit(string characterHardName) {

		Debug.Log ("getting chosen outfit for character " + characterHardName);

		if (persistedPlayerData.chosenOutfits != null) {
			genericKeyValueStringPairTR chosenOutfit = persistedPlayerData.chosenOutfits.Find (m => m.Key == characterHardName);
			if(chosenOutfit != null) {
				return chosenOutfit.Value;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// True only for a matching entry with a non-empty name; a null list gives false.
	/// </summary>
	public bool isOutfitUnlocked(string inputHardName) {

		// check for existing value 
		outfitTest = null;
		if (persistedPlayerData.outfitUnlocks != null) {

			outfitTest = persistedPlayerData.outfitUnlocks.Find(r=>r.outfitHardName == inputHardName);

			if (outfitTest == null) {
				return false;
			} else {

				if (outfitTest.outfitHardName != null && outfitTest.outfitHardName.Length > 0) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Picks outfits whose name contains the character name as a case-sensitive substring. Example:
	/// "robot" matches "robotWoz" and "robotDefault"; any other character whose name contains
	/// "robot" would match too.
	/// </summary>
	public List<outfitUnlock> getOutfitUnlocksForCharacter(string inputCharacterHardName) {

		// this is used to get the outfits to show on the characterOutfitSelect screen:

		List<outfitUnlock> ou = new List<outfitUnlock> ();

		foreach(outfitUnlock outfit in persistedPlayerData.outfitUnlocks) {
			if (outfit.outfitHardName.Contains (inputCharacterHardName)) {
				ou.Add (outfit);
			}
		}

		return ou;
	}

		// Update the high score if it is higher than the existing score in gameData
	public void updateCharacterUnlockScoreAndStarsAndGlobalTotalStarsUnlocked(string inputHardName, float inputScore, int extraStarsUnlocked) {

		// The score is stored as given, with no comparison against the current topScore, so
		// callers pass the value to keep; scores outside ±1e12 are rejected. Stars are added to
		// both the character's count and the global total. Nothing is saved here, and a character
		// that is not unlocked is only logged.
		if (persistedPlayerData.characterUnlocks != null) {

			pcuTest = persistedPlayerData.characterUnlocks.Find(r=>r.characterHardName == inputHardName);

			if (pcuTest != null) {

				if (inputScore < 1e12f && inputScore > -1e12f) {
					persistedPlayerData.characterUnlocks.Find(r => r.characterHardName == inputHardName).topScore = inputScore;
					persistedPlayerData.characterUnlocks.Find(r => r.characterHardName == inputHardName).starsUnlocked = pcuTest.starsUnlocked + extraStarsUnlocked;
					persistedPlayerData.totalStarsUnlocked = persistedPlayerData.totalStarsUnlocked + extraStarsUnlocked;
				} else {
					Debug.Log ("score beyond bounds of chosen numerical data type.");
				}
			} else {
				Debug.Log("the player hasnt unlocked.. this .. character? why is the game trying to update the score of a char that hasn't been unlocked?");
			}

		}

	}

	/// <summary>
	/// Adds the trophy name once by exact string match; nothing is saved here.
	/// </summary>
	public void addTrophyUnlock(string inputHardName) {

		// should do something with the duplicates, however, I don't think it is possible for the p.o to pick up the same trophy twice, because after the first one, all the trophies toggled will have been revealed and they will react differently.
		if (persistedPlayerData.trophyUnlocks != null) {
			trophyTest = null;
			if (persistedPlayerData.trophyUnlocks != null) {
				trophyTest = persistedPlayerData.trophyUnlocks.Find (r => r.ToString () == inputHardName);
				if (trophyTest == null) {
					persistedPlayerData.trophyUnlocks.Add (inputHardName);
				} else {
					Debug.Log ("player already unlocked this trophy");
				}
			}
		}
	}

	/// <summary>
	/// True when the exact name is in the list and non-empty; false for a null list.
	/// </summary>
	public bool isTrophyUnlocked(string inputHardName) {

		// check for existing value 
		trophyTest = null;
		if (persistedPlayerData.trophyUnlocks != null) {

			trophyTest = persistedPlayerData.trophyUnlocks.Find(r=>r.ToString() == inputHardName);

			if (trophyTest == null) {
				return false;

			} else {

				if (trophyTest != null && trophyTest.Length > 0) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Adds an achievement name once by exact match; nothing is saved here.
	/// </summary>
	public void addAchievementUnlock(string inputAchievementHardName) {

		if (persistedPlayerData.achievementUnlockHardNames != null) {
			achievementTest = null;
			if (persistedPlayerData.achievementUnlockHardNames != null) {
				achievementTest = persistedPlayerData.achievementUnlockHardNames.Find (r => r.ToString () == inputAchievementHardName);
				if (achievementTest == null) {
					persistedPlayerData.achievementUnlockHardNames.Add (inputAchievementHardName);
				} else {
					Debug.Log ("player already unlocked this achievement");
				}
			}
		}
	}

	/// <summary>
	/// Adds an outfit once by exact name, with the bought flag recorded on the first add only;
	/// nothing is saved here.
	/// </summary>
	public void addOutfitUnlock(string inputOutfitHardName,bool bought) {

		if (persistedPlayerData.outfitUnlocks != null) {

			outfitTest = persistedPlayerData.outfitUnlocks.Find(r=>r.outfitHardName == inputOutfitHardName);

			if (outfitTest == null) {
				persistedPlayerData.outfitUnlocks.Add(new outfitUnlock(inputOutfitHardName,bought));
			} else {
				Debug.Log ("player already unlocked this outfit");
			}
		}
	}

	/// <summary>
	/// Increases both the lifetime total and the current balance; no save.
	/// </summary>
	public void addCoins(int coinsNum) {
		persistedPlayerData.totalCoinsCollected = persistedPlayerData.totalCoinsCollected + coinsNum;
		persistedPlayerData.totalCoinBalance = persistedPlayerData.totalCoinBalance + coinsNum;
	}

	/// <summary>
	/// Subtracts whatever is passed from the balance and adds it to total spent; this method itself
	/// does not check the balance, and nothing is saved.
	/// </summary>
	public void spendCoins(int coinsNum) {
		persistedPlayerData.totalCoinsSpent = persistedPlayerData.totalCoinsSpent + coinsNum;
		persistedPlayerData.totalCoinBalance = persistedPlayerData.totalCoinBalance - coinsNum;
	}

	/// <summary>
	/// True when the balance is at least the prize machine price, so an exact balance is enough.
	/// </summary>
	public bool userHasEnoughCoinsForMachine() {

		if (persistedPlayerData.totalCoinBalance >= ropeGameConstants.prizeMachinePrice) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The daily counter is reset first if the last ad was watched on an earlier date, then both
	/// counters go up, and writing the new timestamp saves the file, counters included.
	/// </summary>
	public void recordSuccessfulAdView() {

		// data used:
		// number of ads watched to date
		// number of ads watched in the session
		// time of playing the ad

		checkNumAdsWatchedToday ();

		persistedPlayerData.numAdsWatched++;
		persistedPlayerData.numAdsWatchedToday++;

		WriteTimestamp ("lastAdWatchedTimestamp", getPossibleDebugDateTimeNow());

	}

	/// <summary>
	/// Compares calendar dates only; with no stored time the default is today, so the counter is
	/// kept.
	/// </summary>
	public void checkNumAdsWatchedToday() {

		lastAdWatchedTimestamp = ReadTimestamp ("lastAdWatchedTimestamp", getPossibleDebugDateTimeNow ());

		if (lastAdWatchedTimestamp.Date != getPossibleDebugDateTimeNow ().Date) {
			persistedPlayerData.numAdsWatchedToday = 0;
		}


	}

	/// <summary>
	/// Returns the stored entry itself or null; changes to it alter the record.
	/// </summary>
	public scoreScreenColumnViewData getScoreScreenColumnViewData(string colID) {

		// called from testModalColumn in the scoreScreenColumnControl

		scoreScreenColumnViewData scvd = persistedPlayerData.scoreScreenColumnViewDatas.Find (r => r.scoreScreenColumnID == colID);
		if (scvd != null) {
			return scvd;
		}

		return null;
	}

	/// <summary>
	/// Records which column-generation round last showed the column and counts the showing; unknown
	/// ids are ignored and nothing is saved.
	/// </summary>
	public void incrementScoreScreenColumnViewDataValues (string columnID) {

			// called from InstantiateRandomColumnFromResources within scoreScreenControl
		scoreScreenColumnViewData scvd = persistedPlayerData.scoreScreenColumnViewDatas.Find (r => r.scoreScreenColumnID == columnID);

			if (scvd != null) {
				scvd.lastShownAtWhichColumnCalculation = persistedPlayerData.timesScoringColumnsGeneratedToDate;
				scvd.timesShown += 1;
			}

	}

	/// <summary>
	/// Marks the column disabled in memory; unknown ids are ignored and nothing is saved.
	/// </summary>
	public void disableScoreScreenColumnViewData (string columnID) {

		scoreScreenColumnViewData scvd = persistedPlayerData.scoreScreenColumnViewDatas.Find (r => r.scoreScreenColumnID == columnID);

		if (scvd != null) {
			scvd.disabled = true;
		}

	}

	/// <summary>
	/// The add does nothing once orangutan is unlocked, so in practice this is a save.
	/// </summary>
	public void testSave() {

		addCharacterUnlock("orangutan",false);
		fileSave ();
	}

	/// <summary>
	/// Only the sound-effects and music options change anything here; effects set the SoundFX bus
	/// volume to 1 or 0, and music mutes or unmutes all playlists. Other options are read
	/// elsewhere.
	/// </summary>
	public void applyPlayerOptionsToGame() {

		foreach (playerOption po in persistedPlayerData.playerOptions) {

			if (po.name == "soundEffectEnabledOption") {
				if (po.enabled) {
					MasterAudio.SetBusVolumeByName ("SoundFX", 1f);
				} else {
					MasterAudio.SetBusVolumeByName ("SoundFX", 0f);
				}
			} else if (po.name == "musicEnabledOption") {
				if (po.enabled) {
					MasterAudio.UnmuteAllPlaylists ();
				} else {
					MasterAudio.MuteAllPlaylists();
				}
			}

		}

	}

	/// <summary>
	/// Only for a signed-in player. The character name picks a leaderboard id; characters not
	/// listed submit nothing. Some characters' scores are multiplied by 1000 before being sent as a
	/// whole number, e.g. 12.3456 becomes 12346 because Convert.ToInt64 rounds to the nearest
	/// integer. Scores of zero or less are not sent.
	/// </summary>
	public void updateSocialLeaderboard(string characterHardName) {

		string leaderboardId = null;
		string leaderboardCharacterId = null;
		bool convertedToStreamLength = false;
		bool isConnectedToGooglePlayServices = false;
		bool gpgsQualification = false;

		if (PlayGamesPlatform.Instance.localUser.authenticated) {
			isConnectedToGooglePlayServices = true;
		}


		if (isConnectedToGooglePlayServices) {

			if (characterHardName != null) {
				switch (characterHardName) {
					case ("orangutan"):
						leaderboardId = "LEADERBOARD_ID_ORANGUTAN";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
						break;
					case ("toucan"):
						leaderboardId = "LEADERBOARD_ID_TOUCAN";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
						break;
					case ("robot"):
						leaderboardId = "LEADERBOARD_ID_ROBOT";
						leaderboardCharacterId = characterHardName;
						gpgsQualification = true;
					break;
					case ("astronaut"):
						leaderboardId = "LEADERBOARD_ID_ASTRONAUT";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
					break;
					case ("toothpaste"):
						leaderboardId = "LEADERBOARD_ID_TOOTHPASTE";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
					break;
					case ("penguin"):
						leaderboardId = "LEADERBOARD_ID_PENGUIN";
						leaderboardCharacterId = characterHardName;
						gpgsQualification = true;
						break;
					case ("tiger"):
						leaderboardId = "LEADERBOARD_ID_TIGER";
						leaderboardCharacterId = characterHardName;
						gpgsQualification = true;
						break;
					case ("sweet"):
						leaderboardId = "LEADERBOARD_ID_SWEET";
						leaderboardCharacterId = characterHardName;
						gpgsQualification = true;
						break;
					case ("diver"):
						leaderboardId = "LEADERBOARD_ID_DIVER";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
						break;
					case ("cow"):
						leaderboardId = "LEADERBOARD_ID_COW";
						leaderboardCharacterId = characterHardName;
						gpgsQualification = true;
						break;
					case ("eightBall"):
						leaderboardId = "LEADERBOARD_ID_EIGHTBALL";
						leaderboardCharacterId = characterHardName;
						gpgsQualification = true;
						break;
					case ("eagle"):
						leaderboardId = "LEADERBOARD_ID_EAGLE";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
						break;
					case ("hiker"):
						leaderboardId = "LEADERBOARD_ID_HIKER";
						leaderboardCharacterId = characterHardName;
						convertedToStreamLength = true;
						gpgsQualification = true;
						break;

				}
			}

			// Set only by the switch above, so an unlisted character or a null name ends here with
			// no report.
			if (gpgsQualification) {

				characterUnlock unlockedCharacter = this.getCharacterUnlock (characterHardName);

				float topScore = unlockedCharacter.topScore;

				if (topScore > 0) {

					// Only characters whose case sets convertedToStreamLength are scaled; the
					// others are rounded as they are.
					if (convertedToStreamLength) {
						topScore = topScore * 1000;
					}

					long gpgsScore = Convert.ToInt64 (topScore);

					// Asynchronous; the callback only logs the outcome, and nothing is retried.
					PlayGamesPlatform.Instance.ReportScore (gpgsScore, leaderboardId, (bool success) => {
						if (success) {
							Debug.Log("GPGS Social Leaderboard update success for "+characterHardName);
						} else {
							Debug.Log("GPGS Social Leaderboard update failure for "+characterHardName);
						}
					});

				}

			}

		}



	}

	/// <summary>
	/// Tries to report every queued achievement whose hard name maps to a known id. Each success
	/// removes its entry and saves, while failures and unknown names stay queued for the next call.
	/// The loop runs over a copy because the callbacks remove from the record's list.
	/// </summary>
	public void attemptUnlockQueuedAppStoreAchievementUnlocks() {
		// This can catch up achievements that have not been unlocked yet but should have been (for some reason)

		List<string> testList = new List<string> ();
		testList = new List<string> (persistedPlayerData.queuedAppStoreAchievementUnlocks);

		if (PlayGamesPlatform.Instance.localUser.authenticated) {

			// Unlock the appropriate achievement based on hardname
			foreach (string ach in testList) {

				string achievementId = null;

				if (ach == "getMoreThan9StarsOverallForBlandCharUnlock") {
					achievementId = "ACHIEVEMENT_ID_9_STARS";
				} else if (ach == "getMoreThan29StarsOverall") {
					achievementId = "ACHIEVEMENT_ID_29_STARS";
				} else if (ach == "getMoreThan49StarsOverall") {
					achievementId = "ACHIEVEMENT_ID_49_STARS";
				} else if (ach == "Unlock10Trophies") {
					achievementId = "ACHIEVEMENT_ID_10_TROPHIES";
				} else if (ach == "printerUnlocked") {
					achievementId = "ACHIEVEMENT_ID_PRINTER";
				} else if (ach == "UnlockMysteryCube") {
					achievementId = "ACHIEVEMENT_ID_MYSTERY_CUBE";
				}

				// Unknown names never get an id and stay in the queue.
				if (achievementId != null) {
					// report unlock, when successful, remove from queue and save
					PlayGamesPlatform.Instance.ReportProgress (achievementId, 100.0f, (bool success) => {
						// handle success or failure
						if (success) {
							Debug.Log ("achievement " + ach + " unlock successful.");

							persistedPlayerData.queuedAppStoreAchievementUnlocks.Remove (ach);
							fileSave ();
						} else {
							Debug.Log ("achievement " + ach + " unlock failed");
						}
					});
				}
			}

		}

		// Runs right after the reports are sent, before their callbacks; each success saves again
		// once it has removed its entry.
		fileSave ();

	}

	/// <summary>
	/// Uses the queued names directly as achievement ids through the Social API, iterating over a
	/// copy because the success callback removes from the queue and saves each time.
	/// </summary>
	public void ProcessLoadediOSAchievements(IAchievement[] iosachievements) {


		string achievementId = null;

		List<string> testList = new List<string> ();
		testList = new List<string> (persistedPlayerData.queuedAppStoreAchievementUnlocks);

		foreach (string ach in testList) {

			achievementId = ach;

			if (achievementId != null) {
				
				Social.ReportProgress (achievementId, 100.0f, (bool success) => {
					// handle success or failure
					if (success) {
						Debug.Log ("Successfully reported achievement progress on " + ach);

				// Removes the exact string; a name queued twice loses one copy per success.
				persistedPlayerData.queuedAppStoreAchievementUnlocks.Remove (ach);
				fileSave ();

					} else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
		}
	}

	/// <summary>
	/// Updates the named option or adds it when absent, then saves; applyPlayerOptionsToGame must
	/// still be called for audio options to take effect.
	/// </summary>
	public void setPlayerOption(string inputOptionName, bool inputEnable) {

		playerOption option = persistedPlayerData.playerOptions.Find (r => r.name == inputOptionName);
		if (option != null) {
			persistedPlayerData.playerOptions.Find (r => r.name == inputOptionName).enabled = inputEnable;
		} else {
			persistedPlayerData.playerOptions.Add (new playerOption (inputOptionName, inputEnable));
		}

		fileSave ();
	}

	// Native sharing

	IEnumerator CRSaveScreenshot() {
		// Wait for the frame to finish rendering
		yield return new WaitForEndOfFrame();

		// Runs after the frame has rendered so the capture includes it; saves the screenshot to a
		// file, keeps its path in TwoStepScreenshotPath and shows that path in a native alert.
		Debug.Log ("doing CRSaveScreenshot now. Wasn't sure if this was even used? Note in the code that it is.");

		// Save for preview and share later
		TwoStepScreenshotPath = Sharing.SaveScreenshot (TwoStepScreenshotName);

		// Show a dialog with the captured screenshot path
		EasyMobile.NativeUI.Alert (ScriptLocalization.Get ("Share"), TwoStepScreenshotPath);
	}

	/// <summary>
	/// Wrapped in a coroutine so the screenshot waits for the end of the frame.
	/// </summary>
	public void OneStepSharing(string inputMessage)
	{
		StartCoroutine (CROneStepSharing (inputMessage));
	}

	/// <summary>
	/// Without storage permission, stores the message and the intent and opens the prompt; after a
	/// grant, OnAlertCompleteHandler calls OneStepSharing again, which runs this coroutine a second
	/// time.
	/// </summary>
	IEnumerator CROneStepSharing(string inputMessage) {
		// Wait for the frame to finish rendering
		yield return new WaitForEndOfFrame();

		if (!CheckPermissions()) {

			currentRequestPermissionIntent = requestPermissionIntent.oneStepSharing;
			showReminderOfPermissionOptionOnCancel = true;
			shareStringAfterPermissionsAsk = inputMessage;
			askForPermissionThenTakeActionIfGranted ();

		} else {

			Sharing.ShareScreenshot (OneStepScreenshotName, inputMessage, string.Empty);

		}
	}

	/// <summary>
	/// Entry point for starting the capture coroutine; textureSS is ready only once the coroutine
	/// finishes.
	/// </summary>
	public void InvokeCaptureScreenshot() {
		StartCoroutine (CaptureScreenshot ());

	}

	/// <summary>
	/// Switches the in-game UI to its plain panel, captures into textureSS, then restores the
	/// loading panel if GUIManager still needs it. WaitForSeconds runs on scaled time, so the
	/// half-second wait passes only while Time.timeScale is above zero.
	/// </summary>
	IEnumerator CaptureScreenshot() {

		GUIManager guiman = null;

		// This local hides the GUIManagerObject field, and the lookup here is by tag rather than
		// by name, so it works in any scene that contains a tagged object.
		GameObject GUIManagerObject = GameObject.FindGameObjectWithTag("GUIManager");

		if (GUIManagerObject != null) {
			guiman = GUIManagerObject.GetComponent<GUIManager> ();
		}

		yield return new WaitForSeconds(.5f);

		// Wait for the frame to finish rendering
		yield return new WaitForEndOfFrame();

		// The panels change a frame before capture so the screenshot shows the new layout.
		if (guiman != null) {
			guiman.showBlankLoadingPanel (false);
			guiman.justShowInGamePanel(true);
		}

		yield return new WaitForEndOfFrame();

		// Capture the screenshot as a Texture2D
		textureSS = Sharing.CaptureScreenshot();

		// Two more frames pass before the loading panel returns, so the capture is not taken with
		// it on screen.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (guiman != null && guiman.blankLoadingPanelNeedsToShow) {
			guiman.showBlankLoadingPanel (true);
		}

	}

	/// <summary>
	/// With permission, shares the last captured texture at once; without it, stores the message
	/// and the intent and prompts, and the granted callback shares textureSS later.
	/// </summary>
	public void ShareFromTexture2D(string inputMessage) {

		if (!CheckPermissions()) {

			currentRequestPermissionIntent = requestPermissionIntent.shareFromTexture2D;
			showReminderOfPermissionOptionOnCancel = true;
			shareStringAfterPermissionsAsk = inputMessage;
			askForPermissionThenTakeActionIfGranted ();

		} else {

			Sharing.ShareTexture2D (textureSS, persistedPlayerDataController.TwoStepScreenshotName, inputMessage, string.Empty);

		}

	}

	// shop
	public void InitializePurchasing() {

		// Registers 14 character and 3 outfit products as non-consumables, each with a per-store
		// id formed as the generic id plus "_ggl" or "_appl", then starts asynchronous
		// initialisation whose result arrives in OnInitialized or OnInitializeFailed. Generic ids
		// follow the "char_"/"outf_" plus lower-case name form that the two conversion methods
		// below translate.
		Debug.Log ("attempting to initialise purchasing:" + Time.time);

		if (IsInitialized ()) {
			Debug.Log ("already initialised IAP, so stopping InitializePurchasing() function");
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.

		builder.AddProduct ("char_cow", ProductType.NonConsumable, new IDs { { "char_cow_ggl", GooglePlay.Name }, { "char_cow_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_moneycat", ProductType.NonConsumable, new IDs { { "char_moneycat_ggl", GooglePlay.Name }, { "char_moneycat_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_toucan", ProductType.NonConsumable, new IDs { { "char_toucan_ggl", GooglePlay.Name }, { "char_toucan_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_robot", ProductType.NonConsumable, new IDs { { "char_robot_ggl", GooglePlay.Name }, { "char_robot_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_astronaut", ProductType.NonConsumable, new IDs { { "char_astronaut_ggl", GooglePlay.Name }, { "char_astronaut_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_toothpaste", ProductType.NonConsumable, new IDs { { "char_toothpaste_ggl", GooglePlay.Name }, { "char_toothpaste_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_penguin", ProductType.NonConsumable, new IDs { { "char_penguin_ggl", GooglePlay.Name }, { "char_penguin_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_tiger", ProductType.NonConsumable, new IDs { { "char_tiger_ggl", GooglePlay.Name }, { "char_tiger_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_sweet", ProductType.NonConsumable, new IDs { { "char_sweet_ggl", GooglePlay.Name }, { "char_sweet_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_diver", ProductType.NonConsumable, new IDs { { "char_diver_ggl", GooglePlay.Name }, { "char_diver_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_eightball", ProductType.NonConsumable, new IDs { { "char_eightball_ggl", GooglePlay.Name }, { "char_eightball_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_eagle", ProductType.NonConsumable, new IDs { { "char_eagle_ggl", GooglePlay.Name }, { "char_eagle_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_hiker", ProductType.NonConsumable, new IDs { { "char_hiker_ggl", GooglePlay.Name }, { "char_hiker_appl", AppleAppStore.Name } });
		builder.AddProduct ("char_eighties", ProductType.NonConsumable, new IDs { { "char_eighties_ggl", GooglePlay.Name }, { "char_eighties_appl", AppleAppStore.Name } });

		builder.AddProduct ("outf_penguinkillerwhale", ProductType.NonConsumable, new IDs { { "outf_penguinkillerwhale_ggl", GooglePlay.Name }, { "outf_penguinkillerwhale_appl", AppleAppStore.Name } });
		builder.AddProduct ("outf_robotfruity", ProductType.NonConsumable, new IDs { { "outf_robotfruity_ggl", GooglePlay.Name }, { "outf_robotfruity_appl", AppleAppStore.Name } });
		builder.AddProduct ("outf_robotwoz", ProductType.NonConsumable, new IDs { { "outf_robotwoz_ggl", GooglePlay.Name }, { "outf_robotwoz_appl", AppleAppStore.Name } });

		// Passing this instance makes this class the store listener for the whole purchasing flow.
		UnityPurchasing.Initialize(this, builder);

	}


	/// <summary>
	/// Both references are set together in OnInitialized, so this is false until initialisation has
	/// succeeded.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Marks the purchase as player-started, keeps the coin reward (zero or negative becomes 0) and
	/// hides the overlays, then asks the store to buy. The outcome arrives in ProcessPurchase or
	/// OnPurchaseFailed; a missing, unavailable or not-yet-initialised product shows a failure
	/// message instead.
	/// </summary>
	public void BuyProductID(string productId, int coinsToReward = 0) {

		purchaseInitiatedByUserNotRestorePurchases = true;

		if (coinsToReward > 0) {
			pendingCoinsToRewardForUnlock = coinsToReward;
		} else {
			pendingCoinsToRewardForUnlock = 0;
		}

		Debug.Log ("buying product " + productId);

		showHideModalCanvases (false, false);

		// If purchasing is initialized, attempt to purchase this product..
		if (IsInitialized()) {

			// ... look up the product by its productId in the defined purchasing system.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product that is in stock and available...
			if (product != null && product.availableToPurchase) {
				Debug.Log(string.Format("Purchasing product asychronously: {0}", product.definition.id));

				// ... then ask the store to start the asynchronous purchase process.
				m_StoreController.InitiatePurchase (product);
			} else {
				// ... report the product look-up failure situation
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase.");

				showPurchaseFailedMessage(ScriptLocalization.Get("Error") + ": " + ScriptLocalization.Get("Check Internet Connection") + " (BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase). ");
			}
		} else {
			// ... report the fact Purchasing has not succeeded initializing yet. 

			Debug.Log ("BuyProductID FAIL. Not initialized.");

			showPurchaseFailedMessage(ScriptLocalization.Get("Error") + ": " + ScriptLocalization.Get("Check Internet Connection") + " (BuyProductID: FAIL. IAP not initialised.). ");
		}

	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases() {

		// With the flag false, ProcessPurchase unlocks each restored item directly instead of
		// opening the unlock screen. Only Apple platforms restore here; elsewhere a message is
		// shown. The save at the end runs at once, before the asynchronous restore results arrive.
		purchaseInitiatedByUserNotRestorePurchases = false;

		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");

			showPurchaseFailedMessage(ScriptLocalization.Get("Error") + ": " + ScriptLocalization.Get("Check Internet Connection") + " (Restore Purchases: FAIL. IAP not initialised.). ");

			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// show the results:
				showRestorePurchasesResult();
			});

		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);

			showPurchaseFailedMessage(ScriptLocalization.Get("Error") + ": " + ScriptLocalization.Get("Check Internet Connection") + " (Restore Purchases: Android Restores Purchases Automatically on launch. Connect to the Internet, and restart the app). ");
		}

		fileSave ();

	}

	//
	// --- IStoreListener
	//
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log( "OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		// Turns on ask-to-buy simulation when the constants ask for it and sends deferred
		// purchases to OnDeferred. In the selection scene it then tells that scene's script to
		// enable its purchase buttons, which depends on cotss having been found.
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions> ();
		m_AppleExtensions.simulateAskToBuy = ropeGameConstants.simulateIOSAskToBuy;
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		// activate the iap buttons
		if (SceneManager.GetActiveScene ().name == "characterOutfitTrophySelect") {
			cotss.reactToIAPInitalized ();
		}

	}


	/// <summary>
	/// Only logs; IsInitialized stays false, so later buy and restore calls show the
	/// not-initialised message.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Turns a confirmed purchase into an unlock. Ids containing "char_" or "outf_" are converted
	/// to internal names; a player-started purchase queues a priority unlock screen and shows it in
	/// the scoring scene or loads that scene, while a restored purchase unlocks directly. Ids
	/// containing "bund_" fall through every branch with nothing done here, and any other id shows
	/// an error. The flag is always cleared and Complete returned.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{

		if (purchaseInitiatedByUserNotRestorePurchases) {
			Debug.Log ("purchase successful - working on resultant unlocks..");
		} else {
			Debug.Log ("process purchase happening due to restorePurchases");
		}

		showHideModalCanvases(false, false);

		string idValue;

		// characters
		if (args.purchasedProduct.definition.id.Contains ("char_")) {

			//orangutan
			//toucan
			//robot
			//astronaut
			//toothpaste
			//penguin
			//tiger
			//sweet
			//diver
			//cow
			//moneyCat
			//eightBall
			//eagle
			//hiker

			idValue = convertGoogleAppleProductIdToInternalId (args.purchasedProduct.definition.id, productTypeTR.character);

			if (purchaseInitiatedByUserNotRestorePurchases) {

				// runtimeVariables lives on this same GameObject and carries the queued unlock
				// into the scoring scene.
				runtimeVariables rv = this.gameObject.GetComponent<runtimeVariables> ();
				rv.priorityUnlockScreen = new queuedUnlockScreen (unlockPrizeMachineOrGiftPanelState.characterUnlock, idValue, 1f, pendingCoinsToRewardForUnlock);

				// Already in the scoring scene, the panel is shown directly; elsewhere the scene
				// is loaded with a return target so the unlock screen can open there.
				if (SceneManager.GetActiveScene ().name == "scoring") {

					// if on scoring screen:
					if (scoringSceneObject != null && sss != null) {
						rv.unlockedCharacterByBuyingIt = true;
						sss.showUnlockPrizeMachineOrGiftPanel ();
					}
				} else {

					rv.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
					rv.sceneToReturnTo = "characterOutfitTrophySelect";
					rv.unlockedCharacterByBuyingIt = true;

					// Loading scoring here leaves the references from findReferenceToSceneObject
					// pointing at the old scene until it is called again.
					SceneManager.LoadScene ("scoring");
				}
			} else {

				// Restore path: unlocks with bought set to true and the default outfit added,
				// without any screen or save.
				addCharacterUnlock (idValue, true);
			}

		} else if (args.purchasedProduct.definition.id.Contains ("outf_")) {

			//prefix
			//outfit_
			//hard name

			//orangutanDefault
			//orangutanRainbowHat
			//orangutanBusinessSuit
			//toucanDefault
			//robotWoz
			//robotDefault
			//robotFruity
			//astronautDefault
			//toothpasteDefault
			//toothpasteGrillz
			//penguinDefault
			//penguinPartyHat
			//penguinKillerWhale
			//tigerDefault
			//sweetDefault
			//diverDefault
			//eightBall Default
			//eagleDefault
			//hikerDefault

			idValue = convertGoogleAppleProductIdToInternalId (args.purchasedProduct.definition.id, productTypeTR.outfit);

			if (purchaseInitiatedByUserNotRestorePurchases) {

				// Add to the queue for unlock

				runtimeVariables rv = this.gameObject.GetComponent<runtimeVariables> ();
				// Outfit unlocks carry no coin reward.
				rv.priorityUnlockScreen = new queuedUnlockScreen (unlockPrizeMachineOrGiftPanelState.outfitUnlock, idValue, 1f, 0);

				// check which scene the user bought the outfit from:
				if (SceneManager.GetActiveScene ().name == "scoring") {

					// if on scoring screen:
					if (scoringSceneObject != null && sss != null) {

						sss.showUnlockPrizeMachineOrGiftPanel ();
					}

				} else {
					rv.unlockCalledFromElsewhereNotThroughScoringCurrentGame = true;
					rv.sceneToReturnTo = "characterOutfitTrophySelect";

					SceneManager.LoadScene ("scoring");

				}


			} else {
				// Restore path for outfits, recorded as bought, without any screen or save.
				addOutfitUnlock (idValue, true);
			}


					
		} else if (!args.purchasedProduct.definition.id.Contains ("bund_")) {

			// unidentified purchase type
			string errorFeedback = ScriptLocalization.Get ("IAP/Purchase Failed") + String.Format(": {0}. ", ScriptLocalization.Get("IAP/Unrecognized Product"));

			// Example: a product id with none of the three prefixes lands here.
			showPurchaseFailedMessage (errorFeedback);

			showHideModalCanvases(false, true);
		}

		// Reset so the next ProcessPurchase, including a restore, is not taken as player-started.
		purchaseInitiatedByUserNotRestorePurchases = false;

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{

		Debug.Log("purchase failed TR");

		// The localization key is "IAP/" plus the enum name, e.g. "IAP/UserCancelled", so each
		// failure reason needs a matching term.
		string errorFeedback = ScriptLocalization.Get ("IAP/Purchase Failed") + String.Format(": {0}.", ScriptLocalization.Get("IAP/" + failureReason));

		showPurchaseFailedMessage (errorFeedback);

		showHideModalCanvases(false, true);

		purchaseInitiatedByUserNotRestorePurchases = false;
	}

	/// <summary>
	/// A deferred purchase may complete later through ProcessPurchase; clearing the flag means it
	/// will then unlock directly rather than through the unlock screen.
	/// </summary>
	void OnDeferred(Product product) {
		purchaseInitiatedByUserNotRestorePurchases = false;
		Debug.Log ("Purchase deferred: " + product.definition.id);
	}

	/// <summary>
	/// Null before initialisation or when no product has that id; callers must handle both.
	/// </summary>
	public Product getProductMetadata(string productId) {

		// If Purchasing has been initialized ...
		if (!this.IsInitialized())
		{
			// ... report the situation and stop attempting to get product metadata
			Debug.Log("getProductMetadata FAIL. IAP Not initialized.");
			return null;
		}

		return m_StoreController.products.WithID(productId);
	}

	/// <summary>
	/// Removes every "_appl" and "_ggl", then the type prefix, and fixes the casing of the names
	/// listed in the switch. Example: "char_eightball_ggl" becomes "char_eightball", then
	/// "eightball", then "eightBall". Names not listed pass through unchanged, so they must already
	/// match the internal name in lower case.
	/// </summary>
	public string convertGoogleAppleProductIdToInternalId(string inputGoogleAppleProductId, productTypeTR inputProductTypeTR) {

		// breaks if the hard name contains _appl, but that should never happen.
		string outputString = inputGoogleAppleProductId;
		outputString = outputString.Replace ("_appl", string.Empty);
		outputString = outputString.Replace ("_ggl", string.Empty);

		if (inputProductTypeTR == productTypeTR.character) {

			// characters

			outputString = outputString.Replace ("char_",string.Empty);

			// characters all script-match exactly with internal characters except two:
			switch (outputString) {
				case ("moneycat"):
					outputString = "moneyCat";
					break;
				case ("eightball"):
					outputString = "eightBall";
					break;
			}


		} else if (inputProductTypeTR == productTypeTR.outfit) {

			// outfits
			outputString = outputString.Replace ("outf_",string.Empty);

			// outfits have 7/47 that match exactly, the others need a switch:
			switch (outputString) {
			case ("orangutanrainbowhat"):
				outputString = "orangutanRainbowHat";
				break;
			case ("orangutanbusinesssuit"):
				outputString = "orangutanBusinessSuit";
				break;
			case ("penguinkillerwhale"):
				outputString = "penguinKillerWhale";
				break;
			case ("robotfruity"):
				outputString = "robotFruity";
				break;
			// Example: "outf_robotwoz" loses its prefix to give "robotwoz", which becomes
			// "robotWoz".
			case ("robotwoz"):
				outputString = "robotWoz";
				break;
			case ("toothpastegrillz"):
				outputString = "toothpasteGrillz";
				break;
			}
		}

		return outputString;

	}

	/// <summary>
	/// Reverse of the method above, without any store suffix, so the result is the generic id
	/// passed to products.WithID. Example: "moneyCat" becomes "char_moneycat"; "penguinKillerWhale"
	/// becomes "outf_penguinkillerwhale". An unknown type returns the input unchanged.
	/// </summary>
	public string convertInternalIdToGoogleAppleProductId(string inputInternalId, productTypeTR inputProductTypeTR) {

		string outputString = inputInternalId;

		if (inputProductTypeTR == productTypeTR.character) {

			// characters all script-match exactly with internal characters except two:
			switch (outputString) {
			case ("moneyCat"):
				outputString = "moneycat";
				break;
			case ("eightBall"):
				outputString = "eightball";
				break;
			}

			// characters:
			outputString = "char_" + outputString;

		} else if(inputProductTypeTR == productTypeTR.outfit) {

			// outfits have 7/47 that match exactly, the others need a switch:
			switch (outputString) {
			case ("orangutanRainbowHat"):
				outputString = "orangutanrainbowhat";
				break;
			case ("orangutanBusinessSuit"):
				outputString = "orangutanbusinesssuit";
				break;
			case ("penguinKillerWhale"):
				outputString = "penguinkillerwhale";
				break;
			case ("robotFruity"):
				outputString = "robotfruity";
				break;
			case ("robotWoz"):
				outputString = "robotwoz";
				break;
			case ("toothpasteGrillz"):
				outputString = "toothpastegrillz";
				break;


			}

			// outfits:
			outputString = "outf_" + outputString;

		}

		return outputString;

	}

	/// <summary>
	/// Builds source lines in the same form as the registrations in InitializePurchasing, one per
	/// playable character that is neither hidden nor secret, with the name lower-cased, and writes
	/// them to the log.
	/// </summary>
	private void outputCharacterIAPRegistrationCode() {

		List<string> playableCharHardNames = ropeGameConstants.playableCharacterHardNames;

		string outputString = string.Empty;

		foreach (string phn in playableCharHardNames) {

			if (this.ropeGameConstants.isThisGameObjectDeclaredAsHidden (phn) || this.ropeGameConstants.isThisGameObjectDeclaredAsSecret (phn)) {
				// hidden and secret characters are not registered for iap
			} else {
				outputString = outputString + "\nbuilder.AddProduct(\"char_" + phn.ToLower () + "\", ProductType.NonConsumable, new IDs " +
				"{ { \"char_" + phn.ToLower () + "_ggl\", GooglePlay.Name }, { \"char_" + phn.ToLower () + "_appl\", AppleAppStore.Name } });";
			}
		}

		Debug.Log (outputString);

	}

	/// <summary>
	/// Same as above for outfits that are buy-only and whose names do not contain "Default".
	/// </summary>
	private void outputOutfitsIAPRegistrationCode() {

		Dictionary<string, List<string>> charToOutfitsDict = ropeGameConstants.playableCharacterToOutfitList;

		List<string> allOutfitHardNames;
		string outputString = string.Empty;

		foreach ( KeyValuePair<string, List<string>> kvp in charToOutfitsDict) {

			allOutfitHardNames = kvp.Value;

			foreach (string ah in allOutfitHardNames) {

				if (this.ropeGameConstants.isThisGameObjectDeclaredAsBuyOnly (ah) && !ah.Contains("Default")) {
					outputString = outputString + "\nbuilder.AddProduct(\"outf_" + ah.ToLower () + "\", ProductType.NonConsumable, new IDs " +
					"{ { \"outf_" + ah.ToLower () + "_ggl\", GooglePlay.Name }, { \"outf_" + ah.ToLower () + "_appl\", AppleAppStore.Name } });";
				}

			}

		}

		Debug.Log (outputString);

	}

	/// <summary>
	/// Storage permission is checked only on Android; on every other platform saving and sharing
	/// proceed at once.
	/// </summary>
	public bool CheckPermissions() {

		if (Application.platform != RuntimePlatform.Android) {
			return true;
		}

		return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);

	}

	/// <summary>
	/// Freezes game time and shows the OK/Cancel prompt; OnAlertCompleteHandler and its follow-up
	/// handlers restore the time scale. If the alert cannot be created, time resumes at once and
	/// nothing else happens.
	/// </summary>
	public void askForPermissionThenTakeActionIfGranted() {

		Time.timeScale = 0;

		alert = NativeUI.ShowTwoButtonAlert (ScriptLocalization.Get ("permissionAskTitle"), ScriptLocalization.Get ("permissionAskText"), ScriptLocalization.Get ("OK"), ScriptLocalization.Get ("Cancel"));

		if (alert != null) {
			alert.OnComplete += OnAlertCompleteHandler;
		} else {
			Time.timeScale = 1;
		}


	}

	/// <summary>
	/// Index 1 is treated as Cancel; any other index requests the system permission and, on a
	/// grant, resumes the action chosen by currentRequestPermissionIntent.
	/// </summary>
	private void OnAlertCompleteHandler(int buttonIndex){

		if (buttonIndex == 1) {

			Debug.Log ("button 1 clicked");

			// Cancel either opens the reminder alert, whose handler restores time, or restores
			// time here.
			if (showReminderOfPermissionOptionOnCancel) {
				showReminderOfPermissionOptionOnCancelAlert();
			} else {
				Time.timeScale = 1f;
			}

		} else {
			
			Debug.Log ("button 2 (ok) clicked");
			AndroidPermissionsManager.RequestPermission(new string[] { STORAGE_PERMISSION },new AndroidPermissionCallback(
				// let's trigger the resulting action
				grantedPermission => {

					// Each granted branch restores time except the paused-screenshot one, which
					// leaves the game paused for the pause screen to handle.
					if (currentRequestPermissionIntent == requestPermissionIntent.fileSaveOnly) {

						fileSave ();

						Time.timeScale = 1f;

					} else if (currentRequestPermissionIntent == requestPermissionIntent.fileSaveAndShowGrantedDialog) {

						fileSave ();
						Time.timeScale = 1f;

						reminderAlert = NativeUI.Alert (ScriptLocalization.Get("permissionGrantedTitle"), ScriptLocalization.Get("permissionGrantedResponse"));

					} else if (currentRequestPermissionIntent == requestPermissionIntent.shareFromTexture2D) {

							// should then be passed onto the sharing plugin and show the dialog

						Sharing.ShareTexture2D (textureSS, persistedPlayerDataController.TwoStepScreenshotName, shareStringAfterPermissionsAsk, string.Empty);
						Time.timeScale = 1f;

					} else if (currentRequestPermissionIntent == requestPermissionIntent.oneStepSharing) {

							// the permission is granted, now we return to the share
							OneStepSharing(shareStringAfterPermissionsAsk);
							Time.timeScale = 1f;

					} else if (currentRequestPermissionIntent == requestPermissionIntent.takeScreenshotWhilePaused) {
						
							// do nothing. the screenshot will be taken when the pause button is clicked again. Just need to give permission here, so we can take screenshot when clicked.

					}


				},

				deniedPermission => {
					// show reminder

					if (showReminderOfPermissionOptionOnCancel) {
						showReminderOfPermissionOptionOnCancelAlert();
					} else if (currentRequestPermissionIntent != requestPermissionIntent.takeScreenshotWhilePaused) {
						Time.timeScale = 1;
					}
				}
			));
				
		}
	}

	/// <summary>
	/// Shows the denied message; its handler restores time unless the intent is the paused
	/// screenshot. If the alert is not created, time stays as it was.
	/// </summary>
	private void showReminderOfPermissionOptionOnCancelAlert() {

		reminderAlert = NativeUI.Alert (ScriptLocalization.Get("permissionDeniedTitle"), ScriptLocalization.Get("permissionDeniedResponse"));
		if (reminderAlert != null) {
			reminderAlert.OnComplete += OnReminderAlertCompleteHandler;
		}


	}

	/// <summary>
	/// Keeps the game paused for the paused-screenshot intent, since that flow runs from the pause
	/// screen.
	/// </summary>
	private void OnReminderAlertCompleteHandler(int buttonIndex){

		if (currentRequestPermissionIntent != requestPermissionIntent.takeScreenshotWhilePaused) {
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Null when no setting has that name; callers compare against the stored strings such as
	/// "notyetset".
	/// </summary>
	public string getPersistedPlayerStringValue(string inputString) {

		if (persistedPlayerData.playerStringSettings.Find (r => r.name == inputString) != null) {
			return persistedPlayerData.playerStringSettings.Find (r => r.name == inputString).value;
		}

		return null;
	}

	/// <summary>
	/// Removes every entry with the name and appends a new one, so the setting moves to the end of
	/// the list; the record is not saved here.
	/// </summary>
	public void updatePersistedPlayerString(string inputString, string inputValue) {

		if (persistedPlayerData.playerStringSettings.Find (r => r.name == inputString) != null) {
			persistedPlayerData.playerStringSettings.RemoveAll (x => x.name == inputString);
		}
		persistedPlayerData.playerStringSettings.Add (new playerStringSetting (inputString, inputValue));

		Debug.Log ("updated player string setting. name: " + inputString + " value: " + inputValue);
	}

	/// <summary>
	/// Logs each string setting with its index; checkForPersistentDataUpdates calls it before and
	/// after adding defaults.
	/// </summary>
	public void listAllPersistedPlayerStringSettings() {

		Debug.Log ("listing all player string settings..");

		int i = 0;
		foreach (playerStringSetting pss in persistedPlayerData.playerStringSettings) {
			Debug.Log (i + ": name: " + pss.name + " value: " + pss.value);
			i++;
		}
	}

	/// <summary>
	/// Uses the cached "yes" or "no" when present. Otherwise it reads the device region, stores it
	/// as regionCode, and checks it against a fixed list of 31 two-letter codes by exact,
	/// case-sensitive match. The answer is stored so later calls skip the lookup, though nothing is
	/// saved to disk here.
	/// </summary>
	public bool userIsFromEuropeanEconomicArea() {

		// first check what they have in the persisted player string settings, and return that over re-getting it when it isn't needed.

		string isInPlayerStringSettingAsEEA = getPersistedPlayerStringValue ("isInEEAForGDPR");

		if (isInPlayerStringSettingAsEEA != null && isInPlayerStringSettingAsEEA != "notyetset") {
			if (isInPlayerStringSettingAsEEA == "yes") {
				return true;
			} else if (isInPlayerStringSettingAsEEA == "no") {
				return false;
			}
		}

		// EEA: EU plus Iceland, Liechtenstein, and Norway
		string[] euIso = {"AT","BE","BG","CY","CZ","DK","DE","EE","IE","GR","ES","FI","FR","GB","HR","HU","IS","IT","LI","LV","LT","LU","MT","NL","NO","PL","PT","RO","SI","SK","SE"};

		// Starts as true and becomes false only when the region is found in the list; example:
		// "DE" gives false here and the method returns true.
		bool notaregion = true;

		// The region value is turned into text and compared directly with the upper-case codes
		// above.
		var region = PreciseLocale.GetRegion().ToString();

		if (region != null) {

			updatePersistedPlayerString ("regionCode", region);

			// quick foreach to see if it is in the eu iso list:
			foreach (string s in euIso) {
				if (s == region) {
					notaregion = false;
					break;
				}
			}
		}

		if (!notaregion) {
			Debug.Log ("user is in a eea gdpr country: " + region);
			updatePersistedPlayerString ("isInEEAForGDPR", "yes");
			return true;
		} else {
			Debug.Log ("user is NOT in a eea gdpr country: " + region);
			updatePersistedPlayerString ("isInEEAForGDPR", "no");
			return false;

		}
	}



}

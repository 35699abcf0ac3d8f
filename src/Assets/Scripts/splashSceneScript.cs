/*
 * Runs the splash screen. It keeps the persistent data object and the audio objects alive across
 * scenes, picks the logo animation, sets up Google Play Games and localizes the privacy dialogs. A
 * timer in waitForTimeThenLeave and tap input in Update both end in leaveScene, which routes once
 * to the privacy notice, the story intro or the main menu. On a first run in the European Economic
 * Area, the player answers a privacy dialog and then an analytics dialog, or visits the analytics
 * privacy page. Those answers lead to leaveSceneFromPrivacyResponse, which logs them and loads the
 * story intro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DarkTonic.MasterAudio;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using TMPro;
using UnityEngine.Analytics;

using I2.Loc;


using EasyMobile;

public class splashSceneScript : MonoBehaviour {
	// Persistent MonoBehaviour
	GameObject PersistentGameObject;
	PersistentGameObjectScript PersistentGameObjectScript;
	persistedPlayerDataController persistedPlayerDataController;

	GameObject MasterAudioGO;
	public GameObject PlaylistControllerGO;



	/// <summary>
	/// Set by any touch or left click; leaving happens only once readyToSkip is also true.
	/// </summary>
	bool wantsToSkip;
	/// <summary>
	/// Becomes true one second after Start, the minimum time the splash stays up.
	/// </summary>
	bool readyToSkip;
	/// <summary>
	/// Makes leaveScene route only once, although both Update and the timer call it, Update on
	/// every frame after a tap.
	/// </summary>
	bool alreadyLeavingScene=false;


	public GameObject cameraPrefab;
	/// <summary>
	/// Camera background colour used while the privacy notice is shown.
	/// </summary>
	public Color privacyBGColor;

	public GameObject blackPanel;
	public GameObject logoText;
	public GameObject logoFrogAnimationHolder;
	public GameObject mainCanvas;
	public GameObject modalPrivacyCanvas;
	public GameObject modalAnalyticsPrivacyCanvas;

	public GameObject modalPrivacyTitle;
	TextMeshProUGUI modalPrivacyTitleTMP;
	public GameObject modalAnalyticsPrivacyTitle;
	TextMeshProUGUI modalAnalyticsPrivacyTitleTMP;

	public GameObject modalPrivacyText;
	TextMeshProUGUI modalPrivacyTextTMP;
	public GameObject modalAnalyticsPrivacyText;
	TextMeshProUGUI modalAnalyticsPrivacyTextTMP;

	public GameObject modalPrivacyYesText;
	TextMeshProUGUI modalPrivacyYesTextTMP;
	public GameObject modalPrivacyNoText;
	TextMeshProUGUI modalPrivacyNoTextTMP;
	public GameObject modalAnalyticsPrivacyYesText;
	TextMeshProUGUI modalAnalyticsPrivacyYesTextTMP;
	public GameObject modalAnalyticsPrivacyNoText;
	TextMeshProUGUI modalAnalyticsPrivacyNoTextTMP;
	public GameObject orangutanSmile;

	/// <summary>
	/// The simple controller is used on a first run in the EEA, the same case that leads to the
	/// privacy notice.
	/// </summary>
	public RuntimeAnimatorController originalFrogAnimatorController;
	public RuntimeAnimatorController altSimpleAnimatorController;

	/// <summary>
	/// Raised when the analytics privacy page is opened in the browser; OnApplicationFocus uses it
	/// to continue once the app regains focus.
	/// </summary>
	private bool sentToUnityAnalyticsPrivacyURL = false;


	void Start () {


		// Needs an object tagged PersistentGameObject in the scene; it, the MasterAudio object and
		// the playlist controller are kept across scene loads.
		PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
		PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();

		DontDestroyOnLoad(PersistentGameObject);

		persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();

		MasterAudioGO = GameObject.Find("MasterAudio");
		DontDestroyOnLoad(MasterAudioGO);

		DontDestroyOnLoad(PlaylistControllerGO);


		modalPrivacyTitleTMP = modalPrivacyTitle.GetComponent<TextMeshProUGUI>();
		modalPrivacyTextTMP = modalPrivacyText.GetComponent<TextMeshProUGUI>();
		modalAnalyticsPrivacyTitleTMP = modalAnalyticsPrivacyTitle.GetComponent<TextMeshProUGUI>();
		modalAnalyticsPrivacyTextTMP = modalAnalyticsPrivacyText.GetComponent<TextMeshProUGUI>();



		modalPrivacyYesTextTMP = modalPrivacyYesText.GetComponent<TextMeshProUGUI>();
		modalPrivacyNoTextTMP = modalPrivacyNoText.GetComponent<TextMeshProUGUI>();
		modalAnalyticsPrivacyYesTextTMP = modalAnalyticsPrivacyYesText.GetComponent<TextMeshProUGUI>();
		modalAnalyticsPrivacyNoTextTMP = modalAnalyticsPrivacyNoText.GetComponent<TextMeshProUGUI>();

		logoFrogAnimationHolder.SetActive(true);
		orangutanSmile.SetActive(false);

		mainCanvas.SetActive(true);
		modalPrivacyCanvas.SetActive(false);
		modalAnalyticsPrivacyCanvas.SetActive(false);

		blackPanel.SetActive(false);


		bool showAltSimpleAnimatorController = false;

		// Same first-run and EEA test as in leaveScene, so players who will see the privacy notice
		// get the simple animation.
		if (this.persistedPlayerDataController.persistedPlayerData.firstRun && this.persistedPlayerDataController.userIsFromEuropeanEconomicArea()) {
			showAltSimpleAnimatorController=true;
		}


		// pretty hacky...
		if (showAltSimpleAnimatorController) {
			logoFrogAnimationHolder.GetComponent<Animator>().runtimeAnimatorController = altSimpleAnimatorController;
		}
		else {
			logoFrogAnimationHolder.GetComponent<Animator>().runtimeAnimatorController = originalFrogAnimatorController;
		}

		StartCoroutine(waitForTimeThenLeave());


		// THIS AUTO-LOGIN IS CREATED EARLY IN SPLASH! ENSURE YOU DON'T BROMPT A SIGN IN SOONER THAN DESIRED so also look at SwitchPlayersModalControlScript.cs and scoringSceneScript.cs

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.Build();

		Debug.Log("debug log enabled for play games platform");
		PlayGamesPlatform.DebugLogEnabled = false;
		// Play Games is initialized and activated on every launch. Authentication is attempted
		// automatically only for returning players whose stored wantsToSignIntoSocial option is
		// enabled, so a first run never signs in here.
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.Activate();


		if (this.persistedPlayerDataController.persistedPlayerData.firstRun == false) {

			// A missing option counts as not wanting to sign in.
			playerOption theSocialOption = this.persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r => r.name == "wantsToSignIntoSocial");

			if ( (theSocialOption!=null) && (theSocialOption.enabled == true) ){
				PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
			}

		}




		///////// startup translations //////////

		modalPrivacyTitleTMP.SetText(ScriptLocalization.Get("Privacy Title"));
		modalPrivacyTextTMP.SetText(ScriptLocalization.Get("Privacy Text"));

		modalAnalyticsPrivacyTitleTMP.SetText(ScriptLocalization.Get("Privacy Analytics Title"));
		modalAnalyticsPrivacyTextTMP.SetText(ScriptLocalization.Get("Privacy Analytics Text"));


		modalPrivacyYesTextTMP.SetText(ScriptLocalization.Get("Yes"));
		modalPrivacyNoTextTMP.SetText(ScriptLocalization.Get("No"));
		modalAnalyticsPrivacyYesTextTMP.SetText(ScriptLocalization.Get("Yes"));
		modalAnalyticsPrivacyNoTextTMP.SetText(ScriptLocalization.Get("No"));



	}



	/// <summary>
	/// Stores the outcome, so the next launch repeats the automatic sign-in only after a success.
	/// </summary>
	public void SignInCallback(bool success)
    {

        if (success)
        {
			Debug.Log("Sign-in success!");

			// its authenticated
			// we need to set the playeroption wantsToSignIntoSocial to true...

			this.persistedPlayerDataController.setPlayerOption("wantsToSignIntoSocial",true);
        }
        else
        {

			Debug.Log("Sign-in failed...");
			this.persistedPlayerDataController.setPlayerOption("wantsToSignIntoSocial",false);

        }
    }

	// Update is called once per frame
	void Update () {
		// Touch or mouse input detected
		if (Input.touchCount>0 || Input.GetMouseButtonDown(0)) {
			wantsToSkip=true;
		}

		// ready to start main scene
		if (wantsToSkip && readyToSkip) {

			// quickly hide black because of asset lag
			if ((this.persistedPlayerDataController != null) && (this.persistedPlayerDataController.persistedPlayerData.firstRun==false)) {
				// Only returning players get the black cover here; on a first run the panel is
				// left off.
				blackPanel.SetActive(true);
			}


			logoText.SetActive(false);
			logoFrogAnimationHolder.SetActive(false);


			// Runs on every frame while both flags hold; alreadyLeavingScene turns the repeats
			// into no-ops.
			leaveScene();

		}

	}

	/// <summary>
	/// Forces the exit four seconds after Start (1 s plus 3 s) if no tap has done it first; after
	/// the first second, a tap leaves at once.
	/// </summary>
	public IEnumerator waitForTimeThenLeave() {

		yield return new WaitForSeconds(1.0f); // min req
		readyToSkip=true;

		yield return new WaitForSeconds(3.0f);

		leaveScene();


		yield return null;
	}


	public void leaveScene() {


		// Example: a returning player goes to mainMenu, a first run outside the EEA goes to
		// storyIntro, and a first run in the EEA gets the privacy notice, with storyIntro loaded
		// later by leaveSceneFromPrivacyResponse. The loads are async, so Update keeps running
		// until the new scene activates, which the guard covers.
		if (!alreadyLeavingScene) {
			alreadyLeavingScene = true;
			// THIS IS THE GATING ELEMENT FOR GDPR TESTING
			if (this.persistedPlayerDataController != null && this.persistedPlayerDataController.persistedPlayerData.firstRun && this.persistedPlayerDataController.userIsFromEuropeanEconomicArea() ) {
					Debug.LogError("disable the true above!!");
					showPrivacyNotice();
			}
			else {
				if (this.persistedPlayerDataController != null && this.persistedPlayerDataController.persistedPlayerData.firstRun) {
					SceneManager.LoadSceneAsync("storyIntro");
				}
				else {
					SceneManager.LoadSceneAsync("mainMenu");
				}

			}
		}
	}





	/// <summary>
	/// Replaces the splash visuals with the privacy modal and recolours the camera background; the
	/// analytics modal is hidden so only one dialog is up.
	/// </summary>
	public void showPrivacyNotice() {
		logoFrogAnimationHolder.SetActive(false);
		orangutanSmile.SetActive(true);
		mainCanvas.SetActive(false);
		modalAnalyticsPrivacyCanvas.SetActive(false);
		modalPrivacyCanvas.SetActive(true);
		cameraPrefab.GetComponent<Camera>().backgroundColor = privacyBGColor;
	}






	/// <summary>
	/// Acceptance skips the analytics question and goes straight to leaving.
	/// </summary>
	public void acceptPrivacyClick() {

		// this mean it's ok to serve ads
		// persistent manager handles this eg persistedPlayerDataController.ads(false)
		this.persistedPlayerDataController.updatePersistedPlayerString("gdprConsent","accepted");

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);

		leaveSceneFromPrivacyResponse();

	}



		/// <summary>
		/// Denial moves on to the analytics question instead of leaving.
		/// </summary>
		public void denyPrivacyClick() {

			MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);


			// let's see if player denies showing ads

			// persistent manager handles this eg persistedPlayerDataController.ads(false)
			this.persistedPlayerDataController.updatePersistedPlayerString("gdprConsent","denied");

			modalPrivacyCanvas.SetActive(false);
			modalAnalyticsPrivacyCanvas.SetActive(true);

		}








	/// <summary>
	/// Stores its analyticsConsent value, then opens the analytics privacy page; the scene
	/// continues only when OnApplicationFocus sees the app regain focus after the URL was opened.
	/// </summary>
	public void yesAnalyticsPrivacyClick() {

		MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);

		this.persistedPlayerDataController.updatePersistedPlayerString("analyticsConsent","denied");

		OpenDataURL();

	}

		/// <summary>
		/// Called when the privacy URL cannot be fetched: logs a warning and shows a localized
		/// native alert. sentToUnityAnalyticsPrivacyURL stays false, so the analytics dialog stays
		/// up for another answer.
		/// </summary>
		private static void OnFailure(string reason) {
			var message = "Failed:";
			Debug.LogWarning(message + " " + reason);
			EasyMobile.NativeUI.Alert(I2.Loc.ScriptLocalization.Get("Error"), I2.Loc.ScriptLocalization.Get("Authentication Failed. Check Internet Connection"));
		}
		/// <summary>
		/// The flag is set before the URL opens, so the focus regained on return is recognized.
		/// </summary>
		private void OnURLReceived(string url) {
			sentToUnityAnalyticsPrivacyURL = true;
			Application.OpenURL(url);
		}
		public void OpenDataURL() {
			DataPrivacy.FetchPrivacyUrl(OnURLReceived, OnFailure);
		}
		/// <summary>
		/// Ignores focus changes unless the privacy page was opened; clearing the flag first means
		/// the flow continues only once.
		/// </summary>
		private void OnApplicationFocus(bool hasFocus) {

			if (hasFocus && sentToUnityAnalyticsPrivacyURL) {
				// We lost focus because we were off sending user to the privacy page
				sentToUnityAnalyticsPrivacyURL = false;

				// Carry on with the application flow
				leaveSceneFromPrivacyResponse();
			}
		}







		/// <summary>
		/// Stores its analyticsConsent value and leaves at once, with no page visit.
		/// </summary>
		public void noAnalyticsPrivacyClick() {

			MasterAudio.PlaySoundAndForget("melodic2_click", 1.0f);

			this.persistedPlayerDataController.updatePersistedPlayerString("analyticsConsent","accepted");


			leaveSceneFromPrivacyResponse();
		}





	/// <summary>
	/// Reached only from the privacy dialogs, which appear only on a first run, so it loads the
	/// story intro. It requests a rewarded video after consent is recorded and hides the dialogs
	/// behind the black panel. It also sends the stored region and consent strings as one analytics
	/// event.
	/// </summary>
	public void leaveSceneFromPrivacyResponse() {
		Debug.Log("ok we know GDPR choice now, so lets preload a video..");
		this.persistedPlayerDataController.RequestRewardBasedVideo();



		orangutanSmile.SetActive(false);
		modalAnalyticsPrivacyCanvas.SetActive(false);
		modalPrivacyCanvas.SetActive(false);
		blackPanel.SetActive(true);


		Dictionary<string, object> analyticsData = new Dictionary<string, object>{
				{"isInEEAForGDPR", persistedPlayerDataController.getPersistedPlayerStringValue("isInEEAForGDPR")},
				{"userCountry", persistedPlayerDataController.getPersistedPlayerStringValue("regionCode")},
				{"gdprConsent", persistedPlayerDataController.getPersistedPlayerStringValue("gdprConsent")},
				{"analyticsConsent", persistedPlayerDataController.getPersistedPlayerStringValue("analyticsConsent")}
		};

		AnalyticsExtenderTR.Custom("splash_leaveSceneFromPrivacyResponse", analyticsData);


			SceneManager.LoadSceneAsync("storyIntro");
	}




}

/*
 * Drives the game from the splash scene through the story, loading and main menu, and checks the
 * progress it saves, acting as a player would. Each test builds a Game whose setup callback gets
 * an empty data directory before the game starts. Start writes a binary-formatted save there, or
 * copies one from an earlier game's directory, and Returning marks that save as not a first run.
 * Tests act through Game.Do commands, Click and Press, move time on with Wait, and read results
 * from log lines, scene names, the persistent object's components or the save file re-read by
 * Saved. Locale sets the environment's locale so that the region-dependent privacy flow can be
 * chosen.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

#pragma warning disable SYSLIB0011

// The start and the menus (issue 5) and the saved progress (issue 4), each through the host as a player would go.
public class StartTests
{
	/// <summary>
	/// Name of the save file inside each game's DataDir; the writing helper, Saved and the copy
	/// between games all use it, so the game is expected to read and write this same name.
	/// </summary>
	const string SaveFile = "PersistedPlayerData.dat";

	// The machine's locale, which Precise Locale reads for the region, for the length of a test.
	sealed class Locale : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the earlier LANG and LC_ALL are
		/// captured before they are overwritten; Dispose puts them back, and a null value removes
		/// the variable.
		/// </summary>
		readonly string lang = Environment.GetEnvironmentVariable("LANG"), all = Environment.GetEnvironmentVariable("LC_ALL");
		public Locale(string lang, string all = null)
		{
			Environment.SetEnvironmentVariable("LANG", lang);
			// With no second argument LC_ALL follows lang, so one argument sets both; an empty
			// string, as the EEA-region test passes, is kept as given rather than replaced by
			// lang.
			Environment.SetEnvironmentVariable("LC_ALL", all ?? lang);
		}
		public void Dispose()
		{
			Environment.SetEnvironmentVariable("LANG", lang);
			Environment.SetEnvironmentVariable("LC_ALL", all);
		}
	}

	// A new start, where a save may be there already.
	static Game Start(string scene, Action<PersistedPlayerData> save = null, string from = null)
	{
		// The copy runs before the write, so when both from and save are given, File.Create
		// truncates the copied file and the written save wins; with neither given, no file exists
		// and the game starts as a first run.
		return new Game(scene, dir =>
		{
			if (from != null) File.Copy(Path.Combine(from, SaveFile), Path.Combine(dir, SaveFile));
			if (save == null) return;
			// Starts from the type's defaults, so the callback sets only the fields a test cares
			// about.
			var data = new PersistedPlayerData();
			save(data);
			using var file = File.Create(Path.Combine(dir, SaveFile));
			// BinaryFormatter is obsolete in current .NET, which is why warning SYSLIB0011 is
			// turned off at the top of the file.
			new BinaryFormatter().Serialize(file, data);
		});
	}

	/// <summary>
	/// firstRun is cleared before the caller's changes run, so a caller could still set it back;
	/// for example, Returning("mainMenu", d =&gt; d.totalCoinBalance = 1000) writes a non-first-run
	/// save holding 1000 coins.
	/// </summary>
	static Game Returning(string scene, Action<PersistedPlayerData> more = null)
	{
		return Start(scene, d => { d.firstRun = false; more?.Invoke(d); });
	}

	/// <summary>
	/// Reads the file on disk, not the game's memory, so it shows only what the game has already
	/// written; tests that need unsaved state read Ppdc().persistedPlayerData instead. It throws if
	/// no save exists yet.
	/// </summary>
	static PersistedPlayerData Saved(Game game)
	{
		using var file = File.OpenRead(Path.Combine(game.DataDir, SaveFile));
		return (PersistedPlayerData)new BinaryFormatter().Deserialize(file);
	}

	/// <summary>
	/// The helpers below need the tagged persistent object to exist; if FindWithTag returns null
	/// they fail with a NullReferenceException.
	/// </summary>
	static GameObject Persistent() { return GameObject.FindWithTag("PersistentGameObject"); }
	static persistedPlayerDataController Ppdc() { return Persistent().GetComponent<persistedPlayerDataController>(); }
	static runtimeVariables Runtime() { return Persistent().GetComponent<runtimeVariables>(); }
	/// <summary>
	/// List.Find matches the first entry with that name; the helper assumes one exists.
	/// </summary>
	static string Setting(PersistedPlayerData d, string name) { return d.playerStringSettings.Find(s => s.name == name).value; }
	static bool Option(PersistedPlayerData d, string name) { return d.playerOptions.Find(o => o.name == name).enabled; }
	static bool Active(Game game, string name) { return game.Find(name).activeInHierarchy; }

	// A button that the menu shows only when debugging, or while a permission is missing: the test's own call, then a frame.
	internal static void Press(Game game, Action<startGameButtonScript> method)
	{
		// Calls the component method directly rather than through a host "call" command, which
		// refuses hidden buttons (see the last gate test), then waits one frame so work started by
		// the call can run.
		method(game.Find("mainMenuSceneObject").GetComponent<startGameButtonScript>());
		game.Wait(Host.FrameStep);
	}

	// The menu's buttons, in turn, each calling its method of the menu's scene object (e.g. "showLeftMenu watchStoryIntro").
	internal static void Click(Game game, string methods)
	{
		// Splits on single spaces, so "showLeftMenu watchStoryIntro" becomes two commands run in
		// order: first the left menu opens, then its button is called.
		game.Do(methods.Split(' ').Select(m => "call mainMenuSceneObject " + m).ToArray());
	}

	static void BackToMenu(Game game)
	{
		// Loads the menu straight through Unity's scene manager, without any button, and waits 0.1
		// s so the new scene can start before the next loop step.
		UnityEngine.SceneManagement.SceneManager.LoadScene("mainMenu");
		game.Wait(0.1f);
	}

	[Fact]
	public void SplashShowsTheLogoThenGoesToTheStoryOnAFirstRunAndToTheMenuAfter()
	{
		// A US locale is outside the EEA, so the splash shows the frog logo and no privacy notice.
		using var locale = new Locale("en_US.UTF-8");
		// No scene and no save: the game opens at the splash scene as a first run.
		using (var game = Start(null))
		{
			Assert.Equal("splash", game.LastScene());
			Assert.True(Active(game, "logoFrogAnimationHolder"));
			Assert.Equal("logoFrogAnimation", game.Find("logoFrogAnimationHolder").GetComponent<Animator>().runtimeAnimatorController.name);
			// On a first run the social sign-in is activated and does not fail.
			Assert.True(game.Logged("[play games] activated"));
			Assert.False(game.Logged("sign-in failed"));
			// The two waits bracket the change of scene: it is still the splash at 3.8 s and the
			// story intro by 4.1 s.
			game.Wait(3.8f);
			Assert.Equal("splash", game.LastScene());
			game.Wait(0.3f);
			Assert.Equal("storyIntro", game.LastScene());
			// The persistent object and the audio objects must survive the scene change.
			Assert.NotNull(Persistent());
			Assert.NotNull(GameObject.Find("MasterAudio"));
			Assert.NotNull(GameObject.Find("PlaylistController"));
		}
		using (var game = Returning(null))
		{
			// For a returning player the sign-in fails, and the failure is written to the save as
			// no longer wanting to sign in.
			Assert.True(game.Logged("[play games] sign-in failed"));
			Assert.False(Option(Saved(game), "wantsToSignIntoSocial"));
			// After the tap the splash ends within about one second, well before the 4.1 s of an
			// untouched first run.
			game.Do("tap 640 360");
			game.Wait(0.8f);
			Assert.Equal("splash", game.LastScene());
			game.Wait(0.2f);
			Assert.Equal("mainMenu", game.LastScene());
		}
	}

	[Fact]
	public void ThePrivacyNoticeShowsOnAFirstRunInTheEeaAndSavesTheChoices()
	{
		// A German locale is inside the EEA, so the plain logo plays and the privacy notice
		// replaces the splash's canvas.
		using var locale = new Locale("de_DE.UTF-8");
		using (var game = Start(null))
		{
			Assert.Equal("logoSimpleAnimation", game.Find("logoFrogAnimationHolder").GetComponent<Animator>().runtimeAnimatorController.name);
			game.Wait(4.1f);
			Assert.Equal("splash", game.LastScene());
			Assert.True(Active(game, "modalPrivacyCanvas"));
			Assert.False(Active(game, "mainCanvas"));
			Assert.False(Active(game, "logoFrogAnimationHolder"));
			Assert.Equal("Personalised Ads", game.Text("modalPrivacyTitle"));
			Assert.Equal("Yes", game.Text("modalPrivacyYesText"));
			// Accepting moves to the story at once, with no further wait.
			game.Do("call splashSceneObject acceptPrivacyClick");
			Assert.Equal("storyIntro", game.LastScene());
			// Quitting writes the save, so Saved can read the choice from disk.
			game.Do("quit");
			Assert.Equal("accepted", Setting(Saved(game), "gdprConsent"));
		}
		// A new game with no save, so the notice shows again as on a first run.
		using (var game = Start(null))
		{
			game.Wait(4.1f);
			game.Do("call splashSceneObject denyPrivacyClick");
			// Denying personalised ads leads on to a second, analytics notice.
			Assert.Equal("denied", Setting(Ppdc().persistedPlayerData, "gdprConsent"));
			Assert.True(Active(game, "modalAnalyticsPrivacyCanvas"));
			Assert.Equal("Analytics", game.Text("modalAnalyticsPrivacyTitle"));
			// The yes button records "denied" and the no button "accepted"; the asserts below hold
			// that mapping.
			game.Do("call splashSceneObject yesAnalyticsPrivacyClick");
			Assert.Equal("denied", Setting(Ppdc().persistedPlayerData, "analyticsConsent"));
			Assert.True(game.Logged("[alert] Error: Authentication Failed. Check Internet Connection"));
			// The failed-authentication alert must be dismissed with "alert 0" before the next
			// button is called.
			game.Do("alert 0", "call splashSceneObject noAnalyticsPrivacyClick");
			Assert.Equal("accepted", Setting(Ppdc().persistedPlayerData, "analyticsConsent"));
			Assert.Equal("storyIntro", game.LastScene());
		}
	}

	[Fact]
	public void TheMenusDataPrivacyPanelsSaveTheChoicesAndReturnToTheOptions()
	{
		using var locale = new Locale("de_DE.UTF-8");
		// A returning player in the EEA sees the privacy button in the menu.
		using var game = Returning("mainMenu");
		Assert.True(game.Find("privacyButton").activeSelf);
		Assert.Equal("Personalised Ads", game.Text("modalPrivacyTitle"));
		// A choice in the menu's data privacy panel is saved to disk at once and returns to the
		// options panel with a saved alert.
		game.Do("call mainMenuSceneObject showOptionsPanel", "call mainMenuSceneObject showDataPrivacyPanel", "call mainMenuSceneObject acceptPrivacyClick");
		Assert.Equal("accepted", Setting(Saved(game), "gdprConsent"));
		Assert.True(Active(game, "optionsPanel"));
		Assert.True(game.Logged("[alert] Data Privacy: Preferences Saved"));
		// Denying does not return to the options panel; it opens the analytics panel, and only
		// that panel's choice returns.
		game.Do("alert 0", "call mainMenuSceneObject showDataPrivacyPanel", "call mainMenuSceneObject denyPrivacyClick");
		Assert.Equal("denied", Setting(Saved(game), "gdprConsent"));
		Assert.True(Active(game, "dataAnalyticsPrivacyPanel"));
		game.Do("call mainMenuSceneObject noAnalyticsPrivacyClick");
		Assert.Equal("accepted", Setting(Saved(game), "analyticsConsent"));
		Assert.True(Active(game, "optionsPanel"));
		// Exactly two saved alerts: one for the accept, one for the analytics choice; the deny
		// alone shows none.
		Assert.Equal(2, game.Log.Count(l => l.StartsWith("[alert] Data Privacy: Preferences Saved")));
	}

	[Fact]
	public void TheEeaCheckReadsTheRegionOnceAndKeepsTheAnswer()
	{
		// Each case is LANG, LC_ALL, the expected regionCode and the expected EEA answer; in the
		// third, LC_ALL set to French wins over an American LANG, and the bare "C" locale gives an
		// empty region and "no".
		foreach (var (lang, all, region, eea) in new[] { ("de_DE.UTF-8", "", "DE", "yes"), ("en_US.UTF-8", "", "US", "no"), ("en_US.UTF-8", "fr_FR.UTF-8", "FR", "yes"), ("C", "", "", "no") })
		{
			// Both usings end with each loop pass, so the game is disposed first and the locale
			// restored before the next case.
			using var locale = new Locale(lang, all);
			using var game = Start(null);
			Assert.Equal(eea, Setting(Ppdc().persistedPlayerData, "isInEEAForGDPR"));
			Assert.Equal(region, Setting(Ppdc().persistedPlayerData, "regionCode"));
		}
		// A save already holding "yes" keeps it under a US locale: the region is not checked
		// again, and the notice still shows.
		using (new Locale("en_US.UTF-8"))
		using (var game = Start(null, d => d.playerStringSettings.Add(new playerStringSetting("isInEEAForGDPR", "yes"))))
		{
			Assert.True(Ppdc().userIsFromEuropeanEconomicArea());
			game.Wait(4.1f);
			Assert.True(Active(game, "modalPrivacyCanvas"));
		}
	}

	[Fact]
	public void SkippingTheStoryShowsHowToPlayWhoseStartGoesToLoading()
	{
		// The story opens on its in-game panel; skipping swaps it for how-to-play, whose start
		// button loads the loading scene.
		using var game = Start("storyIntro");
		Assert.True(Active(game, "inGamePanel"));
		Assert.False(Active(game, "howToPlayPanel"));
		game.Do("call storyIntroSceneObject skipButtonClick");
		Assert.False(Active(game, "inGamePanel"));
		Assert.True(Active(game, "howToPlayPanel"));
		game.Do("call storyIntroSceneObject howToPlayStartClick");
		Assert.Equal("loading", game.LastScene());
	}

	[Fact]
	public void LoadingFillsTheBarWaitsAndLoadsMain()
	{
		using (var game = Start("loading"))
		{
			// The bar's sizeDelta.x is its filled width.
			var bar = (RectTransform)game.Find("progressBar").transform;
			game.Wait(0.15f);
			// After 0.15 s the bar is part-filled, between 15 and 100.
			Assert.InRange(bar.sizeDelta.x, 15f, 100f);
			Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]"));
			// By 0.5 s the main scene is loaded, the bar is at its full 760, and the start of the
			// load has been time-stamped.
			game.Wait(0.35f);
			Assert.Equal("main", game.LastScene());
			Assert.Equal(760f, bar.sizeDelta.x);
			Assert.True(Ppdc().startLoadMainSceneProcessTimeStamp > 0);
		}
		// With a saved load time of 1, the wait logged is 1.8 s: still loading at 2.0 s and in the
		// main scene by 2.3 s. Logged matches the exact text, with no space before the number.
		using (var game = Returning("loading", d => d.mainSceneLoadTime = 1f))
		{
			Assert.True(game.Logged("seconds to wait is1.8"));
			game.Wait(2f);
			Assert.Equal("loading", game.LastScene());
			game.Wait(0.3f);
			Assert.Equal("main", game.LastScene());
		}
	}

	[Fact]
	public void TheMainMenuStartsWithItsButtonsAndOpensEachPanelAlone()
	{
		// 21 stars and 1000 coins make the gift and prize machine buttons live; the last test
		// shows the prize machine greyed in a plain returning save.
		using var game = Returning("mainMenu", d => { d.totalStarsUnlocked = 21; d.totalCoinBalance = 1000; });
		game.Wait(0.1f);
		Assert.Equal("mainMenuPlaylist", MasterAudio.CurrentPlaylistName);
		Assert.True(game.Find("freeGiftTimeButtonGO").GetComponent<Button>().interactable);
		Assert.True(Active(game, "freeGiftNormalContainer"));
		Assert.True(game.Find("prizeMachineButton").GetComponent<Button>().interactable);
		Assert.True(Active(game, "hiddenCodeEntryButton"));
		// Debug-only buttons stay hidden.
		Assert.False(Active(game, "clearPlayerDataButton"));
		Assert.False(Active(game, "testTrailerCard"));
		GameObject canvas = game.Find("mainCanvas");
		// Each pair is a menu method and the one child of mainCanvas that should be active after
		// it; how-to-play's start, called from the menu, returns to the options panel rather than
		// loading.
		foreach (var (method, panel) in new[] { ("showOptionsPanel", "optionsPanel"), ("showHowToPlayPanel", "howToPlayPanel"), ("howToPlayStartClick", "optionsPanel"),
			("showLanguagesPanel", "languagesPanel"), ("showOptionsPanel", "optionsPanel"), ("showMainPanel", "mainPanel"), ("showHiddenCodeEntryPanel", "hiddenCodeEntry"), ("showMainPanel", "mainPanel") })
		{
			game.Do("call mainMenuSceneObject " + method);
			// The whole list of active children is compared, so a panel left open by an earlier
			// step fails the check.
			Assert.Equal(new[] { panel }, canvas.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray());
		}
		// The scoring-types and about modals stack over the options panel rather than replacing
		// it.
		game.Do("call mainMenuSceneObject showOptionsPanel", "call mainMenuSceneObject showScoringTypesPanel", "call mainMenuSceneObject showAboutPageModal");
		Assert.True(Active(game, "scoringTypesModal") && Active(game, "aboutPageModal"));
		// Following the about link and pressing rate-us each open a URL, which the host logs.
		game.Do("call aboutPageLink followLink", "call aboutPageModal closeModal", "call mainMenuSceneObject rateUsClick", "call mainMenuSceneObject showMainPanel");
		Assert.True(game.Logged("[open url] https://swing-skills.example/about"));
		Assert.False(game.Find("aboutPageModal").activeSelf);
		Assert.True(game.Logged("[open url] market://details?id=com.quavidex.ropegame"));
		game.Do("call mainMenuSceneObject showLeftMenu");
		Assert.True(Active(game, "LeftMenuContainerNotTooManyChildren"));
		Assert.False(Active(game, "quitButton"));
		game.Do("call mainMenuSceneObject hideLeftMenu");
		Assert.False(Active(game, "LeftMenuContainerNotTooManyChildren"));
		// Escape opens the two-choice quit modal; closing it and pressing Escape again reopens it,
		// and its quit button ends the game.
		game.Do("key Escape");
		Assert.True(Active(game, "modalCanvas2Choices"));
		game.Do("call modalCanvas2Choices closeModal", "key Escape", "call mainMenuSceneObject modalQuitClick");
		Assert.True(game.Host.Quit);
		Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]"));
	}

	[Fact]
	public void AfterAGiftTheMenuShowsTheTimeLeftEachSecondUntilTheNextGift()
	{
		// The gift timer's end is stored as a DateTime.ToBinary string; 90 s ahead reads as one
		// minute and 29 or 30 seconds, allowing for a second lost to timing.
		using var game = Returning("mainMenu", d => d.freeGiftTimerEndTimestampString = DateTime.Now.AddSeconds(90).ToBinary().ToString());
		var gift = game.Find("freeGiftTimeButtonGO").GetComponent<Button>();
		game.Wait(0.1f);
		Assert.False(gift.interactable);
		Assert.True(Active(game, "freeGiftTimerContainer"));
		Assert.Matches("^01m:(29|30)s$", game.Text("freeGiftTimerContainerTextGO"));
		// Changing the in-memory timestamp shows up within one second, so the text is recomputed
		// from the stored value each second.
		Ppdc().persistedPlayerData.freeGiftTimerEndTimestampString = DateTime.Now.AddMinutes(10).ToBinary().ToString();
		game.Wait(1f);
		Assert.Matches("^09m:(59|58)s$", game.Text("freeGiftTimerContainerTextGO"));
		// A timestamp in the past makes the gift available again and restores the normal button.
		Ppdc().persistedPlayerData.freeGiftTimerEndTimestampString = DateTime.Now.AddSeconds(-1).ToBinary().ToString();
		game.Wait(1f);
		Assert.True(gift.interactable);
		Assert.True(Active(game, "freeGiftNormalContainer"));
	}

	[Fact]
	public void EachFreeGiftWaitsLongerUntilTheGiftTurnsDaily()
	{
		using var game = Returning("mainMenu");
		persistedPlayerDataController ppdc = Ppdc();
		Assert.True(ppdc.freeGiftIsAvailable());
		// Each call to updateFreeGiftWaitTime moves to the next, longer wait: under a minute, then
		// minutes, then hours, then "Tomorrow"; the gift is not available after any of the seven.
		foreach (string timeLeft in new[] { "^00:(59|58)$", "^03m:(59|58)s$", "^34m:(59|58)s$", "^59m:(59|58)s$", "^2h$", "^6h$", "^Tomorrow$" })
		{
			ppdc.updateFreeGiftWaitTime();
			Assert.False(ppdc.freeGiftIsAvailable());
			Assert.Matches(timeLeft, ppdc.freeGiftTimeRemainingFormattedString());
		}
		// After the seven calls the save holds the daily flag and an iteration count of 6.
		Assert.True(Saved(game).freeGiftDailyNotTimed);
		Assert.Equal(6, Saved(game).freeGiftTimeIteration);
	}

	[Fact]
	public void AnOptionButtonFlipsSavesSetsItsToggleAndAppliesIt()
	{
		using var game = Returning("mainMenu");
		// Both options start on and are turned off; the save, the toggle and the audio change
		// together.
		game.Do("call mainMenuSceneObject showOptionsPanel", "call soundEffectEnabledOption optionButtonPress", "call musicEnabledOption optionButtonPress");
		Assert.False(Option(Saved(game), "soundEffectEnabledOption"));
		Assert.False(Option(Saved(game), "musicEnabledOption"));
		Assert.False(game.Find("soundEffectEnabledOption").transform.Find("Toggle").GetComponent<Toggle>().isOn);
		Assert.True(game.Logged("[audio] bus SoundFX volume 0"));
		Assert.True(MasterAudio.PlaylistsMuted);
		game.Do("call mainMenuSceneObject rateUsClick", "key Escape", "call mainMenuSceneObject modalQuitClick");
		// With sound effects off, the rate-us click plays no click sound.
		Assert.DoesNotContain("melodic2_click", MasterAudio.SoundsPlayed);
		// A new game from a copy of this save applies both settings at start, before any option is
		// touched.
		using var next = Start("mainMenu", from: game.DataDir);
		Assert.True(next.Logged("[audio] bus SoundFX volume 0"));
		Assert.True(next.Logged("[audio] mute playlists"));
		next.Do("call mainMenuSceneObject showOptionsPanel");
		Assert.False(next.Find("musicEnabledOption").transform.Find("Toggle").GetComponent<Toggle>().isOn);
		// Basic graphics stays at its default of off.
		Assert.False(next.Find("basicGraphicsEnabledOption").transform.Find("Toggle").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void FlippingAnOptionBackSavesAndAppliesItAgain()
	{
		// Music saved as off mutes the playlists at start.
		using var game = Returning("mainMenu", d => d.playerOptions.Add(new playerOption("musicEnabledOption", false)));
		Assert.True(MasterAudio.PlaylistsMuted);
		game.Do("call mainMenuSceneObject showOptionsPanel", "call musicEnabledOption optionButtonPress");
		Assert.True(Option(Saved(game), "musicEnabledOption"));
		Assert.True(game.Find("musicEnabledOption").transform.Find("Toggle").GetComponent<Toggle>().isOn);
		Assert.False(MasterAudio.PlaylistsMuted);
		// Two presses turn sound effects off and on again; the last bus change logged sets volume
		// 1.
		game.Do("call soundEffectEnabledOption optionButtonPress", "call soundEffectEnabledOption optionButtonPress");
		Assert.True(Option(Saved(game), "soundEffectEnabledOption"));
		Assert.Equal("[audio] bus SoundFX volume 1", game.Log.Last(l => l.StartsWith("[audio] bus")));
	}

	[Fact]
	public void TheHiddenCodeUnlocksTheMarioSuitAndAWrongCodeIsRefused()
	{
		// 21 stars make the hidden code entry reachable; the last test shows it refused in a plain
		// returning save.
		using var game = Returning("mainMenu", d => d.totalStarsUnlocked = 21);
		game.Do("call mainMenuSceneObject showHiddenCodeEntryPanel");
		// Skip(1) drops the first character, so six digit buttons are pressed and the result text
		// reads "992783".
		game.Do("9992783".Skip(1).Select(c => "call hiddenCodeButton" + c + " buttonClick").ToArray());
		Assert.Equal("992783", game.Text("ResultTextGO"));
		game.Do("call mainMenuSceneObject ResultTextValidate");
		Assert.Equal("Orangutan Outfit Unlocked!", game.Text("ResultTextGO"));
		Assert.Equal(Color.green, game.Find("EnterButtonImage").GetComponent<Image>().color);
		Assert.True(Ppdc().isOutfitUnlocked("orangutanMarioSuit"));
		// After a reset, the wrong code "12" turns the enter button red and clears the text; it
		// turns white again within 3.1 s.
		game.Do("call mainMenuSceneObject ResultTextReset", "call hiddenCodeButton1 buttonClick", "call hiddenCodeButton2 buttonClick", "call mainMenuSceneObject ResultTextValidate");
		Assert.Equal(Color.red, game.Find("EnterButtonImage").GetComponent<Image>().color);
		Assert.Equal("", game.Text("ResultTextGO"));
		game.Wait(3.1f);
		Assert.Equal(Color.white, game.Find("EnterButtonImage").GetComponent<Image>().color);
		// Quitting writes the save, so the unlocked outfit can be read from disk.
		game.Do("key Escape", "call mainMenuSceneObject modalQuitClick");
		Assert.Contains(Saved(game).outfitUnlocks, o => o.outfitHardName == "orangutanMarioSuit");
	}

	[Fact]
	public void TheMenusRewardsSendThePlayerToScoringToReturnToTheMenu()
	{
		using var game = Returning("mainMenu", d => d.totalCoinBalance = 1000);
		game.Wait(0.1f);
		// Each pair is the menu method or methods, and a check on the runtime variables once the
		// scoring scene has loaded; the coins-unlock case also checks the amount, 160.
		foreach (var (method, check) in new (string, Func<runtimeVariables, bool>)[] {
			("freeGiftClick", r => r.priorityUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.giftBoxOpen),
			("prizeMachineClick", r => r.priorityUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.prizeMachine),
			("watchAnAdClick", r => r.priorityUnlockScreen.unlockPrizeMachineOrGiftPanelState == unlockPrizeMachineOrGiftPanelState.coinsUnlock && r.priorityUnlockScreen.relevantFloat == 160),
			("showLeftMenu openScoringProgressTutorial", r => r.jumpStraightToProgressTutorial) })
		{
			// Both fields are cleared before each pass, so values left by an earlier pass cannot
			// satisfy the checks.
			runtimeVariables runtime = Runtime();
			runtime.priorityUnlockScreen = null;
			runtime.sceneToReturnTo = "";
			// watchAnAdClick is pressed directly because the menu shows it only when debugging or
			// while a permission is missing.
			if (method == "watchAnAdClick") Press(game, m => m.watchAnAdClick());
			else Click(game, method);
			Assert.Equal("scoring", game.LastScene());
			Assert.True(check(runtime), method);
			Assert.Equal("mainMenu", runtime.sceneToReturnTo);
			Assert.True(runtime.unlockCalledFromElsewhereNotThroughScoringCurrentGame);
			BackToMenu(game);
		}
		// Only one ad was watched over the loop, so the counter is exactly 1.
		Assert.True(game.Logged("[ads] rewarded video shown and watched to the end"));
		Assert.Equal(1, Ppdc().persistedPlayerData.numAdsWatched);
		// Once firstTimeOpeningGift is cleared, the gift click marks a jump straight to choosing a
		// gift box.
		Ppdc().persistedPlayerData.firstTimeOpeningGift = false;
		game.Do("call mainMenuSceneObject freeGiftClick");
		Assert.True(Runtime().jumpStraightToGiftBoxChoice);
	}

	[Fact]
	public void SignInPurchasesAndPermissionsAnswerAsTheStandInsDo()
	{
		using var game = Returning("mainMenu");
		// A failed sign-in shows the internet-failure modal with its question and hides the
		// connecting modal.
		game.Do("call mainMenuSceneObject socialSignInButtonClick");
		Assert.True(game.Logged("[play games] sign-in failed"));
		Assert.True(Active(game, "modalCanvasInternetFailure") && Active(game, "modalQuestionText"));
		Assert.False(Active(game, "modalCanvasConnectingToInternet"));
		game.Do("call mainMenuSceneObject showOptionsPanel", "call mainMenuSceneObject socialSignOutButtonClick", "call modalCanvasInternetFailure closeModal",
			"call mainMenuSceneObject restorePurchasesClick");
		Assert.True(game.Logged("[play games] signed out"));
		Assert.True(Active(game, "modalAlternateText"));
		Assert.Contains("Android Restores Purchases Automatically on launch", game.Text("modalAlternateText"));
		game.Do("call modalCanvasInternetFailure closeModal");
		// The test purchase is declined, and its failure text is shown in the same modal.
		Press(game, m => m.testBuyPenguinClick());
		Assert.True(game.Logged("[purchase] char_penguin declined"));
		Assert.Equal("Purchase Failed: Payment Declined.", game.Text("modalAlternateText"));
		Press(game, m => m.testBuyGPPurchasedClick());
		Assert.Contains("BuyProductID: FAIL", game.Text("modalAlternateText"));
		// The permission alert pauses the game with timeScale 0 until it is answered.
		Press(game, m => m.grantPermissionsClick());
		Assert.True(game.Logged("[alert] Permission Needed"));
		Assert.Equal(0f, Time.timeScale);
		// Save attempts are counted before the answer, so the check below finds exactly one new
		// save.
		int saves = game.Log.Count(l => l == "attempt to save data file");
		game.Do("alert 0");
		Assert.True(game.Logged("[alert] Permission Granted"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(saves + 1, game.Log.Count(l => l == "attempt to save data file"));
	}

	[Fact]
	public void LeavingTheMenuGoesWhereEachButtonSays()
	{
		// The save marks a trophy not yet viewed, so the trophy screen should later clear the
		// flag.
		using var game = Returning("mainMenu", d => d.haveUnlockedTrophyAndNotViewedTrophySelectScreenSince = true);
		Press(game, m => m.unlockAllCharactersFromPrizeMachine());
		Assert.True(Ppdc().isCharacterUnlocked("cow") && Ppdc().isCharacterUnlocked("moneyCat"));
		// Clearing the player data leaves only the orangutan and writes a first-run save to disk;
		// the next line changes only memory.
		Press(game, m => m.clearPlayerDataPress());
		Assert.Equal(new[] { "orangutan" }, Ppdc().persistedPlayerData.characterUnlocks.Select(c => c.characterHardName).ToArray());
		Assert.True(Saved(game).firstRun);
		Ppdc().persistedPlayerData.firstRun = false;
		// Only characters that are neither hidden nor secret are unlocked: the cow, but not the
		// kea or bland.
		Press(game, m => m.unlockNonHiddenNonSecretCharactersFromPrizeMachine());
		Assert.True(Ppdc().isCharacterUnlocked("cow"));
		Assert.False(Ppdc().isCharacterUnlocked("kea") || Ppdc().isCharacterUnlocked("bland"));
		// Each pair is a menu method and the scene it must load; each pass goes back to the menu
		// before the next.
		foreach (var (method, scene) in new[] { ("startNormally", "loading"), ("characterSelect", "characterOutfitTrophySelect"),
			("showOptionsPanel openTrophyCabinet", "characterOutfitTrophySelect"), ("showLeftMenu watchStoryIntro", "storyIntro"), ("startAt2000", "main"), ("testOpenTrailerCardClick", "trailerCard") })
		{
			// The offset is checked inside the call, right after startAt2000 and before the frame
			// wait.
			if (method == "startAt2000") Press(game, m => { m.startAt2000(); Assert.Equal(2000, Persistent().GetComponent<PersistentGameObjectScript>().CharacterStartOffset); });
			else if (method == "testOpenTrailerCardClick") Press(game, m => m.testOpenTrailerCardClick());
			else Click(game, method);
			Assert.Equal(scene, game.LastScene());
			if (method == "characterSelect") Assert.Equal(characterOutfitTrophySelectScreenState.CharacterBrowse, Runtime().characterOutfitTrophySelectSelectedScreen);
			if (method.EndsWith("openTrophyCabinet")) Assert.Equal(characterOutfitTrophySelectScreenState.TrophyBrowse, Runtime().characterOutfitTrophySelectSelectedScreen);
			BackToMenu(game);
		}
		// Opening the character and trophy screens clears the trophy flag in the save.
		Assert.False(Saved(game).haveUnlockedTrophyAndNotViewedTrophySelectScreenSince);
		Assert.True(game.Logged("[audio] stop playlist"));
	}

	[Fact]
	public void NoUnlockOrGateIsPassedThroughAHiddenGreyedOrUnwiredButton()
	{
		using var game = Returning("mainMenu");
		game.Wait(0.1f);
		// The host's Call refuses a hidden or greyed button with a message ending in the reason;
		// in a plain returning save the debug unlock, the hidden code entry and its validation are
		// hidden, and the prize machine is greyed.
		foreach (var (method, why) in new[] { ("unlockAllCharactersFromPrizeMachine", "is hidden"), ("showHiddenCodeEntryPanel", "is hidden"), ("ResultTextValidate", "is hidden"),
			("prizeMachineClick", "is greyed") })
			Assert.EndsWith(why, Assert.Throws<HostException>(() => Host.Call("mainMenuSceneObject", method, null)).Message);
		Assert.Equal("mainMenu", game.LastScene());
		// A gift click reaches the scoring scene, where a method no button calls is refused as
		// well.
		game.Do("call mainMenuSceneObject freeGiftClick");
		Assert.StartsWith("no button calls", Assert.Throws<HostException>(() => Host.Call("scoringSceneObject", "debugPrizeMachineClick", null)).Message);
		// No refused call left any unlock behind.
		Assert.DoesNotContain(Ppdc().persistedPlayerData.characterUnlocks, c => c.characterHardName != "orangutan");
		Assert.False(Ppdc().isOutfitUnlocked("orangutanMarioSuit"));
	}

	[Fact]
	public void AnUnreadableSaveStartsAfreshAndIsReplacedAtTheNextSave()
	{
		using var locale = new Locale("en_US.UTF-8");
		// a returning player's save cut short
		using var game = new Game(null, dir =>
		{
			// The save is written whole and then cut to 200 bytes, so it cannot be read back.
			using var file = File.Create(Path.Combine(dir, SaveFile));
			new BinaryFormatter().Serialize(file, new PersistedPlayerData { firstRun = false });
			file.SetLength(200);
		});
		game.Wait(4.1f);
		// The unreadable save is treated as having none: the splash leads to the story, as on a
		// first run.
		Assert.Equal("storyIntro", game.LastScene());
		game.Do("quit");
		// Quitting writes a fresh first-run save over the broken one, with no error logged.
		Assert.True(Saved(game).firstRun);
		Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]"));
	}

	[Fact]
	public void ProgressIsSavedAndComesBackAtTheNextStartUntilCleared()
	{
		using var locale = new Locale("en_US.UTF-8");
		using var first = Start(null);
		// A first run writes the save at start, before any quit.
		Assert.True(File.Exists(Path.Combine(first.DataDir, SaveFile)));
		PersistedPlayerData saved = Saved(first);
		Assert.True(saved.firstRun);
		// The defaults, in order: sound and music on, basic graphics and notifications off, social
		// sign-in wanted.
		Assert.Equal(new[] { true, true, false, false, true }, new[] { "soundEffectEnabledOption", "musicEnabledOption", "basicGraphicsEnabledOption", "notificationsEnabledOption", "wantsToSignIntoSocial" }.Select(o => Option(saved, o)));
		Assert.Equal("notyetset", Setting(saved, "gdprConsent"));
		Assert.Equal("no", Setting(saved, "hasViewedProgressTutorial"));
		Assert.Equal(new[] { "orangutan" }, saved.characterUnlocks.Select(c => c.characterHardName));
		Assert.Equal("orangutan", saved.currentlySelectedCharacterHardName);
		persistedPlayerDataController ppdc = Ppdc();
		// The second game copies this file without a quit, so each of these calls must write the
		// save on its own.
		ppdc.addCoins(250);
		ppdc.addCharacterUnlock("toucan", false);
		ppdc.updatePersistedPlayerString("gdprConsent", "accepted");
		ppdc.setPlayerOption("musicEnabledOption", false);

		using var second = Start(null, from: first.DataDir);
		ppdc = Ppdc();
		Assert.Equal(250, ppdc.persistedPlayerData.totalCoinBalance);
		Assert.True(ppdc.isCharacterUnlocked("toucan"));
		// A newly unlocked character gets its default outfit.
		Assert.Equal("toucanDefault", ppdc.getChosenOutfit("toucan"));
		Assert.Equal("accepted", ppdc.getPersistedPlayerStringValue("gdprConsent"));
		Assert.False(Option(ppdc.persistedPlayerData, "musicEnabledOption"));
		// Clearing writes the new default save at once, which the third game copies.
		ppdc.clearPersistentDataAndSaveNew();

		using var third = Start(null, from: second.DataDir);
		ppdc = Ppdc();
		Assert.Equal(0, ppdc.persistedPlayerData.totalCoinBalance);
		Assert.False(ppdc.isCharacterUnlocked("toucan"));
		Assert.True(ppdc.isCharacterUnlocked("orangutan"));
		Assert.Equal("notyetset", ppdc.getPersistedPlayerStringValue("gdprConsent"));
		Assert.True(Option(ppdc.persistedPlayerData, "musicEnabledOption"));
	}
}

/*
 * Tests the scoring scene by driving a Game host: Scoring seeds the persistent object's save and
 * its runtimeVariables in the host's setup callback and opens the scene, while FromMenu opens
 * mainMenu and reaches scoring through a menu button. Each test then advances simulated time with
 * Wait, calls scene methods with game.Do("call object method"), and reads back on-screen text,
 * which objects are active, save fields and the host log. A direct Host.Call that throws
 * HostException is asserted wherever a button must not respond at that moment. Setup always runs
 * before the scene reads the save, and results are only read after a Wait.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scoring scene, reached as the game reaches it: a run (or a menu button) leaves its results and requests in
// runtimeVariables and the save on the persistent object, then loads `scoring`; the screen's buttons are then called.
public class ScoringTests
{
	/// <summary>
	/// Prefix into the middle column container; a column name and child are appended to address one
	/// column's button for a "call" command.
	/// </summary>
	const string Middle = "mainCanvas/mainPanel/middleVerticalLayoutContainer/";
	/// <summary>
	/// No trailing slash: a column number and child are appended, so Choice + "2/singleButton"
	/// names columnContainer2's singleButton.
	/// </summary>
	const string Choice = "mainCanvas/freeGiftChoicePanel/columnContainer";

	/// <summary>
	/// Owns the character and selects it, unless owned is false (the trial cases), then runs the
	/// caller's setup last so it can change anything set here.
	/// </summary>
	static Game Scoring(string character, Action<runtimeVariables, persistedPlayerDataController> setup, bool owned = true, string scene = "scoring")
	{
		return new Game(scene, dir =>
		{
			Scenes.EnsureAudio();
			var data = Game.KeptPersistentObject();
			// Marks the progress tutorial as already viewed for every test built on this helper.
			data.updatePersistedPlayerString("hasViewedProgressTutorial", "yes");
			if (owned) data.addCharacterUnlock(character, false);
			data.persistedPlayerData.currentlySelectedCharacterHardName = character;
			// Both arguments come from the one persistent object, so changes to either land in the
			// same save the scene reads.
			setup(data.GetComponent<runtimeVariables>(), data);
		});
	}

	// The main menu's buttons that send the player to scoring for a reward, then back (the ad's, shown only when
	// debugging, by the test's own call).
	static Game FromMenu(string buttons, Action<persistedPlayerDataController> setup)
	{
		// Always starts as an owned, selected orangutan on mainMenu; the runtimeVariables argument
		// is dropped because no run took place.
		Game game = Scoring("orangutan", (rv, data) => setup(data), scene: "mainMenu");
		game.Wait(0.5f);
		// The ad button is called directly; every other name goes through StartTests.Click, which
		// the tutorial test also gives two space-separated names.
		if (buttons == "watchAnAdClick") StartTests.Press(game, m => m.watchAnAdClick());
		else StartTests.Click(game, buttons);
		// Fails the test at once if the button did not load scoring.
		Assert.Equal("scoring", game.LastScene());
		return game;
	}

	static Game PrizeMachine(int coins, Action<persistedPlayerDataController> setup)
	{
		// The balance is set before the caller's setup, so a caller could still override it.
		return FromMenu("prizeMachineClick", data => { data.persistedPlayerData.totalCoinBalance = coins; setup(data); });
	}

	// The gift opened once already, so its timer runs and the other columns may show.
	static void GiftOpened(persistedPlayerDataController data)
	{
		// Clearing the first-time flag before updateFreeGiftWaitTime makes the gift look opened
		// with a running wait.
		data.persistedPlayerData.firstTimeOpeningGift = false;
		data.updateFreeGiftWaitTime();
	}

	// Every column shown in the last round, but one, left out for twenty rounds: that one must show now.
	static void Overdue(persistedPlayerDataController data, string column)
	{
		GiftOpened(data);
		// A second owned character, as the prize machine test expects.
		data.addCharacterUnlock("toucan", false);
		// With twenty calculations to date, the target column was last shown twenty rounds ago (at
		// 0) and every other column one round ago (at 19).
		data.persistedPlayerData.timesScoringColumnsGeneratedToDate = 20;
		foreach (scoreScreenColumn c in ropeGameConstants.scoreScreenColumns)
			data.persistedPlayerData.scoreScreenColumnViewDatas.Add(new scoreScreenColumnViewData(c.ID) { timesShown = 1, lastShownAtWhichColumnCalculation = c.ID == column ? 0 : 19 });
	}

	static PersistedPlayerData Save(Game game) { return game.Find("PersistentGameObject(Clone)").GetComponent<persistedPlayerDataController>().persistedPlayerData; }
	/// <summary>
	/// Null when the character is not owned, which the trial case relies on with its
	/// null-conditional read.
	/// </summary>
	static characterUnlock Unlock(Game game, string character) { return Save(game).characterUnlocks.Find(c => c.characterHardName == character); }
	/// <summary>
	/// A name without a slash is found directly; otherwise the first segment is found and the rest
	/// resolved as a child path, e.g. Choice + "1/watchAdButton" finds mainCanvas, then
	/// freeGiftChoicePanel/columnContainer1/watchAdButton.
	/// </summary>
	static GameObject At(Game game, string path) { int i = path.IndexOf('/'); return i < 0 ? game.Find(path) : game.Find(path.Substring(0, i)).transform.Find(path.Substring(i + 1)).gameObject; }
	/// <summary>
	/// Uses activeInHierarchy, so an object under a hidden panel counts as not shown.
	/// </summary>
	static bool Shown(Game game, string name) { return At(game, name).activeInHierarchy; }
	/// <summary>
	/// Keeps only direct children: the container itself is returned by GetComponentsInChildren but
	/// its parent has another name.
	/// </summary>
	static string[] Columns(Game game) { return game.Find("middleVerticalLayoutContainer").GetComponentsInChildren<Transform>().Where(t => t.parent.name == "middleVerticalLayoutContainer").Select(t => t.name).ToArray(); }

	[Fact]
	public void ARunsScoreStarsAndCoinsAreShownAndSaved()
	{
		// One new star pays 140, so the 40 coins collected become 180; the 75 seconds go to total
		// time played.
		using var game = Scoring("cow", (rv, data) => { rv.currentGameDistanceTravelled = 2300f; rv.currentGameCoinsCollected = 40; rv.currentGameElapsedTime = 75f; });
		game.Wait(8f);
		Assert.Equal("2300m", game.Text("bigScoreTextTP"));
		Assert.Equal(2300f, Unlock(game, "cow").topScore);
		Assert.Equal(1, Save(game).totalStarsUnlocked);
		Assert.Equal(40 + 140, Save(game).totalCoinBalance);
		Assert.Equal(75f, Save(game).totalTimePlayed);
		Assert.Equal("1/45", game.Text("totalStarDisplayText"));
		Assert.Equal("180", game.Text("totalCoinDisplayText"));
		// The next target and the second of three target stars are shown for a one-star run.
		Assert.Equal("2600m", game.Text("targetScoreText"));
		Assert.True(Shown(game, "targetScoreStar2") && !Shown(game, "targetScoreStar3"));
		Assert.True(Shown(game, "freeGiftColumnContainer"));
		Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]"));
	}

	[Theory]
	[InlineData("cow", 1999f, 0, 0, "1999m")]
	[InlineData("cow", 2000f, 0, 1, "2000m")]
	[InlineData("cow", 7000f, 0, 3, "7000m")]
	[InlineData("cow", 2700f, 1, 2, "2700m")]
	[InlineData("orangutan", 541f, 0, 0, "09:01.00")]
	[InlineData("orangutan", 540f, 0, 1, "09:00.00")]
	[InlineData("orangutan", 50f, 0, 3, "00:50.00")]
	[InlineData("orangutan", 90f, 1, 2, "01:30.00")]
	[InlineData("tiger", 8f, 0, 2, "8")]
	[InlineData("diver", 50f, 0, 2, "03:10.00")]
	public void StarsAreEarnedAgainstTheCharactersTargetsAndOnlyNewOnesPay(string character, float score, int held, int stars, string shown)
	{
		// All three measures get the same value, so each character reads its own: distance for
		// cow, elapsed time for orangutan, ropes thrown for tiger.
		using var game = Scoring(character, (rv, data) =>
		{
			rv.currentGameDistanceTravelled = score;
			rv.currentGameElapsedTime = score;
			rv.currentGameRopesThrown = (int)score;
			characterUnlock unlock = data.getCharacterUnlock(character);
			// The chained assignment makes the character's stars and the save's total agree before
			// the run.
			unlock.starsUnlocked = data.persistedPlayerData.totalStarsUnlocked = held;
			// Held stars come with a top score, as an earlier run would have left.
			if (held > 0) unlock.topScore = character == "cow" ? 2100f : 500f;
		});
		game.Wait(8f);
		Assert.Equal(shown, game.Text("bigScoreTextTP"));
		Assert.Equal(stars, Unlock(game, character).starsUnlocked);
		Assert.Equal(stars, Save(game).totalStarsUnlocked);
		// Only newly earned stars pay, e.g. cow at 2700 holding one star ends with two: (2 - 1) *
		// 140 = 140 coins.
		Assert.Equal((stars - held) * 140, Save(game).totalCoinBalance);
	}

	[Theory]
	[InlineData("orangutan", true, false, false)]
	[InlineData("toucan", false, true, false)]
	[InlineData("cow", true, false, true)]
	public void ARunEndedByHandOrOnTrialRecordsNoScoreButADistanceDoes(string character, bool byHand, bool trial, bool recorded)
	{
		// A run ended by hand, or played on trial, records no stars or top score; elapsed time is
		// still added and the trial flag is cleared either way.
		using var game = Scoring(character, (rv, data) =>
		{
			rv.currentGameEndedRunManually = byHand;
			data.persistedPlayerData.currentCharacterOnTrial = trial;
			rv.currentGameElapsedTime = 45f;
			rv.currentGameDistanceTravelled = 2300f;
			rv.currentGameCoinsCollected = 10;
		}, owned: !trial);
		game.Wait(8f);
		Assert.Equal(recorded, Save(game).totalStarsUnlocked > 0);
		Assert.Equal(recorded, (Unlock(game, character)?.topScore ?? 0f) > 0f);
		Assert.Equal(45f, Save(game).totalTimePlayed);
		Assert.False(Save(game).currentCharacterOnTrial);
	}

	[Fact]
	public void AnAchievementUnlocksOnceAndQueuesItsTrophyScreen()
	{
		// Toucan's stars from a 45-second run unlock the achievement, which also grants the
		// trophy.
		using var game = Scoring("toucan", (rv, data) => rv.currentGameElapsedTime = 45f);
		game.Wait(8f);
		Assert.Contains("toucan2StarsUnlocksTopLeftMysteryAchievement", Save(game).achievementUnlockHardNames);
		Assert.Contains("topLeftMystery", Save(game).trophyUnlocks);
		Assert.True(Shown(game, "unlockTrophyStage") && Shown(game, "topLeftMystery(Clone)"));
		// Agreeing closes the trophy screen; the single name afterwards shows the achievement was
		// not recorded twice.
		game.Do("call scoringSceneObject agreeButtonClick");
		game.Wait(1f);
		Assert.True(Shown(game, "mainPanel"));
		Assert.Single(Save(game).achievementUnlockHardNames);
		Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]"));
	}

	[Theory]
	[InlineData(9, "", "bland", true)]
	[InlineData(8, "", "bland", false)]
	[InlineData(0, "keaFeather", "kea", true)]
	[InlineData(0, "boomerang", "kea", false)]
	public void AnAchievementTriggersPastItsValueOrWithItsPrerequisiteTrophies(int starsHeld, string trophy, string character, bool unlocked)
	{
		using var game = Scoring("orangutan", (rv, data) =>
		{
			// 540 seconds earns orangutan one star, so 9 held becomes 10, enough for bland, while
			// 8 becomes only 9.
			rv.currentGameElapsedTime = 540f;
			data.persistedPlayerData.totalStarsUnlocked = starsHeld;
			// Kea needs the keaFeather trophy; another trophy does not count.
			if (trophy != "") data.addTrophyUnlock(trophy);
		});
		game.Wait(8f);
		Assert.Equal(unlocked, Unlock(game, character) != null);
		// Only the bland unlock queues its app store achievement.
		Assert.Equal(unlocked && character == "bland", Save(game).queuedAppStoreAchievementUnlocks.Contains("getMoreThan9StarsOverallForBlandCharUnlock"));
		if (unlocked) Assert.True(Shown(game, "unlockCharacterOrOutfitStage") && Shown(game, character + "Default(Clone)"));
	}

	[Fact]
	public void TheOffersShownFollowTheirRulesAndAreCounted()
	{
		// A save that never opened the gift gets the gift column alone.
		using (var first = Scoring("orangutan", (rv, data) => rv.currentGameElapsedTime = 600f))
		{
			first.Wait(8f);
			Assert.Equal(new[] { "freeGiftColumnContainer" }, Columns(first));
		}
		// 999 coins sits one coin under the prize machine's 1000 price shown below, so its button
		// is disabled.
		using var game = Scoring("orangutan", (rv, data) => { rv.currentGameElapsedTime = 600f; rv.currentGameCoinsCollected = 999; GiftOpened(data); data.addCharacterUnlock("toucan", false); });
		game.Wait(8f);
		// Sorted because only which columns show is checked, not their order.
		Assert.Equal(new[] { "prizeMachineColumnContainer", "watchAnAdColumnContainer" }, Columns(game).OrderBy(n => n));
		Assert.Equal(1, Save(game).scoreScreenColumnViewDatas.Find(c => c.scoreScreenColumnID == "watchAnAd").timesShown);
		Assert.False(game.Find("prizeMachineButton").GetComponent<Button>().interactable);
		Assert.Equal("1000 <sprite=0>", game.Text("prizeMachineInactiveText"));
		game.Do("call scoringSceneObject show1ColumnLayout");
		// The layout button swap still leaves the prize machine refusing a direct call.
		Assert.Throws<HostException>(() => Host.Call("scoringSceneObject", "scoringScreenPrizeMachineClick", null));
		Assert.True(Shown(game, "oneColumnLayoutButton") && !Shown(game, "threeColumnLayoutButton"));
		Assert.True(Shown(game, "mainPanel"));
		// After the ad and agreeing, the use-coin button is expected to be pressable.
		game.Do("call scoringSceneObject watchAnAdColumnClick");
		game.Wait(2f);
		game.Do("call scoringSceneObject agreeButtonClick", "call scoringSceneObject scoringScreenPrizeMachineClick");
		game.Wait(1f);
		Assert.True(Shown(game, "prizeMachineStage") && game.Find("useCoinButton").GetComponent<Button>().interactable);
	}

	[Theory]
	[InlineData("likeUs", "[open url] https://www.facebook.com/ExampleGamePage")]
	[InlineData("rateUs", "[open url] market://details?id=com.examplestudio.ropegame")]
	[InlineData("piggyBank", "buying product char_")]
	[InlineData("buyCharacter", "buying product char_")]
	[InlineData("salamiSelectionCharacters", "buying product char_")]
	[InlineData("salamiSelectionOutfits", "current ad request scenario: scoringSceneOutfitUnlockAdRequest")]
	[InlineData("buyCharacterAfterTrial", "buying product char_")]
	public void AnOfferDoesItsThingWhenClicked(string column, string expected)
	{
		// The two columns that open a page are clicked on the scoring object with a 40-second run;
		// the others use 170 seconds.
		bool win = column == "likeUs" || column == "rateUs";
		using var game = Scoring(column == "buyCharacterAfterTrial" ? "eagle" : "toucan", (rv, data) =>
		{
			// Overdue forces the column under test to appear.
			Overdue(data, column);
			data.getCharacterUnlock("toucan").topScore = 100f;
			rv.currentGameElapsedTime = win ? 40f : 170f;
			data.persistedPlayerData.totalTimePlayed = 7000f;
			data.persistedPlayerData.currentCharacterOnTrial = column == "buyCharacterAfterTrial";
		}, owned: column != "buyCharacterAfterTrial");
		game.Wait(8f);
		if (win)
		{
			game.Do("call scoringSceneObject " + column + "Click");
			game.Wait(2f);
			// Clicking marks the column disabled in the save.
			Assert.True(Save(game).scoreScreenColumnViewDatas.Find(c => c.scoreScreenColumnID == column).disabled);
		}
		else
		{
			// Every other offer is answered through the first character-or-outfit column's button.
			game.Do("call " + Middle + "characterOrOutfitColumnContainer1/singleButton characterOrOutfitButtonClick");
			game.Wait(2f);
		}
		Assert.Contains(game.Log, l => l.Contains(expected));
		if (expected == "buying product char_")
		{
			// Purchases end in the failure modal with its alternate text.
			Assert.True(Shown(game, "modalCanvasInternetFailure") && Shown(game, "modalAlternateText"));
			Assert.Contains("Purchase Failed", game.Text("modalAlternateText"));
		}
		// The outfit ad path grants outfit unlocks and shows the unlock screen.
		if (column == "salamiSelectionOutfits") Assert.True(Save(game).outfitUnlocks.Count == 4 && Shown(game, "unlockCharacterOrOutfitStage"));
	}

	[Fact]
	public void AFinishedRunsScreenshotIsSharedFromItsColumnAndTheTray()
	{
		using var game = MainSceneTests.Run(save: data => { Overdue(data, "Share"); data.updatePersistedPlayerString("hasViewedProgressTutorial", "yes"); });
		// Moves the character, waits, then triggers the finish so the run ends and scoring loads.
		game.Do("move CharacterRoot 230 8 0", "wait 0.2", "collide finish");
		game.Wait(20f);
		// Dismisses the first unlock screen so the columns can be read.
		game.Do("call scoringSceneObject agreeButtonClick");
		game.Wait(2f);
		Assert.Contains("shareColumnContainer", Columns(game));
		Assert.True(game.Find("trayShareButton").GetComponent<Button>().interactable);
		game.Do("call scoringSceneObject shareFromScoringTrayButtonClick", "wait 2", "call scoringSceneObject shareColumnClick", "wait 2");
		// One image per share path: the tray and the column.
		Assert.Equal(2, game.Log.Count(l => l.StartsWith("[share] image QuaviDexScreen.png")));
	}

	[Fact]
	public void UnlockScreensShowOneAtATimeHighScoreFirst()
	{
		using var game = Scoring("orangutan", (rv, data) =>
		{
			characterUnlock unlock = data.getCharacterUnlock("orangutan");
			// Three stars already held and a 50-second top score, so a 45-second run is a new high
			// score that earns no new star.
			unlock.starsUnlocked = data.persistedPlayerData.totalStarsUnlocked = 3;
			unlock.topScore = 50f;
			rv.currentGameElapsedTime = 45f;
			// The mystery item adds the trophy screen after the high score screen.
			rv.currentGameCharactersMysteryItemCollected = true;
		});
		game.Wait(8f);
		Assert.True(Shown(game, "highScoreStage"));
		// The back button is disabled on the first unlock screen and enabled on the next.
		Assert.False(game.Find("unlockPanelBackButton").GetComponent<Button>().interactable);
		Assert.Equal(20, Save(game).totalCoinBalance);
		game.Do("call scoringSceneObject shareFromUnlockScreenClick", "wait 0.1");
		Assert.Contains(game.Log, l => l.StartsWith("[share] screenshot") && l.Contains("New High Score!"));
		game.Do("call scoringSceneObject agreeButtonClick");
		game.Wait(1f);
		Assert.True(Shown(game, "unlockTrophyStage") && Shown(game, "goldenBanana(Clone)"));
		Assert.True(game.Find("unlockPanelBackButton").GetComponent<Button>().interactable);
		game.Do("call scoringSceneObject unlockPanelBackButtonClick");
		Assert.True(Shown(game, "mainPanel"));
		Assert.Equal(45f, Unlock(game, "orangutan").topScore);
	}

	[Fact]
	public void APrizeMachineGoSpendsThePriceAndUnlocksACharacter()
	{
		using var game = PrizeMachine(1200, data => { });
		game.Wait(1f);
		Assert.True(Shown(game, "prizeMachineStage") && game.Find("useCoinButton").GetComponent<Button>().interactable);
		game.Do("call scoringSceneObject useCoinButtonClick");
		// One go costs 1000, leaving 200 of the 1200.
		Assert.Equal(200, Save(game).totalCoinBalance);
		Assert.Equal("200", game.Text("totalCoinDisplayText"));
		game.Wait(8f);
		Assert.NotNull(Unlock(game, "toucan"));
		Assert.True(Shown(game, "unlockCharacterOrOutfitStage") && Shown(game, "toucanDefault(Clone)"));
		Assert.True(Shown(game, "playButton") && Shown(game, "useCoinButton"));
		// A second go is refused while the unlock screen shows.
		Assert.Throws<HostException>(() => Host.Call("scoringSceneObject", "useCoinButtonClick", null));
		// The starting orangutan plus the won toucan.
		Assert.Equal(2, Save(game).characterUnlocks.Count);
		game.Do("call scoringSceneObject playButtonClick");
		Assert.Equal("toucan", Save(game).currentlySelectedCharacterHardName);
		Assert.Equal("loading", game.LastScene());
	}

	[Theory]
	[InlineData(5, 2, true)]
	[InlineData(13, 0, false)]
	public void ThePrizeMachinesChanceOfANewCharacterGrowsWithEachGoThatGaveNone(int held, int goesWithoutNew, bool newOne)
	{
		// Held characters are taken from the front of this list.
		string[] earnable = { "orangutan", "toucan", "toothpaste", "diver", "robot", "astronaut", "penguin", "tiger", "sweet", "eightBall", "eagle", "hiker", "eighties" };
		using var game = PrizeMachine(1000, data =>
		{
			foreach (string c in earnable.Take(held)) data.addCharacterUnlock(c, false);
			// Stamps the last unlock time before the goes-without-new counter is set.
			data.updatelastCharacterUnlockTimestamp();
			data.persistedPlayerData.consecutiveTimesUsedPrizeMachineWithoutNewCharacter = goesWithoutNew;
		});
		game.Wait(1f);
		game.Do("call scoringSceneObject useCoinButtonClick");
		game.Wait(8f);
		Assert.Equal(newOne ? held + 1 : held, Save(game).characterUnlocks.Count);
		// A new character resets the counter; holding all 13 leaves none to win, so 0 becomes 1.
		Assert.Equal(newOne ? 0 : goesWithoutNew + 1, Save(game).consecutiveTimesUsedPrizeMachineWithoutNewCharacter);
		Assert.Equal(0, Save(game).totalCoinBalance);
	}

	[Fact]
	public void TheMenusAdRewardsCoinsAndTheUnlockScreensAdMore()
	{
		using var game = FromMenu("watchAnAdClick", data => { });
		game.Wait(1f);
		Assert.True(Shown(game, "unlockCoinsStage") && Shown(game, "watchAdButton"));
		// The menu's ad pays 160; the unlock screen's ad pays another 160 for 320, and each ad is
		// counted.
		Assert.Equal(160, Save(game).totalCoinBalance);
		game.Do("call scoringSceneObject watchAnAdButtonUnlockScreenButtonClick");
		game.Wait(2f);
		Assert.Equal(320, Save(game).totalCoinBalance);
		Assert.Equal(2, Save(game).numAdsWatched);
		game.Do("call scoringSceneObject agreeButtonClick");
		// Agreeing returns to the scene that sent the player, here mainMenu.
		Assert.Equal("mainMenu", game.LastScene());
	}

	[Fact]
	public void TheFirstGiftOpensAtOnceAndItsWaitStarts()
	{
		// The first gift opens straight from its column.
		using var game = Scoring("orangutan", (rv, data) => rv.currentGameElapsedTime = 600f);
		game.Wait(8f);
		game.Do("call scoringSceneObject scoringScreenFreeGiftClick");
		game.Wait(1f);
		Assert.True(Shown(game, "giftBoxStage") && Shown(game, "giftBoxUnlockButton"));
		game.Do("call scoringSceneObject giftBoxUnlockButtonClick");
		game.Wait(2f);
		Assert.True(Shown(game, "unlockCoinsStage"));
		Assert.InRange(Save(game).totalCoinBalance, 1000, 1030);
		Assert.False(Save(game).firstTimeOpeningGift);
		// Opening starts the first wait, so the gift is unavailable and its column gives way to
		// the prize machine.
		Assert.Equal(1, Save(game).freeGiftTimeIteration);
		Assert.False(game.Find("PersistentGameObject(Clone)").GetComponent<persistedPlayerDataController>().freeGiftIsAvailable());
		game.Do("call scoringSceneObject agreeButtonClick");
		Assert.Equal(new[] { "prizeMachineColumnContainer" }, Columns(game));
		Assert.True(game.Find("prizeMachineButton").GetComponent<Button>().interactable);
	}

	[Fact]
	public void AGiftBoxPickGivesCoinsThenAnAdGivesASecondAndTheOthersShowWhatTheyHeld()
	{
		using var game = FromMenu("freeGiftClick", data => data.persistedPlayerData.firstTimeOpeningGift = false);
		game.Wait(1f);
		Assert.Equal("Daily Reward!", game.Text("freeGiftChoiceTitle"));
		// Picks the second of the three boxes.
		game.Do("call " + Choice + "2/singleButton giftBoxOptionPress");
		game.Wait(1f);
		game.Do("call scoringSceneObject giftBoxUnlockButtonClick");
		game.Wait(2f);
		int first = Save(game).totalCoinBalance;
		Assert.InRange(first, 1000, 1030);
		game.Do("call scoringSceneObject agreeButtonClick");
		// After the first pick the panel offers an ad-supported second pick.
		Assert.Equal("Earn More!", game.Text("freeGiftChoiceTitle"));
		Assert.True(Shown(game, Choice + "2/chestCompartmented") && Shown(game, Choice + "1/watchAdButton"));
		game.Do("call " + Choice + "1/watchAdButton giftBoxOptionPressAdSupported");
		game.Wait(1f);
		game.Do("call scoringSceneObject giftBoxUnlockButtonClick");
		game.Wait(2f);
		// The ad pick adds coins but does not advance the gift's wait iteration.
		Assert.InRange(Save(game).totalCoinBalance - first, 130, 2060);
		Assert.Equal(1, Save(game).freeGiftTimeIteration);
		game.Do("call scoringSceneObject agreeButtonClick");
		// Only the box never picked is greyed and shows what it held.
		Assert.True(Shown(game, Choice + "3/greyedGiftBox") && Shown(game, Choice + "3/whatCoinsYouMissed"));
		Assert.False(Shown(game, Choice + "1/greyedGiftBox") || Shown(game, Choice + "2/greyedGiftBox"));
		int total = Save(game).totalCoinBalance;
		foreach (string box in new[] { "3/greyedGiftBox", "2/singleButton" })
			Assert.Throws<HostException>(() => Host.Call(Choice + box, "giftBoxOptionPress", null));
		game.Wait(2f);
		Assert.Equal(total, Save(game).totalCoinBalance);
		Assert.True(Shown(game, "freeGiftChoicePanel"));
		game.Do("call scoringSceneObject freeGiftChoicePanelBackButtonClick");
		Assert.Equal("mainMenu", game.LastScene());
	}

	[Fact]
	public void TheProgressTutorialShowsItsThreePanelsThenGoesBackSavedAsViewed()
	{
		// Two clicks: the left menu, then the tutorial button.
		using var game = FromMenu("showLeftMenu openScoringProgressTutorial", data => { });
		game.Wait(1f);
		Assert.True(Shown(game, "progressTutorialPanelFirstPanel"));
		game.Do("call scoringSceneObject showProgressTutorialSecondPanel");
		Assert.True(Shown(game, "progressTutorialPanelSecondPanel") && !Shown(game, "progressTutorialPanelFirstPanel"));
		game.Do("call scoringSceneObject showProgressTutorialThirdPanel");
		Assert.True(Shown(game, "progressTutorialPanelThirdPanel"));
		game.Do("call scoringSceneObject finishedReadingProgressTutorial");
		// Finishing saves the tutorial as viewed and returns to mainMenu.
		Assert.Equal("yes", game.Find("PersistentGameObject(Clone)").GetComponent<persistedPlayerDataController>().getPersistedPlayerStringValue("hasViewedProgressTutorial"));
		Assert.Equal("mainMenu", game.LastScene());
	}

	[Theory]
	[InlineData("loadMainGameSceneClick", "loading")]
	[InlineData("loadMainMenuSceneClick", "mainMenu")]
	[InlineData("characterSelectButtonClick", "characterOutfitTrophySelect")]
	public void LeavingGoesToTheSceneAsked(string button, string scene)
	{
		using var game = Scoring("cow", (rv, data) => rv.currentGameDistanceTravelled = 100f);
		game.Wait(8f);
		game.Do("call scoringSceneObject " + button);
		Assert.Equal(scene, game.LastScene());
	}

	[Fact]
	public void LeaderboardsAskPlayGamesAndShowTheInternetFailure()
	{
		using var game = Scoring("cow", (rv, data) => rv.currentGameDistanceTravelled = 100f);
		game.Wait(8f);
		// Sign-in fails, so the internet failure modal shows its question text and the failure is
		// logged.
		game.Do("call scoringSceneObject leaderboardsButtonClick");
		Assert.True(Shown(game, "modalCanvasInternetFailure") && Shown(game, "modalQuestionText"));
		Assert.Contains("Sign-in failed...", game.Log);
	}
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static characterOutfitTrophySelectScreenState;

public class CharacterSelectTests
{
	const string Screen = "characterOutfitTrophySelectSceneObject";

	// The screen as the main menu opens it: the persistent object with its save, and the screen asked for.
	static Game Open(characterOutfitTrophySelectScreenState screen, Action<persistedPlayerDataController> save = null)
	{
		var game = new Game("characterOutfitTrophySelect", dir =>
		{
			var data = Game.KeptPersistentObject();
			data.GetComponent<runtimeVariables>().characterOutfitTrophySelectSelectedScreen = screen;
			save?.Invoke(data);
			data.fileSave();
		});
		game.Wait(4f);
		return game;
	}

	static void Do(Game game, string method, float wait = 0.5f)
	{
		game.Do("call " + Screen + " " + method);
		game.Wait(wait);
	}

	static bool Active(Game game, string name) { return game.Find(name).activeInHierarchy; }

	static void CameraAt(Game game, float x) { Assert.InRange(game.Find("MainCamera").transform.position.x, x - 0.2f, x + 0.2f); }

	static string Shader(Game game, string holder, string name)
	{
		return game.Find(holder).transform.Find(name).gameObject.GetComponentInChildren<MeshRenderer>().material.shader?.name;
	}

	static PersistedPlayerData Saved(Game game)
	{
		using var file = File.OpenRead(Path.Combine(game.DataDir, "PersistedPlayerData.dat"));
		#pragma warning disable SYSLIB0011
		return (PersistedPlayerData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
	}

	static void NoErrorsFromTheScreen(Game game)
	{
		Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]") && l.Contains("characterOutfitTrophySelect"));
	}

	[Fact]
	public void BrowsesThePlayableCharactersInARowWithTheirRopesNamesStarsAndScoringType()
	{
		using var game = Open(CharacterBrowse, d => d.updateCharacterUnlockScoreAndStarsAndGlobalTotalStarsUnlocked("orangutan", 40, 2));
		Transform row = game.Find("charactersHolder").transform;
		Assert.Equal(ropeGameConstants.playableCharacterHardNames.Except(new[] { "kea", "bushman", "vaporwave" }), row.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new Vector3(15, 0, 0), row.Find("toucan").position);
		GameObject orangutan = row.Find("orangutan").gameObject;
		var rope = orangutan.transform.Find("anchorCube(Clone)").GetComponent<NPCRope>();
		Assert.Equal(orangutan.findDeepChildWithTag("LeftArmRopeConnectPoint"), rope.NPCLeftArmRopeConnectPoint);
		Assert.Equal(orangutan.GetComponent<CharacterInformationScript>().ropeColor, rope.GetComponent<LineRenderer>().startColor);

		Assert.Equal("Orangutan <sprite=3>", game.Text("Title"));
		Assert.Equal(new[] { "decoratedStar", "decoratedStar", "greyStar" }, new[] { "star1", "star2", "star3" }.Select(s => game.Find(s).GetComponent<Image>().sprite.name));
		Assert.Equal("0:50", game.Text("scoreText"));
		CameraAt(game, 10);
		Assert.Equal(-10f, orangutan.transform.position.z);

		Do(game, "nextButtonClick", 1f);
		Assert.Equal("Toucan", game.Text("Title"));
		CameraAt(game, 15);
		Assert.Equal(0f, orangutan.transform.position.z);
		Assert.Equal("Custom/grayscaleShaderTR", Shader(game, "charactersHolder", "toucan"));
		Assert.True(Active(game, "prizeMachineCapsule"));
		Assert.True(Active(game, "buyCharacterButton"));
		Assert.Equal("$0.99", game.Text("buyCharacterButtonText"));
		NoErrorsFromTheScreen(game);
	}

	[Fact]
	public void ChoosingAnUnlockedCharacterSavesItButALockedOneCanOnlyBeBoughtUnpaid()
	{
		using var game = Open(CharacterBrowse, d =>
		{
			d.addCharacterUnlock("toucan", false);
			d.persistedPlayerData.haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince = true;
		});
		Assert.False(Saved(game).haveUnlockedCharacterAndNotViewedCharScreenOrPlayedThemSince);

		Do(game, "nextButtonClick");
		Do(game, "nextButtonClick");
		Assert.Equal("Robot", game.Text("Title"));
		Do(game, "shareFromCotScreenClick");
		Assert.Throws<HostException>(() => Host.Call(Screen, "moveToOutfits", null));
		Do(game, "buyCharacterButtonClick");
		Assert.Contains("[purchase] char_robot declined: no billing here", game.Log);
		Assert.True(Active(game, "modalCanvasInternetFailure"));
		Assert.Equal("Purchase Failed: Payment Declined.", game.Text("modalAlternateText"));
		Assert.False(Saved(game).characterUnlocks.Exists(c => c.characterHardName == "robot"));

		Do(game, "prevButtonClick");
		Assert.StartsWith("Toucan", game.Text("Title"));
		Assert.True(Active(game, "chooseCharacterButton"));
		Do(game, "moveToOutfits", 1f);
		Do(game, "choosecotObjectClick", 0);
		Assert.Equal("toucan", Saved(game).currentlySelectedCharacterHardName);
		Assert.Equal("[scene] loading", game.Log.Last(l => l.StartsWith("[scene]")));
	}

	[Fact]
	public void OutfitsOfTheCharacterStandInARowAndTheChosenOneIsSaved()
	{
		using var game = Open(CharacterBrowse);
		Do(game, "moveToOutfits", 1f);
		Assert.Equal(new[] { "orangutanDefault", "orangutanBusinessSuit", "orangutanRainbowHat", "orangutanFrogSuit" }, game.Find("outfitsHolder").transform.Cast<Transform>().Select(t => t.name));
		Assert.Equal("Default", game.Text("Title"));

		Do(game, "nextButtonClick");
		Do(game, "nextButtonClick");
		Assert.Equal("Rainbow Hat", game.Text("Title"));
		Do(game, "shareFromCotScreenClick");
		Assert.False(Active(game, "chooseOutfitButton"));
		Assert.True(Active(game, "watchAdToUnlockOutfitButton"));
		Assert.Equal("Custom/grayscaleShaderTR", Shader(game, "outfitsHolder", "orangutanRainbowHat"));

		Do(game, "prevButtonClick");
		Assert.True(Active(game, "chooseOutfitButton"));
		Do(game, "choosecotObjectClick", 0);
		PersistedPlayerData saved = Saved(game);
		Assert.Equal("orangutanBusinessSuit", saved.chosenOutfits.Find(p => p.Key == "orangutan").Value);
		Assert.Equal("orangutan", saved.currentlySelectedCharacterHardName);
		Assert.Equal("[scene] loading", game.Log.Last(l => l.StartsWith("[scene]")));
	}

	[Fact]
	public void ALockedOutfitIsUnlockedByAnAdOnTheScoringScreenOrOffersAnUnpaidBuy()
	{
		using var game = Open(CharacterBrowse, d =>
		{
			d.addCharacterUnlock("penguin", false);
			d.persistedPlayerData.currentlySelectedCharacterHardName = "penguin";
		});
		Do(game, "moveToOutfits", 1f);
		Do(game, "nextButtonClick");
		Do(game, "nextButtonClick");
		Do(game, "nextButtonClick");
		Assert.Equal("Killer Whale", game.Text("Title"));
		Assert.False(Active(game, "watchAdToUnlockOutfitButton"));
		Assert.Equal("$0.99", game.Text("buyOutfitButtonText"));
		Do(game, "buyOutfitButtonClick");
		Assert.Contains("[purchase] outf_penguinkillerwhale declined: no billing here", game.Log);
		Assert.Equal("Purchase Failed: Payment Declined.", game.Text("modalAlternateText"));

		Do(game, "prevButtonClick");
		Assert.True(Active(game, "watchAdToUnlockOutfitButton"));
		game.Do("call " + Screen + " watchAdToUnlockOutfitClick");
		for (int i = 0; i < 10 && !game.Logged("[scene] scoring"); i++) game.Wait(1 / 30f);
		Assert.Contains("[ads] rewarded video shown and watched to the end", game.Log);
		// as the scoring scene loads, before its script starts and takes the unlock to show
		Assert.Equal("[scene] scoring", game.Log.Last(l => l.StartsWith("[scene]")));
		var vars = GameObject.FindWithTag("PersistentGameObject").GetComponent<runtimeVariables>();
		Assert.Equal(unlockPrizeMachineOrGiftPanelState.outfitUnlock, vars.priorityUnlockScreen.unlockPrizeMachineOrGiftPanelState);
		Assert.Equal("penguinGlasses", vars.priorityUnlockScreen.relevantString);
		Assert.True(vars.unlockCalledFromElsewhereNotThroughScoringCurrentGame);
		Assert.Equal("characterOutfitTrophySelect", vars.sceneToReturnTo);
	}

	[Fact]
	public void TheTrophyCabinetShowsEveryTrophyUnlockedOnesAsThemselves()
	{
		using var game = Open(TrophyBrowse, d => d.addTrophyUnlock("saturn"));
		Assert.Equal(ropeGameConstants.trophyHardNames, game.Find("trophiesHolder").transform.Cast<Transform>().Select(t => t.name));
		Assert.False(Active(game, "chooseCharacterButton"));
		Assert.False(Active(game, "leaderboardButton"));
		Assert.Equal("1/13", game.Text("unlockedCharsNumber"));
		Assert.Equal("Saturn", game.Text("Title"));
		Assert.Null(Shader(game, "trophiesHolder", "saturn"));
		Assert.True(Active(game, "trophyShortDescription"));
		Assert.Equal("Get a star with the Astronaut", game.Text("trophyShortDescription"));

		Do(game, "nextButtonClick");
		Assert.Equal("Floppy Disk", game.Text("Title"));
		Assert.Equal("Custom/grayscaleShaderTR", Shader(game, "trophiesHolder", "floppyDisk"));
		Assert.False(Active(game, "trophyShortDescription"));
		Do(game, "nextButtonClick");
		Do(game, "nextButtonClick");
		Assert.Equal("????", game.Text("Title"));
		Assert.Equal("Custom/blackShaderTR", Shader(game, "trophiesHolder", "keaFeather"));
		NoErrorsFromTheScreen(game);
	}

	[Fact]
	public void BackShareLeaderboardsScoringTypesAndNoDebugButton()
	{
		using var game = Open(CharacterBrowse);
		Assert.Throws<HostException>(() => Host.Call(Screen, "debugUnlockButtonClick", null));

		Do(game, "shareFromCotScreenClick");
		Assert.Contains("[share] screenshot QuaviDex1SS.png: Orangutan #SwingSkills https://rope-game.example ", game.Log);
		Assert.False(Active(game, "logoForScreenShot"));
		Assert.True(Active(game, "chooseCharacterButton"));

		Do(game, "leaderboardsButtonClick");
		Assert.Contains("[play games] sign-in failed: no sign-in service here", game.Log);
		Assert.False(Active(game, "modalCanvasConnectingToInternet"));
		Assert.True(Active(game, "modalCanvasInternetFailure"));
		Assert.True(Active(game, "modalQuestionText"));
		game.Do("call modalCanvasInternetFailure closeModal");

		Do(game, "showModalCanvasCharacterScoringTypes");
		Assert.True(Active(game, "modalCanvasCharacterScoringTypes"));
		game.Do("call modalCanvasCharacterScoringTypes closeModal");
		Assert.False(Active(game, "modalCanvasCharacterScoringTypes"));

		Do(game, "moveToOutfits", 1f);
		Do(game, "backButtonClick");
		Assert.True(Active(game, "charactersHolder"));
		Assert.StartsWith("Orangutan", game.Text("Title"));
		game.Do("key Escape");
		game.Wait(0.1f);
		Assert.Equal("[scene] mainMenu", game.Log.Last(l => l.StartsWith("[scene]")));
	}

	[Fact]
	public void PreviousAtTheFirstCharacterAndNextAtTheLastStayPut()
	{
		using var game = Open(CharacterBrowse, d => d.persistedPlayerData.currentlySelectedCharacterHardName = "moneyCat");
		Do(game, "prevButtonClick");
		Assert.Equal("Cow", game.Text("Title"));
		Do(game, "prevButtonClick");
		Assert.Equal("Cow", game.Text("Title"));
		CameraAt(game, 0);
		for (int i = 0; i < 17; i++) game.Do("call " + Screen + " nextButtonClick");
		game.Wait(1f);
		Assert.Equal("????", game.Text("Title"));
		CameraAt(game, 80);
		NoErrorsFromTheScreen(game);
	}

	[Fact]
	public void HiddenSecretAndBuyOnlyCharactersShowAsTheCodeDeclaresThem()
	{
		using var game = Open(CharacterBrowse, d => d.addCharacterUnlock("bushman", false));
		Assert.Equal(new[] { "kea", "vaporwave" }, game.Find("hiddenObjectsHolder").transform.Cast<Transform>().Select(t => t.name));
		Assert.NotNull(game.Find("charactersHolder").transform.Find("bushman"));

		Do(game, "prevButtonClick");
		Do(game, "prevButtonClick");
		Assert.Equal("Cow", game.Text("Title"));
		Assert.Equal("(Cannot unlock from jail machine)", game.Text("trophyShortDescription"));
		Assert.True(Active(game, "buyCharacterButton"));
		Assert.False(Active(game, "prizeMachineCapsule"));

		for (int i = 0; i < 7; i++) Do(game, "nextButtonClick", 0.1f);
		game.Wait(0.5f);
		Assert.Equal("????", game.Text("Title"));
		Assert.Equal("Custom/blackShaderTR", Shader(game, "charactersHolder", "bland"));
		Assert.False(Active(game, "buyCharacterButton"));
		Assert.Equal("-- Earn 10 stars overall to unlock --", game.Text("trophyShortDescription"));
	}
}

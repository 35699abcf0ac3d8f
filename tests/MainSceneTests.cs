using System;
using System.Linq;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

// A run in the main scene, started on its own with the chosen character unlocked in a fresh save.
public class MainSceneTests
{
	internal static Game Run(string character = "orangutan", string outfit = null, bool waitForLevels = true, Action<persistedPlayerDataController> save = null)
	{
		var game = new Game("main", dir =>
		{
			var data = Game.KeptPersistentObject();
			data.persistedPlayerData.currentlySelectedCharacterHardName = character;
			data.persistedPlayerData.firstRun = false;
			data.addCharacterUnlock(character, false);
			if (outfit != null) data.setChosenOutfit(character, outfit);
			save?.Invoke(data);
			Player.Step(Host.FrameStep);
		});
		if (waitForLevels) game.Wait(1.5f);
		return game;
	}

	static mainSceneScript Main(Game game) { return game.Find("mainSceneObject").GetComponent<mainSceneScript>(); }
	static GameObject Root(Game game) { return game.Find("CharacterRoot"); }

	// A tap at the screen point in front of a world point (x, y) on the level's plane.
	static void TapAt(Game game, float x, float y)
	{
		Vector3 camera = Camera.main.transform.position;
		float halfHeight = -camera.z * (float)Math.Tan(Math.PI / 6), halfWidth = halfHeight * 1280f / 720f;
		float px = ((x - camera.x) / halfWidth + 1f) * 640f, py = ((y - camera.y) / halfHeight + 1f) * 360f;
		game.Do(FormattableString.Invariant($"tap {px} {py}"));
	}

	static void MoveRunner(Game game, float x, float y) { game.Do(FormattableString.Invariant($"move CharacterRoot {x} {y} 0")); }

	[Fact]
	public void RunStartsWithTheChosenCharacterAndOutfitOnceTheLevelsAreLaid()
	{
		using var game = Run("orangutan", "orangutanRainbowHat", false);
		GameObject player = GameObject.FindWithTag("CurrentPlayer");
		Assert.Equal("orangutanPlaylist", player.GetComponent<CharacterInformationScript>().audioPlaylistName);
		Assert.NotNull(player.transform.FindDeepChild("orangutanRainbowHatAccessory"));
		Assert.True(game.Find("loadingPanel").activeSelf);
		game.Do("tap 640 505");
		Assert.Equal(0, Main(game).totalRopesThrown);

		game.Wait(1f);
		Transform levels = game.Find("Levels").transform;
		Assert.Equal(new[] { 0f, 60f, 120f }, levels.Cast<Transform>().Where(l => l.gameObject.activeSelf).Select(l => l.position.x));
		Assert.Equal(5, levels.childCount);
		Assert.False(game.Find("loadingPanel").activeSelf);
		Assert.True(Main(game).AllowMainGameInput);
		Assert.Equal("0", game.Text("coinDisplayTP"));
		Assert.Equal("3", game.Text("livesDisplayTP"));
		Assert.StartsWith("0/", game.Text("totalStarDisplayTP"));
		Assert.Equal("timeTrialIcon", game.Find("charScoringTypeIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal("orangutanPlaylist", MasterAudio.CurrentPlaylistName);
		Assert.True(player.GetComponent<Runner>().enabled);
		Assert.False(Root(game).GetComponent<Rigidbody>().isKinematic);
		Assert.DoesNotContain(game.Log.SkipWhile(l => l != "[scene] main"), l => l.StartsWith("[error]") || l.Contains("ropeSling"));
	}

	[Fact]
	public void TapThrowsTheRopeToABoxOrTheNearestThingOrAlongTheLineAndJoinsItForAWhileOrMissesInRed()
	{
		using var game = Run();
		var rope = GameObject.FindWithTag("CurrentPlayer").GetComponent<LineRenderer>();
		GameObject arm = game.Find("LeftArmRopeConnectPoint");
		TapAt(game, 19f, 12f);
		game.Wait(0.6f);
		Assert.True(game.Logged("rope attached to attachment trigger box attachmentBox15"));
		Assert.Equal(GameObject.FindWithTag("CurrentPlayer").GetComponent<CharacterInformationScript>().ropeColor, rope.material.color);
		Assert.NotEqual(Color.red, rope.material.color);
		Assert.Equal(new Vector3(16.5f, 12f, 0f), game.Find("Anchor").transform.position);
		game.Wait(0.2f);
		Assert.Same(game.Find("Anchor").GetComponent<Rigidbody>(), arm.GetComponent<SpringJoint>().connectedBody);
		game.Wait(1.2f);
		Assert.Null(arm.GetComponent<SpringJoint>());

		game.Do("tap 50 700");
		game.Wait(0.6f);
		Assert.Equal(Color.red, rope.material.color);
		Assert.Null(arm.GetComponent<SpringJoint>());
		Assert.Equal(new Vector3(16.5f, 12f, 0f), game.Find("Anchor").transform.position);

		TapAt(game, 28f, 2f);
		game.Wait(0.6f);
		Assert.Equal(new Vector3(28f, -3f, 0f), game.Find("Anchor").transform.position);
		TapAt(game, 32f, 21f);
		game.Wait(0.6f);
		Assert.Equal(13.5f, game.Find("Anchor").transform.position.x);
		Assert.Equal(4, Main(game).totalRopesThrown);
	}

	[Fact]
	public void ATapWhileTheRopeIsDrawnThrowsOnlyTheNewRopeWhichHoldsItsFullTime()
	{
		using var game = Run();
		GameObject arm = game.Find("LeftArmRopeConnectPoint");
		TapAt(game, 19f, 12f);
		game.Wait(0.3f);
		TapAt(game, 28f, 2f);
		game.Wait(0.35f);
		Assert.Equal(Vector3.zero, game.Find("Anchor").transform.position);
		game.Wait(1.25f);
		Assert.Equal(28f, game.Find("Anchor").transform.position.x, 3);
		Assert.Same(game.Find("Anchor").GetComponent<Rigidbody>(), arm.GetComponent<SpringJoint>().connectedBody);
		game.Wait(0.3f);
		Assert.Null(arm.GetComponent<SpringJoint>());
	}

	[Fact]
	public void WithTheRopeLengthLimitADirectThrowIsMeasuredToWhatItHits()
	{
		using var game = Run();
		game.Find("DebugManager").GetComponent<DebugScript>().enforceRopeLengthRestriction = true;
		TapAt(game, 19f, 12f);
		game.Wait(0.6f);
		MoveRunner(game, 65f, 8f);
		TapAt(game, 92f, 21f);
		game.Wait(0.6f);
		Assert.Equal(73.5f, game.Find("Anchor").transform.position.x);
		Assert.NotEqual(Color.red, GameObject.FindWithTag("CurrentPlayer").GetComponent<LineRenderer>().material.color);
	}

	[Fact]
	public void AutoAimTakesTheNearestBoxToTheTap()
	{
		using var game = Run();
		game.Do("move attachmentBox45 21 12 0");
		TapAt(game, 19f, 12f);
		game.Wait(0.6f);
		Assert.Equal("rope attached to attachment trigger box attachmentBox45", game.Log.Last(l => l.StartsWith("rope attached")));
		Assert.Equal(new Vector3(19.5f, 12f, 0f), game.Find("Anchor").transform.position);
		TapAt(game, 17.4f, 12f);
		game.Wait(0.6f);
		Assert.Equal("rope attached to attachment trigger box attachmentBox15", game.Log.Last(l => l.StartsWith("rope attached")));
		Assert.Equal(new Vector3(16.5f, 12f, 0f), game.Find("Anchor").transform.position);
	}

	[Fact]
	public void RunnerJumpsOnlyWhileTouchingShowsItsMarkerBelowTheViewAndDiesBelowTheLevel()
	{
		using var game = Run();
		var body = Root(game).GetComponent<Rigidbody>();
		game.Do("button Jump");
		Assert.Equal(0f, body.velocity.y);
		game.Do("collide ground", "button Jump");
		Assert.Equal(40f, body.velocity.y);
		game.Do("collide ground", "shake");
		Assert.Equal(80f, body.velocity.y);

		MoveRunner(game, 8f, -20f);
		var marker = game.Find("OffscreenMarkerBottomCube1").GetComponent<MeshRenderer>();
		var shown = Enumerable.Range(0, 6).Select(_ => { game.Wait(Host.FrameStep); return marker.enabled; }).ToList();
		Assert.Contains(true, shown);
		Assert.Contains(false, shown);
		Assert.Equal(8f, game.Find("OffscreenMarkerBottom").transform.position.x);
		Assert.Equal(3, Main(game).livesLeft);
		MoveRunner(game, 8f, -40f);
		Assert.Equal(2, Main(game).livesLeft);
	}

	[Fact]
	public void DeathCostsALifeAndTheRunnerComesBackIntoTheLevel()
	{
		using var game = Run();
		MoveRunner(game, 30f, -40f);
		Assert.Equal("2", game.Text("livesDisplayTP"));
		Assert.Equal("2", game.Text("livesDisplayPauseTP"));
		Assert.False(Main(game).AllowMainGameInput);
		game.Wait(1.2f);
		Assert.Equal(new Vector3(5f, 8f, 0f), Root(game).transform.position);
		Assert.True(Main(game).AllowMainGameInput);
		TapAt(game, 15f, 12f);
		game.Wait(0.5f);
		Assert.Equal(1, Main(game).totalRopesThrown);
		MoveRunner(game, 5f, -40f);
		game.Wait(1.2f);
		Assert.Equal("1", game.Text("livesDisplayTP"));
		Assert.Equal(new Vector3(5f, 8f, 0f), Root(game).transform.position);
		foreach (var (limb, body) in new[] { ("Head", "CharacterRoot"), ("LeftArmRopeConnectPoint", "LeftArm") })
			Assert.Same(game.Find(body).GetComponent<Rigidbody>(), game.Find(limb).GetComponent<CharacterJoint>().connectedBody);
		Assert.Equal(new[] { 0f, 60f, 120f }, new[] { "level1", "level2", "level3" }.Select(l => game.Find("Levels").transform.Find(l).position.x));
		Assert.False(game.Find("revivePanel").activeSelf);
	}

	[Fact]
	public void LastLifeOpensTheRevivePanelWhereAnAdRevivesAndEndRunGoesToScoring()
	{
		using var game = Run();
		Main(game).livesLeft = 1;
		MoveRunner(game, 5f, -40f);
		game.Wait(2f);
		Assert.True(game.Find("revivePanel").activeSelf);
		Assert.Equal(-40f, Root(game).transform.position.y);
		game.Do("call GUIManager watchAdToReviveClick");
		game.Wait(1.5f);
		Assert.False(game.Find("revivePanel").activeSelf);
		Assert.Equal("1", game.Text("livesDisplayTP"));
		Assert.Equal(8f, Root(game).transform.position.y);
		MoveRunner(game, 5f, -40f);
		game.Do("call GUIManager endRunClickFromRevive");
		Assert.Equal("scoring", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HudShowsTheScoreByScoringTypeAndMovesTheStarTargetOnceItIsPassed()
	{
		using (var game = Run("penguin"))
		{
			MoveRunner(game, 35f, 8f);
			Assert.Equal("30m", game.Text("scoreDisplayTP"));
			Assert.Equal("2700m", game.Text("scoreText"));
			MoveRunner(game, 2805f, 8f);
			Assert.Equal("2800m", game.Text("scoreDisplayTP"));
			Assert.Equal("3700m", game.Text("scoreText"));
			Assert.Contains("lifeGet", MasterAudio.SoundsPlayed);
		}
		using (var game = Run("tiger"))
		{
			game.Do("tap 50 700");
			game.Wait(0.1f);
			Assert.Equal("1", game.Text("scoreDisplayTP"));
		}
		using (var game = Run("orangutan"))
		{
			game.Wait(2f);
			Assert.Equal("0:0" + (int)Main(game).elapsedTime, game.Text("scoreDisplayTP"));
		}
		using (var game = Run("diver"))
		{
			game.Wait(2f);
			Assert.Equal("3:5" + (int)(10f - Main(game).elapsedTime), game.Text("scoreDisplayTP"));
		}
	}

	[Fact]
	public void CountdownEndsTheRunAtZero()
	{
		using var game = Run("diver");
		game.Wait(237f);
		Assert.Equal("main", SceneManager.GetActiveScene().name);
		game.Wait(2f);
		Assert.Equal("0:00", game.Text("scoreDisplayTP"));
		Assert.True(game.Logged("trigger delayed load scoring screen"));
		game.Wait(2f);
		Assert.Equal("scoring", SceneManager.GetActiveScene().name);
		Assert.Equal(240f, GameObject.FindWithTag("PersistentGameObject").GetComponent<runtimeVariables>().currentGameElapsedTime);
		game.Wait(8f);
		Assert.Equal("00:00.00", game.Text("bigScoreTextTP"));
	}

	[Fact]
	public void PausePanelFreezesTheRunAndItsButtonsResumeRestartEndOrLeave()
	{
		using (var game = Run())
		{
			game.Do("key Escape");
			Assert.True(game.Find("pausePanel").activeSelf);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(MasterAudio.PlaylistsPaused);
			Assert.Equal(game.Text("scoreDisplayTP"), game.Text("scoreDisplayPauseTP"));
			Assert.Equal("0", game.Text("coinDisplayPauseTP"));
			game.Do("key Escape");
			Assert.True(game.Find("modalCanvas2Choices").activeSelf);
			game.Do("call GUIManager showInGamePanelClick");
			game.Wait(0.2f);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(MasterAudio.PlaylistsPaused);
			Assert.True(Main(game).AllowMainGameInput);
			game.Do("pause true");
			Assert.True(game.Find("pausePanel").activeSelf);
			game.Do("call GUIManager showScreenshotPanelClick", "call GUIManager shareScreenshotClick");
			game.Wait(0.1f);
			Assert.True(game.Logged("[share] screenshot"));
			game.Do("call GUIManager exitScreenshotPanelClick", "call GUIManager showHowToPlayPanel");
			Assert.True(game.Find("howToPlayPanel").activeSelf);
			game.Do("call GUIManager showInGamePanelClick", "key Escape", "call GUIManager restartClick");
			Assert.Equal("loading", SceneManager.GetActiveScene().name);
		}
		foreach (var (button, scene) in new[] { ("endRunClick", "scoring"), ("returnToMainMenu", "mainMenu") })
		{
			using var game = Run();
			game.Do("call GUIManager showPausePanel", "call GUIManager " + button);
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
			Assert.Equal(button == "endRunClick", GameObject.FindWithTag("PersistentGameObject").GetComponent<runtimeVariables>().currentGameEndedRunManually);
		}
	}

	[Fact]
	public void FinishEndsTheRunInSlowMotionAndHandsItsResultsToScoring()
	{
		using var game = Run();
		TapAt(game, 15f, 12f);
		Main(game).addCoins(2);
		MoveRunner(game, 230f, 8f);
		game.Wait(0.2f);
		game.Do("collide finish");
		Assert.Contains("game_over", MasterAudio.SoundsPlayed);
		Assert.True(game.Find("finishPane").activeSelf);
		Assert.False(game.Find("pauseButton").activeSelf);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.True(game.Logged("trigger delayed load scoring screen"));
		game.Wait(2.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(Vector3.zero, game.Find("Head").GetComponent<Rigidbody>().velocity);
		game.Wait(2.5f);
		Assert.Equal("scoring", SceneManager.GetActiveScene().name);
		var results = GameObject.FindWithTag("PersistentGameObject").GetComponent<runtimeVariables>();
		Assert.Equal(225f, results.currentGameDistanceTravelled);
		Assert.Equal(1, results.currentGameRopesThrown);
		Assert.Equal(2, results.currentGameCoinsCollected);
		Assert.InRange(results.currentGameElapsedTime, 0.5f, 2f);
		Assert.Equal(230f, results.currentGameActualCharacterPositionOnEnd.x);
	}

	[Fact]
	public void PassingEachLevelsMarkerMovesTheLevelBehindAheadAndALoopSpeedsTheCameraUp()
	{
		using var game = Run();
		Transform levels = game.Find("Levels").transform;
		MoveRunner(game, 60f, 8f);
		Assert.True(levels.Find("level4").gameObject.activeSelf);
		MoveRunner(game, 235f, 8f);
		game.Wait(0.1f);
		Assert.Equal(240f, levels.Find("level1").position.x);
		Assert.Equal(0, game.Find("Main Camera").GetComponent<CameraController>().loopedAroundSpedUpCameraMultiplier);
		Assert.True(game.Find("checkpointSign").activeInHierarchy);
		MoveRunner(game, 295f, 8f);
		game.Wait(0.1f);
		Assert.Equal(300f, levels.Find("level2").position.x);
		Assert.Equal(1, game.Find("Main Camera").GetComponent<CameraController>().loopedAroundSpedUpCameraMultiplier);
		Assert.Empty(GameObject.FindGameObjectsWithTag("CheckpointSign"));
	}
}

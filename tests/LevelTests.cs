using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using Xunit;

// What the runner meets in a level (Scenes.Levels.cs), in a run of the main scene started on its own.
public class LevelTests
{
	static Game Run(string character = "orangutan") { return MainSceneTests.Run(character); }

	static T Get<T>(Game game, string name) { return game.Find(name).GetComponent<T>(); }
	static Vector3 At(Game game, string name) { return game.Find(name).transform.position; }
	static int Played(string sound) { return MasterAudio.SoundsPlayed.Count(s => s == sound); }
	static string MaterialOf(Game game, string name) { return Get<Renderer>(game, name).material.name; }

	// The stand-in keeps whether a particle system plays to itself.
	static bool Playing(Game game, string name)
	{
		return (bool)typeof(ParticleSystem).GetField("isPlaying", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<ParticleSystem>(game, name));
	}

	[Fact]
	public void LauncherSectionDropsTheRopeHoldsInputWhileTheNoFingerIconBlinksAndFlashesTheRunner()
	{
		using var game = Run();
		var runner = GameObject.FindWithTag("CurrentPlayer").GetComponent<Runner>();
		var main = Get<mainSceneScript>(game, "mainSceneObject");
		var icon = Get<UnityEngine.UI.Image>(game, "NoFingerIcon");
		GameObject arm = game.Find("LeftArmRopeConnectPoint");
		game.Do("tap 640 505");
		game.Wait(0.6f);
		Assert.NotNull(arm.GetComponent<SpringJoint>());
		game.Do("collide launcherSection");
		Assert.Null(arm.GetComponent<SpringJoint>());
		Assert.Equal(1, Played("launcherEntry_TR"));
		Assert.True(runner.playingLauncherMusic);
		Assert.True(runner.flashingColorsPlayerRoutineRunning);
		Assert.True(Playing(game, "LauncherTravelParticleSystem"));
		Assert.False(main.AllowMainGameInput);
		Assert.True(icon.enabled);
		game.Wait(0.55f);
		Assert.False(icon.enabled);
		game.Do("tap 640 360");
		Assert.Equal(1, main.totalRopesThrown);
		game.Wait(3.5f);
		Assert.True(main.AllowMainGameInput);
		Assert.False(runner.flashingColorsPlayerRoutineRunning);
	}

	[Fact]
	public void LevelsLaidBackBehindARespawnedRunnerBringTheLastLevelInALoopBeforeTheFirst()
	{
		using var game = Run();
		Transform levels = game.Find("Levels").transform;
		// back to the last checkpoint's level, level 1, where the runner is: the level before it is the last one, laid a
		// loop (240) back, as level 1 is laid a loop on where the last one is
		Get<LevelManagerScript>(game, "LevelManager").repositionLevelBehindPlayer();
		game.Wait(Host.FrameStep);
		Assert.True(levels.Find("level5").gameObject.activeSelf);
		Assert.Equal(new[] { 0f, 60f, 120f, 0f }, new[] { "level1", "level2", "level3", "level5" }.Select(l => levels.Find(l).position.x));
	}

	[Fact]
	public void SpeedUpSignTurnsItsPanelSpinsItOncePlaysItsParticlesAndSoundOnlyOnce()
	{
		using var game = Run();
		Transform panel = game.Find("speedUpSign").transform.Find("sign/panel");
		Assert.Equal("speedUpPanelMaterial", panel.GetComponent<Renderer>().material.name);
		game.Do("collide speedUpSign");
		Assert.Equal("speedUpPanelHitMaterial", panel.GetComponent<Renderer>().material.name);
		Assert.NotEqual(0f, panel.rotation.eulerAngles.y);
		Assert.Equal(panel.position, At(game, "SpeedUpSignParticleSystem"));
		Assert.True(Playing(game, "SpeedUpSignParticleSystem"));
		game.Wait(0.4f);
		Assert.Equal(0f, panel.rotation.eulerAngles.y, 0.5f);
		game.Do("collide speedUpSign");
		game.Wait(0.1f);
		Assert.Equal(0f, panel.rotation.eulerAngles.y, 0.5f);
		Assert.Equal(1, Played("speedup_TR"));
	}

	[Fact]
	public void BubblesTakeTheirNewMaterialThenGoTheSolidOneStopsCollidingFirst()
	{
		using var game = Run();
		game.Do("collide bubbleTrigger", "collide bubbleCollider");
		Assert.Equal("bubbleTriggeredMaterial", MaterialOf(game, "bubbleTrigger"));
		Assert.Equal(new Vector3(2f, 2f, 2f), game.Find("bubbleTrigger").transform.localScale);
		Assert.Equal("bubbleCollidedMaterial", MaterialOf(game, "bubbleCollider"));
		game.Wait(0.3f);
		Assert.False(Get<Collider>(game, "bubbleCollider").enabled);
		Assert.True(game.Find("bubbleCollider").activeSelf);
		game.Wait(0.3f);
		Assert.False(game.Find("bubbleTrigger").activeSelf);
		Assert.False(game.Find("bubbleCollider").activeSelf);
	}

	[Fact]
	public void CameraShakesAfterItsDelaySwitchesToTheCloseUpForAWhileAndAHeadFollowsTheRunnerNearby()
	{
		using var game = Run();
		Transform camera = game.Find("Main Camera").transform;
		Vector3 before = camera.position;
		game.Do("collide cameraShakeTrigger");
		Assert.True(camera.GetComponent<CameraController>().cameraStopped);
		Assert.Equal(before, camera.position);
		game.Wait(0.6f);
		Assert.NotEqual(before, camera.position);
		Assert.Equal(1, Played("explosion_TR"));
		// paused and resumed mid-shake: the pause's close-up is drawn over the main camera, which the shake still moves
		game.Do("key Escape", "call GUIManager showInGamePanelClick");
		game.Wait(1f);
		Assert.Equal(before, camera.position);
		Assert.DoesNotContain(game.Log.SkipWhile(l => l != "[scene] main"), l => l.StartsWith("[error]"));

		var cameras = Get<cameraManagerScript>(game, "CameraManager");
		game.Do("collide cameraManipulationTrigger");
		Assert.True(cameras.closePlayerCamera.enabled);
		Assert.Same(cameras.mainCamera, Camera.main);
		game.Wait(2.1f);
		Assert.True(cameras.mainCamera.enabled);
		Assert.False(cameras.closePlayerCamera.enabled);

		Transform head = game.Find("headFollowHead").transform;
		Assert.NotEqual(180f, head.rotation.eulerAngles.y, 0.5f);
		game.Do("move headFollowHead 300 2 20");
		Assert.Equal(180f, head.rotation.eulerAngles.y, 0.5f);
		Assert.Equal(new Vector3(8f, 2f, 20f), head.position);
	}

	[Fact]
	public void SimpleReactionsHideSoundOncePerTouchAndRunOrMoveTheirParticles()
	{
		using var game = Run();
		game.Do("collide disableOnTriggerCube");
		Assert.True(game.Find("disableOnTriggerCube").activeSelf);
		game.Wait(0.1f);
		Assert.False(game.Find("disableOnTriggerCube").activeSelf);

		game.Do("collide soundOnTriggerCube", "collide soundOnTriggerCube");
		Assert.Equal(1, Played("crash_TR"));
		game.Wait(0.1f);
		game.Do("collide soundOnTriggerCube", "collide soundOnCollisionCube");
		Assert.Equal(3, Played("crash_TR"));

		game.Do("collide particleTriggerCube");
		Assert.True(game.Find("particleTriggerParticleSystem").activeSelf);
		game.Wait(3f);
		Assert.False(game.Find("particleTriggerParticleSystem").activeSelf);

		game.Do("collide activateAndMoveParticleSystemCube");
		Assert.Equal(At(game, "activateAndMoveParticleSystemCube"), At(game, "RunnerBumpCollisionParticleSystem"));
		Assert.True(Playing(game, "RunnerBumpCollisionParticleSystem"));
	}

	[Fact]
	public void NpcDropsOnItsRopeAndGoesAndACoinCollectingNpcPullsInEachCoin()
	{
		using var game = Run();
		GameObject npc = game.Find("ropeNPC");
		game.Do("collide NPCRopeTrigger");
		Assert.True(npc.GetComponent<LineRenderer>().enabled);
		Assert.False(npc.transform.Find("ropeNPCBody").GetComponent<Rigidbody>().isKinematic);
		game.Wait(1f);
		Assert.True(npc == null);

		GameObject coin1 = game.Find("NPCCoin1"), coin2 = game.Find("NPCCoin2");
		Vector3 start = coin1.transform.position;
		var line = game.Find("coinCollectNPCBody").transform.Find("NPCLeftArmRopeConnectPoint").GetComponent<LineRenderer>();
		game.Do("collide coinCollectNPCTrigger");
		Assert.True(line.enabled);
		game.Wait(0.5f);
		Assert.NotEqual(start, coin1.transform.position);
		game.Wait(1f);
		Assert.True(coin1 == null);
		Assert.True(coin2 != null);
		Assert.True(Playing(game, "CoinParticleSystem"));
		game.Wait(1.5f);
		Assert.True(coin2 == null);
		Assert.False(line.enabled);
	}

	[Fact]
	public void HazardsHoldAGateSquashTheRunnerAndDropAnObjectThatKills()
	{
		using var game = Run();
		var gate = Get<BoxCollider>(game, "passThroughGate");
		game.Do("collide passThroughGate");
		game.Wait(0.5f);
		Assert.False(gate.isTrigger);
		game.Wait(10f);
		Assert.True(gate.isTrigger);

		GameObject root = game.Find("CharacterRoot");
		game.Do("collide flattenPlayerCube");
		Assert.Equal(new Vector3(1.8f, 0.2f, 1.8f), root.transform.localScale);
		Assert.All(root.GetComponentsInChildren<Rigidbody>(), b => Assert.True(b.isKinematic));

		GameObject dropped = game.Find("droppableComedyObject");
		var hold = dropped.GetComponent<LockToCharacterPositionScript>();
		game.Do("collide droppableObjectTrigger");
		Assert.False(dropped.GetComponent<Rigidbody>().isKinematic);
		Assert.True(hold.locked);
		Assert.Equal(root.transform.position.x, dropped.transform.position.x);
		Assert.Equal(30f, dropped.transform.position.y);
		game.Do(FormattableString.Invariant($"move droppableComedyObject 0 {root.transform.position.y + 1f} 0"));
		Assert.False(hold.locked);
		game.Do("collide droppableComedyObject");
		Assert.Equal(2, Get<mainSceneScript>(game, "mainSceneObject").livesLeft);
	}

	[Fact]
	public void CoinsTouchedOrPulledInByTheRopeCountOnTheHudAndTheMysteryItemReachesTheScoring()
	{
		using var game = Run();
		var coins = Get<TMP_Text>(game, "coinDisplayTP");
		game.Do("collide coin");
		Assert.Equal("1", coins.text);
		Assert.False(game.Find("coin").activeSelf);

		// a tap at the rope coin, in front of (10, 16) on the level's plane, as the camera at (15, 5, -30) sees it
		game.Do("tap 536 589");
		game.Wait(1f);
		Assert.True(game.Logged("ropeCoin reacts to rope hit"));
		Assert.Equal("2", coins.text);
		Assert.False(game.Find("ropeCoin").activeSelf);

		var main = Get<mainSceneScript>(game, "mainSceneObject");
		game.Do("collide mysteryItem");
		Assert.True(main.mysteryItemCollected);
		game.Do("call GUIManager showPausePanel", "call GUIManager endRunClick");
		var results = GameObject.FindWithTag("PersistentGameObject").GetComponent<runtimeVariables>();
		Assert.True(results.currentGameCharactersMysteryItemCollected);
		Assert.Equal(2, results.currentGameCoinsCollected);
	}

	[Fact]
	public void BackgroundsChangeAndAlternateGradientIsColouredEarthquakeShakesAndHudCountersAnimate()
	{
		using var game = Run();
		Transform quake = game.Find("earthquakeObject").transform;
		Vector3 place = new Vector3(80f, -2f, 0f);
		Assert.Equal(place, quake.position);
		Assert.Equal("Default-Material", MaterialOf(game, "changingBackground"));
		Assert.Equal(new[] { Color.red, Color.blue, Color.red, Color.blue }, Get<MeshFilter>(game, "gradientBackground").mesh.colors);
		// shakes every 3 s from 0.5 s after it is made, for 1 s; the background changes 2 s after it starts, then alternates each second
		game.Wait(2.5f);
		Assert.NotEqual(place, quake.position);
		Assert.Equal("backgroundChangedMaterial", MaterialOf(game, "changingBackground"));
		game.Wait(1f);
		Assert.Equal(place, quake.position);
		Assert.Equal("backgroundAlternateMaterial", MaterialOf(game, "changingBackground"));
		game.Wait(0.5f);
		Assert.Equal("backgroundChangedMaterial", MaterialOf(game, "changingBackground"));

		var fade = Get<CanvasGroup>(game, "coinDisplay");
		var text = Get<TMP_Text>(game, "coinDisplayTP");
		Assert.Equal(0f, fade.alpha);
		game.Do("collide coin");
		Assert.Equal(1f, fade.alpha);
		Assert.Equal(72f, text.fontSize);
		Assert.Equal(Color.green, text.color);
		game.Wait(0.5f);
		Assert.Equal(36f, text.fontSize);
		Assert.Equal(Color.white, text.color);
		Assert.False(text.enableAutoSizing);
		game.Wait(3.5f);
		Assert.Equal(0f, fade.alpha);
	}

	[Fact]
	public void HudTextAnimatedByAnotherScriptBeforeItsOwnStartStillReturnsToItsSizeAndColour()
	{
		using var game = Run();
		var label = new GameObject("extraCounterTP");
		label.transform.parent = game.Find("inGamePanel").transform;
		var text = label.AddComponent<TextMeshProUGUI>();
		var grow = label.AddComponent<uiTextAnimations>();
		grow.animatedColor = Color.green;
		grow.AnimateText();
		Assert.Equal(72f, text.fontSize);
		game.Wait(1f);
		Assert.Equal(36f, text.fontSize);
		Assert.Equal(Color.white, text.color);
	}

	[Fact]
	public void AstronautHidesTheCameraFingerChameleonCyclesTheCoreColourDiversBubblesFollow()
	{
		using (var game = Run("astronaut"))
			Assert.False(game.Find("cameraTutorialFinger").activeSelf);
		using (var game = Run("vaporwave"))
		{
			Material core = Get<LevelManagerScript>(game, "LevelManager").chosenCoreLevelMat;
			float hue = new com.spacepuppy.ColorHSV(core.color).h;
			game.Wait(1f);
			Assert.True(new com.spacepuppy.ColorHSV(core.color).h > hue + 0.01f);
		}
		using (var game = Run("diver"))
		{
			Assert.True(Playing(game, "blueAirBubbleParticleSystem"));
			game.Do("move blueAirBubbleParticleSystem 50 50 0");
			Assert.Equal(At(game, "CharacterRoot"), At(game, "blueAirBubbleParticleSystem"));
		}
	}

	[Fact]
	public void TutorialFingersAnimateOnAFirstRunHideWhenPassedAndComeBackWhereNotPassedOtherwiseGo()
	{
		// a fresh save is a first run
		using (var game = new Game("main"))
		{
			game.Wait(1.5f);
			GameObject finger1 = game.Find("tutorialStep1").transform.Find("finger").gameObject;
			GameObject finger2 = game.Find("tutorialStep2").transform.Find("finger").gameObject;
			GameObject push = finger2.transform.Find("fingerPush1").gameObject;
			Assert.False(finger1.activeSelf);
			// they start 4 s after the level does
			for (int i = 0; i < 120 && !finger1.activeSelf; i++) game.Wait(Host.FrameStep);
			Assert.InRange(Time.time, 4f, 4.5f);
			bool pushed = push.activeSelf;
			Assert.True(finger1.activeSelf && finger2.activeSelf);
			game.Wait(0.5f);
			Assert.NotEqual(pushed, push.activeSelf);

			game.Do("collide tutorialStep1");
			Assert.False(finger1.activeSelf || finger2.activeSelf);
			game.Wait(3.5f);
			Assert.False(finger1.activeSelf);
			Assert.True(finger2.activeSelf);
		}
		using (var game = Run())
		{
			Assert.Null(game.Find("tutorialStep1"));
			Assert.NotNull(game.Find("tutorialController"));
		}
	}
}

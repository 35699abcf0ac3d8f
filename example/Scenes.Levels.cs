using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
	// What a placeholder level holds besides its core, boxes and markers: one of each thing the runner meets, in the
	// variants every character's level choices pick ("default"). Level 1 (x 0..60, the runner starts at x 5) holds
	// what reacts at once, level 2 what goes on by itself. Their boxes are on "Ignore Raycast", out of the rope's way;
	// collectibles are on "Collectibles", where the rope finds them.
	static void AddLevelElements(GameObject level, int levelNumber)
	{
		GameObject Variant(string holder) { return level.transform.Find(holder + "/default").gameObject; }
		if (levelNumber == 1)
		{
			LevelRunway(Variant("obstacles"), Variant("enemies"));
			LevelCollectibles(Variant("collectibles"), Variant("powerupsmysteryitems"));
			LevelTutorial(Variant("obstacles"));
		}
		else if (levelNumber == 2)
		{
			LevelBackdrop(Variant("decorations"));
		}
	}

	// An object at (x, y, z) in its parent.
	static GameObject Placed(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// A box at (x, y) in its parent; a trigger unless solid.
	static GameObject LevelTrigger(string name, GameObject parent, float x, float y, bool solid = false)
	{
		var go = Placed(name, parent, x, y);
		go.layer = LayerMask.NameToLayer("Ignore Raycast");
		go.AddComponent<BoxCollider>().isTrigger = !solid;
		return go;
	}

	static Material LevelMaterial(string name) { return new Material { name = name }; }

	static void LevelRunway(GameObject obstacles, GameObject enemies)
	{
		LevelTrigger("passThroughGate", obstacles, 2f, 0f).AddComponent<passThroughEnforcement>();
		LevelTrigger("launcherSection", obstacles, 30f, 5f).AddComponent<LauncherSectionScript>().disableInputForNumberSeconds = 3f;

		var sign = LevelTrigger("speedUpSign", obstacles, 20f, 0f);
		sign.AddComponent<speedUpSignScript>();
		Placed("panel", Placed("sign", sign, 0f, 2f)).AddComponent<MeshRenderer>();

		var bubble = LevelTrigger("bubbleTrigger", obstacles, 12f, 4f);
		bubble.AddComponent<MeshRenderer>();
		var popped = bubble.AddComponent<bubbleTrigger>();
		popped.changeToMaterialOnTrigger = LevelMaterial("bubbleTriggeredMaterial");
		popped.waitBeforeDisable = 0.5f;
		var solidBubble = LevelTrigger("bubbleCollider", obstacles, 14f, 4f, true);
		solidBubble.AddComponent<MeshRenderer>();
		var hit = solidBubble.AddComponent<bubbleCollider>();
		hit.changeToMaterialOnCollide = LevelMaterial("bubbleCollidedMaterial");
		hit.waitBeforeDisableCollider = 0.25f;
		hit.waitBeforeDisable = 0.5f;

		var shake = LevelTrigger("cameraShakeTrigger", obstacles, 40f, 5f).AddComponent<cameraShakeTriggerScript>();
		shake.delaySeconds = 0.5f;
		shake.duration = 1f;
		shake.playExplosionNoiseOnShake = true;
		var closeUp = LevelTrigger("cameraManipulationTrigger", obstacles, 42f, 5f).AddComponent<cameraManipulationTriggerScript>();
		closeUp.releaseCameraAfterTime = true;
		closeUp.releaseAfterSeconds = 2f;
		// far back on z, facing the camera
		var head = Placed("headFollowHead", enemies, 8f, 2f, 20f);
		head.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		head.AddComponent<MeshRenderer>();
		head.AddComponent<headFollow>();

		LevelTrigger("disableOnTriggerCube", obstacles, 44f, 0f).AddComponent<disableOnTrigger>();
		LevelTrigger("soundOnTriggerCube", obstacles, 46f, 0f).AddComponent<soundOnTrigger>();
		LevelTrigger("soundOnCollisionCube", obstacles, 48f, 0f, true).AddComponent<soundOnCollision>();
		var particles = LevelTrigger("particleTriggerCube", obstacles, 50f, 0f).AddComponent<particleTriggerScript>();
		particles.secondsToPlayFor = 3;
		particles.matchingParticleTriggerSystem = Placed("particleTriggerParticleSystem", obstacles, 50f, 3f);
		particles.matchingParticleTriggerSystem.SetActive(false);
		particles.matchingParticleTriggerSystem.AddComponent<ParticleSystem>();
		LevelTrigger("activateAndMoveParticleSystemCube", obstacles, 52f, 0f).AddComponent<activateAndMoveParticleSystem>().chosenParticleSystem = "RunnerBumpCollisionParticleSystem";

		// an NPC hanging from its anchor, and one that pulls in the coins beside it
		var npc = Placed("ropeNPC", enemies, 30f, 0f);
		npc.AddComponent<LineRenderer>();
		var rope = npc.AddComponent<NPCRope>();
		rope.NPCLeftArmRopeConnectPoint = Placed("NPCLeftArmRopeConnectPoint", npc, -0.5f, 1f);
		rope.NPCAnchor = Placed("NPCAnchor", enemies, 30f, 15f);
		Placed("ropeNPCBody", npc).AddComponent<Rigidbody>().isKinematic = true;
		rope.NPCLeftArmRopeConnectPoint.AddComponent<Rigidbody>().isKinematic = true;
		LevelTrigger("NPCRopeTrigger", enemies, 27f, 0f).AddComponent<NPCRopeTriggerCube>().targetNPCGameObject = npc;

		var collector = Placed("coinCollectNPC", enemies, 36f, -2f);
		collector.AddComponent<customNPCCoinCollectControllerScript>();
		LevelTrigger("coinCollectNPCTrigger", collector, -3f, 2f).AddComponent<customNPCCoinCollectTriggerScript>();
		var arm = Placed("NPCLeftArmRopeConnectPoint", Placed("coinCollectNPCBody", collector), -0.5f, 1f);
		arm.AddComponent<LineRenderer>().enabled = false;
		for (int i = 1; i <= 2; i++)
		{
			var coinHolder = Placed("NPCCoinCollectHolder" + i, collector, 3f * i, 4f);
			coinHolder.tag = "NPCCoinCollectHolder";
			Placed("NPCCoin" + i, coinHolder).AddComponent<MeshRenderer>();
		}

		// an object held above the runner until dropped, a squashing cube
		var holder = Placed("droppableObjectHolder", obstacles, 55f, 0f);
		LevelTrigger("droppableObjectTrigger", holder, 0f, 0f).AddComponent<OtherGameObjectRigidBodyEnableScript>();
		var dropped = LevelTrigger("droppableComedyObject", holder, 0f, 30f, true);
		dropped.AddComponent<MeshRenderer>();
		dropped.AddComponent<Rigidbody>().isKinematic = true;
		dropped.AddComponent<LockToCharacterPositionScript>();
		dropped.AddComponent<droppableComedyObjectScript>();
		LevelTrigger("flattenPlayerCube", obstacles, 57f, 0f).AddComponent<flattenPlayerScript>();
	}

	// Coins to touch or to pull in with the rope (in reach above the start), and the character's mystery item.
	static void LevelCollectibles(GameObject collectibles, GameObject mysteryItems)
	{
		GameObject Collectible(string name, GameObject parent, float x, float y)
		{
			var go = LevelTrigger(name, parent, x, y);
			go.layer = LayerMask.NameToLayer("Collectibles");
			go.tag = "HittableByRopeSling";
			go.AddComponent<MeshRenderer>();
			go.AddComponent<collectibleScript>();
			go.AddComponent<HittableByRopeSling>();
			return go;
		}
		Collectible("coin", collectibles, 25f, 2f);
		Collectible("ropeCoin", collectibles, 10f, 16f);
		Collectible("mysteryItem", mysteryItems, 35f, 2f).GetComponent<collectibleScript>().isMysteryItem = true;
	}

	// Two tutorial fingers; each animates until the runner passes its place.
	static void LevelTutorial(GameObject parent)
	{
		var controller = Placed("tutorialController", parent);
		controller.AddComponent<tutorialControllerScript>().enableAfterTime = 3f;
		for (int i = 1; i <= 2; i++)
		{
			var step = LevelTrigger("tutorialStep" + i, controller, 8f + 8f * i, 5f);
			step.AddComponent<tutorialScript>();
			var finger = Placed("finger", step);
			finger.AddComponent<FingerMove>();
			for (int j = 1; j <= 4; j++) Placed("fingerPush" + j, finger);
		}
	}

	// A background that changes and then alternates, a gradient behind it, an object shaken by earthquakes.
	static void LevelBackdrop(GameObject decorations)
	{
		var background = Placed("changingBackground", decorations, 30f, 5f, 40f);
		background.AddComponent<MeshRenderer>();
		var change = background.AddComponent<changeBackground>();
		change.ChangeOnceToMaterial = LevelMaterial("backgroundChangedMaterial");
		change.alternateBetweenMaterials = true;
		change.alternateBetweenMaterial = LevelMaterial("backgroundAlternateMaterial");
		change.delaySeconds = 2f;
		change.alternateTimeSeconds = 1f;

		var gradient = Placed("gradientBackground", decorations, 30f, 5f, 45f);
		gradient.AddComponent<MeshFilter>();
		gradient.AddComponent<MeshRenderer>();
		gradient.AddComponent<gradientBackground>();

		var quake = Placed("earthquakeObject", decorations, 20f, -2f);
		quake.AddComponent<MeshRenderer>();
		var shaking = quake.AddComponent<earthquakeShakeScript>();
		shaking.duration = 1f;
		shaking.magnitude = 0.5f;
		shaking.timeBetweenShakes = 3f;
	}
}

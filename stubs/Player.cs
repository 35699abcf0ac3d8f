// Stand-in for the Unity player itself: what the host program tells the engine stand-in to do, in place of the Unity
// editor's scene files, project settings and a device's input. It builds scenes and Resources from the host's code,
// steps frames, and delivers input, touches and application events. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
	public static class Player
	{
		public static string DataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }
		public static bool QuitRequested { get { return Application.quitRequested; } }
		public static string ActiveScene { get { return SceneManager.activeScene; } }
		public static Action<string> Log { get { return UnityEngine.Debug.output; } set { UnityEngine.Debug.output = value; } }

		public static void RegisterScene(string name, Action build) { SceneManager.scenes[name] = build; }
		public static void RegisterResource(string path, Func<UnityEngine.Object> build) { Resources.registry[path] = build; }
		public static void SetLayer(string name, int layer) { LayerMask.layers[name] = layer; }
		public static void SetExecutionOrder(Type script, int order) { Engine.executionOrder[script] = order; }

		// Loads a scene at once (the first scene, as the player starts it).
		public static void Start(string scene)
		{
			SceneManager.Load(scene);
		}

		public static void Step(float dt)
		{
			Engine.Frame(dt);
			string next = SceneManager.pendingScene;
			if (next == null) return;
			SceneManager.pendingScene = null;
			SceneManager.Load(next);
			SceneManager.pendingOperation.isDone = true;
		}

		public static void RunFor(float seconds, float step)
		{
			for (float t = 0; t < seconds - step / 2 && !QuitRequested; t += step) Step(step);
		}

		public static GameObject Find(string name) { return GameObject.Find(name); }
		public static GameObject FindAny(string name) { return GameObject.SceneObjects().FirstOrDefault(g => g.name == name); }

		// A prefab or other asset, made outside every scene: Find never sees it until Instantiate clones it in.
		public static T Asset<T>(Func<T> build) where T : UnityEngine.Object
		{
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = true;
			try { return build(); } finally { Engine.buildingAsset = was; }
		}

		public static void Tap(float x, float y) { Input.PressMouse(new Vector2(x, y)); }
		public static void Key(KeyCode key) { Input.PressKey(key); }
		public static void Button(string name) { Input.PressButton(name); }
		public static void Accelerate(Vector3 reading) { Input.SetAcceleration(reading); }

		// The runner touches an object: OnTriggerEnter or OnCollisionEnter on both, as the object's collider is a trigger or not.
		public static bool Collide(GameObject target)
		{
			int runnerLayer = LayerMask.NameToLayer("Runner");
			Collider runner = GameObject.SceneObjects().Where(g => g.activeInHierarchy && g.layer == runnerLayer)
				.Select(g => g.GetComponent<Collider>()).FirstOrDefault(c => c != null);
			Collider other = target.GetComponent<Collider>();
			if (runner == null || other == null) return false;
			if (other.isTrigger)
			{
				SendAll(target, "OnTriggerEnter", runner);
				SendAll(runner.gameObject, "OnTriggerEnter", other);
			}
			else
			{
				SendAll(target, "OnCollisionEnter", new Collision(runner.gameObject));
				SendAll(runner.gameObject, "OnCollisionEnter", new Collision(target));
			}
			return true;
		}

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void Focus(bool focused) { Broadcast("OnApplicationFocus", focused); }
		public static void Quit() { Application.Quit(); }

		static void SendAll(GameObject target, string message, params object[] args)
		{
			foreach (var mb in target.GetComponents<MonoBehaviour>().Where(mb => mb.isActiveAndEnabled)) Engine.Send(mb, message, args);
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (var g in GameObject.SceneObjects().Where(g => g.activeInHierarchy)) SendAll(g, message, args);
		}

		// Everything goes: objects, kept ones too, registries, time; for a fresh start in the same process.
		public static void Reset()
		{
			foreach (var g in GameObject.SceneObjects().Where(g => g.transform.parent == null)) Engine.DestroyNow(g);
			Engine.sceneObjects.Clear();
			Engine.destroyQueue.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.executionOrder.Clear();
			Engine.frame = 0;
			SceneManager.scenes.Clear();
			SceneManager.pendingScene = null;
			SceneManager.activeScene = "";
			Resources.registry.Clear();
			Resources.loaded.Clear();
			LayerMask.layers.Clear();
			Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Application.quitRequested = false;
			EasyMobile.NativeUI.AlertPopup.Current = null;
			GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
			Input.EndFrame();
		}
	}
}

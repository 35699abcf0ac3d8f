using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityStandIn;

// The game's scenes and Resources, built in code as the editor would hold them: just the objects, names, tags,
// layers, components and inspector values that the scripts look up. Art is a blank placeholder.
// Each part of the game has its own file: Scenes.Start.cs (splash to loading), Scenes.Main.cs and
// Scenes.Characters.cs (a run, its characters, outfits and trophies), Scenes.Levels.cs (what a level holds),
// Scenes.Scoring.cs, Scenes.CharacterSelect.cs.
public static partial class Scenes
{
	public static readonly string[] SceneList = { "splash", "storyIntro", "mainMenu", "loading", "main", "scoring", "characterOutfitTrophySelect", "detectiveUnitTest", "trailerCard" };

	// The project's layers, as its tag manager holds them.
	static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Runner", "Collectibles", "coreLevelDontOverrideTexture", "coreLevelAlternatelyColored", "hiddenMainMenuCow", "hiddenMainMenuMoneyCat" };

	public static void Register()
	{
		WiredButtons.Clear();
		for (int i = 0; i < Layers.Length; i++) if (Layers[i] != "") Player.SetLayer(Layers[i], i);
		foreach (string name in SceneList) Player.RegisterScene(name, () => { });
		Player.RegisterResource("PersistentObjects/PersistentGameObject", PersistentGameObject);
		Player.RegisterScene("detectiveUnitTest", DetectiveUnitTest);
		RegisterStart();
		RegisterMain();
		RegisterCharacters();
		RegisterScoring();
		RegisterCharacterSelect();
	}

	// The buttons an editor wired, each to a method of a scene object: the host's `call` goes through a live one.
	public static readonly List<(GameObject button, GameObject target, string method)> WiredButtons = new List<(GameObject, GameObject, string)>();

	public static GameObject Wire(GameObject button, GameObject target, string method)
	{
		WiredButtons.RemoveAll(w => w.button == null);
		WiredButtons.Add((button, target, method));
		return button;
	}

	// A button under its parent, wired to a method of the target.
	static GameObject WiredButton(string name, GameObject parent, GameObject target, string method, bool active = true)
	{
		return Wire(Obj(name, parent, active, typeof(UnityEngine.UI.Button)), target, method);
	}

	// A modal canvas, hidden until shown; its close button calls modalMethods.closeModal.
	static GameObject Modal(string name, GameObject parent = null)
	{
		GameObject modal = Obj(name, parent, false, typeof(modalMethods));
		WiredButton("closeButton", modal, modal, "closeModal");
		return modal;
	}

	// An object under its parent, with these components.
	public static GameObject Obj(string name, GameObject parent = null, bool active = true, params System.Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (!active) go.SetActive(false);
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	// The object that lives through every scene: the save, the run's state between scenes, the game's constants.
	public static GameObject PersistentGameObject()
	{
		var go = Obj("PersistentGameObject");
		go.tag = "PersistentGameObject";
		go.AddComponent<ropeGameConstants>();
		go.AddComponent<persistedPlayerDataController>();
		go.AddComponent<runtimeVariables>();
		go.AddComponent<PersistentGameObjectScript>();
		return go;
	}

	// Master Audio's scene object with the game's playlists, and the playlist controller that plays them.
	public static readonly string[] Playlists = { "mainMenuPlaylist" };

	public static GameObject MasterAudioObject()
	{
		var go = Obj("MasterAudio");
		go.AddComponent<MasterAudio>().musicPlaylists = Playlists.Concat(CharacterPlaylists).Select(n => new MasterAudio.Playlist { playlistName = n }).ToList();
		return go;
	}

	public static GameObject PlaylistControllerObject()
	{
		var go = Obj("PlaylistController");
		go.AddComponent<PlaylistController>();
		return go;
	}

	// A scene started on its own (`--scene NAME`) gets the audio objects that the splash scene would have kept.
	public static void EnsureAudio()
	{
		if (GameObject.Find("MasterAudio") == null) MasterAudioObject();
		if (GameObject.Find("PlaylistController") == null) PlaylistControllerObject();
	}

	static void DetectiveUnitTest()
	{
		var script = Obj("detectiveUnitTestSceneObject").AddComponent<detectiveUnitTestScript>();
		WiredButton("backButton", Obj("Canvas"), script.gameObject, "goBackClick");
		script.finishCanvas = Obj("finishCanvas", null, false);
		Obj("finishText", script.finishCanvas);
		script.GameObjects = new[] { "placeholderCube", "placeholderSphere", "placeholderCapsule" }
			.Select(n => Player.Asset(() => new GameObject(n))).ToArray();
	}
}

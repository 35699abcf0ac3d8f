using System.Linq;
using UnityEngine;
using UnityStandIn;

// The game's scenes and Resources, built in code as the editor would hold them: just the objects, names, tags,
// layers, components and inspector values that the scripts look up. Art is a blank placeholder.
public static partial class Scenes
{
	public static readonly string[] SceneList = { "splash", "storyIntro", "mainMenu", "loading", "main", "scoring", "characterOutfitTrophySelect", "detectiveUnitTest", "trailerCard" };

	public static void Register()
	{
		foreach (string name in SceneList) Player.RegisterScene(name, () => { });
		Player.RegisterScene("detectiveUnitTest", DetectiveUnitTest);
	}

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (!active) go.SetActive(false);
		return go;
	}

	static void DetectiveUnitTest()
	{
		var script = Obj("detectiveUnitTestSceneObject").AddComponent<detectiveUnitTestScript>();
		script.finishCanvas = Obj("finishCanvas", null, false);
		Obj("finishText", script.finishCanvas);
		script.GameObjects = new[] { "placeholderCube", "placeholderSphere", "placeholderCapsule" }
			.Select(n => Player.Asset(() => new GameObject(n))).ToArray();
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started in the host, as `dotnet run --project example` starts it, with its own save folder and its log kept.
public sealed class Game : IDisposable
{
	public readonly Host Host;
	public readonly List<string> Log = new List<string>();
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "swing-skills-tests-" + Guid.NewGuid().ToString("N"));

	public Game(string scene = null, Action<string> before = null)
	{
		// a new process: the store connection that the game keeps in static fields is gone
		foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(persistedPlayerDataController).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host = new Host(DataDir);
		Player.Log = Log.Add;
		before?.Invoke(DataDir);
		Host.Start(scene);
	}

	// The persistent object as the scenes before leave it: kept across loads, its save made (the save is this game's).
	public static persistedPlayerDataController KeptPersistentObject()
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("PersistentObjects/PersistentGameObject"));
		UnityEngine.Object.DontDestroyOnLoad(go);
		return go.GetComponent<persistedPlayerDataController>();
	}

	// The text of a UI text, TextMesh Pro or Unity's own.
	public string Text(string name)
	{
		GameObject go = Find(name);
		return go.GetComponent<TMPro.TMP_Text>()?.text ?? go.GetComponent<UnityEngine.UI.Text>().text;
	}

	public string LastScene() { return Log.Last(l => l.StartsWith("[scene] ")).Substring(8); }

	public void Do(params string[] commands) { foreach (var c in commands) Assert.True(Host.Execute(c), "refused: " + c); }
	public void Wait(float seconds) { Host.Wait(seconds); }
	public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }
	public GameObject Find(string name) { return Player.Find(name) ?? Player.FindAny(name); }

	public void Dispose()
	{
		Player.Log = Console.WriteLine;
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}

/*
 * Stands in for the Unity player so the game's scripts can run from typed commands. The
 * constructor clears Player, sets its data folder and registers what Scenes builds. Start then
 * loads a scene, and Execute turns each command line into a Player call, a scripted button press
 * or a printout. Every frame advances by FrameStep. Execute reports command errors, including
 * HostException from Named and Call, on the console and returns false.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

// The host: it does Unity's part for the game's scripts. It registers the scenes and Resources that Scenes builds,
// runs frames of a fixed step, and carries out typed commands, one a line.
public class Host
{
	/// <summary>
	/// Thirty frames a second: Start, every acting command, and Wait all advance time in steps of
	/// this size.
	/// </summary>
	public const float FrameStep = 1f / 30f;
	public const string FirstScene = "splash";

	public Host(string dataDir)
	{
		// Reset must come before registration so that nothing left from an earlier Host's scenes
		// stays registered.
		Player.Reset();
		// With no folder given, the save goes under the user profile's .config/unity3d;
		// CreateDirectory does nothing if the folder already exists.
		Player.DataPath = dataDir ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "ElteZo", "Swing Skills");
		Directory.CreateDirectory(Player.DataPath);
		Scenes.Register();
	}

	public bool Quit { get { return Player.QuitRequested; } }

	public void Start(string scene)
	{
		Player.Start(scene ?? FirstScene);
		// One step runs the scene's first frame, so objects exist before the first command looks
		// them up.
		Player.Step(FrameStep);
	}

	public void Wait(float seconds) { Player.RunFor(seconds, FrameStep); }

	// Carries out a command; false if it was refused (or not understood).
	public bool Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A blank line or a comment starting with # counts as done and advances no frame.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		try
		{
			switch (w[0])
			{
				// Wait advances time itself, so it returns before the frame step below.
				case "wait": Wait(Number(w[1])); return true;
				case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
				case "tap": Player.Tap(Number(w[1]), Number(w[2])); break;
				case "key": Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
				case "button": Player.Button(w[1]); break;
				case "shake": Player.Accelerate(new Vector3(0f, 3f, 0f)); break;
				case "collide": if (!Player.Collide(Named(w[1]))) Console.WriteLine("[host] nothing to touch: " + w[1]); break;
				case "move": Named(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4])); break;
				case "pause": Player.Pause(bool.Parse(w[1])); break;
				case "focus": Player.Focus(bool.Parse(w[1])); break;
				// The show, scene and quit commands return early: show and scene only print, and
				// quit steps nothing after the request.
				case "show": Show(Named(string.Join(" ", w.Skip(1))).transform, ""); return true;
				case "scene": Console.WriteLine("[host] scene " + Player.ActiveScene); return true;
				// The button index is parsed as a float and cast, so "1.7" answers button 1.
				case "alert": if (!EasyMobile.NativeUI.AlertPopup.Answer((int)Number(w[1]))) Console.WriteLine("[host] no open alert with a button " + w[1]); break;
				case "quit": Player.Quit(); return true;
				default: Console.WriteLine("[host] unknown command: " + w[0]); return false;
			}
			// Every other accepted command gets one frame to take effect, for example a tap
			// reaches the scripts' next Update.
			Player.Step(FrameStep);
			return true;
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException || e is HostException)
		{
			// IndexOutOfRangeException means too few words, as in "tap 3", where w[2] is missing.
			// The other listed exceptions report their own message, and any other exception
			// propagates.
			Console.WriteLine("[host] " + (e is IndexOutOfRangeException ? "missing argument in: " + line : e.Message));
			return false;
		}
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same under every locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Named(string name)
	{
		// Tries Player.Find first, then Player.FindAny, and throws HostException if neither finds
		// the name.
		return Player.Find(name) ?? Player.FindAny(name) ?? throw new HostException("no object named " + name);
	}

	// As a UI button's event wired in the editor: a public method of a component on the active object so named, called
	// through a button wired to it, shown and not greyed.
	public static void Call(string objectName, string method, string arg)
	{
		GameObject go = Player.Find(objectName) ?? throw new HostException("no active object named " + objectName);
		// "modalMethods.closeModal" gives component "modalMethods" and method "closeModal". With
		// no dot, IndexOf returns -1, so Substring(0) keeps the whole name.
		string component = method.Contains(".") ? method.Substring(0, method.IndexOf('.')) : null;
		method = method.Substring(method.IndexOf('.') + 1);
		// Buttons match on target and the bare method name only, whatever the component. A null
		// button entry is never used.
		var buttons = Scenes.WiredButtons.Where(w => w.target == go && w.method == method && w.button != null).Select(w => w.button).ToList();
		if (buttons.Count == 0) throw new HostException("no button calls " + method + " on " + objectName);
		// One button that is live and interactable is enough. The error describes the first button
		// only: "greyed" if it is active, otherwise "hidden".
		if (!buttons.Any(b => b.activeInHierarchy && b.GetComponent<Button>().interactable))
			throw new HostException("the button " + buttons[0].name + " is " + (buttons[0].activeInHierarchy ? "greyed" : "hidden"));
		foreach (var c in go.GetComponents<MonoBehaviour>().Where(c => component == null || c.GetType().Name == component))
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) continue;
			// The argument text is converted to the parameter's type, so "2" becomes an int. A
			// failed conversion throws, and Execute catches it.
			object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { UnityEngine.Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace); }
			return;
		}
		// Reached only when no matching component has such a method.
		throw new HostException("no public method " + method + " on " + objectName);
	}

	// What the level scripts change: turn, size, material, particles, collider, body, camera, fade, font, image.
	static string Details(GameObject go)
	{
		Transform t = go.transform;
		// Only a rotation or scale that differs from the default is printed, which keeps each line
		// short.
		Vector3 r = t.rotation.eulerAngles, s = t.lossyScale;
		string d = "";
		if (r != Vector3.zero) d += string.Format(CultureInfo.InvariantCulture, " rotation=({0:0.#}, {1:0.#}, {2:0.#})", r.x, r.y, r.z);
		if (s != Vector3.one) d += string.Format(CultureInfo.InvariantCulture, " scale=({0:0.##}, {1:0.##}, {2:0.##})", s.x, s.y, s.z);
		var renderer = go.GetComponent<Renderer>();
		Material m = renderer?.sharedMaterial;
		// A colour is shown only when it is not white.
		if (renderer != null) d += (renderer.enabled ? "" : " hidden") + (m != null ? " material=" + m.name + (m.color != Color.white ? " colour=" + m.color : "") : "");
		var particles = go.GetComponent<ParticleSystem>();
		if (particles != null) d += particles.isPlaying ? " playing" : " stopped";
		var collider = go.GetComponent<Collider>();
		if (collider != null) d += (collider.isTrigger ? " trigger" : " solid") + (collider.enabled ? "" : " (off)");
		var body = go.GetComponent<Rigidbody>();
		if (body != null && body.isKinematic) d += " kinematic";
		var camera = go.GetComponent<Camera>();
		if (camera != null) d += camera.enabled ? " camera on" : " camera off";
		var group = go.GetComponent<CanvasGroup>();
		if (group != null) d += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", group.alpha);
		var tmp = go.GetComponent<TMPro.TMP_Text>();
		if (tmp != null) d += string.Format(CultureInfo.InvariantCulture, " size={0:0.#} colour={1}", tmp.fontSize, tmp.color);
		var image = go.GetComponent<Image>();
		if (image != null && !image.enabled) d += " (image off)";
		return d;
	}

	static void Show(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		Vector3 p = t.position;
		string line = indent + go.name + (go.activeSelf ? " active" : " inactive") + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
		var text = go.GetComponent<Text>();
		if (text != null) line += " text=\"" + text.text + "\"";
		var tmp = go.GetComponent<TMPro.TMP_Text>();
		if (tmp != null) line += " text=\"" + tmp.text + "\"";
		var image = go.GetComponent<Image>();
		if (image != null) line += " colour=" + image.color + (image.sprite != null ? " sprite=" + image.sprite.name : "");
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) line += toggle.isOn ? " (on)" : " (off)";
		var button = go.GetComponent<UnityEngine.UI.Button>();
		if (button != null && !button.interactable) line += " (not interactable)";
		Console.WriteLine(line + Details(go));
		// Each level of children is indented by two more spaces.
		foreach (Transform child in t) Show(child, indent + "  ");
	}
}

/// <summary>
/// Command errors that Execute reports and answers with false.
/// </summary>
public class HostException : Exception
{
	public HostException(string message) : base(message) { }
}

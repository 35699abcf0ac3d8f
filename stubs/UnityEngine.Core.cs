// Stand-in for the Unity engine's core: objects, components, the transform hierarchy, MonoBehaviour messages and
// coroutines, time, scenes, resources and logging. It keeps the state the scripts read back and runs their messages
// frame by frame as the host (UnityStandIn.Player) steps it. It renders nothing, simulates no physics and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object other) { return other is Object o ? this == o : false; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.Root().gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Engine.Clone(go);
			if (original is Component c)
			{
				GameObject clone = Engine.Clone(c.gameObject);
				return clone.components[c.gameObject.components.IndexOf(c)];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, kept;
		bool active = true;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			var t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
			if (!isAsset) Engine.sceneObjects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return tagName; } set { tagName = value; } }
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public bool CompareTag(string tag) { return tagName == tag; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			var before = Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList();
			active = value;
			if (value)
				Engine.Activate(Engine.Subtree(this).Where(g => g.activeInHierarchy));
			else
				Engine.Deactivate(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			Engine.InitSerializedFields(c);
			components.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy && !isAsset && !Engine.building)
				Engine.Awaken(new List<MonoBehaviour> { mb });
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (!c.destroyed && c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return Engine.Subtree(this).Where(g => g.activeInHierarchy || g.isAsset)
				.SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren<Component>().Where(type.IsInstanceOfType).ToArray(); }

		internal static List<GameObject> SceneObjects() { return Engine.sceneObjects.Where(g => !g.destroyed).ToList(); }

		static IEnumerable<GameObject> ActiveObjects() { return SceneObjects().Where(g => g.activeInHierarchy); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var root in ActiveObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
				{
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return ActiveObjects().FirstOrDefault(g => g.name == name);
		}

		public static GameObject FindWithTag(string tag) { return ActiveObjects().FirstOrDefault(g => g.tagName == tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return ActiveObjects().Where(g => g.tagName == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy && !gameObject.isAsset && mb.awoken)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }

		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.stopped = true;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.RepeatingInvoke { owner = this, method = Engine.FindMethod(GetType(), methodName, 0), next = Time.time + time, rate = repeatRate });
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p; rotation = r;
			}
		}

		internal Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale;
				Vector3 v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				localPosition = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
		public void SetAsFirstSibling() { if (parentTransform != null) { parentTransform.children.Remove(this); parentTransform.children.Insert(0, this); } }
		public void SetAsLastSibling() { if (parentTransform != null) { parentTransform.children.Remove(this); parentTransform.children.Add(this); } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal Transform Root() { return parentTransform == null ? this : parentTransform.Root(); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeTime;
		internal int resumeFrame;
		internal bool stopped, done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public class AsyncOperation
	{
		internal bool isDone;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Debug
	{
		internal static Action<string> output = Console.WriteLine;
		public static void Log(object message) { output(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { output("[warning] " + message); }
		public static void LogError(object message) { output("[error] " + message); }
	}

	public enum RuntimePlatform { OSXPlayer = 1, LinuxPlayer = 13, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		internal static bool quitRequested;
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get; internal set; } = ".";
		public static void OpenURL(string url) { Debug.Log("[open url] " + url); }
		// As Unity: OnApplicationQuit goes to every active object before the application quits.
		public static void Quit()
		{
			if (quitRequested) return;
			Debug.Log("[quit]");
			quitRequested = true;
			UnityStandIn.Player.Broadcast("OnApplicationQuit");
		}
	}

	public static class Screen
	{
		internal static int width = 1280, height = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public struct LayerMask
	{
		internal static Dictionary<string, int> layers = new Dictionary<string, int>();
		int mask;
		public static int NameToLayer(string layerName) { return layers.TryGetValue(layerName, out int l) ? l : -1; }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { mask = mask }; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> registry = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (!loaded.TryGetValue(path, out Object asset) && registry.TryGetValue(path, out Func<Object> build))
			{
				bool was = Engine.buildingAsset;
				Engine.buildingAsset = true;
				try { asset = build(); } finally { Engine.buildingAsset = was; }
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				loaded[path] = asset;
			}
			return asset;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// The player loop: what Unity does between the scripts' messages.
	internal static class Engine
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<RepeatingInvoke> invokes = new List<RepeatingInvoke>();
		internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		internal static bool building, buildingAsset;
		internal static int frame;

		internal class RepeatingInvoke
		{
			internal MonoBehaviour owner;
			internal MethodInfo method;
			internal float next, rate;
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToList())
				foreach (var g in Subtree(child.gameObject)) yield return g;
		}

		static int Order(MonoBehaviour mb) { return executionOrder.TryGetValue(mb.GetType(), out int o) ? o : 0; }

		static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
		{
			return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => !mb.destroyed)
				.Select((mb, i) => (mb, i)).OrderBy(p => Order(p.mb)).ThenBy(p => p.i).Select(p => p.mb).ToList();
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
				if (m != null) return m;
			}
			return null;
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null) return;
			object result = Invoke(mb, m, args);
			if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		internal static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		internal static void Awaken(List<MonoBehaviour> list)
		{
			foreach (var mb in list)
			{
				if (mb.destroyed || mb.awoken || !mb.gameObject.activeInHierarchy) continue;
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
			}
		}

		internal static void Activate(IEnumerable<GameObject> objects)
		{
			if (building) return;
			var list = Behaviours(objects.Where(g => !g.isAsset));
			foreach (var mb in list)
			{
				if (!mb.awoken) Awaken(new List<MonoBehaviour> { mb });
				else if (mb.enabled) Send(mb, "OnEnable");
			}
		}

		internal static void Deactivate(IEnumerable<GameObject> objects)
		{
			foreach (var g in objects.Where(g => !g.activeInHierarchy && !g.isAsset))
			{
				foreach (var mb in g.components.OfType<MonoBehaviour>().Where(mb => mb.awoken && mb.enabled && !building)) Send(mb, "OnDisable");
				foreach (var c in coroutines.Where(c => c.owner.gameObject == g)) c.stopped = true;
			}
		}

		internal static void AwakenScene()
		{
			Awaken(Behaviours(GameObject.SceneObjects().Where(g => g.activeInHierarchy)));
		}

		// Unity's serializer gives a new component's serialized fields values: [Serializable] classes, empty arrays and lists, "".
		internal static void InitSerializedFields(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			bool wasBuilding = building;
			building = true;
			GameObject clone;
			try
			{
				clone = CloneTree(original, null, map, pairs);
				foreach (var (from, to) in pairs)
					foreach (var f in Fields(from.GetType()))
						f.SetValue(to, Copy(f.GetValue(from), map, 0));
			}
			finally { building = wasBuilding; }
			clone.name = original.name + "(Clone)";
			if (!building && !buildingAsset) Activate(Subtree(clone).Where(g => g.activeInHierarchy));
			return clone;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			if (!original.activeSelf) go.SetActive(false);
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			((RectTransform)go.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
			foreach (var c in original.components.Skip(1).Where(c => !c.destroyed))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in original.transform.children.Where(t => !t.destroyed)) CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static readonly Assembly stubs = typeof(Engine).Assembly;

		// A stand-in component's state is copied whole; a script's, as Unity serializes it: its public fields.
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly == stubs ? t != typeof(MonoBehaviour) : f.IsPublic) yield return f;
				}
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 8) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (value is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)value) list.Add(Copy(item, map, depth + 1));
				return list;
			}
			if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.waitingOn)
			{
				case WaitForEndOfFrame _: return endOfFrame && frame >= c.resumeFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= c.resumeTime;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				case Coroutine inner: return !endOfFrame && (inner.done || inner.stopped);
				default: return !endOfFrame && frame >= c.resumeFrame;
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.stopped && !c.owner.destroyed && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); c.stopped = true; break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingOn = y;
				if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
				c.resumeFrame = y is WaitForEndOfFrame ? frame : frame + 1;
				return;
			}
			c.done = true;
		}

		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.stopped || c.done || c.owner.destroyed) continue;
				if (Ready(c, endOfFrame)) Advance(c);
			}
			coroutines.RemoveAll(c => c.stopped || c.done || c.owner.destroyed);
		}

		internal static void RunInvokes()
		{
			foreach (var inv in invokes.ToList())
			{
				if (inv.owner.destroyed || !inv.owner.gameObject.activeInHierarchy || Time.time < inv.next) continue;
				inv.next = Time.time + inv.rate;
				if (inv.method != null) Invoke(inv.owner, inv.method, new object[0]);
			}
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		internal static void Frame(float dt)
		{
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			var live = Behaviours(GameObject.SceneObjects().Where(g => g.activeInHierarchy));
			foreach (var mb in live.Where(mb => mb.awoken && !mb.started && mb.enabled))
			{
				if (mb.destroyed || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			foreach (var mb in live) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (var mb in live) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
			RunCoroutines(true);
			Input.EndFrame();
			ProcessDestroys();
		}

		internal static void ProcessDestroys()
		{
			var queue = destroyQueue.ToList();
			destroyQueue.Clear();
			foreach (var o in queue) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				foreach (var g in Subtree(go).ToList())
				{
					foreach (var c in g.components) c.destroyed = true;
					g.destroyed = true;
					sceneObjects.Remove(g);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string activeScene = "", pendingScene;
		internal static AsyncOperation pendingOperation;

		public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			pendingScene = sceneName;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		// At the end of the frame: the old scene's objects go (but those kept), the new one is built and awakened.
		internal static void Load(string sceneName)
		{
			foreach (var g in GameObject.SceneObjects().Where(g => g.transform.parent == null && !g.kept)) Engine.DestroyNow(g);
			activeScene = sceneName;
			Debug.Log("[scene] " + sceneName);
			Engine.building = true;
			try { scenes[sceneName](); } finally { Engine.building = false; }
			Time.timeSinceLevelLoad = 0;
			Engine.AwakenScene();
		}
	}
}

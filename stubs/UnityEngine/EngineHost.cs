// Stand-in for the Unity engine's player loop: the host drives frames, scenes and input (Unity is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Scenes exist only as builder actions that the host registers here by name. Unity loads
		/// scene files instead.
		/// </summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		// Exceptions thrown by scripts called from the engine (logged and swallowed, as Unity does).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static string CurrentScene { get; private set; }
		public static bool InternetReachable { get; set; } = true;
		public static bool QuitRequested { get; internal set; }

		internal const float FrameTime = 1f / 30f;
		internal static int frame;
		internal static double time;
		internal static string persistentDataPath = "";
		internal static string resourcesPath = "";
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> comps = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static int building;
		internal static int cloning;
		static string pendingScene;
		static AsyncOperation pendingOp;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double at;
			public int minFrame;
		}

		// ---------- host API ----------

		public static void Reset(string persistentDataPath, string resourcesPath)
		{
			DestroyAll();
			objects.Clear();
			comps.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			keysDown.Clear();
			keysNext.Clear();
			Exceptions.Clear();
			frame = 0;
			time = 0;
			building = 0;
			cloning = 0;
			QuitRequested = false;
			InternetReachable = true;
			CurrentScene = null;
			pendingScene = null;
			pendingOp = null;
			EngineHost.persistentDataPath = persistentDataPath;
			EngineHost.resourcesPath = resourcesPath;
			Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Load();
		}

		// Every object is destroyed (their OnDestroy runs), as when the application closes.
		internal static void DestroyAll()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentInternal == null) DestroyNow(go);
			Purge();
		}

		public static void LoadScene(string name)
		{
			Action builder;
			if (!Scenes.TryGetValue(name, out builder)) throw new ArgumentException("No scene named " + name);
			pendingScene = null;
			if (pendingOp != null) pendingOp.isDone = true;
			pendingOp = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentInternal == null && !go.keepOnLoad) DestroyNow(go);
			Purge();
			CurrentScene = name;
			building++;
			try
			{
				builder();
			}
			finally
			{
				building--;
			}
			foreach (GameObject go in objects.ToArray()) Reconcile(go, false);
			int level = LevelIndex(name);
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy)
					CallIfPresent(mb, "OnLevelWasLoaded", level);
		}

		/// <summary>
		/// Game time moves by exactly 1/30 s per step, because time is frame / 30: frame 45 is at
		/// 1.5 s whatever the real clock says. Unity's Time.time follows the real frame rate.
		/// </summary>
		public static void Step()
		{
			frame++;
			time = frame / 30.0;
			keysDown.Clear();
			keysDown.UnionWith(keysNext);
			keysNext.Clear();
			foreach (Component c in comps.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed && mb.live && !mb.started)
				{
					mb.started = true;
					CallIfPresent(mb, "Start", null);
				}
			}
			CallAll("Update");
			RunCoroutines();
			RunInvokes();
			foreach (Component c in comps.ToArray())
				if (c is Animator a && !a.destroyed) a.Tick();
			CallAll("LateUpdate");
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				if (destroyQueue[i].Value > time + 1e-6) continue;
				Object o = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i--);
				if (!o.destroyed) DestroyNow(o);
			}
			Purge();
			keysDown.Clear();
			if (pendingScene != null && (pendingOp == null || pendingOp.allowSceneActivation)) LoadScene(pendingScene);
		}

		/// <summary>
		/// The frame count is fixed at 30 per second. Run(1f) gives ceil(30 − 0.0001) = 30 steps,
		/// and the small subtraction keeps a float product such as 30.000001 from adding a 31st
		/// step. In Unity the number of frames in a span depends on the real frame rate.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30.0 - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>
		/// Keys come only from this call, never from a real keyboard as in Unity. The next Step
		/// moves the key into keysDown at its start and clears keysDown at its end, so the key
		/// counts as down during exactly one frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			keysNext.Add(key);
		}

		/// <summary>
		/// OnApplicationFocus runs only when the host calls this. Unity sends it when the real
		/// window gains or loses focus.
		/// </summary>
		public static void SetFocus(bool focus)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
					CallIfPresent(mb, "OnApplicationFocus", focus);
		}

		public static IEnumerable<GameObject> AllGameObjects()
		{
			return objects.FindAll(g => !g.destroyed);
		}

		// ---------- scenes ----------

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			pendingScene = name;
			if (pendingOp != null && pendingOp != op) pendingOp.isDone = true;
			pendingOp = op;
		}

		/// <summary>
		/// The level number given to OnLevelWasLoaded is the scene's position in the enumeration of
		/// the Scenes keys, or -1 when the name is absent. Unity passes a build-settings index
		/// instead.
		/// </summary>
		internal static int LevelIndex(string name)
		{
			int i = 0;
			foreach (string key in Scenes.Keys)
			{
				if (key == name) return i;
				i++;
			}
			return -1;
		}

		// ---------- objects and lifecycle ----------

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			comps.Add(c);
		}

		// Brings the object's subtree in line with its active state (Awake/OnEnable/OnDisable).
		internal static void Refresh(GameObject go)
		{
			if (building > 0 || cloning > 0 || go == null) return;
			Reconcile(go, true);
		}

		static void Reconcile(GameObject go, bool recursive)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || c.gameObject != go) continue;
				bool active = go.activeInHierarchy;
				if (active && !c.awoken)
				{
					c.awoken = true;
					if (c is MonoBehaviour a) CallIfPresent(a, "Awake", null);
					active = go.activeInHierarchy;
				}
				bool want = active && c.IsEnabled && !c.destroyed && c.awoken;
				if (want && !c.live)
				{
					c.live = true;
					c.OnEngineEnable();
					if (c is MonoBehaviour b) CallIfPresent(b, "OnEnable", null);
				}
				else if (!want && c.live)
				{
					c.live = false;
					c.OnEngineDisable();
					if (c is MonoBehaviour b)
					{
						CallIfPresent(b, "OnDisable", null);
						if (!go.activeInHierarchy) StopRoutines(b, null);
					}
				}
			}
			if (recursive)
				foreach (Transform child in go.transform.children.ToArray()) Reconcile(child.gameObject, true);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + t));
		}

		static void DestroyNow(Object o)
		{
			if (o is GameObject go)
			{
				Transform p = go.transform.parentInternal;
				if (p != null) p.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (o is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.live)
			{
				c.live = false;
				c.OnEngineDisable();
				if (c is MonoBehaviour b) CallIfPresent(b, "OnDisable", null);
			}
			if (c.awoken && c is MonoBehaviour mb) CallIfPresent(mb, "OnDestroy", null);
			c.destroyed = true;
			if (c is MonoBehaviour m)
			{
				StopRoutines(m, null);
				CancelInvokes(m, null);
			}
		}

		static void Purge()
		{
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
		}

		// ---------- messages ----------

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.GetParameters().Length > 1 || m.IsGenericMethodDefinition) continue;
					if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
				}
			}
			methodCache[key] = found;
			return found;
		}

		// Calls a method by name (any visibility) with an optional argument; coroutine methods are started.
		internal static bool CallIfPresent(MonoBehaviour target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			object[] args;
			if (!BuildArgs(m, arg, out args)) return true;
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator e) StartRoutine(target, e, null);
			}
			catch (TargetInvocationException ex)
			{
				Report(ex.InnerException ?? ex);
			}
			return true;
		}

		// Arguments for a method of no or one parameter; false when the value does not fit.
		internal static bool BuildArgs(MethodInfo m, object arg, out object[] args)
		{
			args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return true;
			Type pt = ps[0].ParameterType;
			object a = arg;
			if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
			else if (a != null && !pt.IsInstanceOfType(a))
			{
				try
				{
					a = Convert.ChangeType(a, pt);
				}
				catch (Exception)
				{
					Debug.LogError(m.Name + " was given a " + arg.GetType().Name + " but takes a " + pt.Name);
					return false;
				}
			}
			args = new object[] { a };
			return true;
		}

		static void CallAll(string name)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.live && mb.started)
					CallIfPresent(mb, name, null);
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		// ---------- coroutines and invokes ----------

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			if (routine == null || !owner.gameObject.activeInHierarchy)
			{
				if (routine != null) Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					more = false;
				}
				co.waitingOn = null;
				co.waitingOp = null;
				if (!more)
				{
					co.done = true;
					// A coroutine waiting on this one goes on in the same frame.
					Coroutine w = co.waiter;
					if (w != null && !w.done && w.waitingOn == co && !w.owner.destroyed && w.owner.gameObject.activeInHierarchy) Advance(w);
					return;
				}
				object y = co.routine.Current;
				co.resumeFrame = frame + 1;
				co.resumeTime = 0;
				Coroutine child = null;
				if (y is WaitForSeconds ws) co.resumeTime = time + ws.seconds;
				else if (y is IEnumerator e) child = StartRoutine(co.owner, e, null);
				else if (y is Coroutine c) child = c;
				else if (y is AsyncOperation op) co.waitingOp = op;
				if (child != null)
				{
					if (child.done) continue;
					co.waitingOn = child;
					child.waiter = co;
				}
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				if (co.waitingOn != null && !co.waitingOn.done) continue;
				if (co.waitingOp != null && !co.waitingOp.isDone) continue;
				if (frame < co.resumeFrame || time + 1e-6 < co.resumeTime) continue;
				Advance(co);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in routines)
				if (co.owner == (object)owner && (name == null || co.methodName == name)) co.done = true;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, at = time + delay, minFrame = frame + 1 });
		}

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.FindAll(i => i.at <= time + 1e-6 && frame >= i.minFrame).OrderBy(i => i.at).ToArray())
			{
				if (!invokes.Remove(i)) continue;
				if (i.target.destroyed) continue;
				if (FindMethod(i.target.GetType(), i.method) == null)
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else CallIfPresent(i.target, i.method, null);
			}
		}
	}
}

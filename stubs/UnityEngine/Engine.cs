// The engine stand-in's frame runner: simulated time, Start/Update/LateUpdate, invokes, coroutines,
// layout rebuilds, deferred destruction, and a queue of actions for the main thread. The host and
// the tests drive it with Engine.RunFrames / Engine.RunFor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// deltaTime is always FrameTime: timeScale is stored but never applied, so a timeScale of
		/// 0 does not stop time as it does in Unity.
		/// </summary>
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float unscaledDeltaTime => deltaTime;
		public static float smoothDeltaTime => deltaTime;
		/// <summary>
		/// fixedDeltaTime is only stored: Frame never calls FixedUpdate, which Unity calls at this
		/// interval.
		/// </summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float unscaledTime => time;
		public static float timeSinceLevelLoad => time;
		/// <summary>
		/// This is the simulated clock, not wall-clock time as in Unity, so it stands still between
		/// calls to RunFrames.
		/// </summary>
		public static float realtimeSinceStartup => time;
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		static readonly Queue<Action> mainThread = new Queue<Action>();

		/// <summary>Called once a frame after LateUpdate (the UI's layout pass registers here).</summary>
		public static event Action OnEndOfFrame;

		internal static void Register(GameObject go) => gameObjects.Add(go);
		internal static void Register(Behaviour b) => behaviours.Add(b);
		internal static IEnumerable<GameObject> AllGameObjects() => gameObjects.Where(g => !g.destroyed).ToList();

		/// <summary>The root objects of the scene, in creation order.</summary>
		public static GameObject[] Roots() => AllGameObjects().Where(g => g.transform.m_Parent is null).ToArray();

		/// <summary>Queues an action to run on the main thread during the next frame (thread-safe).</summary>
		public static void Post(Action action) { lock (mainThread) mainThread.Enqueue(action); }

		/// <summary>Destroys every object and resets the clock (used between tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots()) DestroyNow(go);
			gameObjects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			lock (mainThread) mainThread.Clear();
			Input.Clear();
			Time.time = 0; Time.frameCount = 0;
		}

		public static void RunFor(float seconds) => RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3)));

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		static void Frame()
		{
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			Time.frameCount++;
			Input.NextFrame();
			DrainMainThread();
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.isActiveAndEnabled || b.started) continue;
				b.started = true;
				Lifecycle.Call(b, "Start");
			}
			foreach (Behaviour b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "Update");
			RunInvokes();
			foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(false)) c.Step();
			foreach (Behaviour b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "LateUpdate");
			OnEndOfFrame?.Invoke();
			foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(true)) c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (var d in pendingDestroy.ToArray())
			{
				if (d.at > Time.time) continue;
				pendingDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			behaviours.RemoveAll(b => b.destroyed);
			gameObjects.RemoveAll(g => g.destroyed);
		}

		static void DrainMainThread()
		{
			while (true)
			{
				Action a;
				lock (mainThread) { if (mainThread.Count == 0) return; a = mainThread.Dequeue(); }
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
		}

		/// <summary>The device sends the app to the background (another app took focus) or back.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.isActiveAndEnabled) continue;
				if (Lifecycle.Find(b.GetType(), "OnApplicationPause", 1) != null) Lifecycle.Call(b, "OnApplicationPause", paused);
				else Lifecycle.Call(b, "OnApplicationPause");
			}
		}

		internal static void AddCoroutine(Coroutine c) => coroutines.Add(c);
		internal static void StopCoroutines(MonoBehaviour owner, object which)
		{
			foreach (Coroutine c in coroutines)
			{
				if (!ReferenceEquals(c.owner, owner)) continue;
				if (which == null || ReferenceEquals(which, c.routine) || (which is string s && c.routine.GetType().Name.Contains("<" + s + ">")))
					c.done = true;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) => invokes.Add((owner, method, Time.time + delay, repeat));
		internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.at > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.owner == null) continue;
				if (inv.repeat > 0) invokes.Add((inv.owner, inv.method, inv.at + inv.repeat, inv.repeat));
				Lifecycle.Call(inv.owner, inv.method);
			}
		}

		internal static void QueueDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			switch (obj)
			{
				case GameObject go:
					bool active = go.activeInHierarchy;
					foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
					foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c, active);
					go.transform.m_Parent?.children.Remove(go.transform);
					go.transform.destroyed = true;
					go.destroyed = true;
					break;
				case Transform t:
					DestroyNow(t.gameObject);
					break;
				case Component comp:
					DestroyComponent(comp, comp.gameObject.activeInHierarchy);
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is Behaviour b)
			{
				if (active) Lifecycle.Disable(b);
				if (c is MonoBehaviour mb) { StopCoroutines(mb, null); CancelInvoke(mb, null); }
				if (b.awoken) Lifecycle.Call(b, "OnDestroy");
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		/// <summary>A new component object bound to its GameObject, without lifecycle messages.</summary>
		internal static Component Construct(Type type, GameObject go)
		{
			var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.gameObject = go;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			ctor?.Invoke(c, null);
			return c;
		}
	}
}

// Stand-in for UnityEngine.Object, Component, Behaviour and GameObject: names, destruction
// (== null afterwards), cloning of GameObject trees, components and the lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destruction, cloning and lifecycle messages are handed to Engine, Cloner and Lifecycle.
	/// Message methods are found by reflection on name and parameter count. A few members accept or
	/// ignore input where Unity would check it or act on it.
	/// </summary>
	public class Object
	{
		static int nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] readonly int instanceId = ++nextId;
		[NonSerialized] string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => instanceId;

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && destroyed);
		public override int GetHashCode() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored, and the object is destroyed either way. Unity refuses
		/// to destroy an asset unless this is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
		/// <summary>
		/// The empty body keeps nothing across scene loads, unlike Unity, which moves the target
		/// out of the scene so that a load does not destroy it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = (T)Cloner.Clone(original, null, false);
			Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) list.Add(g);
				foreach (Component c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			}
			return list.ToArray();
		}
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

	public class Component : Object
	{
		[NonSerialized] GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		/// <summary>
		/// The tag is only compared as a string, so a tag that was never defined gives false. Unity
		/// logs an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) => gameObject.tag == t;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public Component GetComponent(string typeName) => gameObject.GetComponent(typeName);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>();
		public void SendMessage(string method) => gameObject.SendMessage(method);
		public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);
		public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value, options);
		public void BroadcastMessage(string method, object value = null) => gameObject.BroadcastMessage(method, value);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Behaviour : Component
	{
		[NonSerialized] bool m_Enabled = true;
		[NonSerialized] internal bool awoken, started, enableCalled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && !destroyed)
				{
					if (value) Lifecycle.Enable(this);
					else Lifecycle.Disable(this);
				}
			}
		}
		public bool isActiveAndEnabled => !destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy;
	}

	/// <summary>Calls the message methods (Awake, OnEnable, …) that a behaviour declares, whatever their access.</summary>
	internal static class Lifecycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount = 0)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name + argCount), out MethodInfo m)) return m;
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethod);
					if (m != null) break;
				}
				cache[(type, name + argCount)] = m;
				return m;
			}
		}

		internal static object Call(object target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Awake(Behaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void Enable(Behaviour b)
		{
			if (b.enableCalled || b.destroyed) return;
			b.enableCalled = true;
			Call(b, "OnEnable");
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable");
		}

		/// <summary>A behaviour on an object that has just become active: Awake once, then OnEnable.</summary>
		internal static void Activate(Behaviour b)
		{
			Awake(b);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] Transform m_Transform;
		[NonSerialized] bool m_Active = true;

		/// <summary>
		/// Any string is accepted, unlike Unity, whose setter fails on a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public NetworkView networkView => GetComponent<NetworkView>();

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (Type t in types) AddComponent(t);
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.gameObject = this;
			components.Add(m_Transform);
			Engine.Register(this);
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => !destroyed && m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy);
		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (m_Active == value || destroyed) return;
			bool was = activeInHierarchy;
			m_Active = value;
			bool now = activeInHierarchy;
			if (!was && now) ActivateTree(this);
			else if (was && !now) DeactivateTree(this);
		}

		internal void SetActiveSilently(bool value) => m_Active = value;

		internal static void ActivateTree(GameObject go)
		{
			if (!go.m_Active) return;
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b && !c.destroyed) Lifecycle.Activate(b);
			foreach (Transform child in go.transform.Children()) ActivateTree(child.gameObject);
		}

		/// <summary>OnDisable for an object that has just become inactive (the root itself may already be flagged inactive).</summary>
		internal static void DeactivateTree(GameObject go, bool isRoot = true)
		{
			if (!isRoot && !go.m_Active) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour b) Lifecycle.Disable(b);
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			foreach (Transform child in go.transform.Children()) DeactivateTree(child.gameObject, false);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(RectTransform)))
			{
				if (m_Transform is RectTransform existing) return existing;
				var rt = (RectTransform)Activator.CreateInstance(type);
				rt.gameObject = this;
				rt.TakeOver(m_Transform);
				components[components.IndexOf(m_Transform)] = rt;
				m_Transform = rt;
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			Component c = CreateDetached(type);
			components.Add(c);
			if (c is Behaviour b)
			{
				Engine.Register(b);
				if (activeInHierarchy) Lifecycle.Activate(b);
			}
			return c;
		}

		/// <summary>A component object on this GameObject without its lifecycle messages (for cloning).</summary>
		internal Component CreateDetached(Type type)
		{
			Component c = Engine.Construct(type, this);
			return c;
		}

		internal void Attach(Component c) => components.Add(c);

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public Component GetComponent(string typeName)
		{
			foreach (Component c in components) if (c.GetType().Name == typeName && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform child in go.transform.Children()) Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = Lifecycle.Find(c.GetType(), method, 1);
				if (m != null) { found = true; Lifecycle.Call(c, method, value); continue; }
				if (Lifecycle.Find(c.GetType(), method, 0) != null) { found = true; Lifecycle.Call(c, method); }
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		/// <summary>
		/// Each object receives the message with DontRequireReceiver, so a missing receiver is
		/// never logged. Unity's BroadcastMessage takes an options argument that defaults to
		/// RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string method, object value = null)
		{
			SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.Children()) child.gameObject.BroadcastMessage(method, value);
		}

		/// <summary>
		/// A plain string comparison with no check that the tag exists, unlike Unity, which logs an
		/// error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		/// <summary>An active object by name, or by a path of names from a root ("Canvas/Panel/Button").</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject root in Engine.AllGameObjects())
				{
					if (!(root.transform.m_Parent is null) || root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) => Engine.AllGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}

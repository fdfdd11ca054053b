// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.EventSystems (UIBehaviour,
// pointer data and handler interfaces). Events hold runtime listeners and raise them in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// Runtime listeners, plus persistent calls (a target object and a method name, with an optional
	/// string argument, as the inspector wires them; scene-building code adds them with
	/// AddPersistentListener). A prefab's call to a scene object names its path and finds it when
	/// raised. Persistent calls are copied by Instantiate, pointing at the copies of their targets.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		protected readonly List<System.Delegate> listeners = new List<System.Delegate>();
		internal readonly List<(Object target, string method, string arg, string scenePath)> persistentCalls = new List<(Object, string, string, string)>();
		public void RemoveAllListeners() => listeners.Clear();
		public int GetPersistentEventCount() => persistentCalls.Count;
		public int ListenerCount => listeners.Count;
		public void AddPersistentListener(Object target, string methodName, string argument = null) => persistentCalls.Add((target, methodName, argument, null));
		internal void AddSceneListener(string scenePath, string methodName, string argument) => persistentCalls.Add((null, methodName, argument, scenePath));
		protected void Raise(Action<System.Delegate> call, params object[] args)
		{
			foreach (var (wired, method, arg, scenePath) in persistentCalls.ToArray())
			{
				Object target = scenePath == null ? wired
					: GameObject.Find(scenePath)?.GetComponents<MonoBehaviour>().FirstOrDefault(m => Lifecycle.Find(m.GetType(), method, arg == null ? args.Length : 1) != null);
				if (target == null) continue;
				if (arg != null) Lifecycle.Call(target, method, arg);
				else if (Lifecycle.Find(target.GetType(), method, args.Length) != null) Lifecycle.Call(target, method, args);
				else Lifecycle.Call(target, method);
			}
			foreach (System.Delegate d in listeners.ToArray())
			{
				try { call(d); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void Invoke() => Raise(d => ((UnityAction)d)());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void Invoke(T0 arg0) => Raise(d => ((UnityAction<T0>)d)(arg0), arg0);
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
		public void Invoke(T0 arg0, T1 arg1) => Raise(d => ((UnityAction<T0, T1>)d)(arg0, arg1), arg0, arg1);
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class BaseEventData
	{
		public bool used { get; private set; }
		public void Use() => used = true;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public int pointerId { get; set; }
		public int clickCount { get; set; } = 1;
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
		public bool dragging { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	/// <summary>Sends a pointer event to the handlers on one object (the host's touch screen uses it).</summary>
	public static class ExecuteEvents
	{
		public static bool Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> functor) where T : IEventSystemHandler
		{
			bool handled = false;
			if (target == null || !target.activeInHierarchy) return false;
			foreach (T h in target.GetComponents<T>())
			{
				if (h is Behaviour b && !b.isActiveAndEnabled) continue;
				// Unity's ExecuteEvents catches and logs an exception thrown by a handler. This
				// stub lets it reach the caller and skips the remaining handlers.
				functor(h, data);
				handled = true;
			}
			return handled;
		}
		public static readonly Action<IPointerClickHandler, PointerEventData> pointerClickHandler = (h, d) => h.OnPointerClick(d);
		public static readonly Action<IPointerDownHandler, PointerEventData> pointerDownHandler = (h, d) => h.OnPointerDown(d);
		public static readonly Action<IPointerUpHandler, PointerEventData> pointerUpHandler = (h, d) => h.OnPointerUp(d);
		public static readonly Action<IBeginDragHandler, PointerEventData> beginDragHandler = (h, d) => h.OnBeginDrag(d);
		public static readonly Action<IDragHandler, PointerEventData> dragHandler = (h, d) => h.OnDrag(d);
		public static readonly Action<IEndDragHandler, PointerEventData> endDragHandler = (h, d) => h.OnEndDrag(d);
	}
	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	/// <summary>Calls what the scene data wires to each pointer event on its object (press and release, for a hold).</summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		[Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		[Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
		public List<Entry> triggers = new List<Entry>();
		void Raise(EventTriggerType type, BaseEventData data)
		{
			foreach (Entry entry in triggers.ToArray()) if (entry.eventID == type) entry.callback.Invoke(data);
		}
		/// <summary>
		/// Only down, up and click reach the entries in this stub. Unity's EventTrigger also
		/// answers enter, exit, drag, drop, scroll and selection events, so PointerEnter and
		/// PointerExit entries are never raised here.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) => Raise(EventTriggerType.PointerDown, eventData);
		public virtual void OnPointerUp(PointerEventData eventData) => Raise(EventTriggerType.PointerUp, eventData);
		public virtual void OnPointerClick(PointerEventData eventData) => Raise(EventTriggerType.PointerClick, eventData);
	}
}

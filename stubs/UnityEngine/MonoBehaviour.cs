// Stand-in for UnityEngine.MonoBehaviour: coroutines (null, WaitForSeconds, WaitForEndOfFrame,
// nested enumerators, Coroutine), Invoke/CancelInvoke/IsInvoking. Run by Engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines advance through Coroutine.Step, which handles each yielded value by its type.
	/// Step has no case for WaitForFixedUpdate, so it falls to the default branch and resumes once
	/// Time.time passes half a deltaTime. Unity instead resumes such a coroutine after the next
	/// FixedUpdate.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal bool atEndOfFrame;
		float waitUntil;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done || atEndOfFrame != endOfFrame) return false;
			if (waitFor != null && !waitFor.done) return false;
			return Time.time >= waitUntil;
		}

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		internal void Step()
		{
			waitFor = null;
			atEndOfFrame = false;
			while (!done)
			{
				if (owner == null || stack.Count == 0) { done = true; return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!moved) { stack.Pop(); continue; }
				switch (top.Current)
				{
					case WaitForSeconds w: waitUntil = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: atEndOfFrame = true; return;
					case Coroutine c: if (c.done) continue; waitFor = c; return;
					case IEnumerator e: stack.Push(e); continue;
					default: waitUntil = Time.time + Time.deltaTime * 0.5f; return;
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Engine.AddCoroutine(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = value == null ? Lifecycle.Call(this, methodName) : Lifecycle.Call(this, methodName, value);
			return StartCoroutine(r as IEnumerator);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}
}

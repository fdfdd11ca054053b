// Stand-in for the PlayMaker plug-in (HutongGames.PlayMaker): the state machine (Fsm), its states and
// events, and the base of the game's actions. An event leaves the active state (OnExit on each action)
// for the state its transition names (OnEnter on each action); events raised while a transition is in
// progress wait their turn. When every action of the active state has finished, the FSM gets FINISHED.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		public GameObject Owner => Fsm?.Owner;
		public bool Finished { get; internal set; }

		/// <summary>Marks the action finished: it gets no more OnUpdate calls while its state stays active.</summary>
		public void Finish() => Finished = true;

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }
	}

	public class FsmEvent
	{
		public const string FinishedName = "FINISHED";
		static readonly Dictionary<string, FsmEvent> known = new Dictionary<string, FsmEvent>();

		public string Name { get; }
		public FsmEvent(string name) { Name = name ?? ""; }

		/// <summary>The one event of that name.</summary>
		public static FsmEvent GetFsmEvent(string name)
		{
			lock (known)
			{
				if (!known.TryGetValue(name ?? "", out FsmEvent e)) known[name ?? ""] = e = new FsmEvent(name);
				return e;
			}
		}
		public override string ToString() => Name;
	}

	public class FsmState
	{
		readonly List<FsmStateAction> actions = new List<FsmStateAction>();
		readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

		public string Name { get; }
		public Fsm Fsm { get; }
		public FsmStateAction[] Actions => actions.ToArray();
		/// <summary>Event name → name of the state it leads to.</summary>
		public IReadOnlyDictionary<string, string> Transitions => transitions;

		internal FsmState(Fsm fsm, string name) { Fsm = fsm; Name = name; }

		public void AddAction(FsmStateAction action)
		{
			action.Fsm = Fsm;
			action.State = this;
			actions.Add(action);
		}
		public void AddTransition(string eventName, string toState) => transitions[eventName] = toState;
	}

	public class Fsm
	{
		readonly List<FsmState> states = new List<FsmState>();
		readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
		readonly Queue<string> pending = new Queue<string>();
		readonly HashSet<string> reported = new HashSet<string>();
		bool busy, finishedSent;

		public string Name { get; set; }
		public GameObject Owner { get; }
		public FsmVariables Variables { get; } = new FsmVariables();
		/// <summary>The state Start enters (the first state when not set).</summary>
		public string StartState { get; set; }
		public bool Started { get; private set; }
		public FsmState ActiveState { get; private set; }
		public string ActiveStateName => ActiveState?.Name ?? "";
		/// <summary>The state the last transition left (null before the first transition).</summary>
		public FsmState PreviousActiveState { get; private set; }
		public FsmState[] States => states.ToArray();
		/// <summary>Event name → state, taken from any state that has no transition of its own for the event.</summary>
		public IReadOnlyDictionary<string, string> GlobalTransitions => globalTransitions;

		public Fsm(string name, GameObject owner) { Name = name ?? "FSM"; Owner = owner; }

		/// <summary>Builds an FSM from its JSON form (see FsmLoader).</summary>
		public static Fsm FromJson(string json, GameObject owner) => FsmLoader.Load(json, owner);

		public FsmState AddState(string name)
		{
			if (GetState(name) != null) throw new ArgumentException("FSM '" + Name + "' already has a state '" + name + "'");
			var s = new FsmState(this, name);
			states.Add(s);
			return s;
		}
		public FsmState GetState(string name) => states.FirstOrDefault(s => s.Name == name);
		public void AddGlobalTransition(string eventName, string toState) => globalTransitions[eventName] = toState;

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null) return null;
			return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : ownerDefault.GameObject?.Value;
		}

		/// <summary>Enters the start state (once).</summary>
		public void Start()
		{
			if (Started) return;
			Started = true;
			FsmState first = StartState != null ? GetState(StartState) : states.FirstOrDefault();
			if (StartState != null && first == null) throw new InvalidOperationException("FSM '" + Name + "' has no start state '" + StartState + "'");
			if (first != null) Run(() => Enter(first));
		}

		public void Event(FsmEvent fsmEvent) { if (fsmEvent != null) Event(fsmEvent.Name); }

		/// <summary>Takes the active state's (or else the global) transition for the event; other events are ignored.</summary>
		public void Event(string eventName)
		{
			if (string.IsNullOrEmpty(eventName)) return;
			if (!Started) Start();
			if (busy) { pending.Enqueue(eventName); return; }
			Run(() => Transition(eventName));
		}

		/// <summary>One frame: OnUpdate on the active state's unfinished actions, then the finished check.</summary>
		public void Update()
		{
			if (!Started || busy || ActiveState == null) return;
			FsmState state = ActiveState;
			foreach (FsmStateAction a in state.Actions)
			{
				if (ActiveState != state) return;
				if (!a.Finished) a.OnUpdate();
			}
			Run(null);
		}

		/// <summary>Runs a step, then the events it queued and FINISHED, until the FSM settles.</summary>
		void Run(System.Action step)
		{
			busy = true;
			try
			{
				step?.Invoke();
				for (int guard = 0; ; guard++)
				{
					if (guard > 1000)
					{
						finishedSent = true;
						throw new InvalidOperationException("FSM '" + Name + "' keeps changing state (loop at '" + ActiveStateName + "')");
					}
					if (pending.Count > 0) Transition(pending.Dequeue());
					else if (ActiveState != null && !finishedSent && ActiveState.Actions.All(a => a.Finished))
					{
						finishedSent = true;
						Transition(FsmEvent.FinishedName);
					}
					else break;
				}
			}
			finally
			{
				busy = false;
				pending.Clear();
			}
		}

		void Transition(string eventName)
		{
			FsmState from = ActiveState;
			string target = null;
			if (from == null || !from.Transitions.TryGetValue(eventName, out target)) globalTransitions.TryGetValue(eventName, out target);
			if (target == null)
			{
				if (eventName != FsmEvent.FinishedName && reported.Add(from?.Name + "\n" + eventName))
					Debug.Log("PlayMaker: FSM '" + Name + "' ignores event '" + eventName + "' in state '" + from?.Name + "'");
				return;
			}
			FsmState to = GetState(target) ?? throw new InvalidOperationException("FSM '" + Name + "': event '" + eventName + "' leads to unknown state '" + target + "'");
			if (from != null) foreach (FsmStateAction a in from.Actions) a.OnExit();
			PreviousActiveState = from;
			Enter(to);
		}

		void Enter(FsmState state)
		{
			ActiveState = state;
			finishedSent = false;
			FsmStateAction[] actions = state.Actions;
			foreach (FsmStateAction a in actions) a.Finished = false;
			foreach (FsmStateAction a in actions) a.OnEnter();
		}
	}
}

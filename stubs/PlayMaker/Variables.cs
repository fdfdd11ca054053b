// Stand-in for the PlayMaker plug-in (HutongGames.PlayMaker): FSM variables (FsmString, FsmBool, FsmInt,
// FsmFloat, FsmGameObject), the FSM's named variables that actions bound to the same name share, and the
// owner/target selectors actions hold.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>A value an action reads or writes; one named instance is shared by every action bound to it.</summary>
	public abstract class NamedVariable
	{
		public string Name { get; set; } = "";
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = "";
		public static implicit operator FsmString(string value) => new FsmString { Value = value };
		public override string ToString() => Value;
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
		public override string ToString() => Value.ToString();
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
		public override string ToString() => Value.ToString();
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
		public override string ToString() => Value.ToString();
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	/// <summary>The FSM's owner, or a GameObject given instead (see Fsm.GetOwnerDefaultTarget).</summary>
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; } = new FsmGameObject();
	}

	public enum EventTarget { Self, GameObject, BroadcastAll }

	public class FsmEventTarget
	{
		public EventTarget target;
	}

	/// <summary>The FSM's named variables.</summary>
	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> byName = new Dictionary<string, NamedVariable>();

		public void AddVariable(NamedVariable variable) => byName[variable.Name] = variable;
		public NamedVariable GetVariable(string name) => name != null && byName.TryGetValue(name, out NamedVariable v) ? v : null;
		public FsmString GetFsmString(string name) => GetVariable(name) as FsmString;
		public FsmBool GetFsmBool(string name) => GetVariable(name) as FsmBool;
		public FsmInt GetFsmInt(string name) => GetVariable(name) as FsmInt;
		public FsmFloat GetFsmFloat(string name) => GetVariable(name) as FsmFloat;
	}
}

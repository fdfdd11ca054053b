// Stand-in for the PlayMaker plug-in (HutongGames.PlayMaker): builds an Fsm from its JSON form, the plain
// data that replaces PlayMaker's serialized FSM asset:
//   {"name":"UI", "startState":"Main",
//    "variables":{"lastSelectRace":"", "winRace":false, "count":0, "speed":1.5, "f":{"type":"float","value":0}},
//    "globalTransitions":{"RESTART":"Main"},
//    "states":[{"name":"Main", "actions":[{"type":"StoryPanelAction",
//       "fields":{"lastSelectRace":{"variable":"lastSelectRace"}, "eventsToSent":["FRIENDS"]}}],
//       "transitions":{"STORY":"Story"}}]}
// An action's type is a class name (Name or FullName) of any loaded assembly; anything unknown throws.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	internal static class FsmLoader
	{
		static readonly Dictionary<string, Type> actionTypes = new Dictionary<string, Type>();

		internal static Fsm Load(string json, GameObject owner)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using JsonDocument doc = JsonDocument.Parse(json, options);
			JsonElement root = doc.RootElement;
			var fsm = new Fsm(Text(root, "name") ?? "FSM", owner);
			foreach (JsonProperty v in Members(root, "variables")) fsm.Variables.AddVariable(MakeVariable(v.Name, v.Value));
			foreach (JsonProperty t in Members(root, "globalTransitions")) fsm.AddGlobalTransition(t.Name, t.Value.GetString());
			if (root.TryGetProperty("states", out JsonElement states))
				foreach (JsonElement s in states.EnumerateArray())
				{
					FsmState state = fsm.AddState(Text(s, "name") ?? throw new FormatException("PlayMaker: a state has no name"));
					if (s.TryGetProperty("actions", out JsonElement actions))
						foreach (JsonElement a in actions.EnumerateArray()) AddAction(fsm, state, a);
					foreach (JsonProperty t in Members(s, "transitions")) state.AddTransition(t.Name, t.Value.GetString());
				}
			fsm.StartState = Text(root, "startState") ?? fsm.States.FirstOrDefault()?.Name;
			if (fsm.StartState != null && fsm.GetState(fsm.StartState) == null)
				throw new FormatException("PlayMaker: FSM '" + fsm.Name + "' has no start state '" + fsm.StartState + "'");
			foreach (var (from, t) in fsm.States.SelectMany(s => s.Transitions.Select(t => (s.Name, t))).Concat(fsm.GlobalTransitions.Select(t => ("(global)", t))))
				if (fsm.GetState(t.Value) == null)
					throw new FormatException("PlayMaker: FSM '" + fsm.Name + "' state '" + from + "': event '" + t.Key + "' leads to unknown state '" + t.Value + "'");
			return fsm;
		}

		static string Text(JsonElement e, string name) => e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		static IEnumerable<JsonProperty> Members(JsonElement e, string name) =>
			e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Object ? v.EnumerateObject() : Enumerable.Empty<JsonProperty>();

		/// <summary>A plain value gives its type (a number with '.' or 'e' is a float); {"type":..,"value":..} names it.</summary>
		static NamedVariable MakeVariable(string name, JsonElement v)
		{
			string kind;
			JsonElement value = v;
			if (v.ValueKind == JsonValueKind.Object) { kind = Text(v, "type"); v.TryGetProperty("value", out value); }
			else if (v.ValueKind == JsonValueKind.String) kind = "string";
			else if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) kind = "bool";
			else if (v.ValueKind == JsonValueKind.Number) kind = v.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? "float" : "int";
			else kind = null;
			// Only string, bool, int and float variables can be declared, and any other type name
			// throws; PlayMaker FSMs also hold variable types such as FsmGameObject and
			// FsmVector3, which this loader cannot build.
			NamedVariable nv = kind switch
			{
				"string" => new FsmString(), "bool" => new FsmBool(), "int" => new FsmInt(), "float" => new FsmFloat(),
				_ => throw new FormatException("PlayMaker: variable '" + name + "' has no type string/bool/int/float"),
			};
			nv.Name = name;
			if (value.ValueKind != JsonValueKind.Undefined) SetValue(nv, null, value, "variable '" + name + "'");
			return nv;
		}

		static void AddAction(Fsm fsm, FsmState state, JsonElement a)
		{
			string typeName = Text(a, "type");
			string where = "state '" + state.Name + "', action '" + typeName + "'";
			Type type = FindActionType(typeName) ?? throw new FormatException("PlayMaker: " + where + ": no action class of that name is loaded");
			var action = (FsmStateAction)Activator.CreateInstance(type, true);
			state.AddAction(action);
			action.Reset();
			foreach (JsonProperty p in Members(a, "fields"))
			{
				FieldInfo f = DataFields(type).FirstOrDefault(x => x.Name == p.Name)
					?? throw new FormatException("PlayMaker: " + where + " has no public field '" + p.Name + "'");
				f.SetValue(action, Convert(fsm, p.Value, f.FieldType, where + ", field '" + p.Name + "'"));
			}
			// As a serialized action would be: no null variables, arrays or strings.
			foreach (FieldInfo f in DataFields(type))
			{
				if (f.GetValue(action) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(action, "");
				else if (t.IsArray) f.SetValue(action, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.Namespace == typeof(Fsm).Namespace && t != typeof(FsmEvent) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(action, Activator.CreateInstance(t));
			}
		}

		/// <summary>The fields data can set: public or [SerializeField], as PlayMaker serializes them.</summary>
		static IEnumerable<FieldInfo> DataFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(FsmStateAction); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
		}

		static object Convert(Fsm fsm, JsonElement v, Type type, string where)
		{
			try
			{
				if (typeof(NamedVariable).IsAssignableFrom(type))
				{
					if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("variable", out JsonElement n))
					{
						NamedVariable nv = fsm.Variables.GetVariable(n.GetString());
						if (nv == null) throw new FormatException("no variable '" + n.GetString() + "' is declared");
						if (!type.IsInstanceOfType(nv)) throw new FormatException("variable '" + nv.Name + "' is a " + nv.GetType().Name + ", not a " + type.Name);
						return nv;
					}
					var plain = (NamedVariable)Activator.CreateInstance(type);
					SetValue(plain, fsm, v, where);
					return plain;
				}
				if (v.ValueKind == JsonValueKind.Null && !type.IsValueType) return null;
				if (type == typeof(FsmEvent)) return FsmEvent.GetFsmEvent(v.GetString());
				if (type.IsArray)
				{
					JsonElement[] items = v.EnumerateArray().ToArray();
					Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(fsm, items[i], type.GetElementType(), where + "[" + i + "]"), i);
					return arr;
				}
				if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
				if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : throw new FormatException("expected a string");
				if (type == typeof(bool)) return v.GetBoolean();
				if (type == typeof(int)) return v.GetInt32();
				if (type == typeof(long)) return v.GetInt64();
				if (type == typeof(float)) return v.GetSingle();
				if (type == typeof(double)) return v.GetDouble();
			}
			catch (Exception e) when (!(e is FormatException) || !e.Message.StartsWith("PlayMaker: "))
			{
				throw new FormatException("PlayMaker: " + where + ": " + e.Message, e);
			}
			// A field of a type not handled above, such as a Vector3, can't be set from the data
			// and throws, though a serialized PlayMaker action can store such fields.
			throw new FormatException("PlayMaker: " + where + ": a " + type.Name + " can't be given in the data");
		}

		static void SetValue(NamedVariable nv, Fsm fsm, JsonElement v, string where)
		{
			PropertyInfo p = nv.GetType().GetProperty("Value");
			p.SetValue(nv, Convert(fsm, v, p.PropertyType, where));
		}

		/// <summary>An FsmStateAction class by FullName, else by Name, over the loaded assemblies (and, failing that, their references).</summary>
		static Type FindActionType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (actionTypes)
			{
				if (actionTypes.TryGetValue(name, out Type cached)) return cached;
				Type t = Search(name);
				if (t == null)
				{
					foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic))
						foreach (AssemblyName r in asm.GetReferencedAssemblies())
							try { Assembly.Load(r); } catch (Exception) { }
					t = Search(name);
				}
				if (t != null) actionTypes[name] = t;
				return t;
			}
		}

		static Type Search(string name)
		{
			Assembly stubs = typeof(FsmStateAction).Assembly;
			var found = new List<Type>();
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic || (asm != stubs && !asm.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))) continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				found.AddRange(types.Where(x => typeof(FsmStateAction).IsAssignableFrom(x) && !x.IsAbstract && (x.FullName == name || x.Name == name)));
			}
			Type exact = found.FirstOrDefault(x => x.FullName == name);
			if (exact != null) return exact;
			if (found.Count > 1) throw new FormatException("PlayMaker: action type '" + name + "' is ambiguous: " + string.Join(", ", found.Select(x => x.AssemblyQualifiedName)));
			return found.FirstOrDefault();
		}
	}
}

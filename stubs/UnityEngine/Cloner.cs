// Object.Instantiate for the engine stand-in: copies a GameObject tree with its components' serialized
// field values (public or [SerializeField], not [NonSerialized]) and re-points references that lead
// inside the tree to their copies, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
			// A plain Object that is neither a GameObject nor a Component comes back as the same
			// instance, whereas Unity's Instantiate makes a new copy, for instance of a
			// ScriptableObject.
			if (source == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
			if (copy.activeInHierarchy) GameObject.ActivateTree(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			go.SetActive(false);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			if (source.transform is RectTransform srt)
			{
				var rt = (RectTransform)go.AddComponent(srt.GetType());
				rt.m_AnchorMin = srt.m_AnchorMin; rt.m_AnchorMax = srt.m_AnchorMax; rt.m_Pivot = srt.m_Pivot;
				rt.m_SizeDelta = srt.m_SizeDelta;
			}
			Transform t = go.transform;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = go.CreateDetached(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
				go.Attach(nc);
				if (nc is Behaviour nb) Engine.Register(nb);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.Children())
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.SetParent(t, false);
			}
			if (t is RectTransform rect) rect.anchoredPosition3D = ((RectTransform)source.transform).anchoredPosition3D;
			else t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			go.SetActiveSilently(source.activeSelf);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		/// <summary>Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized],
		/// readonly or delegates, down to Object.</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(System.Delegate).IsAssignableFrom(f.FieldType)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case string _: return v;
				case Events.UnityEventBase ev:
					var copy = (Events.UnityEventBase)Activator.CreateInstance(ev.GetType());
					foreach (var (target, method, arg, scenePath) in ev.persistentCalls)
						copy.persistentCalls.Add(((Object)CopyValue(target, map), method, arg, scenePath));
					return copy;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CopyValue(e, map));
					return nl;
			}
			Type type = v.GetType();
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && type.Namespace != "System")
			{
				object n = RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}

// Stand-in for Unity's prefab assets, which are not in the repository. Each prefab the game loads is
// shipped as plain data, Resources/<path>.prefab.json; Resources.Load builds it here once into a
// placeholder GameObject tree (its components, the serialized fields the data names, and blank children
// of the declared type for the other Component/GameObject fields) that Object.Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Prefabs described by Resources/&lt;path&gt;.prefab.json. A built prefab is kept out of the scene: it
	/// hangs under a holder object flagged destroyed, so it is never a root, never found and never active,
	/// and its behaviours are not registered with the frame loop, so no message runs on it. Awake/OnEnable
	/// run only on the copies Instantiate makes.
	/// </summary>
	internal static class Prefabs
	{
		const int MaxDepth = 3;
		static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static GameObject holder;

		/// <summary>The prefab at path as type (its root GameObject or the root's component), or null without a description.</summary>
		internal static Object Load(string path, Type type)
		{
			GameObject go;
			lock (cache)
			{
				if (!cache.TryGetValue(path, out go) || go == null)
				{
					string file = Path.Combine(Resources.Root, path + ".prefab.json");
					if (!File.Exists(file)) return null;
					var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
						go = cache[path] = new Builder().Build(doc.RootElement, Holder(), Path.GetFileName(path));
				}
			}
			if (type.IsAssignableFrom(typeof(GameObject))) return go;
			return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		static Transform Holder()
		{
			if (holder is null)
			{
				holder = new GameObject("Prefabs") { hideFlags = HideFlags.HideAndDontSave };
				holder.SetActive(false);
				holder.destroyed = true;
			}
			return holder.transform;
		}

		/// <summary>A component class by Type.Name or FullName, from any loaded assembly.</summary>
		static Type Resolve(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (types)
			{
				if (types.TryGetValue(name, out Type t)) return t;
				t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf)
					.Where(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name))
					.OrderBy(x => x.FullName == name ? 0 : 1).FirstOrDefault();
				if (t == null) Debug.LogWarning("Prefab: no component class " + name);
				else types[name] = t;
				return t;
			}
		}

		static IEnumerable<Type> TypesOf(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		/// <summary>The fields Unity serializes: public or [SerializeField], not [NonSerialized], base classes too.</summary>
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static bool IsObjectType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

		static JsonElement? Get(JsonElement n, string key) =>
			n.ValueKind == JsonValueKind.Object && n.TryGetProperty(key, out JsonElement v) && v.ValueKind != JsonValueKind.Null ? v : (JsonElement?)null;
		static string Str(JsonElement n, string key) => Get(n, key) is JsonElement v && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		static float[] Floats(JsonElement v) => v.EnumerateArray().Select(x => x.GetSingle()).ToArray();

		/// <summary>One prefab's construction: the tree first, then the click wiring, which needs the whole tree.</summary>
		sealed class Builder
		{
			GameObject rootObject;
			Component root;
			readonly List<Action> wiring = new List<Action>();

			internal GameObject Build(JsonElement node, Transform parent, string name)
			{
				GameObject go = Node(node, parent, name, null, 0);
				foreach (Action a in wiring) a();
				return go;
			}

			/// <summary>An object node: a child of parent with a RectTransform, its components, fields and children.</summary>
			GameObject Node(JsonElement n, Transform parent, string defaultName, Type declared, int depth)
			{
				var go = new GameObject(Str(n, "name") ?? defaultName);
				go.transform.SetParent(parent, false);
				var rt = (RectTransform)go.AddComponent(typeof(RectTransform));
				if (rootObject is null) rootObject = go;
				var added = new List<Component>();
				Type main = Resolve(Str(n, "type")) ?? declared;
				Component mainComponent = main != null && !main.IsAbstract && !main.IsInterface ? Add(go, main, added) : null;
				if (ReferenceEquals(go, rootObject)) root = mainComponent;
				var extraFields = new Dictionary<Component, JsonElement>();
				if (Get(n, "components") is JsonElement extra)
					foreach (JsonElement c in extra.EnumerateArray())
						if (Resolve(c.ValueKind == JsonValueKind.String ? c.GetString() : Str(c, "type")) is Type t)
						{
							Component extraComponent = Add(go, t, added);
							if (Get(c, "fields") is JsonElement f) extraFields[extraComponent] = f;
						}
				if (Str(n, "text") is string text) ((Text)(go.GetComponent<Text>() ?? Add(go, typeof(Text), added))).text = text;
				if (Str(n, "sprite") is string sprite) ((Image)(go.GetComponent<Image>() ?? Add(go, typeof(Image), added))).sprite = (Sprite)Resources.Load(sprite, typeof(Sprite));
				Place(n, rt);
				if (Get(n, "rect") is JsonElement rect) Place(rect, rt);
				if (Get(n, "active") is JsonElement active && active.ValueKind == JsonValueKind.False) go.SetActiveSilently(false);
				foreach (Component c in added) Fill(c, ReferenceEquals(c, mainComponent) ? Get(n, "fields") : extraFields.TryGetValue(c, out JsonElement f) ? f : (JsonElement?)null, depth);
				if (Str(n, "click") is string method && go.GetComponent<Button>() is Button button)
					Wire(button.onClick, method, Str(n, "clickTarget"), Str(n, "clickArg"));
				if (Get(n, "children") is JsonElement children)
					foreach (JsonElement c in children.EnumerateArray()) Node(c, go.transform, "GameObject", null, depth + 1);
				return go;
			}

			/// <summary>Adds a component (and what it requires) without lifecycle messages; a prefab's behaviours never run.</summary>
			static Component Add(GameObject go, Type type, List<Component> added)
			{
				if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
				if (go.GetComponent(type) is Component existing) return existing;
				foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
						if (needed != null && !needed.IsAbstract && go.GetComponent(needed) == null) Add(go, needed, added);
				Component c = go.CreateDetached(type);
				go.Attach(c);
				added.Add(c);
				return c;
			}

			static void Place(JsonElement n, RectTransform rt)
			{
				if (Get(n, "size") is JsonElement size) { float[] s = Floats(size); rt.sizeDelta = new Vector2(s[0], s[1]); }
				if (Str(n, "anchors") == "stretch") { rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero; }
				if (Get(n, "position") is JsonElement pos) { float[] p = Floats(pos); rt.anchoredPosition = new Vector2(p[0], p[1]); }
				if (Get(n, "localPosition") is JsonElement local) { float[] p = Floats(local); rt.localPosition = new Vector3(p[0], p[1], p[2]); }
				if (Get(n, "localEulerAngles") is JsonElement euler) { float[] e = Floats(euler); rt.localEulerAngles = new Vector3(e[0], e[1], e[2]); }
			}

			/// <summary>Sets the fields the data names ("@path" names another object of the prefab), then gives the
			/// others their blank values.</summary>
			void Fill(Component c, JsonElement? fields, int depth)
			{
				List<FieldInfo> all = Cloner.SerializedFields(c.GetType()).ToList();
				var given = new HashSet<string>();
				if (fields is JsonElement fs)
					foreach (JsonProperty p in fs.EnumerateObject())
					{
						FieldInfo f = all.FirstOrDefault(x => x.Name == p.Name);
						if (f == null) { Debug.LogWarning("Prefab: " + c.GetType().Name + " has no serialized field " + p.Name); continue; }
						given.Add(f.Name);
						if (IsObjectType(f.FieldType) && p.Value.ValueKind == JsonValueKind.String && p.Value.GetString().StartsWith("@"))
						{
							string path = p.Value.GetString().Substring(1);
							wiring.Add(() => f.SetValue(c, Ref(path, f.FieldType)));
							continue;
						}
						try { f.SetValue(c, Value(p.Value, f.FieldType, f.Name, c, depth, f.GetValue(c))); }
						catch (Exception e) { Debug.LogWarning("Prefab: field " + p.Name + ": " + e.Message); }
					}
				foreach (FieldInfo f in all)
					if (!given.Contains(f.Name) && f.GetValue(c) is null && Blank(f.FieldType, f.Name, c, depth) is object v) f.SetValue(c, v);
			}

			/// <summary>The object at path under the prefab's root (the root itself for an empty path), as type t.</summary>
			object Ref(string path, Type t)
			{
				Transform at = path.Length == 0 ? rootObject.transform : rootObject.transform.Find(path);
				return at == null ? null : t == typeof(GameObject) ? at.gameObject : (object)at.GetComponent(t);
			}

			static bool IsRef(JsonElement v, Type t) => IsObjectType(t) && v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@");

			/// <summary>What an unmentioned field holds in a placeholder prefab (null: leave it).</summary>
			object Blank(Type t, string name, Component owner, int depth)
			{
				if (IsObjectType(t))
				{
					if (depth >= MaxDepth || t.IsAbstract || t.IsInterface || t.IsAssignableFrom(owner.GetType())) return null;
					GameObject go = Node(default, owner.transform, name, t == typeof(GameObject) ? null : t, depth + 1);
					return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
				}
				if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
				if (IsList(t)) return Activator.CreateInstance(t);
				if (t == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
				if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
					&& t.Namespace != "System" && t.GetConstructor(Type.EmptyTypes) != null)
					return Activator.CreateInstance(t);
				return null;
			}

			/// <summary>A field value from its data: number, bool, string, enum name, node, another prefab ({"prefab": path}), array, colour/vector, event wiring,
			/// a serializable class's fields.</summary>
			object Value(JsonElement v, Type t, string name, Component owner, int depth, object current)
			{
				if (typeof(UnityEventBase).IsAssignableFrom(t))
				{
					var ev = (UnityEventBase)(current ?? Activator.CreateInstance(t));
					Wire(ev, v.ValueKind == JsonValueKind.String ? v.GetString() : Str(v, "click"), Str(v, "clickTarget"), v.ValueKind == JsonValueKind.String ? null : Str(v, "clickArg"));
					return ev;
				}
				if (v.ValueKind == JsonValueKind.Null) return null;
				if (IsObjectType(t) && Str(v, "prefab") is string prefab) return Load(prefab, t);
				if (IsObjectType(t))
				{
					string fallback = v.ValueKind == JsonValueKind.String ? v.GetString() : name;
					GameObject go = Node(v, owner.transform, fallback, t == typeof(GameObject) ? null : t, depth + 1);
					return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
				}
				if (v.ValueKind == JsonValueKind.Object && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false))
				{
					object o = current ?? Activator.CreateInstance(t);
					foreach (JsonProperty p in v.EnumerateObject())
						if (t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
							f.SetValue(o, Value(p.Value, f.FieldType, name + "." + p.Name, owner, depth, f.GetValue(o)));
					return o;
				}
				if (v.ValueKind == JsonValueKind.Array)
				{
					Type e = t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
					if (e == null) return Struct(Floats(v), t);
					JsonElement[] elements = v.EnumerateArray().ToArray();
					object[] items = elements.Select((x, i) => IsRef(x, e) ? null : Value(x, e, name + i, owner, depth, null)).ToArray();
					IList built = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
					for (int i = 0; i < items.Length; i++)
					{
						if (t.IsArray) built[i] = items[i]; else built.Add(items[i]);
						int at = i;
						if (IsRef(elements[i], e)) wiring.Add(() => built[at] = Ref(elements[at].GetString().Substring(1), e));
					}
					return built;
				}
				if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
				if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
				if (v.ValueKind == JsonValueKind.String)
					return t == typeof(Sprite) ? Resources.Load(v.GetString(), typeof(Sprite)) : Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
				return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			}

			static object Struct(float[] f, Type t)
			{
				if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
				if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
				if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
				if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
				if (t == typeof(AnimationCurve)) return AnimationCurve.Linear(f[0], f[1], f[2], f[3]);
				throw new FormatException("no array form for " + t.Name);
			}

			/// <summary>A persistent call to method on the root component, or at clickTarget (a path under the root) on its
			/// first MonoBehaviour that has the method (else its first MonoBehaviour); a clickTarget "/path" is a scene
			/// object, found when the event is raised. clickArg is the call's string argument.</summary>
			void Wire(UnityEventBase ev, string method, string target, string arg)
			{
				if (method == null) return;
				if (target != null && target.StartsWith("/")) { ev.AddSceneListener(target.Substring(1), method, arg); return; }
				wiring.Add(() =>
				{
					Transform at = target == null ? rootObject.transform : rootObject.transform.Find(target);
					MonoBehaviour[] there = at == null ? new MonoBehaviour[0] : at.GetComponents<MonoBehaviour>();
					Object o = target == null && root != null ? root
						: there.FirstOrDefault(m => Lifecycle.Find(m.GetType(), method, 0) != null || Lifecycle.Find(m.GetType(), method, 1) != null) ?? there.FirstOrDefault();
					if (o == null) Debug.LogWarning("Prefab " + rootObject.name + ": no target for " + method + (target == null ? "" : " at " + target));
					else ev.AddPersistentListener(o, method, arg);
				});
			}
		}
	}
}

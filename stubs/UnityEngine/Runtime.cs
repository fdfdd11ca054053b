// Stand-ins for Unity's runtime services: Debug (prints to standard output), PlayerPrefs (a JSON file
// whose path comes from PLAYERPREFS_PATH), Application, Screen, Resources/TextAsset (files under the
// output's Resources/ folder; prefabs from their .prefab.json, see Prefabs.cs), Random (seeded, so runs
// repeat) and AnimationCurve.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here, while Unity reports true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => true;
		static void Write(string level, object message)
		{
			lock (Console.Out) Console.WriteLine(level + (message ?? "Null"));
		}
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void LogException(Exception e) => Write("Exception: ", e);
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
		/// <summary>
		/// Does nothing, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
		}

		static Store store;
		static string loadedPath;

		public static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != "" ? p : Path.Combine(Path.GetTempPath(), "game-playerprefs.json");

		static Store Data
		{
			get
			{
				if (store == null || loadedPath != FilePath)
				{
					loadedPath = FilePath;
					store = File.Exists(loadedPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedPath)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		static void Forget(string key) { Data.strings.Remove(key); Data.ints.Remove(key); Data.floats.Remove(key); }
		/// <summary>
		/// Writes the file on every set here, while Unity writes only on Save or when the
		/// application quits.
		/// </summary>
		public static void SetString(string key, string value) { Forget(key); Data.strings[key] = value; Save(); }
		public static void SetInt(string key, int value) { Forget(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Forget(key); Data.floats[key] = value; Save(); }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static bool HasKey(string key) => Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key);
		public static void DeleteKey(string key) { Forget(key); Save(); }
		public static void DeleteAll() { store = new Store(); Save(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage { English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		/// <summary>
		/// A fixed platform, while Unity reports the one actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => true;
		public static string version => "1.0";
		public static string productName => "Game";
		public static string persistentDataPath => Path.GetDirectoryName(PlayerPrefs.FilePath);
		public static string temporaryCachePath => Path.GetTempPath();
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate { get; set; } = 60;
		public static bool runInBackground { get; set; }

		/// <summary>URLs opened by the game, in order (the device's browser is this list and the log).</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}
		/// <summary>
		/// Only logs and keeps running, while Unity's player closes the application.
		/// </summary>
		public static void Quit() => Debug.Log("Application.Quit");
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static float dpi => 320f;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
	}

	public static class Resources
	{
		public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Registered loaders for assets that are not files (placeholder prefabs and art).</summary>
		public static Func<string, Type, Object> Fallback;
		static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string dir = Path.GetDirectoryName(Path.Combine(Root, path));
				string stem = Path.GetFileName(path);
				if (Directory.Exists(dir))
				{
					string file = Directory.GetFiles(dir, stem + ".*").Where(f => !f.EndsWith(".prefab.json")).OrderBy(f => f).FirstOrDefault();
					if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = stem };
				}
				if (type == typeof(TextAsset)) return null;
			}
			// Any path gives a blank placeholder here, cached by path, while Unity returns null
			// when no such asset exists.
			if (type == typeof(Sprite) || type == typeof(AudioClip))
			{
				if (!blanks.TryGetValue(path, out Object blank))
				{
					blank = type == typeof(Sprite) ? Sprite.Create(Path.GetFileName(path), 100, 100) : AudioClip.Create(Path.GetFileName(path), 1f);
					blanks[path] = blank;
				}
				return blank;
			}
			return Prefabs.Load(path, type) ?? Fallback?.Invoke(path, type);
		}
		/// <summary>
		/// Does nothing and returns no AsyncOperation, unlike Unity.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Random
	{
		/// <summary>
		/// A fixed seed, so every run gives the same sequence, while Unity seeds itself differently
		/// at each start.
		/// </summary>
		static System.Random rng = new System.Random(12345);
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		/// <summary>
		/// The maximum is never returned here, since NextDouble stays below 1, while Unity's float
		/// Range includes it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	/// <summary>Evaluates its keys with cubic Hermite segments, clamped outside the first and last key.</summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() : this(new Keyframe[0]) { }
		public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = value.OrderBy(k => k.time).ToArray(); } }
		public int length => m_Keys.Length;
		public Keyframe this[int i] => m_Keys[i];
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }
		public int AddKey(float time, float value) { keys = m_Keys.Append(new Keyframe(time, value)).ToArray(); return Array.FindIndex(m_Keys, k => k.time == time); }

		/// <summary>
		/// Always clamps to the first and last key, ignoring preWrapMode and postWrapMode, which
		/// Unity applies.
		/// </summary>
		public float Evaluate(float t)
		{
			if (m_Keys.Length == 0) return 0f;
			if (t <= m_Keys[0].time) return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (t >= last.time) return last.value;
			int i = 0;
			while (t > m_Keys[i + 1].time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			float s = (t - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}

		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float slope = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
		}
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
	}

	// Inspector and serialization attributes: markers only, except SerializeField and RequireComponent,
	// which the stand-in reads.
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		/// <summary>
		/// Always "Boot", while Unity gives the loaded scene's name.
		/// </summary>
		public string name => "Boot";
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => default;
	}
}

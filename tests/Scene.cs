using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts on an empty scene; Set fills a serialized field as a scene or prefab would.
	/// </summary>
	public abstract class SceneTest : IDisposable
	{
		protected SceneTest()
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json"));
			Screen.SetResolution(720, 1280, true);
		}

		public void Dispose() => Engine.Reset();

		protected static void Set(object target, string field, object value) => Host.BootScene.Set(target, field, value);

		protected static T Add<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		protected static RectTransform Rect(string name, Transform parent, Vector2 size)
		{
			var go = new GameObject(name);
			var rt = go.AddComponent<RectTransform>();
			if (parent != null) rt.SetParent(parent, false);
			rt.sizeDelta = size;
			return rt;
		}
	}
}

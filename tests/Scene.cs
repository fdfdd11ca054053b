using System;
using UnityEngine;
using UnityEngine.EventSystems;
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

		/// <summary>Holds the race HUD's start for the seconds given, lets go, then runs the race to its result box.</summary>
		protected static void RunRace(float hold, Action onRelease = null)
		{
			Engine.RunFor(2.2f);
			GameObject start = GameObject.Find("UI/Canvas/RaceStatus/Start");
			ExecuteEvents.Execute(start, new PointerEventData(), ExecuteEvents.pointerDownHandler);
			Engine.RunFor(hold);
			ExecuteEvents.Execute(start, new PointerEventData(), ExecuteEvents.pointerUpHandler);
			Engine.RunFrames(1);
			onRelease?.Invoke();
			for (int i = 0; i < 6000 && GameObject.Find("UI/Canvas/RaceStatus/Result") == null; i++) Engine.RunFrames(1);
			Assert.NotNull(GameObject.Find("UI/Canvas/RaceStatus/Result"));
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

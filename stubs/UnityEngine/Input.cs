// Stand-in for Unity's touch input: the host and the tests feed touches frame by frame
// (Input.QueueTouches / Input.QueueDrag); each frame of the engine takes the next queued set.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Queue<Touch[]> queued = new Queue<Touch[]>();
		static Touch[] current = new Touch[0];

		public static int touchCount => current.Length;
		public static Touch[] touches => (Touch[])current.Clone();
		public static Touch GetTouch(int index) => current[index];
		public static bool touchSupported => true;
		public static Vector3 mousePosition => current.Length > 0 ? (Vector3)current[0].position : Vector3.zero;
		public static bool GetMouseButton(int button) => button == 0 && current.Length > 0 && current[0].phase != TouchPhase.Ended;
		public static bool GetMouseButtonDown(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended;
		public static bool GetKeyDown(KeyCode key) => false;

		/// <summary>The touches of one coming frame.</summary>
		public static void QueueTouches(params Touch[] frame) => queued.Enqueue(frame);

		/// <summary>One finger pressing at `from`, moving by `delta` spread over `frames` frames, then lifting.</summary>
		public static void QueueDrag(Vector2 from, Vector2 delta, int frames)
		{
			Vector2 step = delta / frames, pos = from;
			QueueTouches(new Touch { position = pos, phase = TouchPhase.Began, deltaTime = Engine.FrameTime });
			for (int i = 0; i < frames; i++)
			{
				pos += step;
				QueueTouches(new Touch { position = pos, deltaPosition = step, phase = TouchPhase.Moved, deltaTime = Engine.FrameTime });
			}
			QueueTouches(new Touch { position = pos, phase = TouchPhase.Ended, deltaTime = Engine.FrameTime });
		}

		internal static void NextFrame() => current = queued.Count > 0 ? queued.Dequeue() : new Touch[0];
		internal static void Clear() { queued.Clear(); current = new Touch[0]; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }
}

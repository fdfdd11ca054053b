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

		/// <summary>One finger pressing at `at` and lifting on the next frame.</summary>
		public static void QueueTap(Vector2 at)
		{
			QueueTouches(new Touch { position = at, phase = TouchPhase.Began, deltaTime = Engine.FrameTime });
			QueueTouches(new Touch { position = at, phase = TouchPhase.Ended, deltaTime = Engine.FrameTime });
		}

		/// <summary>Two fingers on either side of `center`, their distance going from `from` to `to` over `frames` frames, then lifting.</summary>
		public static void QueuePinch(Vector2 center, float from, float to, int frames)
		{
			for (int i = 0; i <= frames; i++)
			{
				float half = Mathf.Lerp(from, to, (float)i / frames) / 2f;
				TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
				QueueTouches(new Touch { fingerId = 0, position = center - new Vector2(half, 0), phase = phase }, new Touch { fingerId = 1, position = center + new Vector2(half, 0), phase = phase });
			}
		}

		/// <summary>
		/// A finger dragging on a UI object, as Unity's event system reports it: the touch goes to
		/// Input frame by frame, and the object's drag handlers get each step, then the end of the drag.
		/// </summary>
		public static void DragOn(GameObject target, Vector2 from, Vector2 delta, int frames)
		{
			QueueDrag(from, delta, frames);
			Engine.RunFrames(1);
			var data = new EventSystems.PointerEventData { pointerDrag = target, pressPosition = from, position = from };
			for (int i = 0; i <= frames; i++)
			{
				Engine.RunFrames(1);
				data.position = current[0].position;
				data.delta = current[0].deltaPosition;
				data.dragging = i < frames;
				if (i < frames) EventSystems.ExecuteEvents.Execute(target, data, EventSystems.ExecuteEvents.dragHandler);
				else EventSystems.ExecuteEvents.Execute(target, data, EventSystems.ExecuteEvents.endDragHandler);
			}
		}

		internal static void NextFrame() => current = queued.Count > 0 ? queued.Dequeue() : new Touch[0];
		internal static void Clear() { queued.Clear(); current = new Touch[0]; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }
}

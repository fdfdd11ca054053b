// Stand-in for the TouchScript plug-in's gestures (TouchScript.Gestures): components that read the
// engine's touch input (Input, which the host and the tests feed) each frame. A tap is one finger
// lifting within TapTime and TapDistance of where it pressed; a scale is two fingers moving apart
// or together.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class TapGesture : MonoBehaviour
	{
		public const float TapTime = 0.5f, TapDistance = 20f;

		public event EventHandler<EventArgs> Tapped;

		public Vector2 ScreenPosition { get; private set; }

		float pressTime;
		Vector2 pressPosition;
		bool pressed;

		void Update()
		{
			if (Input.touchCount != 1) { pressed = false; return; }
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) { pressed = true; pressTime = Time.time; pressPosition = touch.position; }
			else if (touch.phase == TouchPhase.Ended && pressed)
			{
				pressed = false;
				if (Time.time - pressTime <= TapTime && (touch.position - pressPosition).magnitude <= TapDistance)
				{
					ScreenPosition = touch.position;
					Tapped?.Invoke(this, EventArgs.Empty);
				}
			}
		}
	}

	/// <summary>Two fingers scaling: Scaled each frame they move, ScaleCompleted when one lifts.</summary>
	public class ScaleGesture : MonoBehaviour
	{
		public event EventHandler<EventArgs> Scaled;
		public event EventHandler<EventArgs> ScaleCompleted;

		/// <summary>The distance between the fingers against the last frame's.</summary>
		protected float deltaScale = 1f;
		float lastDistance;
		bool scaling;

		void Update()
		{
			if (Input.touchCount < 2)
			{
				lastDistance = 0;
				if (scaling) { scaling = false; ScaleCompleted?.Invoke(this, EventArgs.Empty); }
				return;
			}
			float distance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
			if (lastDistance > 0 && distance > 0 && distance != lastDistance)
			{
				deltaScale = distance / lastDistance;
				scaling = true;
				Scaled?.Invoke(this, EventArgs.Empty);
			}
			lastDistance = distance;
		}
	}

	/// <summary>A rotate gesture; the game's handlers of it do nothing, so it raises nothing.</summary>
	public class RotateGesture : MonoBehaviour
	{
	}
}

namespace TouchScript.Gestures.Simple
{
	public class SimpleScaleGesture : ScaleGesture
	{
		public float LocalDeltaScale => deltaScale;
	}
}

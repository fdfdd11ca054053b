// Stand-in for the LeanTween tweening plug-in: the static calls the game's TweenBridge makes and the
// LTDescr settings it chains. Tweens run on the engine stand-in's simulated clock, advanced once a
// frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, animationCurve, punch, once, clamp, pingPong, easeOutBack }

public class LTDescr
{
	internal GameObject target;
	internal float from, to, time, delay, passed;
	internal int repeat = 1;
	internal bool pingPong, onCompleteOnRepeat, forward = true, done;
	internal LeanTweenType easeType = LeanTweenType.linear;
	internal AnimationCurve curve;
	internal Action<float> onUpdate;
	internal Action<Vector3> onUpdateVector;
	internal Vector3 fromVector, toVector;
	internal Func<Vector3> readVector;
	internal Action onComplete;

	public LTDescr setFrom(Vector3 value) { fromVector = value; from = value.x; readVector = null; return this; }
	public LTDescr setDelay(float value) { delay = value; return this; }
	public LTDescr setRepeat(int value) { repeat = value; return this; }
	public LTDescr setEase(LeanTweenType value) { easeType = value; return this; }
	public LTDescr setEase(AnimationCurve value) { curve = value; easeType = LeanTweenType.animationCurve; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; repeat = -1; return this; }
	public LTDescr setOnComplete(Action value) { onComplete = value; return this; }
	public LTDescr setOnCompleteOnRepeat(bool value) { onCompleteOnRepeat = value; return this; }

	float Ease(float t)
	{
		switch (easeType)
		{
			case LeanTweenType.animationCurve: return curve.Evaluate(t);
			case LeanTweenType.easeOutQuad: return 1 - (1 - t) * (1 - t);
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			// easeOutBack and punch fall back to linear here, while LeanTween gives easeOutBack an
			// overshoot past the end value and punch its own shaking curve.
			default: return t;
		}
	}

	/// <summary>Advances by dt; returns false once finished.</summary>
	internal bool Step(float dt)
	{
		if (done) return false;
		if (!(target is null) && target == null) return false;
		if (delay > 0) { delay -= dt; if (delay > 0) return true; dt = -delay; delay = 0; }
		if (readVector != null) { fromVector = readVector(); readVector = null; }
		passed += dt;
		float t = time <= 0 ? 1 : Mathf.Clamp01(passed / time);
		float e = Ease(forward ? t : 1 - t);
		onUpdate?.Invoke(Mathf.LerpUnclamped(from, to, e));
		onUpdateVector?.Invoke(Vector3.LerpUnclamped(fromVector, toVector, e));
		if (t < 1) return true;
		passed = 0;
		if (pingPong) forward = !forward;
		if (repeat > 0) repeat--;
		if (repeat != 0)
		{
			if (onCompleteOnRepeat) onComplete?.Invoke();
			return true;
		}
		done = true;
		onComplete?.Invoke();
		return false;
	}
}

public static class LeanTween
{
	class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr d in tweens.ToArray())
				if (!d.Step(Time.deltaTime)) tweens.Remove(d);
		}
	}

	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static Runner runner;

	static LTDescr Add(LTDescr d)
	{
		// LeanTween marks its own runner object DontDestroyOnLoad, but no such call is made here;
		// once the runner is destroyed, the tweens still listed are dropped and a new runner is
		// made at the next Add.
		if (runner == null)
		{
			tweens.Clear();
			var go = new GameObject("~LeanTween");
			runner = go.AddComponent<Runner>();
		}
		tweens.Add(d);
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
		Add(new LTDescr { target = gameObject, from = from, to = to, time = time, onUpdate = callOnUpdate });

	public static LTDescr move(RectTransform rect, Vector3 to, float time) =>
		Add(new LTDescr { target = rect.gameObject, time = time, toVector = to, readVector = () => rect.anchoredPosition3D, onUpdateVector = v => rect.anchoredPosition3D = v });

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
		Add(new LTDescr { target = gameObject, time = time, toVector = to, readVector = () => gameObject.transform.position, onUpdateVector = v => gameObject.transform.position = v });

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) =>
		Add(new LTDescr { target = gameObject, time = time, toVector = to, readVector = () => gameObject.transform.eulerAngles, onUpdateVector = v => gameObject.transform.eulerAngles = v });

	public static LTDescr delayedCall(float delay, Action callback) => delayedCall(null, delay, callback);

	public static LTDescr delayedCall(GameObject gameObject, float delay, Action callback) =>
		Add(new LTDescr { target = gameObject, time = delay, onComplete = callback });

	public static LTDescr delayedCall(float delay, Action<object> callback)
	{
		LTDescr d = delayedCall(null, delay, null);
		d.onComplete = () => callback(null);
		return d;
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => ReferenceEquals(d.target, gameObject));
	}

	public static bool isTweening(GameObject gameObject) => tweens.Exists(d => ReferenceEquals(d.target, gameObject));
}

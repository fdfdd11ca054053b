/*
 * Each method passes its arguments unchanged to the LeanTween call of the same name and wraps the
 * returned tween description in a Tweener, so settings can be chained on it; cancel returns
 * nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's entry to tweening: each call starts a LeanTween tween and hands back a Tweener to
/// chain its settings on.
/// </summary>
public static class TweenBridge
{
    public static Tweener value(GameObject _go, Action<float> _onUpdate, float _from, float _to, float _time)
    {
        return new Tweener(LeanTween.value(_go, _onUpdate, _from, _to, _time));
    }

    public static Tweener move(RectTransform _rect, Vector3 _to, float _time)
    {
        return new Tweener(LeanTween.move(_rect, _to, _time));
    }

    public static Tweener rotate(GameObject _go, Vector3 _to, float _time)
    {
        return new Tweener(LeanTween.rotate(_go, _to, _time));
    }

    public static Tweener delayedCall(float _delay, Action _callback)
    {
        return new Tweener(LeanTween.delayedCall(_delay, _callback));
    }

    public static Tweener delayedCall(float _delay, Action<object> _callback)
    {
        return new Tweener(LeanTween.delayedCall(_delay, _callback));
    }

    /// <summary>
    /// Binding the delayed call to _go ties it to that object, so cancel(_go) can stop it together
    /// with the object's other tweens.
    /// </summary>
    public static Tweener delayedCall(GameObject _go, float _delay, Action _callback)
    {
        return new Tweener(LeanTween.delayedCall(_go, _delay, _callback));
    }

    public static void cancel(GameObject _go)
    {
        // This stops the tweens LeanTween holds for the object, such as value, rotate or the
        // object-bound delayedCall started on it.
        LeanTween.cancel(_go);
    }
}

/*
 * Wraps a LeanTween descriptor so callers set it up through one class: each setter passes its
 * argument to the wrapped LTDescr and returns this wrapper, so calls can be chained.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Tweener
{
    public Tweener(LTDescr lTDescr)
    {
        _target = lTDescr;
    }
    
    /// <summary>
    /// The descriptor every call forwards to; only the constructor assigns it.
    /// </summary>
    private LTDescr _target;
    public Tweener cancel()
    {
        return this;
    }

    public Tweener setFrom(Vector3 from)
    {
        _target.setFrom(from);
        return this;
    }
    
    public Tweener setDelay(float delay)
    {
        _target.setDelay(delay);
        return this;
    }
    public Tweener setRepeat(int repeat)
    {
        _target.setRepeat(repeat);
        return this;
    }
    
    public Tweener setEase(LeanTweenType type)
    {
        _target.setEase(type);
        return this;
    }
    /// <summary>
    /// Overload that takes a custom curve instead of a named ease type.
    /// </summary>
    public Tweener setEase(AnimationCurve curve)
    {
        _target.setEase(curve);
        return this;
    }
    public Tweener setLoopPingPong()
    {
        _target.setLoopPingPong();
        return this;
    }
    
    public Tweener setOnComplete(Action onComplete)
    {
        _target.setOnComplete(onComplete);
        return this;
    }
    
    /// <summary>
    /// Makes the same setOnComplete call as the method above but returns nothing, so it ends a
    /// chain.
    /// </summary>
    public void AddOnCompleteCallback(Action onComplete)
    {
        _target.setOnComplete(onComplete);
    }
    
    public Tweener setOnCompleteOnRepeat(bool isOn)
    {
        _target.setOnCompleteOnRepeat(isOn);
        return this;
    }
}

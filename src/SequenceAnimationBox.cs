using System;
using Ralmero;
using UnityEngine;

/// <summary>
/// HUD parts that come in one after another: playing runs each animation to its shown state (1) in
/// order; reversed, it runs them back to hidden (0) from the last. Reset snaps them all hidden.
/// </summary>
public class SequenceAnimationBox : MonoBehaviour
{
	[SerializeField]
	private RalmeroAnimation[] animations = new RalmeroAnimation[0];

	public void Reset()
	{
		foreach (RalmeroAnimation anim in animations)
		{
			anim.CurrentStateIndex = 0;
		}
	}

	public void PlaySequenceAnimation(Action _callback, bool _isReverse)
	{
		Play(_isReverse ? animations.Length - 1 : 0, _isReverse, _callback);
	}

	private void Play(int _idx, bool _isReverse, Action _callback)
	{
		if (_idx < 0 || _idx >= animations.Length)
		{
			if (_callback != null)
			{
				_callback();
			}
			return;
		}
		animations[_idx].AcceptSetRequestedStateIndex(_isReverse ? 0 : 1, delegate
		{
			Play(_isReverse ? _idx - 1 : _idx + 1, _isReverse, _callback);
		});
	}
}

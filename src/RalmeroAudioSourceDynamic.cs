/*
 * Plays a per-state AudioClip on one AudioSource. A run plays the clip for the requested state,
 * and ReportState plays the clip for the current state. A null entry plays nothing and leaves the
 * source as it was.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RalmeroAudioSourceDynamic : Ralmero.RalmeroAnimation
{
    [SerializeField]
    protected AudioSource audioSource;
    
    [SerializeField]
    protected List<AudioClip> stateAudioClip = new List<AudioClip>();

    public List<AudioClip> StateAudioClip
    {
        get
        {
            return stateAudioClip;
        }
    }

    protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
    {
        base.ReportRunAnimation(_callback, _isUseSmoothFPS);
        // The coroutine starts playback at once and ends after one frame, regardless of clip
        // length.
        StartCoroutine(Run(_callback));
    }

    protected override IEnumerator Run(Delegate.VoidDelegate _callback)
    {
        // The requested index must lie inside stateAudioClip.
        if (StateAudioClip[RequestedStateIndex] != null)
        {
            audioSource.clip = StateAudioClip[RequestedStateIndex];
            audioSource.Play();
        }

        yield return null;
    }

    protected override void ReportState()
    {
        if (StateAudioClip[CurrentStateIndex] != null)
        {
            audioSource.clip = StateAudioClip[CurrentStateIndex];
            audioSource.Play();
        }
    }
}

using System.Collections;
using UnityEngine;

namespace Ralmero
{
    /// <summary>
    /// What a state of an animation does: run the animation (looping while requested), or hold
    /// a pose at the start, middle or end of the forward or reverse run.
    /// </summary>
    public enum AnimationStates
    {
        Animate,
        AtAnimationStart,
        AtAnimationMiddle,
        AtAnimationEnd,
        AtReverseAnimationStart,
        AtReverseAnimationMiddle,
        AtReverseAnimationEnd,
        ReverseAnimate
    }

    /// <summary>
    /// A changer whose states are reached by an animated run: requesting a state index starts a
    /// run towards it (Run, started by the subclass in ReportRunAnimation), and the callback fires
    /// when it ends. Requesting the state it is already in does nothing but call back.
    /// </summary>
    public abstract class RalmeroAnimation : RalmeroChanger
    {
        protected int requestedStateIndex;

        protected bool isAnimReversed;

        [SerializeField]
        protected bool isUseSmoothFPS;

        public int RequestedStateIndex
        {
            get
            {
                return this.requestedStateIndex;
            }

            set
            {
                this.AcceptSetRequestedStateIndex(value, null);
            }
        }

        public void AcceptSetRequestedStateIndex(int _stateIndex, Delegate.VoidDelegate _callback)
        {
            if (_stateIndex == this.currentStateIndex && _stateIndex == this.requestedStateIndex)
            {
                Delegate.SafeCall(_callback);
                return;
            }

            this.requestedStateIndex = _stateIndex;
            this.ReportRunAnimation(_callback, this.isUseSmoothFPS);
        }

        /// <summary>
        /// The next run or state set prepares the component again (captures its start pose anew).
        /// </summary>
        public void AcceptReset()
        {
            this.isSet = false;
        }

        protected abstract IEnumerator Run(Delegate.VoidDelegate _callback);

        protected virtual void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
        }
    }
}

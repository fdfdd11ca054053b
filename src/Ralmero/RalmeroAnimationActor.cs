/*
 * Holds the settings of an animation that moves one object: the pose kind of each state, the run
 * length and the changers to update afterwards. A state request first checks that the component
 * still exists and is active. It then works out from the requested state's kind whether the run
 * goes in reverse, and starts the subclass's Run coroutine, either at once or queued on the shared
 * frame helper, which starts one queued run a frame.
 */
using UnityEngine;
using Ralmero.Utility;

namespace Ralmero
{
    /// <summary>
    /// An animation that moves one object over intervalTime, with one AnimationStates entry per
    /// state. After each pass the requested index is passed on to the after-animation changers.
    /// </summary>
    public abstract class RalmeroAnimationActor : RalmeroAnimation
    {
        [SerializeField]
        protected AnimationStates[] stateAry = new AnimationStates[0];

        [SerializeField]
        protected float intervalTime = 0.3f;

        [SerializeField]
        protected GameObject animatedGO;

        [SerializeField]
        protected bool isStartInstant;

        [Tooltip("Changers that are set to the requested state after each animation pass.")]
        [SerializeField]
        protected RalmeroChanger[] afterAnimationChangerAry;

        public GameObject AnimatedGO
        {
            get
            {
                return this.animatedGO;
            }
        }

        protected void ReportAfterAnimationChangersStateIndex()
        {
            if (this.afterAnimationChangerAry == null)
            {
                return;
            }

            for (int i = 0; i < this.afterAnimationChangerAry.Length; i++)
            {
                this.afterAnimationChangerAry[i].CurrentStateIndex = this.requestedStateIndex;
            }
        }

        protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
            // A destroyed or inactive component starts nothing, and in that case the callback is
            // never called.
            if (this == null || !this.gameObject.activeInHierarchy)
            {
                return;
            }

            base.ReportRunAnimation(_callback, _isUseSmoothFPS);

            if (this.RequestedStateIndex >= 0 && this.RequestedStateIndex < this.stateAry.Length)
            {
                AnimationStates state = this.stateAry[this.RequestedStateIndex];
                // Only the four reverse kinds set the flag; an index outside stateAry leaves the
                // flag as it was.
                this.isAnimReversed = state == AnimationStates.ReverseAnimate ||
                    state == AnimationStates.AtReverseAnimationStart ||
                    state == AnimationStates.AtReverseAnimationMiddle ||
                    state == AnimationStates.AtReverseAnimationEnd;
            }

            if (_isUseSmoothFPS)
            {
                RalmeroFrameHelper.Instance.AcceptRun(() =>
                {
                    // Checked again because the queued run may start frames later, after the
                    // object was destroyed or deactivated.
                    if (this == null || !this.gameObject.activeInHierarchy)
                    {
                        return;
                    }

                    this.StartCoroutine(this.Run(_callback));
                });
            }
            else
            {
                this.StartCoroutine(this.Run(_callback));
            }
        }
    }
}

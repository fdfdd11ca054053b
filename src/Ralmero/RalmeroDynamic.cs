/*
 * Data-driven state animation. Parallel lists give each state index an interval time, a curve and
 * an AnimationStates kind. ReportRunAnimation picks the direction from the requested state's kind
 * and starts the Run coroutine, either at once or through RalmeroFrameHelper.Instance.AcceptRun.
 * Run converts elapsed time into a completion ratio and passes it to ReportCurrentFrame;
 * subclasses can override that method, and by default it raises onCurrentFrameReported. A running
 * coroutine ends early when requestedStateIndex changes from the index it captured at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Ralmero.Utility;

namespace Ralmero
{
    public abstract class RalmeroDynamic : RalmeroAnimation
    {
    #region stateTransition

        [HideInInspector]
        [SerializeField]
        protected int stateNum = 0;

        public int StateNum
        {
            get
            {
                return this.stateNum;
            }

            set
            {
                this.stateNum = value;
            }
        }

        /// <summary>
        /// Receives the completion ratio after any reverse mirroring. The ratio runs from 0 up to
        /// just below 1 during play, and 1 is added for the final pose of non-looping states.
        /// </summary>
        public System.Action<float> onCurrentFrameReported;
        
        /// <summary>
        /// These lists are indexed by state index and must stay in step with animCurves and
        /// animStates. Run reads them with no bounds checks, so every index that can be requested
        /// needs an entry in each list.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected List<float> intervalTimes = new List<float>();
        [HideInInspector]
        [SerializeField]
        protected List<AnimationCurve> animCurves = new List<AnimationCurve>(); // evalue at the time-ratio to get speed-ratio
        [HideInInspector]
        [SerializeField]
        protected List<AnimationStates> animStates = new List<AnimationStates>();

        public List<float> IntervalTimes
        {
            get
            {
                return this.intervalTimes;
            }
        }

        public List<AnimationCurve> AnimCurves
        {
            get
            {
                return animCurves;
            }
        }

        public List<AnimationStates> AnimStates
        {
            get
            {
                return animStates;
            }
        }

        /// <summary>
        /// Keeps requestedStateIndex equal to currentStateIndex. A running coroutine compares
        /// requestedStateIndex with its captured index, so this assignment can end a coroutine that
        /// is playing a different state.
        /// </summary>
        protected override void ReportState()
        {
            this.requestedStateIndex = this.currentStateIndex;
        }

        protected virtual void ReportCurrentFrame(float _completionRatio)
        {
            if (this.onCurrentFrameReported != null)
            {
                this.onCurrentFrameReported(_completionRatio);
            }
        }

        /// <summary>
        /// For example, 0.3 is reported as 0.7.
        /// </summary>
        protected virtual void ReportCurrentReverseFrame(float _completionRatio)
        {
            this.ReportCurrentFrame(1.0f - _completionRatio);
        }

        protected override IEnumerator Run(Delegate.VoidDelegate _callback)
        {
            // For looping kinds the callback fires right away while the loop keeps going. It can
            // then fire again when the run is interrupted or ends.
            if (this.animStates[this.RequestedStateIndex] == AnimationStates.Animate ||
                    this.animStates[this.RequestedStateIndex] == AnimationStates.ReverseAnimate)
            {
                this.currentStateIndex = this.requestedStateIndex;
                Delegate.SafeCall(_callback);
            }

            // Direction and index are captured once, so a later request cannot change what this
            // run plays; it can only stop it.
            bool isThreadAnimReversed = this.isAnimReversed;

            int threadRequestedStateIdx = this.requestedStateIndex;

            do
            {
                float intervalTimesPassed = 0.0f;
                while(intervalTimesPassed < this.intervalTimes[threadRequestedStateIdx])
                {
                    // A newer request ends this run without changing currentStateIndex. A
                    // non-looping state is first snapped to its final pose, while a looping state
                    // keeps whatever frame it last drew.
                    if(this.requestedStateIndex != threadRequestedStateIdx)
                    {
                        if (this.animStates[threadRequestedStateIdx] != AnimationStates.Animate &&
                                this.animStates[threadRequestedStateIdx] != AnimationStates.ReverseAnimate)
                        {
                            if (isThreadAnimReversed)
                            {
                                this.ReportCurrentReverseFrame(1.0f);
                            }
                            else
                            {
                                this.ReportCurrentFrame(1.0f);
                            }
                        }

                        Delegate.SafeCall(_callback);
                        yield break;
                    }

                    if(isThreadAnimReversed)
                    {
                        // Any change in the request would already have exited above, so this
                        // divisor is the same interval as the loop bound.
                        this.ReportCurrentReverseFrame(intervalTimesPassed / 
                            this.intervalTimes[this.RequestedStateIndex]);
                    }
                    else
                    {
                        this.ReportCurrentFrame(intervalTimesPassed / 
                            this.intervalTimes[this.RequestedStateIndex]);
                    }

                    // Yielding before adding deltaTime makes the first frame report ratio 0. At 60
                    // fps, a 0.5 s interval reports 0, about 0.033, and so on up to just below 1.
                    yield return null;
                    intervalTimesPassed += Time.deltaTime;
                }

                // Only held kinds snap to the end pose. Looping kinds restart at ratio 0 on the
                // next pass.
                if (this.animStates[threadRequestedStateIdx] != AnimationStates.Animate &&
                        this.animStates[threadRequestedStateIdx] != AnimationStates.ReverseAnimate)
                {
                    if (isThreadAnimReversed)
                    {
                        this.ReportCurrentReverseFrame(1.0f);
                    }
                    else
                    {
                        this.ReportCurrentFrame(1.0f);
                    }
                }
            } while (this.animStates[this.RequestedStateIndex] == AnimationStates.Animate ||
                    this.animStates[this.RequestedStateIndex] == AnimationStates.ReverseAnimate);

            this.currentStateIndex = this.requestedStateIndex;

            // One frame passes between committing the state and the final callback.
            yield return null;

            Delegate.SafeCall(_callback);
        }

        protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
            // A destroyed object compares equal to null under Unity's overloaded equality check,
            // and an inactive object cannot start coroutines, so both cases return before any
            // state is touched.
            if(this == null ||
                !this.gameObject.activeInHierarchy)
            {
                return;
            }

            base.ReportRunAnimation(_callback, _isUseSmoothFPS);

            bool threadIsUseSmoothFPS = _isUseSmoothFPS;

            // The four reverse kinds set reversed playback, and every other kind clears it.
            if (this.animStates[this.RequestedStateIndex] == AnimationStates.ReverseAnimate ||
                this.animStates[this.RequestedStateIndex] == AnimationStates.AtReverseAnimationStart ||
                this.animStates[this.RequestedStateIndex] == AnimationStates.AtReverseAnimationMiddle ||
                this.animStates[this.RequestedStateIndex] == AnimationStates.AtReverseAnimationEnd)
            {
                this.isAnimReversed = true;
            }
            else
            {
                this.isAnimReversed = false;
            }

            if (threadIsUseSmoothFPS)
            {
                RalmeroFrameHelper.Instance.AcceptRun(() => 
                {
                    // Checked again because the object may have been destroyed or deactivated
                    // before the deferred action runs.
                    if(this == null || 
                        !this.gameObject.activeInHierarchy)
                    {
                        return;
                    }

                    this.StartCoroutine(Run(_callback));
                });
            }
            else
            {
                this.StartCoroutine(Run(_callback));
            }
        }
    #endregion // stateTransition

    #region unity functions
        protected void Awake()
        {
            if (this.isAutoSet)
            {
                this.ReportSet();
            }
        }
    #endregion  // unity functions

        protected RalmeroDynamic()
        {
        }
    }
}

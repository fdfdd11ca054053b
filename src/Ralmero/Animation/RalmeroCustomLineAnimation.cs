/*
 * Moves one object's local position in a straight line from a recorded start point to that point
 * plus targetDelta. An AnimationCurve turns the elapsed-time ratio into the blend between the two
 * points. Set records both endpoints once. ReportState snaps the object to fixed points on the
 * curve for the held states. The Run coroutine plays the motion frame by frame, backwards when
 * isAnimReversed is set, and repeats whole cycles while the requested state stays Animate.
 * ReportState and Start call Set if it has not run, while Run relies on it having run already.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.Animation
{
    public class RalmeroCustomLineAnimation : RalmeroAnimationActor
    {
        /// <summary>
        /// Offset added to the recorded start in Set. For example, start (1,0,0) with delta (0,2,0)
        /// gives target (1,2,0).
        /// </summary>
        [SerializeField]
        protected Vector3 targetDelta;

        protected Vector3 targetPos;

        protected Vector3 startPos;

        /// <summary>
        /// Maps the time ratio 0..1 to a blend. Vector3.Lerp clamps the blend to 0..1, so curve
        /// values outside that range hold the object at an endpoint instead of overshooting.
        /// </summary>
        [SerializeField]
        protected AnimationCurve customAnimationPath;

        public AnimationCurve CustomAnimationPath
        {
            get
            {
                return customAnimationPath;
            }

            set
            {
                customAnimationPath = value;
            }
        }

        protected override void ReportState()
        {
            if (!this.isSet)
            {
                this.Set();
            }

            // Held states read the curve at 0, 0.5 or 1, and the reverse states mirror this:
            // AtReverseAnimationStart shows the end point and AtReverseAnimationEnd shows the
            // start. With the target above and a curve giving 0.25 at time 0.5, both middle states
            // place the object at (1,0.5,0).
            switch (this.stateAry[this.CurrentStateIndex])
            {
                case (AnimationStates.Animate):
                    break;
                case (AnimationStates.AtAnimationStart):
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp (startPos, targetPos, this.CustomAnimationPath.Evaluate (0.0f));
                    break;
                case (AnimationStates.AtAnimationMiddle):
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(startPos, targetPos, this.CustomAnimationPath.Evaluate(0.5f));
                    break;
                case (AnimationStates.AtAnimationEnd):
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(startPos, targetPos, this.CustomAnimationPath.Evaluate(1.0f));
                    break;
                case (AnimationStates.AtReverseAnimationStart):
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(startPos, targetPos, this.CustomAnimationPath.Evaluate(1.0f));
                    break;
                case (AnimationStates.AtReverseAnimationMiddle):
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(startPos, targetPos, this.CustomAnimationPath.Evaluate(0.5f));
                    break;
                case (AnimationStates.AtReverseAnimationEnd):
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(startPos, targetPos, this.CustomAnimationPath.Evaluate(0.0f));
                    break;
                case (AnimationStates.ReverseAnimate):
                    this.RequestedStateIndex = this.CurrentStateIndex;
                    break;
                default:
                    break;
            }
        }

        protected override IEnumerator Run(Delegate.VoidDelegate _callback)
        {
            // Looping kinds become current before playing. Any other requested state becomes
            // current only after the motion ends.
            if (this.stateAry[this.RequestedStateIndex] == AnimationStates.Animate ||
                this.stateAry[this.RequestedStateIndex] == AnimationStates.ReverseAnimate)
            {
                this.CurrentStateIndex = this.RequestedStateIndex;
            }

            // Only Animate repeats. A requested ReverseAnimate plays a single cycle and then the
            // loop ends.
            do
            {
                float intervalTimePassed = 0.0f;

                // An intervalTime of zero or less skips this loop, so the object jumps straight to
                // the final pose written below.
                while (intervalTimePassed < this.intervalTime)
                {
                    float lerpRatio;
                    if (this.isAnimReversed)
                    {
                        // Reversed play reads the curve backwards, so a quarter of the way through
                        // evaluates the curve at 0.75.
                        lerpRatio = this.CustomAnimationPath.Evaluate(1.0f - (intervalTimePassed / this.intervalTime));
                    }
                    else
                    {
                        lerpRatio = this.CustomAnimationPath.Evaluate(intervalTimePassed / this.intervalTime);
                    }

                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(this.startPos, this.targetPos, lerpRatio);

                    // Yielding before adding deltaTime makes the first frame show ratio 0. The
                    // last frame inside the loop stays below 1, which is why the exact end pose is
                    // written after the loop.
                    yield return null;
                    intervalTimePassed += Time.deltaTime;
                }

                if (this.isAnimReversed)
                {
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(this.startPos, this.targetPos, this.CustomAnimationPath.Evaluate (0f));
                }
                else
                {
                    this.AnimatedGO.transform.localPosition = Vector3.Lerp(this.startPos, this.targetPos, this.CustomAnimationPath.Evaluate (1f));
                }
            } while (this.stateAry[this.RequestedStateIndex] == AnimationStates.Animate);

            this.currentStateIndex = this.RequestedStateIndex;

            Delegate.SafeCall(_callback);
        }

        /// <summary>
        /// The isSet guard captures the start point only once, so calling Set again after the
        /// object has moved keeps the original endpoints.
        /// </summary>
        protected override void Set()
        {
            if (this.isSet)
            {
                return;
            }

            this.isSet = true;

            this.startPos = this.animatedGO.transform.localPosition;
            this.targetPos = this.startPos + this.targetDelta;
        }
    #region unity functions

        private void Start()
        {
            if (!this.isSet && this.isAutoSet)
            {
                this.Set();
            }

            if (!this.isStartInstant)
            {
                return;
            }

            // With isStartInstant, state 0 is requested as soon as the component starts.
            this.RequestedStateIndex = 0;
        }
    #endregion  // unity functions
    }
}

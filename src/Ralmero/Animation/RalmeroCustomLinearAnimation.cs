/*
 * Animates the position, scale and rotation of one object together along a single AnimationCurve,
 * each channel switched on by its own flag. Set captures the starting transform once and derives
 * the targets: position by an offset, scale by a per-axis ratio, and rotation by adding Euler
 * degrees. ReportCurrentAnimationFrame is the one method that writes the transform for a given
 * completion ratio, and its reverse variant mirrors that ratio. ReportState uses these for the
 * fixed held states, Run calls them every frame, and OnDisable resets both state indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.Animation
{
    /// <summary>
    /// Will always move from starting pos to targetPosDelta.
    /// We can't use the animationCurve 'splitter' because it will distort the transition.
    /// 
    /// Checklist for using this class:
    /// 1) add this to a new Gameobject
    /// 2) drag the Gameobject with your desired animation to 'animatedGO'
    /// 3) Change 'TargetPosDelta' to how far you want the object to move from starting pos to current.
    /// </summary>
    public class RalmeroCustomLinearAnimation : RalmeroAnimationActor
    {
        [SerializeField]
        protected Vector3 targetPosDelta;

        /// <summary>
        /// Euler degrees added to the starting rotation. A zero delta turns rotation writing off
        /// even when isRotAnim is true.
        /// </summary>
        [SerializeField]
        protected Vector3 targetRotDelta;

        protected Vector3 targetPos;

        protected Vector3 startPos;

        protected Vector3 targetScale;

        protected Vector3 startScale;

        protected Quaternion targetRot;

        protected Quaternion startRot;

        [SerializeField]
        protected AnimationCurve customAnimationPath;

        [SerializeField]
        protected bool isMoveAnim = true;
        
        [SerializeField]
        protected bool isScaleAnim = true;

        /// <summary>
        /// Per-axis multiplier applied to the starting scale, so the default (1,1,1) leaves scale
        /// unchanged. For example, start (2,2,1) times (0.5,1,2) gives a target of (1,2,2).
        /// </summary>
        [SerializeField]
        protected Vector3 targetScaleRatio = new Vector3 (1.0f, 1.0f, 1.0f);

        [SerializeField]
        protected bool isRotAnim = true;
        
        public Vector3 TargetPosDelta
        {
            get
            {
                return targetPosDelta;
            }

            set
            {
                targetPosDelta = value;
            }
        }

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

        /// <summary>
        /// Each enabled channel evaluates the same curve at the given ratio. If the curve returns
        /// 0.8 at ratio 0.5, position, scale and rotation all sit 80% of the way to their targets.
        /// Lerp clamps the blend, so the curve cannot push past either end.
        /// </summary>
        protected void ReportCurrentAnimationFrame(float _completionRatio)
        {
            if (this.isMoveAnim)
            {
                this.AnimatedGO.transform.localPosition = Vector3.Lerp (
                    this.startPos, this.targetPos, this.CustomAnimationPath.Evaluate (_completionRatio));
            }

            if (this.isScaleAnim)
            {
                this.AnimatedGO.transform.localScale = Vector3.Lerp (
                    this.startScale, this.targetScale, this.CustomAnimationPath.Evaluate (_completionRatio));
            }

            if (this.isRotAnim && this.targetRotDelta != Vector3.zero)
            {
                // Rotation is read and written in world space, while position and scale use local
                // space.
                this.AnimatedGO.transform.rotation = Quaternion.Lerp(
                    this.startRot, this.targetRot, this.CustomAnimationPath.Evaluate(_completionRatio));
            }
        }

        /// <summary>
        /// Mirrors the ratio, so 0.25 draws the frame at 0.75 and 1.0 draws the start pose.
        /// </summary>
        protected void ReportCurrentReverseAnimationFrame(float _completionRatio)
        {
            this.ReportCurrentAnimationFrame (1.0f - _completionRatio);
        }

        protected override void ReportState()
        {
            if (!this.isSet)
            {
                this.Set();
            }

            // The reverse held states pass through the mirror: AtReverseAnimationStart draws the
            // full target pose and AtReverseAnimationEnd draws the start pose.
            switch (this.stateAry[this.CurrentStateIndex])
            {
                case (AnimationStates.Animate):
                    break;
                case (AnimationStates.AtAnimationStart):
                    this.ReportCurrentAnimationFrame(0.0f);
                    break;
                case (AnimationStates.AtAnimationMiddle):
                    this.ReportCurrentAnimationFrame(0.5f);
                    break;
                case (AnimationStates.AtAnimationEnd):
                    this.ReportCurrentAnimationFrame(1.0f);
                    break;
                case (AnimationStates.AtReverseAnimationStart):
                    this.ReportCurrentReverseAnimationFrame(0.0f);
                    break;
                case (AnimationStates.AtReverseAnimationMiddle):
                    this.ReportCurrentReverseAnimationFrame(0.5f);
                    break;
                case (AnimationStates.AtReverseAnimationEnd):
                    this.ReportCurrentReverseAnimationFrame(1.0f);
                    break;
                case (AnimationStates.ReverseAnimate):
                    this.RequestedStateIndex = this.CurrentStateIndex;
                    break;
                default:
                    break;
            }

            // Runs after the switch, so once ReportState returns the requested index equals the
            // current index in every case, including ReverseAnimate.
            this.requestedStateIndex = this.currentStateIndex;
        }

        protected override IEnumerator Run(Delegate.VoidDelegate _callback)
        {
            // A requested index past the end of stateAry skips the animation, logs the index and
            // array length, and still fires the callback.
            if (this.stateAry.Length > this.RequestedStateIndex)
            {
                if (this.stateAry[this.RequestedStateIndex] == AnimationStates.Animate ||
                    this.stateAry[this.RequestedStateIndex] == AnimationStates.ReverseAnimate)
                {
                    this.currentStateIndex = this.RequestedStateIndex;
                }

                do
                {
                    float intervalTimePassed = 0.0f;

                    // An intervalTime of zero or less skips the per-frame loop, and only the final
                    // pose is drawn. Yielding before adding deltaTime makes the first frame show
                    // ratio 0.
                    while (intervalTimePassed < this.intervalTime)
                    {
                        if (this.isAnimReversed)
                        {
                            this.ReportCurrentReverseAnimationFrame(intervalTimePassed / this.intervalTime);
                        }
                        else
                        {
                            this.ReportCurrentAnimationFrame(intervalTimePassed / this.intervalTime);
                        }

                        yield return null;
                        intervalTimePassed += Time.deltaTime;
                    }

                    if (this.isAnimReversed)
                    {
                        // The loop stops short of ratio 1, so each cycle finishes by drawing the
                        // exact end pose for its direction.
                        this.ReportCurrentReverseAnimationFrame(1.0f);
                    }
                    else
                    {
                        this.ReportCurrentAnimationFrame(1.0f);
                    }

                    // Called once per completed cycle, after the final pose and before the extra
                    // frame wait that precedes the repeat check.
                    this.ReportAfterAnimationChangersStateIndex();

                    yield return null;
                } while (this.stateAry[this.RequestedStateIndex] == AnimationStates.Animate);

                // Non-looping requests become current only here, after the motion has finished.
                this.currentStateIndex = this.requestedStateIndex;
            }
            else
            {
                RalmeroDebug.Log("RalmeroCustomLinearAnimation: state " + 
                    this.RequestedStateIndex + " not found from stateAry of " + this.stateAry.Length);
            }

            Delegate.SafeCall(_callback);
        }

        /// <summary>
        /// The isSet guard fixes the start and targets at the first call, and later calls leave
        /// them as they were.
        /// </summary>
        protected override void Set()
        {
            if (this.isSet)
            {
                return;
            }

            this.isSet = true;

            this.startPos = this.animatedGO.transform.localPosition;
            this.targetPos = this.startPos + this.targetPosDelta;

            this.startScale = this.AnimatedGO.transform.localScale;
            this.targetScale = new Vector3(
                this.startScale.x * this.targetScaleRatio.x,
                this.startScale.y * this.targetScaleRatio.y,
                this.startScale.z * this.targetScaleRatio.z);

            this.startRot = this.AnimatedGO.transform.rotation;
            this.targetRot = this.startRot;
            // The start Euler angles plus the delta are turned back into a quaternion. For
            // example, a start yaw of 30 plus a delta of (0,90,0) gives a target yaw of 120.
            this.targetRot.eulerAngles += this.targetRotDelta;
        }

    #region unity functions
        /// <summary>
        /// Both indices are set to -1, which matches no entry of stateAry.
        /// </summary>
        protected void OnDisable()
        {
            this.currentStateIndex = -1;
            this.requestedStateIndex = -1;
        }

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

            // Clears the current index before requesting state 0, so the request does not equal
            // the current index.
            this.currentStateIndex = -1;
            this.RequestedStateIndex = 0;
        }
    #endregion  // unity functions
    }
}

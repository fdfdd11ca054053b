/*
 * Moves a target transform between the local poses of a list of state points, using the state and
 * timing machinery of the RalmeroDynamic base. Set picks the starting state from where the target
 * sits. Each run records the target's pose, then every frame blends from that pose toward the
 * requested point along that state's curve. ReportState snaps the target onto the current state's
 * point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.Animation
{
    /// <summary>
    /// Moves a transform between points: state i is the local position and rotation of
    /// statePoints[i], reached along that state's curve in its interval.
    /// </summary>
    public class RalmeroTransformDynamic : RalmeroDynamic
    {
        [SerializeField]
        protected Transform target;

        [SerializeField]
        protected List<Transform> statePoints = new List<Transform>();

        protected Vector3 startPosition;
        protected Quaternion startRotation;

        /// <summary>
        /// Starts in the state of the point the target sits at.
        /// </summary>
        protected override void Set()
        {
            for (int i = 0; i < this.statePoints.Count; i++)
            {
                // Unity's Vector3 equality is approximate. If several points match, the last one
                // wins; if none match, the base's indices are kept.
                if (this.statePoints[i].localPosition == this.target.localPosition)
                {
                    this.currentStateIndex = i;
                    this.requestedStateIndex = i;
                }
            }
            base.Set();
        }

        protected override void ReportState()
        {
            // This snaps to the exact pose, leaving no residue from interpolation.
            this.target.localPosition = this.statePoints[this.CurrentStateIndex].localPosition;
            this.target.localRotation = this.statePoints[this.CurrentStateIndex].localRotation;
            base.ReportState();
        }

        protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
            // The pose is captured once per run, so every frame blends from where the run began
            // rather than from the moving target.
            this.startPosition = this.target.localPosition;
            this.startRotation = this.target.localRotation;
            base.ReportRunAnimation(_callback, _isUseSmoothFPS);
        }

        protected override void ReportCurrentFrame(float _completionRatio)
        {
            // The curve maps completion to a blend ratio. A ratio of 0.5 puts the target halfway.
            // Lerp clamps ratios outside 0 to 1, so a curve that overshoots holds at the ends.
            float ratio = this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio);
            Transform point = this.statePoints[this.RequestedStateIndex];
            this.target.localPosition = Vector3.Lerp(this.startPosition, point.localPosition, ratio);
            this.target.localRotation = Quaternion.Lerp(this.startRotation, point.localRotation, ratio);
            base.ReportCurrentFrame(_completionRatio);
        }
    }
}

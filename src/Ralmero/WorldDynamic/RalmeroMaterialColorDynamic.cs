/*
 * Blends a material's colour towards each state's listed colour: a direct state set applies it at
 * once, and a run lerps frame by frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.WorldDynamic
{
    /// <summary>
    /// The 3D world's sibling of RalmeroImageColorDynamic: blends its material's colour towards
    /// the colour of each state.
    /// </summary>
    public class RalmeroMaterialColorDynamic : RalmeroDynamic
    {
        [SerializeField]
        protected List<Color> stateColors = new List<Color>();

        protected Material material;

        /// <summary>
        /// Captured at run start, so every frame blends from the same origin rather than from the
        /// previous frame's colour.
        /// </summary>
        protected Color startColor;

        public Material Material { get { return this.material ?? (this.material = new Material()); } }

        protected override void ReportState()
        {
            this.Material.color = this.stateColors[this.CurrentStateIndex];
            base.ReportState();
        }

        protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
            this.startColor = this.Material.color;
            base.ReportRunAnimation(_callback, _isUseSmoothFPS);
        }

        protected override void ReportCurrentFrame(float _completionRatio)
        {
            // The requested state's curve turns completion into the blend weight, e.g. a weight of
            // 0.5 from white to black gives mid grey.
            this.Material.color = Color.Lerp(this.startColor, this.stateColors[this.RequestedStateIndex], this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
            base.ReportCurrentFrame(_completionRatio);
        }
    }
}

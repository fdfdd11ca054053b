/*
 * Drives the colors of a list of UI Graphics and Shadow effects from per-state target colors.
 * ReportState snaps them to the target, and ReportCurrentFrame fades them, called by the base Run
 * each frame. Before each run, ReportRunAnimation copies the colors currently shown into the start
 * lists, so every fade begins from what is on screen. A per-state flag limits the change to alpha
 * only or to RGB only, otherwise the whole color is replaced. stateColors and both flag lists need
 * an entry for each state index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ralmero.UI
{
    public class RalmeroImageColorDynamic : RalmeroDynamic
    {
        /// <summary>
        /// One entry per graphic or shadow, in the same order. Set builds these lists and each run
        /// refreshes them.
        /// </summary>
        protected List<Color> startColors;
        protected List<Color> startShadowColors;

        [HideInInspector]
        [SerializeField]
        protected List<bool> isStateChangeRGBOnly = new List<bool>();
        [HideInInspector]
        [SerializeField]
        protected List<bool> isStateChangeAplhaOnly = new List<bool>();
        [HideInInspector]
        [SerializeField]
        protected List<Color> stateColors = new List<Color>();

        public List<bool> IsStateChangeRGBOnly
        {
            get
            {
                return this.isStateChangeRGBOnly;
            }
        }

        public List<bool> IsStateChangeAplhaOnly
        {
            get
            {
                return this.isStateChangeAplhaOnly;
            }
        }

        public List<Color> StateColors
        {
            get
            {
                return this.stateColors;
            }
        }

        [SerializeField]
        protected List<Graphic> graphics = new List<Graphic>();

        public List<Graphic> Graphics
        {
            get
            {
                return this.graphics;
            }
        }

        [SerializeField]
        protected List<Shadow> shadows = new List<Shadow>();

        public List<Shadow> Shadows
        {
            get
            {
                return this.shadows;
            }
        }

        protected override void ReportState()
        {
            if (this.StateColors.Count > 0)
            {
                // Alpha-only is checked first, so a state with both flags set changes only alpha.
                if(this.isStateChangeAplhaOnly[this.CurrentStateIndex])
                {
                    for(int i = 0; i < this.graphics.Count; i++)
                    {
                        // Color is a struct, so it is copied, changed and written back as a whole.
                        Color graphicColor = this.graphics[i].color;
                        graphicColor.a = StateColors[CurrentStateIndex].a;
                        this.graphics[i].color = graphicColor;
                    }

                    for (int i = 0; i < this.shadows.Count; i++)
                    {
                        Color shadowColor = this.shadows[i].effectColor;
                        shadowColor.a = StateColors[CurrentStateIndex].a;
                        this.shadows[i].effectColor = shadowColor;
                    }
                }
                else if(this.isStateChangeRGBOnly[this.CurrentStateIndex])
                {
                    for (int i = 0; i < this.graphics.Count; i++)
                    {
                        Color graphicColor = this.graphics[i].color;
                        graphicColor.r = StateColors[CurrentStateIndex].r;
                        graphicColor.g = StateColors[CurrentStateIndex].g;
                        graphicColor.b = StateColors[CurrentStateIndex].b;
                        this.graphics[i].color = graphicColor;
                    }

                    for (int i = 0; i < this.shadows.Count; i++)
                    {
                        Color shadowColor = this.shadows[i].effectColor;
                        shadowColor.r = StateColors[CurrentStateIndex].r;
                        shadowColor.g = StateColors[CurrentStateIndex].g;
                        shadowColor.b = StateColors[CurrentStateIndex].b;
                        this.shadows[i].effectColor = shadowColor;
                    }
                }
                else
                {
                    // Graphics and shadows all receive the same full state color.
                    for (int i = 0; i < this.graphics.Count; i++)
                    {
                        this.graphics[i].color = StateColors[CurrentStateIndex];
                    }
                    for (int i = 0; i < this.shadows.Count; i++)
                    {
                        this.shadows[i].effectColor = StateColors[CurrentStateIndex];
                    }
                }
            }

            // Lets the base realign the requested index after the colors are applied.
            base.ReportState();
        }

        /// <summary>
        /// Each goal color is the graphic's color with only the chosen channels replaced. The other
        /// channels start equal to the start color and stay there. For example, start (1,0,0,1)
        /// fading to alpha 0 with a curve value of 0.5 gives (1,0,0,0.5).
        /// </summary>
        protected override void ReportCurrentFrame(float _completionRatio)
        {
            if (this.isStateChangeAplhaOnly[this.RequestedStateIndex])
            {
                for (int i = 0; i < this.graphics.Count; i++)
                {
                    Color graphicColor = this.graphics[i].color;
                    graphicColor.a = StateColors[RequestedStateIndex].a;
                    // The curve for the requested state shapes the fade, and the raw ratio is
                    // passed in.
                    this.graphics[i].color = Color.Lerp(startColors[i], graphicColor, this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
                }

                for (int i = 0; i < this.shadows.Count; i++)
                {
                    Color shadowColor = this.shadows[i].effectColor;
                    shadowColor.a = StateColors[RequestedStateIndex].a;
                    this.shadows[i].effectColor = Color.Lerp(startShadowColors[i], shadowColor, this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
                }
            }
            else if (this.isStateChangeRGBOnly[this.RequestedStateIndex])
            {
                for (int i = 0; i < this.graphics.Count; i++)
                {
                    Color graphicColor = this.graphics[i].color;
                    graphicColor.r = StateColors[RequestedStateIndex].r;
                    graphicColor.g = StateColors[RequestedStateIndex].g;
                    graphicColor.b = StateColors[RequestedStateIndex].b;
                    this.graphics[i].color = Color.Lerp(startColors[i], graphicColor, this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
                }

                for (int i = 0; i < this.shadows.Count; i++)
                {
                    Color shadowColor = this.shadows[i].effectColor;
                    shadowColor.r = StateColors[RequestedStateIndex].r;
                    shadowColor.g = StateColors[RequestedStateIndex].g;
                    shadowColor.b = StateColors[RequestedStateIndex].b;
                    this.shadows[i].effectColor = Color.Lerp(startShadowColors[i], shadowColor, this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
                }
            }
            else
            {
                // Every graphic and shadow fades from its own start color toward the same state
                // color.
                for (int i = 0; i < this.graphics.Count; i++)
                {
                    this.graphics[i].color = Color.Lerp(startColors[i],
                        this.StateColors[this.RequestedStateIndex],
                            this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
                }

                for (int i = 0; i < this.shadows.Count; i++)
                {
                    this.shadows[i].effectColor = Color.Lerp(startShadowColors[i],
                        this.StateColors[this.RequestedStateIndex],
                            this.AnimCurves[this.RequestedStateIndex].Evaluate(_completionRatio));
                }
            }
        }

        /// <summary>
        /// Order matters: ReportSet runs, then the start colors are captured, then the base starts
        /// the run.
        /// </summary>
        protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
            this.ReportSet();

            for (int i = 0; i < this.graphics.Count; i++)
            {
                // Start colors are assigned by index, not added, so startColors must already hold
                // at least one entry per graphic.
                this.startColors[i] = this.graphics[i].color;
            }
            for (int i = 0; i < this.shadows.Count; i++)
            {
                this.startShadowColors[i] = this.shadows[i].effectColor;
            }

            base.ReportRunAnimation(_callback, _isUseSmoothFPS);
        }

        /// <summary>
        /// Rebuilds both start lists on every call, sized to the current graphic and shadow counts;
        /// there is no once-only guard.
        /// </summary>
        protected override void Set()
        {
            this.startColors = new List<Color>();
            for (int i = 0; i < this.graphics.Count; i++)
            {
                startColors.Add(this.graphics[i].color);
            }

            this.startShadowColors = new List<Color>();
            for (int i = 0; i < this.shadows.Count; i++)
            {
                this.startShadowColors.Add(this.shadows[i].effectColor);
            }
        }
    }
}

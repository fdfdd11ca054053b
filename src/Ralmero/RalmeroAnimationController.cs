/*
 * Plays a table of child animations layer by layer towards one state index. A request starts Run,
 * which gives every filled slot of a layer the same target index and counts their callbacks down.
 * It moves to the next layer only when all have answered, and after the last layer it records the
 * state and calls back. Awake keeps a copy of the serialized layers for
 * AcceptResetLayeredAnimations, while LayeredAnimationTable edits the live layers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero
{
    /// <summary>
    /// Runs a table of animations as one: the layers play one after another and the slots of a
    /// layer play together; the request calls back once, after the last layer. Setting the state
    /// directly snaps every animation to it. Empty slots are skipped.
    /// </summary>
    public class RalmeroAnimationController : RalmeroAnimation
    {
        /// <summary>
        /// One layer of animations; the table grows when a slot past its end is written.
        /// </summary>
        [System.Serializable]
        public class AnimationLayer
        {
            public List<RalmeroAnimation> slots = new List<RalmeroAnimation>();
        }

        /// <summary>
        /// [layer, slot] access to the controller's layers.
        /// </summary>
        public class LayeredAnimationTable
        {
            private readonly RalmeroAnimationController owner;

            public LayeredAnimationTable(RalmeroAnimationController _owner)
            {
                this.owner = _owner;
            }

            public RalmeroAnimation this[int _layer, int _slot]
            {
                get
                {
                    // Only positions past the end give null; empty slots in range hold null as
                    // well.
                    if (_layer >= this.owner.layers.Count || _slot >= this.owner.layers[_layer].slots.Count)
                    {
                        return null;
                    }
                    return this.owner.layers[_layer].slots[_slot];
                }

                set
                {
                    // Writing past the end pads the table, e.g. [2, 1] on an empty table adds
                    // three layers and makes layer 2 hold null, then the value.
                    while (this.owner.layers.Count <= _layer)
                    {
                        this.owner.layers.Add(new AnimationLayer());
                    }
                    List<RalmeroAnimation> slots = this.owner.layers[_layer].slots;
                    while (slots.Count <= _slot)
                    {
                        slots.Add(null);
                    }
                    slots[_slot] = value;
                }
            }
        }

        [SerializeField]
        protected List<AnimationLayer> layers = new List<AnimationLayer>();

        protected List<AnimationLayer> defaultLayers;

        protected int runId;

        public LayeredAnimationTable LayeredAnimations
        {
            get
            {
                return new LayeredAnimationTable(this);
            }
        }

        protected void Awake()
        {
            // This snapshot is what reset restores; later edits to the layers do not change it.
            this.defaultLayers = this.CopyLayers(this.layers);
        }

        protected List<AnimationLayer> CopyLayers(List<AnimationLayer> _layers)
        {
            List<AnimationLayer> copy = new List<AnimationLayer>();
            foreach (AnimationLayer layer in _layers)
            {
                // Each layer gets its own slot list but shares the animation objects, so editing
                // the copy's slots leaves the source alone.
                copy.Add(new AnimationLayer { slots = new List<RalmeroAnimation>(layer.slots) });
            }
            return copy;
        }

        /// <summary>
        /// Puts back the layers the controller was set up with.
        /// </summary>
        public void AcceptResetLayeredAnimations()
        {
            if (this.defaultLayers != null)
            {
                this.layers = this.CopyLayers(this.defaultLayers);
            }
        }

        /// <summary>
        /// Stops the run in progress; its callback does not fire.
        /// </summary>
        public void AcceptStopAllAnimation()
        {
            this.runId++;
            this.StopAllCoroutines();
        }

        protected override void ReportState()
        {
            // Keeps the requested index in line with the snapped state, so a later request for
            // that same state takes the early callback path instead of running.
            this.requestedStateIndex = this.currentStateIndex;
            foreach (AnimationLayer layer in this.layers)
            {
                foreach (RalmeroAnimation anim in layer.slots)
                {
                    if (anim != null)
                    {
                        anim.CurrentStateIndex = this.currentStateIndex;
                    }
                }
            }
        }

        protected override void ReportRunAnimation(Delegate.VoidDelegate _callback, bool _isUseSmoothFPS)
        {
            base.ReportRunAnimation(_callback, _isUseSmoothFPS);
            if (!this.gameObject.activeInHierarchy)
            {
                // A coroutine cannot start on an inactive object, so the state is set at once and
                // the callback fires without animating.
                this.currentStateIndex = this.requestedStateIndex;
                Delegate.SafeCall(_callback);
                return;
            }
            this.StartCoroutine(this.Run(_callback));
        }

        protected override IEnumerator Run(Delegate.VoidDelegate _callback)
        {
            // A newer run increments runId, so an older run stops after its current layer and
            // never sets the state or calls back.
            int thisRun = ++this.runId;
            int stateIndex = this.requestedStateIndex;
            // Iterates a copy, so layers edited through LayeredAnimations during a pass neither
            // change this pass nor break the enumeration.
            foreach (AnimationLayer layer in this.CopyLayers(this.layers))
            {
                int running = 0;
                foreach (RalmeroAnimation anim in layer.slots)
                {
                    if (anim == null)
                    {
                        continue;
                    }
                    running++;
                    // Each child's callback lowers this layer's counter; a layer with no filled
                    // slot ends without waiting a frame.
                    anim.AcceptSetRequestedStateIndex(stateIndex, () => { running--; });
                }
                while (running > 0)
                {
                    yield return null;
                }
                if (thisRun != this.runId)
                {
                    yield break;
                }
            }
            this.currentStateIndex = stateIndex;
            Delegate.SafeCall(_callback);
        }
    }
}

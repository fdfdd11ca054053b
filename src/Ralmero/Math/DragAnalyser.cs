using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.Math
{
    /// <summary>
    /// Records a drag frame by frame: the total movement since it started, and a sample of the
    /// last few frames that tells how fast the finger moved just before it lifted.
    /// </summary>
    public class DragAnalyser
    {
        protected readonly int sampleFrameNum;
        protected readonly List<Vector2> frameDeltas = new List<Vector2>();
        protected readonly List<float> frameTimes = new List<float>();
        protected readonly float startTime;

        public DragAnalyser(Vector2 _firstDelta) : this(_firstDelta, 10)
        {
        }

        public DragAnalyser(Vector2 _firstDelta, int _sampleFrameNum)
        {
            this.sampleFrameNum = Mathf.Max(1, _sampleFrameNum);
            this.startTime = Time.time;
            this.AddFrameDelta(_firstDelta);
        }

        public int Frame { get { return this.frameDeltas.Count; } }

        public float StartTime { get { return this.startTime; } }

        public Vector2 TotalDelta
        {
            get
            {
                Vector2 total = Vector2.zero;
                foreach (Vector2 delta in this.frameDeltas)
                {
                    total += delta;
                }
                return total;
            }
        }

        public float TotalMagnitude { get { return this.TotalDelta.magnitude; } }

        public void AddFrameDelta(Vector2 _delta)
        {
            this.frameDeltas.Add(_delta);
            this.frameTimes.Add(Time.time);
        }

        protected int SampleStart { get { return Mathf.Max(0, this.frameDeltas.Count - this.sampleFrameNum); } }

        public Vector2 RetrieveSampleTotalDelta()
        {
            Vector2 total = Vector2.zero;
            for (int i = this.SampleStart; i < this.frameDeltas.Count; i++)
            {
                total += this.frameDeltas[i];
            }
            return total;
        }

        public Vector2 RetrieveAverageFrameDelta()
        {
            return this.RetrieveSampleTotalDelta() / (this.frameDeltas.Count - this.SampleStart);
        }

        /// <summary>
        /// The time the sampled frames span, each frame counting one frame's time.
        /// </summary>
        public float RetrieveSampleTime()
        {
            return this.frameTimes[this.frameTimes.Count - 1] - this.frameTimes[this.SampleStart] + Time.deltaTime;
        }
    }
}

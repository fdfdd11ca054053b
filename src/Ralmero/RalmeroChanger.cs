/*
 * Base for components whose visible state is chosen by an integer index. Assigning
 * CurrentStateIndex stores the index, lets the subclass apply it in ReportState, and then pushes
 * the same index to every linked changer, so a chain of changers switches together.
 */
using UnityEngine;

namespace Ralmero
{
    public abstract class RalmeroChanger : RalmeroObject
    {
        protected int currentStateIndex;

        public int CurrentStateIndex
        {
            get
            {
                return this.currentStateIndex;
            }

            set
            {
                this.currentStateIndex = value;
                this.ReportState();

                // A changer reached again through its linked changers (a cycle) does not pass the
                // index on a second time.
                this.ReportRunNextChangers();
            }
        }

        [Tooltip("Changers that will change concurrently.")]
        [SerializeField]
        protected RalmeroChanger[] nextChangerAry;

        /// <summary>
        /// True only while this changer's own forwarding loop is running.
        /// </summary>
        protected bool isRunningNextChangers;

        public RalmeroChanger[] NextChangerAry
        {
            get
            {
                return this.nextChangerAry;
            }
        }

        protected abstract void ReportState();

        protected virtual void ReportRunNextChangers()
        {
            // A null array means the changer has no links.
            if (this.NextChangerAry == null || this.isRunningNextChangers)
            {
                return;
            }

            this.isRunningNextChangers = true;
            for (int i = 0; i < this.NextChangerAry.Length; i++)
            {
                // Each linked changer's setter applies its state and forwards onward before the
                // next element is handled, so propagation runs depth-first in array order.
                this.NextChangerAry[i].CurrentStateIndex = this.CurrentStateIndex;
            }
            this.isRunningNextChangers = false;
        }
    }
}

using UnityEngine;

namespace Ralmero
{
    /// <summary>
    /// Base of the Ralmero components: Set prepares the component once (ReportSet runs it only
    /// while isSet is false), either when asked or, with isAutoSet, by the component itself.
    /// </summary>
    public class RalmeroObject : MonoBehaviour
    {
        [SerializeField]
        protected bool isAutoSet = true;

        protected bool isSet;

        protected virtual void Set()
        {
            this.isSet = true;
        }

        protected void ReportSet()
        {
            if (!this.isSet)
            {
                this.Set();
            }
        }
    }
}

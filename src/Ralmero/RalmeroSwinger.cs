/*
 * Drives a group of objects from one float: Set records each item's start position, Euler rotation
 * and scale, and DelegatePosValue places each item at its start plus posSwingDelta times the value
 * and turns it to its start rotation plus rotSwingDelta times the value. Flags pick local or world
 * space for position and rotation. Set must run before DelegatePosValue or Reset, since the start
 * lists are null until then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero
{
	public class RalmeroSwinger : RalmeroObject
	{
		[SerializeField]
		protected bool isPosLocal = true;
		[SerializeField]
		protected bool isRotLocal = true;
		[SerializeField]
		protected Vector3 posSwingDelta = Vector3.one;
		[SerializeField]
		protected Vector3 rotSwingDelta = Vector3.zero;
		[SerializeField]
		protected Vector3 scaleSwingDelta = Vector3.zero;
		[SerializeField]
		protected List<GameObject> items = new List<GameObject>();
        protected List<Vector3> startPoss;
        protected List<Vector3> startRots;
        protected List<Vector3> startScales;

        public List<GameObject> Items { get { return items; } }

        /// <summary>
        /// The space stored is the one the flags name at this moment; changing flags with SetFlags
        /// afterwards applies stored values in the other space.
        /// </summary>
        protected override void Set()
        {
            startPoss = new List<Vector3>();
            startRots = new List<Vector3>();
            startScales = new List<Vector3>();
            for (int i = 0; i < Items.Count; i++)
            {
                if (isPosLocal)
				{
					startPoss.Add(Items[i].transform.localPosition);
                }
				else
				{
					startPoss.Add(Items[i].transform.position);
				}
			 
                if (isRotLocal)
				{
					startRots.Add(Items[i].transform.localRotation.eulerAngles);
				}
				else 
				{
					startRots.Add(Items[i].transform.rotation.eulerAngles);
				}
					
				startScales.Add(Items[i].transform.localScale);
			}
		}

        /// <summary>
        /// Set runs only through ReportSet, and only when the base class's isAutoSet is true.
        /// </summary>
        private void Start()
        {
            if (isAutoSet)
            {
                ReportSet();
            }
        }

        public void SetFlags(bool _isPosLocal, bool _isRotLocal)
		{
			isPosLocal = _isPosLocal;
			isRotLocal = _isRotLocal;
		}
        /// <summary>
        /// Restores positions only; rotations keep their last swing.
        /// </summary>
        public void Reset()
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (isPosLocal)
				{
					Items[i].transform.localPosition = startPoss[i];
				}
				else
				{
					Items[i].transform.position = startPoss[i];
				}
			}
		}
		/// <summary>
		/// posSwingDelta (0, 10, 0) with val 0.5 places each item 5 up from its start. A zero delta
		/// skips its block entirely.
		/// </summary>
		public void DelegatePosValue(float val)
		{
			if (posSwingDelta != Vector3.zero)
			{
				Vector3 vec = Vector3.zero;
				vec = posSwingDelta * val;
				for (int i = 0; i < Items.Count; i++)
				{
					if (isPosLocal)
					{
						Items[i].transform.localPosition = startPoss[i] + vec;
					}
					else
					{
						Items[i].transform.position = startPoss[i] + vec;
					}
				 
					// Rotations are reset to the start here, then overwritten below when
					// rotSwingDelta is not zero.
					if (isRotLocal)
					{
						Items[i].transform.localEulerAngles = startRots[i];
					}
					else
					{
						Items[i].transform.eulerAngles = startRots[i];
					}
				}
			}


            if (rotSwingDelta != Vector3.zero)
            {
				Vector3 vec = Vector3.zero;
				// Angles add as Euler values: rotSwingDelta (0, 0, 30) with val -1 gives the start
				// z minus 30.
				vec = rotSwingDelta * val;
				for (int i = 0; i < Items.Count; i++)
				{
					if (isRotLocal)
					{
						Items[i].transform.localEulerAngles = startRots[i] + vec;
					}
					else
					{
						Items[i].transform.eulerAngles = startRots[i] + vec;
					}
				}
			}
		}
	}
}

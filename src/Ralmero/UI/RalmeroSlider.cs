/*
 * Limits a Unity Slider to a sub-range between a lower and an upper bound and reports positions
 * inside it as 0 to 1. Set hooks the value-change handler; a handle dragged outside the range is
 * pushed back, and the normalized value goes to OnValueChange.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ralmero;

namespace Ralmero.UI
{
	public class RalmeroSlider : RalmeroObject
	{
		[SerializeField]
		[Range(0, 1)]
		protected float slidersLowerBound;
		[SerializeField]
		[Range(0, 1)]
		protected float slidersUpperBound;
		[SerializeField]
		protected Slider slider;
		protected float value;

		public Slider Slider { get { return slider; } }

		/// <summary>
		/// Sets the value in a range where returning value will be 0 ~ 1
		/// </summary>
		protected void SetValue(float _value)
		{
			// Bounds 0.2 and 0.8 with an input of 0.5 put the slider at 0.5.
			value = Mathf.Lerp(slidersLowerBound, slidersUpperBound, _value);
			// Assigning slider.value fires onValueChanged when it changes, so the handler runs and
			// stores the normalized value.
			slider.value = value;
		}

		protected void handleOnValueChange(float _value)
		{
            // Pushing the handle back fires the handler again with the clamped value before this
            // call goes on.
            if (_value < slidersLowerBound)
            {
                _value = slidersLowerBound;
                slider.value = _value;
			}
			else if (_value > slidersUpperBound)
			{
				_value = slidersUpperBound;
                slider.value = _value;
			}

			float result = Mathf.Clamp(_value, slidersLowerBound, slidersUpperBound);
			// Bounds 0.2 and 0.8 with the slider at 0.65 give 0.75.
			value = (result - slidersLowerBound) / (slidersUpperBound - slidersLowerBound);
			callOnValueChange(value);
		}

		protected override void Set()
		{
            slider.onValueChanged.AddListener(handleOnValueChange);
			base.Set();
		}

		/// <summary>
		/// Hooks the slider in Awake, before other components' Start can move it.
		/// </summary>
		protected void Awake()
		{
			if (isAutoSet)
			{
				ReportSet();
			}
        }
		
		#region callback
		public System.Action<float> OnValueChange;
		protected void callOnValueChange(float _value)
		{
			if (OnValueChange != null)
			{
				OnValueChange(_value);
			}
		}
        #endregion

        /// <summary>
        /// Returns the value which is between 0 to 1
        /// </summary>
        public float Value
        {
            get
            {
                return value;
            }
            set
            {
				SetValue(value);
            }
        }
	}
}

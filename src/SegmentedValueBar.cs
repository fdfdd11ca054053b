using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled to its value (0 to 1), split into segments at the given bounds: the fill takes the
/// colour of the segment the value is in (the first bound at or above it; past the last, the last
/// colour).
/// </summary>
public class SegmentedValueBar : MonoBehaviour
{
	[SerializeField]
	private Image fill;

	[SerializeField]
	private Color[] segmentColors = new Color[0];

	private float[] segments = new float[0];

	private float value;

	public float Value
	{
		get
		{
			return value;
		}
	}

	public void SetSegments(float[] _bounds)
	{
		segments = _bounds;
		SetValue(value);
	}

	public void SetValue(float _value)
	{
		value = _value;
		fill.fillAmount = _value;
		int segment = 0;
		while (segment < segments.Length && _value > segments[segment])
		{
			segment++;
		}
		if (segmentColors.Length > 0)
		{
			fill.color = segmentColors[Mathf.Min(segment, segmentColors.Length - 1)];
		}
	}
}

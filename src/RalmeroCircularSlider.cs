/*
 * Maps a point to a value from 0 to 1 by its angle around a centre and flags whether it lies in
 * the ring between the inner and outer squares' half-heights. CalculateValue calls ReportSet
 * first, and Set reads both radii from the squares' corners.
 */
using UnityEngine;
using Ralmero;

public class RalmeroCircularSlider : RalmeroObject
{
	[SerializeField]
	protected RectTransform circleSquare;
	[SerializeField]
	protected RectTransform internalCircleSquare;
	protected Vector3[] circleSquareCorners;
	protected Vector2 circleCenter;
	protected float upperRadius;
	protected float lowerRadius;

	public void CalculateValue(Vector2 _pos, out bool _isWithinValidArea, out float _value)
	{
		ReportSet();

        _isWithinValidArea = false;
		_value = 0.5f;

		// _pos must be in the same space as circleCenter.
		var from0Delta = _pos - circleCenter;
		if (from0Delta.sqrMagnitude < lowerRadius * lowerRadius)
		{
			_isWithinValidArea = false;
		}
		else if (from0Delta.sqrMagnitude > upperRadius * upperRadius)
		{
            _isWithinValidArea = false;
		}
		else
		{
            _isWithinValidArea = true;
		}

		// Measured clockwise from straight up: (1, 0) gives 0.25, (0, -1) gives 0.5 and (-1, 0)
		// gives 90, turned to 270, so 0.75. The value is found even outside the ring.
		var angle = Vector3.Angle(Vector3.forward, new Vector3(from0Delta.x, 0, from0Delta.y));
		if (from0Delta.x < 0)
		{
            angle = 360 - angle;
		}
        _value = angle / 360;
    }

	protected override void Set()
	{
        circleSquareCorners = new Vector3[4];
        circleSquare.GetLocalCorners(circleSquareCorners);
		// Radii come from each square's top corner in its own space, so each square's pivot is
		// taken as the circle's centre.
		upperRadius = circleSquareCorners[2].y;

        var internalSquareCorners = new Vector3[4];
		internalCircleSquare.GetLocalCorners(internalSquareCorners);
        lowerRadius = internalSquareCorners[2].y;

        base.Set();
    }

    protected void Start()
    {
		if (isAutoSet)
		{
			ReportSet();
		}
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number on the race HUD: setting a new value shows it and pulses the number (it grows, then
/// settles back to its size).
/// </summary>
public class PulsateNumber : MonoBehaviour
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private float pulseScale = 1.2f;

	[SerializeField]
	private float pulseTime = 0.2f;

	private int targetNum;

	public int TargetNum
	{
		get
		{
			return targetNum;
		}
		set
		{
			bool changed = value != targetNum;
			targetNum = value;
			text.text = value.ToString();
			if (changed && gameObject.activeInHierarchy)
			{
				TweenBridge.cancel(gameObject);
				TweenBridge.value(gameObject, delegate(float _scale)
				{
					transform.localScale = Vector3.one * _scale;
				}, pulseScale, 1f, pulseTime);
			}
		}
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles of which one is on: turning one on turns the others off and reports its index.
/// </summary>
public class EnhancedToggleGroup : MonoBehaviour
{
	[SerializeField]
	private Toggle[] toggles = new Toggle[0];

	public Action<int> onToggleOn;

	protected void Awake()
	{
		for (int i = 0; i < toggles.Length; i++)
		{
			int idx = i;
			toggles[i].onValueChanged.AddListener(delegate(bool _isOn)
			{
				if (_isOn)
				{
					HandleOnToggleOn(idx);
				}
			});
		}
	}

	public void TurnOnToggle(int _idx)
	{
		toggles[_idx].isOn = true;
	}

	private void HandleOnToggleOn(int _idx)
	{
		for (int i = 0; i < toggles.Length; i++)
		{
			if (i != _idx)
			{
				toggles[i].isOn = false;
			}
		}
		if (onToggleOn != null)
		{
			onToggleOn(_idx);
		}
	}
}

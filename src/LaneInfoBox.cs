using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Before the start, the racers by lane (each racer's "name"; the player's lane marked), shown for a
/// while, then hidden before the callback.
/// </summary>
public class LaneInfoBox : MonoBehaviour
{
	[SerializeField]
	private Text[] laneTexts = new Text[0];

	[SerializeField]
	private float showTime = 2f;

	public void ShowInfos(List<Dictionary<string, object>> _racerInfoList, int _carLane, Action _callback)
	{
		for (int i = 0; i < laneTexts.Length; i++)
		{
			laneTexts[i].gameObject.SetActive(i < _racerInfoList.Count);
			if (i < _racerInfoList.Count)
			{
				object name;
				_racerInfoList[i].TryGetValue("name", out name);
				laneTexts[i].text = (i == _carLane ? "> " : string.Empty) + (i + 1) + " " + name;
			}
		}
		TweenBridge.delayedCall(gameObject, showTime, delegate()
		{
			gameObject.SetActive(false);
			if (_callback != null)
			{
				_callback();
			}
		});
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's progress line: a mark for each lap's end and a point for each car, placed along the
/// track by its progress (0 at the start, 1 at the goal). The player's point is named "Player".
/// </summary>
public class ProgressBox : MonoBehaviour
{
	[SerializeField]
	private RectTransform track;

	[SerializeField]
	private RectTransform carPoint;

	[SerializeField]
	private RectTransform lapPoint;

	private float[] carProgress = new float[0];

	private readonly List<RectTransform> carPoints = new List<RectTransform>();

	private readonly List<RectTransform> lapPoints = new List<RectTransform>();

	public float[] CarProgress
	{
		get
		{
			return carProgress;
		}
	}

	public void SetCarPoint(int _numOfCar, int _playerIdx)
	{
		carProgress = new float[_numOfCar];
		Fill(carPoints, carPoint, _numOfCar);
		for (int i = 0; i < _numOfCar; i++)
		{
			carPoints[i].name = i == _playerIdx ? "Player" : "Car" + i;
			Place(carPoints[i], 0f);
		}
	}

	public void UpdateCarPoint(int _idx, float _prog)
	{
		carProgress[_idx] = Mathf.Clamp01(_prog);
		Place(carPoints[_idx], carProgress[_idx]);
	}

	public void SetLapPoints(float[] _points)
	{
		Fill(lapPoints, lapPoint, _points.Length);
		for (int i = 0; i < _points.Length; i++)
		{
			Place(lapPoints[i], _points[i]);
		}
	}

	private void Fill(List<RectTransform> _points, RectTransform _template, int _count)
	{
		foreach (RectTransform point in _points)
		{
			Destroy(point.gameObject);
		}
		_points.Clear();
		for (int i = 0; i < _count; i++)
		{
			RectTransform point = Instantiate(_template, track, false);
			point.gameObject.SetActive(true);
			_points.Add(point);
		}
	}

	private void Place(RectTransform _point, float _prog)
	{
		_point.anchoredPosition = new Vector2(track.sizeDelta.x * _prog, 0f);
	}
}

using UnityEngine;

/// <summary>
/// Objects shown or hidden by index (the race HUD's power-up icons).
/// </summary>
public class GameObjectToggleGroup : MonoBehaviour
{
	[SerializeField]
	private GameObject[] objects = new GameObject[0];

	public void TurnToggle(int _idx, bool _isOn)
	{
		objects[_idx].SetActive(_isOn);
	}
}

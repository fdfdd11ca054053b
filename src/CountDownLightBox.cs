using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start lights. Step 4 is before the count (all off); steps 3, 2 and 1 light one, two and three
/// lights; step 0 turns them all to the go colour.
/// </summary>
public class CountDownLightBox : MonoBehaviour
{
	[SerializeField]
	private Image[] lights = new Image[0];

	[SerializeField]
	private Color offColor = new Color(0.3f, 0.3f, 0.3f);

	[SerializeField]
	private Color countColor = Color.red;

	[SerializeField]
	private Color goColor = Color.green;

	public void SetLightStep(int _step)
	{
		for (int i = 0; i < lights.Length; i++)
		{
			if (_step == 0)
			{
				lights[i].color = goColor;
			}
			else
			{
				lights[i].color = i < lights.Length + 1 - _step ? countColor : offColor;
			}
		}
	}
}

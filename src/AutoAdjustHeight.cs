/*
 * Resizes targetRectTransform to the screen's height-to-width ratio whenever UpdateHeight is
 * called.
 */
using UnityEngine;

public class AutoAdjustHeight : MonoBehaviour {
	
	public RectTransform refRectTransform = null;
	public RectTransform targetRectTransform = null;	
	public float MinHeight = 100f;
	public float MaxHeight = 200f;
	public float MinSceneHeight = 1080f;
	public float MaxSceneHeight = 1280f;
	public float FixedWidth = 720f;
    
	float maxRatioDiff = 0.1f;
	float targetRatioDiff = 0.1f;

	public void UpdateHeight() {
		maxRatioDiff = (MaxSceneHeight / FixedWidth) - (MinSceneHeight / FixedWidth);
		targetRatioDiff = ((float)Screen.height / (float)Screen.width) - (MinSceneHeight / FixedWidth);

		// With the defaults the ratio range runs from 1.5 (1080/720) to about 1.778 (1280/720). A
		// 1080x1920 screen gives a difference of about 0.278, the full range, so the height is
		// MaxHeight. Below about 1.49, the scale drops to 0.8 and the height stays at MinHeight.
		if (targetRatioDiff < -0.01) {
			targetRectTransform.localScale = Vector3.one * 0.8f ;
			targetRectTransform.sizeDelta = new Vector2(FixedWidth, MinHeight);
		}

		else {
			targetRectTransform.localScale = Vector3.one;
			targetRectTransform.sizeDelta = new Vector2(FixedWidth, Mathf.Lerp(MinHeight, MaxHeight, (targetRatioDiff / (maxRatioDiff))));
		}
	}
}

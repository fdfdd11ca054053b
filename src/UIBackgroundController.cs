/*
 * Holds references to the main background image, an overlay image, the avatar image, a canvas and
 * a background particle system. It swaps the background sprite either directly or through a fading
 * overlay. Every SetMainBG overload stores the replaced sprite in lastMainBGSprite. In the
 * animated path, the old sprite is copied onto mainChangeBG, whose RalmeroImageColorDynamic is
 * moved from state 0 to state 1; when that finishes, the overlay is hidden and the callback runs.
 */
using System;
using Ralmero;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIBackgroundController : MonoBehaviour
{
	[SerializeField]
	private Image mainBG;
	
	[SerializeField]
	protected Image mainChangeBG;

	[SerializeField]
	protected Sprite lastMainBGSprite;

    [SerializeField]
    protected RalmeroAnimation avatarEnterAnim;
	
	[SerializeField]
	private Image avatarDisplay;

	[SerializeField]
	protected Canvas can;

    [SerializeField]
	protected ParticleSystem2D bkgdParticleSystem;

    public Image MainBG
    {
        get { return mainBG; }
    }

    public Sprite LastMainBGSprite
    {
        get { return lastMainBGSprite; }
    }

    public RalmeroAnimation AvatarEnterAnim
    {
        get { return avatarEnterAnim; }
    }

    public Canvas Can
    {
        get { return can; }
    }

    public ParticleSystem2D BkgdParticleSystem
    {
        get { return bkgdParticleSystem; }
    }

    public void SetMainBG(Sprite bgSprite)
	{
		lastMainBGSprite = mainBG.sprite;
		mainBG.sprite = bgSprite;
	}
	
	public void SetMainBG(Sprite bgSprite, bool _isUseAnimChange)
	{
        SetMainBG(bgSprite, _isUseAnimChange, null);
	}

	/// <summary>
	/// Animates every time; the callback runs after the overlay has been hidden.
	/// </summary>
	public void SetMainBG(Sprite bgSprite, Action callback)
	{
		SetMainBG(bgSprite, true, callback);
	}

	/// <summary>
	/// Without _isUseAnimChange the sprite is swapped instantly. Otherwise the old sprite is copied
	/// onto the overlay before mainBG changes, so the overlay covers the swap and then fades out.
	/// The overlay object must carry a RalmeroImageColorDynamic.
	/// </summary>
	protected void SetMainBG(Sprite bgSprite, bool _isUseAnimChange, Action _callback)
	{
		if (!_isUseAnimChange)
		{
			SetMainBG(bgSprite);
			if (_callback != null)
			{
				_callback();
			}
			return;
		}
		mainChangeBG.gameObject.SetActive(true);
		mainChangeBG.sprite = mainBG.sprite;
		lastMainBGSprite = mainBG.sprite;
		mainBG.sprite = bgSprite;
		RalmeroImageColorDynamic _ticd = mainChangeBG.gameObject.GetComponent<RalmeroImageColorDynamic>();
		// The overlay is reset to state 0 first, so each change starts from the same state before
		// state 1 is requested.
		_ticd.CurrentStateIndex = 0;		
		_ticd.AcceptSetRequestedStateIndex(1, delegate()
			{
				mainChangeBG.gameObject.SetActive(false);
				if (_callback != null)
				{
					_callback();
				}
			}
		);
	}
	
	public void SetAvatarVisible(bool _visible)
	{
		if (avatarDisplay != null)
		{
			avatarDisplay.gameObject.SetActive(_visible);
		}
	}

	public void SetAvatar(Sprite avatarSprite, bool visiable)
	{
		avatarDisplay.sprite = avatarSprite;
		// Resizes the image to the new sprite's native pixel size.
		avatarDisplay.SetNativeSize();
		SetAvatarVisible(visiable);
	}

	public void SetAvatar(int idx, bool _visible)
	{
		SetAvatarVisible(_visible);
	}
	
	/// <summary>
	/// The position is in the space of the avatar's parent.
	/// </summary>
	public void SetAvatarPosition(Vector3 position)
	{
		avatarDisplay.rectTransform.position = avatarDisplay.rectTransform.parent.TransformPoint(position);
	}

    public void AcceptAddGOToBackCanvas(GameObject _go)
    {
        // With worldPositionStays set to false, the object keeps its local position, rotation and
        // scale under the canvas rather than its world placement.
        _go.transform.SetParent(can.transform, false);
    }
		
}

/*
 * Acts as a passive view for the options screen. It forwards user input (name edits, the two
 * volume sliders, the skip-dialog toggle and the button clicks) to public Action callbacks that an
 * owner assigns, and it takes display state back through its setter methods. The base-class Set
 * and SetInternalBtns hooks wire the slider and button listeners. OnEnable and OnDisable attach
 * and detach the name field's end-edit handler. Every callback is null-checked, so a callback left
 * unassigned just drops its event.
 */
using System;
using Ralmero;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

public class OptionPanelView : UIPanelView
{
	public Action<string> OnNameEdited;
	[SerializeField]
	private InputField nameInputField;

	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private UITableCell packageCellPrefab;

	[SerializeField]
	private Slider[] sliderAry;

	[SerializeField]
	private Toggle skipDialogToggle;

	[SerializeField]
	private GameObject seperationLineGo;

	[SerializeField]
	private GameObject[] snsLoginOptionGOList;

	public Action<bool> onToggleSkipDialog;

	public Action onChangeLanguage;

	public Action OnClickGooglePlusBtn;

	public Action OnClickFacebookConnectBtn;

	public Action OnClickDeleteAccountBtn;

	public Action OnClickShowSecretCodeBtn;

	public Action<float> onBGMVolumeChange;

	public Action<float> onSFXVolumeChange;

	private static Delegate.GameObjectDelegate cps;

	private static Delegate.GameObjectDelegate cpt;

	/// <summary>
	/// Subscribes to end-edit each time the panel is enabled. OnDisable removes the handler, so it
	/// is attached at most once while the panel is active. Also logs a page-entry event.
	/// </summary>
	protected override void OnEnable()
	{
		if (nameInputField != null)
		{
			nameInputField.onEndEdit.AddListener(HandleOnEndEditName);
		}
		base.OnEnable();
		FlurryTopManager.LogEnterPage("Option", "Main");
	}

	protected override void OnDisable()
	{
		if (nameInputField != null)
		{
			nameInputField.onEndEdit.RemoveListener(HandleOnEndEditName);
		}
	}

	/// <summary>
	/// The slider index picks the target: 0 goes to BGM volume and 1 to SFX volume. Any other index
	/// is ignored.
	/// </summary>
	protected void handleOnValueChanged(int _i, float _value)
	{
		if (_i == 0)
		{
			if (onBGMVolumeChange != null)
			{
				onBGMVolumeChange(_value);
			}
		}
		else if (_i == 1 && onSFXVolumeChange != null)
		{
			onSFXVolumeChange(_value);
		}
	}

	protected override void Set()
	{
		base.Set();
		for (int i = 0; i < sliderAry.Length; i++)
		{
			// Copies the loop variable so each closure keeps its own index. For example, the
			// second slider reports 1 rather than the final value of i.
			int actionType = i;
			sliderAry[i].onValueChanged.AddListener(delegate(float _slideValue)
			{
				handleOnValueChanged(actionType, _slideValue);
			});
		}
		// Needs at least two sliders. Setting value raises onValueChanged when the value differs,
		// so the listeners added above fire with the stored volumes.
		sliderAry[0].value = AudioManager.GetBGMVolume();
		sliderAry[1].value = AudioManager.GetSFXVolume();
	}

	/// <summary>
	/// Binds button slots by index: 0 is language, 1 and 2 are the social connect buttons, 3 is
	/// delete account, 4 is secret code, and 6 and 7 open the terms and privacy links.
	/// </summary>
	protected override void SetInternalBtns()
	{
		internalButtonAry[0].onClick = delegate
		{
			if (onChangeLanguage != null)
			{
				onChangeLanguage();
			}
		};
		internalButtonAry[1].onClick = delegate
		{
			if (OnClickGooglePlusBtn != null)
			{
				OnClickGooglePlusBtn();
			}
		};
		internalButtonAry[2].onClick = delegate
		{
			if (OnClickFacebookConnectBtn != null)
			{
				OnClickFacebookConnectBtn();
			}
		};
		internalButtonAry[3].onClick = delegate
		{
			if (OnClickDeleteAccountBtn != null)
			{
				OnClickDeleteAccountBtn();
			}
		};
		internalButtonAry[4].onClick = delegate
		{
			if (OnClickShowSecretCodeBtn != null)
			{
				OnClickShowSecretCodeBtn();
			}
		};
		internalButtonAry[6].onClick = delegate
		{
			Application.OpenURL(GlobalSettings.tosLink);
		};
		internalButtonAry[7].onClick = delegate
		{
			Application.OpenURL(GlobalSettings.privacyLink);
		};
		skipDialogToggle.onValueChanged.AddListener(HandleOnToggleSkipDialog);
		base.SetInternalBtns();
	}

	public void SetData(string _playerName, string _playerID)
	{
		// The name goes into the editable field so the user can change it. valueAry slot 1 shows
		// the ID as plain text.
		nameInputField.text = _playerName;
		valueAry[1].text = _playerID;
	}

	public void SetVersion(string bundleVersion)
	{
		// Slot 4 is the version label: the localized VERSION text followed by the bundle version.
		valueAry[4].text = RalmeroDynamicLocalizer.Get("VERSION") + bundleVersion;
	}

	public void DisableSNSLogin()
	{
		seperationLineGo.SetActive(false);
		for (int i = 0; i < snsLoginOptionGOList.Length; i++)
		{
			snsLoginOptionGOList[i].SetActive(false);
		}
	}

	/// <summary>
	/// Interactable state and animation state move together, with state 1 for enabled and 0 for
	/// disabled. Immediate mode sets the current state at once. Otherwise the state is only
	/// requested, so the animation can transition.
	/// </summary>
	public void EnableOrDisableGooglePlusConnectBtn(bool _isEnable, bool _isImmediate = true)
	{
		internalButtonAry[1].Btn.interactable = _isEnable;
		if (_isImmediate)
		{
			internalButtonAry[1].RalmeroAnimations[0].CurrentStateIndex = ((!_isEnable) ? 0 : 1);
		}
		else
		{
			internalButtonAry[1].RalmeroAnimations[0].RequestedStateIndex = ((!_isEnable) ? 0 : 1);
		}
	}

	/// <summary>
	/// Same scheme as the Google Plus button, applied to button slot 2.
	/// </summary>
	public void EnableOrDisableFacebookConnectBtn(bool _isEnable, bool _isImmediate = true)
	{
		internalButtonAry[2].Btn.interactable = _isEnable;
		if (_isImmediate)
		{
			internalButtonAry[2].RalmeroAnimations[0].CurrentStateIndex = ((!_isEnable) ? 0 : 1);
		}
		else
		{
			internalButtonAry[2].RalmeroAnimations[0].RequestedStateIndex = ((!_isEnable) ? 0 : 1);
		}
	}

	public void SetFacebookConnectBtnLable(bool fbConnected)
	{
		// Slots 2 and 3 are alternative labels, and exactly one of them is shown depending on the
		// connection status.
		valueAry[2].gameObject.SetActive(!fbConnected);
		valueAry[3].gameObject.SetActive(fbConnected);
	}

	public void SetSkipDialog(bool skip)
	{
		// Setting isOn raises the toggle's onValueChanged when the value changes, so
		// onToggleSkipDialog can fire for this programmatic change once SetInternalBtns has run.
		skipDialogToggle.isOn = skip;
	}

	public void EnableSecretCodeBtn(bool _isEnable)
	{
		// Hides the whole button instead of only making it non-interactable.
		internalButtonAry[4].gameObject.SetActive(_isEnable);
	}

	public void EnableChangeLanguageBtn(bool _isEnable)
	{
		internalButtonAry[0].Btn.interactable = _isEnable;
	}

	private void HandleOnEndEditName(string newName)
	{
		if (OnNameEdited != null)
		{
			OnNameEdited(newName);
		}
	}

	private void HandleOnToggleSkipDialog(bool value)
	{
		if (onToggleSkipDialog != null)
		{
			onToggleSkipDialog(value);
		}
	}
}

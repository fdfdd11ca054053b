/*
 * Entering and leaving both end in a local done action that sets IsPanelShown and IsViewReady and
 * raises the completion handlers; without an animation controller, done runs at once. Back presses
 * reach the overridable handler through AcceptGlobalBackButtonClick.
 */
using System;
using System.Collections.Generic;
using Ralmero;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every screen and panel. Set (once, at Start) wires the panel buttons to
/// OnClickPanelButton, the internal buttons, and localizes the recorded texts. The panel enters
/// and leaves through its animation controller (state 0 hidden, 1 shown).
/// </summary>
public class UIPanelView : RalmeroObject
{
    [SerializeField]
    protected List<Button> buttonList = new List<Button>();

    [SerializeField]
    protected WDButton[] internalButtonAry = new WDButton[0];

    [SerializeField]
    protected Text[] valueAry = new Text[0];

    [SerializeField]
    protected RalmeroGeneralInterface[] interfaces = new RalmeroGeneralInterface[0];

    [SerializeField]
    protected RalmeroAnimationController panelChangeAnimationController;

    [SerializeField]
    protected bool isWillPlayLeavePanelAnimation = true;

    [Tooltip("The panel's own animations (PlayAnimation), each with state 0 off and 1 on.")]
    [SerializeField]
    protected RalmeroAnimation[] animations = new RalmeroAnimation[0];

    [SerializeField]
    protected Sprite backgroundSprite;

    /// <summary>
    /// Each text to localize, with its key.
    /// </summary>
    protected Dictionary<Text, string> textDict = new Dictionary<Text, string>();

    /// <summary>
    /// These are plain delegate fields: assigning one replaces the earlier handler, and
    /// StageMenuView.ForceStageSelect raises OnClickPanelButton just as a button click does.
    /// </summary>
    public Action OnClickBackButton;
    public Action<int> OnClickPanelButton;
    public Action OnEnterAnimComplete;
    public Action OnLeaveAnimComplete;

    public List<Button> ButtonList { get { return this.buttonList; } }
    public WDButton[] InternalButtonAry { get { return this.internalButtonAry; } }
    public Sprite BackgroundSprite { get { return this.backgroundSprite; } }
    /// <summary>
    /// This turns true only when the enter animation ends and false only when the leave animation
    /// ends.
    /// </summary>
    public bool IsPanelShown { get; protected set; }
    /// <summary>
    /// Leaving clears this at once, so during a leave animation the panel is still shown but no
    /// longer ready.
    /// </summary>
    public bool IsViewReady { get; protected set; }

    public void SetTextValue(int _idx, string _value)
    {
        this.valueAry[_idx].text = _value;
    }

    protected override void Set()
    {
        for (int i = 0; i < this.buttonList.Count; i++)
        {
            // Each listener needs its own copy of the index; if they all captured i, every button
            // would report the final count, for example 3 for three buttons.
            int idx = i;
            this.buttonList[i].onClick.AddListener(() =>
            {
                if (this.OnClickPanelButton != null)
                {
                    this.OnClickPanelButton(idx);
                }
            });
        }
        this.SetInternalBtns();
        this.SetAutoLocalization();
        base.Set();
    }

    /// <summary>
    /// Each internal button plays the button sound when clicked; subclasses add their handlers first.
    /// </summary>
    protected virtual void SetInternalBtns()
    {
        foreach (WDButton button in this.internalButtonAry)
        {
            button.onClick += (GameObject _go) => { AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick); };
        }
    }

    /// <summary>
    /// Records the panel's texts not recorded yet, with their text as the key, and shows each
    /// key's localized text.
    /// </summary>
    protected virtual void SetAutoLocalization()
    {
        // Inactive children are included. Texts already recorded keep their first key, so running
        // this again does not take an already localized text as a new key.
        foreach (Text text in this.GetComponentsInChildren<Text>(true))
        {
            if (!this.textDict.ContainsKey(text))
            {
                this.textDict.Add(text, text.text);
            }
        }
        // Every recorded text is set again, including those recorded on earlier runs.
        foreach (KeyValuePair<Text, string> entry in this.textDict)
        {
            entry.Key.text = RalmeroDynamicLocalizer.Get(entry.Value);
        }
    }

    protected virtual void Start()
    {
        this.ReportSet();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Returns whether the panel handled Back: it does when it has an OnClickBackButton handler.
    /// </summary>
    protected virtual bool HandleOnGlobalBackButtonClick(bool _isPlayLeaveAnimation, Delegate.VoidDelegate _callback)
    {
        if (this.OnClickBackButton == null)
        {
            return false;
        }
        this.OnClickBackButton();
        Delegate.SafeCall(_callback);
        return true;
    }

    public bool AcceptGlobalBackButtonClick(bool _isPlayLeaveAnimation, Delegate.VoidDelegate _callback)
    {
        return this.HandleOnGlobalBackButtonClick(_isPlayLeaveAnimation, _callback);
    }

    protected void SetAnimsDefaultStates()
    {
        if (this.panelChangeAnimationController != null)
        {
            this.panelChangeAnimationController.AcceptResetLayeredAnimations();
        }
    }

    public void PlayAnimation(int _idx, bool _isOn)
    {
        // An index past the array is ignored: with two animations, index 3 does nothing.
        if (_idx < this.animations.Length)
        {
            this.animations[_idx].RequestedStateIndex = _isOn ? 1 : 0;
        }
    }

    public void PlayViewEnterAnimation()
    {
        this.PlayViewEnterAnimation(null);
    }

    public virtual void PlayViewEnterAnimation(Action _callback)
    {
        // The flags are set before the handlers run, so the handlers already see the panel as
        // shown and ready.
        Action done = () =>
        {
            this.IsPanelShown = true;
            this.IsViewReady = true;
            if (this.OnEnterAnimComplete != null)
            {
                this.OnEnterAnimComplete();
            }
            if (_callback != null)
            {
                _callback();
            }
        };
        if (this.panelChangeAnimationController == null)
        {
            done();
            return;
        }
        // Stopping everything and starting from state 0 makes the enter run from hidden to shown,
        // even when a leave animation was still playing.
        this.panelChangeAnimationController.AcceptStopAllAnimation();
        this.panelChangeAnimationController.CurrentStateIndex = 0;
        this.panelChangeAnimationController.AcceptSetRequestedStateIndex(1, () => done());
    }

    public virtual void PlayViewLeaveAnimation(Action _callback)
    {
        this.IsViewReady = false;
        Action done = () =>
        {
            this.IsPanelShown = false;
            if (_callback != null)
            {
                _callback();
            }
            if (this.OnLeaveAnimComplete != null)
            {
                this.OnLeaveAnimComplete();
            }
        };
        // When isWillPlayLeavePanelAnimation is false, the animation is skipped and done runs
        // straight away, so the panel counts as hidden immediately.
        if (this.panelChangeAnimationController != null && this.isWillPlayLeavePanelAnimation)
        {
            this.panelChangeAnimationController.AcceptStopAllAnimation();
            this.panelChangeAnimationController.CurrentStateIndex = 1;
            this.panelChangeAnimationController.AcceptSetRequestedStateIndex(0, () => done());
        }
        else
        {
            done();
        }
    }

    public virtual void DestroyView()
    {
        // This destroys the panel's whole GameObject, not just this component.
        Destroy(this.gameObject);
    }
}

/*
 * Drives the main screen panel. It forwards drags and taps from the touch plane to the car through
 * onCarDrag, onCarEndDrag and onCarTapped, toggles a few buttons by fixed index and exposes the
 * main scroll banner. Set wires the touch handlers before the base setup runs. The panel also
 * opens the fan page, trying the app link first and falling back to the web page, and hands offer
 * cells to the offer setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Manager;
using Ralmero;
using Ralmero.UI;
using Ralmero.Extensions;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainPanelView : UIPanelView
{
    [SerializeField]
    protected int carAnimLayerLvl = 1;
    [SerializeField]
    protected int avatarAnimLayerLvl = 0;

    protected bool isShadowShown = true;

    [SerializeField]
    protected TapGesture tapGest;

    [SerializeField]
    protected RalmeroTouchPlane touchPlane;

    [SerializeField]
    protected Image promotionImg;

    [SerializeField]
    protected ItemCellSetter offerCellSetter;

    public System.Action<Vector2> onCarDrag;
    public System.Action<Vector2> onCarEndDrag;
    public System.Action onCarTapped;

    [SerializeField]
    protected ScrollBanner mainScrollBanner;

    public ScrollBanner MainBanner
    {
        get
        {
            return mainScrollBanner;
        }
    }

    /// <summary>
    /// The daily bonus, fan page and video buttons sit at fixed indices 1, 2 and 3 of the inherited
    /// button list, so reordering that list changes which button each setter affects.
    /// </summary>
    public void SetDailyBonusVisible(bool visible)
    {
        buttonList[1].gameObject.SetActive(visible);
    }

    public void SetFanPageButtonVisible(bool visible)
    {
        buttonList[2].gameObject.SetActive(visible);
    }

    public void SetVideoButtonVisible(bool visible)
    {
        buttonList[3].gameObject.SetActive(visible);
    }

    protected override void Set()
    {
        touchPlane.onDrag += handleOnDrag;
        touchPlane.onEndDrag += handleOnEndDrag;
        touchPlane.onTapped += handleTapped;
        base.Set();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        FlurryTopManager.LogEnterPage("Main", "Main");
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MainUIController.Instance.BackgroundController.BkgdParticleSystem.AcceptEnd();
    }


    /// <summary>
    /// Resets every layer to its default state first, then places the avatar entry animation in
    /// slot 0 of layer avatarAnimLayerLvl (0 unless it is changed in the inspector).
    /// </summary>
    public void SetAnimations(RalmeroAnimation _avatarEnterAnim)
    {
        SetAnimsDefaultStates();
        panelChangeAnimationController.LayeredAnimations[avatarAnimLayerLvl, 0] = _avatarEnterAnim;
    }

    /// <summary>
    /// Ignores the animation flag and the callback, raises OnClickBackButton if it is set, and
    /// always returns true.
    /// </summary>
    protected override bool HandleOnGlobalBackButtonClick(bool isPlayLeaveAnimation, Delegate.VoidDelegate _callback)
    {
        if (OnClickBackButton != null)
        {
            OnClickBackButton();
        }
        return true;
    }

    protected void handleOnDrag(PointerEventData _eventData, Vector2 _drag)
    {
        if (onCarDrag != null)
        {
            onCarDrag(_drag);
        }

        //shift shadow
        if (isShadowShown)
        {
            isShadowShown = false;
        }
    }

    protected void handleOnEndDrag(PointerEventData _eventData, Vector2 _drag)
    {
        if (onCarEndDrag != null)
        {
            onCarEndDrag(_drag);
        }
    }

    protected void handleTapped(PointerEventData _eventData)
    {
        if (onCarTapped != null)
        {
            onCarTapped();
        }
    }

    /// <summary>
    /// Interactable state and the button's first animation change together: enabled selects
    /// animation state 1 and disabled selects state 0.
    /// </summary>
    public void EnableBtn(int btnIndex, bool _isEnable)
    {
        internalButtonAry[btnIndex].Btn.interactable = _isEnable;
        internalButtonAry[btnIndex].RalmeroAnimations[0].CurrentStateIndex = (!_isEnable) ? 0 : 1;
    }

    public void OpenFacebookPage()
    {
        StartCoroutine(OpenFacebookPageEnumerator());
    }

    /// <summary>
    /// Opens the app link, then waits one second. If OnApplicationPause ran in the meantime, the
    /// link is taken as opened and the flag is cleared; otherwise the web page is opened instead.
    /// </summary>
    private IEnumerator OpenFacebookPageEnumerator()
    {
        Application.OpenURL("fb://page/000000000000000");
        yield return new WaitForSeconds(1.0f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleFanPage");
        }
    }

    /// <summary>
    /// Set by OnApplicationPause and read by the fan page coroutine after its one-second wait.
    /// </summary>
    bool leftApp = false;
    private void OnApplicationPause()
    {
        leftApp = true;
    }

    #region Offer Prmpt Methods

    public void AddOffer(Dictionary<string, object> dictionary)
    {

    }

    /// <summary>
    /// The offer setter gets an empty completion callback, so all per-offer work happens in
    /// itemSetter.
    /// </summary>
    public void SetOffers(int offerCount, ItemCellSetter.ItemSetterDelegate itemSetter)
    {
        offerCellSetter.SetItems(offerCount, itemSetter, () =>
        {
        });
    }
    #endregion Offer Prmpt Methods
}

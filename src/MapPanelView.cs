/*
 * Shows the race-select map, highlighting one map point at a time and routing named modes to panel
 * buttons. HighLightMapPoint updates the tip texts for some points and switches the visual
 * changers of every button group so only the chosen one looks selected. It then records the choice
 * in currentPoint. MoveTo maps a mode string to an OnClickPanelButton index.
 */
using System;
using Script.Manager;
using Ralmero;
using Ralmero.Extensions;
using Ralmero.Localization;
using Ralmero.UI;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapPanelView : UIPanelView
{
    [SerializeField]
    protected WDButton[] wdButtonGroupAry;

    static protected bool isStart = false;
    [SerializeField]
    private Text tipTitle;

    [SerializeField]
    private Text tipDect;

    protected override void OnEnable()
    {
        base.OnEnable();
        FlurryTopManager.LogEnterPage("Race Select", "Map");
    }

    /// <summary>
    /// Stays at -1 until the first highlight, so any first index, including 0, passes the
    /// same-index check.
    /// </summary>
    protected int currentPoint = -1;
    public int CurrentHighlightPoint
    {
        get
        {
            return currentPoint;
        }
    }

    /// <summary>
    /// Repeating the current index returns before the click sound and before any visual change.
    /// </summary>
    public void HighLightMapPoint(int idx, bool isPlaySFX = true)
    {
        if (currentPoint == idx)
        {
            return;
        }

        if (isPlaySFX)
        {
            AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);
        }

        // Only indices 0 and 2 have tip texts; any other index keeps whichever tip was shown
        // before.
        if (idx == 0)
        {
            tipTitle.text = RalmeroDynamicLocalizer.Get("STORY");
            tipDect.text = RalmeroDynamicLocalizer.Get("TIPS_STORY");
        }
        else if (idx == 2)
        {
            tipTitle.text = RalmeroDynamicLocalizer.Get("EVENT");
            tipDect.text = RalmeroDynamicLocalizer.Get("TIPS_EVENT");
        }

        // Each button group must hold at least six changers: slots 0 and 1 swap sprite state,
        // slots 2 and 3 toggle visibility, slot 4 switches state and slot 5 is an animation.
        for (var i = 0; i < wdButtonGroupAry.Length; i++)
        {
            if (i == idx)
            {
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[0]).CurrentStateIndex = 1;
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[1]).CurrentStateIndex = 1;
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[2]).IsVisible = true;
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[3]).IsVisible = true;
                wdButtonGroupAry[i].RalmeroChangerAry[4].CurrentStateIndex = 1;
                // The selected animation is restarted from state 0 only when state 1 is not
                // already requested, so an animation already heading to state 1 is not restarted.
                if (((RalmeroAnimation)wdButtonGroupAry[i].RalmeroChangerAry[5]).RequestedStateIndex != 1)
                {
                    ((RalmeroAnimation)wdButtonGroupAry[i].RalmeroChangerAry[5]).CurrentStateIndex = 0;
                    ((RalmeroAnimation)wdButtonGroupAry[i].RalmeroChangerAry[5]).RequestedStateIndex = 1;
                }
            }
            else
            {
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[0]).CurrentStateIndex = 0;
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[1]).CurrentStateIndex = 0;
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[2]).IsVisible = false;
                ((RalmeroSpriteChanger)wdButtonGroupAry[i].RalmeroChangerAry[3]).IsVisible = false;
                wdButtonGroupAry[i].RalmeroChangerAry[4].CurrentStateIndex = 0;
                ((RalmeroAnimation)wdButtonGroupAry[i].RalmeroChangerAry[5]).CurrentStateIndex = 0;
            }
        }

        currentPoint = idx;
    }

    /// <summary>
    /// STORY is accepted but does nothing; ACTIVITY, PVP and TA press panel buttons 2, 1 and 4; any
    /// other string throws ArgumentOutOfRangeException.
    /// </summary>
    public void MoveTo(string mode)
    {
        switch (mode)
        {
            case "STORY":
                break;
            case "ACTIVITY":
                OnClickPanelButton(2);
                break;
            case "PVP":
                OnClickPanelButton(1);
                break;
            case "TA":
                OnClickPanelButton(4);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }
}

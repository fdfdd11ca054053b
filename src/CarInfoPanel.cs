/*
 * SetCarData fills both cars' texts and only toggles the compare area, so the player car's texts
 * are written even while hidden. The Race button forwards its clicks to OnClickRaceButton, which
 * the caller assigns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A car's details: its name and parts, beside the player's car when compared. Race starts a race
/// against the car; Back is the menu bar's.
/// </summary>
public class CarInfoPanel : UIPanelView
{
    /// <summary>
    /// Left null, a Race click does nothing.
    /// </summary>
    public Action OnClickRaceButton;

    [SerializeField]
    protected Text carNameText;

    [SerializeField]
    protected Text carPartsText;

    [SerializeField]
    protected GameObject compareArea;

    [SerializeField]
    protected Text playerCarNameText;

    [SerializeField]
    protected Text playerCarPartsText;

    [SerializeField]
    protected Button raceButton;

    public void SetCarData(RaceCarData _car, RaceCarData _playerCar, bool _isCompare)
    {
        this.carNameText.text = _car.Name;
        this.carPartsText.text = PartsText(_car);
        this.compareArea.SetActive(_isCompare);
        // _playerCar must be non-null even when _isCompare is false.
        this.playerCarNameText.text = _playerCar.Name;
        this.playerCarPartsText.text = PartsText(_playerCar);
    }

    private static string PartsText(RaceCarData _car)
    {
        var parts = new System.Collections.Generic.List<string>();
        foreach (var part in _car.partsDict)
        {
            // Each part becomes its key, a colon and the localized name of its partsId, such as
            // "motor: " followed by that name. The parts are joined with ", " in the dictionary's
            // order.
            parts.Add(part.Key + ": " + Ralmero.Localization.RalmeroDynamicLocalizer.Get(part.Value.partsId));
        }
        return string.Join(", ", parts);
    }

    protected override void Set()
    {
        this.raceButton.onClick.AddListener(() =>
        {
            if (this.OnClickRaceButton != null)
            {
                this.OnClickRaceButton();
            }
        });
        base.Set();
    }
}

using System;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A part's details: name, level, exp and weight, a lock mark, and its menu buttons (upgrade, mod,
/// decompose, shell edit), whose clicks raise onClickMenuButton with the button's index. Given a
/// part to compare with, the level and weight show the change from it.
/// </summary>
public class PartsDetailsBox : MonoBehaviour
{
    public enum MenuBtnIdx
    {
        Upgrade,
        Mod,
        Decompose,
        ShellEdit
    }

    [SerializeField]
    protected Text nameText;

    [SerializeField]
    protected Text levelText;

    [SerializeField]
    protected Text expText;

    [SerializeField]
    protected Text weightText;

    [SerializeField]
    protected GameObject lockMark;

    [SerializeField]
    protected Button[] menuButtons = new Button[0];

    public Action<int> onClickMenuButton;

    protected void Awake()
    {
        for (int i = 0; i < this.menuButtons.Length; i++)
        {
            int idx = i;
            this.menuButtons[i].onClick.AddListener(() =>
            {
                if (this.onClickMenuButton != null)
                {
                    this.onClickMenuButton(idx);
                }
            });
        }
    }

    /// <summary>
    /// Shows the part under the title (the part's localized name when empty).
    /// </summary>
    public void SetData(string _title, PartsData _partsData, PartsData _comparedTo = null)
    {
        this.nameText.text = string.IsNullOrEmpty(_title) ? RalmeroDynamicLocalizer.Get(_partsData.partsId) : _title;
        this.levelText.text = Change(_comparedTo == null ? _partsData.level : _comparedTo.level, _partsData.level) + "/" + _partsData.maxLevel;
        this.expText.text = _partsData.currentExp + "/" + _partsData.maxExp;
        this.weightText.text = Change(_comparedTo == null ? _partsData.weight : _comparedTo.weight, _partsData.weight);
    }

    protected static string Change(float _from, float _to)
    {
        return _from == _to ? _to.ToString("0.##") : _from.ToString("0.##") + " > " + _to.ToString("0.##");
    }

    public void LockParts(bool _locked)
    {
        this.lockMark.SetActive(_locked);
    }

    /// <summary>
    /// A locked part can be neither sold nor decomposed.
    /// </summary>
    public void LockSellAndDecom(bool _locked)
    {
        this.SetButtonInteractable(MenuBtnIdx.Decompose, !_locked);
    }

    public Button GetButton(MenuBtnIdx _idx)
    {
        return this.menuButtons[(int)_idx];
    }

    public void SetButtonInteractable(MenuBtnIdx _idx, bool _interactable)
    {
        this.menuButtons[(int)_idx].interactable = _interactable;
    }
}

using System;
using System.Collections.Generic;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car edit's part type list: a button for each editable part type, with its name and icon,
/// in the type display area. A tap focuses a type (onTypeFocused); a tap on the focused type picks
/// it (onTypeSelect). Types that cannot be edited are greyed.
/// </summary>
public class TypeSelectPanel : UIPanelView
{
    [SerializeField]
    protected RectTransform typeDisplayArea;

    [SerializeField]
    protected Button typeButtonTemplate;

    [SerializeField]
    protected Text focusedTypeName;

    public Action<int> onTypeSelect;

    public Action<int> onTypeFocused;

    protected readonly List<Button> typeButtons = new List<Button>();

    protected string[] typeNames = new string[0];

    protected int focusedTypeIdx = -1;

    public RectTransform TypeDisplayArea { get { return this.typeDisplayArea; } }

    public int FocusedTypeIdx { get { return this.focusedTypeIdx; } }

    public void SetData(string[] _typeNames, Sprite[] _typeSprites, Dictionary<int, string> _uneditableTypes)
    {
        foreach (Button old in this.typeButtons)
        {
            Destroy(old.gameObject);
        }
        this.typeButtons.Clear();
        this.typeNames = _typeNames;
        this.typeButtonTemplate.gameObject.SetActive(false);
        for (int i = 0; i < _typeNames.Length; i++)
        {
            int idx = i;
            Button button = Instantiate(this.typeButtonTemplate, this.typeDisplayArea, false);
            button.name = _typeNames[i];
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<Text>().text = RalmeroDynamicLocalizer.Get(_typeNames[i]);
            button.GetComponent<Image>().sprite = _typeSprites[i];
            button.interactable = !_uneditableTypes.ContainsKey(i);
            button.onClick.AddListener(() => this.atTypeClicked(idx));
            this.typeButtons.Add(button);
        }
    }

    protected void atTypeClicked(int _idx)
    {
        if (!this.typeButtons[_idx].interactable)
        {
            return;
        }
        AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);
        if (_idx == this.focusedTypeIdx)
        {
            if (this.onTypeSelect != null)
            {
                this.onTypeSelect(_idx);
            }
        }
        else
        {
            this.SetTypeFocused(_idx);
        }
    }

    /// <summary>
    /// Focuses the type; onTypeFocused is raised only with _isCallback.
    /// </summary>
    public void SetTypeImmediateFocused(int _idx, bool _isCallback)
    {
        this.focusedTypeIdx = _idx;
        this.focusedTypeName.text = _idx < this.typeNames.Length ? RalmeroDynamicLocalizer.Get(this.typeNames[_idx]) : string.Empty;
        if (_isCallback && this.onTypeFocused != null)
        {
            this.onTypeFocused(_idx);
        }
    }

    public void SetTypeFocused(int _idx)
    {
        this.SetTypeImmediateFocused(_idx, true);
    }

    /// <summary>
    /// Picks the type as a tap on it, focused, does.
    /// </summary>
    public void ForceTypeSelect(int _idx)
    {
        this.SetTypeImmediateFocused(_idx, false);
        this.atTypeClicked(_idx);
    }

    public Button GetTypeButton(int _idx)
    {
        return this.typeButtons[_idx];
    }
}

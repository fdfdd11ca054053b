using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The body editor's page over its states: Revert (onRevert) and Save (onSave).
/// </summary>
public class ShellEditorGroupPanel : UIPanelView
{
    [SerializeField]
    protected Button revertButton;

    [SerializeField]
    protected Button saveButton;

    public Action onRevert;

    public Action onSave;

    protected void Awake()
    {
        this.revertButton.onClick.AddListener(() =>
        {
            if (this.onRevert != null)
            {
                this.onRevert();
            }
        });
        this.saveButton.onClick.AddListener(() =>
        {
            if (this.onSave != null)
            {
                this.onSave();
            }
        });
    }
}

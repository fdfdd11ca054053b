using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car detail's name and specs. The name is an input that passes on each finished edit
/// (OnCarNameEdited) while name editing is active.
/// </summary>
public class SelectCarPanel_CarDataDisplay : MonoBehaviour
{
    [SerializeField]
    protected InputField nameInput;

    [SerializeField]
    protected Text weightText;

    [SerializeField]
    protected Text rpmText;

    [SerializeField]
    protected Text torqueText;

    public Action<string> OnCarNameEdited;

    protected void Awake()
    {
        this.nameInput.onEndEdit.AddListener(_name =>
        {
            if (this.nameInput.interactable && this.OnCarNameEdited != null)
            {
                this.OnCarNameEdited(_name);
            }
        });
    }

    public void Set(string _name, CarSpecs _specs)
    {
        this.nameInput.text = _name;
        this.weightText.text = _specs.Weight.ToString("0");
        this.rpmText.text = _specs.Rpm.ToString("0");
        this.torqueText.text = _specs.Torque.ToString("0");
    }

    public void SetCarNameEditActive(bool _isActive)
    {
        this.nameInput.interactable = _isActive;
    }
}

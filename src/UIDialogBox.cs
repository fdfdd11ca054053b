using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog with a message and an input field: OK hands the typed text to its handler, which
/// decides whether the dialog closes.
/// </summary>
public class UIDialogBox : MonoBehaviour
{
    [SerializeField]
    protected Text messageText;

    [SerializeField]
    protected InputField inputField;

    [SerializeField]
    protected Button okButton;

    private Action onOk;

    public string InputText { get { return this.inputField.text; } }

    protected void Awake()
    {
        this.okButton.onClick.AddListener(() =>
        {
            if (this.onOk != null)
            {
                this.onOk();
            }
        });
    }

    /// <summary>
    /// Shows the message with the input field holding _defaultText, at most _characterLimit
    /// characters (0: no limit).
    /// </summary>
    public void ShowInputMsg(string _message, string _defaultText, int _characterLimit, Action _onOk)
    {
        this.gameObject.SetActive(true);
        this.messageText.text = _message;
        this.inputField.text = _defaultText ?? string.Empty;
        this.inputField.characterLimit = _characterLimit;
        this.onOk = _onOk;
    }

    public void HideDialog(Action _onHidden)
    {
        this.onOk = null;
        this.gameObject.SetActive(false);
        if (_onHidden != null)
        {
            _onHidden();
        }
    }
}

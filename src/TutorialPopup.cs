using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's layer over the panels: a dim background, a message line, the dialog of a
/// dialog step, a highlight laid over the button a step asks for (with an arrow pointing at it),
/// and hints shown for a while. Tapping the dialog's button or the highlight ends the step:
/// onTutorialEnd runs, and the tutorial does the highlighted button's work.
/// </summary>
public class TutorialPopup : PopPanel
{
    [SerializeField]
    protected Image dimBackground;

    [SerializeField]
    protected Text message;

    [SerializeField]
    protected GameObject dialogBox;

    [SerializeField]
    protected Text dialogText;

    [SerializeField]
    protected Button dialogButton;

    [SerializeField]
    protected Button highlight;

    [SerializeField]
    protected GameObject arrow;

    [SerializeField]
    protected Text hints;

    [SerializeField]
    protected float hintsTime = 2f;

    public Action onTutorialEnd;

    public Image DimBackground { get { return this.dimBackground; } }

    protected override void Set()
    {
        this.dialogButton.onClick.AddListener(() => this.EndStep(this.dialogBox));
        this.highlight.onClick.AddListener(() => this.EndStep(this.highlight.gameObject));
        base.Set();
    }

    protected void EndStep(GameObject _shown)
    {
        _shown.SetActive(false);
        if (this.onTutorialEnd != null)
        {
            this.onTutorialEnd();
        }
    }

    public void SetMessage(string _message)
    {
        this.message.text = _message;
    }

    /// <summary>
    /// Shows the step's line; its button ends the step.
    /// </summary>
    public void RunDialogTutorial(string _text)
    {
        this.transform.SetAsLastSibling();
        this.highlight.gameObject.SetActive(false);
        this.dialogText.text = _text;
        this.dialogBox.SetActive(true);
    }

    /// <summary>
    /// Lays the highlight over the target button, with its label, and points the arrow at it
    /// (from below when _isArrowBelow); tapping the highlight ends the step.
    /// </summary>
    public void RunButtonTutorial(Button _target, bool _isShowArrow = true, bool _isArrowBelow = false)
    {
        this.transform.SetAsLastSibling();
        this.dialogBox.SetActive(false);
        RectTransform target = (RectTransform)_target.transform;
        RectTransform rect = (RectTransform)this.highlight.transform;
        rect.position = target.position;
        rect.sizeDelta = target.sizeDelta;
        Text label = _target.GetComponentInChildren<Text>();
        this.highlight.GetComponent<Text>().text = label != null ? label.text : _target.name;
        this.arrow.SetActive(_isShowArrow);
        this.arrow.transform.localScale = new Vector3(1f, _isArrowBelow ? -1f : 1f, 1f);
        this.highlight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the hint for hintsTime seconds.
    /// </summary>
    public void ShowHints(string _hint)
    {
        this.hints.text = _hint;
        this.hints.gameObject.SetActive(true);
        this.CancelInvoke("HideHints");
        this.Invoke("HideHints", this.hintsTime);
    }

    protected void HideHints()
    {
        this.hints.gameObject.SetActive(false);
    }
}

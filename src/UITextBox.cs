using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A box with a title and a description (text keys, shown localized); hidden until it has text.
/// </summary>
public class UITextBox : MonoBehaviour
{
    [SerializeField]
    protected Text titleText;

    [SerializeField]
    protected Text descText;

    public void ShowText(string _title, string _desc)
    {
        gameObject.SetActive(true);
        titleText.text = RalmeroDynamicLocalizer.Get(_title);
        descText.text = RalmeroDynamicLocalizer.Get(_desc);
    }

    public void ShowText(string _text)
    {
        ShowText(_text, string.Empty);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

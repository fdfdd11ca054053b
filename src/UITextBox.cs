using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A box with a title and a description; hidden until it has text.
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
        titleText.text = _title;
        descText.text = _desc;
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

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI's art: grade stars and material icons, under Resources/UI.
/// </summary>
public static class UIResourceManager
{
    public static Sprite GetGradeIcon(GradeStar _grade)
    {
        return Resources.Load<Sprite>("UI/Grade/" + _grade);
    }

    /// <summary>
    /// Shows the material's icon in the image, made visible when _isShow.
    /// </summary>
    public static void SetMaterialIcon(string _matId, Image _image, bool _isShow = true)
    {
        _image.sprite = Resources.Load<Sprite>("UI/Materials/" + _matId);
        _image.enabled = _isShow;
    }
}

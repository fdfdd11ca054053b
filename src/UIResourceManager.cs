using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI's art: grade stars, material, part, currency and stamina icons, under Resources/UI.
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

    #region Shop
    public static Sprite GetEditablePartTypesSprite(EditablePartTypeEnum _type)
    {
        return Resources.Load<Sprite>("UI/PartTypes/" + _type);
    }

    public static Sprite GetCurrencyIcon(StoreDataManager.Currency _currency)
    {
        return Resources.Load<Sprite>("UI/Currency/" + _currency);
    }

    public static Sprite GetStaminaIcon(StaminaType _type)
    {
        return Resources.Load<Sprite>("UI/Stamina/" + _type);
    }

    /// <summary>
    /// Shows the part's art (its model's id) in the image, made visible when _isShow.
    /// </summary>
    public static void SetPartIcon(string _resId, Image _image, PartsType _type, bool _isShow = true)
    {
        _image.sprite = Resources.Load<Sprite>("UI/Parts/" + _type + "/" + _resId);
        _image.enabled = _isShow;
    }

    public static void SetDrawTicketIcon(string _ticketId, Image _image, bool _isShow = true)
    {
        _image.sprite = Resources.Load<Sprite>("UI/DrawTickets/" + _ticketId);
        _image.enabled = _isShow;
    }
    #endregion
}

using System;

/// <summary>
/// Builds car models from race car data.
/// </summary>
public static class CarManager
{
    /// <summary>
    /// Fits the race car's parts to the model (an editable model also takes the body's colour and
    /// sticker), then calls back with the car's name.
    /// </summary>
    public static void SetupRaceCar(ModelCar _car, RaceCarData _data, Action<string> _onReady)
    {
        _car.CarData = _data;
        _car.SelectedParts = null;
        CustomModelCar custom = _car as CustomModelCar;
        PartsData body;
        if (custom != null && _data.partsDict.TryGetValue(EditablePartTypeEnum.body, out body))
        {
            BodyData bodyData = (BodyData)body;
            StickerResData sticker;
            if (ResourcesManager.GetStickerResList(bodyData.resId).TryGetValue(bodyData.sticker, out sticker))
            {
                ResourcesManager.LoadPartsResource(sticker.target, sticker.texture, _res => custom.GetPart(PartsID.Body).PartsMaterial = new UnityEngine.Material(_res.mat));
            }
            custom.SetBodyColor(bodyData.color);
        }
        _onReady(_data.Name);
    }
}

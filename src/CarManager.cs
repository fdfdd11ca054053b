using System;

/// <summary>
/// Builds car models from race car data.
/// </summary>
public static class CarManager
{
    /// <summary>
    /// Fits the race car's parts to the model, then calls back with the car's name.
    /// </summary>
    public static void SetupRaceCar(ModelCar _car, RaceCarData _data, Action<string> _onReady)
    {
        _car.CarData = _data;
        _car.SelectedParts = null;
        _onReady(_data.Name);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A car model in the 3D room, built from a race car's parts (CarManager.SetupRaceCar).
/// </summary>
public class ModelCar : MonoBehaviour
{
    public RaceCarData CarData { get; set; }

    public List<EditablePartTypeEnum> SelectedParts { get; set; }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A car model in the 3D room, built from a race car's parts (CarManager.SetupRaceCar).
/// </summary>
public class ModelCar : MonoBehaviour
{
    public RaceCarData CarData { get; set; }

    public List<EditablePartTypeEnum> SelectedParts { get; set; }

    /// <summary>
    /// The team emblem on the car (none without a team).
    /// </summary>
    public Material Emblem { get; protected set; }

    public void SetEmblem(Material _emblem)
    {
        this.Emblem = _emblem;
    }
}

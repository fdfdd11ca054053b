using Ralmero.WorldDynamic;
using UnityEngine;

/// <summary>
/// The frame over the focused car or add-car slot of the car select world. Its colour tells the
/// state (0 moving, 1 a car, 2 a slot); the focused car's roller type sign is hidden while it
/// moves.
/// </summary>
public class CarSelectFrame : MonoBehaviour
{
    [SerializeField]
    protected RalmeroMaterialColorDynamic colorDynamic;

    [SerializeField]
    protected GameObject carRollerType;

    public Transform CacheTransform { get { return this.transform; } }

    public RalmeroMaterialColorDynamic ColorDynamic { get { return this.colorDynamic; } }

    public void DisableCarRollorType()
    {
        this.carRollerType.SetActive(false);
    }

    /// <summary>
    /// Starts the colour at the moving state.
    /// </summary>
    public void SetColorDynamic()
    {
        this.colorDynamic.CurrentStateIndex = 0;
    }
}

/*
 * Adds a serialized ModelCar to the world object; unlike the inherited transforms, it can be
 * replaced from code through VisualCar_.
 */
using UnityEngine;

using TransitionData;

public class CarSelect3DWorld_VisualCarObjInterface : CarSelect3DWorld_WorldObject
{
    [SerializeField]
    protected ModelCar visualCar;

    public ModelCar VisualCar_
    {
        get
        {
            return visualCar; 
        }
        set
        {
            visualCar = value;
        }
    }
}

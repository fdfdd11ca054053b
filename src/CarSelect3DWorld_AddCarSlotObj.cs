/*
 * Adds a serialized add-car slot to the world object's camera and frame points, and exposes it
 * read-only through AddCarSlot.
 */
using UnityEngine;
using TransitionData;

public class CarSelect3DWorld_AddCarSlotObj : CarSelect3DWorld_WorldObject 
{
    [SerializeField]
    protected CarSelect3DWorld_AddCarSlot addCarSlot;


    public CarSelect3DWorld_AddCarSlot AddCarSlot
    {
        get
        {
            return addCarSlot;
        }
    }
}

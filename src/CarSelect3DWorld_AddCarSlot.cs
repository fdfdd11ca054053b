/*
 * Tracks whether the cross-glow start has been accepted, and holds the serialized glow animation
 * reference set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TransitionData;
using strange.extensions.mediation.impl;
using Ralmero.WorldDynamic;

public class CarSelect3DWorld_AddCarSlot : MonoBehaviour
{
    [SerializeField]
    protected RalmeroMaterialColorDynamic glowCrossAnim;

    protected bool isSet;

    /// <summary>
    /// Only the first call changes anything; later calls return early, so isSet stays true once
    /// set.
    /// </summary>
    protected void Set()
    {
        if (isSet)
            return;

        isSet = true;        
    }

    public void AcceptStartCrossGlowing()
    {
        Set();
    }
}

/*
 * Base component holding two Inspector-assigned transforms, a camera point and a selection frame
 * point, which code can read but not reassign.
 */
using UnityEngine;

public class CarSelect3DWorld_WorldObject : MonoBehaviour
{
    [SerializeField]
    protected Transform camPoint;
    [SerializeField]
    protected Transform selectFramePoint;

    public Transform CamPoint
    {
        get
        {
            return camPoint;
        }
    }
    public Transform SelectFramePoint
    {
        get
        {
            return selectFramePoint;
        }
    }
}

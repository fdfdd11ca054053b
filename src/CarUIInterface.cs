using Ralmero;
using UnityEngine;

/// <summary>
/// The room car's UI bits: its animations (2 turns the car to face a friend's car) and its shadow.
/// </summary>
public class CarUIInterface : MonoBehaviour
{
    [SerializeField]
    protected RalmeroAnimation[] anims = new RalmeroAnimation[0];

    [SerializeField]
    protected Transform carShadow;

    public RalmeroAnimation[] Anims { get { return this.anims; } }

    public Transform CarShadow { get { return this.carShadow; } }
}

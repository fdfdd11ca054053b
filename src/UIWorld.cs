using Ralmero;
using UnityEngine;

/// <summary>
/// A 3D world shown under a UI screen, one at a time (the singleton while it lives); EndWorld
/// takes it away, so another can be made.
/// </summary>
public abstract class UIWorld<T> : RalmeroSingleton<T> where T : Object
{
    public static T Instance { get { return instance; } }

    protected void EndWorld()
    {
        Destroy(this.gameObject);
    }
}

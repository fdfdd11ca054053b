using UnityEngine;

/// <summary>
/// The menu background's 2D particles. AcceptEnd stops emitting: the particles' object is hidden.
/// </summary>
public class ParticleSystem2D : MonoBehaviour
{
    public void AcceptEnd()
    {
        this.gameObject.SetActive(false);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button in an indexed row of slots; TargetButton is the Unity Button it is clicked through.
/// </summary>
public class IndexButton : MonoBehaviour
{
    [SerializeField]
    protected Button targetButton;

    public Button TargetButton
    {
        get
        {
            return this.targetButton;
        }
    }
}

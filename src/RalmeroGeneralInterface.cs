using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A general container of a panel's sub-elements, so code can reach a group of UI parts (its
/// images and animations) by index.
/// </summary>
public class RalmeroGeneralInterface : MonoBehaviour
{
    public Image[] imgs;

    public Ralmero.RalmeroAnimation[] anims;

    public Image[] Imgs
    {
        get
        {
            return this.imgs;
        }
    }

    public Ralmero.RalmeroAnimation[] Anims
    {
        get
        {
            return this.anims;
        }
    }
}

/*
 * Keeps a cell's highlight object in step with its state: setting CurrentState to Highlight shows
 * it, and any other state hides it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list cell that can be highlighted (selected): its texts, buttons and thumbnails.
/// </summary>
public class SelectableCell : MonoBehaviour
{
    public enum State
    {
        Default,
        Highlight
    }

    [SerializeField]
    protected Text[] txts = new Text[0];

    [SerializeField]
    protected WDButton[] wdBtns = new WDButton[0];

    [SerializeField]
    protected Image[] thumbnailImgs = new Image[0];

    [SerializeField]
    protected GameObject highlight;

    /// <summary>
    /// Writing this field alone leaves the highlight object as it was; assign CurrentState so both
    /// change together.
    /// </summary>
    protected State currentState;

    public Text[] Txts { get { return this.txts; } }
    public WDButton[] WdBtns { get { return this.wdBtns; } }
    public Image[] ThumbnailImgs { get { return this.thumbnailImgs; } }

    public State CurrentState
    {
        get { return this.currentState; }
        set
        {
            this.currentState = value;
            this.highlight.SetActive(value == State.Highlight);
        }
    }
}

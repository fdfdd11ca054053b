using UnityEngine;

namespace ListScrollerCollections
{
    /// <summary>
    /// What one list button shows: its text and optional sprite. A non-interactable button is
    /// greyed and does not highlight.
    /// </summary>
    public class ListScroller_ButtonData
    {
        public string Text;
        public Sprite Spr;
        public bool isInteractable = true;

        public ListScroller_ButtonData(string _text)
        {
            this.Text = _text;
        }

        public ListScroller_ButtonData(string _text, Sprite _spr)
        {
            this.Text = _text;
            this.Spr = _spr;
        }
    }

    /// <summary>
    /// A looping list's extra copy of a real button: it shows the same data, and CloneOf points
    /// at the original data.
    /// </summary>
    public class ListScroller_CloneButtonData : ListScroller_ButtonData
    {
        public ListScroller_ButtonData CloneOf;

        public ListScroller_CloneButtonData(ListScroller_ButtonData _cloneOf) : base(_cloneOf.Text, _cloneOf.Spr)
        {
            this.CloneOf = _cloneOf;
            this.isInteractable = _cloneOf.isInteractable;
        }
    }
}

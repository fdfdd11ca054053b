using System.Collections.Generic;
using Ralmero;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A game button: a click on its Unity Button raises onClick with this GameObject. It holds the
/// animations (state 1 = enabled look, 0 = disabled look) and changers that show its states, and
/// may group sub-buttons, whose clicks it raises as onSubBtnClicked with the sub-button's index.
/// </summary>
public class WDButton : MonoBehaviour
{
    [SerializeField]
    protected Button btn;

    [SerializeField]
    protected RalmeroAnimation[] ralmeroAnimations;

    [SerializeField]
    protected RalmeroChanger[] ralmeroChangerAry;

    [SerializeField]
    protected List<WDButton> btns = new List<WDButton>();

    public Delegate.GameObjectDelegate onClick;

    public System.Action<int> onSubBtnClicked;

    /// <summary>
    /// Raised on every click for the group holding this button, apart from onClick, which callers
    /// may replace.
    /// </summary>
    private System.Action onClickedInGroup;

    public Button Btn
    {
        get
        {
            return this.btn;
        }
    }

    public RalmeroAnimation[] RalmeroAnimations
    {
        get
        {
            return this.ralmeroAnimations;
        }
    }

    public RalmeroChanger[] RalmeroChangerAry
    {
        get
        {
            return this.ralmeroChangerAry;
        }
    }

    public List<WDButton> Btns
    {
        get
        {
            return this.btns;
        }
    }

    public WDButton this[int _index]
    {
        get
        {
            return this.btns[_index];
        }
    }

    protected virtual void Awake()
    {
        // The handlers are read when the click happens, so they may be assigned before or after
        // this wiring.
        if (this.btn != null)
        {
            this.btn.onClick.AddListener(this.handleOnBtnClick);
        }

        if (this.btns == null)
        {
            return;
        }

        for (int i = 0; i < this.btns.Count; i++)
        {
            if (this.btns[i] == null)
            {
                continue;
            }

            int subBtnIndex = i;
            this.btns[i].onClickedInGroup += () => this.handleOnSubBtnClick(subBtnIndex);
        }
    }

    /// <summary>
    /// Clicks the button from code, through the Unity Button's onClick as a tap does, so every
    /// listener runs. The Button's interactable flag is not checked.
    /// </summary>
    public void AtClick()
    {
        if (this.btn != null)
        {
            this.btn.onClick.Invoke();
        }
        else
        {
            this.handleOnBtnClick();
        }
    }

    protected void handleOnBtnClick()
    {
        if (this.onClick != null)
        {
            this.onClick(this.gameObject);
        }

        if (this.onClickedInGroup != null)
        {
            this.onClickedInGroup();
        }
    }

    protected void handleOnSubBtnClick(int _index)
    {
        if (this.onSubBtnClicked != null)
        {
            this.onSubBtnClicked(_index);
        }
    }
}

/*
 * Runs an avatar picker in which a scrolling list of avatar buttons is paired with a scroller of
 * description boxes that moves along with it. SetData must run before Set. It takes the avatar IDs
 * in the dictionary's enumeration order and remembers the avatar in use. Set decides which avatars
 * are unlocked, fills the boxes, builds the buttons and wires their focus, scroll and move
 * callbacks. The list then drives the panel: scrolling locks the previous, next and select
 * buttons, and focusing an avatar unlocks them. The select button reports the ID of the focused
 * avatar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ListScrollerCollections;
using Ralmero;
using Ralmero.Animation;
using Ralmero.Localization;

public class AvatarSelectPanel : UIPanelView
{

	/// <summary>
	/// One entry per avatar ID, at the same index as avatarsIDs; isInteractable marks the avatars
	/// that can be chosen.
	/// </summary>
	protected List<ListScroller_ButtonData> buttonsData;
	/// <summary>
	/// Keys of the data dictionary in enumeration order; this index is the one used by
	/// selectedCharIdx, dataBoxAry and buttonsData.
	/// </summary>
	protected List<string> avatarsIDs;
	/// <summary>
	/// Each value is cast to Dictionary&lt;string, object&gt; and read for "unlock_level" and
	/// "unlock_stage_id", where "NONE" means the rule does not apply.
	/// </summary>
	protected Dictionary<string, object> avatarsDatas;
	protected Dictionary<string, Sprite> avatarsSprites;
    /// <summary>
    /// Rebuilt by each Set; it holds the IDs whose unlock rule the player meets.
    /// </summary>
    protected HashSet<string> availableAvatars;

	[UnityEngine.SerializeField] protected ListScroller characterListScroller;
	[SerializeField] public Sprite[] sps_charEnable;
	[SerializeField] public string[] strs_avatarNameKey;
	[SerializeField] public string[] strs_avatarDescKey;

	[SerializeField] protected RalmeroScroller avatarDataBoxContainer;

	/// <summary>
	/// Index into avatarsIDs of the focused avatar; SetData points it at the avatar in use, and
	/// focus callbacks update it.
	/// </summary>
	private int selectedCharIdx = 0;

	protected UITextBox[] dataBoxAry;

    [SerializeField]
    protected RalmeroAnimationController buttonsAnimController;

    protected List<RalmeroCustomLinearAnimation> buttonAnims;

    public System.Action<string> onCharacterSelected;

    protected override void OnEnable()
    {
        base.OnEnable();

        FlurryTopManager.LogEnterPage("Main", "Select Avatar");
    }

    /// <summary>
    /// ID of the avatar in use; it counts as selectable whatever its unlock data says.
    /// </summary>
    private string lastAvatarID;

    /// <summary>
    /// Moves the description boxes by nine tenths of the list's movement, so a drag of (10, 0, 0)
    /// moves them (9, 0, 0).
    /// </summary>
    protected void MoveDataBox(UnityEngine.Vector3 _vector)
	{
		_vector = _vector / 10 * 9;
		this.avatarDataBoxContainer.AcceptMoveItemsInLocalSpace(_vector);
	}

    /// <summary>
    /// internalButtonAry[0] is the select button; its animation shows state 1 when enabled and 0
    /// when disabled.
    /// </summary>
    protected void enableOrDisableSelectBtn(bool _isEnable)
    {
        internalButtonAry[0].Btn.enabled = _isEnable;
        ((RalmeroAnimation)internalButtonAry[0].RalmeroChangerAry[0]).RequestedStateIndex = _isEnable ? 1 : 0;
    }

    protected override void Set()
    {
        availableAvatars = new HashSet<string>();

        // avatarsIDs holds the keys of this same dictionary, so there is one box per ID.
        avatarDataBoxContainer.SetItemsCount(avatarsDatas.Count);
        avatarDataBoxContainer.AcceptSet();
        
        dataBoxAry = new UITextBox[avatarsIDs.Count];

        for (int i = 0; i < avatarsIDs.Count; i++)
        {
            dataBoxAry[i] = avatarDataBoxContainer.Items[i].GetComponent<UITextBox>();

            if (avatarsDatas.ContainsKey(avatarsIDs[i]))
            {
                // The avatar in use shows its name and description but skips the unlock checks, so
                // it is not added to availableAvatars; the lastAvatarID test in the button loop
                // keeps it selectable.
                if (avatarsIDs[i] == lastAvatarID)
                { 
                    dataBoxAry[i].ShowText(RalmeroDynamicLocalizer.Get(avatarsIDs[i]), RalmeroDynamicLocalizer.Get(avatarsIDs[i]+"_DESC"));
                    continue;
                }

                Dictionary<string, object> avaData = (Dictionary<string, object>)avatarsDatas[avatarsIDs[i]];

                // A level rule is checked first and takes precedence over a stage rule. For
                // example, with unlock_level 5 and player level 4, the box shows the unknown name
                // and the level requirement text formatted with "5".
                if (avaData["unlock_level"].ToString() != "NONE")
                {
                    int unlockLvl = Convert.ToInt32(avaData["unlock_level"]);
                    if (GameDataManager.PlayerDataManager.PlayerLevel >= unlockLvl)
                    {
                        availableAvatars.Add(avatarsIDs[i]);
                        dataBoxAry[i].ShowText(RalmeroDynamicLocalizer.Get(avatarsIDs[i]), RalmeroDynamicLocalizer.Get(avatarsIDs[i] + "_DESC"));
                    }
                    else
                    {
                        dataBoxAry[i].ShowText(RalmeroDynamicLocalizer.Get("UNKNOWN_AVATAR"), string.Format(RalmeroDynamicLocalizer.Get("AVA_LVL_UNLOCK_REQ"), unlockLvl.ToString()));
                    }
                }
                else if (avaData["unlock_stage_id"].ToString() != "NONE")
                {
                    string stageID = (string)avaData["unlock_stage_id"];
                    // The stage unlocks the avatar only at rank 3; a lower rank shows the
                    // requirement with the localized act and stage names.
                    if (GameDataManager.PlayerDataManager.GetStageRank(stageID) == 3)
                    {
                        availableAvatars.Add(avatarsIDs[i]);
                        dataBoxAry[i].ShowText(RalmeroDynamicLocalizer.Get(avatarsIDs[i]), RalmeroDynamicLocalizer.Get(avatarsIDs[i] + "_DESC"));
                    }
                    else
                    {
                        string actID = StageDataManager.GetActByStageId(stageID);
                        dataBoxAry[i].ShowText(RalmeroDynamicLocalizer.Get("UNKNOWN_AVATAR"), string.Format(RalmeroDynamicLocalizer.Get("AVA_STAGE_UNLOCK_REQ"), RalmeroDynamicLocalizer.Get(actID), RalmeroDynamicLocalizer.Get(stageID)));
                    }
                }
                else
                {
                    // With both rules set to "NONE", the avatar is always available.
                    availableAvatars.Add(avatarsIDs[i]);
                    dataBoxAry[i].ShowText(RalmeroDynamicLocalizer.Get(avatarsIDs[i]), RalmeroDynamicLocalizer.Get(avatarsIDs[i] + "_DESC"));
                }
                
            }
        }

        buttonsData = new List<ListScroller_ButtonData>();

        for (int i = 0; i < avatarsIDs.Count; i++)
        {
            buttonsData.Add(new ListScroller_ButtonData(avatarsIDs[i], avatarsSprites[avatarsIDs[i]]));

            // This is the same selectability test that AvatarFocused and the enter animation use
            // to enable the select button.
            if (avatarsIDs[i] == lastAvatarID || (avatarsDatas.ContainsKey(avatarsIDs[i]) && availableAvatars.Contains(avatarsIDs[i])))
            {
                buttonsData[i].isInteractable = true;
            }
            else
            {
                buttonsData[i].isInteractable = false;
            }
            
        }
        
		characterListScroller.Can = MainUIController.Instance.FrontUICanvas;
		characterListScroller.onButtonFocused = this.handleOnListScrollerButtonFocused;
        characterListScroller.onStartScrolling = AvatarScrolling;

		characterListScroller.onButtonsMove = this.MoveDataBox;

		// The index is copied before the buttons are created, because the focus callback hooked
		// above can overwrite selectedCharIdx.
		int tempCharIdx = this.selectedCharIdx;
        characterListScroller.AcceptCreateButtons(buttonsData);
		characterListScroller.AcceptFocusButtonImmediately(tempCharIdx);
		this.avatarDataBoxContainer.CurrentFocusButtonIndex = tempCharIdx;

        // Fires only after the list has settled on an avatar, since AvatarScrolling clears
        // isHaveAvatarFocused while it moves.
        internalButtonAry[0].Btn.onClick.AddListener(() =>
		{
            if(this.onCharacterSelected != null && this.isHaveAvatarFocused)
            {
                this.onCharacterSelected.Invoke(this.avatarsIDs[this.selectedCharIdx]);
            }
        });

        this.internalButtonAry[1].Btn.onClick.AddListener(MoveToPreviousCharacter);
        this.internalButtonAry[2].Btn.onClick.AddListener(MoveToNextCharacter);
        
        base.Set();
    }

    private void MoveToPreviousCharacter()
    {
        this.characterListScroller.AcceptFocusNextButton(false);
    }

    private void MoveToNextCharacter()
    {
        this.characterListScroller.AcceptFocusNextButton(true);
    }

    /// <summary>
    /// Sets selectedCharIdx to the position of _currentAvatarID in enumeration order. For example,
    /// with keys A, B, C and current avatar B, it becomes 1. If the ID is absent, the earlier index
    /// stays.
    /// </summary>
    public void SetData(Dictionary<string, object> _avatarsDatas, Dictionary<string, Sprite> _avatarsSprites, string _currentAvatarID)
    {
        lastAvatarID = _currentAvatarID;
        avatarsIDs = new List<string>();
		foreach (var ele in _avatarsDatas)
		{
            if(_currentAvatarID == ele.Key)
            {
                selectedCharIdx = avatarsIDs.Count;
            }
			avatarsIDs.Add(ele.Key);
        } 

		this.avatarsDatas = _avatarsDatas;
		this.avatarsSprites = _avatarsSprites;
    }

    /// <summary>
    /// Called when the list starts scrolling; it locks the previous, next and select buttons until
    /// AvatarFocused runs.
    /// </summary>
    protected void AvatarScrolling()
    {
        isHaveAvatarFocused = false;
        this.internalButtonAry[1].Btn.enabled = false;
        this.internalButtonAry[2].Btn.enabled = false;
        ((RalmeroAnimation)internalButtonAry[1].RalmeroChangerAry[0]).RequestedStateIndex = 0;
        ((RalmeroAnimation)internalButtonAry[2].RalmeroChangerAry[0]).RequestedStateIndex = 0;
        this.enableOrDisableSelectBtn(false);
    }

    protected bool isHaveAvatarFocused = true;
    /// <summary>
    /// Reached through handleOnListScrollerButtonFocused once the list settles. It unlocks the
    /// previous and next buttons, and it unlocks the select button only for a selectable avatar,
    /// because AvatarScrolling has already disabled it.
    /// </summary>
    protected void AvatarFocused()
    {
        isHaveAvatarFocused = true;
        this.internalButtonAry[1].Btn.enabled = true;
        this.internalButtonAry[2].Btn.enabled = true;
        ((RalmeroAnimation)internalButtonAry[1].RalmeroChangerAry[0]).RequestedStateIndex = 1;
        ((RalmeroAnimation)internalButtonAry[2].RalmeroChangerAry[0]).RequestedStateIndex = 1;

        bool isEnablePurchaceSelectBtn = avatarsIDs[selectedCharIdx] == lastAvatarID || (avatarsDatas.ContainsKey(avatarsIDs[selectedCharIdx]) && availableAvatars.Contains(avatarsIDs[selectedCharIdx]));
        if (isEnablePurchaceSelectBtn)
            this.enableOrDisableSelectBtn(true);
        // The boxes follow the list's real button index rather than the idx passed to the focus
        // handler.
        this.avatarDataBoxContainer.CurrentFocusButtonIndex = characterListScroller.CurrentFocusRealButtonIndex;
    }

    public void handleOnListScrollerButtonFocused(int idx)
    {
        this.selectedCharIdx = idx;
        this.AvatarFocused();
    }

    public void EnableScollers(bool _isEnable)
    {
        this.characterListScroller.gameObject.SetActive(_isEnable);
        this.avatarDataBoxContainer.gameObject.SetActive(_isEnable);
    }

    public override void PlayViewEnterAnimation(System.Action _callback)
    {
        // ReportSet runs before the container and animations below are read.
        ReportSet();

        this.avatarDataBoxContainer.AcceptResetItemsVisualPos();

        // Layer slot [0, 5] of the panel's animation controller is set to the description box that
        // sits closest, so that box animates with the panel.
        this.panelChangeAnimationController.LayeredAnimations[0, 5] =
            this.avatarDataBoxContainer.Items[avatarDataBoxContainer.GetClosestItemIdx()].GetComponent<RalmeroCustomLineAnimation>();
        this.panelChangeAnimationController.LayeredAnimations[0, 5].AcceptReset();

        //this targets the listOfButtons
        List<ListScroller_Button> buttonAry = this.characterListScroller.GetButtonsAndClones();
        // Rebuilt from the buttons and their clones each time the panel enters; slot [0, 0] takes
        // the one at the closest box's index.
        this.buttonAnims = new List<RalmeroCustomLinearAnimation>();
        for (int i = 0; i < buttonAry.Count; i++)
        {
            this.buttonAnims.Add(buttonAry[i].gameObject.GetComponent<RalmeroCustomLinearAnimation>());
        }

        this.buttonsAnimController.LayeredAnimations[0, 0] =
            this.buttonAnims[avatarDataBoxContainer.GetClosestItemIdx()];
        
        // The select button stays off while the animation plays.
        this.enableOrDisableSelectBtn(false);

        // When the enter animation finishes, the select button is re-enabled if the focused avatar
        // is selectable (the test of AvatarFocused), then _callback runs.
        System.Action tempCallback = () =>
        {
            this.enableOrDisableSelectBtn(avatarsIDs[selectedCharIdx] == lastAvatarID || (avatarsDatas.ContainsKey(avatarsIDs[selectedCharIdx]) && availableAvatars.Contains(avatarsIDs[selectedCharIdx])));
            if (_callback != null)
                _callback();
        };

        base.PlayViewEnterAnimation(tempCallback);
    }

    /// <summary>
    /// Works like the enter animation but picks the button animation by the list container's
    /// closest button index, and hands _callback to the base unchanged with the select button left
    /// disabled.
    /// </summary>
    public override void PlayViewLeaveAnimation(System.Action _callback)
    {
        this.panelChangeAnimationController.LayeredAnimations[0, 5] =
            this.avatarDataBoxContainer.Items[avatarDataBoxContainer.GetClosestItemIdx()].GetComponent<RalmeroCustomLineAnimation>();
        this.panelChangeAnimationController.LayeredAnimations[0, 5].AcceptReset();

        //this targets the listOfButtons
        List<ListScroller_Button> buttonAry = this.characterListScroller.GetButtonsAndClones();
        
        for (int i = 0; i < buttonAry.Count; i++)
        {
            this.buttonAnims.Add(buttonAry[i].gameObject.GetComponent<RalmeroCustomLinearAnimation>());
        }

        this.buttonsAnimController.LayeredAnimations[0, 0] =
            this.buttonAnims[characterListScroller.ButtonContainer.CurrentClosestButtonIndex];
        
        this.enableOrDisableSelectBtn(false);

        base.PlayViewLeaveAnimation(_callback);
    }
}

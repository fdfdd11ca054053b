/*
 * Runs the body-shell editing group in the car room as a PlayMaker action. When the group is
 * entered from outside, it snapshots the body's color and sticker. The panel's revert and save
 * buttons then restore or commit the edits, and leaving through any event outside the group puts
 * the car's appearance back. Edits are tracked as starting versus new color and sticker in static
 * fields, so every action of the group, including subclasses on other states, shares one snapshot.
 * A color-only change is saved straight through the customization API, while a sticker change
 * first asks the player to pay a configured currency cost.
 */
using UnityEngine;
using System.Collections;
using Ralmero;
using Ralmero.Localization;
using System.Collections.Generic;

using PlayMakerAction = HutongGames.PlayMaker.Action;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.GameUI)]
public class ShellEditorMiniGroupAction : CarEditGroupAction 
{
    /// <summary>
    /// Names of FSM states that belong to the group; entering from one of them keeps the current
    /// snapshot instead of taking a new one.
    /// </summary>
    [UIHint(UIHint.TextArea)]
	public string[] shellEditorMiniGroupStatesNames;

    /// <summary>
    /// Events that move between pages of the group; leaving through any other event tears the group
    /// down and restores the car.
    /// </summary>
    [UIHint(UIHint.TextArea)]
    public FsmEvent[] shellEditorMiniGroupInternalEvents;

    /// <summary>
    /// Maps sticker id to resource data for the current body. It is loaded on group entry and set
    /// to null on group leave, so the lookups below only work in between.
    /// </summary>
    protected static Dictionary<string, StickerResData> stickersDict;

    /// <summary>
    /// Read from the body data when the group is entered and updated after a successful save;
    /// comparing them with newColor and newSticker tells whether there are unsaved edits.
    /// </summary>
    protected static Color startingColor;
    protected static string startingSticker;

    /// <summary>
    /// Panel of the group page, set in the addGroupPage callback and cleared after its leave
    /// animation finishes.
    /// </summary>
    protected static ShellEditorGroupPanel shellEditorGroupPanel;

    /// <summary>
    /// Current edited values; they start equal to the starting values on entry and go back to them
    /// on revert.
    /// </summary>
    protected static Color newColor;
    protected static string newSticker;

    /// <summary>
    /// Reverts both edits. The color goes back right away, while the sticker material loads
    /// asynchronously and, when it arrives, is copied into a new Material that takes the body
    /// material's color at that moment, so the swap does not lose the color.
    /// </summary>
    protected virtual void atReset() 
    {
        newColor = startingColor;
        CarRoomController.Instance.CustomModelCar.SetBodyColor(startingColor);

        newSticker = startingSticker;

        // Dictionary indexing throws KeyNotFoundException if the sticker id is not in
        // stickersDict.
        StickerResData itemData = stickersDict[newSticker];

        string target = itemData.target;
        string path = stickersDict[newSticker].texture;
        ResourcesManager.LoadPartsResource(target, path, res 
            =>
            {
                Material mat = new Material(res.mat);
                mat.color = CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial.color;
                CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial = mat;
            }
        );
    }

    /// <summary>
    /// Save with no follow-up action.
    /// </summary>
    protected virtual void atSave() 
    {
        atSave(null);
    }

    protected virtual void atSave(System.Action callback) 
    {
        // Nothing changed: returns without showing the loader and without invoking the callback,
        // so callers that need the callback, such as pageBacked, check for changes first.
        if (newSticker == startingSticker && newColor == startingColor)
            return;
        
        // The loader page stays up until the API result or a cancellation removes it.
        addPage(MainUIController.PageEnum.Loader);
        // Same sticker means only the color changed, which is saved without a cost prompt.
        if (newSticker == startingSticker) 
        {
            CustomizationAPIHandler.UpdateBodySticker
            (
                partModifying.id, 
                newSticker, 
                newColor,
                (_isSuccess)
                =>
                {
                    removePage(MainUIController.PageEnum.Loader, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
                    
                    // On success the part data is reread and the snapshot moves to the saved
                    // values, so later change checks compare against them. On failure only the
                    // sticker material is restored; newColor and newSticker keep their edited
                    // values.
                    if (_isSuccess)
                    {
                        partModifying = GameDataManager.PlayerDataManager.GetPartsData(partModifying.id);

                        startingColor = newColor;
                        startingSticker = newSticker;

                        atSaved();
                    }
                    else
                    {
                        resetSticker();
                    }

                    if (callback != null)
                        callback();
                }
            );
        }
        else 
        {
            // The cost comes from the change_sticker entry of the body edit cost table. Its
            // currency key holds a numeric amount, and its currency_type key holds a type name
            // that is parsed to the enum and also localized for the message.
            Dictionary<string, object> changeStickerData = (Dictionary<string, object>)(GameDataManager.PartsDataManager.BodyEditCost["change_sticker"]);
            int cost = System.Convert.ToInt32(changeStickerData["currency"]);
            StoreDataManager.Currency currencyType = Util.ParseTo<StoreDataManager.Currency>((string)(changeStickerData["currency_type"]));

            PopupPanel popupPanel = PopupController.AddConfirmPopup(
                string.Empty, 
                string.Format(RalmeroDynamicLocalizer.Get("STICKER_CONFIRM_MSG"), cost, RalmeroDynamicLocalizer.Get((string)(changeStickerData["currency_type"])) ), 
                RalmeroDynamicLocalizer.Get("YES"), 
                RalmeroDynamicLocalizer.Get("NO"), 
                PopupController.PopupActionEnum.Queue
            );

            popupPanel.onResponded = 
                _response =>
                {
                    if (_response == PopupPanel.ResponseEnum.Yes)
                    {
                        // Example: a cost of 50 against a balance of 30 opens the
                        // not-enough-currency popup instead of saving.
                        if (cost > GameDataManager.PlayerDataManager.GetCurrency(currencyType))
                        {
                            // add currency
                            GameDataManager.StoreDataManager.ShowCurrencyNotEnoughPopup(
                                currencyType, 
                                add =>
                                {
                                    // Accepting moves to the currency shop without restoring the
                                    // sticker; declining restores the starting sticker material.
                                    if (add)
                                    {
                                        MainUIController.Instance.MoveTo("SHOP/CURRENCY");

                                        if (callback != null)
                                            callback();
                                        
                                    }
                                    else
                                    {
                                        resetSticker();
                                        removePage(MainUIController.PageEnum.Loader, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);

                                        if (callback != null)
                                            callback();
                                    }
                                },
                                PopupController.PopupActionEnum.Queue
                            );
                        }
                        else 
                        {
                            // Enough currency: the same save path as the color-only branch.
                            CustomizationAPIHandler.UpdateBodySticker
                            (
                                partModifying.id, 
                                newSticker, 
                                newColor,
                                (_isSuccess)
                                =>
                                {
                                    removePage(MainUIController.PageEnum.Loader, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
                                    
                                    if (_isSuccess)
                                    {
                                        partModifying = GameDataManager.PlayerDataManager.GetPartsData(partModifying.id);

                                        startingColor = newColor;
                                        startingSticker = newSticker;

                                        atSaved();
                                    }
                                    else
                                    {
                                        resetSticker();
                                        removePage(MainUIController.PageEnum.Loader, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
                                    }

                                    if (callback != null)
                                        callback();
                                }
                            );
                        }
                    }
                    else 
                    {
                        // Answering No restores the starting sticker on the car but leaves
                        // newSticker as edited.
                        resetSticker();
                        removePage(MainUIController.PageEnum.Loader, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);

                        if (callback != null)
                            callback();
                    }
                }
            ;
        }
    }

    /// <summary>
    /// Reloads the starting sticker's material and applies it to the body, keeping the body's
    /// current color. Unlike atReset, it leaves newColor, newSticker and the body color untouched.
    /// </summary>
    protected void resetSticker() 
    {
        StickerResData itemData = stickersDict[startingSticker];

        string target = itemData.target;
        string path = stickersDict[startingSticker].texture;
        ResourcesManager.LoadPartsResource(target, path, res 
            =>
            {
                Material mat = new Material(res.mat);
                mat.color = CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial.color;
                CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial = mat;
            }
        );
    }


    /// <summary>
    /// Hook run after a successful save; the base only rereads the part data, and subclasses
    /// replace it.
    /// </summary>
    protected virtual void atSaved() 
    {
        partModifying = GameDataManager.PlayerDataManager.GetPartsData(partModifying.id);
    }

    /// <summary>
    /// Takes the snapshot from the body part being modified and loads its sticker list. It then
    /// adds the group page and, in the page callback, hooks the panel's revert and save buttons. It
    /// must run before any method that reads stickersDict.
    /// </summary>
    protected void shellEditorMiniGroupFirstPageEntering()
	{
        BodyData bodyData = (BodyData)partModifying;
        stickersDict = ResourcesManager.GetStickerResList(bodyData.resId);

        startingColor = ((BodyData)partModifying).color;
        startingSticker = ((BodyData)partModifying).sticker;

        newColor = startingColor;
        newSticker = startingSticker;
        
        addGroupPage
        (
            MainUIController.PageEnum.ShellEditorMiniGroup,
            () =>
            {
                shellEditorGroupPanel = (ShellEditorGroupPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ShellEditorMiniGroup);
                shellEditorGroupPanel.onRevert = atReset;
                shellEditorGroupPanel.onSave = atSave;
            },
            null,
            ChangePanelSubmission.ChangeActionFlag.IgnoreTitle            
        );
    }

    /// <summary>
    /// Plays the panel's leave animation and, when it ends, drops the page from the group and
    /// destroys it. Meanwhile the body color and the starting sticker material are restored right
    /// away, discarding unsaved edits.
    /// </summary>
    protected virtual void shellEditorMiniGroupLeaving()
    {
        shellEditorGroupPanel.PlayViewLeaveAnimation(
            ()
            =>
            {
                groupPages.Remove(MainUIController.PageEnum.ShellEditorMiniGroup);
                MainUIController.Instance.DestoryPage(MainUIController.PageEnum.ShellEditorMiniGroup);
                shellEditorGroupPanel = null;
            }
        );


        CarRoomController.Instance.CustomModelCar.SetBodyColor(startingColor);

        StickerResData itemData = stickersDict[startingSticker];

        string target = itemData.target;
        string path = stickersDict[startingSticker].texture;
        ResourcesManager.LoadPartsResource(target, path, res 
            =>
            {
                Material mat = new Material(res.mat);
                mat.color = CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial.color;
                CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial = mat;
            }
        );

        // Cleared here, so it must be reloaded by shellEditorMiniGroupFirstPageEntering before the
        // next use; the load callback above does not read it.
        stickersDict = null;
    }

	/// <summary>
	/// Rewires the panel callbacks to this instance, because the static panel may still point at
	/// another action of the group. A new snapshot is taken only when the previous FSM state is
	/// outside the group.
	/// </summary>
	protected override void firstPageEntering()
	{
        if(shellEditorGroupPanel != null)
        {
            shellEditorGroupPanel.onRevert = atReset;
            shellEditorGroupPanel.onSave = atSave;
        }

		if(! StringCollection.IsStringElement(shellEditorMiniGroupStatesNames, MainUIController.Instance.UIFsm.Fsm.PreviousActiveState.Name))
		{
			shellEditorMiniGroupFirstPageEntering();
		}

		base.firstPageEntering();
	}


    /// <summary>
    /// Same rewiring as on entry; the leave event is then checked by name against the group's
    /// internal events to decide whether to tear the group down.
    /// </summary>
    protected override void atBeginLeave(string _executingEvent)
    {
        if(shellEditorGroupPanel != null)
        {
            shellEditorGroupPanel.onRevert = atReset;
            shellEditorGroupPanel.onSave = atSave;
        }

        string[] shellEditorMiniGroupInternalEventsNames = System.Array.ConvertAll(shellEditorMiniGroupInternalEvents, getEventName);

        if(! StringCollection.IsStringElement(shellEditorMiniGroupInternalEventsNames, _executingEvent))
        {
            shellEditorMiniGroupLeaving();
        }

        base.atBeginLeave(_executingEvent);
    }

    /// <summary>
    /// With no edits it goes straight back. With edits it asks whether to save first: Yes saves and
    /// goes back in the save callback, No goes back without saving.
    /// </summary>
    protected override void pageBacked() 
    {
        if (newSticker == startingSticker && newColor == startingColor) 
        {
            base.pageBacked();
        }   
        else 
        {
            PopupPanel popupPanel = PopupController.AddConfirmPopup(
                string.Empty, 
                string.Format(RalmeroDynamicLocalizer.Get("EXIT_BODY_EDIT_MSG")), 
                RalmeroDynamicLocalizer.Get("YES"), 
                RalmeroDynamicLocalizer.Get("NO"), 
                PopupController.PopupActionEnum.Queue
            );

            popupPanel.onResponded = 
                _response =>
                {
                    if (_response == PopupPanel.ResponseEnum.Yes)
                    {
                        atSave(
                            ()=>
                            {
                                // base inside the lambda still refers to the CarEditGroupAction
                                // implementation.
                                base.pageBacked();
                            }
                        );
                    }
                    else 
                    {
                        base.pageBacked();
                    }
                }
            ;
        }
    }
}

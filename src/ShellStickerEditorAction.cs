/*
 * Sticker page of the body-shell group. On entry it takes a fresh snapshot from the part data,
 * runs the group entry logic, then fills and shows the sticker panel. Picking a sticker updates
 * newSticker and swaps the car's sticker while keeping its current body color; revert and save
 * also update the panel's focused and equipped sticker.
 */
using UnityEngine;
using Ralmero;
using Ralmero.Localization;

using PlayMakerAction = HutongGames.PlayMaker.Action;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.GameUI)]
public class ShellStickerEditorAction : ShellEditorMiniGroupAction 
{
    protected ShellStickerEditorPanel shellStickerEditorPanel;

    protected override void atReset() 
    {
        shellStickerEditorPanel.FocusedSticker = startingSticker;

        base.atReset();
    }

    protected override void atSaved() 
    {
        shellStickerEditorPanel.EquippedSticker = startingSticker;
    }

    protected void moveToShellStickerEditorPage() 
    {
        shellStickerEditorPanel = (ShellStickerEditorPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ShellStickerEditor);
        shellStickerEditorPanel.OnClickPanelButton = 
            (_btnIdx)
            =>
            {
                changeGroupAction(_btnIdx);
            };

        shellStickerEditorPanel.onStickerPicked = atStickerPicked;

        shellStickerEditorPanel.SetData(stickersDict, startingSticker, newColor);

        shellStickerEditorPanel.OnClickBackButton = pageBacked;

        shellStickerEditorPanel.PlayViewEnterAnimation();
    }

    /// <summary>
    /// newColor is left to the base, which resets it only when the group is entered from outside.
    /// </summary>
    protected override void firstPageEntering()
    {
        startingColor = ((BodyData)partModifying).color;
        startingSticker = ((BodyData)partModifying).sticker;

        newSticker = startingSticker;

        // The base loads the sticker list when entering from outside the group, which the page needs.
        base.firstPageEntering();
        moveToShellStickerEditorPage();
    }

    protected void atStickerPicked(string _sticker) 
    {
        newSticker = _sticker;

        // Read before the part swap so the color can be put back once the new sticker has loaded;
        // it is reapplied only if the body is still the part type being edited.
        Color carColor = CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body).PartsMaterial.color;

        CarRoomController.Instance.SetCarPart(
            EditablePartTypeEnum.body, 
            stickersDict[newSticker].target, 
            newSticker, 
            ()
            =>
            {
                if (editablePartType == EditablePartTypeEnum.body)
                    CarRoomController.Instance.CustomModelCar.SetBodyColor(carColor);
            }
        );
    }
}

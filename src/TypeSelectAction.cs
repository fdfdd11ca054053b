/*
 * Part-type picker of the car edit group. On entry it fills the type panel with every editable
 * part type, its sprite and the types that cannot be edited on this car, then aims the camera at
 * the current type. Focusing a type resizes the inventory and turns the camera toward that part,
 * centered on the panel's display area. Selecting a type stores it and hands over through
 * changeGroupAction. Entering the action also sets main-menu lighting.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using Ralmero;
using Ralmero.ListExtensions;
using Ralmero.Localization;

using PlayMakerAction = HutongGames.PlayMaker.Action;

[ActionCategory(ActionCategory.GameUI)]
public class TypeSelectAction : CarEditGroupAction 
{
    /// <summary>
    /// Screen-space point of the type display area, computed with the front UI canvas's camera and
    /// passed to the look-at calls so the part lines up with that area.
    /// </summary>
    protected Vector3 typeDisplayAreaCenterPixelPos;

    protected TypeSelectPanel typeSelectPanel;

    /// <summary>
    /// Time argument passed to every SelectAndLookAtCarPart call.
    /// </summary>
    public float timeToLookAtPartType = 0.5f;

    protected void SetTypeDisplayAreaCenterPixelPos(TypeSelectPanel _typeSelectPanel) 
    {
        RectTransform typeDisplayArea = _typeSelectPanel.TypeDisplayArea;
        typeDisplayAreaCenterPixelPos = MainUIController.Instance.FrontUICanvas.worldCamera.WorldToScreenPoint(typeDisplayArea.transform.position);
    }

    protected void firstEditPanelEntering() 
    {
        editPanel.gameObject.SetActive(true);
        editPanel.PlayViewEnterAnimation();
    }

    protected override void firstPageEntering()
    {
        checkgateIsGroupSet
        (
            ()=>
            {
                typeSelectPanel = (TypeSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.TypeSelect);
                SetTypeDisplayAreaCenterPixelPos(typeSelectPanel);

                // Types
                string[] editablePartTypesName = GameDataManager.PartsDataManager.GetEditablePartTypeNames();
                // Names, types and sprites are matched by index, so the sprite array is built in
                // the same order as the types.
                EditablePartTypeEnum[] editablePartTypes = GameDataManager.PartsDataManager.GetEditablePartTypes();
                Sprite[] editablePartTypesSprite = new Sprite[editablePartTypes.Length];

                for (int i = 0; i < editablePartTypes.Length; ++i)
                {
                    editablePartTypesSprite[i] = UIResourceManager.GetEditablePartTypesSprite(editablePartTypes[i]);
                }

                Dictionary<int, string> uneditablePartTypes;
                CarRoomController.RetrieveUneditablePartType(ModifiedCarDetail, out uneditablePartTypes);

                typeSelectPanel.SetData(editablePartTypesName, editablePartTypesSprite, uneditablePartTypes);
                typeSelectPanel.onTypeSelect = atTypeSelected;
                typeSelectPanel.OnClickBackButton = pageBacked;

                typeSelectPanel.onTypeFocused += atTypeFocused;

                typeSelectPanel.SetTypeImmediateFocused((int)editablePartType, false);   // callback atTypeFocused don't get activated, therefore look At should be called and fired too
                onCarReady = 
                    ()=>
                    {
                        CarRoomController.Instance.SelectAndLookAtCarPart(editablePartType, timeToLookAtPartType, typeDisplayAreaCenterPixelPos);
                    };

                // The edit panel is shown only if it exists and is still inactive, so re-entering
                // does not replay its enter animation.
                if (editPanel != null && !editPanel.gameObject.activeSelf)
                    firstEditPanelEntering();
            }
        );

        base.firstPageEntering();
    }

    protected override void groupFirstPageEntering()
    {
        CarRoomController.Instance.LookAt(6);
        base.groupFirstPageEntering();
    }

    /// <summary>
    /// The index is cast straight to the enum here, while atTypeSelected looks it up in the
    /// editable types array; both rely on the panel's index order.
    /// </summary>
    private void atTypeFocused(int _selectedTypeIdx)
    {
        PartsType partsType = CarRoomController.ConvertEditablePartTypeNameToPartType((EditablePartTypeEnum)_selectedTypeIdx);

        updateInventorySize(partsType);
        CarRoomController.Instance.SelectAndLookAtCarPart((EditablePartTypeEnum)_selectedTypeIdx, timeToLookAtPartType, typeDisplayAreaCenterPixelPos);
    }

    private void atTypeSelected(int _selectedTypeIdx)
    {
        EditablePartTypeEnum[] editablePartTypes = GameDataManager.PartsDataManager.GetEditablePartTypes();
        // The selected type and its parts type are stored before changeGroupAction, so they are
        // already set when the group switches.
        editablePartType = editablePartTypes[_selectedTypeIdx];

        partsType = CarRoomController.ConvertEditablePartTypeNameToPartType(editablePartType);

        changeGroupAction(0);
    }

    protected override void atBeginLeave(string _executingEvent)
    {
        base.atBeginLeave(_executingEvent);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        LightingController.SetMainMenu();
    }
}

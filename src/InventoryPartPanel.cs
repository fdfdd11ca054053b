/*
 * Shows the player's inventory parts as selectable cells, filtered by part type and ordered either
 * by type groups or by experience. SetData stores the part dictionaries and calls
 * ShowPartsUnderFilter, which builds an ordered ID list and passes a copy to CreatePartCells. That
 * method stops any load still running, destroys the old cells and starts loadingPart, which
 * creates partToLoadPerFrame cells before each frame yield. Clicking a cell toggles its highlight
 * and its place in partsIDsSelected, and the sell and dismantle buttons are enabled while anything
 * is selected. SetCellsPartsIcons records a type whose icons should show and fills icons on cells
 * that already exist.
 */
using DataTable;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralmero.Localization;
using UnityEngine;
using Ralmero;

public class InventoryPartPanel : UIPanelView {
    [SerializeField] protected SelectableCell pfb_cell;
    /// <summary>
    /// Cells created before loadingPart yields a frame; with 1, thirty parts take thirty frames,
    /// and 0 or less also yields after every cell because the check is partToLoadPerFrame &lt;=
    /// count.
    /// </summary>
    [SerializeField] protected int           partToLoadPerFrame = 1;

    /// <summary>
    /// Keyed by inventory ID; loadingPart adds with Add, so a duplicate ID in one list throws
    /// ArgumentException.
    /// </summary>
    protected Dictionary<string, SelectableCell>        partInvIDCellPairs    = new Dictionary<string, SelectableCell>();
    protected Dictionary<string, Dictionary<string, object>> playerPartDictDict;
    protected Dictionary<PartsType, List<string>>       playerPartsTypeList;
    protected List<string>                              partsInvIDs           = new List<string>();
    protected Coroutine                                 partLoadingCoroutine;
    protected OtherFilterEnum                           otherFilter           = OtherFilterEnum.type;
    protected List<PartsType>                           partsTypesFilter      = new List<PartsType>();
    protected bool                                      isPartsOrderReverse;
    protected HashSet<string>                           partsIDsSelected      = new HashSet<string>();
    protected HashSet<string>                           partsIDsUsedByCarSelected = new HashSet<string>();
    /// <summary>
    /// Part types whose icons are loaded; the shown code only adds to it, so once requested a type
    /// keeps its icons through later rebuilds.
    /// </summary>
    protected HashSet<PartsType>                        partsIconPartTypeToLoad   = new HashSet<PartsType>();
    
    public System.Action<int> OnClickFilterBtns;
    public System.Action<int>  OnClickActionBtns;
    public OtherFilterEnum OtherFilter {
        get { return otherFilter; }
    }

    public List<PartsType> PartsTypesFilter {
        get { return partsTypesFilter; }
    }

    public HashSet<string> PartsIDsSelected {
        get { return partsIDsSelected; }
    }

    public HashSet<string> PartsIDsUsedByCarSelected {
        get { return partsIDsUsedByCarSelected; }
    }
    
    /// <summary>
    /// Sets the state of the selectable cell.
    /// </summary>
    /// <param name="_cell">Cell.</param>
    /// <param name="_state">State.</param>
    protected void SetSelectableCellState( SelectableCell _cell, SelectableCell.State _state )
    {
        // Only Default and Highlight are applied; any other state leaves the cell unchanged.
        switch( _state )
        {
        case SelectableCell.State.Default:
            _cell.CurrentState = SelectableCell.State.Default;
            break;

        case SelectableCell.State.Highlight:
            _cell.CurrentState = SelectableCell.State.Highlight;
            break;
        }
    }

    protected void CreatePartCells( List<string> _partsInvIDs )
    {
        // Stopping the old coroutine first keeps it from adding cells from the previous list into
        // the dictionary that is about to be cleared.
        if( null != partLoadingCoroutine )
        {
            StopCoroutine( partLoadingCoroutine );
            partLoadingCoroutine = null;
        }

        foreach( var item in partInvIDCellPairs )
        {
            Destroy( item.Value.gameObject );
        }

        partInvIDCellPairs.Clear();

        // Cells appear over several frames, so until loading ends partInvIDCellPairs holds only
        // part of the list; SetCellsPartsIcons checks ContainsKey for this reason.
        partLoadingCoroutine = StartCoroutine( loadingPart(_partsInvIDs) );
    }

    protected IEnumerator loadingPart( List<string> _partsInvIDs )
    {
        int framePartLoadedCnt = 0;

        for( int i = 0; i < _partsInvIDs.Count; ++i )
        {
            var partData = GameDataManager.PlayerDataManager.GetPartsData( _partsInvIDs[ i ] );
            var newCell  = (SelectableCell) Instantiate( pfb_cell );

            newCell.gameObject.SetActive( true );
            // The object name carries the inventory ID; the click callback passes _go.name to
            // handleOnClickCell, which uses it as the key into partInvIDCellPairs.
            newCell.gameObject.name = _partsInvIDs[ i ];
            newCell.Txts[0].text = string.Empty;
            newCell.WdBtns[0].onClick = (_go)=>
            {
                handleOnClickCell(_go.name);
            };
            SetSelectableCellState( newCell, SelectableCell.State.Default );

            // Only types already requested through SetCellsPartsIcons get an icon here; for the
            // rest the thumbnail is hidden.
            if( partsIconPartTypeToLoad.Contains( partData.type ) == true )
            {
                ( (PartSelectableCell) newCell ).SetPartIcon( ResourcesManager.GetIcon( partData.resId ), partData );
            }
            else
            {
                newCell.ThumbnailImgs[0].gameObject.SetActive( false );
            }

            // A part attached to a car (non-empty carId) shows as used instead of new; the locked
            // state is applied separately, so a used part can also show as locked.
            if( string.IsNullOrEmpty( partData.carId ) == false )
            {
                ( (PartSelectableCell) newCell ).ChangePartStateToUsed();
            }
            else if( GameLocalSaveManager.IsNewPart( partData.id ) == true )
            {
                ( (PartSelectableCell) newCell ).ChangePartStateToNew();
            }
            if ( GameLocalSaveManager.IsPartLocked( partData.id ) == true )
            {
                ( (PartSelectableCell) newCell ).ChangePartStateToLocked();
            }

            newCell.transform.SetParent( interfaces[0].transform, false );

            partInvIDCellPairs.Add( _partsInvIDs[ i ], newCell );

            ++framePartLoadedCnt;

            if( partToLoadPerFrame <= framePartLoadedCnt )
            {
                framePartLoadedCnt = 0;
                yield return null;
            }
        }
    }

    public void ShowPartsUnderFilter(OtherFilterEnum _otherFilter, List<PartsType> _partsTypesFilter, bool _isPartsOrderReverse)
    {
        // An empty filter is replaced by a new list, so the caller's list is not filled in.
        if (_partsTypesFilter.Count <= 0)
        {
            _partsTypesFilter = new List<PartsType>();
            PartsType[] partsTypeAry = (PartsType[])System.Enum.GetValues(typeof(PartsType));

            //電池だけは除外
            for(int i =0; i < partsTypeAry.Length; ++i)
            {
                if (partsTypeAry[i] == PartsType.battery)
                {
                    continue;
                }
                _partsTypesFilter.Add(partsTypeAry[i]);
            }
        }

        partsInvIDs.Clear();

        var partsTypesFilterStr = new HashSet<string>();

        for( int i = 0; i < _partsTypesFilter.Count; ++i )
        {
            // Names are lowercased so they match the stored part-type strings whatever their case.
            partsTypesFilterStr.Add( _partsTypesFilter[i].GetName().ToLower() );
        }

        // The branch is chosen by the otherFilter field that SetData stores.
        if( OtherFilterEnum.type == otherFilter )
        {
            // Type mode: IDs are grouped in the order of the filter list, each group in its stored
            // order; types missing from playerPartsTypeList are skipped.
            for( int i = 0; i < _partsTypesFilter.Count; ++i )
            {
                if( playerPartsTypeList.ContainsKey( _partsTypesFilter[i] ) == true )
                {
                    var partIDsList = playerPartsTypeList[ _partsTypesFilter[i] ];
                    
                    partsInvIDs.AddRange( partIDsList );
                }
            }
        }
        else if( OtherFilterEnum.all == otherFilter )
        {
            if (!_isPartsOrderReverse)
            {
                // Every part dictionary needs an exp key. OrderBy is stable, so parts with equal
                // exp keep dictionary order; exp values 5, 2, 9 come out as 2, 5, 9.
                var tempQuery = from x in playerPartDictDict.Values orderby System.Convert.ToInt32(x["exp"]) ascending select x;
                List<Dictionary<string, object>> partsDataList = tempQuery.ToList();

                foreach( var items in partsDataList )
                {
                    if( partsTypesFilterStr.Contains( ((string) items[ GameDataManager.PlayerDataManager.PART_KEY_PART_TYPE ]).ToLower() ) == true )
                    {
                        partsInvIDs.Add( (string) items[ GameDataManager.PlayerDataManager.PART_KEY_ITEM_ID ] );
                    }
                }
            }
            else
            {
                // Same filtering with exp descending, so 5, 2, 9 come out as 9, 5, 2.
                var tempQuery = from x in playerPartDictDict.Values orderby System.Convert.ToInt32(x["exp"]) descending select x;
                List<Dictionary<string, object>> partsDataList = tempQuery.ToList();

                foreach (var items in partsDataList)
                {
                    if (partsTypesFilterStr.Contains(((string)items[GameDataManager.PlayerDataManager.PART_KEY_PART_TYPE]).ToLower()) == true)
                    {
                        partsInvIDs.Add((string)items[GameDataManager.PlayerDataManager.PART_KEY_ITEM_ID]);
                    }
                }
            }
            
        }
        else
        {
            // partsInvIDs stays empty here, so the rebuild below clears every cell.
            Debug.LogError( "OtherFilter out of range" );
        }

        // Copied so that reversing does not change partsInvIDs. Only type mode is reversed here;
        // experience mode is already sorted descending when reversed.
        var poulateList = new List<string>(partsInvIDs);

        // Reversal applies to the whole list, not within each group: type groups [a, b][c] become
        // c, b, a.
        if (_isPartsOrderReverse && OtherFilterEnum.type == otherFilter)
        {
            poulateList.Reverse();
            CreatePartCells(poulateList);
        }
        else
        {
            CreatePartCells(poulateList);
        }
    }

    /// <summary>
    /// Parts in use or locked show a popup and are never selected.
    /// </summary>
    protected void handleOnClickCell( string _partInvID )
    {
        var newCell  = partInvIDCellPairs[ _partInvID ];
        var partData = GameDataManager.PlayerDataManager.GetPartsData( _partInvID );

        if ( string.IsNullOrEmpty( partData.carId ) == false )
        {
            PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("PARTS_IN_USE"));
            return;
        }
        if ( GameLocalSaveManager.IsPartLocked( partData.id ) == true )
        {
            PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("PARTS_LOCKED"));
            return;
        }
        // Toggles the cell: Default becomes Highlight and the ID is added to the selection;
        // Highlight becomes Default and the ID is removed.
        if( SelectableCell.State.Default == newCell.CurrentState )
        {
            SetSelectableCellState( newCell, SelectableCell.State.Highlight );

            partsIDsSelected.Add( _partInvID );
            if( string.IsNullOrEmpty( partData.carId ) == false )
            {
                partsIDsUsedByCarSelected.Add( _partInvID );
            }
        }
        else if( SelectableCell.State.Highlight == newCell.CurrentState )
        {
            SetSelectableCellState( newCell, SelectableCell.State.Default );

            partsIDsSelected.Remove( _partInvID );
            if( partsIDsUsedByCarSelected.Contains( _partInvID ) == true )
            {
                partsIDsUsedByCarSelected.Remove( _partInvID );
            }
        }

        // The button state follows the selection count, so clearing the last selected part
        // disables both actions.
        if( 0 < partsIDsSelected.Count )
        {
            SetEnableSellBtn( true );
            SetEnableDismantleBtn( true );
        }
        else
        {
            SetEnableSellBtn( false );
            SetEnableDismantleBtn( false );
        }
    }

    
    protected override void SetInternalBtns()
    {
        // Button group 1 holds sell at [1][0] and dismantle at [1][1]; its sub-button clicks are
        // forwarded to OnClickActionBtns.
        internalButtonAry[ 1 ].onSubBtnClicked += OnClickActionBtns;

        base.SetInternalBtns();
    }

    public void SetCellsPartsIcons( PartsType _partsType )
    {
        // Recorded first so that cells loadingPart has not created yet also get icons when they
        // are made.
        partsIconPartTypeToLoad.Add( _partsType );

        // Needs SetData to have run and the type to be a key in playerPartsTypeList; otherwise
        // this throws.
        var parts_inventory_ids = playerPartsTypeList[ _partsType ];

        for( int i = 0; i < parts_inventory_ids.Count; ++i )
        {
            if( partInvIDCellPairs.ContainsKey( parts_inventory_ids[ i ] ) == true )
            {
                var partData = GameDataManager.PlayerDataManager.GetPartsData( parts_inventory_ids[ i ] );

                ( (PartSelectableCell) partInvIDCellPairs[ parts_inventory_ids[ i ] ] ).SetPartIcon( ResourcesManager.GetIcon( partData.resId ), partData );
            }
        }
    }

    protected override void Set ()
    {
        // The true flag sets the animation state directly, so both buttons start out disabled.
        SetEnableSellBtn( false, true );
        SetEnableDismantleBtn( false, true );

        base.Set ();
    }

    /// <summary>
    /// Stores the lists by reference and clears the selection (sell and dismantle are disabled)
    /// before rebuilding. partsIDsUsedByCarSelected is not cleared.
    /// </summary>
    public void SetData(
            Dictionary<string, Dictionary<string, object>> _playerPartDictDict,
            Dictionary<PartsType, List<string>> _playerPartsTypeList,
            bool _isPartsOrderReverse,
            OtherFilterEnum   _otherFilter,
            List<PartsType>    _partsTypesFilter )
    {
        playerPartDictDict      = _playerPartDictDict;
        playerPartsTypeList     = _playerPartsTypeList;
        isPartsOrderReverse     = _isPartsOrderReverse;

        otherFilter             = _otherFilter;
        partsTypesFilter        = _partsTypesFilter;

        partsIDsSelected.Clear();
        SetEnableSellBtn( false );
        SetEnableDismantleBtn( false );

        ShowPartsUnderFilter( otherFilter, partsTypesFilter, isPartsOrderReverse );
    }

    public void SetEnableSellBtn( bool _isEnable, bool _isAnimImmediate = false )
    {
        internalButtonAry[1][0].Btn.interactable = _isEnable;

        // The animation state index is 1 when enabled and 0 when disabled; immediate mode writes
        // CurrentStateIndex, otherwise only RequestedStateIndex is set.
        int state_index = _isEnable ? 1 : 0;

        if( _isAnimImmediate == true )
        {
            internalButtonAry[1][0].RalmeroAnimations[ 0 ].CurrentStateIndex = state_index;
        }
        else
        {
            internalButtonAry[1][0].RalmeroAnimations[ 0 ].RequestedStateIndex = state_index;
        }
    }

    public void SetEnableDismantleBtn( bool _isEnable, bool _isAnimImmediate = false )
    {
        internalButtonAry[1][1].Btn.interactable = _isEnable;

        // Same scheme as SetEnableSellBtn, applied to the dismantle button at [1][1].
        int state_index = _isEnable ? 1 : 0;

        if( _isAnimImmediate == true )
        {
            internalButtonAry[1][1].RalmeroAnimations[ 0 ].CurrentStateIndex = state_index;
        }
        else
        {
            internalButtonAry[1][1].RalmeroAnimations[ 0 ].RequestedStateIndex = state_index;
        }
    }
}

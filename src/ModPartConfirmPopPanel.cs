/*
 * A confirmation popup for modding a part. It shows the mod slot, with its color on the
 * background, and one cell per required material giving owned and needed counts. It enables
 * confirm only when every material is sufficient and the player has enough coins. Clicking a
 * material cell raises that material's ID.
 */
using System.Collections.Generic;
using UnityEngine;
using Ralmero;

public class ModPartConfirmPopPanel : ConfirmPopPanel
{
    [SerializeField]private ModDisplayPanel modData;
    [SerializeField]private ItemCellSetter itemCellSetter;

    /// <summary>
    /// Entries are dictionaries holding "mat", the material ID, and "qty", the needed count.
    /// </summary>
    private List<object> matData;
    
    

    public System.Action<string> OnClickMatCell;


    public void SetupPanelData(PartsData partData,ModSlotData modSlotData)
    {
        modData.SetupModData(modSlotData,false);
        matData = GameDataManager.PartsDataManager.FindModMaterialList(partData, modSlotData.type);
        RalmeroDebug.UpdateList("FindModMaterialList",matData);

        bool canMod = true;
        // Confirm (button 1) stays off until the completion callback has checked materials and
        // coins.
        internalButtonAry[1].Btn.interactable = false;
        itemCellSetter.SetItems(matData.Count, (itemIdx, matItem) =>
        {
            PartItemCell matItem_ = (PartItemCell)matItem;
            matItem_.Type = PartItemCell.ItemType.mat;
            Dictionary<string, object> d = (Dictionary<string, object>)matData[itemIdx];
            string matID = (string)d["mat"];
            var materialData = GameDataManager.PartsDataManager.GetMaterialData(matID);
            int grade = System.Convert.ToInt32(materialData["grade"]);
            matItem_.rank = UIResourceManager.GetGradeIcon((GradeStar)grade);

            UIResourceManager.SetMaterialIcon(matID, matItem.IconImage, true);
            int owned = GameDataManager.PlayerDataManager.GetMaterialQty(matID);
            int needed = System.Convert.ToInt32(d["qty"]);
            
            // A shortfall shows the owned count in red; for example, 2 owned with 5 needed gives
            // "<color=#ff0000>2</color>/5".
            matItem_.Text = string.Concat(string.Format(owned >= needed ? "{0}" : "<color=#ff0000>{0}</color>", owned), "/", needed.ToString());
            
            matItem_.SetupButtonListener(itemIdx, HandleOnClickMatCell);
            if(owned < needed)
            {
                // canMod is shared with the completion callback, which must run after every item
                // callback for the result to hold.
                canMod = false;
            }
            return true;

        }, () =>
        {
            int cost = GameDataManager.PartsDataManager.GetModCost(modSlotData.count, partData.grade);
            // With too few coins, the cost turns red and confirm stays off whatever the materials
            // show.
            if (GameDataManager.PlayerDataManager.GetCurrency(StoreDataManager.Currency.coins) < cost)
            {
                valueAry[1].text = string.Format("<color=#ff0000>{0}</color>", cost);
                internalButtonAry[1].Btn.interactable = false;
            }
            else
            {
                internalButtonAry[1].Btn.interactable = canMod;
                valueAry[1].text = cost.ToString();
            }            
        });
    }

    /// <summary>
    /// Maps a cell index back to its matData entry and raises that entry's material ID.
    /// </summary>
    private void HandleOnClickMatCell(int idx, ItemCell cell)
    {
        Dictionary<string, object> d = (Dictionary<string, object>)matData[idx];
        string matID = (string)d["mat"];
        if(OnClickMatCell != null)
            OnClickMatCell(matID);
    }
}

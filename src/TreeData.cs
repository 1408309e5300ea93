/*
 * Wraps one religion's upgrade tree, whose root item starts unlocked. It gathers buyable items,
 * saves and loads item statuses under the owner's id, and recomputes stats by summing the root and
 * its owned branches. Load pushes that sum to the religion through the manager, and SetReligion
 * must be called before any of these.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeData
{
    public TreeDataItem rootItem;
    Religion owner;

    public int ReligionId
    {
        get{return owner.Id;}
    }

    public TreeData()
    {
        rootItem = new TreeDataItem();
        rootItem.Status = TreeDataItem.ItemStatus.UNLOCKED;
    }

    public void SetReligion (Religion _religion)
    {
        owner = _religion;
    }
    
    public List<TreeDataItem> GetAllBuyable(int maxCost)
    {
        List<TreeDataItem> buyableItems = new List<TreeDataItem>();

        rootItem.GetBuyableItems(maxCost, ref buyableItems);
        return buyableItems;
    }

    public void Load()
    {
        rootItem.Load(owner.Id);

        ReligionData data = new ReligionData();
        rootItem.GatherProperties(ref data);
        GameManager.Instance.ReligionsManager.SetReligionProperties(owner.Player, data);
    }

    public void Save()
    {
        rootItem.Save(owner.Id);

        GetUpdatedReligionsData();
        
    }

    public ReligionData GetUpdatedReligionsData()
    {
        ReligionData data = new ReligionData();
        rootItem.GatherProperties(ref data);
        return data;
    }

    public void  SetForTree()
    {
        rootItem.SetForTree();
    }
}

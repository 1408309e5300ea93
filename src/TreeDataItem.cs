/*
 * One node of an upgrade tree, backed by a TreeViewObject that supplies its cost, stat data, title
 * and id. Buying marks the node OWNED and unlocks its children, and if the view object asks for
 * it, first blocks its siblings. Recursive walks gather buyable nodes, add up the stats of owned
 * branches, and save or load each node's status through PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeDataItem
{
    public enum ItemStatus { LOCKED, UNLOCKED, BLOCKED, OWNED }

    TreeViewObject treeObject;
    List<TreeDataItem> children;
    TreeDataItem parent;
    TreeDataItem.ItemStatus status;

    public TreeDataItem.ItemStatus Status
    {
        get{ return status;}
        set{ status = value;}
    }

    public int Cost
    {
        get { return treeObject.Cost; }
    }

    TreeData owner;

    public TreeDataItem()
    {
        children = new List<TreeDataItem>();
    }

    public void Setup(TreeViewObject _viewRef, TreeData _owner)
    {
        treeObject = _viewRef;
        owner = _owner;
        // Every set-up node starts LOCKED until its parent is bought or its status is loaded.
        status = ItemStatus.LOCKED;
    }

    public void AddChild(TreeDataItem _item)
    {
        _item.parent = this;
        children.Add(_item);
    }

    public void GetBuyableItems (int maxCost, ref List<TreeDataItem> _items)
    {
        // A locked or blocked node hides its whole subtree. The walk continues below unlocked and
        // owned nodes.
        if (status == ItemStatus.BLOCKED || status == ItemStatus.LOCKED)
        {
            return;
        }

        // An unlocked node is listed only if its cost fits. For example, with maxCost 50, an
        // unlocked node costing 40 is added and one costing 60 is not, but the children of both
        // are still visited.
        if (status == ItemStatus.UNLOCKED && Cost <= maxCost)
        {
            _items.Add(this);
        }

        for (int i = 0; i < children.Count; i++)
        {
            children[i].GetBuyableItems(maxCost, ref _items);
        }
    }

    public void GatherProperties(ref ReligionData _data)
    {
        // The node's own data is always added and children only when owned, so the root counts
        // whatever its status is.
        _data.Add(treeObject.Data);
        for (int i = 0;  i < children.Count; i ++)
        {
            if (children[i].status == ItemStatus.OWNED)
            {
                children[i].GatherProperties(ref _data);
            }
        }
    }

    public bool CanBeBought (int _money)
    {
        if (status == TreeDataItem.ItemStatus.UNLOCKED )
        {
            // A node without a parent needs only to be unlocked and affordable. Any other node
            // also needs its parent to be owned.
            if (parent == null || parent.status == TreeDataItem.ItemStatus.OWNED )
            {
                if (_money >= treeObject.Cost)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void Buy()
    {
        status = ItemStatus.OWNED;

        InfoLog.AddLogItem(LogType.TREE_ACTION, "Expanded "+ treeObject.Title, owner.ReligionId);

        if (treeObject.WillParentBlockOtherPaths())
        {
            // Siblings are blocked before the children are unlocked.
            parent.BlockOtherChildren(this);
        }

        UnlockChildren();
    }

    public void UnlockChildren()
    {
        for (int i = 0; i < children.Count; i++)
        {
            children[i].status = ItemStatus.UNLOCKED;
        }
    }

    public void BlockOtherChildren(TreeDataItem _item)
    {
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] != _item)
            {
                children[i].status = ItemStatus.BLOCKED;
            }
        }
    }

    public void Save(int _id)
    {
        // The key is the religion id, "_TV_" and the view object's id; for example, religion 2 and
        // item 7 give "2_TV_7".
        PlayerPrefs.SetInt( _id.ToString() + "_TV_" + treeObject.ID.ToString(), (int)status);

        for (int i = 0; i < children.Count; i++)
        {
            children[i].Save(_id);
        }
    }

    public void Load(int _id)
    {
       // A missing key reads 0, which is LOCKED. This also applies to the root, which the TreeData
       // constructor had set to UNLOCKED.
       status = (ItemStatus)PlayerPrefs.GetInt(_id.ToString() + "_TV_"+treeObject.ID.ToString(), 0);

        for (int i = 0; i < children.Count; i++)
        {
            children[i].Load(_id);
        }
    }

    public void SetForTree()
    {
        // Binds each view object to its data item, walking the whole tree whatever the status.
        treeObject.SetCurrentItem(this);

        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetForTree();
        }
    }

}

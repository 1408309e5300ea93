/*
 * Extension method that sorts the list in place by Cost, highest first, and returns the same list.
 * Items with equal costs compare as 0, so their order is not preserved.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TreeDataHelper
{
    public static List<TreeDataItem> SortByCost(this List<TreeDataItem> _items)
    {
        _items.Sort(delegate(TreeDataItem _first, TreeDataItem _second)
        {
            if (_first.Cost == _second.Cost)
            {
                return 0;
            }

            if (_first.Cost < _second.Cost)
            {
                return 1;
            }

            return -1;
        });
        return _items;
    }
}

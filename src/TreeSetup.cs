/*
 * The main level's religion tree and statistics panels as the scene held them: the tree's nodes
 * (TreeViewObjects with their data and children), its panels and buttons, and the statistics' bars and charts.
 */
using UnityEngine;

public static class TreeSetup
{
    public static TreeViewController Build(Transform _ui)
    {
        TreeViewController _tree = SceneSetup.Make<TreeViewController>("TreeView", _ui);
        TreeViewObject _root = SceneSetup.Field<TreeViewObject>(_tree, "rootNode");
        SceneSetup.Set(_root, "data", new TreeViewObject.TreeViewData { title = "Faith", description = "The root of the faith", tokensCost = 0, religionData = new ReligionData() });
        _root.arrowReference = SceneSetup.Prefab<TreeViewArrow>("TreeViewArrow");
        return _tree;
    }

    public static StatisticsManager BuildStatistics(Transform _ui)
    {
        StatisticsManager _statistics = SceneSetup.Make<StatisticsManager>("Statistics", _ui);
        SceneSetup.Set(_statistics, "religionBarRef", SceneSetup.Prefab<ReligionBar>("ReligionBar"));
        foreach (string _chart in new[] { "territoryChart", "populationChart", "incomeChart", "strengthChart" })
        {
            SceneSetup.Field<PieChart>(_statistics, _chart);
        }
        return _statistics;
    }
}

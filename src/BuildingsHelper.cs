/*
 * Extension methods that filter, pick and sort lists of BuildingModel by cost, expansion type and
 * upgrade level. The two expansion-type filters and both sorts change the list passed in and
 * return that same list. The other methods build a new list or return a single model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BuildingsHelper {
    /// <summary>
    /// Picks the costliest building priced at or under maxCost. Because the test is &gt;=, the last
    /// of several equally priced candidates wins: maxCost 50 over costs 40, 60, 40 returns the
    /// second 40. Returns null when nothing fits.
    /// </summary>
    public static BuildingModel getBestBuildingWithinCost(this List<BuildingModel> buildings, int maxCost) {
        BuildingModel targetBuilding = null;

        foreach (BuildingModel building in buildings) {
            if (maxCost >= building.GetCost()) {
                if (targetBuilding == null || (targetBuilding != null && building.GetCost() >= targetBuilding.GetCost())) {
                    targetBuilding = building;
                }
            }
        }

        return targetBuilding;
    }

    /// <summary>
    /// When no name matches, the first element is returned, so the list must not be empty.
    /// </summary>
    public static BuildingModel getBuildingWithName(this List<BuildingModel> buildings, string name) {
        foreach (var building in buildings) {
            if (building.Name == name)
                return building;
        }
        return buildings[0];
    }

    public static List<BuildingModel> getBuildingsWithExpansionType(this List<BuildingModel> buildings, ExpansionType expansionType) {
        // Removing an item shifts the rest left, so i steps back to examine the element that moved
        // into slot i.
        for (int i = 0; i < buildings.Count; ++i) {
            if (buildings[i].ExpansionType != expansionType) {
                buildings.RemoveAt(i);
                --i;
            }
        }
        return buildings;
    }

    public static List<BuildingModel> getBuildingsWithoutExpansionType(this List<BuildingModel> buildings, ExpansionType expansionType) {
        for (int i = 0; i < buildings.Count; ++i) {
            if (buildings[i].ExpansionType == expansionType) {
                buildings.RemoveAt(i);
                --i;
            }
        }
        return buildings;
    }

    public static List<BuildingModel> SortByCost(this List<BuildingModel> buildings) {
        // Sorts by current cost, highest first. A cheaper first element returns 1 and sorts later,
        // so costs 10, 30, 20 become 30, 20, 10.
        buildings.Sort(delegate (BuildingModel _first, BuildingModel _second) {
            if (_first.GetCost() < _second.GetCost()) {
                return 1;
            }
            return _first.GetCost() == _second.GetCost() ? 0 : -1;
        });
        return buildings;
    }

    public static float GetBuildingsUpgradesRatio(this List<BuildingModel> buildings) {
        int totalUpgrades = 0;
        int researchedUpgrades = 0;
        for (int i = 0; i < buildings.Count; ++i) {
            // The ratio is levels reached (GetLevel() + 1 per building) over all levels. Two
            // 3-level buildings at levels 0 and 2 give (1 + 3) / 6 ≈ 0.67. An empty list gives 0 /
            // 0f, which is NaN.
            totalUpgrades += buildings[i].UpgradeLevelsCount;
            researchedUpgrades += (buildings[i].GetLevel() + 1);
        }
        return researchedUpgrades / (float)totalUpgrades;
    }

    public static List<BuildingModel> GetUpgradeableBuildings(this List<BuildingModel> buildings) {
        List<BuildingModel> upgradeableBuildings = new List<BuildingModel>();
        for (int i = 0; i < buildings.Count; ++i) {
            // Keeps buildings that have more than one level and at least one level above the
            // current one. A 3-level building at level 1 qualifies (3 > 2); at level 2 it does
            // not.
            if (buildings[i].UpgradeLevelsCount > 1 && buildings[i].UpgradeLevelsCount > buildings[i].GetLevel() + 1) {
                upgradeableBuildings.Add(buildings[i]);
            }
        }
        return upgradeableBuildings;
    }

    public static List<BuildingModel> GetAffordableUpgrades(this List<BuildingModel> buildings, int maxCost) {
        List<BuildingModel> affordableBuildings = new List<BuildingModel>();
        for (int i = 0; i < buildings.Count; ++i) {
            // Compares the price of the next level, not the current one.
            if (buildings[i].GetCost(buildings[i].GetLevel() + 1) <= maxCost) {
                affordableBuildings.Add(buildings[i]);
            }
        }
        return affordableBuildings;
    }

    public static List<BuildingModel> SortByUpgradesCost(this List<BuildingModel> buildings) {
        // Same descending order as SortByCost, but keyed on the next level's cost.
        buildings.Sort(delegate (BuildingModel _first, BuildingModel _second) {
            if (_first.GetCost(_first.GetLevel() + 1) < _second.GetCost(_second.GetLevel() + 1)) {
                return 1;
            }
            return _first.GetCost(_first.GetLevel() + 1) == _second.GetCost(_second.GetLevel() + 1) ? 0 : -1;
        });
        return buildings;
    }
}

/*
 * An asset that holds every building category and searches all categories and their buildings
 * linearly. BuildingsManager reads the categories from it and forwards its lookups by id and by
 * parameter here.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingsDataHolder : ScriptableObject {
    [SerializeField]
    private BuildingsCategory[] categories;

    public BuildingsCategory[] Categories {
        get { return categories; }
    }

    /// <summary>
    /// Returns the first building whose Id matches, in category order and then list order. Returns
    /// null when none matches.
    /// </summary>
    public BuildingModel GetBuildingModel(int _id) {
        for (int i = 0; i < categories.Length; ++i) {
            for (int j = 0; j < categories[i].Buildings.Count; ++j) {
                if (categories[i].Buildings[j].Id == _id) {
                    return categories[i].Buildings[j];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets list of buildingModels that have a positive influence
    /// on a given parameter: expansion, religion or income
    /// </summary>
    /// <param name="paramId">CONSTANT of parameter to filter by</param>
    /// <returns></returns>
	public List<BuildingModel> GetBuildingModelsWithParam(Params.IDS paramId) {
        // Each parameter has its own test. RELIGION checks strength; EXPANSION accepts either
        // expansion or expansion strength; INCOME checks income. Any other id adds nothing and
        // yields an empty list.
        List<BuildingModel> result = new List<BuildingModel>();

        for (int i = 0; i < categories.Length; ++i) {
            for (int j = 0; j < categories[i].Buildings.Count; ++j) {
                switch (paramId) {
                    case Params.IDS.RELIGION:
                        if (categories[i].Buildings[j].GetBuildingInfluence().GetStrength() > 0)
                            result.Add(categories[i].Buildings[j]);
                        break;
                    case Params.IDS.EXPANSION:
                        if (categories[i].Buildings[j].GetBuildingInfluence().GetExpansion() > 0
                            || categories[i].Buildings[j].GetBuildingInfluence().GetExpansionStrength() > 0)
                            result.Add(categories[i].Buildings[j]);
                        break;
                    case Params.IDS.INCOME:
                        if (categories[i].Buildings[j].GetBuildingInfluence().GetIncome() > 0)
                            result.Add(categories[i].Buildings[j]);
                        break;
                }
            }
        }
        return result;
    }
}

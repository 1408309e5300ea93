/*
 * Serializable data for one build-menu category: its name, icon, view position and list of
 * building models. BuildingsManager.Initialize calls BuildingModel.ResetID and then runs
 * Initialize over every category in array order, so SetID runs on the buildings in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuildingsCategory {
    [SerializeField]
    private string name;
    [SerializeField]
    private string iconName;
    [SerializeField]
    private int indexOnView;

    [SerializeField]
    private List<BuildingModel> buildings;

    public int IndexOnView {
        get { return indexOnView; }
    }

    public string Name {
        get { return name; }
    }

    public string IconName {
        get { return iconName; }
    }

    public List<BuildingModel> Buildings {
        get { return buildings; }
    }

    public void Initialize() {
        for (int i = 0; i < buildings.Count; ++i) {
            buildings[i].SetID();
        }
    }
}

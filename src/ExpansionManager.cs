/*
 * Owns every live expansion and runs them. Creating an expansion attaches it to its start
 * building. Update advances all expansions and removes finished ones, and UpdateVisuals animates
 * them. Save and Load persist the list under a count key plus one indexed key per expansion.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class ExpansionManager {

    private List<AExpansion> expansions = new List<AExpansion>();
    private NaturalExpansionGenerator naturalExpansionsGenerator;
    private bool isLowEnd;

    private int index;

    public ExpansionManager()
    {

    }

    public void DestroyExpansion(AExpansion _expansion)
    {
        // Disposes before removing, so the expansion's visuals and buildings go away with it.
        _expansion.Dispose();
        expansions.Remove(_expansion);
    }

    public NaturalExpansion GetRandomNaturalExpansion()
    {
        // Returns the first natural expansion in list order, or null when there is none.
        for (int i = 0; i < expansions.Count; i++)
        {
            if (expansions[i] is NaturalExpansion)
            {
                return expansions[i] as NaturalExpansion;
            }
        }
        return null;
    }

    public void CreateNaturalExpansions(List<MapTile> _tiles)
    {
        if (naturalExpansionsGenerator == null)
        {
            naturalExpansionsGenerator = new NaturalExpansionGenerator();
        }

        List<NaturalExpansion> _expansions = naturalExpansionsGenerator.GenerateExpansions(_tiles);

        for(int i=0;i<_expansions.Count;i++)
        {
            // Each generated expansion is initialized before it joins the list, so its visual
            // exists from the start.
            _expansions[i].Initialize();
            expansions.Add(_expansions[i]);
        }
    }

    public void CreateExpansion(ExpansionType _type, params object[] parameters)
    {
        if(_type == ExpansionType.DIRECTIONAL)
        {
            // Parameters are unboxed by exact type: religion as int, start tile, end tile, and
            // width as float. A boxed double or any other type fails the cast.
            DirectionalExpansion expansion = new DirectionalExpansion((int)parameters[0], (MapTile)parameters[1], (MapTile)parameters[2], (float)parameters[3]);
            expansion.Initialize();
            ((MapTile)parameters[1]).Building.AddBuildingExpansion(expansion);
            expansions.Add(expansion);
        }
        else if (_type == ExpansionType.RADIAL)
        {
            // Radial expansions take the religion as int, the start tile, and a third int.
            RadialExpansion expansion = new RadialExpansion((int)parameters[0], (MapTile)parameters[1], (int)parameters[2]);
            expansion.Initialize();
            ((MapTile)parameters[1]).Building.AddBuildingExpansion(expansion);
            expansions.Add(expansion);
        }
    }

    public void UpdateVisuals()
    {
        for(int i=0;i<expansions.Count;i++)
        {
            expansions[i].UpdateVisual();
        }
    }

    public void Update()
    {
        for(int i=0;i<expansions.Count;i++)
        {
            expansions[i].UpdateExpansion();
            if (expansions[i].HasFinished())
            {
                DestroyExpansion(expansions[i]);
                // Steps back after a removal so the element that shifts into slot i is not
                // skipped.
                i--;
            }
        }
    }

    public void Load(List<MapTile> _tiles)
    {
        int expansionCount = PlayerPrefs.GetInt("EXPANSIONS_COUNT");
        for(int i=0;i<expansionCount;i++)
        {
            string[] data = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("EXPANSION_{0}",i)));
            ExpansionType _type = (ExpansionType)Enum.Parse(typeof(ExpansionType), data[0]);
            AExpansion expansion;
            if(_type == ExpansionType.RADIAL)
            {
                expansion = new RadialExpansion();
                expansion.Load(i, _tiles);
                // Load restores the saved fields first, and Initialize then rebuilds paths and
                // visuals from them.
                expansion.Initialize();
            }
            else if(_type == ExpansionType.DIRECTIONAL)
            {
                expansion = new DirectionalExpansion();
                expansion.Load(i, _tiles);
                expansion.Initialize();
            }
            else
            {
                // Any type other than RADIAL or DIRECTIONAL is loaded as a natural expansion.
                expansion = new NaturalExpansion();
                expansion.Load(i, _tiles);
                expansion.Initialize();
            }

            // An expansion is attached to its start tile only when that tile has a building.
            if (expansion.StartTile != null && expansion.StartTile.Building != null)
            {
                expansion.StartTile.Building.AddBuildingExpansion(expansion);
            }
            expansions.Add(expansion);
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("EXPANSIONS_COUNT", expansions.Count);
        for(int i=0;i<expansions.Count;i++)
        {
            // The list index becomes the save key, which matches the order in which Load reads the
            // keys back.
            expansions[i].Save(i);
        }
    }

    public void FlushData()
    {
        // The decrement and increment cancel out, so i stays 0 and the first remaining expansion
        // is destroyed until the list is empty.
        for (int i = 0; i < expansions.Count; i--, i++)
        {
            DestroyExpansion(expansions[i]);
        }
    }
}

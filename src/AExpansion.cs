/*
 * Base for expansions the manager drives each frame. Subclasses set up with Initialize, spread
 * through UpdateExpansion until HasFinished is true, and persist by id with Save and Load; the
 * base Dispose removes the start tile's buildings.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AExpansion
{
    public abstract void Initialize();
    public abstract void UpdateExpansion();
    public abstract bool HasFinished();
    public abstract ExpansionType GetExpansionType();
    public abstract void Save(int id);
    public abstract void Load(int id, List<MapTile> _tiles);

    protected MapTile startTile;
    protected int religionId;

    public MapTile StartTile
    {
        get { return startTile; }
        set { startTile = value; }
    }

    public int ReligionId
    {
        get { return religionId; }
    }

    public virtual void Dispose()
    {
        startTile.DestroyBuildings();
    }

    public virtual void UpdateVisual()
    {

    }
}

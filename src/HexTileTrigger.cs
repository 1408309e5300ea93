/*
 * Trigger component on each tile object: Select raises OnSelected, which the owning HexTile turns
 * into a map click, and Tile exposes that tile's map data.
 */
using System;

using UnityEngine;

[RequireComponent( typeof( SphereCollider ) )]
public class HexTileTrigger : MonoBehaviour
{
    private HexTile ownerTile;

    public Action OnSelected;

    // accessors

    public MapTile Tile
    {
        get
        {
            return ownerTile.mapTile;
        }
    }

    // public methods

    public void SetOwner( HexTile _tile )
    {
        ownerTile = _tile;
    }

    public void Select()
    {
        if ( OnSelected != null )
        {
            OnSelected();
        }
    }
}

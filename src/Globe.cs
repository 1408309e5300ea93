/*
 * Holds the tiles of a generated globe and builds its tile list from a baked GlobeData resource.
 * LoadMap creates a HexTile for every stored position. It then gives only the first hexTiles of
 * them their triangles and neighbour tiles, and reports that count through its out parameter.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class Globe
{
    private List<HexTile> tiles;

    public Globe( List<HexTile> _tiles, int _recursionLevel )
    {
        tiles = _tiles;

        RecursionLevel = _recursionLevel;
    }

    public List<HexTile> GlobeTiles
    {
        get
        {
            return tiles;
        }
    }

    public int RecursionLevel
    {
        get;
        set;
    }

    public static List<HexTile> LoadMap( int divisionLevel, out int hexTiles )
    {
        GlobeData _data = Resources.Load( "Globe [" + divisionLevel + "]" ) as GlobeData;

        // Ids must equal list indices, because neighbours and triangle corners are looked up by
        // index.
        HexTile.ResetIndexCounter();

        List<HexTile> hexes = new List<HexTile>();

        for ( int _i = 0; _i < _data.hexPositions.Count; _i++ )
        {
            HexTile _hexChild = new HexTile( _data.hexPositions[_i] );
            
            hexes.Add( _hexChild );
        }

        for ( int _i = 0; _i < _data.hexTiles; _i++ )
        {
            hexes[_i].triangles = _data.hexNeighbours[_i].triangles.Select( delegate( int _id )
            {
                return _data.triangles[ _id ];
            } ).ToList();

            hexes[_i].nbHexes = _data.hexNeighbours[_i].neighbours.Select( delegate( int _id )
            {
                return hexes[_id];
            } ).ToList();
        }

        hexTiles = _data.hexTiles;

        return hexes;
    }
}

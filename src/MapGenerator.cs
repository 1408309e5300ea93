/*
 * Builds a globe from baked data and announces it, with the requested religion count, through
 * OnMapGenerated.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    public Material globeMaterial;

    [SerializeField] private Transform globeRoot;

    public Action<Globe, int> OnMapGenerated;

    public int recursionLevel = 5;

    private bool preGenerated = true;

    public void DestroyMap()
    {
        Destroy( globeRoot.gameObject );
        globeRoot = new GameObject( "Globe" ).transform;
    }

    public Globe GenerateGlobe( int _recursion )
    {
        int hexTiles;

        List<HexTile> hexMap = Globe.LoadMap( _recursion, out hexTiles );

        // Only the first hexTiles entries are tiles that get geometry and go into the Globe; the
        // remaining entries stay in hexMap for index lookups.
        for ( int _i = 0; _i < hexTiles; _i++ )
        {
            hexMap[_i].CreateGeometry( globeRoot, hexTiles, hexMap, globeMaterial );
        }

        return new Globe( hexMap.GetRange( 0, hexTiles ), _recursion );
    }

    public void Generate( int _religions, int _recursionLevel )
    {
        Globe _createdGlobe = GenerateGlobe( _recursionLevel );

        if ( OnMapGenerated != null )
        {
            OnMapGenerated( _createdGlobe, _religions );
        }
    }
}

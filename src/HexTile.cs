/*
 * Represents one hexagonal cell of the globe: its position, triangle fan, neighbours, terrain and
 * the mesh object that draws it. CreateGeometry builds that object once, with a full-size base fan
 * and a second fan raised and inset above it. It also adds a trigger collider whose selection is
 * forwarded as a map click. Later colour changes go through SetColors, which paints the base fan
 * in the religion colour, seen as a rim, and the raised fan in the requested colour. WaterFill
 * spreads water from this tile through its neighbours, using height bounds gathered while every
 * tile's geometry was built.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class HexTile
{
    /// <summary>
    /// Next id to hand out; each constructor call takes the current value, so ResetIndexCounter
    /// must run before a new map is loaded for ids to start at 0 again.
    /// </summary>
    private static int count;

    public int id;

    public List<Triangle> triangles = new List<Triangle>();
    public List<HexTile> nbHexes = new List<HexTile>();

    public Vector3 vertPos;
    public Vector3 normal;

    public TerrainType terrainType;

    public MapTile mapTile;

    private HexTileTrigger tileTrigger;

    private GameObject gameObject;

    private MeshRenderer renderer;
    private MeshFilter filter;

    /// <summary>
    /// Used for the second, raised fan in CreateGeometry: each corner is lifted 0.5 units along its
    /// normal and pulled 1.0 unit toward the tile centre.
    /// </summary>
    private static float centerTileOffset = 0.5f;
    private static float outterTileEdgeWidth = 1.0f;

    private Color32 _newColor;
    private Color32 _religionColor;
    /// <summary>
    /// The fill colour of the last SetColors call, reapplied by RestoreVisual.
    /// </summary>
    private Color32 lastColor;

    /// <summary>
    /// Copy of the mesh colours made in CreateGeometry; its length fixes how many vertices
    /// SetColors paints.
    /// </summary>
    private Color32[] vertColors;

    /// <summary>
    /// One helper object shared by all tiles, reused as a reference frame for vertex ordering and
    /// UVs.
    /// </summary>
    protected static GameObject middlepoint;

    /// <summary>
    /// Highest and lowest tile y seen by CreateGeometry across all tiles; AddWater keeps water at
    /// least 5 units inside this range.
    /// </summary>
    private static float upperMostObject;
    private static float lowerMostObject;

    public HexTileTrigger TileTrigger
    {
        get
        {
            return tileTrigger;
        }
        private set
        {
            // The old trigger is detached before the new one is attached, so a replaced trigger
            // keeps no stale owner and the tile does not answer its selections.
            if ( tileTrigger != null )
            {
                tileTrigger.SetOwner( null );

                tileTrigger.OnSelected -= SelectionHandler;
            }

            tileTrigger = value;
            tileTrigger.SetOwner( this );

            tileTrigger.OnSelected += SelectionHandler;
        }
    }

    public HexTile( Vector3 vrtPos )
    {
        vertPos = vrtPos;
        // The normal is the direction from the world origin to the tile; CreateGeometry uses it to
        // lift vertices.
        normal = vrtPos.normalized;

        id = count;
        count++;
    }

    public static void ResetIndexCounter()
    {
        count = 0;
    }

    public void WaterFill( int waterStrenght )
    {
        // One visited list is shared by the whole recursion, so no tile is entered twice.
        List<HexTile> _visited = new List<HexTile>();

        AddWater( ref waterStrenght, this, ref _visited );
    }

    public void RestoreVisual()
    {
        ChangeVisual( lastColor );
    }

    public void ChangeVisual( Color32 _color )
    {
        // The religion colour at full strength always goes to the base fan, whatever colour is
        // passed.
        _religionColor = ( Color32 ) MapColors.GetColorForReligion( mapTile.ReligionId, 1.0f );

        SetColors( _color, _religionColor );
    }

    public void ChangeVisual( MapVisual _visualType, float _strength )
    {
        // Out-of-range strengths are clamped: for example, 1.4 becomes 1 and -0.2 becomes 0.
        _strength = Mathf.Clamp( _strength, 0.0f, 1.0f );

        _religionColor = ( Color32 ) MapColors.GetColorForReligion( mapTile.ReligionId, 1.0f );

        if ( _visualType == MapVisual.RELIGION )
        {
            _newColor = ( Color32 ) MapColors.GetColorForReligion( mapTile.ReligionId, _strength );
        }
        else
        {
            _newColor = MapColors.GetColorForVisual( _visualType, _strength );
        }

        // Water tiles are hidden on any visual change, though colours are still written to their
        // mesh.
        if ( terrainType == TerrainType.WATER )
        {
            renderer.enabled = false;
        }

        SetColors( _newColor, _religionColor );
    }

    public List<Vector3> GetBoundsVertices()
    {
        List<Vector3> _vertices = new List<Vector3>();

        // The base fan occupies the first triangles.Count * 3 vertices, three per triangle, so
        // only the full-size outline is returned, in coordinates relative to vertPos.
        for ( int _i = 0; _i < triangles.Count * 3; _i++ )
        {
            _vertices.Add( filter.mesh.vertices[_i] );
        }

        return _vertices;
    }

    // private methods

    private void SetColors( Color32 _new, Color32 _religion )
    {
        for ( int _i = 0; _i < vertColors.Length; _i++ )
        {
            // Example: a tile of 6 triangles has 36 vertices; 0 to 17 form the base fan and get
            // the religion colour, and 18 to 35 form the raised fan and get the new colour.
            if ( _i >= triangles.Count * 3 )
            {
                vertColors[_i] = _new;
            }
            else
            {
                vertColors[_i] = _religion;
            }
        }

        filter.mesh.colors32 = vertColors.ToArray();

        lastColor = _new;
    }

    public void FindNeighbours( int threshold, List<HexTile> tiles )
    {
        // Every triangle holds three neighbour records of three hex ids each. Any id other than
        // this tile's and below threshold is added. A tile reached through several triangles is
        // added again each time.
        nbHexes.Clear();

        for ( int _i = 0; _i < triangles.Count; _i++ )
        {
            Triangle _triangle = triangles[_i];

            if ( _triangle.nbAB.hexA != id && _triangle.nbAB.hexA < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbAB.hexA] );
            }

            if ( _triangle.nbAB.hexB != id && _triangle.nbAB.hexB < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbAB.hexB] );
            }

            if ( _triangle.nbAB.hexC != id && _triangle.nbAB.hexC < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbAB.hexC] );
            }

            if ( _triangle.nbBC.hexA != id && _triangle.nbBC.hexA < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbBC.hexA] );
            }

            if ( _triangle.nbBC.hexB != id && _triangle.nbBC.hexB < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbBC.hexB] );
            }

            if ( _triangle.nbBC.hexC != id && _triangle.nbBC.hexC < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbBC.hexC] );
            }

            if ( _triangle.nbCA.hexA != id && _triangle.nbCA.hexA < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbCA.hexA] );
            }

            if ( _triangle.nbCA.hexB != id && _triangle.nbCA.hexB < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbCA.hexB] );
            }

            if ( _triangle.nbCA.hexC != id && _triangle.nbCA.hexC < threshold )
            {
                nbHexes.Add( tiles[_triangle.nbCA.hexC] );
            }
        }
    }

    public void CreateGeometry( Transform _root, int threshold, List<HexTile> tiles, Material _mat )
    {
        // The object is named by id and placed at vertPos, so every vertex below is stored as an
        // offset from the tile position.
        gameObject = new GameObject( id.ToString() );
        gameObject.layer = LayersDefined.MAP;
        gameObject.isStatic = true;
        gameObject.transform.position = vertPos;

        renderer = gameObject.AddComponent<MeshRenderer>();
        renderer.material = _mat;

        filter = gameObject.AddComponent<MeshFilter>();
        Mesh mesh = filter.mesh;
        mesh.Clear();

        Color32 _color = MapColors.GetColorForTerrain( terrainType );

        List<Vector3> vertices = new List<Vector3>();
        List<Color32> colors = new List<Color32>();
        List<Vector3> normals = new List<Vector3>();
        List<int> elements = new List<int>();

        int _indexCounter = 0;
        float _offset = 0.0f;
        float _inRightLineOffset = 0.0f;

        // Two passes over the fan: for 6 triangles, _i 0 to 5 build the base, and 6 to 11 rebuild
        // the same triangles through the modulo index as the raised layer.
        for ( int _i = 0; _i < triangles.Count * 2; _i++ )
        {
            Triangle _triangle = triangles[_i % triangles.Count];

            Vector3 v1, v2, v3;

            Vector3 _normal1 = tiles[_triangle.hexA].normal;
            Vector3 _normal2 = tiles[_triangle.hexB].normal;
            Vector3 _normal3 = tiles[_triangle.hexC].normal;

            v1 = tiles[_triangle.hexA].vertPos - vertPos;
            v2 = tiles[_triangle.hexB].vertPos - vertPos;
            v3 = tiles[_triangle.hexC].vertPos - vertPos;

            // A corner is raised 0.5 along its normal and moved 1.0 toward the centre, so a corner
            // 3 units out ends 2 units out. The centre offset is the zero vector, whose normalized
            // value is zero, so the centre is only raised.
            if ( _i >= triangles.Count )
            {
                _offset = centerTileOffset;
                _inRightLineOffset = outterTileEdgeWidth;

                v1 += _normal1 * _offset - v1.normalized * _inRightLineOffset;
                v2 += _normal2 * _offset - v2.normalized * _inRightLineOffset;
                v3 += _normal3 * _offset - v3.normalized * _inRightLineOffset;
            }

            // These swaps move the triangle vertex that is this tile itself into v1, keeping each
            // normal with its vertex.
            if ( tiles[_triangle.hexB].vertPos == vertPos )
            {
                Vector3 _tempV1 = new Vector3( v1.x, v1.y, v1.z );

                v1 = new Vector3( v2.x, v2.y, v2.z );
                v2 = _tempV1;

                Vector3 _tempNormal1 = _normal1;
                _normal1 = _normal2;
                _normal2 = _tempNormal1;
            }

            if ( tiles[_triangle.hexC].vertPos == vertPos )
            {
                Vector3 _tempV1 = new Vector3( v1.x, v1.y, v1.z );

                v1 = new Vector3( v3.x, v3.y, v3.z );
                v3 = _tempV1;

                Vector3 _tempNormal1 = _normal1;
                _normal1 = _normal3;
                _normal3 = _tempNormal1;
            }

            elements.Add( _indexCounter );
            _indexCounter++;
            elements.Add( _indexCounter );
            _indexCounter++;
            elements.Add( _indexCounter );
            _indexCounter++;

            colors.Add( _color );
            colors.Add( _color );
            colors.Add( _color );

            if ( middlepoint == null )
            {
                middlepoint = new GameObject();
                middlepoint.transform.localScale = new Vector3( 10, 10, 10 );
            }

            // The helper is set at the origin, turned to face the tile and then moved onto it. Its
            // forward axis therefore runs from the world origin through the tile, and its x and y
            // axes lie across the tile.
            middlepoint.transform.position = new Vector3( 0.0f, 0.0f, 0.0f );
            middlepoint.transform.LookAt( gameObject.transform );
            middlepoint.transform.position = gameObject.transform.position;

            // Maps each vertex's position in the helper frame back to the vertex, so the sorted
            // frame positions can be traced to v1, v2 and v3.
            Dictionary<Vector3, Vector3> orderedTriangleVerts = new Dictionary<Vector3, Vector3>();

            Vector3 _v1 = middlepoint.transform.InverseTransformPoint( v1 );
            orderedTriangleVerts.Add( _v1, v1 );

            Vector3 _v2 = middlepoint.transform.InverseTransformPoint( v2 );
            orderedTriangleVerts.Add( _v2, v2 );

            Vector3 _v3 = middlepoint.transform.InverseTransformPoint( v3 );
            orderedTriangleVerts.Add( _v3, v3 );

            List<Vector3> _orderedUVs = new List<Vector3>();

            _orderedUVs.Add( _v1 );
            _orderedUVs.Add( _v2 );
            _orderedUVs.Add( _v3 );

            // Sorted by height in the helper frame: the highest is top, and of the other two the
            // one with the larger x is taken as left.
            _orderedUVs.Sort( delegate( Vector3 _first, Vector3 _second )
            {
                if ( _first.y > _second.y )
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            } );

            Vector3 topVert = _orderedUVs.ElementAt( 0 );
            Vector3 leftVert = _orderedUVs.ElementAt( 1 );
            Vector3 rightVert = _orderedUVs.ElementAt( 2 );

            if ( rightVert.x > leftVert.x )
            {
                Vector3 _rightVert = new Vector3( rightVert.x, rightVert.y, rightVert.z );
                rightVert = new Vector3( leftVert.x, leftVert.y, leftVert.z );
                leftVert = _rightVert;
            }

            // v1 goes first, and the order of v2 and v3 depends on whether v1 is the top, left or
            // right vertex, so every triangle gets the same winding as seen in the helper frame.
            vertices.Add( v1 );
            normals.Add( _normal1 );

            if ( orderedTriangleVerts[topVert] == v1 )
            {
                if ( v2 == orderedTriangleVerts[leftVert] )
                {
                    vertices.Add( v2 );
                    vertices.Add( v3 );

                    normals.Add( _normal2 );
                    normals.Add( _normal3 );
                }
                else
                {
                    vertices.Add( v3 );
                    vertices.Add( v2 );

                    normals.Add( _normal3 );
                    normals.Add( _normal2 );
                }
            }
            else if ( orderedTriangleVerts[leftVert] == v1 )
            {
                if ( v2 == orderedTriangleVerts[topVert] )
                {
                    vertices.Add( v3 );
                    vertices.Add( v2 );

                    normals.Add( _normal3 );
                    normals.Add( _normal2 );
                }
                else
                {
                    vertices.Add( v2 );
                    vertices.Add( v3 );

                    normals.Add( _normal2 );
                    normals.Add( _normal3 );
                }
            }

            else if ( orderedTriangleVerts[rightVert] == v1 )
            {
                if ( v2 == orderedTriangleVerts[topVert] )
                {
                    vertices.Add( v2 );
                    vertices.Add( v3 );

                    normals.Add( _normal2 );
                    normals.Add( _normal3 );
                }
                else
                {
                    vertices.Add( v3 );
                    vertices.Add( v2 );

                    normals.Add( _normal3 );
                    normals.Add( _normal2 );
                }
            }
        }

        mesh.vertices = vertices.ToArray();
        mesh.triangles = elements.ToArray();
        mesh.normals = normals.ToArray();

        // UVs are a planar projection: each vertex's x and y in the helper frame as placed for
        // this tile.
        Vector2[] _uvs = new Vector2[mesh.vertices.Length];

        for ( int _i = 0; _i < mesh.vertices.Length; _i += 3 )
        {
            _uvs[_i] = new Vector2( middlepoint.transform.InverseTransformPoint( mesh.vertices[_i] ).x,
                middlepoint.transform.InverseTransformPoint( mesh.vertices[_i] ).y );

            _uvs[_i + 1] = new Vector2( middlepoint.transform.InverseTransformPoint( mesh.vertices[_i + 1] ).x,
                middlepoint.transform.InverseTransformPoint( mesh.vertices[_i + 1] ).y );

            _uvs[_i + 2] = new Vector2( middlepoint.transform.InverseTransformPoint( mesh.vertices[_i + 2] ).x,
                middlepoint.transform.InverseTransformPoint( mesh.vertices[_i + 2] ).y );
        }

        mesh.uv = _uvs;

        mesh.colors32 = colors.ToArray();

        // Kept so SetColors can recolour without reading the mesh back.
        vertColors = colors.ToArray();

        mesh.RecalculateBounds();
        mesh.Optimize();

        var _col = gameObject.AddComponent<SphereCollider>();
        _col.isTrigger = true;
        _col.radius = ( tiles[triangles[0].hexB].vertPos - vertPos ).magnitude;

        // Assigning through the property links the trigger to this tile and subscribes
        // SelectionHandler.
        TileTrigger = gameObject.AddComponent<HexTileTrigger>();
        gameObject.transform.parent = _root;

        upperMostObject = Mathf.Max( upperMostObject, vertPos.y );
        lowerMostObject = Mathf.Min( lowerMostObject, vertPos.y );
    }

    private void AddWater( ref int _strength, HexTile _tile, ref List<HexTile> _tilesVisited )
    {
        // Each visited tile becomes hidden water before the budget is checked, so the first tile
        // is converted even with a strength of 1 or less.
        _tile.gameObject.renderer.enabled = false;
        _tile.terrainType = TerrainType.WATER;

        _tilesVisited.Add( _tile );

        // The strength is passed by ref, so one budget is drawn down by every branch of the
        // recursion, not one budget per branch.
        _strength -= 1;

        if ( _strength <= 0 )
        {
            return;
        }

        for ( int _i = 0; _i < _tile.nbHexes.Count; _i++ )
        {
            // A neighbour is entered only if it is not yet visited, not already water, and more
            // than 5 units inside the highest and lowest tile heights. Example: with heights from
            // -50 to 50, only tiles with y between -45 and 45 qualify.
            if ( !_tilesVisited.Contains( _tile.nbHexes[_i] ) && _tile.nbHexes[_i].terrainType != TerrainType.WATER )
            {
                if ( _tile.nbHexes[_i].gameObject.transform.position.y > lowerMostObject + 5.0f )
                {
                    if ( _tile.nbHexes[_i].gameObject.transform.position.y < upperMostObject - 5.0f )
                    {
                        // While fewer than 6 tiles are visited, every qualifying neighbour is
                        // entered; after that, each is entered with about an 80 percent chance.
                        if ( UnityEngine.Random.value > 0.2f || _tilesVisited.Count < 6 )
                        {
                            AddWater( ref _strength, _tile.nbHexes[_i], ref _tilesVisited );
                        }
                    }
                }
            }
        }
    }

    // click event handlers

    private void SelectionHandler()
    {
        // Passes the game-level tile, not this HexTile, to the input layer.
        InputManager.Instance.NotifyMapClicked( mapTile );
    }
}

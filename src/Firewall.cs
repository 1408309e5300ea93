/*
 * Places a pooled wall object on the border between two map tiles. AddWall reshapes the wall's
 * child mesh into an upright quad over the first tile's edge nearest the second tile. ReleaseWall
 * hides the wall and drops the reference so the caller can return the object to its pool. IsValid
 * and IsEqual let a manager skip borders that need no wall and avoid building two walls for one
 * border.
 */
using System.Collections.Generic;

using UnityEngine;

public class Firewall
{
    private GameObject firewall;

    private MapTile firstTile;
    private MapTile secondTile;

    private Renderer renderer;

    // accessors

    public Firewall( MapTile _first, MapTile _second )
    {
        firstTile = _first;
        secondTile = _second;
    }

    public GameObject Wall
    {
        get
        {
            return firewall;
        }
    }

    // public methods

    public void AddWall( GameObject _wall )
    {
        firewall = _wall;
        renderer = firewall.GetComponentInChildren<Renderer>();

        firewall.transform.position = firstTile.Position;

        // Tile vertices are offsets from firstTile.Position, so each is shifted by it before its
        // distance to this midpoint is measured; the nearest ones lie on the shared edge.
        Vector3 _halfPos = ( firstTile.Position + secondTile.Position ) / 2.0f;

        MeshFilter filter = firewall.transform.GetChild( 0 ).GetComponent<MeshFilter>();

        List<Vector3> _boundsVertices = firstTile.GetBoundsVertices();

        _boundsVertices.Sort( delegate( Vector3 _first, Vector3 _second )
        {
            if ( ( firstTile.Position + _first - _halfPos ).magnitude < ( firstTile.Position + _second - _halfPos ).magnitude )
            {
                return -1;
            }
            else
            {
                return ( firstTile.Position + _first - _halfPos ).magnitude == ( firstTile.Position + _second - _halfPos ).magnitude ? 0 : 1;
            }
        } );

        List<Vector3> _newVertices = new List<Vector3>();
        // Index 1 is skipped because each corner is stored once per adjacent triangle and would
        // usually repeat index 0. Each far vertex is pushed 8 units along the direction from the
        // world origin through that corner.
        _newVertices.Add( _boundsVertices[0] );
        _newVertices.Add( _boundsVertices[2] + ( firstTile.Position + _boundsVertices[2] ).normalized * 8 );
        _newVertices.Add( _boundsVertices[2] );
        _newVertices.Add( _boundsVertices[0] + ( firstTile.Position + _boundsVertices[0] ).normalized * 8 );

        filter.mesh.vertices = _newVertices.ToArray();
        filter.mesh.RecalculateBounds();
        filter.mesh.Optimize();

        renderer.enabled = true;
    }

    public bool IsEqual( Firewall _other )
    {
        // Order does not matter: the pair (A, B) equals (B, A).
        if ( ( firstTile == _other.firstTile && secondTile == _other.secondTile ) || ( secondTile == _other.firstTile && firstTile == _other.secondTile ) )
        {
            return true;
        }

        return false;
    }

    public bool IsValid()
    {
        // A tile with religion id 0 or below never yields a valid wall, so a wall needs two
        // claimed tiles of different religions.
        if ( firstTile.ReligionId > 0 && secondTile.ReligionId > 0 && firstTile.ReligionId != secondTile.ReligionId )
        {
            return true;
        }

        return false;
    }

    public void ReleaseWall()
    {
        renderer.enabled = false;
        
        firewall.transform.position = new Vector3( -10000.0f, -10000.0f, -10000.0f );
        // The renderer field is kept, so ReleaseWall needs an earlier AddWall, and callers must
        // read Wall before this line clears it.
        firewall = null;
    }
}

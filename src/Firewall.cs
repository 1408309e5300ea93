using System.Collections.Generic;

using UnityEngine;

public class Firewall
{
    private GameObject firewall;

    private MapTile firstReligion;
    private MapTile secondReligion;

    private Renderer renderer;

    // accessors

    public Firewall( MapTile _first, MapTile _second )
    {
        firstReligion = _first;
        secondReligion = _second;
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

        firewall.transform.position = firstReligion.Position;

        Vector3 _halfPos = ( firstReligion.Position + secondReligion.Position ) / 2.0f;

        MeshFilter filter = firewall.transform.GetChild( 0 ).GetComponent<MeshFilter>();

        List<Vector3> _boundsVertices = firstReligion.GetBoundsVertices();

        _boundsVertices.Sort( delegate( Vector3 _first, Vector3 _second )
        {
            if ( ( firstReligion.Position + _first - _halfPos ).magnitude < ( firstReligion.Position + _second - _halfPos ).magnitude )
            {
                return -1;
            }
            else
            {
                return ( firstReligion.Position + _first - _halfPos ).magnitude == ( firstReligion.Position + _second - _halfPos ).magnitude ? 0 : 1;
            }
        } );

        List<Vector3> _newVertices = new List<Vector3>();
        _newVertices.Add( _boundsVertices[0] );
        _newVertices.Add( _boundsVertices[2] + ( firstReligion.Position + _boundsVertices[2] ).normalized * 8 );
        _newVertices.Add( _boundsVertices[2] );
        _newVertices.Add( _boundsVertices[0] + ( firstReligion.Position + _boundsVertices[0] ).normalized * 8 );

        filter.mesh.vertices = _newVertices.ToArray();
        filter.mesh.RecalculateBounds();
        filter.mesh.Optimize();

        renderer.enabled = true;
    }

    public bool IsEqual( Firewall _other )
    {
        if ( ( firstReligion == _other.firstReligion && secondReligion == _other.secondReligion ) || ( secondReligion == _other.firstReligion && firstReligion == _other.secondReligion ) )
        {
            return true;
        }

        return false;
    }

    public bool IsValid()
    {
        if ( firstReligion.ReligionId > 0 && secondReligion.ReligionId > 0 && firstReligion.ReligionId != secondReligion.ReligionId )
        {
            return true;
        }

        return false;
    }

    public void ReleaseWall()
    {
        renderer.enabled = false;
        
        firewall.transform.position = new Vector3( -10000.0f, -10000.0f, -10000.0f );
        firewall = null;
    }
}

/*
 * Keeps walls standing on land borders between tiles of two different religions, and flashes the
 * skybox when a new one appears. Initialize fills a pool of wall objects and waits for the map to
 * be prepared. BeginProcess then caches each religion's tiles, refreshed whenever the world
 * updates. It also starts a coroutine that, every two seconds, releases walls whose border is no
 * longer contested and creates walls for newly contested borders. EndProcess stops the coroutines,
 * unsubscribes and returns every wall to the pool.
 */
using System.Collections;
using System.Collections.Generic;

using System.Linq;

using UnityEngine;

public class FirewallManager : MonoBehaviour
{
    [SerializeField] private GameObject firewallReference;
    [SerializeField] private Color skyboxFlashColor;

    /// <summary>
    /// Tint read from the skybox material at Initialize; ending a flash, ending the process and
    /// quitting all write it back.
    /// </summary>
    private Color skyboxBaseColor;

    private List<GameObject> freeWalls;
    private List<GameObject> inUseWalls;
    private List<Firewall> currentFirewalls;

    /// <summary>
    /// Religion id to that religion's tiles, keyed from 1; UpdateWalls reads only this cache, so
    /// walls follow the last OnWorldUpdated rather than live tile data.
    /// </summary>
    private Dictionary<int, HashSet<MapTile>> religionsToTiles = new Dictionary<int, HashSet<MapTile>>();

    private bool updateRequired;

    private int minWallsToCreate = 100;

    public void Initialize()
    {
        skyboxBaseColor = RenderSettings.skybox.GetColor( "_Tint" );

        freeWalls = new List<GameObject>();
        inUseWalls = new List<GameObject>();
        currentFirewalls = new List<Firewall>();

        for ( int _i = 0; _i < minWallsToCreate; _i++ )
        {
            GameObject _wall = Instantiate( firewallReference ) as GameObject;
            _wall.transform.parent = transform;

            freeWalls.Add( _wall );
        }

        GameManager.Instance.OnMapPrepared += BeginProcess;

        RenderSettings.skybox.SetColor( "_Tint", skyboxBaseColor );
    }

    public void EndProcess()
    {
        StopAllCoroutines();

        GameManager.Instance.Map.OnWorldUpdated -= UpdateReligionTiles;

        RenderSettings.skybox.SetColor( "_Tint", skyboxBaseColor );

        for ( int _i = 0; _i < currentFirewalls.Count; _i++ )
        {
            // Read the wall before ReleaseWall clears it. Removing at _i and stepping _i back
            // keeps the loop on the element that shifted into that slot.
            GameObject _wall = currentFirewalls[_i].Wall;

            currentFirewalls[_i].ReleaseWall();
            currentFirewalls.RemoveAt( _i );
            _i--;

            freeWalls.Add( _wall );
        }
    }

    private void BeginProcess()
    {
        GameManager.Instance.Map.OnWorldUpdated += UpdateReligionTiles;

        UpdateReligionTiles();

        StartCoroutine( UpdateWalls() );
    }

    private void UpdateReligionTiles()
    {
        religionsToTiles.Clear();

        // Starts at 1 because Firewall.IsValid rejects religion id 0 and below.
        for ( int _i = 1; _i < GameManager.Instance.ReligionsManager.ReligionsCount; _i++ )
        {
            religionsToTiles.Add( _i, new HashSet<MapTile>( GameManager.Instance.ReligionsManager.GetReligionTiles( _i ) ) );
        }
    }

    private IEnumerator UpdateWalls()
    {
        // Time accumulates from Time.deltaTime, so a check runs on the first frame after more than
        // 2 seconds have passed; between checks the coroutine only yields.
        float _checkTimer = 0.0f;
        float _maxCheckTime = 2.0f;

        while ( true )
        {
            if ( _checkTimer > _maxCheckTime )
            {
                // A wall whose tiles no longer hold two different religions goes back to the pool.
                for ( int _i = 0; _i < currentFirewalls.Count; _i++ )
                {
                    if ( !currentFirewalls[_i].IsValid() )
                    {
                        freeWalls.Add( currentFirewalls[_i].Wall );

                        currentFirewalls[_i].ReleaseWall();
                        currentFirewalls.RemoveAt( _i );
                        _i--;
                    }
                }

                // A border between religions 1 and 2 is met twice, once from each side; the
                // IsEqual search below finds the wall built on the first visit and skips the
                // second.
                for ( int _religion = 1; _religion < GameManager.Instance.ReligionsManager.ReligionsCount; _religion++ )
                {
                    GameObject _wall;
                    Firewall _newFirewall;

                    foreach ( MapTile _religionTile in religionsToTiles[_religion] )
                    {
                        foreach ( MapTile _neighbour in _religionTile.GetNeighbours() )
                        {
                            if ( _neighbour.IsWater() || !new Firewall( _religionTile, _neighbour ).IsValid() )
                            {
                                continue;
                            }

                            // Linear search over all current walls for each contested neighbour.
                            _newFirewall = currentFirewalls.FirstOrDefault( item => item.IsEqual( new Firewall( _religionTile, _neighbour ) ) );

                            if ( _newFirewall == null )
                            {
                                _wall = GetFreeWall();
                                _wall.transform.parent = transform;

                                _newFirewall = new Firewall( _religionTile, _neighbour );
                                _newFirewall.AddWall( _wall );

                                currentFirewalls.Add( _newFirewall );

                                // The string overload is needed because StopCoroutine by name only
                                // stops coroutines started by name; this restarts the flash at
                                // weight 0 for each new wall.
                                StopCoroutine( "FlashSkybox" );
                                StartCoroutine( "FlashSkybox" );
                            }
                        }
                    }
                }

                _checkTimer = 0.0f;
                updateRequired = false;
            }

            _checkTimer += Time.deltaTime;

            yield return null;
        }
    }

    // private methods

    private GameObject GetFreeWall()
    {
        GameObject _wall = null;

        // Takes the oldest pooled wall first. When the pool is empty, a new wall is instantiated
        // under this object, and it joins the pool once released.
        if ( freeWalls.Count > 0 )
        {
            _wall = freeWalls[0];
            freeWalls.RemoveAt( 0 );

            return _wall;
        }

        _wall = Instantiate( firewallReference ) as GameObject;
        _wall.transform.parent = transform;

        return _wall;
    }

    private IEnumerator FlashSkybox()
    {
        float _timer = 0.0f;

        // The timer grows by half of deltaTime, so the flash lasts about 2 seconds. The weight
        // sin(t·3.14) rises from 0 to about 1 at t = 0.5, which is the full flash colour, and
        // falls back to near 0 at t = 1.
        while ( _timer <= 1.0f )
        {
            RenderSettings.skybox.SetColor( "_Tint", Color.Lerp( skyboxBaseColor, skyboxFlashColor, Mathf.Sin( _timer * 3.14f ) ) );

            _timer += Time.deltaTime * 0.5f;

            yield return null;
        }

        // Writes the exact base tint, since the last loop step can leave a small residual weight.
        RenderSettings.skybox.SetColor( "_Tint", skyboxBaseColor );
    }

    private void OnApplicationQuit()
    {
        // RenderSettings.skybox is a shared material, so the tint is put back on quit as well.
        RenderSettings.skybox.SetColor( "_Tint", skyboxBaseColor );
    }
}

/*
 * Carries a religion's influence along the shortest tile path from a start tile to an end tile,
 * while a trail object flies along a Catmull-Rom spline through that path. Initialize builds the
 * path and spline and spawns the trail. UpdateExpansion then boosts one tile at a time and rewinds
 * if earlier tiles are lost, and UpdateVisual animates the trail. Save and Load keep only the
 * religion, tile IDs and width, so Initialize must run after Load to rebuild the path.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectionalExpansion : AExpansion
{
    List<MapTile> influencedTiles = new List<MapTile>();
    MapTile endTile;
    Vector3 direction = Vector3.zero;
    System.Collections.Generic.IEnumerator<Vector3> sequence;
    Vector3[] points;
    GameObject visual;
    Vector3 globeNormal;
    private float distance;
    TrailRenderer trail;
    private float timer;
    private Vector3 currentPosition;
    private Vector3 nextPosition;
    private Vector3 normal;
    private Vector3 firstItem;
    private float width = 1f;
    /// <summary>
    /// Index of the first path tile this religion does not yet firmly hold; once it reaches
    /// influencedTiles.Count, the expansion is finished.
    /// </summary>
    private int currentTileIndex;
    private int flowIndex;
    private Transform camTransform;

    public DirectionalExpansion()
    {

    }

    public DirectionalExpansion(int _religion, MapTile _start, MapTile _end, float _width)
    {
        religionId = _religion;
        startTile = _start;
        endTile = _end;
        width = _width;
    }

    public MapTile EndTile
    {
        get
        {
            return endTile;
        }
        set
        {
            endTile = value;
        }
    }

    public Vector3 Direction
    {
        get
        {
            return direction;
        }
    }

    public override void Initialize()
    {
        CalculateInfluencedTiles();
        // Current is read before the first MoveNext, and MoveNext then fetches the next spline
        // point, so the trail starts between the first two values the enumerator yields.
        sequence = Interpolate.NewCatmullRom(points, 0, true).GetEnumerator();

        currentPosition = sequence.Current;
        firstItem = currentPosition;
        sequence.MoveNext();
        nextPosition = sequence.Current;
        normal = (currentPosition + nextPosition).normalized;

        PrepareVisual();

        camTransform = Camera.main.transform;
    }

    public override void UpdateVisual()
    {
        // Skips animation when the camera looks along the start tile's outward direction, which
        // means the tile faces away from the view.
        if (Vector3.Dot(camTransform.forward, startTile.Position.normalized) > 0)
        {
            return;
        }
        // Each spline segment lasts about a third of a second; when the timer reaches 1 it resets
        // and the next point is fetched.
        timer += Time.deltaTime * 3;
        if (timer >= 1f)
        {
            timer = 0;
            currentPosition = nextPosition;
            sequence.MoveNext();
            nextPosition = sequence.Current;
            normal = (currentPosition + nextPosition).normalized;
        }

        if (visual != null)
        {
            visual.transform.position = Vector3.Lerp(currentPosition, nextPosition, timer);
            visual.transform.position += normal * 5f;
        }
    }

    public override void UpdateExpansion()
    {
        if (currentTileIndex < influencedTiles.Count)
        {
            // A tile counts as taken once it belongs to this religion with strength above 0.5.
            // Until then it gets a boost on each call, sized by the start tile's building
            // strength.
            if (influencedTiles[currentTileIndex].ReligionId == religionId && influencedTiles[currentTileIndex].ReligionStrength > 0.5f)
            {
                currentTileIndex++;
            }
            else
            {
                influencedTiles[currentTileIndex].AddLocalBoost(religionId, startTile.BuildingExpansionStrength);
            }
            if (currentTileIndex > 0)
            {
                // Example: with currentTileIndex 3 and flowIndex 2, flowIndex becomes 0; if tile 0
                // has lost the religion, the front rewinds to it.
                flowIndex = (flowIndex + 1) % (currentTileIndex);
                if (influencedTiles[flowIndex].ReligionId != religionId)
                {
                    currentTileIndex = flowIndex;
                }
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        Object.Destroy(visual);
    }

    public override bool HasFinished()
    {
        // Ends when the whole path is taken, when the start tile changes religion, or when the
        // trail object is gone.
        if (currentTileIndex == influencedTiles.Count || startTile.ReligionId != religionId || visual == null)
        {
            return true;
        }
        return false;
    }

    public override ExpansionType GetExpansionType()
    {
        return ExpansionType.DIRECTIONAL;
    }

    public override void Save(int id)
    {
        // Stored fields are type, religion, start ID, end ID and width; Load reads them back from
        // positions 1 to 4.
        PlayerPrefs.SetString(string.Format("EXPANSION_{0}", id), SaveHelper.BuildStringData(((int)GetExpansionType()), religionId, startTile.ID, endTile.ID, width));
    }

    public override void Load(int id, List<MapTile> _tiles)
    {
        string[] data = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("EXPANSION_{0}", id)));
        religionId = int.Parse(data[1]);
        // Tile IDs are used as indexes into the list, so they must match the list positions.
        startTile = _tiles[int.Parse(data[2])];
        endTile = _tiles[int.Parse(data[3])];
        width = float.Parse(data[4]); 
    }

    private void PrepareVisual()
    {
        visual = Object.Instantiate(GameManager.Instance.ExpansionRenderer) as GameObject;
        trail = visual.GetComponent<TrailRenderer>();

        visual.layer = 1;
        trail.endWidth = width;
        trail.startWidth = width;
        trail.time = .5f;
        trail.material.SetColor("_EmisColor", MapColors.GetColorForReligion(religionId, 1f));
    }

    private void CalculateInfluencedTiles()
    {
        List<MapTile> tiles = WorldPathSearch.GetShortestPath(startTile, endTile);
        influencedTiles.Clear();
        if (tiles == null)
        {
            Debug.LogError("Path not found -> report this error");
        }
        else
        {
            points = new Vector3[tiles.Count + 1];
            for (int i = 0; i < tiles.Count; i++)
            {
                influencedTiles.Add(tiles[i]);
                if (i > 0)
                {
                    points[i] = tiles[i].Position;
                }
                else
                {
                    // The spline starts 10 units in front of the start tile's building model, not
                    // at the tile itself.
                    points[i] = startTile.Building.ModelTransform.position + startTile.Building.ModelTransform.forward * 10;
                    // Within two seconds of game start, the first point is also pulled 10 units
                    // inward along the tile's outward direction.
                    if(GameManager.Instance.gameStartTime + 2 > Time.realtimeSinceStartup)
                    {
                        points[i] -= startTile.Position.normalized * 10f;
                    }
                }
            }
            points[tiles.Count] = Vector3.zero;
        }

        distance = (startTile.Position - endTile.Position).magnitude;

        // Direction stores the position of the second path tile, so the path needs at least two
        // tiles.
        direction = tiles[1].Position;
    }
}

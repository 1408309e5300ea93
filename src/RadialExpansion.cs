/*
 * Spreads a religion's influence outward from a start tile across the tiles within spreadTileCount
 * of it, and shows a pulsing ring above the start tile's building. Initialize must run first: it
 * computes the distance-sorted tile list and creates the visual. UpdateExpansion then moves a
 * front along that list, boosting tiles ahead and rewinding to tiles that slip away. UpdateVisual
 * loops a one-second grow-and-fade pulse followed by a five-second pause. Save and Load keep only
 * the religion, start tile and spread, so Initialize rebuilds the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Radial Expansion
/// Controls the radial expansion behavior and visuals
/// </summary>
public class RadialExpansion : AExpansion
{
    private int spreadTileCount;
    /// <summary>
    /// Affected tiles, nearest to the start tile first.
    /// </summary>
    private List<MapTile> influencedTiles = new List<MapTile>();
    
    private GameObject visual;
    private float timer;
    private float maxScale;
    private Material visualMaterial;
    private Renderer visualRenderer;
    private float alpha = 1f;
    private Vector3 basePosition;

    #region Constructors
    public RadialExpansion() : base()
    { }

    public RadialExpansion(int _religionId, MapTile _startTile, int _spreadTileCount) : base()
    {
        this.religionId = _religionId;
        this.startTile = _startTile;
        this.spreadTileCount = _spreadTileCount;
    }
    #endregion

    #region Expansion Implemented Methods
    public override void Initialize()
    {
        CalculateInfluencedTiles();

        this.visual = GameObject.Instantiate(GameManager.Instance.RadialExpansionRenderer) as GameObject;
        this.visual.transform.parent = this.startTile.Transform;

        // Get distance from chair
        this.basePosition = this.startTile.Building.ModelTransform.position + (this.startTile.Position.normalized * 15f);
        // Visuals created within 2 seconds of gameStartTime sit 5 units out instead of 15.
        if (GameManager.Instance.gameStartTime + 2f > Time.realtimeSinceStartup)
        {
            this.basePosition -= (this.startTile.Position.normalized * 10f);
        }

        this.visual.transform.position = this.basePosition;
        this.visual.transform.rotation = Quaternion.LookRotation(this.startTile.Position + (this.startTile.Position.normalized * 20f));
        this.visual.transform.localScale = Vector3.zero;

        this.visualRenderer = this.visual.GetComponentInChildren<Renderer>();
        // Renderer.material gives this expansion its own material instance, so fading its tint
        // leaves other expansions unchanged.
        this.visualMaterial = this.visualRenderer.material;
        this.visualMaterial.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.4f));
        
        // For example, a spread of 3 grows the ring to scale 45.
        this.maxScale = this.spreadTileCount * 15;
        this.camTransform = Camera.main.transform;
    }

    private bool isHidden;
    private Transform camTransform;
    public override void UpdateExpansion()
    {
        // currentTileIndex is the front of the wave. A tile already held by this religion above
        // 0.5 strength lets the front advance one step. Otherwise the front tile and the one after
        // it are boosted on every update while the front stays put.
        if (this.currentTileIndex < this.influencedTiles.Count)
        {
            // Take if tile is already affected by this expansion; Just continue
            if (this.influencedTiles[currentTileIndex].ReligionId == religionId && influencedTiles[currentTileIndex].ReligionStrength > 0.5f)
            {
                this.currentTileIndex++;
            }
            else
            {
                // Influence a few neighbours for flow fluidity
                for (int i=currentTileIndex; i<currentTileIndex + 2; i++)
                {
                    if (i >= influencedTiles.Count)
                    {
                        break;
                    }

                    influencedTiles[i].AddLocalBoost(religionId, startTile.BuildingExpansionStrength, false);
                }
            }
            
            // Remove influence of outdated tiles
            for (int i=0; i<currentTileIndex - 1; i++)
            {
                if (i >= influencedTiles.Count)
                {
                    break;
                }

                // Tiles more than one step behind the front, skipping those with religion 0, get
                // the same boost call with true instead of false.
                if (this.influencedTiles[i].ReligionId != 0)
                {
                    influencedTiles[i].AddLocalBoost(religionId, startTile.BuildingExpansionStrength, true);
                }
            }

            if (currentTileIndex > 0)
            {
                // flowIndex revisits passed tiles one per update; with the front at 3 it visits 1,
                // 2, 0 and so on. If a passed tile no longer has this religion, the front rewinds
                // to it so the wave retakes it.
                flowIndex = (flowIndex + 1) % currentTileIndex;

                if (influencedTiles[flowIndex].ReligionId != religionId)
                {
                    currentTileIndex = flowIndex;
                }
            }
        }
    }
    /// <summary>
    /// The front of the wave and the cursor that rechecks passed tiles; both start at 0.
    /// </summary>
    private int currentTileIndex, flowIndex;
    public override void UpdateVisual()
    {
        // The dot product exceeds 0.1 when the start tile faces away from the camera. The pulse
        // then pauses because timer is not advanced.
        if (Vector3.Dot(camTransform.forward, this.startTile.Position.normalized) > 0.1f)
        {
            return;
        }
        
        this.timer += Time.deltaTime;
        if (isHidden)
        {
            if (this.timer > 5f)
            {
                this.visualRenderer.enabled = true;
                this.isHidden = false;
                this.timer = 0f;
            }
        }
        else
        {
            if (timer > 0.8f)
            {
                // Over the last 0.2 seconds of the pulse, alpha falls linearly; for example, timer
                // 0.9 gives alpha 0.1 and tint alpha 0.04. Past 1 second the ring hides for 5
                // seconds and its tint is restored.
                alpha = 1f - this.timer;
                visualMaterial.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.4f * this.alpha));

                if (this.timer > 1f)
                {
                    this.timer = 0f;
                    this.isHidden = true;

                    this.visualRenderer.enabled = false;
                    this.alpha = 1f;
                    visualMaterial.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.4f));
                }
            }

            if (this.visual != null)
            {
                // The ring grows from zero toward maxScale over the second and slides toward the
                // world origin by 4 units per spread step.
                this.visual.transform.localScale = Vector3.one * this.maxScale * this.timer;
                this.visual.transform.position = this.basePosition - this.startTile.Position.normalized * spreadTileCount * timer * 4f;
            }
        }
    }
    public override bool HasFinished()
    {
        // Ends once the front has covered every tile, the start tile has lost this religion, or
        // the visual object has been destroyed.
        return this.currentTileIndex == this.influencedTiles.Count || this.startTile.ReligionId != religionId || this.visual == null;
    }
    public override ExpansionType GetExpansionType()
    {
        return ExpansionType.RADIAL;
    }
    public override void Save(int id)
    {
        // Stores type, religion, start tile ID and spread. Load skips the first field, so these
        // four must stay in this order.
        PlayerPrefs.SetString(string.Format("EXPANSION_{0}", id), SaveHelper.BuildStringData((int)GetExpansionType(), this.religionId, this.startTile.ID, this.spreadTileCount));
    }
    public override void Load(int id, List<MapTile> _tiles)
    {
        string[] _datas = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("EXPANSION_{0}", id)));
        this.religionId = int.Parse(_datas[1]);
        this.startTile = _tiles[int.Parse(_datas[2])];
        this.spreadTileCount = int.Parse(_datas[3]);
    }
    public override void Dispose()
    {
        GameObject.Destroy(this.visual);
        
        base.Dispose();
    }
    #endregion

    #region Radial Expansion Implementation
    private void CalculateInfluencedTiles()
    {
        HashSet<MapTile> _tempTiles = new HashSet<MapTile>();
        WorldMap.GetMapArea(ref _tempTiles, this.startTile, spreadTileCount);

        List<MapTile> _tempSorted = new List<MapTile>();
        _tempSorted.AddRange(_tempTiles);

        _tempTiles.Clear();
        _tempTiles = null;

        // Orders tiles by straight-line distance from the start tile, nearest first; equal
        // distances compare as 0.
        _tempSorted.Sort(delegate (MapTile _first, MapTile _second)
        {
            if ((_first.Position - startTile.Position).magnitude < (_second.Position - startTile.Position).magnitude)
            {
                return -1;
            }

            return (_first.Position - startTile.Position).magnitude == (_second.Position - startTile.Position).magnitude ? 0 : 1;
        });

        this.influencedTiles.Clear();
        foreach (MapTile _tile in _tempSorted)
        {
            this.influencedTiles.Add(_tile);
        }
    }
    #endregion
}

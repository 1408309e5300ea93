/*
 * Models one hex cell of a globe map for a religion-spread simulation. It links to its HexTile for
 * position, neighbours and visuals, and keeps its religion, strength, expansion and population in
 * two TileData copies. A tick has two phases: PerformCalculations reads the neighbours' current
 * data and writes the future copy, then SwitchState copies future into current, so every tile
 * should be calculated before any tile is switched. Buildings can cover this tile plus a
 * contiguous run of its angle-sorted neighbours, and they feed boosts into strength, expansion and
 * gold. Each tile is saved under its ID through PlayerPrefs in a fixed field order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tile class which represents
/// a map tile.
/// </summary>
public class MapTile
{
    /// <summary>
    /// TileData class which store
    /// the current and future state
    /// of a tile.
    /// </summary>
    public class TileData
    {
        public int religionId;
        public float expansionStrength;
        public PopulationData population = new PopulationData();
        public float religionStrength = 0.1f;

        public TileData()
        {
        }

        public void SetData(TileData _newData)
        {
            // Copies values field by field into the existing PopulationData, so this state keeps
            // its own population object instead of sharing the source's.
            population.SetData(_newData.population);

            expansionStrength = _newData.expansionStrength;
            religionId = _newData.religionId;
            religionStrength = _newData.religionStrength;
        }
    }

    /// <summary>
    /// PopulationData class
    /// which stores population variables.
    /// </summary>
    public class PopulationData
    {        
        public float population;
        public float education;
        public float wealth;
        public float naturalGoods;

        /// <summary>
        /// Cache for Calculate, where -1 means not yet computed.
        /// </summary>
        float calculatedPopulation;

        public PopulationData() 
        {
            population = 0f;
            education = 0f;
            wealth = 0f;
            naturalGoods = 0f;

            calculatedPopulation = -1f;
        }

        public PopulationData(int _popuplation, float _education, float _wealth, float _naturalGoods)
        {
            population = _popuplation;
            education = _education;
            wealth = _wealth;
            naturalGoods = _naturalGoods;

            calculatedPopulation = -1f;
        }

        public void SetData(PopulationData _newData)
        {
            population = _newData.population;
            education = _newData.education;
            wealth = _newData.wealth;
            naturalGoods = _newData.naturalGoods;
        }

        public void SetNaturalGoods(float _naturalGoods)
        {
            naturalGoods = _naturalGoods;
        }

        public void EstimateBaseProperties()
        {
            // Population grows exponentially with natural goods and is clamped to 0..1, and
            // exactly zero goods gives zero. Example: goods 0.5 gives 1.5^(4.5−8) ≈ 0.242, minus
            // 0.05 ≈ 0.19, while goods 1 gives 1.45, clamped to 1.
            population = naturalGoods == 0f ? 0f : Mathf.Clamp(Mathf.Pow(1.5f, naturalGoods * 9f - 8f) - 0.05f, 0f, 1f);

            // Wealth is goods plus a random bonus of up to half of goods, kept within 0.01..1, so
            // goods 0.5 yields 0.5 to 0.75. The 0.01 floor keeps Calculate's division by wealth
            // finite.
            wealth = Mathf.Clamp(naturalGoods + (naturalGoods * Random.value * 0.5f), 0.01f, 1f);

            // Needs wealth computed first: goods times 1.2^(wealth·9−8), minus up to 0.2 at
            // random, floored at 0.01 for the same division reason.
            education = Mathf.Clamp(naturalGoods * Mathf.Pow(1.2f, wealth * 9f - 8f) - (Random.value * 0.2f), 0.01f, 1f);
        }

        /// <summary>
        /// Calculates the population
        /// according to probabilities.
        /// </summary>
        public float Calculate()
        {
            // Zero population returns before any division and before anything is cached.
            if (population == 0f) { return 0f; }

            // Computed on the first call with nonzero population and reused on later calls.
            if (calculatedPopulation == -1f)
            {
                // Population scaled by the mean reciprocal of education, goods and wealth, so
                // lower values weigh more. Example: all four at 0.5 gives 3 × 0.33 × 2 × 0.5 =
                // 0.99.
                calculatedPopulation = (0.33f * (1f / education) * population) + (0.33f * (1f / naturalGoods) * population) + (0.33f * (1f / wealth) * population);
            }
            return calculatedPopulation;
        }
    }

    /// <summary>
    /// Shared by all tiles; it scales each neighbour's expansion pressure in PerformCalculations.
    /// </summary>
    public static float expansionCoefficient = 0.05f;
    public static float expansionExtraCoefficient = 1f;

    WorldMap ownerMap;
    HexTile globeTile;
    /// <summary>
    /// Filled by AssignNeighbours and kept in angular order around the tile, which the placement
    /// checks rely on to find adjacent runs.
    /// </summary>
    List<MapTile> neighbours = new List<MapTile>();

    /// <summary>
    /// Current state is what neighbours read during a tick, and the future state receives this
    /// tile's result until SwitchState copies it back.
    /// </summary>
    TileData currentStateData;
    TileData futureStateData;

    /// <summary>
    /// Added to building strength and multiplied by population in the strength formula.
    /// </summary>
    float localReligionStrength;
    /// <summary>
    /// Collected through AddLocalBoost during a tick and cleared at the end of PerformCalculations.
    /// </summary>
    float localBoost;
    /// <summary>
    /// Also includes boosts flagged isUp, and it replaces localBoost when the tile is contested.
    /// </summary>
    float localBoostUp;

    float deltaGoldVal;

    /// <summary>
    /// Reset to 0.01 on each change of religion, raised by 0.01 per stable tick up to 0.5, and
    /// stored in saves.
    /// </summary>
    float takeOverCounter = 0.001f;

    MapVisual currentVisual = MapVisual.RELIGION;

    float incomeRate = 0.1f;

    BuildingModel building;
    BuildingModel.BuildingBoosts buildingsBoost = new BuildingModel.BuildingBoosts();
    int buildingId = -1;
    int buildingLevel;

    /// <summary>
    /// Religion that held the tile before its latest release, takeover or building placement;
    /// DestroyBuildings compares it with the current owner.
    /// </summary>
    int lastReligionId;

    bool blockReligionSwitch;

    /// <summary>
    /// Building strength inherited from same-religion neighbours, halved per step, which caps
    /// religion strength on tiles without a building boost of their own.
    /// </summary>
    public float strenghtBoostFromBuildingTotal;
    bool isInitialCalc = true;

    DestroyedBuilding destroyedBuilding;

    int id;

    Params tileParams;

    /// <summary>
    /// Set by ReleaseReligion so that the next PerformCalculations returns early once and leaves
    /// the released state in place.
    /// </summary>
    bool releaseReligion;
    

    public MapTile(int id, WorldMap _owner, HexTile _globeTile)
    {
        ID = id;
        ownerMap = _owner;
        globeTile = _globeTile;
        // The back-link lets neighbouring HexTiles be resolved to MapTiles in AssignNeighbours.
        globeTile.mapTile = this;

        // Two separate objects, so writing the future state never changes what neighbours read
        // during the tick.
        currentStateData = new TileData();
        futureStateData = new TileData();
    }

    public BuildingModel Building { get { return building; } }

    public int BuildingID { get { return buildingId; } }

    public int BuildingLevel
    {
        get
        {
            return buildingLevel;
        }
        set
        {
            // Boosts are recomputed on every assignment, but the building is rebuilt only when the
            // level rises. Load goes through this setter, so restored levels refresh boosts too.
            int _prevLevel = buildingLevel;
            buildingLevel = value;

            RefreshBuildingBoost();

            if (_prevLevel < value)
            {
                if (building != null) { building.Rebuild(); }
            }
        }
    }

    public float BuildingExpansionStrength { get { return buildingsBoost.GetExpansionStrength(); } }

    public Transform Transform { get { return globeTile.TileTrigger.transform; } }

    public float ExpansionStrength
    {
        get { return currentStateData.expansionStrength; }
        set { currentStateData.expansionStrength = value; }
    }

    public PopulationData Population { get { return currentStateData.population; } private set { currentStateData.population = value; } }

    public int ReligionId
    {
        get { return currentStateData.religionId; }
        set
        {
            if (currentStateData.religionId == value) { return; }
            currentStateData.religionId = value;
        }
    }

    public float ReligionStrength
    {
        get { return currentStateData.religionStrength; }
        set { currentStateData.religionStrength = value; }
    }

    public float deltaGold
    {
        get { return deltaGoldVal; }
        set { deltaGoldVal = value; }
    }

    public float LocalReligionStrength
    {
        get { return localReligionStrength; }
        set { localReligionStrength = value; }
    }

    public Vector3 Position { get { return globeTile.vertPos; } }

    public int ID 
    { 
        get { return id; } 
        private set { id = value; } 
    }   
    
    /// <summary>
    /// Ruins of a destroyed building count as occupying the tile, as does a standing building.
    /// </summary>
    public bool ContainsBuilding() { return building != null || destroyedBuilding != null ? true : false; }

    public bool IsBuildingDestroyed() { return destroyedBuilding != null ? true : false; }    

    public void AddBuilding(BuildingModel _building)
    {
        // A tile holds at most one building, and a repeat call logs a warning and keeps the
        // existing one.
        if (building != null)
        {
            Debug.LogWarning("Trying to add building to tile that already has one");
            return;
        }
        // Works on a new BuildingModel constructed from the argument rather than on the passed
        // object.
        _building = new BuildingModel(_building);

        building = _building;
        buildingId = building.Id;
        // Registered under the religion that owns the tile at placement time.
        GameManager.Instance.ReligionsManager.AddReligionBuilding(ReligionId, building);

        List<MapTile> _assignedTiles = new List<MapTile>();
        _assignedTiles.Add(this);

        // Multi-tile buildings take size−1 neighbours from GetTilesForPlacement, and if none fit,
        // the list holds only this tile. Extra tiles point at the same building object but keep
        // their own buildingId.
        if (building.Size > 1)
        {
            _assignedTiles.AddRange(GetTilesForPlacement(building.Size));
            for (int i = 1; i < _assignedTiles.Count; i++)
            {
                _assignedTiles[i].building = _building;
            }
        }        

        // Boosts are applied only if the building reports that it was created.
        if (_building.CreateBuilding(_assignedTiles)) { RefreshBuildingBoost(); }

        // Remembers the owner at placement so DestroyBuildings can detect a later change of
        // religion.
        lastReligionId = currentStateData.religionId;
    }

    void RefreshBuildingBoost()
    {
        if (building == null) { return; }

        // Each tile the building covers, this one included, gets the building's boosts for the
        // current level written into its own buildingsBoost.
        building.AddBoost(ref buildingsBoost, buildingLevel);

        for (int i = 0; i < building.AssignedTiles.Count; i++)
        {
            if (building.AssignedTiles[i] != this) { 
                building.AddBoost(ref building.AssignedTiles[i].buildingsBoost, buildingLevel); 
            }
        }
    }

    public void Save()
    {      
        // The field order is the save format. Load reads indexes 0..12 in the same order, so
        // adding or moving a field must change both methods.
        PlayerPrefs.SetString(string.Format("TILE_DATA_{0}", ID), SaveHelper.BuildStringData(
            new object[] { 
                (int)globeTile.terrainType, 
                ReligionId, 
                LocalReligionStrength, 
                ReligionStrength, 
                ExpansionStrength, 
                Population.population, 
                Population.education,
                Population.wealth,
                Population.naturalGoods,
                incomeRate,
                takeOverCounter,
                buildingId,
                buildingLevel
            }
        ));
    }

    public void Load(int _id)
    {
        // Reset because PerformCalculations rebuilds it from the neighbours.
        strenghtBoostFromBuildingTotal = 0f;

        ID = _id;
        string[] _data = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("TILE_DATA_{0}", ID)));
        // The terrain is stored as the enum's int value, and Enum.Parse accepts numeric strings.
        globeTile.terrainType = (TerrainType)System.Enum.Parse(typeof(TerrainType), _data[0]);
        ReligionId = int.Parse(_data[1]);
        LocalReligionStrength = float.Parse(_data[2]);
        ReligionStrength = float.Parse(_data[3]);
        ExpansionStrength = float.Parse(_data[4]);
        Population.population = float.Parse(_data[5]);
        Population.education = float.Parse(_data[6]);
        Population.wealth = float.Parse(_data[7]);
        Population.naturalGoods = float.Parse(_data[8]);
        incomeRate = float.Parse(_data[9]);
        takeOverCounter = float.Parse(_data[10]);
        buildingId = int.Parse(_data[11]);
        // Set through the property last, so RefreshBuildingBoost runs and, if the level rose,
        // Rebuild runs too. With no building loaded, the refresh returns at once.
        BuildingLevel = int.Parse(_data[12]);
    }

    public void InitializeReligion(int _religionId, float _strength, float _expansion)
    {
        strenghtBoostFromBuildingTotal = 0f;

        // Population comes from the current state, so the copies below leave it unchanged. Both
        // states get strength 1 and the given expansion, so the first tick starts from identical
        // data.
        TileData _data = new TileData();

        _data.religionStrength = 1f;
        _data.religionId = _religionId;
        _data.expansionStrength = _expansion;
        _data.population = Population;

        LocalReligionStrength = _strength;

        futureStateData.SetData(_data);
        currentStateData.SetData(_data);

        UpdateVisual(currentVisual);

        // Religion id 1 is the one whose gains and losses are counted in Score.
        if (_religionId == 1)
        {
            GameManager.Instance.Score.TakenOverTiles++;
        }
    }

    /// <summary>
    /// Returns the tiles assigned to building.
    /// </summary>
    public List<MapTile> GetTilesForPlacement(int _size)
    {
        int _currentGroup = -1;

        Dictionary<int, List<MapTile>> _grouped = new Dictionary<int, List<MapTile>>();

        // Starts true so that the first eligible neighbour opens group 0.
        bool _wasLastInactive = true;

        // A size of six or more takes the whole ring and returns the neighbours list itself,
        // without checking eligibility.
        if (_size >= 6) { return neighbours; }
        
        // Loop to sort them in groups depending of which ones are same
        for (int i = 0; i < neighbours.Count; i++)
        {
            // Eligible means the same religion as this tile and no building or ruins. Runs of
            // eligible neighbours form groups in ring order.
            bool canBePlaced = neighbours[i].ReligionId == ReligionId && !neighbours[i].ContainsBuilding() ? true : false;
            if (canBePlaced)
            {
                if (_wasLastInactive)
                {
                    _wasLastInactive = false;
                    _currentGroup++;
                    _grouped.Add(_currentGroup, new List<MapTile>() { neighbours[i] });
                }
                else
                {
                    _grouped[_currentGroup].Add(neighbours[i]);
                }

                // Returns as soon as one run reaches size−1 tiles. Example: size 3 with
                // eligibility [yes, no, yes, yes] forms group 0 = [n0], then group 1 = [n2, n3],
                // which is returned at count 2.
                if (_grouped[_currentGroup].Count == _size - 1)
                {
                    return _grouped[_currentGroup];
                }
            }
            else
            {
                _wasLastInactive = true;
            }
        }

        // Because the ring wraps, a run that ends at the last neighbour continues into the run
        // that starts at the first, so the two are joined into group 0 and checked again.
        if (_currentGroup > 0)
        {
            if (_grouped[0].Contains(neighbours[0])
            && _grouped[_currentGroup].Contains(neighbours[neighbours.Count - 1]))
            {
                _grouped[0].AddRange(_grouped[_currentGroup]);

                if (_grouped[0].Count >= _size - 1)
                {
                    return _grouped[0].GetRange(0, _size - 1);
                }
            }
        }

        // No run fits, so AddBuilding places the building on this tile only.
        return new List<MapTile>();
    }

    /// <summary>
    /// Checks if tile is possible to place a building dependent on its size.
    /// </summary>
    public bool IsTilePossibleToPlace(int _size)
    {
        // Return false if the tile has a building
        if (ContainsBuilding()) { return false; }

        // A single-tile building needs only this tile to be free.
        if (_size <= 1) { return true; }

        int _maxCount = 0;
        int _counter = 0;

        int _firstCount = -1;

        // Six or more requires every neighbour to be eligible, matching GetTilesForPlacement
        // handing out the whole ring.
        if (_size >= 6)
        {
            for (int i = 0; i < neighbours.Count; i++)
            {
                if (neighbours[i].ReligionId != ReligionId || neighbours[i].ContainsBuilding()) { return false; }
            }
            return true;
        }

        // Loop to test few group scenarios
        for (int i = 0; i < neighbours.Count; i++)
        {
            if (neighbours[i].ReligionId == ReligionId && !neighbours[i].ContainsBuilding())
            {
                _counter++;
            }
            else
            {
                // On the first break, _firstCount captures the leading run, which is the longest
                // run seen so far.
                _maxCount = Mathf.Max(_maxCount, _counter);
                _counter = 0;

                if (_firstCount == -1) { _firstCount = _maxCount; }
            }
        }

        // Adds the leading run to the trailing run to count a run that wraps past the end of the
        // ring. Example: six neighbours [yes, yes, no, yes, yes, yes] give a leading run of 2 and
        // a trailing run of 3, so a wrapped run of 5.
        if (_firstCount != -1
        && _counter < neighbours.Count)
        {
            _counter += _firstCount;
        }

        _maxCount = Mathf.Max(_maxCount, _counter);

        // Return true if it is possible to place in any scenario
        if (_maxCount >= _size - 1 || _maxCount == neighbours.Count) { return true; }

        return false;
    }

    /// <summary>
    /// Sets the future state data of the tile.
    /// </summary>
    public void SetFutureStateData(TileData _newData)
    {
        futureStateData.SetData(_newData);
    }

    /// <summary>
    /// Sets the current state data of the tile.
    /// </summary>
    public void SetCurrentStateData(TileData _newData)
    {
        currentStateData.SetData(_newData);
    }

    /// <summary>
    /// Adds boost to current local boost of the tile.
    /// </summary>
    public void AddLocalBoost(int _religion, float _boost, bool isUp = false)

    
    {
        // Scales the boost by the giving religion's publicity. Example: boost 0.2 with publicity
        // 0.5 becomes 0.3.
        _boost = _boost * (1 + GameManager.Instance.ReligionsManager.GetReligionPublicity(_religion));
        
        // Boosts from another religion subtract and boosts from the tile's own religion add.
        // localBoostUp always changes, but localBoost changes only when isUp is false.
        if (_religion != currentStateData.religionId)
        {
            if (!isUp)
                localBoost -= _boost;
            localBoostUp -= _boost;
        }            
        else
        {
            if (!isUp)
                localBoost += _boost;
            localBoostUp += _boost;
        }
    }

    /// <summary>
    /// Releases the strength and expansion to default values.
    /// </summary>
    public void ReleaseReligion()
    {
        releaseReligion = true;

        if (currentStateData.religionId == 1)
        {
            GameManager.Instance.Score.LostTiles++;
        }

        lastReligionId = currentStateData.religionId;

        // Both states are reset, so the release shows at once and the next SwitchState doesn't
        // overwrite it.
        futureStateData.religionId = 0;
        futureStateData.expansionStrength = 0f;
        futureStateData.religionStrength = 0.5f;

        currentStateData.religionId = 0;
        currentStateData.expansionStrength = 0f;
        currentStateData.religionStrength = 0.5f;

        // Unregisters under the religion held before the reset, which was saved in lastReligionId.
        GameManager.Instance.ReligionsManager.RemoveReligionTile(lastReligionId, this);

        takeOverCounter = 0.01f;
    }

    /// <summary>
    /// Calculates the new strength and expansion of the tile.
    /// </summary>
    public void PerformCalculations(ReligionsManager _religions)
    {
        // Unpopulated tiles never change, and a released tile skips exactly one tick.
        if (currentStateData.population.population == 0f || releaseReligion)
        {
            if (releaseReligion) { releaseReligion = false; }
            return;
        }

        int winningReligion = 0;
        Dictionary<int, float> religionLevels = new Dictionary<int, float>();
        isInitialCalc = false;

        float _expansionTotal = 0f;
        int _tilesCounted = 0;

        for (int i = 0; i < neighbours.Count; i++)
        {
            int _religion = neighbours[i].ReligionId;
            // Pressure from one neighbour: its expansion plus its building expansion, times its
            // religion strength, times its population relative to this tile's, times the shared
            // coefficient. This tile's Calculate is nonzero here. Example: expansion 1, no boost,
            // strength 0.5 and equal populations give 0.5 × 0.05 = 0.025.
            float _expansion = (neighbours[i].ExpansionStrength + neighbours[i].buildingsBoost.GetExpansion()) * (neighbours[i].ReligionStrength) * (neighbours[i].Population.Calculate() / Population.Calculate()) * expansionCoefficient;

            // Levels are summed per religion, but _expansionTotal and _tilesCounted only take the
            // first neighbour of each nonzero religion. _tilesCounted is therefore the number of
            // distinct nonzero religions around the tile.
            if (religionLevels.ContainsKey(_religion))
            {
                religionLevels[_religion] += _expansion;
            }
            else
            {
                religionLevels.Add(_religion, _expansion);

                if (_religion == 0) { continue; }

                winningReligion = _religion;
                _expansionTotal += _expansion;
                _tilesCounted++;
            }

            // Same-religion neighbours pass on half their building strength, or, without one, half
            // of what they inherited if that is larger. A strength 0.4 building gives 0.2 next to
            // it and 0.1 one tile further.
            if (_religion > 0 && currentStateData.religionId == _religion)
            {
                if (neighbours[i].buildingsBoost.GetStrength() > 0)
                {
                    strenghtBoostFromBuildingTotal = neighbours[i].buildingsBoost.GetStrength() / 2.0f;
                }
                else if(neighbours[i].strenghtBoostFromBuildingTotal > 0)
                {
                    float boost = neighbours[i].strenghtBoostFromBuildingTotal / 2.0f;
                    if (strenghtBoostFromBuildingTotal < boost)
                        strenghtBoostFromBuildingTotal = boost;
                }
            }
        }

        int _adjacentEnemyReligionId = 0;
        // With two or more religions around, the total is recomputed: foreign nonzero religions
        // subtract their pressure, and the own religion and religion 0 add theirs. The strongest
        // level becomes the winner, and _adjacentEnemyReligionId ends as the last foreign religion
        // in dictionary order.
        if (_tilesCounted > 1)
        {
            _expansionTotal = 0f;
            int _strongestId = 0;
            float _strongestStrength = 0f;

            foreach (KeyValuePair<int, float> item in religionLevels)
            {
                if (item.Key != currentStateData.religionId && item.Key > 0)
                {
                    _expansionTotal += -item.Value;
                    _adjacentEnemyReligionId = item.Key;
                }
                else
                {
                    _expansionTotal += item.Value;
                }

                if (_strongestStrength < item.Value)
                {
                    _strongestStrength = item.Value;
                    _strongestId = item.Key;
                }
                winningReligion = _strongestId;
            }


        }      

        float _population = currentStateData.population.Calculate();
        float _buildingBoost = buildingsBoost.GetStrength();
        // Negative happiness is floored at zero, so happiness can only add to strength.
        float _happiness = _religions.GetReligionHappiness(ReligionId);
        if (_happiness < 0)
            _happiness = 0;

        // When the tile is contested, boosts flagged isUp count as well.
        if(_tilesCounted > 1)
        {
            localBoost = localBoostUp;
        }

        // New strength = carried strength × (1 + happiness) + population × (local strength +
        // building strength) + net neighbour pressure + local boosts. Example: 0.5 × 1 + 0.99 ×
        // (0.1 + 0) − 0.2 + 0 ≈ 0.40.
        futureStateData.religionStrength = (ReligionStrength * (1 + _happiness)) + ((_population) * (localReligionStrength + _buildingBoost)) + _expansionTotal + localBoost;

        // A contested tile whose strength falls below zero passes to the foreign religion found
        // above. Registries, score and the building are updated, and ReligionId changes in the
        // current state immediately, not only in the future one.
        if(futureStateData.religionStrength < 0 && _tilesCounted > 1)
        {
            winningReligion = _adjacentEnemyReligionId;
            futureStateData.expansionStrength = _religions.GetReligionExpansion(winningReligion);
            _religions.RemoveReligionTile(ReligionId, this);
            lastReligionId = ReligionId;

            if (building != null)
            {
                _religions.RemoveReligionBuilding(ReligionId, building);
            }

            futureStateData.religionId = winningReligion;
            _religions.AddReligionTile(winningReligion, this);

            takeOverCounter = 0.01f;

            if (lastReligionId == 1 && winningReligion != 1)
            {
                GameManager.Instance.Score.LostTiles++;
            }
            else if (lastReligionId != 1 && winningReligion == 1)
            {
                GameManager.Instance.Score.TakenOverTiles++;
            }

            // Buildings on a lost tile are queued on the map rather than destroyed here.
            if (building != null) { ownerMap.AddToDestroyBuildings(this); }

            ReligionId = winningReligion;

        }


        

        // The upper clamp is 1 plus the tile's own building strength, or plus the inherited
        // strength when it has none.
        float _buildingStrengthBoost = 0;
        if (_buildingBoost > 0)
        {
            _buildingStrengthBoost = _buildingBoost;
        }
        else
        {
            _buildingStrengthBoost = strenghtBoostFromBuildingTotal;
        }

        futureStateData.religionStrength = Mathf.Clamp(futureStateData.religionStrength, -1.0f, 1.0f + _buildingStrengthBoost);

        // If the winner is still this tile's religion, negative strength is mirrored to 95%
        // positive, so −0.4 becomes 0.38. After the takeover above, ReligionId equals the winner,
        // so that case also lands here and skips the block below.
        if (futureStateData.religionStrength < 0 && winningReligion == ReligionId)
        {
            futureStateData.religionStrength *= -0.95f;
            takeOverCounter -= -takeOverCounter * 0.5f;
            
        }

        // Remaining negative strength, with no building under construction, hands the tile to
        // winningReligion, with the magnitude capped at 1 as its new strength. When the tile is
        // uncontested, winningReligion is the only nonzero neighbour religion seen, or 0 if there
        // is none.
        if (futureStateData.religionStrength < 0 && (building == null || !building.isBeingBuild))
        {
            futureStateData.religionStrength = Mathf.Clamp(-futureStateData.religionStrength, 0, 1);
            futureStateData.expansionStrength = _religions.GetReligionExpansion(winningReligion);
            _religions.RemoveReligionTile(ReligionId, this);
            lastReligionId = ReligionId;

            if (building != null)
            {
                _religions.RemoveReligionBuilding(ReligionId, building);
            }

            futureStateData.religionId = winningReligion;
            _religions.AddReligionTile(winningReligion, this);

            takeOverCounter = 0.01f;

            if (lastReligionId == 1 && winningReligion != 1)
            {
                GameManager.Instance.Score.LostTiles++;
            }
            else if (lastReligionId != 1 && winningReligion == 1)
            {
                GameManager.Instance.Score.TakenOverTiles++;
            }

            if (building != null) { ownerMap.AddToDestroyBuildings(this); }

        }
        else
        {
            // Otherwise the tile carries its religion and expansion into the next state.
            futureStateData.expansionStrength = ExpansionStrength;
            futureStateData.religionId = ReligionId;

            //We are not destroying the building, lets not take enemy tiles as easily
            takeOverCounter = Mathf.Clamp(takeOverCounter + 0.01f, 0.01f, 0.5f);
        }        

        // Only tiles owned by a nonzero religion earn gold. This runs before the boosts are
        // cleared, so CalculateGold still sees this tick's localBoost.
        if (currentStateData.religionId > 0)
        {
            CalculateGold(_religions);
        }
        
        // Population is same as current
        futureStateData.population.SetData(currentStateData.population);
        localBoost = 0.0f;
        localBoostUp = 0.0f;

    }

    public int getWinningReligion(int currentRelidionId, Dictionary<int, float> religionLevels)
    {
        float maxVal = 0.0f;
        int maxReligion = 0;
        foreach (KeyValuePair<int, float> religionPower in religionLevels)
        {
            if(maxVal < religionPower.Value)
            {
                maxVal = religionPower.Value;
                maxReligion = religionPower.Key;
            }
        }
        return maxReligion;
    }

    public void RemoveDestroyedBuilding()
    {
        destroyedBuilding = null;
    }

    public void RemoveBuilding()
    {
        // Clears the building state and destroys every child GameObject under the tile trigger.
        // Unity defers Object.Destroy to the end of the frame, so indexing the children while
        // destroying them still visits each one.
        building = null;
        buildingId = -1;
        buildingLevel = 0;
        buildingsBoost.Clear();

        for (int i = 0; i < Transform.childCount; i++)
        {
            Object.Destroy(Transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroys the building and spawns destroyed one if it's necessary.
    /// </summary>
    public void DestroyBuildings(bool _showDestroyed = true, int _attackReligion = -1)
    {
        // Id and level are captured before the building is destroyed, because the ruins marker
        // needs them.
        int _id = -1;
        int _level = 0;

        if (buildingId >= 0) 
        { 
            _id = buildingId; 
            _level = buildingLevel;
        }

        if (building != null) { building.Destroy(_showDestroyed); }
        buildingsBoost.Clear();

        // Ruins appear only after the map has begun and only for an existing building id, when the
        // caller asks for them or the tile has left a nonzero previous religion.
        if (ownerMap.HasBegun && _id >= 0)
        {
            if (_showDestroyed || (lastReligionId > 0 && currentStateData.religionId != lastReligionId))
            {
                DestroyedBuilding _destroyedBuilding = Object.Instantiate(BuildingsManager.Instance.destroyedBuildingReference) as DestroyedBuilding;
                _destroyedBuilding.transform.parent = Transform;
                _destroyedBuilding.transform.localPosition = Vector3.zero;
                _destroyedBuilding.transform.localRotation = Quaternion.LookRotation(Position + Transform.right);
                // The new owner is read from the future state, which holds this tick's result.
                _destroyedBuilding.Create(this, futureStateData.religionId, lastReligionId, _attackReligion, _id, _level);

                destroyedBuilding = _destroyedBuilding;
            }
        }
    }

    KeyValuePair<int, float> GetBestExpansion(Dictionary<int, float> _religions)
    {
        List<KeyValuePair<int, float>> _sortedReligions = _religions.ToList();

        _sortedReligions.Sort((_first, _second) =>
        {
            return _first.Value.CompareTo(_second.Value);
        });

        return _sortedReligions[_sortedReligions.Count - 1];
    }

    /// <summary>
    /// Switches data between current and future.
    /// </summary>
    public void SwitchState()
    {
        // Copies values, so the two TileData objects stay distinct for the next tick.
        currentStateData.SetData(futureStateData);
    }

    /// <summary>
    /// Checks if tile is nearby of strong
    /// points of its religion.
    /// </summary>
    public bool HasStrongNeighbours()
    {
        // Each same-religion neighbour scores 1, plus 1 more if its building gives strength at
        // influence level 0. Four points are enough, for example two such neighbours with strength
        // buildings.
        int _strongPoints = 0;

        for (int i = 0; i < neighbours.Count; i++)
        {
            if(neighbours[i].ReligionId == ReligionId)
            {
                _strongPoints++;

                if (neighbours[i].building != null && neighbours[i].building.GetBuildingInfluence(0).StrengthBoost > 0)
                {
                    _strongPoints++;
                }
            }            
        }

        return _strongPoints >= 4 ? true : false;
    }

    /// <summary>
    /// Gets the neighbours of the tile
    /// from the globe.
    /// </summary>
    public void AssignNeighbours()
    {
        // Rebuilt from scratch, and HexTile neighbours without a MapTile are logged and skipped.
        // Every MapTile must be constructed first, since the constructor sets the back-links.
        neighbours = new List<MapTile>();

        for (int i = 0; i < globeTile.nbHexes.Count; i++)
        {
            MapTile _map = globeTile.nbHexes[i].mapTile;
            if (_map == null)
            {
                Debug.LogError("Map tile [" + globeTile.id + "] has null neighbour!");
                continue;
            }
            neighbours.Add(_map);
        }

        SortNeighbours();
    }

    void SortNeighbours()
    {
        // Angles are measured from the direction to the first neighbour, which stays first, so at
        // least one neighbour is required.
        Vector3 _firstDirection = (neighbours[0].Position - Position);
        _firstDirection.Normalize();
        Dictionary<MapTile, float> _dictionary = new Dictionary<MapTile, float>();

        for (int i = 1; i < neighbours.Count; i++)
        {
            Vector3 _direction = (neighbours[i].Position - Position);
            _direction.Normalize();

            float _angle = Vector3.Angle(_direction, _firstDirection);
            Vector3 _cross = Vector3.Cross(_direction, _firstDirection);
            // Vector3.Angle only gives 0..180. The sign of the cross product against the tile
            // position, used as the surface normal, tells the side and extends the range to a full
            // 0..360 turn in one direction.
            if (Vector3.Dot(_cross, Position) < 0) { _angle = 360f - _angle; }

            _dictionary.Add(neighbours[i], _angle);
        }

        List<KeyValuePair<MapTile, float>> _sorted = _dictionary.ToList();

        _sorted.Sort((_first, _second) =>
        {
            return _first.Value.CompareTo(_second.Value);
        });

        // Keeps the reference neighbour and appends the rest in order of increasing angle.
        neighbours.RemoveRange(1, neighbours.Count - 1);
        for (int i = 0; i < _sorted.Count; i++)
        {
            neighbours.Add(_sorted[i].Key);
        }
    }

    /// <summary>
    /// Updates the visual of the tile to
    /// relevant visual of the game.
    /// </summary>
    public void UpdateVisual(MapVisual _visual)
    {
        globeTile.ChangeVisual(_visual, GetVisualStrength(_visual));
        currentVisual = _visual;
    }

    /// <summary>
    /// Sets the custom visual with strength.
    /// </summary>
    public void SetCustomVisual(MapVisual _visual, float _strength = -1f)
    {
        // -1 means use the strength for the map's current visual mode.
        if (_strength == -1f) { _strength = GetVisualStrength(ownerMap.CurrentVisual); }
        globeTile.ChangeVisual(_visual, _strength);
    }

    /// <summary>
    /// Sets the custom visual with custom color.
    /// </summary>
    public void SetCustomVisual(Color32 _color)
    {
        globeTile.ChangeVisual(_color);
    }

    /// <summary>
    /// Restores the current visual.
    /// </summary>
    public void RestoreVisual()
    {
        globeTile.RestoreVisual();
    }

    /// <summary>
    /// Checks if tile is a border tile of 
    /// the religion he has.
    /// </summary>
    public bool IsReligionEdge()
    {
        for (int i = 0; i < neighbours.Count; i++)
        {
            // Unpopulated neighbours of another religion don't make the tile an edge.
            if (neighbours[i].ReligionId != ReligionId && neighbours[i].Population.population > 0f) { return true; }            
        }
        return false;
    }

    /// <summary>
    /// Returns the neighbours of the tile.
    /// </summary>
    public List<MapTile> GetNeighbours()
    {
        return neighbours;
    }

    /// <summary>
    /// Checks if given tile is neighbour of current one.
    /// </summary>
    public bool IsNeighbourOf(MapTile _tile)
    {
        for (int i = 0; i < neighbours.Count; i++)
        {
            if (_tile == neighbours[i]) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Fills the tile with water and raises its elevation.
    /// </summary>
    public void WaterFill(int _waterStrength)
    {
        globeTile.WaterFill(_waterStrength);
    }

    /// <summary>
    /// Returns TRUE if this tile is water.
    /// </summary>
    public bool IsWater() { return globeTile.terrainType == TerrainType.WATER ? true : false; }

    public void SpreadReligion(int _strength)
    {
        List<MapTile> _tiles = new List<MapTile>();
        // The walk starts at this tile itself, with the remaining strength and the maximum
        // strength equal.
        SpreadReligion(ref _strength, this, ref _tiles, _strength);
    }

    void CalculateGold(ReligionsManager _religions)
    {
        Player masterPlayer = _religions.GetPlayer(ReligionId);
        // Income base is wealth times population relative to the map average. Example: wealth 0.5,
        // population 0.4 and average 0.2 give 1.0, and an income building turns that into 10 +
        // 1.0/5 = 10.2.
        float _takings = Population.wealth * (Population.population / WorldMap.averagePopulation);

        if (buildingsBoost.GetIncome() > 0) { _takings = 10 + (_takings / 5); }

        // Strength without this tick's local boosts, falling back to full strength if that isn't
        // positive.
        float _localStrengthNow = ReligionStrength - localBoost;
        if (_localStrengthNow <= 0) { _localStrengthNow = ReligionStrength; }

        // CPU players' gold is further scaled by their GoldCalcRatio, and otherwise the formula is
        // the same.
        if(masterPlayer.type == Player.cpuPlayer)
        {
            deltaGoldVal = _takings * (incomeRate + buildingsBoost.GetIncome() * 50) * ((_religions.GetReligionTribute(ReligionId) / 5) + 0.01f) * _localStrengthNow * 2.5f;
            deltaGoldVal = deltaGoldVal * masterPlayer.GoldCalcRatio;
        }
        else
        {
            deltaGoldVal = _takings * (incomeRate + buildingsBoost.GetIncome() * 50) * ((_religions.GetReligionTribute(ReligionId) / 5) + 0.01f) * _localStrengthNow * 2.5f;
            deltaGoldVal = deltaGoldVal * 1f;
        }

        _religions.AddReligionGold(ReligionId, deltaGoldVal);
    }


    /// <summary>
    /// Depth-first copy of this tile's religion. _strength is passed by ref, so every branch draws
    /// on one shared counter rather than a radius. The tile that brings it to zero stops its own
    /// recursion, but loops already running above still visit their remaining neighbours, whose
    /// ratios of zero or less clamp up to 0.2. Example: strength 3 with ReligionStrength 1 gives 1,
    /// then 0.67, then 0.33.
    /// </summary>
    void SpreadReligion(ref int _strength, MapTile _tile, ref List<MapTile> _tilesVisited, int _strengthMax)
    {
        _tile.ReligionId = ReligionId;
        _tile.ReligionStrength = Mathf.Clamp((ReligionStrength * _strength / _strengthMax), 0.2f, 1f);
        _tile.LocalReligionStrength = LocalReligionStrength;
        _tile.ExpansionStrength = ExpansionStrength;

        _tilesVisited.Add(_tile);

        _strength = _strength - 1;
        if (_strength <= 0)
        {
            return;
        }
        
        for (int i = 0; i < _tile.neighbours.Count; i++)
        {
            // Water tiles are never converted or walked through.
            if (!_tilesVisited.Contains(_tile.neighbours[i]) && !_tile.neighbours[i].IsWater())
                SpreadReligion(ref _strength, _tile.neighbours[i], ref _tilesVisited, _strengthMax);
        }
    }

    float GetVisualStrength(MapVisual _visual)
    {
        if (_visual == MapVisual.DEFAULT) 
        {
            return 1f; 
        }
        else if (_visual == MapVisual.POPULATION) 
        { 
            return Population.Calculate(); 
        }
        else if (_visual == MapVisual.RELIGION) 
        { 
            // The religion view uses half of the strength value.
            return ReligionStrength * 0.5f; 
        }
        else if (_visual == MapVisual.EDUCATION) 
        { 
            return Population.education; 
        }
        else if (_visual == MapVisual.NATURAL_GOODS) 
        { 
            return Population.naturalGoods; 
        }
        else if (_visual == MapVisual.WEALTH) 
        { 
            return Population.wealth; 
        }
        return 1f;
    }

    public List<Vector3> GetBoundsVertices()
    {
        return globeTile.GetBoundsVertices();
    }

    public Params getParams()
    {
        // One Params per tile, created on first use and overwritten on each call, so a caller
        // holding an earlier result sees it change. Each call also raises its sumCnt.
        if(tileParams == null)
        {
            tileParams = new Params();
        }
        //So that we don't depend on maktile
        tileParams.init(ReligionStrength, ExpansionStrength, deltaGold);
        return tileParams;
    }
}

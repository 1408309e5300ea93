/*
 * Keeps one religion's economy and territory: gold, god tokens, scaled stat values, taken tiles
 * and buildings. Gold and tokens come in as fractional amounts through AddGold and AddTokens.
 * UpdateGold and UpdateTokens then move the whole units into the integer totals and keep the
 * remainder. Setting Gold raises OnGoldChanged. Save and Load store all values as one PlayerPrefs
 * string keyed by Id, and religions with an Id above 0 also save and load their TreeData, which
 * must be assigned first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Religion
{
    #region Fields

    public event Action<int> OnGoldChanged;

    float globalExpansion;

    ReligionData data = new ReligionData();

    int id;
    int gold;
    float goldMultiplier = 1f;
    
    /// <summary>
    /// Gold that has been earned but is still below one whole unit, so it has not yet been added to
    /// gold.
    /// </summary>
    float tempGold;
    int tokens;
    float tempTokens;
    Player player;
    TreeData treeData;
    /// <summary>
    /// Counts the UpdateTokens calls that credited tokens. It is not the number of tokens.
    /// </summary>
    float totalGT = 0;

    HashSet<MapTile> takenTiles = new HashSet<MapTile>();
    HashSet<BuildingModel> buildings = new HashSet<BuildingModel>();
    #endregion

    #region Constructors
    public Religion(int _id)
    {
        id = _id;
        Strength = 0f;
        Knowledge = 0f;
        Tribute = 0f;
        Happiness = 0f;
        // Tokens start at 0.95, so the first 0.05 added crosses 1 and yields a token on the next
        // UpdateTokens.
        tempTokens = 0.95f;
        GlobalExpansion = 0f;
        gold = 0;
        tokens = 0;
    }
    #endregion

    #region Properties
    public TreeData TreeData
    {
        get { return treeData; }
        set { treeData = value; }
    }

    public float Strength
    {
        get { return data.strength; }
        // The stat setters store a scaled value and the getters return the stored value, so
        // reading back gives a different number: setting Strength to 1 reads back 0.3. Load writes
        // the fields directly, bypassing the scaling.
        set { data.strength = (value * 0.3f); }
    }

    public float Publicity
    {
        get { return data.publicity; }
        set { data.publicity = (value * 0.4f); }
    }

    public float Knowledge
    {
        get { return data.knowledge; }
        set { data.knowledge = (value * 0.2f); }
    }

    public float Tribute
    {
        get { return data.tribute; }
        set { data.tribute = (value * 0.15f); }
    }

    public float GlobalExpansion
    {
        get { return globalExpansion; }
        set { globalExpansion = (value * 0.4f); }
    }

    public float Happiness
    {
        get { return data.happiness; }
        set { data.happiness = (value * 0.4f); }
    }

    public int Gold
    {
        get { return gold; }
        set 
        { 
            gold = value;
            NotifyGoldChanged();
        }
    }

    public float GoldMultiplier
    {
        get { return goldMultiplier; }
        set { goldMultiplier = value; }
    }
    
    public int GodTokens
    {
        get { return tokens; }
        set { tokens = value; }
    }

    public Player Player
    {
        get { return player; }
        set { player = value; }
    }

    /// <summary>
    /// Returns the live set, so callers that change it change this religion's territory.
    /// </summary>
    public HashSet<MapTile> TakenTiles
    {
        get { return takenTiles; }
    }

    public List<BuildingModel> Buildings
    {
        // Each call returns a new list, so changing the list does not touch the stored set.
        get { return new List<BuildingModel>(buildings); }
    }

    public int Id
    {
        get{ return id;}
    }
    #endregion

    #region Methods

    public void AddBuilding(BuildingModel _model)
    {
        if (buildings.Contains(_model))
        {
            return;
        }

        buildings.Add(_model);
    }

    public void RemoveBuilding(BuildingModel _model)
    {
        if (buildings.Contains(_model))
        {
            buildings.Remove(_model);
        }
    }

    public void AddTile(MapTile _tile)
    {
        if (takenTiles.Contains(_tile))
        {
            return;
        }

        takenTiles.Add(_tile);
    }

    public float CalculateReligionStrength()
    {
        float str = 0f;
        // Each tile counts as 1 plus its ReligionStrength. For example, tiles with 0.5 and 0 give
        // 2.5, and no tiles give 0.
        foreach (MapTile tile in takenTiles)
        {
            str += (1f + tile.ReligionStrength); 
        }
        return str;
    }

    public void RemoveTile(MapTile _tile)
    {
        if (takenTiles.Contains(_tile))
        {
            takenTiles.Remove(_tile);
        }
    }

    public void UpdateGold()
    {
        if (tempGold >= 1f)
        {
            // For example, tempGold of 2.7 adds 2 gold through the Gold setter, which raises
            // OnGoldChanged, and keeps 0.7.
            int goldToAdd = Mathf.FloorToInt(tempGold);
            tempGold -= goldToAdd;
            Gold += goldToAdd;
        }
    }

    public void UpdateTokens()
    {
        // A religion with id 0 never turns pending tokens into GodTokens.
        if (id > 0 && tempTokens >= 1f)
        {
            int toAdd = Mathf.FloorToInt(tempTokens);
            if (toAdd >= 1)
            {
                totalGT++;
            }
            tempTokens -= toAdd; 
            
            GodTokens += (toAdd);
        }
    }

    public void AddGold(float  _goldAmount)
    {
        // The multiplier is applied as gold is earned, so 10 gold with a multiplier of 1.5 adds 15
        // pending gold.
        tempGold += _goldAmount * goldMultiplier;
    }

    public void AddTokens(float _tokens)
    {
        tempTokens += _tokens;
    }

    public void SetParameters(ReligionData _data)
    {
        data = _data;
    }
    
    public void Save()
    {
        // The order of values here must match the indices Load parses: strength 0, expansion 1,
        // gold 2 and so on up to player type 9 and publicity 10. Stats are saved as stored,
        // already scaled.
        PlayerPrefs.SetString(string.Format("RELIGION_{0}", Id),
            SaveHelper.BuildStringData(Strength, GlobalExpansion, Gold, Knowledge, Tribute, Happiness, GodTokens, tempGold, tempTokens, player.type, Publicity));

        if (id > 0)
        {
            treeData.Save();
        }
    }
    
    public void Load()
    {
        // This local array hides the data field, which is why the stat lines below use this.data.
        string[] data = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("RELIGION_{0}", Id)));

        this.data.strength = float.Parse(data[0]);
        globalExpansion = float.Parse(data[1]);

        Gold            = int.Parse(data[2]);
        this.data.knowledge = float.Parse(data[3]);
        this.data.tribute = float.Parse(data[4]);
        this.data.happiness = float.Parse(data[5]);
        GodTokens       = int.Parse(data[6]);
        tempGold        = float.Parse(data[7]);
        tempTokens      = float.Parse(data[8]);
        // The Player is rebuilt from the saved type and bound to this religion. It is set before
        // treeData.Load, which looks the religion up by its Player.
        player          = Player.instantiate(int.Parse(data[9]), this);
        this.data.publicity = float.Parse(data[10]);

        if (id > 0)
        {
            treeData.Load();
        }
    }

    private void NotifyGoldChanged()
    {
        if (OnGoldChanged != null)
        {
            OnGoldChanged(Gold);
        }
    }
    #endregion
}

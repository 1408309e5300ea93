/*
 * Owns one Religion per player type, kept in a list so that a religion's id is its list index. The
 * constructor gives religions from index 1 upward starting strength, expansion and gold, and from
 * index 2 upward also a god token and a difficulty gold multiplier. UpdateReligions credits
 * pending gold and tokens on each call. Most other methods forward by id to the matching Religion.
 * Save and Load store the count and each religion, rebuilding tree data for indices above 0 before
 * loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReligionsManager
{
    #region Fields
    /// <summary>
    /// The starting gold given to every religion except index 0.
    /// </summary>
    static int initialGold = 110;
    int religionsCount;    
    List<Religion> religions = new List<Religion>();
    #endregion

    #region Properties
    public int ReligionsCount
    {
        get { return religionsCount; }
        private set { religionsCount = value; }
    }
    #endregion

    #region Constructors
    public ReligionsManager(List<int> _playerTypes)
    {
         ReligionsCount = _playerTypes.Count;
        for (int i = 0; i < _playerTypes.Count; i++)
        {
            religions.Add(new Religion(i));
            if (i > 0)
            {
                // Both values are stored scaled by the Religion setters: strength becomes 0.003
                // and expansion 0.004.
                religions[i].Strength = 0.01f;
                religions[i].GlobalExpansion = 0.01f;
                religions[i].Gold = initialGold;
                if (i > 1)
                {
                    religions[i].GodTokens = 1;
                    // The multiplier lookup uses i - 2, so religion 2 reads the first difficulty
                    // entry.
                    religions[i].GoldMultiplier = GameManager.Instance.DifficultySettings.GetPlayerGoldMultiplier(i - 2);
                   
                }
            }

            religions[i].Player = Player.instantiate(_playerTypes[i], religions[i]);
        }
    }
    #endregion

    #region Methods

    public void CreateTreeData(TreeViewController _treeView)
    {
        // Starts at 1, so religion 0 never gets TreeData. Religion.Save and Load also skip its
        // tree.
        for (int i = 1; i < religions.Count; i++)
        {
            religions[i].TreeData = _treeView.GenerateTreeData();
            religions[i].TreeData.SetReligion(religions[i]);
        }
    }
    #endregion

    #region Save/Load 

    public void Save()
    {
        PlayerPrefs.SetInt("RELIGIONS", religionsCount);
        
        for (int i = 0; i < religions.Count; i++)
        {
            religions[i].Save();
        }
    }

    public void Load(TreeViewController _treeView)
    {
        religions.Clear();

        religionsCount = PlayerPrefs.GetInt("RELIGIONS");
        for (int i = 0; i < religionsCount; i++)
        {
            religions.Add(new Religion(i));

            if (i > 0)
            {
                // Tree data has to exist before Religion.Load runs, because Load calls
                // treeData.Load for ids above 0.
                religions[religions.Count - 1].TreeData = _treeView.GenerateTreeData();
                religions[religions.Count - 1].TreeData.SetReligion(religions[religions.Count - 1]);
            }

            religions[religions.Count - 1].Load();
        }
    }   
    #endregion

    public void UpdateReligions()
    {
        for (int i = 0; i < religions.Count; i++)
        {
            religions[i].UpdateGold();

            // Indices above 1 get 0.075 tokens per call. Starting from 0.95, the first call
            // reaches 1.025 and yields a token, and later tokens come about every 13 calls.
            if (i > 1)
            {
                AddReligionGodTokens(i, 0.075f);
            }
            religions[i].UpdateTokens();

        }
    }
    #region Religion Getters And Setters

    public float CalculateReligionStrength(int _id)
    {
        return religions[_id].CalculateReligionStrength();
    }

    public void AddReligionTile(int _id, MapTile _tile)
    {
        religions[_id].AddTile(_tile);
    }

    public void RemoveReligionTile(int _id, MapTile _tile)
    {
        religions[_id].RemoveTile(_tile);
    }

    public int GetReligionTilesCount(int _id)
    {
        return religions[_id].TakenTiles.Count;
    }

    public bool OtherReligionsDestroyed()
    {
        // Indices 0 and 1 are skipped. The result is true when no religion from index 2 upward
        // holds a tile, and also when there are no such religions.
        for (int i = 2; i < religions.Count; i++)
        {
            if (religions[i].TakenTiles.Count > 0)
            {
                return false;
            }
        }

        return true;
    }

    public void AddReligionBuilding(int _id, BuildingModel _model)
    {
        religions[_id].AddBuilding(_model);
    }

    public void RemoveReligionBuilding(int _id, BuildingModel _model)
    {
        religions[_id].RemoveBuilding(_model);
    }

    public void AddReligionGold(int _id, float _gold)
    {
        religions[_id].AddGold(_gold);
    }

    public void AddReligionGodTokens(int _id, float _tokens)
    {
        religions[_id].AddTokens(_tokens);
    }

    public void RemoveReligionGodTokens(int _id, int _tokens)
    {
        // Subtracts the given count directly from GodTokens without using the pending fraction.
        religions[_id].GodTokens -= _tokens;
    }

    public bool HasReligionEnoughGold(int _id, int _goldRequired)
    {

        if (religions[_id].Gold >= _goldRequired)
        {
            return true;
        }
        return false;
    }

    public void RemoveReligionGold(int _id, int gold)
    {
        // The gold is deducted through the Gold setter, so OnGoldChanged fires.
        religions[_id].Gold -= gold;
    }

    public int GetReligionGold(int _id)
    {
        return religions[_id].Gold;
    }

    public int GetReligionTokens(int _id)
    {
        return religions[_id].GodTokens;
    }

    public float GetReligionStrength(int _id)
    {
        return religions[_id].Strength;
    }

    public float GetReligionPublicity(int _id)
    {
        return religions[_id].Publicity;
    }

    public float GetReligionKnowledge(int _id)
    {
        return religions[_id].Knowledge;
    }

    public float GetReligionTribute(int _id)
    {
        return religions[_id].Tribute;
    }

    public float GetReligionHappiness(int _id)
    {
        return religions[_id].Happiness;
    }

    public float GetReligionExpansion(int _id)
    {
        return religions[_id].GlobalExpansion;
    }

    public HashSet<MapTile> GetReligionTiles(int _id)
    {
        return religions[_id].TakenTiles;
    }

    public Player GetPlayer(int _id)
    {
        return religions[_id].Player;
    }

    public void SetReligionDataForTree(int _id)
    {
        religions[_id].TreeData.SetForTree();
    }

    public ReligionData GetRefreshedReligionTreeData(int _id)
    {
        // Adds up the root and owned tree items again on each call, without changing the religion.
        return religions[_id].TreeData.GetUpdatedReligionsData();
        
    }

    public void SetReligionProperties(Player player, ReligionData _data)
    {
        // Matches by Player reference and sets only the first match. If no religion matches,
        // nothing changes.
        for (int i = 0; i < religions.Count; i++)
        {
            if (religions[i].Player == player)
            {
                religions[i].SetParameters(_data);
                break;
            }
        }
    }

    public void SetReligionProperties(int _id, ReligionData _data)
    {
        religions[_id].SetParameters(_data);
    }
    #endregion

}

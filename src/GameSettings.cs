using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game Settings
/// Defines the behaviour and details of a game
/// </summary>
public class GameSettings
{
    private float[] playersDifficultyLevels;

    private int mapSize = 1;
    private int cpuPlayers = 2;
    
    public GameSettings(GameSettings _other)
    {
        this.mapSize = _other.mapSize;
        this.cpuPlayers = _other.cpuPlayers;

        this.playersDifficultyLevels = new float[3];
        for (int i=0; i<this.playersDifficultyLevels.Length; i++)
        {
            this.playersDifficultyLevels[i] = _other.playersDifficultyLevels[i];
        }
    }

    public GameSettings()
    {
        this.mapSize = 1;
        this.cpuPlayers = 2;

        this.playersDifficultyLevels = new float[3];
        this.playersDifficultyLevels[0] = 0.66f;
        this.playersDifficultyLevels[1] = 0.66f;
        this.playersDifficultyLevels[2] = 1f;
    }

    /// <summary>
    /// The size of the map
    /// </summary>
    /// <value>The map size.</value>
    public int MapSize { get { return this.mapSize; } set { this.mapSize = value; } }    

    /// <summary>
    /// The number of CPU players
    /// </summary>
    /// <value>The CP.</value>
    public int CPUPlayers { get { return this.cpuPlayers; } set { this.cpuPlayers = value; } }

    /// <summary>
    /// The difficulty of the current player (usually player 2)
    /// </summary>
    /// <param name="_id">The ID of the player, keeping in mind player 0 is the user, player 1 the other human or another CPU</param>
    /// <returns>The gold multiplier on a scale from 1 to inf</returns>
    public float GetPlayerGoldMultiplier(int _id) 
    {
        float _extraDiff = (((1f + ((this.playersDifficultyLevels[_id] - 0.33f) * 1.43f)) * 2f) - 1f - 1.5f) / 2.5f;
        return (((1f + ((this.playersDifficultyLevels[_id] - 0.33f) * 1.43f)) * 2f) - 1f) + _extraDiff;    
    }
   
    /// <summary>
    /// Sets the player difficulty level.
    /// </summary>
    /// <param name="_id">The identifier.</param>
    /// <param name="_diff">Diff.</param>
    public void SetPlayerDifficultyLevel(int _id, float _diff)
    {
        this.playersDifficultyLevels[_id] = _diff;
    }

    /// <summary>
    /// Retrieves the difficulty level.
    /// </summary>
    /// <returns>The player difficulty level.</returns>
    public float GetPlayerDifficultyLevel(int _id)
    {
        return this.playersDifficultyLevels[_id];
    }

    /// <summary>
    /// Gets the player difficulty level normalized.
    /// </summary>
    /// <returns>The player difficulty level normalized.</returns>
    /// <param name="_id">Identifier.</param>
    public float GetPlayerDifficultyLevelNormalized(int _id)
    {
        return Mathf.Clamp01((this.playersDifficultyLevels[_id] - 0.33f) * 1.5f);
    }

    /// <summary>
    /// Gets the player diff levels normalized.
    /// </summary>
    /// <returns>The player diff levels normalized.</returns>
    public List<float> GetPlayerDiffLevelsNormalized()
    {
        List<float> _list = new List<float>();
        for(int i=0; i<this.cpuPlayers; i++)
        {
            _list.Add(this.GetPlayerDifficultyLevelNormalized(i));
        }

        return _list;
    }

    /// <summary>
    /// Gets to next map size size.
    /// </summary>
    public void NextMapSize()
    {
        this.MapSize = (this.MapSize + 1) % 2;
    }

    /// <summary>
    /// Moves to the next cpu player count.
    /// Hot-swaps position between 1-3
    /// </summary>
    public void NextCpuPlayers()
    {
        this.CPUPlayers = (this.CPUPlayers + 1) % 4;
        if (this.CPUPlayers == 0)
        {
            this.CPUPlayers = 1;
        }
    }

    /// <summary>
    /// Saves the settings.
    /// </summary>
    public void Save()
    {
        string data = SaveHelper.BuildStringData(this.mapSize,
                                                 this.cpuPlayers,
                                                 this.playersDifficultyLevels[0],
                                                 this.playersDifficultyLevels[1],
                                                 this.playersDifficultyLevels[2]);
        PlayerPrefs.SetString("DIFFICULTY_SETTINGS", data);
    }

    /// <summary>
    /// Loads the settings.
    /// </summary>
    public void Load()
    {
        string[] datas = SaveHelper.ExtractStringData(PlayerPrefs.GetString("DIFFICULTY_SETTINGS"));
        this.MapSize = int.Parse(datas[0]);
        this.CPUPlayers = int.Parse(datas[1]);
        this.playersDifficultyLevels[0] = float.Parse(datas[2]);
        this.playersDifficultyLevels[1] = float.Parse(datas[3]);
        this.playersDifficultyLevels[2] = float.Parse(datas[4]);
    }

    /// <summary>
    /// Gets the name of the map size.
    /// </summary>
    /// <returns>The map size name.</returns>
    public string GetMapSizeName()
    {
        switch (this.mapSize)
        {
            case 0:
                return "Small";

            case 1:
                return "Large";

            default:
                return "Invalid";
        }
    }

    /// <summary>
    /// Sets the CPU difficulty levels.
    /// </summary>
    public void SetCPUDifficultyLevels(DifficultyLevel difficultyLevel)
    {
        if (difficultyLevel == DifficultyLevel.EASY)
        {
            this.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_1, 0.33f);
            this.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_2, 0.33f);
            this.SetPlayerDifficultyLevel((int)PlayerIndex.CPU, 0.33f);
        }
        else if (difficultyLevel == DifficultyLevel.NORMAL)
        {
            this.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_1, 0.66f);
            this.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_2, 0.66f);
            this.SetPlayerDifficultyLevel((int)PlayerIndex.CPU, 0.66f);
        }
        else
        {
            this.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_1, 0.66f);
            this.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_2, 0.66f);
            this.SetPlayerDifficultyLevel((int)PlayerIndex.CPU, 1f);
        }
    }
}

/*
 * Tracks tile and god-token counters for the current game and persists them as one PlayerPrefs
 * string. It also derives a final score from the difficulty settings and a day count. Load and
 * Save must agree on the order of the four fields.
 */
using UnityEngine;

/// <summary>
/// Keeps the game score details
/// </summary>
public class GameScore
{
    private static string SAVE_KEY = "GAME_SCORE";
    
    private int takenOverTiles;
    public int TakenOverTiles
    {
        get
        {
            return this.takenOverTiles;
        }
        set
        {
            this.takenOverTiles = value;
        }
    }

    private int lostTiles;
    public int LostTiles
    {
        get
        {
            return this.lostTiles;
        }
        set
        {
            this.lostTiles = value;
        }
    }

    private int destroyedTiles;
    public int DestroyedTiles
    {
        get
        {
            return this.destroyedTiles;
        }
        set
        {
            this.destroyedTiles = value;
        }
    }

    private int godTokensUsed;
    public int GodTokensUsed
    {
        get
        {
            return this.godTokensUsed;
        }
        set
        {
            this.godTokensUsed = value;
        }
    }

    private int finalScore;
    public int FinalScore { get { return this.finalScore; } }

    /// <summary>
    /// 10 is what CalculateFinalScore gives when the combined level is 0.
    /// </summary>
    private int finalDifficulty = 10;
    public int FinalDifficulty { get { return this.finalDifficulty; } }

    public void Reset()
    {
        // Only the four counters are cleared; the final score and difficulty keep their last
        // values.
        this.takenOverTiles = 0;
        this.lostTiles = 0;
        this.destroyedTiles = 0;
        this.godTokensUsed = 0;
    }

    public void Load()
    {
        if (!PlayerPrefs.HasKey(SAVE_KEY))
        {
            return;
        }

        // Expects the four values in the same order Save writes them.
        string[] _details = SaveHelper.ExtractStringData(PlayerPrefs.GetString(SAVE_KEY));
        this.takenOverTiles = int.Parse(_details[0]);
        this.lostTiles = int.Parse(_details[1]);
        this.destroyedTiles = int.Parse(_details[2]);
        this.godTokensUsed = int.Parse(_details[3]);

        Debug.Log(string.Format("LOAD Taken: {0} Lost: {1} Destroyed: {2} GodTokens: {3}",
            takenOverTiles, lostTiles, destroyedTiles, godTokensUsed));
    }

    public void Save()
    {
        PlayerPrefs.SetString(SAVE_KEY,
            SaveHelper.BuildStringData(takenOverTiles, lostTiles, destroyedTiles, godTokensUsed));

        Debug.Log(string.Format("SAVE Taken: {0} Lost: {1} Destroyed: {2} GodTokens: {3}",
            takenOverTiles, lostTiles, destroyedTiles, godTokensUsed));
    }

    /// <summary>
    /// Calculates the final score.
    /// </summary>
    /// <param name="_day">Day.</param>
    public void CalculateFinalScore(int _day)
    {
        GameSettings _diffSet = GameManager.Instance.DifficultySettings;

        // Small maps (MapSize 0) start the sum at 0.5 and other maps at 1. Each CPU level is added
        // and the sum is divided by 4.
        float _diffLevel = (_diffSet.MapSize == 0) ? 0.5f : 1f;
        for (int i = 0; i < _diffSet.CPUPlayers; i++)
        {
            _diffLevel += _diffSet.GetPlayerDifficultyLevel(i);
        }

        _diffLevel /= 4f;

        // Mathf.Lerp clamps, so a combined level of 0 gives 10 and 1 or more gives 1. Example: on
        // a large map with two CPUs at 0.66, (1 + 1.32) / 4 = 0.58, Lerp gives 4.78, truncated to
        // 4, and day 20 scores 80.
        int _difficulty = (int)Mathf.Lerp(10, 1, _diffLevel);
        this.finalScore = _difficulty * _day;
        this.finalDifficulty = _difficulty;

        Debug.Log("FinalDiff: " + _difficulty + " Score: " + this.finalScore);
    }

    public override string ToString()
    {
        return string.Format("Taken: {0} Lost: {1} Destroyed: {2} GodTokens: {3}",
            takenOverTiles, lostTiles, destroyedTiles, godTokensUsed);
    }
}

/*
 * Controller for computer players. Initialize also reads the difficulty for religion Id minus 2
 * and builds the TacticalAI, which Destroy later releases.
 */
using UnityEngine;

public class CpuController : AController
{

    TacticalAI tactics;
    float difficultyLevel =1.0f;
    public CpuController() : base()
    {
     }
    public float DifficultyLevel
    {
        get { return difficultyLevel; }
        set { difficultyLevel = value; }
    }

    public override void Initialize(Religion _religion, Player _player)
    {
        base.Initialize(_religion, _player);
        this.DifficultyLevel = GameManager.Instance.DifficultySettings.GetPlayerDifficultyLevel( _religion.Id-2);
		tactics = new TacticalAI ( this);
     }
	
	public override void Destroy ()
	{

	
		tactics.Destroy();
	}
		
	public float GetNormalizedDiffLevel(){
		// Maps difficulty linearly: 0.33 gives 0, and 1.0 gives (1.0 - 0.33) * 1.5, about 1.0.
		return  (difficultyLevel- 0.33f) *1.5f;


		
	}
}

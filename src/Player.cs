/*
 * Holds one participant's type, religion, controller and turn counter. The constructor gets the
 * controller from PlayerControlFactory, and Initialize binds that controller to this player.
 * UpdateTurn lets the controller advance the turn, or advances it directly when there is no
 * controller. Sync reads the counter to decide whether everyone has finished a turn.
 */
using UnityEngine;

public class Player
{
	public const int agnosticPlayer = 0;
	public const int localPlayer = 1;
	public const int cpuPlayer = 2;
	public const int remotePlayer = 3;

	private float difficultyLevel;
	private float goldCalcRatio;
	public  const float GOLD_CALC_MAX_RATIO = 2.0f;

    public int type;
    
    Religion religion;
    AController controller;
    
    int currentTurn;

    public Player(int type, Religion _religion)
    {

        this.type = type;
        religion = _religion;

        controller = PlayerControlFactory.CreatePlayer(type);
    }

    
    public static Player instantiate(int type, Religion _religion){

        Player player = new Player(type, _religion);

        GameManager.Instance.CurrentGame.PlayersManager.AddPlayer(player);

        return player;

    }

    public int CurrentTurn
    {
        get { return currentTurn; }
    }
    
    public AController Controller
    {
        get { return controller; }
    }


	public Religion Religion
	{
		get { return religion; }
	}

	public float DifficultyLevel {
		get { return difficultyLevel;}
	}

	/// <summary>
	/// Computed on first read and cached while non-zero. The ratio is difficulty times 2 with a
	/// floor of 1: 0.75 gives 1.5, 0.3 gives 0.6 and becomes 1.0, and 0 also ends at 1.0 through
	/// the first branch and the floor.
	/// </summary>
	public float GoldCalcRatio{
		get{
			if(goldCalcRatio==0){
				difficultyLevel = GameManager.Instance.DifficultySettings.GetPlayerDifficultyLevel( religion.Id-2);
				float ratio ;
				if(difficultyLevel==0){
					ratio = 0.33f*difficultyLevel;
				}else{
					ratio = GOLD_CALC_MAX_RATIO*difficultyLevel;
				}
				if(ratio<1.0f)
					ratio = 1.0f;
				goldCalcRatio  = ratio;
			}
				  
		return goldCalcRatio;
		}


	}

    public void Initialize()
    {
        if (controller != null)
		{
            controller.Initialize(religion, this);
			// Clears the cache so the next read recomputes it; players without a controller keep
			// their old value.
			goldCalcRatio=0;
        }
    }

    public bool IsLocal()
    {
        // True for every type except remote, CPU and agnostic players included.
        return type == Player.remotePlayer ? false : true;
    }

    public bool PlayerFinishedTurn(int _turn)
    {
        // Turn _turn counts as finished once the counter has reached it, so a counter of 3 marks
        // turns 0 to 3 as done.
        return _turn <= currentTurn ? true : false;
    }


    public void UpdateTurn()
    {
        if (controller != null)
        {
            controller.TurnUpdate();
        }
        else
        {
            NextTurn();
        }
    }
    
    public void NextTurn()
    {
        currentTurn++;
    }

	public void DisposePlayer(){
		if(controller != null){
			controller.Destroy();
		}
		religion = null;
		controller = null;
		currentTurn = 0;
	}
}

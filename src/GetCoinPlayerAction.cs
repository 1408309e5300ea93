/*
 * Takes a coin and credits the given cost to the player's religion. The coin is cleared after
 * Take, so processing twice takes it only once. Players without a controller take the coin but get
 * no gold.
 */
using UnityEngine;

public class GetCoinPlayerAction : PlayerAction
{
    private Player player;
    private Coin coin;
    private int cost;
    public GetCoinPlayerAction(Player _player,Coin _coin,int _cost)
    {
        player = _player;
		coin = _coin;
		cost =_cost;
    } 

    public override bool process()
    {


        if(coin!=null)
		{

           coin.Take() ;
            
			coin = null;
		}


		if(player.Controller==null){
			return true;
		}

		GameManager.Instance.ReligionsManager.AddReligionGold(player.Controller.Religion.Id,cost);
        return true;
    }
}

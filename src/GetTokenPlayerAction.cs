/*
 * Takes the token, if one is given, and adds one god token to the player's religion. The player
 * must have a controller, because the religion is read through it.
 */
using UnityEngine;

public class GetTokenPlayerAction : PlayerAction
{
    private Player player;
    private GodToken token;
    public GetTokenPlayerAction(Player _player, GodToken _token)
    {
        player = _player;
		token = _token;
    } 

    public override bool process()
    {


        if(token!=null)
		{
            token.Take() ;
            
			token = null;
		}
	
		GameManager.Instance.ReligionsManager.AddReligionGodTokens(player.Controller.Religion.Id, 1) ;
        return true;
    }
}

/*
 * Maps a player type constant from Player to a new controller. Agnostic and unknown types both
 * yield null. Such players have no controller, and Player.UpdateTurn then advances their turn
 * directly.
 */
using UnityEngine;

public class PlayerControlFactory {


    public PlayerControlFactory()
    {
    
    }

    public static AController CreatePlayer(int _type)
    {
        switch (_type)
        {
            case (Player.agnosticPlayer):
                return null;
            case (Player.cpuPlayer):
                return new CpuController();
            case (Player.localPlayer):
                return new LocalController();
            case (Player.remotePlayer):
                return new RemoteController();


        }
        return null;
    }
}

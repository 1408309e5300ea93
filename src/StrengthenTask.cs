/*
 * Holds a religion's border tiles and full tile set; ProcessTask takes no action and always
 * returns true.
 */
using UnityEngine;
using System.Collections.Generic;


public class StrengthenTask: AITask{
    public HashSet<MapTile> religionBoarders;
    public HashSet<MapTile> religionTiles;
    public StrengthenTask(AController controller):base(controller) {

    }

    public override bool ProcessTask()
    {

        return true;
    }
}

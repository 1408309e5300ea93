/*
 * Holds a list of expandable border sets; ProcessTask queues nothing and always returns true.
 */
using UnityEngine;
using System.Collections.Generic;
public class ExpandTask: AITask{
    public List<HashSet<MapTile>> expandableReligionBoarders;
    public ExpandTask(AController controller):base(controller) {

    }

    public override bool ProcessTask()
    {

        return true;
    }
}

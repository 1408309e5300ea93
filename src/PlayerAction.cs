/*
 * Base for queued turn actions; process runs when a turn resolves, and the default does nothing.
 */
using UnityEngine;

public class PlayerAction
{
    public PlayerAction()
    {
      
    }

    public virtual bool process()
    {
        
        return true;
    }
}

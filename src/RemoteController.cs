/*
 * Controller for a player on another machine; it adds nothing to the base behavior.
 */
using UnityEngine;

public class RemoteController : AController
{
    public RemoteController() : base()
    {
        
    }
}

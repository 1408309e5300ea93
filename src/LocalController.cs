/*
 * Controller for the player on this device; it adds nothing to the base behavior.
 */
using UnityEngine;

public class LocalController : AController
{


    public LocalController() : base()
    {

    }
}

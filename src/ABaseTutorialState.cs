/*
 * Base for tutorial steps run by a TutorialStateMachine. Subclasses implement Begin and End. By
 * default a tile click returns false and a GUI click returns true.
 */
using UnityEngine;

public abstract class ABaseTutorialState : MonoBehaviour 
{
    #region Fields
    [SerializeField] protected ABaseTutorialState nextState;
    protected TutorialStateMachine stateMachine;
    #endregion

    public abstract void Begin(TutorialStateMachine _stateMachine);

    public abstract void End();

    public virtual void UpdateState()
    {

    }
    public virtual bool ProcessTile(MapTile _tile)
    {

        return false;
    }

    public virtual bool ProcessGUI(GameObject _gui)
    { 
        return true; 
    }
}

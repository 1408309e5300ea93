/*
 * Holds the active tutorial step and forwards updates, tile picks and GUI clicks to it.
 */
using UnityEngine;

public class TutorialStateMachine : MonoBehaviour
{
    private ABaseTutorialState currentState;

	// public methods

	public void ChangeState( ABaseTutorialState _newState )
	{
		// The old step is ended and its object disabled before the new one is enabled and begun,
		// so no two steps run together.
		if ( currentState != null )
		{
			currentState.End();
            currentState.gameObject.SetActive( false );
		}
		
		currentState = _newState;
		
		if ( currentState != null )
		{
            currentState.gameObject.SetActive( true );
			currentState.Begin( this );
		}
        else
        {
            // A null state ends the tutorial: if religion 1 already owns tiles, play resumes idle;
            // otherwise the player is asked to pick a starting tile.
            if ( GameManager.Instance.ReligionsManager.GetReligionTilesCount( 1 ) > 0 )
            {
                GameManager.Instance.ActionsStateMachine.ChangeState( new IdleActionState( GameManager.Instance.ActionsStateMachine ) );
            }
            else
            {
                GameManager.Instance.ActionsStateMachine.ChangeState( new InitialTileSelectionState( GameManager.Instance.ActionsStateMachine ) );

                HUDController.Instance.ShowStartInfo( delegate
                {
                    ScreenNote.Show( "Select your starting position." );
                } );
            }
        }
	}

    public bool ProcessTile( MapTile _tile )
    {
        if ( currentState != null )
        {
            return currentState.ProcessTile( _tile );
        }

        return false;
    }

    public bool ProcessGUIClick( GameObject _gui )
    {
        if ( currentState != null )
        {
            return currentState.ProcessGUI( _gui );
        }

        // With no step active, GUI clicks pass through, while tile picks report false.
        return true;
    }

	public void UpdateState()
	{
		if ( currentState != null )
		{
			currentState.UpdateState();
		}
	}
}

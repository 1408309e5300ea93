/*
 * Runs the first-play tutorial on top of the game and lets the player skip it. Initialize records
 * the instance and, when PlayerPrefs has no TutorialPlayed flag, marks the tutorial active;
 * otherwise it disables this object. Begin waits for the map to be prepared, then Process hides
 * most of the HUD and starts the first tutorial state. GUI input is routed to TutorialStateMachine
 * while the tutorial runs, and End or a confirmed skip hands control back to the game.
 */
using UnityEngine;

[RequireComponent( typeof( TutorialStateMachine ) )]
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager instance;

    private bool isTutorial;

    [SerializeField] private ABaseTutorialState firstState;

    [SerializeField] private GameObject skipButton;
    [SerializeField] private GameObject skipQuestion;
    [SerializeField] private GameObject tokens;
    [SerializeField] private GameObject slider;
    [SerializeField] private GameObject savePause;

    private TutorialStateMachine stateMachine;

    // accessors

    public static TutorialManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool IsTutorial
    {
        get
        {
            return isTutorial;
        }

        private set
        {
            isTutorial = value;
        }
    }

    // public methods

    public void Initialize()
    {
        instance = this;

        stateMachine = GetComponent<TutorialStateMachine>();

        // A missing key reads as 0, so a first launch starts the tutorial.
        if ( PlayerPrefs.GetInt( "TutorialPlayed", 0 ) == 0 )
        {
            IsTutorial = true;
        }
        else
        {
            gameObject.SetActive( false );
        }
    }

    public void ActivateTutorial()
    {
        IsTutorial = true;
        gameObject.SetActive( true );
    }

    public void Begin()
    {
        GameManager.Instance.OnMapPrepared += Process;
    }

    public void End()
    {
        IsTutorial = false;

        // Starts god token play, and the flag set below makes later launches skip the tutorial.
        GameManager.Instance.GodTokensManager.Begin();

        skipButton.SetActive( false );

        gameObject.SetActive( false );

        PlayerPrefs.SetInt( "TutorialPlayed", 1 );
    }

    public void ShowSkip()
    {
        skipButton.SetActive( true );
    }

    public void HideSkip()
    {
        skipButton.SetActive( false );
    }

    // private methods

    private void Process()
    {
        HUDController.Instance.HideVisualSwitches();

        HUDController.Instance.HideBaseElements();

        BuildingsManager.Instance.Hide();

        TreeViewController.Instance.HideButton();

        StatisticsManager.Instance.HideButton();

        stateMachine.ChangeState( firstState );

        skipButton.SetActive( true );

        // Unsubscribes itself, so the tutorial starts only on the first prepared map after Begin.
        GameManager.Instance.OnMapPrepared -= Process;
    }

    public bool ProcessTile( MapTile _tile )
    {
        return stateMachine.ProcessTile( _tile );
    }

    public bool ProcessInput( GameObject _go )
    {
        if ( !IsTutorial )
        {
            // Outside the tutorial, every GUI click is allowed.
            return true;
        }

        return stateMachine.ProcessGUIClick( _go );
    }

    // input events

    public void SkipTutorial()
    {
        skipButton.SetActive( false );

        skipQuestion.SetActive( true );
    }

    public void SkipYes()
    {
        skipQuestion.SetActive( false );

        tokens.SetActive( true );
        slider.SetActive( true );
        savePause.SetActive( true );

        // A null state makes the state machine end the current step and pick the game's starting
        // action state.
        stateMachine.ChangeState( null );

        gameObject.SetActive( false );
    }

    public void SkipNo()
    {
        skipQuestion.SetActive( false );
        skipButton.SetActive( true );
    }

    // MonoBehaviour events

    private void Update()
    {
        if ( stateMachine != null )
        {
            stateMachine.UpdateState();
        }
    }

    // static methods

    public static void PreloaderLoaded()
    {
        // Drops the static reference; Instance returns null until Initialize runs again.
        instance = null;
    }
}

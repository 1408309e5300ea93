/*
 * Handles main-menu input through a static instance. Advanced-setting buttons change
 * GameManager.Instance.DifficultySettings and have the view redraw them. New game, continue and
 * tutorial each show the loading screen, hide the menu and invoke the GameManager call by method
 * name 0.5 s later. When GameManager raises OnMapPrepared, which is subscribed in Start, the
 * loading screen is hidden and the HUD is shown. A save counts as present when PlayerPrefs
 * "WORLD_DATA" is non-empty.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MainMenuView))]
public class MainMenuController : MonoBehaviour
{
    // Instance reference
    private static MainMenuController instance;
	
    // Proper getter (singleton)
    public static MainMenuController Instance
    {
        get
        {
            return instance;
        }
    }

    private MainMenuView view;
	
    public Action<DifficultyLevel> OnDifficultyChanged;

    /// <summary>
    /// True while the basic panel is shown; Awake shows the basic panel so both start out in
    /// agreement.
    /// </summary>
    private bool basicSettings = true;

    private string twitterLink = "https://twitter.com/example_account";
    private string facebookLink = "https://www.facebook.com/pages/Example-Page/0000000000000000";

    public void ToggleMapSize()
    {
        GameManager.Instance.DifficultySettings.NextMapSize();
        view.SetupAdvancedSettings(GameManager.Instance.DifficultySettings);
    }

    public void ToggleCPUPlayers()
    {
        GameManager.Instance.DifficultySettings.NextCpuPlayers();
        view.SetupAdvancedSettings(GameManager.Instance.DifficultySettings);
    }

    public void SetAI1Difficulty(float _value)
    {
        // Maps the slider range 0..1 onto a difficulty of 0.33..1.0; for example, 0.5 gives 0.665.
        // MainMenuView.SetupAdvancedSettings reverses this mapping.
        _value = 0.33f + _value * 0.67f;
        GameManager.Instance.DifficultySettings.SetPlayerDifficultyLevel(0,_value);
    }
    
    public void SetAI2Difficulty(float _value)
    {
        _value = 0.33f + _value * 0.67f;
        GameManager.Instance.DifficultySettings.SetPlayerDifficultyLevel(1, _value);
    }
    
    public void SetAI3Difficulty(float _value)
    {
        _value = 0.33f + _value * 0.67f;
        GameManager.Instance.DifficultySettings.SetPlayerDifficultyLevel(2, _value); 
    }


    public void ToggleSettings()
    {
        if (basicSettings)
        {
            view.SetupAdvancedSettings(GameManager.Instance.DifficultySettings);
            view.ShowAdvancedSettings();
            basicSettings = false;
        }else
        {
            // Switching back to basic first calls SetCurrentMainDifficulty.
            GameManager.Instance.SetCurrentMainDifficulty();
            view.ShowBasicSettings();
            basicSettings = true;
        }
    }

    public void PlayTutorial()
    {
        view.ShowLoadingScreen();
        view.HideMainMenu();
        // The string has to match the method name exactly, since renaming BeginTutorial would
        // leave nothing to call. The loading screen appears first and the start runs 0.5 s later.
        Invoke("BeginTutorial", 0.5f);
    }

    private void BeginTutorial()
    {
        GameManager.Instance.StartTutorial();
    }

    public void HideMainMenu()
    {
        view.HideMainMenu();
    }

    // Called when "New Game" button is clicked 
    public void StartGame()
    {
        view.ShowLoadingScreen();
        view.HideMainMenu();
        Invoke("Begin", 0.5f);
    }

    private void Begin()
    {
        GameManager.Instance.StartNew();
    }

    // Called when "Continue" button is clicked
    public void Continue()
    {
        view.HideMainMenu();
        view.ShowLoadingScreen();
        Invoke("ContinueGame", 0.5f);
    }

    public void ShowMenu()
    {
        view.ShowMainMenu();
        view.HideHUD();
        // Toggle main menu buttons visibility ( Continue is visible only if game has been saved )
        if (SaveExists())
        {
            view.EnableContinue();
        }
        else
        {
            view.DisableContinue();
        }
    }

    // Loads a previously saved game
    private void ContinueGame()
    {
        GameManager.Instance.LoadMap();
    }

    public void OpenGameCenter()
    {
        GooglePlayServicesWrapper.ShowLeaderboard();
    }
   
    public void OpenFacebook()
    {
        Application.OpenURL(facebookLink);
    }
   
    public void OpenTwitter()
    {
        Application.OpenURL(twitterLink);
    }

    // When button for difficutly settings is pressed
    public void ChangeDifficulty()
    {
        GameManager.Instance.ChangeDifficulty();
        // Change the text on the label
        NotifyDifficultyLevelChanged();
    }

    private void HandleMapCreated()
    {
        view.HideLoadingScreen();
        view.ShowHUD();
    }

    private void NotifyDifficultyLevelChanged()
    {
        if (OnDifficultyChanged != null)
        {
            // Sends GameManager's current main level rather than a value passed in.
            OnDifficultyChanged.Invoke(GameManager.Instance.MainDifficultyLevel);
        }
    }
    void Awake()
    {
        instance = this;
        // MainMenuView subscribes to OnDifficultyChanged in its own Awake.
        view = GetComponent<MainMenuView>();
        view.ShowBasicSettings();
    }

    void Start()
    {
        view.ShowMainMenu();

        if (SaveExists())
        {
            view.EnableContinue();
        }
        else
        {
            view.DisableContinue();
        }

        // Start runs after every Awake, so by now the view has subscribed and receives the initial
        // level.
        NotifyDifficultyLevelChanged();

        GameManager.Instance.OnMapPrepared += HandleMapCreated;
        view.SetupAdvancedSettings(GameManager.Instance.DifficultySettings);
    }

    private bool SaveExists()
    {

        String _save = PlayerPrefs.GetString("WORLD_DATA", string.Empty);
        // An empty string, whether stored or the default for a missing key, means there is no
        // save.
        return _save.Length == 0 ? false : true;
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }

    // ------------------------------------- INITIALIZATION AND DESTRUCTION

    public static void PreloaderLoaded()
    {
        instance = null;
    }
}

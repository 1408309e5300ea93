/*
 * Shows the main menu's widgets for MainMenuController. Awake finds the controller on the same
 * object, subscribes to its difficulty event, and hides both the menu and the HUD until the
 * controller shows them. SetupAdvancedSettings draws the map size, CPU player count and per-CPU
 * difficulty sliders from GameSettings. Switching between basic and advanced settings toggles
 * which panel and which toggle sprite is visible and moves the bottom items.
 */
using UnityEngine;

public class MainMenuView : MonoBehaviour
{
    [SerializeField]
    private GameObject mainGUI;

    [SerializeField]
    private GameObject mainMenuTween;

    [SerializeField]
    private GameObject continueButton;
    
    [SerializeField]
    private UISprite difficultyLevel;
    
    [SerializeField]
    private UIButton difficultyButton;
    
    [SerializeField]
    private GameObject mainHUD;

    [SerializeField]
    private GameObject advancedSettings;

    [SerializeField]
    private GameObject basicSettings;

    [SerializeField]
    private GameObject advancedSettingsSprite;

    [SerializeField]
    private GameObject basicSettingsSprite;

    [SerializeField]
    private UIButton settingsButton;

    [SerializeField]
    private UISprite mapSizeSmall;
    [SerializeField]
    private UISprite mapSizeLarge;

    [SerializeField]
    private UISprite cpuPlayersSprite;
    [SerializeField]
    private GameObject cpu2Object;
    [SerializeField]
    private GameObject cpu3Object;

    [SerializeField]
    private UISlider cpu1Slider;
    [SerializeField]
    private UISlider cpu2Slider;
    [SerializeField]
    private UISlider cpu3Slider;

    [SerializeField]
    private GameObject loadingScreen;

    [SerializeField]
    private GameObject settingsBottomItems;

    [SerializeField]
    private GameObject gcSprite;
    [SerializeField]
    private GameObject gpgsSprite;

    private MainMenuController controller;

    public void ShowLoadingScreen()
    {
        loadingScreen.SetActive(true);
    }

    public void HideLoadingScreen()
    {
        loadingScreen.SetActive(false);
    }

    public void SetupAdvancedSettings(GameSettings _gameSettings)
    {
        // A map size of 0 selects the small icon, and any other value selects the large one.
        if (_gameSettings.MapSize == 0)
        {
            mapSizeSmall.gameObject.SetActive(true);
            mapSizeLarge.gameObject.SetActive(false);
        }
        else
        {
            mapSizeSmall.gameObject.SetActive(false);
            mapSizeLarge.gameObject.SetActive(true);
        }

        // The sprite name is the count as digits, so 2 selects sprite "2".
        cpuPlayersSprite.spriteName = _gameSettings.CPUPlayers.ToString();

        // A count of 1 hides both extra CPUs and 2 shows only the second. Any other value,
        // including 0, shows both. The first CPU's slider is never hidden here.
        if (_gameSettings.CPUPlayers == 1)
        {
            cpu2Object.SetActive(false);
            cpu3Object.SetActive(false);
        }
        else if(_gameSettings.CPUPlayers == 2)
        {
            cpu2Object.SetActive(true);
            cpu3Object.SetActive(false);
        }
        else
        {
            cpu2Object.SetActive(true);
            cpu3Object.SetActive(true);
        }

        // Reverses the controller's mapping: 0.665 gives (0.665 - 0.33) / 0.67 = 0.5, and the
        // minimum 0.33 gives 0.
        cpu1Slider.value = (_gameSettings.GetPlayerDifficultyLevel(0) - 0.33f) / 0.67f;
        cpu2Slider.value = (_gameSettings.GetPlayerDifficultyLevel(1) - 0.33f) / 0.67f;
        cpu3Slider.value = (_gameSettings.GetPlayerDifficultyLevel(2) - 0.33f) / 0.67f;
    }

    public void ShowBasicSettings()
    {
        advancedSettings.SetActive(false);
        basicSettings.SetActive(true);
        basicSettingsSprite.SetActive(false);
        advancedSettingsSprite.SetActive(true);

        // The bottom items sit at y = 90 under the smaller basic panel and at 0 under the advanced
        // one.
        settingsBottomItems.transform.localPosition = new Vector3(0f, 90f, 0f);
    }

    public void ShowAdvancedSettings()
    {
        basicSettings.SetActive(false);
        advancedSettings.SetActive(true);
        basicSettingsSprite.SetActive(true);
        advancedSettingsSprite.SetActive(false);

        settingsBottomItems.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    public void ShowMainMenu()
    {
        mainGUI.SetActive(true);
        NGUITools.PlayTweens(mainMenuTween,false,10);
    }

    public void HideMainMenu()
    {
        NGUITools.ResetTweenPositions(mainGUI, true, 20);
        mainGUI.SetActive(false);
    }

    public void ShowHUD()
    {
        mainHUD.SetActive(true);
    }

    public void HideHUD()
    {
        mainHUD.SetActive(false);
    }

    public void EnableContinue()
    {
        continueButton.SetActive(true);
    }

    public void DisableContinue()
    {
        continueButton.SetActive(false);
    }

    private void DifficultyChangeHandler(DifficultyLevel _level)
    {
        // A level outside these three cases leaves the previous sprite in place, and the button
        // then copies whatever sprite the label holds.
        switch (_level)
        {
            case DifficultyLevel.EASY:
                difficultyLevel.spriteName = "Easy";
            break;
            case DifficultyLevel.NORMAL:
                difficultyLevel.spriteName = "Normal";
            break;
            case DifficultyLevel.HARD:
                difficultyLevel.spriteName = "Hard";
            break;
        }
        difficultyButton.normalSprite = difficultyLevel.spriteName;
        // Also refreshes the advanced widgets from the current GameManager settings.
        SetupAdvancedSettings(GameManager.Instance.DifficultySettings);
    }

    void Awake()
    {
        // The controller must sit on the same object. MainMenuController requires this view, but
        // nothing here requires the controller.
        controller = GetComponent<MainMenuController>();
        controller.OnDifficultyChanged += DifficultyChangeHandler;
        mainGUI.SetActive(false);
        mainHUD.SetActive(false);
        // The Google Play Games sprite is always the one shown.
        gpgsSprite.SetActive(true);
        gcSprite.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Sits in the "Preloader" level, loaded at start and on restart or back to menu. Resets the static
/// state of the game's classes so the main level can set them up afresh; DeviceSizeDetector then
/// loads the main level. Restarting and GameSettings carry a restart's settings over to GameManager.
/// </summary>
public class Preloader : MonoBehaviour
{
    public static bool Restarting;
    public static GameSettings GameSettings;

    void Awake()
    {
        AcceptPopup.PreloaderLoaded();
        BuildingInfoPopup.PreloaderLoaded();
        BuildingUpgradeViewer.PreloaderLoaded();
        BuildingsManager.PreloaderLoaded();
        DebugDrawing.PreloaderLoaded();
        EndScreen.PreloaderLoaded();
        GUIPopup.PreloaderLoaded();
        GameManager.PreloaderLoaded();
        HUDController.PreloaderLoaded();
        InfoLog.PreloaderLoaded();
        InputManager.PreloaderLoaded();
        MainMenuController.PreloaderLoaded();
        MapColors.PreloaderLoaded();
        ScreenNote.PreloaderLoaded();
        StatisticsManager.PreloaderLoaded();
        Sync.PreloaderLoaded();
        TreeViewController.PreloaderLoaded();
        TutorialManager.PreloaderLoaded();
    }
}

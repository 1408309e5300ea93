/*
 * Runs the in-game HUD and is reached through the static Instance. The Day, Gold and GodTokens
 * setters store nothing; they pass the value to Action delegates, which HUDView subscribes to in
 * its own Awake to update its labels. Building progress panels are pooled: GetPanel reuses a
 * released panel or clones buildingPanelRef under buildingProgressPanelRoot, and ReleasePanel
 * returns it to the queue. ConnectToMap subscribes VisualChanged to the map, and VisualChanged
 * highlights the map-visual button that matches the current visual. Pause and resume work through
 * GameTime.TimeScale, and PreloaderLoaded clears the static reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
[RequireComponent(typeof(HUDView))]
public class HUDController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared by PreloaderLoaded, so Instance is null before this component wakes
    /// and after a preloader reset.
    /// </summary>
    private static HUDController instance;
    public static HUDController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Fetched in Awake, and RequireComponent guarantees a HUDView on the same object; every call
    /// that goes through view throws if it runs before Awake.
    /// </summary>
    private HUDView view;

	[HideInInspector]

    private Queue<BuildingProgressPanel> availablePanels = new Queue<BuildingProgressPanel>();
    /// <summary>
    /// Panels handed out by GetPanel; ReleasePanel accepts only panels found here.
    /// </summary>
    private List<BuildingProgressPanel> usedPanels = new List<BuildingProgressPanel>();

    [SerializeField]
    private String goldInfo = "Gold is the main currency\nfor buying buildings and expanding\nyour territory.";

    [SerializeField]
    private String tokensInfo = "God Tokens let you shape\nthe nature of your religion\nby expanding religion tree.";

    [SerializeField]
    private String daysInfo = "Days will pass by...";
    // Current day-date that can be set
    public int Day
    {
        // Write-only, like Gold and GodTokens: the value only reaches the OnDayChanged listeners,
        // so the HUD keeps no record of the current day.
        set
        {
            NotifyDayChanged(value);
        }
    }

    // Current available gold that can be set
    public int Gold
    {
        set
        {
            NotifyGoldChanged(value);
        }
    }

    // Current available god tokens that can be set
    public int GodTokens
    {
        set
        {
            NotifyGodTokensChanged(value);
        }
    }

    // Returns current time update value
    public float TimeUpdate
    {

        get
        {
            return 0;
        }

        set
        {
            view.SetTimeSlider(value);
        }
    }

    public SingleButton CancelButton;
    public GameObject backQuestions;
    public GameObject pause;
    public GameObject pauseRoot;

    // A root for building progress prefab instantiating
    public Transform buildingProgressPanelRoot;
    public BuildingProgressPanel buildingPanelRef;
    public BuildingPreview buildingPreview;
	
    public void ShowHint()
    {
        view.ShowHint();
    }

    public void HideHint()
    {
        view.HideHint();
    }
    // Returns a progress panel from pool or by instantiating a new one
    public BuildingProgressPanel GetPanel()
    {
        // A reused panel keeps its parent, scale and whatever state it had when it was released.
        if (availablePanels.Count > 0)
        {
            BuildingProgressPanel panel = availablePanels.Dequeue();
            usedPanels.Add(panel);
            return panel;
        }
        else
        {
            BuildingProgressPanel panel = Instantiate(buildingPanelRef) as BuildingProgressPanel;
            // Assigning transform.parent keeps the world scale, so localScale is reset to one
            // below; otherwise the clone would inherit a compensating scale from a scaled UI root.
            panel.transform.parent = buildingProgressPanelRoot;
            panel.transform.localScale = Vector3.one;
            usedPanels.Add(panel);
            return panel;
        }
    }

    // Releases a panel into pool
    public void ReleasePanel(BuildingProgressPanel _panel)
    {
        // A panel released twice, or one that never came from GetPanel, is ignored, so the queue
        // never holds duplicates. The panel's GameObject is left as it is.
        if (usedPanels.Contains(_panel))
        {
            usedPanels.Remove(_panel);
            availablePanels.Enqueue(_panel);
        }
    }

	public void ShowTrayMoney()
	{
        view.ShowTrayMoney();
	}

    public void ShowProgress()
    {
        buildingsProgress.SetActive(true);
    }

    public void HideProgress()
    {
        buildingsProgress.SetActive(false);
    }

    public void ShowGoldInfo()
    {
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        // The close callback is empty, so closing the popup triggers nothing further.
        BuildingInfoPopup.ShowInfo(goldInfo, () =>
        {
            //Do nothing
        });
    }

    public void ShowTokensInfo()
    {
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        BuildingInfoPopup.ShowInfo(tokensInfo, () =>
            {
                //Do nothing
            });
    }

    public void ShowDaysInfo()
    {
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        BuildingInfoPopup.ShowInfo(daysInfo, () =>
            {
                //Do nothing
            });
    }

	public void PlayPiggybank()
	{
	    view.PlayPiggybank();
	}

	public void PlayTokenBank()
	{
        view.PlayTokenBank();
	}

	public void ShowReligions() 
	{ 
		GameManager.Instance.ChangeVisual(MapVisual.RELIGION);
	}
			
	public void ShowTerrain() 
	{ 
		GameManager.Instance.ChangeVisual(MapVisual.TERRAIN);
	}
		
	public void ShowPopulation() 
	{
		GameManager.Instance.ChangeVisual(MapVisual.POPULATION);
	}
			
	public void ShowNaturalGoods() 
	{ 
		GameManager.Instance.ChangeVisual(MapVisual.NATURAL_GOODS);
	}
			
	public void ShowWealth() 
	{
		GameManager.Instance.ChangeVisual(MapVisual.WEALTH);
	}
			
	public void ShowEducation() 
	{
		GameManager.Instance.ChangeVisual(MapVisual.EDUCATION);
	}

    public void Save()
    {
        GameManager.Instance.SaveMap();
    }

	public void Quit() { 
		Application.Quit();
	}
	
	public void ShowBaseElements()
	{
		view.ShowBaseElements();
	}

    /// <summary>
    /// Only one handler is held, and each ShowStartInfo overwrites it. It is not cleared after it
    /// runs, so repeated StartInfoClosed calls invoke it again.
    /// </summary>
    private Action OnStartInfoClosedHandler;

    public void ShowStartInfo(Action closeHandler = null)
    {
        OnStartInfoClosedHandler = closeHandler;
        view.ShowPlaceStartInfo();
    }

    public void StartInfoClosed()
    {
        if (OnStartInfoClosedHandler != null)
        {
            OnStartInfoClosedHandler.Invoke();
        }
    }

	public void HideBaseElements()
	{
		view.HideBaseElements();
	}
	
	public void ShowVisualSwitches()
	{
		view.ShowVisualSwitches();
	}
	
	public void HideVisualSwitches()
	{
		view.HideVisualSwitches();
	}

    // Handles time update changes
    public void OnTimeUpdateChanged(float _value)
    {
        if (PerformanceProfiler.IsHighEnd)
        {
            // Maps the slider range 0..1 to an interval of 1.0..0.4. For example, 0.5 gives 1 -
            // 0.3 = 0.7, so a higher slider value gives a shorter interval.
            GameManager.Instance.ChangeTimeInterval(1 - (_value * 0.6f));
        }
        else
        {
            GameManager.Instance.ChangeTimeInterval(1 - (_value * 0.6f));
        }
    }

    // Notifies all listeners that current gold has been changed
    public Action<Int32> OnGoldChanged;
    private void NotifyGoldChanged(int _gold)
    {
        // The null check covers the case where nobody has subscribed yet.
        if (OnGoldChanged != null)
        {
            OnGoldChanged.Invoke(_gold);
        }
    }

    public void Pause()
    {
        // Acts only when the scale is exactly 1; at any other value the call is ignored and
        // pauseRoot stays as it is.
        if (GameTime.TimeScale == 1f)
        {
            pauseRoot.SetActive(true);
            GameTime.TimeScale = 0f;
        }
    }

    public void ResumePause()
    {
        // Restores the time scale only; pauseRoot is not deactivated here.
        if (GameTime.TimeScale == 0f)
        {
            GameTime.TimeScale = 1f;
        }
    }

    public void BackToMenu()
    {
        GameManager.Instance.BackToMenu();
        // Resetting to 1 matters because Pause only engages again when the scale is exactly 1.
        GameTime.TimeScale = 1f;

        // Moves the dialogs off-screen to y = -2000 instead of deactivating them.
        backQuestions.transform.localPosition = new Vector3(0f, -2000f, 0f);
        pause.transform.localPosition = new Vector3(0f, -2000f, 0f);
        pauseRoot.SetActive(false);
    }

    // Notifies all listeners that current god tokens have been changed
    public Action<Int32> OnGodTokensChanged;
    private void NotifyGodTokensChanged(int _godTokens)
    {
        if (OnGodTokensChanged != null)
        {
            OnGodTokensChanged.Invoke(_godTokens);
        }
    }
    
    // Notifies all listeners that current day has been changed
    public Action<Int32> OnDayChanged;
    private void NotifyDayChanged(int _day)
    {
        if (OnDayChanged != null )
        {
            OnDayChanged.Invoke(_day);
        }
    }

    void Awake()
    {
        instance = this;
        // Later when view will be connected, it will register in this controller
        // so that there will be update calls 
        view = GetComponent<HUDView>();
    }

    public void ConnectToMap(WorldMap _map)
    {
        // Subscribes first, then applies the map's current visual at once, so the buttons match
        // the map without waiting for a change.
        _map.OnVisualChanged += VisualChanged;

        VisualChanged(_map.CurrentVisual);
    }

    public void ReleaseMap(WorldMap _map)
    {
        // Must mirror ConnectToMap; otherwise the map keeps calling VisualChanged on this
        // controller.
        _map.OnVisualChanged -= VisualChanged;
    }

    // Vars, Components 
    [SerializeField]
    private UIButton[] viewButtons;

    [SerializeField]
    private GameObject[] viewTooltips;

    [SerializeField]
    private GameObject buildingsProgress;

    private void VisualChanged(MapVisual _visual)
    {
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        for (int i = 0; i < viewButtons.Length; i++)
        {
            // First resets every button: its normal sprite becomes the pressed sprite name with
            // "_chose" stripped, for example "icon_chose" becomes "icon".
            viewButtons[i].SetState(UIButtonColor.State.Normal, true);
            viewButtons[i].normalSprite = viewButtons[i].pressedSprite.Replace("_chose", string.Empty);
            viewButtons[i].enabled = true;
        }
        // MapVisual values are expected to start at 1, so a value of 1 maps to index 0. The value
        // must stay within 1..viewButtons.Length, or indexing throws.
        int index = (int)_visual - 1;

        // The chosen button keeps its pressed look and is disabled, so it cannot be clicked again
        // until another visual is chosen.
        viewButtons[index].normalSprite = viewButtons[index].pressedSprite;
        viewButtons[index].enabled = false;

        NGUITools.PlayTweens(viewTooltips[index], false, 88);
    }
    // ------------------------------------- INITIALIZATION AND DESTRUCTION

    public static void PreloaderLoaded()
    {
        // Clears the static reference so a later Awake can register a new instance.
        instance = null;
    }
}

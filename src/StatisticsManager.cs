/*
 * Runs the statistics page. Opening it pauses game time, hides the tree, building and HUD
 * elements, and refreshes four pie charts and a set of religion bars. Each chart gets one entry
 * per religion, from index 1 upward, holding that religion's share of a total taken from map
 * tiles. Charts and bars are built on the first showing and updated in place after that.
 * Initialize sets the static instance and PreloaderLoaded clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticsManager : MonoBehaviour {

    /// <summary>
    /// Stays null until Initialize runs, and is set back to null by PreloaderLoaded.
    /// </summary>
    private static StatisticsManager instance = null;
    public static StatisticsManager Instance {
        get {
            return instance;
        }
    }

    [SerializeField] private ReligionBar religionBarRef;
    [SerializeField] private Transform religionBars;
    [SerializeField] private PieChart territoryChart;
    [SerializeField] private PieChart populationChart;
    [SerializeField] private PieChart incomeChart;
    [SerializeField] private PieChart strengthChart;

    private List<ReligionBar> bars;

    private bool initialized = false;

    [SerializeField] private GameObject mainTween;
    [SerializeField] private GameObject mainButton;
    [SerializeField] private GameObject closeButton;
    [SerializeField] private GameObject buttonSprite;
    [SerializeField] private GameObject buttonExitSprite;

    [SerializeField] bool showDebugData;
    [SerializeField] GameObject debugRoot;
    [SerializeField] private UILabel[] religionsLabels;

    [SerializeField] UIStretch mainStretch;

    public void Initialize() {
        instance = this;

        // A screen ratio within 0.1 of 1.33 gets the smaller relative size. For example, 1024x768
        // gives 1.333 and uses 0.00105, while 1920x1080 gives 1.78 and uses 0.0012.
        float ratio = (float)Screen.width / (float)Screen.height;
        if(Mathf.Abs(ratio - 1.33f) < 0.1) {
            mainStretch.relativeSize = new Vector2(0.00105f, 0.00105f);
        } else {
            mainStretch.relativeSize = new Vector2(0.0012f, 0.0012f);
        }
        // The stretch keeps applying the chosen size for one second before it is switched to run
        // only once.
        Invoke("DisableStretch", 1.0f);
    }

    private void DisableStretch() {
        mainStretch.runOnlyOnce = true;
    }

    public void ShowButton() {
        mainButton.SetActive(true);
    }

    public void HideButton() {
        mainButton.SetActive(false);
    }

    /// <summary>
    /// isVisible tracks whether the page is open. toggleTimer is the real time before which further
    /// toggles are ignored.
    /// </summary>
    private bool isVisible;
    private float toggleTimer = 0.0f;

    public void ToggleVisibility() {
        // Toggles within 0.5 seconds of the last one are ignored. Real time keeps counting while
        // game time is paused here.
        if(toggleTimer > Time.realtimeSinceStartup)
            return;
        isVisible = !isVisible;
        toggleTimer = Time.realtimeSinceStartup + 0.5f;
        if(isVisible) {
            mainTween.SetActive(true);
            GameTime.TimeScale = 0.0f;
            TreeViewController.Instance.HideButton();
            BuildingsManager.Instance.Close();
            BuildingsManager.Instance.Hide();
            HUDController.Instance.HideVisualSwitches();
            HUDController.Instance.HideBaseElements();
            ShowStatistics();
            // Tween group 10 plays the opening, and group 9 on the closing branch plays the
            // reverse.
            NGUITools.PlayTweens(mainTween, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            HUDController.Instance.HideProgress();
            HandleDebug();
            closeButton.SetActive(true);
            mainButton.SetActive(false);
        } else {
            GameTime.TimeScale = 1.0f;
            TreeViewController.Instance.ShowButton();
            NGUITools.PlayTweens(mainTween, false, 9);
            BuildingsManager.Instance.Show();
            HUDController.Instance.ShowVisualSwitches();
            HUDController.Instance.ShowBaseElements();
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            HUDController.Instance.ShowProgress();
            closeButton.SetActive(false);
            mainButton.SetActive(true);
        }
    }

    public void DisableStats() {
        // The panel is deactivated only when it sits exactly at y -2000. A call made while it is
        // open or still moving leaves it active.
        if(mainTween.transform.localPosition.y == -2000) {
            mainTween.SetActive(false);
        }
    }

    private void HandleDebug() {
        if(showDebugData) {
            for(int i = 0; i < religionsLabels.Length; i++) {
                // Debug label i shows religion i + 2 and is blanked when that religion does not
                // exist. For example, with ReligionsCount 4, labels 0 and 1 show religions 2 and
                // 3, and label 2 is empty.
                if(i + 2 >= GameManager.Instance.ReligionsManager.ReligionsCount) {
                    religionsLabels[i].text = string.Empty;
                    continue;
                }
                religionsLabels[i].text = "Gold: " + GameManager.Instance.ReligionsManager.GetReligionGold(i + 2).ToString() + " Tokens: " + GameManager.Instance.ReligionsManager.GetReligionTokens(i + 2).ToString();
                religionsLabels[i].color = MapColors.GetColorForReligion(i + 2, 1.0f);
            }
            debugRoot.SetActive(true);
        } else {
            debugRoot.SetActive(false);
        }
    }

    private void ShowStatistics() {
        UpdateTerritoryChart();
        UpdatePopulationChart();
        UpdateIncomeChart();
        UpdateStrengthChart();
        UpdateReligionBars();
    }

    private void UpdateStrengthChart() {
        List<PieChartData> dataList = GetStrengthData();
        // Create returns early once the chart has items, so repeated calls build the slices only
        // once.
        if(!initialized)
            strengthChart.Create(dataList);
        strengthChart.UpdateChart(dataList);
    }

    private void UpdateReligionBars() {
        List<ReligionData> data = GetReligionsData();
        // Bars are made once, one for each religion from 1 upward, which matches the length of the
        // list from GetReligionsData.
        if(bars == null)
            GenerateReligionBars(data);
        for(int i = 0; i < bars.Count; i++) {
            // Bar i shows religion i + 1, and its colour matches that religion's pie slices.
            if(i == 0)
                bars[i].UpdateValues("Your religion", data[i], MapColors.GetColorForReligion(i + 1));
            else
                bars[i].UpdateValues("Religion " + (i + 1).ToString(), data[i], MapColors.GetColorForReligion(i + 1));
        }
    }

    private void GenerateReligionBars(List<ReligionData> _data) {
        bars = new List<ReligionBar>();
        int religions = GameManager.Instance.ReligionsManager.ReligionsCount;
        for(int i = 0; i < religions - 1; i++) {
            ReligionBar bar = Instantiate(religionBarRef) as ReligionBar;
            bar.transform.parent = religionBars;
            // Rows are stacked 40 units apart, starting at -40. Bar 0 sits at -40 and bar 1 at
            // -80.
            bar.transform.localPosition = new Vector3(0.0f, -40 - 40 * i, 0.0f);
            bar.transform.localScale = Vector3.one;
            bars.Add(bar);
        }
    }

    private List<ReligionData> GetReligionsData() {
        int religions = GameManager.Instance.ReligionsManager.ReligionsCount;
        List<ReligionData> _data = new List<ReligionData>();
        // Religion 0 is skipped, so entry 0 of the list is religion 1.
        for(int i = 1; i < religions; i++) {
            _data.Add(GameManager.Instance.ReligionsManager.GetRefreshedReligionTreeData(i));
        }
        return _data;
    }

    private void UpdateIncomeChart() {
        List<PieChartData> dataList = GetIncomeData();
        if(!initialized)
            incomeChart.Create(dataList);
        incomeChart.UpdateChart(dataList);
    }

    private List<PieChartData> GetIncomeData() {
        List<PieChartData> dataList = new List<PieChartData>();

        int religions = GameManager.Instance.ReligionsManager.ReligionsCount;

        // The total covers every non-water tile, including tiles outside the religions' sets. The
        // shares can therefore add up to less than a full circle.
        float totalIncome = 0.0f;
        List<MapTile> mapTiles = GameManager.Instance.Map.MapTilesWithoutWater;
        for(int i = 0; i < mapTiles.Count; i++) {
            totalIncome += mapTiles[i].deltaGold;
        }

        for(int i = 1; i < religions; i++) {
            float single = 0.0f;

            HashSet<MapTile> tiles = GameManager.Instance.ReligionsManager.GetReligionTiles(i);
            foreach(MapTile tile in tiles) {
                single += tile.deltaGold;
            }

            PieChartData data = new PieChartData();
            // For example, tiles yielding 30 out of a total of 120 give 0.25, a quarter of the
            // circle.
            data.value = single / totalIncome;
            data.color = MapColors.GetColorForReligion(i);
            dataList.Add(data);
        }
        return dataList;
    }

    private List<PieChartData> GetStrengthData() {
        List<PieChartData> dataList = new List<PieChartData>();

        int religions = GameManager.Instance.ReligionsManager.ReligionsCount;

        // Unlike income and population, this total is summed only over the religions' own tiles.
        // The slices therefore fill the whole circle when each tile belongs to a single religion.
        float totalStrength = 0.0f;
        for(int i = 1; i < religions; i++) {
            HashSet<MapTile> tiles = GameManager.Instance.ReligionsManager.GetReligionTiles(i);
            foreach(MapTile tile in tiles) {
                totalStrength += tile.ReligionStrength;
            }
        }

        for(int i = 1; i < religions; i++) {
            float single = 0.0f;

            HashSet<MapTile> tiles = GameManager.Instance.ReligionsManager.GetReligionTiles(i);
            foreach(MapTile tile in tiles) {
                single += tile.ReligionStrength;
            }

            PieChartData data = new PieChartData();
            data.value = single / totalStrength;
            data.color = MapColors.GetColorForReligion(i);
            dataList.Add(data);
        }
        return dataList;
    }

    private void UpdatePopulationChart() {
        List<PieChartData> dataList = GetPopulationData();
        if(!initialized)
            populationChart.Create(dataList);
        populationChart.UpdateChart(dataList);
    }

    private List<PieChartData> GetPopulationData() {
        List<PieChartData> dataList = new List<PieChartData>();

        int religions = GameManager.Instance.ReligionsManager.ReligionsCount;

        float totalPopulation = 0.0f;
        List<MapTile> mapTiles = GameManager.Instance.Map.MapTilesWithoutWater;
        for(int i = 0; i < mapTiles.Count; i++) {
            // As with income, the total covers all land tiles, not only the tiles the religions
            // hold.
            totalPopulation += mapTiles[i].Population.population;
        }

        for(int i = 1; i < religions; i++) {
            float singlePopulation = 0.0f;

            HashSet<MapTile> tiles = GameManager.Instance.ReligionsManager.GetReligionTiles(i);
            foreach(MapTile tile in tiles) {
                singlePopulation += tile.Population.population;
            }

            PieChartData data = new PieChartData();
            data.value = singlePopulation / totalPopulation;
            data.color = MapColors.GetColorForReligion(i);
            dataList.Add(data);
        }
        return dataList;
    }

    private void UpdateTerritoryChart() {
        List<PieChartData> dataList = GetTerritoryData();
        if(!initialized)
            territoryChart.Create(dataList);
        territoryChart.UpdateChart(dataList);
    }

    private List<PieChartData> GetTerritoryData() {
        List<PieChartData> dataList = new List<PieChartData>();

        int religions = GameManager.Instance.ReligionsManager.ReligionsCount;
        int totalTileCount = GameManager.Instance.Map.MapTilesWithoutWater.Count;

        for(int i = 1; i < religions; i++) {
            PieChartData data = new PieChartData();
            // The float cast stops integer division. For example, 12 of 48 tiles gives 0.25
            // instead of 0.
            data.value = GameManager.Instance.ReligionsManager.GetReligionTiles(i).Count / (float)totalTileCount;
            data.color = MapColors.GetColorForReligion(i);
            dataList.Add(data);
        }

        return dataList;
    }

    public static void PreloaderLoaded() {
        // Drops the static reference so that the next Initialize call sets a fresh one.
        instance = null;
    }
}

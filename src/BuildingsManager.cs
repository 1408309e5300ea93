/*
 * Drives the build menu. It builds one BuildingsCategoryView per data category, chains them with
 * NGUI anchors under a toggle button, and slides the whole list in and out with categoriesTween.
 * The tween's y position is shared state: 50 means fully retracted, and Hide, TweenFinished and
 * DisableCategories test it before deactivating the button or the table. CategoryClicked is the
 * single entry point for clicks on both the button and the category views. The class also forwards
 * building lookups and weapon-price queries to the data asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingsManager : MonoBehaviour {
    private static BuildingsManager instance;

    public DestroyedBuilding destroyedBuildingReference;

    public BuildingView buildingModelReference;

    public BuildingView smallScreenBuildingModelReference;

    [SerializeField]
    private TweenPosition categoriesTween;

    [SerializeField]
    private BuildingsCategoryView categoryViewReference;

    [SerializeField]
    private UIRoot root;

    [SerializeField]
    private Transform categoriesTable;

    [SerializeField]
    private BuildingsDataHolder buildingsData;

    [SerializeField]
    private UIWidget categoryButton;

    [SerializeField]
    private UISprite categorySprite;

    private List<BuildingsCategoryView> categories = new List<BuildingsCategoryView>();

    private GameObject openedCategory;

    private bool opened;
    private bool initialized;

    private Vector3 buttonStartPosition;

    private float buttonTimer;
    /// <summary>
    /// Set when Hide is called mid-slide, so that TweenFinished hides the button once the list is
    /// retracted.
    /// </summary>
    private bool hideCategoryButton;

    private bool firstShow = true;

    public static BuildingsManager Instance {
        get {
            return instance;
        }
    }

    public bool Initialized {
        get { return initialized; }
    }

    public bool Opened {
        get { return opened; }
    }

    /// <summary>
    /// Sets the static instance and the arrow's rest position. BuildingModel.ResetID runs before
    /// each category's Initialize. The map-prepared event later leads to Show.
    /// </summary>
    public void Initialize() {
        instance = this;
        buttonStartPosition = new Vector3(-23.7f, 0.0f, 0.0f);

        BuildingModel.ResetID();
        for (int i = 0; i < buildingsData.Categories.Length; ++i) {
            buildingsData.Categories[i].Initialize();
        }
        GameManager.Instance.OnMapPrepared += HandleMapPrepared;
        categoriesTable.gameObject.SetActive(true);
        Hide();
    }

    public GameObject GetCategoryObject(int id) {
        return categories[id].gameObject;
    }

    /// <summary>
    /// While opened is set, this simulates a button click: SendMessage runs OnClick on the button's
    /// components, then the click is routed through CategoryClicked. Otherwise, if the tween is
    /// away from the origin, it plays in reverse toward its from position.
    /// </summary>
    public void Close() {
        if (opened) {
            categoryButton.SendMessage("OnClick");
            CategoryClicked(categoryButton.gameObject);
        } else if (categoriesTween.transform.localPosition != Vector3.zero) {
            categoriesTween.PlayReverse();
        }
    }

    public BuildingModel GetBuildingModel(int _id) {
        return buildingsData.GetBuildingModel(_id);
    }

    public void Hide() {
        // The button is removed at once only at y 50, the retracted position. Mid-slide the
        // request is deferred to TweenFinished.
        if (categoriesTween.transform.localPosition.y == 50.0f) {
            categoryButton.gameObject.SetActive(false);
            categoryButton.transform.localPosition = new Vector3(-100.0f, -72.0f, 0.0f);
        } else {
            hideCategoryButton = true;
        }
    }

    public void Show() {
        hideCategoryButton = false;

        categoryButton.gameObject.SetActive(true);
        // The first Show activates the table and queues DisableCategories one second later.
        if (firstShow) {
            categoriesTable.gameObject.SetActive(true);
            Invoke("DisableCategories", 1.0f);
            firstShow = false;
        }
    }

    public void CategoryClicked(GameObject category) {
        // Clicks during a category animation are dropped, and button clicks are throttled to one
        // per 0.5 seconds.
        if (BuildingsCategoryView.IsAnimating) {
            return;
        }

        if (category == categoryButton.gameObject) {
            if (Time.time < buttonTimer) {
                return;
            } else {
                buttonTimer = Time.time + 0.5f;
            }
        }

        // Records the open view, if any. When no view reports IsOpened, opened keeps its previous
        // value.
        for (int i = 0; i < categories.Count; ++i) {
            if (categories[i].IsOpened) {
                openedCategory = categories[i].gameObject;
                opened = true;
                break;
            }
        }
             
        if (opened) {
            // If the open category is clicked again, its own OnClick coroutine closes it, so only
            // the flag changes here. Clicking anything else collapses the open category.
            if (category == openedCategory) {
                opened = false;
                
            } else {
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
                openedCategory.GetComponent <BuildingsCategoryView>().Collapse();
            }

            
            // A different category becomes the recorded one, and its own coroutine opens it. The
            // button instead retracts the whole list and resets the arrow.
            if (category != categoryButton.gameObject) {
                openedCategory = category;
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            } else {
                opened = false;
                categoriesTween.Toggle();

                categorySprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
                categorySprite.transform.localPosition = buttonStartPosition;
            }
        } else {
            // With nothing open, a category click counts only when the list is fully extended at
            // categoriesTween.to.
            if (category != categoryButton.gameObject && categoriesTween.transform.localPosition.y == categoriesTween.to.y) {
                openedCategory = category;
                opened = true;

                categorySprite.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -180.0f);
                categorySprite.transform.localPosition = new Vector3(-23.7f, -15.0f, 0.0f);

                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            } else if (category == categoryButton.gameObject) {
                categoriesTable.gameObject.SetActive(true);
                opened = false;

                // The button toggles the slide. From y 50 the list extends and the arrow turns
                // -180 degrees; otherwise it retracts and the arrow resets.
                if (categoriesTween.transform.localPosition.y == 50.0f) {
                    categoriesTween.Toggle();

                    categorySprite.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -180.0f);
                    categorySprite.transform.localPosition = new Vector3(-23.7f, -15.0f, 0.0f);
                } else {
                    categoriesTween.Toggle();

                    categorySprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    categorySprite.transform.localPosition = buttonStartPosition;
                }
            }
        }
    }

    public void TweenFinished() {
        // Called when the slide ends. At the retracted position it schedules DisableCategories and
        // applies any Hide that was deferred during the slide.
        if (categoriesTween.transform.localPosition.y == 50.0f) {
            Invoke("DisableCategories", 1.0f);
            if (hideCategoryButton) {
                hideCategoryButton = false;
                categoryButton.gameObject.SetActive(false);
                categoryButton.transform.localPosition = new Vector3(-100.0f, -72.0f, 0.0f);
            }
        }
    }

    private void DisableCategories() {
        // Checked again after the delay, because the list may have extended in the meantime.
        if (categoriesTween.transform.localPosition.y == 50.0f) {
            categoriesTable.gameObject.SetActive(false);
        }
    }

    public List<BuildingModel> GetBuildingModelsWithParam(Params.IDS paramId) {
        return buildingsData.GetBuildingModelsWithParam(paramId);
    }

    /// <summary>
    /// A price of 0 doubles as "none found yet", so the result is 0 when no building is a weapon.
    /// Weapon costs 30, 10, 20 give 10.
    /// </summary>
    public int GetCheapsetWeaponPrice() {
        int cheapestPrice = 0;
        for (int j = 0; j < buildingsData.Categories.Length; ++j) {
            for (int i = 0; i < buildingsData.Categories[j].Buildings.Count; ++i) {
                if (buildingsData.Categories[j].Buildings[i].IsWeapon) {
                    int cost = buildingsData.Categories[j].Buildings[i].GetCost();
                    cheapestPrice = cheapestPrice == 0 ? cost : Mathf.Min(cheapestPrice, cost);
                }
            }
        }
        return cheapestPrice;
    }

    /// <summary>
    /// Returns the costliest weapon costing at or under gold. The strict &lt; keeps the first of
    /// equally priced weapons. Returns null when none fits.
    /// </summary>
    public BuildingModel GetMostExpensiveWeaponWithinGold(int gold) {
        BuildingModel mostExpensiveWeapon = null;
        for (int j = 0; j < buildingsData.Categories.Length; ++j) {
            for (int i = 0; i < buildingsData.Categories[j].Buildings.Count; ++i) {
                if (buildingsData.Categories[j].Buildings[i].IsWeapon && buildingsData.Categories[j].Buildings[i].GetCost() <= gold) {
                    if (mostExpensiveWeapon == null || mostExpensiveWeapon.GetCost() < buildingsData.Categories[j].Buildings[i].GetCost()) {
                        mostExpensiveWeapon = buildingsData.Categories[j].Buildings[i];
                    }
                }
            }
        }
        return mostExpensiveWeapon;
    }

    private void Start() {
        categoriesTable.gameObject.SetActive(false);
        InitializeCategories();
    }

    private void HandleMapPrepared() {
        // Not used in tutorials. After 0.5 seconds, PostShow shows the button only if religion id
        // 1 has tiles.
        if (!GameManager.Instance.IsTutorial) {
            Invoke("PostShow", 0.5f);
        }
    }

    private void PostShow() {
        if (GameManager.Instance.ReligionsManager.GetReligionTilesCount(1) > 0) {
            Show();
        }
    }

    private void InitializeCategories() {
        if (categoryViewReference == null) {
            Debug.LogError("Category View reference not set");
            return;
        }

        UIWidget previous = categoryButton;
        // Each category panel gets the UI root height, minus 60 per category plus one, minus 100.
        // Height 900 with 4 categories gives 900 - 300 - 100 = 500.
        int buildingsPanelHeight = root.manualHeight - 60 * (buildingsData.Categories.Length + 1) - 100;
        int regularBuildingsPanelHeight = root.manualHeight - 60 * (buildingsData.Categories.Length + 1) - 100;
        for (int i = 0; i < buildingsData.Categories.Length; ++i) {
            BuildingsCategoryView view = Instantiate(categoryViewReference) as BuildingsCategoryView;
            view.Setup(GetCategoryByViewIndex(i), buildingsPanelHeight, this, regularBuildingsPanelHeight);
            view.transform.parent = categoriesTable.transform;
            view.transform.localScale = Vector3.one;
            // Views are placed 60 units apart. Starting from the button, each widget's top anchor
            // is chained to the next view's bottom point.
            view.transform.localPosition = new Vector3(-127.0f, 16 + 60 * i, 0.0f);

            previous.topAnchor.target = view.BottomPoint;
            previous.topAnchor.SetVertical(view.transform, -65.0f);

            previous = view.Widget;
            categories.Add(view);
        }

        // Needs at least one category, because the button is re-anchored to the first view.
        categoryButton.topAnchor.SetVertical(categories[0].transform, -30.0f);

        // The slide runs from y 50 (retracted) to 65 units below per category, e.g. -260 for 4
        // categories, and starts retracted.
        categoriesTween.to = new Vector3(0.0f, -buildingsData.Categories.Length * 65, 0.0f);
        categoriesTween.from = new Vector3(0.0f, 50.0f, 0.0f);
        categoriesTween.transform.localPosition = categoriesTween.from;

        initialized = true;
    }

    private BuildingsCategory GetCategoryByViewIndex(int _index) {
        for (int i = 0; i < buildingsData.Categories.Length; ++i) {
            if (buildingsData.Categories[i].IndexOnView == _index) {
                return buildingsData.Categories[i];
            }
        }

        // Falls back to array position when no category claims this view index.
        return buildingsData.Categories[_index];
    }

    public void Restore() {
        BuildingView.gold = 0;
        BuildingView.turn = 0;
    }

    public static void PreloaderLoaded() {
        instance = null;
    }
}

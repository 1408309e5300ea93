/*
 * One collapsible category in the build menu. BuildingsManager calls Setup, which spawns a
 * BuildingView per building into a clipped, scrollable panel and sizes the background and scroll
 * bar to the given height. A click goes through BuildingsManager.CategoryClicked and then a
 * coroutine that flips the vertical scale of scaleTween between 0 and 1. While the menu is open,
 * Update refreshes one building's affordability per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingsCategoryView : MonoBehaviour {
    /// <summary>
    /// This flag is static, so every category view and BuildingsManager read the same value and
    /// ignore clicks while any category animates.
    /// </summary>
    public static bool IsAnimating = false;

    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private Transform bottomPoint;

    [SerializeField]
    private UIWidget widget;

    [SerializeField]
    private UISprite background;

    private BuildingsCategory category;
    private BuildingsManager manager;

    [SerializeField]
    private UIPanel buildingsPanel;

    [SerializeField]
    private Transform buildingsTable;

    private List<BuildingView> buildingViews = new List<BuildingView>();

    [SerializeField]
    private UITweener scaleTween;

    [SerializeField]
    private UIPanel mainPanel;

    [SerializeField]
    private UIScrollBar scrollBar;

    private Color baseLabelColor;
    private Color lockedLabelColor;

    private int viewIndex;

    private bool isOpened;
    private int currentViewIndex;

    public Transform BottomPoint {
        get { return bottomPoint; }
    }

    public UIWidget Widget {
        get { return widget; }
    }

    public bool IsOpened {
        get { return isOpened; }
    }

    public void Setup(BuildingsCategory _category, int height, BuildingsManager _manager, int regularHeight) {
        category = _category;
        icon.spriteName = category.IconName;
        label.text = category.Name.ToUpper();

        // The locked colour is the label's own colour with alpha 0.2. Update swaps between the two
        // colours.
        baseLabelColor = label.color;
        lockedLabelColor = label.color;
        lockedLabelColor.a = 0.2f;

        background.SetDimensions(304, height);
        // BottomPoint sits at the panel's bottom edge. BuildingsManager anchors the preceding
        // widget's top to it.
        bottomPoint.localPosition = new Vector3(0.0f, -height, 0.0f);

        manager = _manager;

        UIScrollView scrollView = buildingsPanel.GetComponent<UIScrollView>();

        for (int i = 0; i < category.Buildings.Count; ++i) {
            // The prefab depends on screen size. Each entry sits 150 units below the previous one,
            // so the third entry is at y = -300.
            BuildingView item = Instantiate(DeviceSizeDetector.IsDeviceLarge ? manager.buildingModelReference : manager.smallScreenBuildingModelReference) as BuildingView;
            item.Setup(category.Buildings[i], category);
            item.transform.parent = buildingsTable;
            item.transform.localPosition = new Vector3(0.0f, -150 * i, 0.0f);
            item.transform.localScale = Vector3.one;

            // All three drag areas forward drags to the panel's scroll view, so dragging anywhere
            // on an entry scrolls the list.
            item.DragScrollView.scrollView = scrollView;
            item.InfoDragScroll.scrollView = scrollView;
            item.BuyDragScroll.scrollView = scrollView;
            buildingViews.Add(item);
        }

        buildingsPanel.SetRect(100.0f, DeviceSizeDetector.IsDeviceLarge ? -150 : -80, 250.0f, height);

        if (height < regularHeight) {
            buildingsPanel.clipOffset = new Vector2(0.0f, -40.0f);
        } else {
            buildingsPanel.clipOffset = new Vector2(0.0f, -126.0f);
        }
        
        buildingsPanel.clipOffset = new Vector2(0.0f, -36.0f);
        buildingsPanel.Refresh();
        // The scroll bar is centred on the panel height, its widgets are stretched to that height,
        // and then it is forced to recompute.
        scrollBar.transform.localPosition = new Vector3(scrollBar.transform.localPosition.x, -height / 2, 0.0f);
        scrollBar.foregroundWidget.SetDimensions(10, height);
        scrollBar.backgroundWidget.SetDimensions(10, height);
        scrollBar.ForceUpdate();
        scrollView.UpdateScrollbars();
    }

    private void Update() {
       
        // Categories other than view index 0 stay greyed out until the expansion has been placed.
        if (category.IndexOnView > 0) {
            if (GameManager.Instance.ExpansionPlaced) {
                label.color = baseLabelColor;
            } else {
                label.color = lockedLabelColor;
            }
        }
        if (!manager.Opened || GameManager.Instance.Map == null || !GameManager.Instance.Map.HasBegun) {
            return;
        }
        
        BuildingView.gold = GameManager.Instance.Gold;
        
        // Views are refreshed round-robin, one per frame, so with 4 views each one updates every
        // 4th frame. The category needs at least one building for this indexing and modulo to
        // work.
        buildingViews[currentViewIndex].UpdateStatus();

        currentViewIndex = (currentViewIndex + 1) % buildingViews.Count;
    }

    private void OnClick() {
        if (!GameManager.Instance.ExpansionPlaced && category.IndexOnView > 0) {
            GUIPopup.Show("Build the expansion first", GUIPopupType.OK);
            return;
        }

        if (IsAnimating) {
            return;
        }

        // The manager is called first, while IsOpened still holds the pre-click state that it
        // inspects.
        manager.CategoryClicked(gameObject);
        StartCoroutine(TweenScale());
    }

    public void Collapse() {
        StartCoroutine(TweenScale());
    }

    private IEnumerator TweenScale() {
        IsAnimating = true;

        // The target mirrors the start: scale 0 opens to 1, and scale 1 closes to 0.
        float _startScale = scaleTween.transform.localScale.y;
        float _targetScale = 1 - _startScale;

        yield return null;

        float _timer = 0.0f;

        while (_timer <= 1.0f) {
            // Adding 2.5 × deltaTime per frame makes the animation last about 0.4 seconds. Lerp
            // clamps any overshoot past 1.
            _timer += Time.deltaTime * 2.5f;
            scaleTween.transform.localScale = new Vector3(1.0f, Mathf.Lerp(_startScale, _targetScale, _timer), 1.0f);
            yield return null;
        }

        // The scale snaps to the exact target, then the panel is marked dirty so it redraws at the
        // final size.
        scaleTween.transform.localScale = new Vector3(1.0f, _targetScale, 1.0f);

        mainPanel.SetDirty();
        IsAnimating = false;

        // Only a target of exactly 1 counts as opened.
        if (_targetScale == 1) {
            isOpened = true;
        } else {
            isOpened = false;
        }
    }
}

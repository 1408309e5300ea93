/*
 * The main level's buildings menu as the scene held it: the categories button and table that BuildingsManager
 * slides in and out, its category and building views (prefabs it copies per category and building), the
 * destroyed building prefab, the buildings data (Resources/Buildings.json) and the upgrade viewer with its
 * sliding panel, its rows' buy buttons and its cancel button.
 */
using UnityEngine;

public static class BuildingsSetup
{
    public static BuildingsManager Build(Transform _ui, UIRoot _root, HUDController _hud)
    {
        BuildingsManager _manager = SceneSetup.Make<BuildingsManager>("Buildings", _ui);
        _manager.destroyedBuildingReference = SceneSetup.Prefab<DestroyedBuilding>("DestroyedBuilding");
        _manager.buildingModelReference = Engine.MakeAsset(() =>
        {
            BuildingView _view = SceneSetup.Make<BuildingView>("BuildingView", null);
            SceneSetup.Set(_view, "buyDragScroll", SceneSetup.Button(_view.transform, "Buy", _view, "Buy").gameObject.AddComponent<UIDragScrollView>());
            SceneSetup.Set(_view, "infoDragScroll", SceneSetup.Button(_view.transform, "Info", _view, "ShowInfoPopup").gameObject.AddComponent<UIDragScrollView>());
            return _view;
        });
        _manager.smallScreenBuildingModelReference = _manager.buildingModelReference;
        SceneSetup.Set(_manager, "root", _root);
        SceneSetup.Set(_manager, "buildingsData", Resources.Load<BuildingsDataHolder>("Buildings"));
        SceneSetup.Set(_manager, "categoryViewReference", Engine.MakeAsset(() =>
        {
            BuildingsCategoryView _view = SceneSetup.Make<BuildingsCategoryView>("BuildingsCategoryView", null);
            // The folding part, scaled to nothing while the category is closed, holds the list and its scroll bar.
            TweenScale _scale = SceneSetup.Field<TweenScale>(_view, "scaleTween");
            _scale.enabled = false;
            _scale.transform.localScale = new Vector3(1f, 0f, 1f);
            UIPanel _panel = SceneSetup.Field<UIPanel>(_view, "buildingsPanel", _scale.transform);
            _panel.gameObject.AddComponent<UIScrollView>();
            SceneSetup.Field(_view, "buildingsTable", _panel.transform);
            UIScrollBar _scrollBar = SceneSetup.Field<UIScrollBar>(_view, "scrollBar", _scale.transform);
            _scrollBar.foregroundWidget = SceneSetup.Make<UIWidget>("Foreground", _scrollBar.transform);
            _scrollBar.backgroundWidget = SceneSetup.Make<UIWidget>("Background", _scrollBar.transform);
            return _view;
        }));

        TweenPosition _tween = SceneSetup.Field<TweenPosition>(_manager, "categoriesTween");
        _tween.enabled = false;
        // At its closed place, so that Initialize's Hide hides the button at once on the menu.
        _tween.transform.localPosition = new Vector3(0f, 50f, 0f);
        _tween.onFinished.Add(new EventDelegate(_manager, "TweenFinished"));
        SceneSetup.Field(_manager, "categoriesTable", _tween.transform);
        UIWidget _button = SceneSetup.Field<UIWidget>(_manager, "categoryButton");
        SceneSetup.Button(_button.gameObject, null, null).onClick.Add(new EventDelegate(() => _manager.CategoryClicked(_button.gameObject)));
        SceneSetup.Field<UISprite>(_manager, "categorySprite", _button.transform);

        BuildingUpgradeViewer _upgrades = SceneSetup.Make<BuildingUpgradeViewer>("BuildingUpgradeViewer", _ui);
        BuildingUpgradeItemView _item = Engine.MakeAsset(() =>
        {
            BuildingUpgradeItemView _view = SceneSetup.Make<BuildingUpgradeItemView>("BuildingUpgradeItemView", null);
            SceneSetup.Set(_view, "buyButton", SceneSetup.Button(_view.transform, "Buy", _view, "Buy").gameObject);
            return _view;
        });
        // The sliding panel holds the header, the rows and the cancel button.
        Transform _panel = SceneSetup.Make("showTween", _upgrades.transform, false).transform;
        SceneSetup.Set(_upgrades, "showTween", SceneSetup.Slide(_panel.gameObject, 0, new Vector3(1000f, 0f, 0f), Vector3.zero, _upgrades, "HideViewer"));
        foreach (string _label in new[] { "buildingName", "currentStats", "currentLevel" })
        {
            SceneSetup.Field<UILabel>(_upgrades, _label, _panel);
        }
        SceneSetup.Field<UIProgressBar>(_upgrades, "progressBar", _panel);
        SceneSetup.Field<UISprite>(_upgrades, "icon", _panel);
        SceneSetup.Set(_upgrades, "cancelButton", SceneSetup.Button(_panel, "CancelUpgrade", _upgrades, "CancelUpgrading", false).gameObject);
        SceneSetup.Set(_upgrades, "itemReference", _item);
        SceneSetup.Set(_upgrades, "iPhoneItemReference", _item);

        BuildingPreview _preview = SceneSetup.Make<BuildingPreview>("BuildingPreview", _ui);
        GameObject _previewTween = SceneSetup.Field(_preview, "tween", null, false);
        SceneSetup.Slide(_previewTween, 10, new Vector3(1000f, 0f, 0f), Vector3.zero);
        SceneSetup.Slide(_previewTween, 9, Vector3.zero, new Vector3(1000f, 0f, 0f), _preview, "TweenFinished");
        SceneSetup.Set(_preview, "cancelButton", SceneSetup.Button(_previewTween.transform, "CancelOperation", _preview, "CancelOperation").gameObject);
        foreach (string _label in new[] { "title", "description", "extraNote" })
        {
            SceneSetup.Field<UILabel>(_preview, _label, _previewTween.transform);
        }
        SceneSetup.Field<UISprite>(_preview, "icon", _previewTween.transform);
        _hud.buildingPreview = _preview;
        return _manager;
    }
}

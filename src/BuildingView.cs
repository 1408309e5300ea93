/*
 * Shows one purchasable building in the build menu and lets the player buy it or open its info
 * panel. BuildingsCategoryView calls Setup once per building, then keeps calling UpdateStatus to
 * dim the entry when gold is short. Buy spends the gold and hands the model to a placement state
 * in GameManager's ActionsStateMachine.
 */
using System;
using UnityEngine;

public class BuildingView : MonoBehaviour {
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel propertiesLabel;
    [SerializeField]
    private UILabel costLabel;
    [SerializeField]
    private UIDragScrollView dragScrollView;

    [SerializeField]
    private UIDragScrollView buyDragScroll;

    [SerializeField]
    private UIDragScrollView infoDragScroll;

    [SerializeField]
    private UISprite buyIcon;

    private BuildingModel buildingModel;

    private BuildingsCategory category;

    public static int gold = 0;
    public static int turn;
	private static Action kk; 

    public BuildingModel Model {
        get { return buildingModel; }
    }

    public UIDragScrollView DragScrollView {
        get { return dragScrollView; }
    }

    public UIDragScrollView BuyDragScroll {
        get {
            return buyDragScroll;
        }
    }

    public UIDragScrollView InfoDragScroll {
        get {
            return infoDragScroll;
        }
    }

    /// <summary>
    /// Fills the icon and labels from the model. The cost label shows GetCost(0), the level-0
    /// price, and nothing here updates it afterwards.
    /// </summary>
    public void Setup(BuildingModel _buildingModel, BuildingsCategory _category) {
        category = _category;
        buildingModel = _buildingModel;

        icon.spriteName = buildingModel.Icon;
        nameLabel.text = buildingModel.Name.ToUpper();
        costLabel.text = buildingModel.GetCost(0).ToString();
        propertiesLabel.text = GetProperties();
    }

    public void UpdateStatus() {
        // The entry is at full alpha when current gold covers GetCost() and at half alpha
        // otherwise. For example, gold 40 against a cost of 50 sets both the cost label and the
        // buy icon to 0.5.
        if (GameManager.Instance.Gold >= buildingModel.GetCost()) {
            costLabel.alpha = 1.0f;
            buyIcon.alpha = 1.0f;
        } else {
            costLabel.alpha = 0.5f;
            buyIcon.alpha = 0.5f;
        }
    }

    public void Buy() {
        // Buying needs enough gold and free placement tiles of the building's Size for religion id
        // 1. The gold is deducted here, before placement starts. Weapons go to
        // WeaponPlacementState; everything else goes to BuildingPlacementState.
        if (GameManager.Instance.Gold >= buildingModel.GetCost() && GameManager.Instance.Map.HasReligionFreePlacementTiles(1, buildingModel.Size)) {
            GameManager.Instance.Gold -= buildingModel.GetCost();
            
            if (!buildingModel.IsWeapon) {
                GameManager.Instance.ActionsStateMachine.ChangeState(new BuildingPlacementState(GameManager.Instance.ActionsStateMachine, buildingModel));
            } else {
                GameManager.Instance.ActionsStateMachine.ChangeState(new WeaponPlacementState(GameManager.Instance.ActionsStateMachine, buildingModel));
            }
        }
    }

    public void ShowInfoPopup() {
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        BuildingInfoPopup.ShowInfo(buildingModel.Info, () => {  });
    }

    private string GetProperties() {
        return buildingModel.GetPropertiesString();
    }
}

/*
 * One row of the upgrade list for a single level. Setup fills in the level number, the cost and
 * the bonus over the previous level; the owning viewer then calls one state setter to show the row
 * as owned, buyable, too expensive or locked. Buy passes the click back to the viewer, which
 * upgrades its current tile.
 */
using UnityEngine;

public class BuildingUpgradeItemView : MonoBehaviour {

	[SerializeField]
	private GameObject buyButton;
	[SerializeField]
	private UILabel statusInfo;
	[SerializeField]
	private UILabel levelInfo;
	[SerializeField]
	private UILabel levelBonuses;
	[SerializeField]
	private UILabel costLabel;
	[SerializeField]
	private UISprite backgroundSprite;
	[SerializeField]
	private GameObject CostItems;
	[SerializeField]
	private UIWidget mainWidget;

	private BuildingUpgradeViewer owner;

	private int level;
	public int Level { get{ return level; } }

	/// <summary>
	/// The row starts with the buy button hidden and the status empty until a state setter runs.
	/// </summary>
	public void Setup(BuildingUpgradeViewer _owner, BuildingModel _model, int _level) {
		owner = _owner;
		level = _level;
		levelInfo.text = _level.ToString();
		costLabel.text = _model.GetCost(_level).ToString();
		levelBonuses.text = _model.GetPropertiesStringLevelExclusive(_level);
		buyButton.SetActive(false);
		statusInfo.text = string.Empty;
	}

	public void SetOwned() {
		buyButton.SetActive(false);
		CostItems.SetActive(false);
		statusInfo.text = "OWNED";
	}

	public void SetNotEnoughCash(bool _isLocal) {
		buyButton.SetActive(false);
		CostItems.SetActive(false);
		levelBonuses.color = Color.gray;
		levelInfo.color = Color.gray;
		statusInfo.color = Color.gray;
		if(_isLocal) {
			statusInfo.text = "Not enough\ngold.";
		} else {
			statusInfo.text = string.Empty;
		}
	}

	public void SetLocked(bool duringBuilding, bool isLocal) {
		buyButton.SetActive(false);
		CostItems.SetActive(false);
		levelBonuses.color = Color.gray;
		levelInfo.color = Color.gray;
		statusInfo.color = Color.gray;

		if(isLocal) {
			if(!duringBuilding) {
				// Points to the level before this row, so the row for level 4 reads LEVEL 3.
				statusInfo.text = "First unlock\nLEVEL "+ (level-1).ToString();
			} else {
				statusInfo.text = "Wait for\nupgrade";
			}
		} else {
			statusInfo.text = string.Empty;
		}
	}

	public void SetToBuy(bool isLocal) {
		// Only the local side gets the buy button and cost, and the background is resized to 320
		// by 220 to fit them. The labels lose the grey of a too expensive or locked row.
		levelBonuses.color = Color.white;
		levelInfo.color = Color.white;
		statusInfo.color = Color.white;
		if(isLocal) {
			buyButton.SetActive(true);
			CostItems.SetActive(true);
			backgroundSprite.SetDimensions(320, 220);
		}
		statusInfo.text = string.Empty;
	}

	public void Buy() {
		owner.Upgrade();
	}
}

/*
 * A ruin left on a tile after its building is destroyed. Create pays out a tenth of the building's
 * cost at that level, floored, so a cost of 125 gives 12 coins. After 30 seconds of game time the
 * ruin removes itself from its owner tile.
 */
using UnityEngine;

public class DestroyedBuilding : MonoBehaviour {
    private MapTile owner;
    private float timer = 30.0f;

    public void Create(MapTile _owner, int currentReligionId, int previousOwnerId, int attackReligion, int buildingId, int level) {
        owner = _owner;
        int coins = Mathf.FloorToInt(BuildingsManager.Instance.GetBuildingModel(buildingId).GetCost(level) * 0.1f);

        // The two cases that spawn a coin object are: attackReligion 1 with a previous owner other
        // than 1, or attackReligion -1 with current owner 1 and a previous owner other than 1.
        // Otherwise a random one of the two owners gets the coins as an action queued for their
        // current turn.
        if (attackReligion == 1 && previousOwnerId != 1 || attackReligion == -1 && currentReligionId == 1 && previousOwnerId != 1) {
            GameManager.Instance.CoinsManager.CreateCoin(transform, coins, (currentReligionId == 1 ? previousOwnerId : currentReligionId));
        } else {
            Player player = GameManager.Instance.CurrentGame.PlayersManager.GetPlayer(Random.value > 0.5f ? currentReligionId : previousOwnerId);
            Sync.getInstance().addPlayerAction(new GetCoinPlayerAction(player, null, coins), player.CurrentTurn);
        }
    }

    private void Update() {
        timer -= GameTime.DeltaTime;

        if (timer <= 0.0f) {
            DestroyBuilding();
        }
    }

    private void DestroyBuilding() {
        owner.RemoveDestroyedBuilding();
        Destroy(gameObject);
    }
}

/*
 * Lets the player aim a weapon. Time is paused and tiles of religions 2 and up are offered. The
 * player picks one tile, which together with the weapon's surrounding area forms the target, and a
 * confirm popup either queues the weapon action or resets the choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponPlacementState : ABaseActionState
{
	private BuildingModel weapon;
	private MapTile startTile;
	private HashSet<MapTile> possibleArea;
	private HashSet<MapTile> selectedTiles;

	public WeaponPlacementState(ActionStateMachine _stateMachine, BuildingModel _building)
	{
		stateMachine = _stateMachine;
		weapon = _building;
	}

	public override void Begin()
	{
		GameTime.TimeScale = 0f;
		TreeViewController.Instance.HideButton();
		BuildingsManager.Instance.Close();
		BuildingsManager.Instance.Hide();
		StatisticsManager.Instance.HideButton();

		HUDController.Instance.buildingPreview.Show(weapon, CancelOperation);
		HUDController.Instance.buildingPreview.ExtraNote = "CHOOSE\nA DESTINATION TILE.";

		GameManager.Instance.Map.UpdateVisuals = false;

		possibleArea = new HashSet<MapTile>();

		// Religions from index 2 up form the valid target area, so ids 0 and 1 are never offered.
		for (int x = 2; x < GameManager.Instance.ReligionsManager.ReligionsCount; x++)
		{
			var tiles = GameManager.Instance.ReligionsManager.GetReligionTiles(x);
			foreach (var tile in tiles)
			{
				possibleArea.Add(tile);
			}
		}

		var gameTiles = GameManager.Instance.Map.MapTiles;
		foreach (var tile in gameTiles)
		{
			if (possibleArea.Contains(tile))
			{
				tile.SetCustomVisual(MapVisual.SELECTABLE);
			}
			else
			{
				tile.SetCustomVisual(MapVisual.DISABLED);
			}
		}
	}

	public override bool ProcessTileSelection(MapTile _tile)
	{
		// Tiles with a religion below 2 are rejected, and so is any click made while a choice is
		// waiting for confirmation.
		if (_tile.ReligionId < 2 || startTile != null)
			return false;

		startTile = _tile;
		selectedTiles = new HashSet<MapTile>();
		selectedTiles.Add(startTile);

		// Grows the selection outward from the start tile by the weapon's area size.
		WorldMap.GetMapArea(ref selectedTiles, startTile, weapon.Area);

		var gameTiles = GameManager.Instance.Map.MapTiles;
		foreach (var tile in gameTiles)
		{
			if (selectedTiles.Contains(tile))
			{
				tile.SetCustomVisual(Color.red);
			}
			else
			{
				tile.SetCustomVisual(MapVisual.DISABLED);
			}
		}

		AcceptPopup.ShowAccept(_result =>
		{
			if (_result)
			{
                // The action is queued for the player's current turn instead of being applied
                // here.
                Sync.getInstance().addPlayerAction(new UseWeaponPlayerAction(GameManager.Instance.Player, weapon, _tile, selectedTiles), GameManager.Instance.Player.CurrentTurn);
                stateMachine.ChangeState(new IdleActionState(stateMachine));
			}
			else
			{
				// Declining clears the start tile so another tile can be picked.
				startTile = null;
				foreach (var tile in selectedTiles)
				{
					tile.RestoreVisual();
				}
				selectedTiles.Clear();
				RefreshVisuals();
			}
		});
		// Returns true to report the click as handled, even while the popup is still open.
		return true;
	}

	public override void RefreshVisuals()
	{
		var gameTiles = GameManager.Instance.Map.MapTiles;
		foreach (var tile in gameTiles)
		{
			// Before any choice is made, selectedTiles is null, so only the selectable and
			// disabled looks apply.
			if (selectedTiles != null && selectedTiles.Contains(tile))
			{
				tile.SetCustomVisual(MapVisual.SELECTED);
			}
			else
			{
				if (possibleArea.Contains(tile))
				{
					tile.SetCustomVisual(MapVisual.SELECTABLE);
				}
				else
				{
					tile.SetCustomVisual(MapVisual.DISABLED);
				}
			}
		}
	}

	private void CancelOperation()
	{
		stateMachine.ChangeState(new IdleActionState(stateMachine));
	}

	public override void End()
	{
		HUDController.Instance.buildingPreview.Hide();
		GameManager.Instance.Map.UpdateVisuals = true;
		TreeViewController.Instance.ShowButton();
		BuildingsManager.Instance.Show();
		StatisticsManager.Instance.ShowButton();
		// Restores the time scale that Begin paused.
		GameTime.TimeScale = 1f;
	}
}

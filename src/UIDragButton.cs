/*
 * Fires a button's click handlers at most once per drag, and only when the drag moves in the
 * chosen direction. OnDrag checks the direction and the dragged flag, while OnDragEnd clears the
 * flag and can reverse the direction.
 */
using UnityEngine;

public class UIDragButton : UIButton
{
	public enum Direction
	{
		Up,
		Down,
		Left,
		Right
	}

	[SerializeField]
	private UIDragButton.Direction dragDirection;
	
	[SerializeField]
	private bool playTweenOnDrag = true;
	
	[SerializeField]
	private bool toggleDirection = true;
	
	/// <summary>
	/// Set by the first accepted movement and cleared in OnDragEnd.
	/// </summary>
	private bool dragged;

	private void OnDragEnd()
	{
		this.dragged = false;
		// Reverses the direction on the same axis, so Down becomes Up and Right becomes Left.
		if (this.toggleDirection)
		{
			if (this.dragDirection == UIDragButton.Direction.Down)
			{
				this.dragDirection = UIDragButton.Direction.Up;
			}
			else if (this.dragDirection == UIDragButton.Direction.Up)
			{
				this.dragDirection = UIDragButton.Direction.Down;
			}
			else if (this.dragDirection == UIDragButton.Direction.Right)
			{
				this.dragDirection = UIDragButton.Direction.Left;
			}
			else if (this.dragDirection == UIDragButton.Direction.Left)
			{
				this.dragDirection = UIDragButton.Direction.Right;
			}
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (!this.DirectionIsValid(delta) || delta.magnitude < 1f || this.dragged)
		{
			return;
		}
		// The null check stops this firing while another button's handlers are running.
		if (UIButton.current == null && base.isEnabled)
		{
			this.dragged = true;
			if (this.playTweenOnDrag)
			{
				foreach (UIPlayTween playTween in base.GetComponents<UIPlayTween>())
				{
					playTween.Play(true);
				}
			}
			// Handlers read UIButton.current to see which button fired, so it is reset afterwards.
			UIButton.current = this;
			EventDelegate.Execute(this.onClick);
			UIButton.current = null;
		}
	}

	private bool DirectionIsValid(Vector2 _delta)
	{
		// The larger component picks the axis, so a delta of (3, 5) counts as vertical and only Up
		// passes; equal components also count as vertical.
		if (Mathf.Abs(_delta.x) > Mathf.Abs(_delta.y))
		{
			if (this.dragDirection == UIDragButton.Direction.Down || this.dragDirection == UIDragButton.Direction.Up)
			{
				return false;
			}
			if (_delta.x > 0f && this.dragDirection == UIDragButton.Direction.Right)
			{
				return true;
			}
			if (_delta.x < 0f && this.dragDirection == UIDragButton.Direction.Left)
			{
				return true;
			}
		}
		else
		{
			if (this.dragDirection == UIDragButton.Direction.Right || this.dragDirection == UIDragButton.Direction.Left)
			{
				return false;
			}
			if (_delta.y > 0f && this.dragDirection == UIDragButton.Direction.Up)
			{
				return true;
			}
			if (_delta.y < 0f && this.dragDirection == UIDragButton.Direction.Down)
			{
				return true;
			}
		}
		return false;
	}
}

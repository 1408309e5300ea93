// Stand-in for NGUI's UIButtonColor: the button state and the widget colour of its Normal state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState;
	bool mDefaultSet;
	Color mDefaultColor;

	// The colour the widget on this object shows in the Normal state (taken from the widget until set).
	public Color defaultColor
	{
		get
		{
			if (!mDefaultSet)
			{
				UIWidget w = GetComponent<UIWidget>();
				mDefaultColor = w != null ? w.color : Color.white;
				mDefaultSet = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mDefaultSet = true;
			if (mState == State.Normal) ApplyColor();
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
		if (state == State.Normal) ApplyColor();
	}

	void ApplyColor()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = defaultColor;
	}
}

/*
 * A slide-in NGUI panel that shows a building's name, icon and full level-0 stats, with an
 * optional cancel button bound to an action the caller supplies. Show and Hide start its tweens,
 * and TweenFinished, called when a tween ends, turns the panel off only once it rests at x 1000.
 */
using UnityEngine;
using System;

public class BuildingPreview : MonoBehaviour {

	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel description;	
	[SerializeField]
	private UISprite icon; 
	[SerializeField]
	private UILabel extraNote;
	[SerializeField]
	private GameObject tween;
	[SerializeField]
	private GameObject cancelButton;


	public string ExtraNote {
		get { return extraNote.text; }
		set { extraNote.text = value; }
	}

	[SerializeField]
	private UITweener extraTween;

	private Action cancelHandler;

	public void Show(BuildingModel _model, Action OnCancel) {

		tween.gameObject.SetActive(true);
		NGUITools.PlayTweens(tween,false, 10);
		extraTween.enabled = true;
		cancelHandler = OnCancel;

		// The cancel button appears only when a handler is given.
		if(cancelHandler == null) {
			cancelButton.SetActive(false);
		} else {
			cancelButton.SetActive(true);
		}

		title.text = _model.Name;
		description.text = _model.GetPropertiesString();
		icon.spriteName = _model.Icon;
		extraNote.text = string.Empty;
	}

	public void TweenFinished() {
		if(tween.transform.localPosition.x == 1000) {
			tween.gameObject.SetActive(false);
		}
	}

	public void Hide() {
		NGUITools.PlayTweens(tween, false, 9);
		extraTween.enabled = false;
		// Dropping the handler makes a later CancelOperation do nothing.
		cancelHandler = null;
	}

	public void CancelOperation() {
		if(cancelHandler != null)
			cancelHandler();
	}
}

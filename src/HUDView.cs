/*
 * Draws the HUD that HUDController drives. In Awake it takes the sibling controller, subscribes
 * its three label handlers to the controller's day, gold and token delegates, and shows 0 until
 * the first value arrives. The remaining methods toggle panels or play tweens when the controller
 * calls them.
 */
using UnityEngine;

[RequireComponent(typeof(HUDController))]
public class HUDView : MonoBehaviour
{
    // Labels in header
    [SerializeField]
    private UILabel dayLabel;

    [SerializeField]
    private UILabel goldLabel;

    [SerializeField]
    private UILabel godTokensLabel;

    // Sliders settings of time
    [SerializeField]
    private UISlider timeSlider;
    
    [SerializeField]
    private GameObject visualSwitches;
    
    [SerializeField]
    private GameObject baseElements;

    [SerializeField]
    private GameObject piggybankTween;

    [SerializeField]
    private GameObject tokenBankTween;

    [SerializeField]
    private Animation tokenBankAnimation;

    [SerializeField]
    private GameObject startInfo;
    
    [SerializeField]
    private GameObject trayMoney;

    private HUDController controller;

    [SerializeField]
    private GameObject hint;
    public void ShowHint()
    {
        hint.SetActive(true);
    }

    public void HideHint()
    {
        hint.SetActive(false);
    }
    public void ShowPlaceStartInfo() {
        NGUITools.PlayTweens(startInfo, false, 333);
    }

	public void HideBaseElements()
	{
		baseElements.SetActive(false);
	}
	
	public void ShowBaseElements()
	{
		baseElements.SetActive(true);
	}

    public void ShowTrayMoney()
    {
        trayMoney.SetActive(true);
    }

	public void PlayPiggybank()
	{
        // The tray money display is hidden before the piggybank tween starts.
        trayMoney.SetActive(false);
		NGUITools.PlayTweens(piggybankTween, false, 100);
	}
	
	public void PlayTokenBank()
	{
        NGUITools.PlayTweens(tokenBankTween, false, 100);
	    // Stopping, rewinding and setting the clip time to 0 makes each call restart "tokenCase"
	    // from its first frame, even if it is already playing.
	    tokenBankAnimation.Stop();
	    tokenBankAnimation.Rewind();
	    tokenBankAnimation["tokenCase"].time = 0;
	    tokenBankAnimation.Play("tokenCase");
	}

    public void SetTimeSlider(float _value)
    {
        timeSlider.value = _value;
    }

	public void ShowVisualSwitches()
	{
		// A local position of zero counts as shown: Show returns when the panel is already at the
		// origin, and Hide below acts only when it is there.
		if (visualSwitches.transform.localPosition == Vector3.zero)
			return;

		NGUITools.PlayTweens(visualSwitches, false, 10);
	}
	
	public void HideVisualSwitches()
	{
		if (visualSwitches.transform.localPosition != Vector3.zero)
			return;
		
		NGUITools.PlayTweens(visualSwitches, false, 20);
	}

    // Change day-date on screen
    private void DayChangeHandler(int _day)
    {
        dayLabel.text = _day.ToString();
    }

    // Change gold on screen
    private void GoldChangeHandler(int _gold)
    {
        goldLabel.text = _gold.ToString();
    }

    // Change god tokens on screen
    private void GodTokensChangedHandler(int _tokens)
    {
        godTokensLabel.text = _tokens.ToString();
    }

    void Awake()
    {
        controller = GetComponent<HUDController>();
        // The subscriptions use +=, which works on the controller's still-null delegates, so the
        // order in which the two Awakes run does not matter.
        controller.OnDayChanged += DayChangeHandler;
        controller.OnGoldChanged += GoldChangeHandler;
        controller.OnGodTokensChanged += GodTokensChangedHandler;

        // Seeds the labels with 0 so no placeholder text shows before the first setter call.
        GoldChangeHandler(0);
        DayChangeHandler(0);
        GodTokensChangedHandler(0);
    }
}

/*
 * One log row: SetData sets the icon sprite, text and color, StartFadeout sets the alpha tween's
 * duration and plays it, and ResetToBegining rewinds and replays it with that duration.
 */
using UnityEngine;

public class LogItem : MonoBehaviour 
{
    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UILabel text;

    [SerializeField]
    private TweenAlpha alphaTween;

    [SerializeField]
    private UISprite mainAlphaSprite;

    public void SetData(string _icon,string _text,Color _textColor)
    {
        icon.spriteName = _icon;
        text.text = _text;
        text.color = _textColor;

    }

    public void StartFadeout(float _time)
    {
        alphaTween.duration = _time;
        alphaTween.PlayForward();
    }

    public void ResetToBegining()
    {
        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();
    }
}

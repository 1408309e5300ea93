using UnityEngine;
using System.Collections;

public class ScreenNote : MonoBehaviour
{
    private static ScreenNote instance;

    [SerializeField]
    private UILabel label;
    [SerializeField]
    private UIWidget widget;

    public static void Show(string _message)
    {
        instance.label.text = _message;
        instance.label.UpdateNGUIText();

        // Also stops a fade-out that Hide started, whatever alpha it has reached.
        instance.StopAllCoroutines();
        instance.widget.gameObject.SetActive(true);
        instance.StartCoroutine( instance.ChangeAlpha(1f) );
    }

    public static void Hide()
    {
        if (instance.widget.alpha != 0f)
        {
            instance.StopAllCoroutines();
            instance.StartCoroutine(instance.ChangeAlpha(0f));
        }
    }

   
    private IEnumerator ChangeAlpha(float _newValue)
    {
        float _beginAlpha = widget.alpha;
        // Use to interpolate from new color
        float timer = 0f;
        while (timer <= 1f)
        {
            widget.alpha = Mathf.Lerp(_beginAlpha, _newValue, timer);
            // Update timer
            timer += Time.deltaTime * 4f; // magic number for speed
            yield return null;
        }
        widget.alpha = _newValue;
        // deactivate the object if it is fully transparent
        if (_newValue == 0f)
        {
            widget.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        instance = this;
    }

    public static void PreloaderLoaded()
    {
        instance = null;
    }
}

/*
 * Applies a scale and local position picked by screen aspect ratio on Awake. The ratio and its
 * enum are computed once and cached in statics shared by every instance, and the matching
 * AspectToScalePosition entry is copied onto the transform.
 */
using System;
using UnityEngine;

public enum AspectRatio
{
    _4x3,
    _16x9,
    _16x10
}

[Serializable]
public class AspectToScalePosition
{
    public Vector3 scale;
    public Vector3 position;
    public AspectRatio aspectRatio;
}

public class ScaleDependingOnDevice : MonoBehaviour
{
	/// <summary>
	/// A value of -1 means not yet computed; later instances reuse the first result even if the
	/// screen size changes.
	/// </summary>
	private static float aspectRatio = -1;
    private static AspectRatio aspect;
    
    [SerializeField]
    private AspectToScalePosition[] scaleSettings;

    private void Awake()
    {
        if (aspectRatio == -1)
        {
            aspectRatio = Screen.width / (float)Screen.height;

             aspect = GetEnumFromRatio(aspectRatio);
        }

        ScaleObject();
    }

    private void ScaleObject()
    {
        if (scaleSettings == null || scaleSettings.Length == 0) return;
        // If several entries share an aspect the last one wins, and with no match the transform is
        // left unchanged.
        for (int i = 0; i < scaleSettings.Length; i++)
        {
            if (scaleSettings[i].aspectRatio == aspect)
            {
                transform.localScale = scaleSettings[i].scale;
                transform.localPosition = scaleSettings[i].position;
            }
        }
        
    }

    private AspectRatio GetEnumFromRatio(float _ratio)
    {
        // 1024x768 gives 1.333, which maps to _4x3, and 1920x1080 gives 1.778, which maps to
        // _16x9. Anything else, for example 1.6 or a portrait ratio, falls through to _16x10.
        if (Mathf.Abs(_ratio - (1.33f)) < 0.1f)
        {
            return AspectRatio._4x3;
        }
        else if (Mathf.Abs(_ratio - (1.78f)) < 0.05f)
        {
            return AspectRatio._16x9;
        }
        else
        {
            return AspectRatio._16x10;
        }
    }

}

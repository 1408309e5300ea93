/// <summary>
/// Which buttons a popup offers: OK alone, or yes and no.
/// </summary>
public enum GUIPopupType
{
    OK,
    YES_NO
}

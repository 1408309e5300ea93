/// <summary>
/// Which of a popup's OK, yes and no buttons was pressed.
/// </summary>
public enum GUIPopupResult
{
    OK,
    YES,
    NO
}

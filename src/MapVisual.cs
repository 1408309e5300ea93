/// <summary>
/// The ways a map tile can be coloured: the map views (RELIGION to EDUCATION, in the order of the
/// HUD's view buttons) and the custom visuals of the action states.
/// </summary>
public enum MapVisual
{
    NONE = 0,
    RELIGION,
    TERRAIN,
    POPULATION,
    NATURAL_GOODS,
    WEALTH,
    EDUCATION,
    DEFAULT,
    SELECTED,
    SELECTABLE,
    DISABLED,
    EXPANSION_AREA
}

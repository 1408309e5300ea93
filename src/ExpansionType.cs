/// <summary>
/// The five kinds of expansion, with NONE standing for no expansion.
/// </summary>
public enum ExpansionType
{
    NONE,
    NATURAL,
    RADIAL,
    DIRECTIONAL,
    SPECIAL
}

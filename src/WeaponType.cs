/// <summary>
/// WorldSetup uses each member's name as that weapon's entry name and prefab name.
/// </summary>
public enum WeaponType
{
    BOMB,
    PLAGUE,
    FIRESTORM,
    ARMAGEDDON
}

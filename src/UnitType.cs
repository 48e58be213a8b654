/// <summary>
/// Class type of a unit, used to look up terrain movement costs. The names must match the row
/// headers of the move-cost data and the entries of every TerrainType.
/// </summary>
public enum UnitType
{
    Infantry,
    Archer,
    Cavalry,
    Flying,
    Mage
}

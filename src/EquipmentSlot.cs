/// <summary>
/// Where a piece of equipment is worn. A unit's weapon is found by its slot.
/// </summary>
public enum EquipmentSlot
{
    Weapon,
    Relic
}

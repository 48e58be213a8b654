/*
 * Abstract base asset for unit actions, holding a display name, a targeting range, combat text and
 * a hostile flag, plus enums for magic schools and target filters.
 */
using UnityEngine;

/// <summary>
/// An action a unit can perform.
/// </summary>
public abstract class UnitAction : ScriptableObject
{
    public enum School
    {
        BlackMagic,
        WhiteMagic,
        Ninjutsu,
        Strategy,
        Divination
    }

    public enum TargetFilter
    {
        All,
        Allies,
        Enemies
    }

    #region class-parameters
    [Header("Basic Information")]
    public string displayName = string.Empty;
    public float minRange = 1;
    public float maxRange = 2;

    [Header("Combat Text")]
    public string actionDescription = "hits";
    /// <summary>
    /// Non-spell actions also use this flag to pick enemies or allies as targets.
    /// </summary>
    [Tooltip("Use Hostile VFX during animations and target selection.")] public bool hostile = true;

    #endregion
}

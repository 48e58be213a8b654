using UnityEngine;

/// <summary>
/// A unit's class: its name, movement type, defend action, combat traits, portraits and the
/// look and sound of its combatscape.
/// </summary>
[CreateAssetMenu(fileName = "New Unit Class", menuName = "Game Assets/Unit Class", order = 1)]
public class UnitClass : ScriptableObject
{
    /// <summary>
    /// Localization key of the class name.
    /// </summary>
    [Header("Basic Information")]
    public string displayName = string.Empty;
    [Tooltip("Movement type, used for terrain costs.")] public UnitType type;
    /// <summary>
    /// Also gives the Defend button of the command menu its label.
    /// </summary>
    public UnitAction defendAction;
    [Tooltip("Units of this class never level up, and hide their experience.")] public bool staticLevel;
    [Tooltip("Text shown at the bottom of the status window.")] public string classSpecials = string.Empty;

    [Header("Combat Traits")]
    [Tooltip("Doubles dodge at half HP or less, triples it at a quarter or less.")] public bool IsSurvivor;
    [Tooltip("Raises damage and critical chance at half HP or less, more at a quarter or less.")] public bool IsScrapper;
    [Tooltip("Almost always crits a target at half HP or less, and hits harder when it does.")] public bool IsAssassin;

    [Header("Portraits")]
    public Sprite Portrait_Default;
    public Sprite Portrait_Talk;
    public Sprite Portrait_Blink;
    public Sprite Portrait_TalkBlink;

    [Header("Combatscape")]
    public RuntimeAnimatorController CombatScapeAnimationController;

    /// <summary>
    /// Played, with the pitch and relative volume below, when a unit of this class acts.
    /// </summary>
    public AudioClip CombatMusic;
    public float AudioClipPitch = 1.0f;
    public float AudioRelativeVolume = 1.0f;
}

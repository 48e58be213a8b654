/*
 * Extends the base action with spell presentation, school, applied effects, a target filter and
 * area size, and a mana cost.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Spell", menuName = "Game Assets/Actions/Spell", order = 1)]
public class SpellAction : UnitAction
{
    #region class-parameters
    [Header("Spell-Specific Information")]
    public Sprite uiIcon;
    public School magicSchool;
    public AnimatorOverrideController spellVFX;
    /// <summary>
    /// Radius of tiles gathered around the chosen target when collecting affected units; 0 covers
    /// only the target's own tile.
    /// </summary>
    public int aoeSize = 0;
    [Header("Spell Effects")]
    public List<SpellEffect> effects;

    [Header("Spell-Specific Combat Information")]
    [Tooltip("Types of targets that can be selected when using this action.")] public TargetFilter targetFilter = TargetFilter.Enemies;
    public float mpCost = 1;
    #endregion

}

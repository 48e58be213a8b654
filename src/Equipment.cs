/*
 * Pairs a value with a stat type as a stat modifier, and defines abstract equipment items that
 * hold a slot and a list of such modifiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StatModifier
{
    public float value;
    public StatType type = StatType.Attack;
}

public abstract class Equipment : Item
{
    public string displayName;
    public Sprite icon;
    public EquipmentSlot slot;
    public List<StatModifier> statModifiers;
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character on the map: its side, stats, class, level, gear, spells, buffs and voice. It sits
/// beside a Location and an Animator, and adds itself to the UnitManager when it wakes up.
/// </summary>
public class Unit : MonoBehaviour
{
    /// <summary>
    /// Values of team. Every side other than Player counts as the enemy.
    /// </summary>
    public static class Team
    {
        public const int Player = 0;
    }

    /// <summary>
    /// Localization key of the unit's name; also the key prefix of its barks.
    /// </summary>
    [Header("Basic Information")]
    public string displayName = string.Empty;
    [Tooltip("0 is the player's side, any other value an enemy side.")] public int team = Team.Player;
    public UnitClass unitClass;
    public bool IsLeader;
    public bool IsPlayerControlled;
    public UnitVoice _myVoice = new UnitVoice();

    [Header("Stats")]
    public int level = 1;

    /// <summary>
    /// The unit's own stat values. Several entries of one type add up; a missing type is 0, except
    /// ThreatMultiplier, which is 1.
    /// </summary>
    public List<StatModifier> baseStats = new List<StatModifier>();
    /// <summary>
    /// Gains from levelling up, added on top of the base stats.
    /// </summary>
    public List<StatModifier> bonusStats = new List<StatModifier>();

    [Header("Actions")]
    public AttackAction basicAttack;

    /// <summary>
    /// Each entry's level says from which unit level its spell can be cast.
    /// </summary>
    public List<SpellCollection> spellCollections = new List<SpellCollection>();

    [Header("Items")]
    public List<Equipment> equipment = new List<Equipment>();
    public List<Consumable> inventory = new List<Consumable>();

    [Header("AI")]
    [Tooltip("The unit prefers tiles within this many steps of where it stands.")] public float MaxMovement_WhenLeashIsNull = 99;
    [Tooltip("Used instead while UnitLeashedTo is at full HP.")] public float MaxMovement_WhenLeashAlive = 99;
    public Unit UnitLeashedTo;
    [HideInInspector] public Unit AI_LastAttackedTarget;

    private float currentHP;
    private float currentMP;
    private int experience = 0;
    /// <summary>
    /// Copies of the buffs and debuffs on this unit, so ticking them leaves the assets as they are.
    /// </summary>
    private List<BuffDebuff> buffsAndDebuffs = new List<BuffDebuff>();
    private Location mover;

    public float CurrentHP
    {
        get { return currentHP; }
        set { currentHP = value; }
    }

    public float CurrentMP
    {
        get { return currentMP; }
        set { currentMP = value; }
    }

    /// <summary>
    /// The tile the unit stands on, or null when it has none.
    /// </summary>
    public MapTile Location
    {
        get
        {
            if (!mover)
                mover = GetComponent<Location>();

            return mover ? mover.location : null;
        }
    }

    private void Awake()
    {
        mover = GetComponent<Location>();

        // Units woken before the manager are picked up by the manager's own Awake instead.
        UnitManager manager = FindObjectOfType<UnitManager>();
        if (manager)
        {
            manager.AddUnit(this);
        }
    }

    /// <summary>
    /// Starts at full HP and MP. This waits for Start so the difficulty is already set.
    /// </summary>
    private void Start()
    {
        CurrentHP = GetStat(StatType.HP);
        CurrentMP = GetStat(StatType.MP);
    }

    public UnitClass GetClass()
    {
        return unitClass;
    }

    public UnitAction GetBasicAttack()
    {
        return basicAttack;
    }

    /// <summary>
    /// A stat's value. With bonus it adds the level-up bonuses, the equipment and the buffs and
    /// debuffs; without, it is the base value only. Units not on the player's side have their HP,
    /// Attack and Defense scaled by the difficulty, rounded to a whole number.
    /// </summary>
    public float GetStat(StatType type, bool withBonus = true)
    {
        float value = SumOf(baseStats, type, type == StatType.ThreatMultiplier ? 1 : 0);

        if (withBonus)
        {
            value += SumOf(bonusStats, type, 0);

            foreach (Equipment item in equipment)
            {
                if (item)
                    value += SumOf(item.statModifiers, type, 0);
            }

            foreach (BuffDebuff buff in buffsAndDebuffs)
            {
                value += SumOf(buff.stats, type, 0);
            }
        }

        if (team != Team.Player)
        {
            if (type == StatType.HP)
                value = Mathf.Round(value * DifficultyManager.EnemyHP);
            else if (type == StatType.Attack)
                value = Mathf.Round(value * DifficultyManager.EnemyATK);
            else if (type == StatType.Defense)
                value = Mathf.Round(value * DifficultyManager.EnemyDEF);
        }

        return value;
    }

    /// <summary>
    /// Adds amount to the unit's bonus for the stat, which GetStat with bonus then includes.
    /// </summary>
    public void ModifyBonusStat(StatType type, float amount)
    {
        StatModifier bonus = bonusStats.Find(x => x.type == type);
        if (bonus == null)
        {
            bonus = new StatModifier();
            bonus.type = type;
            bonusStats.Add(bonus);
        }

        bonus.value += amount;
    }

    private static float SumOf(List<StatModifier> modifiers, StatType type, float valueWhenMissing)
    {
        if (modifiers == null)
            return valueWhenMissing;

        float sum = 0;
        bool found = false;
        foreach (StatModifier modifier in modifiers)
        {
            if (modifier != null && modifier.type == type)
            {
                sum += modifier.value;
                found = true;
            }
        }

        return found ? sum : valueWhenMissing;
    }

    /// <summary>
    /// Experience towards the next level.
    /// </summary>
    public int GetExperience()
    {
        return experience;
    }

    public void GiveExperience(int amount)
    {
        experience += amount;
    }

    /// <summary>
    /// Raises the level by one when the unit has enough experience, keeping what is left over.
    /// Returns true if it did. Classes with a static level never level up.
    /// </summary>
    public bool CheckLevelUp()
    {
        if ((unitClass && unitClass.staticLevel) || experience < UnitLevel.expPerLevel)
            return false;

        experience -= UnitLevel.expPerLevel;
        level++;
        return true;
    }

    /// <summary>
    /// The localized name of the spell learned at exactly this level, or string.Empty when none.
    /// </summary>
    public string SpellLearnedAtLevel(int atLevel)
    {
        foreach (SpellCollection collection in spellCollections)
        {
            foreach (SpellListEntry entry in collection.spells)
            {
                if (entry.spell && entry.level == atLevel)
                {
                    return LocalizationManager.instance ? LocalizationManager.instance.GetLocalizedValue(entry.spell.displayName) : entry.spell.displayName;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// The collections holding the spells the unit's level allows, each with only those spells.
    /// Collections with none are left out, so an empty list means no magic at all.
    /// </summary>
    public List<SpellCollection> GetAvailableSpells()
    {
        List<SpellCollection> available = new List<SpellCollection>();

        foreach (SpellCollection collection in spellCollections)
        {
            SpellCollection known = new SpellCollection();
            known.collectionName = collection.collectionName;
            known.icon = collection.icon;
            known.spells = collection.spells.FindAll(x => x.spell && x.level <= level);

            if (known.spells.Count > 0)
            {
                available.Add(known);
            }
        }

        return available;
    }

    /// <summary>
    /// Damage of a normal hit of the basic attack on the target where it stands, as the combat
    /// round works it out: attack minus defense, less the target's land effect if asked, rounded
    /// down and held between 1 and 999.
    /// </summary>
    public float ExpectedDamageAgainst(Unit target, bool considerLandEffect)
    {
        float potency = basicAttack.GetPotency(this) - target.GetStat(StatType.Defense);

        if (considerLandEffect)
        {
            potency *= 1 - target.Location.type.landEffect;
        }

        return Mathf.Floor(Mathf.Clamp(potency, 1, 999));
    }

    /// <summary>
    /// Turns towards the target along the dominant axis. Facing oneself changes nothing.
    /// </summary>
    public void FaceTarget(Unit target)
    {
        if (!target || target == this || !mover)
            return;

        mover.FaceTarget(target.transform);
    }

    /// <summary>
    /// Ticks every buff and debuff once, then drops the ones that ran out.
    /// </summary>
    public void ProcessBuffsAndDebuffs()
    {
        foreach (BuffDebuff buff in buffsAndDebuffs)
        {
            buff.Tick(this);
        }

        buffsAndDebuffs.RemoveAll(x => x.Expired());
    }

    /// <summary>
    /// False when any buff or debuff stops the unit from acting this turn.
    /// </summary>
    public bool AllowAction()
    {
        foreach (BuffDebuff buff in buffsAndDebuffs)
        {
            if (!buff.AllowAction())
                return false;
        }

        return true;
    }

    /// <summary>
    /// True when any buff or debuff blocks spellcasting.
    /// </summary>
    public bool PreventSpellcasting()
    {
        return buffsAndDebuffs.Exists(x => x.PreventSpellcasting());
    }

    /// <summary>
    /// Keeps a copy of the effect, so its duration counts down for this unit only.
    /// </summary>
    public void AddBuffOrDebuff(BuffDebuff effect)
    {
        if (!effect)
            return;

        buffsAndDebuffs.Add(Instantiate(effect));
    }

    public bool Dead()
    {
        return CurrentHP <= 0;
    }

    /// <summary>
    /// Takes the unit out of play and hides its sprites. The GameObject stays active, so
    /// cutscenes can still find it by name.
    /// </summary>
    public void Die()
    {
        Singleton<UnitManager>.Instance.RemoveUnit(this);

        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.enabled = false;
        }
    }
}

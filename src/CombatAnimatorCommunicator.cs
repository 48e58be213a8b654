/*
 * Drives one side's combat animation. Animation events on the hero or enemy call into it to apply
 * hits, show damage numbers, trigger reactions and screen shake, request archery swaps, spawn
 * arrows and toggle the magic circle. Start finds the shared scene objects, then picks the
 * opponent's side from its own object's name. The setters supply the units and damage before hit
 * events arrive. Each final hit waits for AnimOver, then marks the CombatScapeController step as
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatAnimatorCommunicator : MonoBehaviour
{
    private ArrowHandlerScript ArrowHandlerSCR;
    private DamageNumberControllerScript EnemyDamageController;
    private DamageNumberControllerScript HeroDamageController;
    private DamageNumberControllerScript DamageController;

    private Animator HeroAnimator;
    private Animator EnemyAnimator;
    private Animator OpponentAnimator;
    private Animator CombatScapeAnimator;
    private CombatScapeController CombatScapeCTR;
    private Animator CircleAnimatorHero;
    private Animator CircleAnimatorEnemy;
    private MagicGatheringScript ParticleScript;
    private Animator ParticleController;
    private Animator MyCircle;

    private Unit ThisUnit;
    private Unit TargetUnit;

    /// <summary>
    /// Damage of the current attack, split across partial hits. DamageDealtSoFar is also capped by
    /// the target's HP for the HP display, while TrueDamageDealtSoFar is capped only by DamageTaken
    /// and decides what the final hit still shows.
    /// </summary>
    private float DamageTaken = 0.0f;
    private float DamageDealtSoFar = 0.0f;
    private float TrueDamageDealtSoFar = 0.0f;
    private float DamageTakenPreviously = 0.0f;


    /// <summary>
    /// Set by AnimOver and cleared at the start of each hit or archery transit; WaitUntilAnimOver
    /// polls it.
    /// </summary>
    public bool ThisAnimOver = false;

    // Start is called before the first frame update
    void Start()
    {
        // Scene objects are matched by the CombatScape tag and exact names; a missing one leaves
        // its field null.
        foreach (GameObject Go in GameObject.FindGameObjectsWithTag("CombatScape"))
        {
            if(Go.GetComponent<Animator>()!= null)
            {
                if (Go.name == "Hero")
                {
                    HeroAnimator = Go.GetComponent<Animator>();
                }
                if (Go.name == "Enemy")
                {
                    EnemyAnimator = Go.GetComponent<Animator>();
                }
                if (Go.name == "CombatScape")
                {
                    CombatScapeAnimator = Go.GetComponent<Animator>();
                    CombatScapeCTR = Go.GetComponent<CombatScapeController>();
                }
                if (Go.name == "CircleOfPowerHero")
                {
                    CircleAnimatorHero = Go.GetComponent<Animator>();
                }
                if (Go.name == "CircleOfPowerEnemy")
                {
                    CircleAnimatorEnemy = Go.GetComponent<Animator>();
                }
                if (Go.name == "MainParticleScriptController")
                {
                    ParticleController = Go.GetComponent<Animator>();
                }
            }

            // Found by component rather than name, so if several tagged objects carry one, the
            // last one found is kept.
            if(Go.GetComponent<ArrowHandlerScript>() != null)
            {
                ArrowHandlerSCR = Go.GetComponent<ArrowHandlerScript>();
            }

            if(Go.GetComponent<MagicGatheringScript>() != null)
            {
                ParticleScript = Go.GetComponent<MagicGatheringScript>();
            }


            if (Go.name == "EnemyDamageNumbersController")
            {
                EnemyDamageController = Go.GetComponent<DamageNumberControllerScript>();
            }
            if (Go.name == "HeroDamageNumbersController")
            {
                HeroDamageController = Go.GetComponent<DamageNumberControllerScript>();
            }
        }

        // Each side shows its damage on the opponent's numbers controller; an object named neither
        // Hero nor Enemy leaves these fields null.
        if (gameObject.name == "Hero")
        {
            OpponentAnimator = EnemyAnimator;
            MyCircle = CircleAnimatorHero;
            DamageController = EnemyDamageController;
        }
        if (gameObject.name == "Enemy")
        {
            OpponentAnimator = HeroAnimator;
            MyCircle = CircleAnimatorEnemy;
            DamageController = HeroDamageController;
        }
    }


    /// <summary>
    /// Damage applied earlier, subtracted in every HP value shown; SetDamageTaken does not reset
    /// it.
    /// </summary>
    public void SetDamagePreviously(float Damage)
    {
        DamageTakenPreviously = Damage;
    }

    /// <summary>
    /// Starts a new attack by resetting both running totals, so it must come before that attack's
    /// first hit event.
    /// </summary>
    public void SetDamageTaken(float Damage)
    {
        DamageTaken = Damage;
        DamageDealtSoFar = 0.0f;
        TrueDamageDealtSoFar = 0.0f;
    }

    public void SetTargetUnit(Unit unit)
    {
        TargetUnit = unit;
    }

    public void SetThisUnit (Unit unit)
    {
        ThisUnit = unit;
    }

    public void HitEvent(AnimationEvent DataFromAnimator)
    {
        StartCoroutine(HandleThisHit(DataFromAnimator));
    }
    private IEnumerator HandleThisHit(AnimationEvent DataFromAnimator)
    {
        // Cleared first so an AnimOver left over from an earlier animation cannot end the final
        // hit's wait at once.
        ThisAnimOver = false;

        // Health fractions of both units for the barks: current HP over the HP stat.
        float ThisUnitHPP = ThisUnit.CurrentHP / ThisUnit.GetStat(StatType.HP, true);
        float TargetUnitHPP = TargetUnit.CurrentHP / TargetUnit.GetStat(StatType.HP, true);
        float RandomBarkChance = UnityEngine.Random.Range(0.0f, 1.0f);

        // A blocked attack shows zero damage on every hit; only the final hit (intParameter -1)
        // barks and ends the step.
        if(CombatScapeCTR.CurrentAttackBlocked == true)
        {
            CombatScapeAnimator.SetTrigger("Screenshake_Light");
            OpponentAnimator.SetTrigger("HitReaction-Block");
            DamageController.ShowTotalDamage(0.0f, false);

            if (DataFromAnimator.intParameter == -1)
            {
                //What to talk about?
                if(CombatScapeController.LastTalkedBlocker == true)
                {
                    //Blocker talks
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(TargetUnit, BarkActionType.Parry, ThisUnit.displayName, TargetUnitHPP, ThisUnitHPP, 0.0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
                else
                {
                    //Attacker talks
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(ThisUnit, BarkActionType.AttackBlocked, TargetUnit.displayName, ThisUnitHPP, TargetUnitHPP, 0.0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
                // The static flag alternates between blocker and attacker on successive blocked
                // final hits.
                CombatScapeController.LastTalkedBlocker = !CombatScapeController.LastTalkedBlocker;

                yield return StartCoroutine(WaitUntilAnimOver(0.5f));
                CombatScapeCTR.CurrentStepOver = true;
            }
        }
        else
        {
            if (DataFromAnimator.intParameter == -1)
            {
                //Pick the right event sequence and HP output
                if ((DamageTaken - TrueDamageDealtSoFar) > 0.0f)
                {
                    // The final hit shows whatever the partial hits left of DamageTaken. For
                    // example, with DamageTaken 30 after partial hits of 12 and 12, it shows 6; a
                    // fully dealt total falls to the block reaction with 0.
                    CombatScapeAnimator.SetTrigger("Screenshake_Medium");
                    DamageController.ShowTotalDamage(DamageTaken - TrueDamageDealtSoFar, false);

                    // The HP after the attack subtracts the whole DamageTaken plus
                    // DamageTakenPreviously, clamped at zero, and its fraction drives the
                    // opponent's hit reaction.
                    float HPAfterDMG = Mathf.Max(TargetUnit.CurrentHP - DamageTaken - DamageTakenPreviously, 0.0f);
                    UnitWindow.Show(TargetUnit, false, HPAfterDMG, float.NaN, false);
                    TargetUnitHPP = (HPAfterDMG) / (TargetUnit.GetStat(StatType.HP, true));
                    OpponentAnimator.SetFloat("HitReaction-HPPercentage", TargetUnitHPP);
                    OpponentAnimator.SetTrigger("HitReaction");
                }
                else
                {
                    CombatScapeAnimator.SetTrigger("Screenshake_Light");
                    OpponentAnimator.SetTrigger("HitReaction-Block");
                    DamageController.ShowTotalDamage(0.0f, false);
                }
                
                // Bark odds rise as the target weakens: 0.8 - 0.5 = 0.3 at full health, 0.55 at
                // half and 0.8 at zero.
                if (RandomBarkChance <= (0.8f - (TargetUnitHPP / 2.0f)))
                {
                    //Only have the defender comment one, on the hit itself.
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(TargetUnit, BarkActionType.GetHit, ThisUnit.displayName, TargetUnitHPP, ((ThisUnit.CurrentHP) / (ThisUnit.GetStat(StatType.HP, true))), 0.0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }

                // Waits for AnimOver or the 5-second timeout, plus half a second, before letting
                // the combat step advance.
                yield return StartCoroutine(WaitUntilAnimOver(0.5f));
                CombatScapeCTR.CurrentStepOver = true;
            }
            else
            {
                CombatScapeAnimator.SetTrigger("Screenshake_Light");

                // floatParameter is this hit's share of DamageTaken, rounded to a whole number;
                // for example, 30 * 0.4 = 12.
                float DamageFromThisHit = Mathf.Max(Mathf.RoundToInt(DamageTaken * DataFromAnimator.floatParameter), 0.0f);
                DamageDealtSoFar += DamageFromThisHit;

                TrueDamageDealtSoFar += DamageFromThisHit;
                TrueDamageDealtSoFar = Mathf.Min(TrueDamageDealtSoFar, DamageTaken);

                // The displayed total is capped by the target's current HP: with 20 HP, two hits
                // of 12 give 20, not 24.
                DamageDealtSoFar = Mathf.Min(Mathf.Min(TargetUnit.CurrentHP, DamageDealtSoFar), DamageTaken);

                DamageController.ShowTotalDamage(DamageFromThisHit, false);
                // Partial hits play the reaction at a full HP fraction; a hit that rounds to 0
                // plays the block reaction instead.
                OpponentAnimator.SetFloat("HitReaction-HPPercentage", 1.0f);
                OpponentAnimator.SetTrigger(DamageFromThisHit == 0.0f ? "HitReaction-Block" : "HitReaction");

                float TargetHP = Mathf.Max(TargetUnit.CurrentHP - DamageDealtSoFar - DamageTakenPreviously, 0.0f);
                UnitWindow.Show(TargetUnit, false, TargetHP, float.NaN, false);
                TargetUnitHPP = (TargetHP) / TargetUnit.GetStat(StatType.HP, true);

                // Partial hits end here without waiting, so only the final hit sets
                // CurrentStepOver.
                yield return true;
            }
        }
    }

    public void AnimOver()
    {
        ThisAnimOver = true;
    }

    /// <summary>
    /// Polls once per frame until ThisAnimOver is set or more than 5 seconds pass, then waits
    /// ExtraDelay. It never clears the flag, so callers reset it first.
    /// </summary>
    public IEnumerator WaitUntilAnimOver(float ExtraDelay = 0.0f)
    {
        float TimeAtStart = Time.time;
        while (ThisAnimOver == false)
        {
            if (Time.time - TimeAtStart > 5.0f)
            {
                Debug.LogWarning("Left a WaitUntilAnimOver due to timeout (5seconds). Investigate the source, plox.");
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(ExtraDelay);
    }

    public void TransitArchery(AnimationEvent DataFromAnimator)
    {
        StartCoroutine(HandleTransitArchery(DataFromAnimator));
    }
    private IEnumerator HandleTransitArchery(AnimationEvent DataFromAnimator)
    {
        ThisAnimOver = false;
        // intParameter 0 requests the swap toward the enemy and any other value the swap toward
        // the hero; TransitIsOver is set only after the animation reports its end.
        if (DataFromAnimator.intParameter == 0)
        {
            CombatScapeAnimator.SetTrigger("SwapRequestForArcheryToEnemy");
        }
        else
        {
            CombatScapeAnimator.SetTrigger("SwapRequestForArcheryToHero");
        }
        yield return StartCoroutine(WaitUntilAnimOver(0.5f));
        CombatScapeCTR.TransitIsOver = true;
    }

    public void SpawnArrow(AnimationEvent DataFromAnimator)
    {
        // intParameter is the team (0 for the hero) and the object reference is the optional arrow
        // sprite.
        ArrowHandlerSCR.SpawnArrow(DataFromAnimator.intParameter, DataFromAnimator.objectReferenceParameter);
    }

    public void SummonMagicCircle(AnimationEvent DataFromAnimator)
    {
        // intParameter 0 lights this side's circle and the particles, tinted magenta for "Black"
        // and white for any other string. 1 hides only the particles, and any other value just
        // fires the circle's Trigger.
        switch (DataFromAnimator.intParameter)
        {
            case 0: //Circle means on
                switch (DataFromAnimator.stringParameter)
                {
                    case "Black":
                        MyCircle.SetTrigger("SetToBlackMagic");
                        MyCircle.SetTrigger("Trigger");
                        ParticleController.SetBool("IsVisible", true);
                        ParticleScript.ParticleEffectTint = new Color(1.0f, 0.0f, 1.0f);
                        break;
                    default:
                        MyCircle.SetTrigger("SetToWhiteMagic");
                        MyCircle.SetTrigger("Trigger");
                        ParticleController.SetBool("IsVisible", true);
                        ParticleScript.ParticleEffectTint = new Color(1.0f, 1.0f, 1.0f);
                        break;
                }
                break;
            case 1: //Dispell
                ParticleController.SetBool("IsVisible", false);
                break;
            default:
                MyCircle.SetTrigger("Trigger");
                break;
        }
    }
}

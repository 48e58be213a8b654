using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays the close-up battle scene for one combat sequence at a time. Callers start it with
/// StartCombatSequence and poll CombatScapeOver. Animation events drive the timing by calling
/// TransitOver, AnimOver and SwapBGNow, and the coroutine waits on the flags those calls set.
/// </summary>
public class CombatScapeController : MonoBehaviour
{
    //--CAMERA
    public AnimatorOverrideController EmptyHeroController;
    public AnimatorOverrideController EmptyEnemyController;
    public Animator CamAnimator;

    //--VARIABLES FOR DEALING WITH COMBATSCAPES ETC.
    GameObject MapRules;
    CombatScapeVisuals MapRulesCSV;
    GroundTileVisuals MapRulesGTV;
    Unit LastKnownHero;
    Unit SwapHero;
    Unit LastKnownEnemy;
    Unit SwapEnemy;
    TerrainType SwapTile;
    SpriteRenderer ImageScapeSPR;
    Sprite SwapImage;
    SpriteRenderer GroundTileSPR;
    SpriteRenderer AllyGroundTileSPR;

    //--EFFECTS FOR COMBATSCAPE
    DamageNumberControllerScript EnemyDamageController;
    DamageNumberControllerScript HeroDamageController;
    DamageNumberControllerScript DamageController;
    DamageNumberControllerScript HealingController;
    DamageNumberControllerScript AllyDamageController;
    Animator HeroAnimator;
    Animator EnemyAnimator;
    Animator AllyAnimator;
    Animator HealingAnimator;
    Animator AttackerAnimator;
    Animator DefenderAnimator;
    CombatAnimatorCommunicator HeroAnimatorSCR;
    CombatAnimatorCommunicator EnemyAnimatorSCR;
    CombatAnimatorCommunicator AllyAnimatorSCR;
    CombatAnimatorCommunicator AttackSCR;
    Animator SpellVFXHandler;
    Animator CombatScapeANM;

    //--OTHER
    public bool Active = true;
    public bool CombatScapeOver = false;
    public bool CurrentAttackBlocked = false;
    public bool CurrentStepOver = false;
    public bool TransitIsOver = false;
    public AudioSource CombatSequenceMusic;
    PlayerVolumeHandler CombatSequencePVH;

    public static bool LastTalkedBlocker = false;

    /// <summary>
    /// Everything is found by the "CombatScape" tag plus an exact object name. A renamed or
    /// untagged object leaves its field null, and the first use of that field throws.
    /// </summary>
    void Start()
    {  
        GameObject[] Everything = GameObject.FindGameObjectsWithTag("CombatScape");
        foreach(GameObject E in Everything)
        {
            if(E.GetComponent<Animator>())
            {
                if(E.name == "Hero")
                {
                    HeroAnimator = E.GetComponent<Animator>();
                    HeroAnimatorSCR = E.GetComponent<CombatAnimatorCommunicator>();
                }
                if(E.name == "Enemy")
                {
                    EnemyAnimator = E.GetComponent<Animator>();
                    EnemyAnimatorSCR = E.GetComponent<CombatAnimatorCommunicator>();
                }
                if(E.name == "Ally")
                {
                    AllyAnimator = E.GetComponent<Animator>();
                    AllyAnimatorSCR = E.GetComponent<CombatAnimatorCommunicator>();
                }
                if(E.name == "CombatScape")
                {
                    CombatScapeANM = E.GetComponent<Animator>();
                }
                if(E.name == "Magical VFX")
                {
                    SpellVFXHandler = E.GetComponent<Animator>();
                }
            }

            if(E.name == "CombatSequence")
            {
                if(E.GetComponent<PlayerVolumeHandler>())
                {
                    CombatSequencePVH = E.GetComponent<PlayerVolumeHandler>();
                }
            }

            if(E.name == "EnemyDamageNumbersController")
            {
                EnemyDamageController = E.GetComponent<DamageNumberControllerScript>();
            }
            if(E.name == "HeroDamageNumbersController")
            {
                HeroDamageController = E.GetComponent<DamageNumberControllerScript>();
            }
            if(E.name == "AllyDamageNumbersController")
            {
                AllyDamageController = E.GetComponent<DamageNumberControllerScript>();
            }

            if(E.name == "ImageScape")
            {
                ImageScapeSPR = E.GetComponent<SpriteRenderer>();
            }
            if(E.name == "GroundTile")
            {
                GroundTileSPR = E.GetComponent<SpriteRenderer>();
            }
            if(E.name == "AllyGroundTile")
            {
                AllyGroundTileSPR = E.GetComponent<SpriteRenderer>();
            }
        }


        //Getting MapRulesCSV
        MapRules = GameObject.Find("MapRules");
        if(MapRules)
        {
            if(MapRules.GetComponent<CombatScapeVisuals>())
            {
                MapRulesCSV = MapRules.GetComponent<CombatScapeVisuals>();
            }
            if(MapRules.GetComponent<GroundTileVisuals>())
            {
                MapRulesGTV = MapRules.GetComponent<GroundTileVisuals>();
            }
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// A non-zero intParameter on the event pauses the music. Zero only marks the scene inactive
    /// and leaves the music running.
    /// </summary>
    public void DeactivateForMusic(AnimationEvent Details)
    {
        if(Details.intParameter != 0)
        {
            if(CombatSequenceMusic)
                CombatSequenceMusic.Pause();
        }
        Active = false;
    }

    /// <summary>
    /// A clip still at time 0 has never played, so it starts. Otherwise it resumes where it paused.
    /// </summary>
    public void ActivateForMusic()
    {
        Active = true;
        if(CombatSequenceMusic)
        {
            if(CombatSequenceMusic.time == 0f)
            {
                CombatSequenceMusic.Play();
            }
            else
            {
                CombatSequenceMusic.UnPause();
            }
        }
    }

    /// <summary>
    /// Applies whatever the Swap* fields hold, so callers fill them before firing a swap trigger.
    /// The sprite is assigned several times here and the last assignment wins: the enemy's scape
    /// beats the hero's, and both beat SwapImage. A null SwapHero or SwapEnemy empties that side
    /// with the empty controller.
    /// </summary>
    public void SwapBGNow()
    {
        ImageScapeSPR.sprite = SwapImage;
        SetLandEffect(SwapTile);

        if(SwapHero)
        {
            // The hero's background, ground tile, HP float and panel are refreshed only when the
            // class controller changes. A swap that keeps the same hero class leaves them as they
            // were.
            if(HeroAnimator.runtimeAnimatorController != SwapHero.GetClass().CombatScapeAnimationController)
            {
                HeroAnimator.runtimeAnimatorController = SwapHero.GetClass().CombatScapeAnimationController;
                HeroAnimator.SetFloat("HitReaction-HPPercentage",SwapHero.CurrentHP/SwapHero.GetStat(StatType.HP, true));

                ImageScapeSPR.sprite = MapRulesCSV.FindCombatScape(SwapHero);
                GroundTileSPR.sprite = MapRulesGTV.FindUnitGroundTile(SwapHero);

                // UI management
                if(SwapHero != LastKnownHero){
                    UnitWindow.Show(SwapHero, false);
                }

                LastKnownHero = SwapHero;
            }
        }
        else
        {
            HeroAnimator.runtimeAnimatorController = EmptyHeroController;
            GroundTileSPR.sprite = null;
        }

        if(SwapEnemy)
        {

            EnemyAnimator.runtimeAnimatorController = SwapEnemy.GetClass().CombatScapeAnimationController;
            EnemyAnimator.SetFloat("HitReaction-HPPercentage",SwapEnemy.CurrentHP/SwapEnemy.GetStat(StatType.HP, true));
            ImageScapeSPR.sprite = MapRulesCSV.FindCombatScape(SwapEnemy);

            // UI management
            if(SwapEnemy != LastKnownEnemy){
                UnitWindow.Show(SwapEnemy, false);
            }

            LastKnownEnemy = SwapEnemy;
        }
        else
        {
            EnemyAnimator.runtimeAnimatorController = EmptyEnemyController;
        }
    }

    public void AnimOver()
    {
        Debug.LogWarning(Time.time+": Someone called AnimOver on the Combat Scape. I don't think that should even be possible anymore.");
        CurrentStepOver = true;
    }

    public void TransitOver()
    {
        TransitIsOver = true;
    }

    public void StartCombatSequence(List<CombatSequence.Action> combatSequence)
    {
        // Reset before starting so a caller polling the flag does not see the previous sequence's
        // true. The list must not be empty, because the handler reads element 0 at once.
        CombatScapeOver = false;
        StartCoroutine(CombatSequenceHandler(combatSequence));
    }

    /// <summary>
    /// Ratio of current HP to maximum HP. It feeds the hit-reaction pose float and the bark
    /// arguments.
    /// </summary>
    private float HPPercentage(Unit unit){
        return unit.CurrentHP / unit.GetStat(StatType.HP, true);
    }

    // Set the darn Unit's tile.
    void SetUnitTile(Unit unit, bool Ally = false)
    {
        Sprite displayTile = null;

        if(unit.team == Unit.Team.Player){
            displayTile = MapRulesGTV.FindUnitGroundTile(unit);

            if(!Ally){
                GroundTileSPR.sprite = displayTile;
            }else{
                AllyGroundTileSPR.sprite = displayTile;
            }
        }else{
            displayTile = MapRulesCSV.FindCombatScape(unit);
            ImageScapeSPR.sprite = displayTile;
        }
    }

    // This one sets the background player sees to be the one the provided Unit stands on.
    void SetBGForUnit(Unit unit)
    {
        ImageScapeSPR.sprite = MapRulesCSV.FindCombatScape(unit);
    }

    // Set mouse over UI for tile.
    void SetLandEffect(Unit unit)
    {
        Singleton<UserInterfaceManager>.Instance.UpdateLandWindow(unit);

    }

    // tile too.
    void SetLandEffect(TerrainType tile)
    {
        Singleton<UserInterfaceManager>.Instance.UpdateLandWindow(tile);
    }

    /// <summary>
    /// Runs one whole sequence in this order: set up both sides, play the opening transition, say a
    /// bark, then play either the spell/item branch or the attack branch, and finally close the
    /// scene. The first action decides the kind of sequence, the attacker and the first target.
    /// </summary>
    IEnumerator CombatSequenceHandler(List<CombatSequence.Action> combatSequence){

        // Store relevant elements for both units, which will stay the same through the sequence.
        Unit activeUnit = combatSequence[0].unit;
        Unit targetUnit = combatSequence[0].target;
        float activeUnitHPP = HPPercentage(activeUnit);
        float targetUnitHPP = HPPercentage(targetUnit);
        // Keeping track of damage suffered this round for UnitWindow.
        float TotalDamageToEnemy = 0;   // These need to be kept here because combat sequence can have more than just attacks in effect after 1.3.015.
        float TotalDamageToHero = 0;
        // Keep track of MP cost, too.
        float MPCost = 0;

        // The attack loop sets these to choose between DoubleAttack and Counter lines.
        Unit LastActingUnit = null;
        Unit FirstActingUnit = activeUnit;

        // Updated after each ranged attack, so it tells whether the next actor is already on
        // screen.
        int TeamOnScreen = combatSequence[0].unit.team;  // The team of the unit shown in the center of the combat scape.
        bool Hostile = true;    //--Is the whole scape (and as such the first action in the combat sequence) hostile to theh active unit?
        bool Ally = false;      //--Is the given Unit an ally supported by the current spell?

        //This one's kinda nasty. Because attack uses a distinct ActionController, and it doesn't have a separate Controller for spells at this time, it's gonna need to be a specific animation controller.
        SpellAction SpellUsed = null;
        ItemAction ItemUsed = null;

        // Cleared so the first SwapBGNow of this sequence always opens the enemy's panel.
        LastKnownEnemy = null;
        
        //--Do we need to switch to the enemy's view through the combat sequence?
        bool IsMeleeRange = true;
        // Only attacks can be ranged. IsMeleeRange stays true for spells and items. An attack is
        // melee when the target stands on a tile that range 1..1 returns from the attacker's
        // location.
        if (combatSequence[0].action is AttackAction)
        {
            IsMeleeRange = Pathfinding.GetTargetRange(activeUnit.Location,1,1).Exists(x => (x.GetUnit() == targetUnit));
        }

        // Let's reset the animator controllers an' all.
        AllyAnimator.runtimeAnimatorController = EmptyHeroController;
        EnemyAnimator.runtimeAnimatorController = EmptyEnemyController;
        HeroAnimator.runtimeAnimatorController = EmptyHeroController;
        GroundTileSPR.sprite = null;
        AllyGroundTileSPR.sprite = null;

        // Let's initialize.
        if(activeUnit.team == Unit.Team.Player){
            AttackerAnimator = HeroAnimator;
            DefenderAnimator = EnemyAnimator;

            HeroAnimatorSCR.SetTargetUnit(targetUnit);
            HeroAnimatorSCR.SetThisUnit(activeUnit);

            EnemyAnimatorSCR.SetTargetUnit(activeUnit);
            EnemyAnimatorSCR.SetThisUnit(targetUnit);

            DamageController = EnemyDamageController;
        }else{
            AttackerAnimator = EnemyAnimator;
            DefenderAnimator = HeroAnimator;

            EnemyAnimatorSCR.SetTargetUnit(targetUnit);
            EnemyAnimatorSCR.SetThisUnit(activeUnit);

            HeroAnimatorSCR.SetTargetUnit(activeUnit);
            HeroAnimatorSCR.SetThisUnit(targetUnit);

            DamageController = HeroDamageController;
        }
        // Only the attacker gets its class controller here. The defender or ally gets one below,
        // according to the kind of action.
        AttackerAnimator.runtimeAnimatorController = activeUnit.GetClass().CombatScapeAnimationController;

        // Set after the controller, which resets the parameters, and the HP float before Reset so
        // the idle pose chosen on reset matches the unit's current HP.
        AttackerAnimator.SetFloat("HitReaction-HPPercentage",activeUnitHPP);
        AttackerAnimator.SetTrigger("Reset");

        SetUnitTile(activeUnit);
        // Music, pitch and relative volume always follow the acting unit's class, never the
        // target's.
        CombatSequenceMusic.clip = activeUnit.GetClass().CombatMusic;
        CombatSequenceMusic.pitch = activeUnit.GetClass().AudioClipPitch;
        CombatSequencePVH.RelativeVolume = activeUnit.GetClass().AudioRelativeVolume;

        // Across teams, the background is the target's for melee attacks, spells and items. A
        // ranged attack starts on the attacker's own background.
        if(activeUnit.team != targetUnit.team){
            // BG: Target in case of attack OR spell across teams
            if(((combatSequence[0].action is AttackAction)&&(IsMeleeRange))||(combatSequence[0].action is SpellAction) || (combatSequence[0].action is ItemAction)){
                DefenderAnimator.runtimeAnimatorController = targetUnit.GetClass().CombatScapeAnimationController;
                DefenderAnimator.SetFloat("HitReaction-HPPercentage",targetUnitHPP);
                DefenderAnimator.SetTrigger("Reset");

                // This should not happen for ally units!
                SetUnitTile(targetUnit);

                SetLandEffect(targetUnit);
            // BG: Self otherwise
            }else{
                SetBGForUnit(activeUnit);
                SetLandEffect(activeUnit);
            }
        }
        // SPELL: BG: Self in case of spell cast within a team
        if(activeUnit.team == targetUnit.team){
            Hostile = false;
            SetBGForUnit(activeUnit);
            SetLandEffect(activeUnit);

            if((combatSequence[0].action is SpellAction) || (combatSequence[0].action is ItemAction)){
                if(activeUnit != targetUnit){
                    // Swap out the right character: ally.
                    AllyAnimator.runtimeAnimatorController = targetUnit.GetClass().CombatScapeAnimationController;
                    SetUnitTile(targetUnit, true);
                }
            }
        }
        
        // UI elements.
        UnitWindow.Show(activeUnit, true);
        if(activeUnit != targetUnit){
            UnitWindow.Show(targetUnit, false, !Hostile);
        }
        
        CombatScapeANM.SetTrigger("Trigger");
        TransitIsOver=false;
        CurrentStepOver = false;

        // Wait until nothing is showing on any UI...
        while(Singleton<UserInterfaceManager>.Instance.ChatBubbleOnScreen())
            yield return null; 

        float RandomBarkChance = Random.Range(0f,1f);

        // CHAT: Rounding up. (Either "firstStrikeAt/Defend", "CastedOffensiveSpell/CastedOn", or "CastSupportSpell/CastedOnSupport" if html)
        if(combatSequence[0].action is AttackAction){
            if(combatSequence[0].unit.team == Unit.Team.Player){
                if(RandomBarkChance <= 0.3f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(combatSequence[0].unit, BarkActionType.Attack, targetUnit.displayName, activeUnit.CurrentHP / activeUnit.GetStat(StatType.HP), combatSequence[0].target.CurrentHP / combatSequence[0].target.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
                if(RandomBarkChance >= 0.7f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(combatSequence[0].target, BarkActionType.AttackedBy, activeUnit.displayName, targetUnit.CurrentHP / targetUnit.GetStat(StatType.HP), combatSequence[0].unit.CurrentHP / combatSequence[0].unit.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
            }else{
                if(RandomBarkChance >= 0.5f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(combatSequence[0].target, BarkActionType.AttackedBy, activeUnit.displayName, targetUnit.CurrentHP / targetUnit.GetStat(StatType.HP), combatSequence[0].unit.CurrentHP / combatSequence[0].unit.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
            }
        } else if(combatSequence[0].action is SpellAction){

            SpellUsed = (SpellAction)combatSequence[0].action;
            // The spell's own hostile flag replaces the team-based value set above.
            Hostile = SpellUsed.hostile;
            BarkActionType SpellType;//"CastedOffensiveSpell/CastedOn"

            if(Hostile){
                SpellType = BarkActionType.CastOffensiveSpell;
                if(RandomBarkChance <= 0.5f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(combatSequence[0].unit, SpellType, SpellUsed.displayName, combatSequence[0].unit.CurrentHP / combatSequence[0].unit.GetStat(StatType.HP), combatSequence[0].target.CurrentHP / combatSequence[0].target.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }else{
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(combatSequence[0].target, BarkActionType.CastedOn, activeUnit.displayName, targetUnitHPP, activeUnitHPP, 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
            } else {
                SpellType = BarkActionType.CastSupportSpell;
                if(RandomBarkChance <= 0.5f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(combatSequence[0].unit, SpellType, SpellUsed.displayName, combatSequence[0].unit.CurrentHP / combatSequence[0].unit.GetStat(StatType.HP), combatSequence[0].target.CurrentHP / combatSequence[0].target.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }else{
                    // A support spell with no bark still waits 2 seconds, which keeps the pacing
                    // the same.
                    yield return new WaitForSeconds(2f);
                }
            }
        } else if(combatSequence[0].action is ItemAction){
            ItemUsed = (ItemAction)combatSequence[0].action;
            Hostile = ItemUsed.hostile;
            BarkActionType ItemType;

            if(Hostile){
                ItemType = BarkActionType.UseItem;
                if(RandomBarkChance <= 0.5f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(activeUnit, ItemType, ItemUsed.displayName, activeUnitHPP, targetUnitHPP, 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }else{
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(targetUnit, BarkActionType.ItemUsedAgainst, activeUnit.displayName, targetUnitHPP, activeUnitHPP, 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }
            } else {
                ItemType = BarkActionType.UseItem;
                if(RandomBarkChance <= 0.5f){
                    yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(activeUnit, ItemType, targetUnit.displayName, activeUnitHPP, targetUnitHPP, 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                }else{
                    yield return new WaitForSeconds(2f);
                }
            }

        }

        yield return StartCoroutine(WaitUntilTransitOver());


        // SPELL: If this is a spell animation.
        if(combatSequence[0].action is SpellAction || combatSequence[0].action is ItemAction){

            // Initialize SpellVFXHandler on target logic.
            if(activeUnit.team == Unit.Team.Player){
                // Player actions on another unit route healing visuals to the ally slot;
                // self-targeted ones go to the hero slot. Enemy actions always use the enemy
                // number controller.
                if(activeUnit != targetUnit){
                    HealingAnimator = AllyAnimator;
                    HealingController = AllyDamageController;
                }else{
                    HealingAnimator = HeroAnimator;
                    HealingController = HeroDamageController;
                }
            }else{
                HealingController = EnemyDamageController;
            }

            // BG_STEP 2: Target elements. Played for everyone or hidden, that is decided in animations.

            string SpellTrigger = "";

            if(combatSequence[0].action is SpellAction){
                // Only Black magic gets its own cast trigger. Every other school uses the White
                // magic cast.
                switch(SpellUsed.magicSchool){
                    case UnitAction.School.BlackMagic: SpellTrigger = "CastingBlackMagic"; break;
                    default: SpellTrigger = "CastingWhiteMagic"; break;
                }//Doesn't matter which element it is, because VFXHandler is a single animator.

                MPCost = SpellUsed.mpCost;

                SpellVFXHandler.runtimeAnimatorController = SpellUsed.spellVFX;
                // The first trigger plays the cast. The second, 2.2 seconds later, brings the
                // caster back to position. The same trigger fires again after the effects to reset
                // the pose. Items leave SpellTrigger empty and skip all three.
                AttackerAnimator.SetTrigger(SpellTrigger);
                yield return new WaitForSeconds(2.2f);  // This is where the attacker actually casts the spell.
                AttackerAnimator.SetTrigger(SpellTrigger);  // Again, to get back into position...
                yield return new WaitForSeconds(1f);
            }else{
                SpellVFXHandler.runtimeAnimatorController = ItemUsed.spellOnUse.spellVFX;
                // Items reuse the spell effect loop through the effects of their spellOnUse.
                // MPCost stays 0 for items, so the user's shown MP does not drop.
                SpellUsed = ItemUsed.spellOnUse;
                yield return new WaitForSeconds(0.5f);
            }
            
            // The same trigger on the VFX animator starts the effect here and ends it after the
            // effects loop.
            SpellVFXHandler.SetTrigger("Trigger");
            yield return new WaitForSeconds(1f);


            // This is so totally not a copy&paste from both parts of the targeting loop!
            // Anyway, let's start by setting this the same way.
            Unit CurrentTarget = targetUnit;

            // Depending on the skillshot and the targeting, the targeted units can be anything in teh sequence.
            foreach(CombatSequence.Action Action in combatSequence){
                targetUnit = Action.target;

                // BG_STEP 3/2: If the chosen target changes from the one the previous effect targeted, let's change the target.
                if(targetUnit != CurrentTarget){
                    // Let's wait for a sec - for tension.
                    yield return new WaitForSeconds(1.9f);

                    // A bit of necessary cleanup - otherwise the values would be set only to last targeted unit.
                    UnitWindow.Show(activeUnit, true, activeUnit.CurrentHP, activeUnit.CurrentMP - MPCost);

                    // Clear the flag before firing the trigger so the wait below cannot return on
                    // a value left from an earlier transition.
                    TransitIsOver = false;
                    SwapImage = MapRulesCSV.FindCombatScape(targetUnit);
                    SwapTile = targetUnit.Location.type;

                    // No switching sides - with AoEs and allied heals changing sides would look like a pro is playing >.>
                    // The caster keeps its slot; a hostile target takes the other side, a friendly
                    // one the ally slot.
                    Unit OtherSide = SpellUsed.hostile ? targetUnit : null;
                    SwapHero = activeUnit.team == Unit.Team.Player ? activeUnit : OtherSide;
                    SwapEnemy = activeUnit.team == Unit.Team.Player ? OtherSide : activeUnit;
                    if(!SpellUsed.hostile && targetUnit != activeUnit)
                        AllyAnimator.runtimeAnimatorController = targetUnit.GetClass().CombatScapeAnimationController;

                    CombatScapeANM.SetTrigger("SwapRequestEnemyForSpellCasting");
                    // ANIM3
                    yield return StartCoroutine(WaitUntilTransitOver());

                    CurrentTarget = targetUnit;
                    yield return new WaitForSeconds(0.2f);
                }
                
                // BG_STEP 3: Scroll all effects in the skillshot as they fade in.
                float RemainingHP = 0;
                float RemainingMP = 0;

                // Also, I don't want to accidentally spam this unit, so let's see if it's been spoken to during this spell.
                bool SpokeOnceDuringThisSpell = false;
                
                foreach(SpellEffect CurrentPart in SpellUsed.effects){

                    if(CurrentPart.combatscapeIgnore)
                        continue;

                    // This changes between every effect, since some might apply to self while others are for target.
                    Unit AffectedTarget = targetUnit;
                    Animator AffectedAnimator = DefenderAnimator;
                    DamageNumberControllerScript AffectedDamageController = DamageController;
                    Hostile = SpellUsed.hostile;

                    // Self effects, and Target effects whose target is the caster, play
                    // on the attacker's animator and number controller. They always count as
                    // friendly.
                    if( CurrentPart.target == SpellEffect.TargetType.Self || (AffectedTarget == activeUnit && (CurrentPart.target == SpellEffect.TargetType.Target))){

                        AffectedTarget = activeUnit;
                        AffectedAnimator = AttackerAnimator;
                        Hostile = false;

                        if(activeUnit.team == Unit.Team.Player){
                            AffectedDamageController = HeroDamageController;
                        }else{
                            AffectedDamageController = EnemyDamageController;
                        }
                    }
                    // Every effect starts again from the unit's real HP and MP. Two damage effects
                    // on one target therefore each show their own result rather than a running
                    // total. Nothing in this class writes CurrentHP or CurrentMP; it only displays
                    // projected values.
                    RemainingHP = AffectedTarget.CurrentHP;
                    RemainingMP = AffectedTarget.CurrentMP;

                    // BG_STEP 3A, spell is a hostile spell.
                    if(Hostile){

                        // Damage spells only cause damage, no method for anything else was added.
                        if(CurrentPart.type == SpellEffect.EffectType.DirectDamage){

                            // Clamped at zero. For example, 10 HP hit for 25 shows 0, not -15.
                            RemainingHP = Mathf.Max(AffectedTarget.CurrentHP - CurrentPart.potency, 0);
                            
                            // This needs to be after the damage for reasons evident from reading through the code.
                            float EnemyHPP = RemainingHP / AffectedTarget.GetStat(StatType.HP);
                            
                            AffectedAnimator.SetTrigger("HitReaction");
                            AffectedAnimator.SetFloat("HitReaction-HPPercentage",EnemyHPP);

                            AffectedDamageController.ShowTotalDamage(CurrentPart.potency);
                            UnitWindow.Show(activeUnit, false, activeUnit.CurrentHP, activeUnit.CurrentMP - MPCost);
                            UnitWindow.Show(AffectedTarget, false, RemainingHP);

                            RandomBarkChance = Random.Range(0f,1f);

                            // Decrease chance as health wears down, and make it less probable to get two of these per casrt.
                            if(RandomBarkChance <= 0.8f - EnemyHPP/2 && !SpokeOnceDuringThisSpell){
                                StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(AffectedTarget, BarkActionType.GetHit, activeUnit.displayName, EnemyHPP, activeUnit.CurrentHP / activeUnit.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                                SpokeOnceDuringThisSpell = true;
                            }
                        }
                    // else if the spell isn't hostile, use friendly rules from here on.
                    }else{

                        // A friendly effect on anyone but the caster moves to the ally slot. This
                        // matches where SetUnitTile put the ally's ground tile.
                        Ally = activeUnit != AffectedTarget;

                        // Assumes that healing/protection only, heal-help-hurt-harm caveats apply.
                        if(Ally){
                            AffectedAnimator = AllyAnimator;
                            AffectedDamageController = AllyDamageController;
                        }
                        
                        if(CurrentPart.type == SpellEffect.EffectType.Healing){
                            // Animation and number-displaying here!
                            AffectedAnimator.SetTrigger("HealReaction");
                            AffectedDamageController.ShowTotalDamage(-CurrentPart.potency);

                            // Capped at max HP. For example, 90 HP healed by 25 with a maximum of
                            // 100 shows 100.
                            RemainingHP = Mathf.Min(AffectedTarget.CurrentHP + CurrentPart.potency, AffectedTarget.GetStat(StatType.HP));
                        }
                        if(CurrentPart.type == SpellEffect.EffectType.RestoreMana){
                            // Animation and number-displaying here!
                            AffectedAnimator.SetTrigger("HealReaction");
                            AffectedDamageController.ShowTotalDamage(-CurrentPart.potency, true);

                            RemainingMP = Mathf.Min(AffectedTarget.CurrentMP + CurrentPart.potency, AffectedTarget.GetStat(StatType.MP));
                        }

                        // Give updated UI to viat player.
                        if(Ally){
                            // The ally's panel gets the projected values. The caster's panel only
                            // changes by the MP cost.
                            UnitWindow.Show(AffectedTarget, false, RemainingHP, RemainingMP, true);

                            // Regular handling for spells/items.
                            if(combatSequence[0].action is SpellAction)
                                UnitWindow.Show(activeUnit, false, activeUnit.CurrentHP, activeUnit.CurrentMP-MPCost);

                        // Otherwise call out the healer and affected by number.
                        }else{
                            // When the caster is its own target, the projected values go on the
                            // caster's panel. Spells also subtract their MP cost; items do not.
                            if(combatSequence[0].action is SpellAction){
                                UnitWindow.Show(activeUnit, false, RemainingHP, RemainingMP-MPCost);
                            // Regular handling for items.
                        }else{
                                UnitWindow.Show(activeUnit, false, RemainingHP, RemainingMP);
                            }
                        }

                        // Give barks to the target, if it wasn't healed by an ability.
                        // Let's make this less likely, though.
                        if(RandomBarkChance > 0.5f && !SpokeOnceDuringThisSpell){
                            SpokeOnceDuringThisSpell = true;
                                
                            BarkActionType MyAction = BarkActionType.CastedOnSupprt;
                            if(combatSequence[0].action is ItemAction){
                                MyAction = BarkActionType.ItemUsedSupport;
                            }

                            yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(AffectedTarget, MyAction, activeUnit.displayName, RemainingHP/ AffectedTarget.GetStat(StatType.HP), activeUnit.CurrentHP / activeUnit.GetStat(StatType.HP), 0f, Ally, UserInterfaceManager.ChatBubbleType.Combat));
                        }
                    }

                    // A short gap between effects lets each number and reaction be seen on its
                    // own.
                    yield return new WaitForSeconds(0.3f);
                }
            }

            // BG_STEP 4: Go back to neutral, flush, and let the viewer soak another sec.
            yield return new WaitForSeconds(0.5f);

            // BG_STEP 4/2: We need to reset the attacker's position (because of above isntances!).
            if(SpellTrigger != ""){
                AttackerAnimator.SetTrigger(SpellTrigger);
            }

            SpellVFXHandler.SetTrigger("Trigger");

            if(combatSequence[0].action is SpellAction)
                yield return new WaitForSeconds(2f);    //The reason this is here is that a spell would be cast in the end of the window in any way.
        }


        // ATTACK: Showing off attack(s), okay.
        else if(combatSequence[0].action is AttackAction){

            foreach(CombatSequence.Action Action in combatSequence){

                // CHAT: Counter or "Yes indeed I did!"
                if(LastActingUnit != null){

                    // CHAT: Saying whether or not this unit performs a second attack in a row.
                    if(LastActingUnit == Action.unit || Action.unit == FirstActingUnit){

                        // How about this, we'll change it to "I can't really be bothered to hit you yet again, but you don't really have a choice".
                        RandomBarkChance = Random.Range(0f,1f);
                        if(RandomBarkChance <= 1f){
                            if(IsMeleeRange){
                                // Show the message _after_ firing in the loop, but _during_ melee attacks. No wait.
                                yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(Action.unit, BarkActionType.DoubleAttack, Action.target.displayName, Action.unit.CurrentHP / Action.unit.GetStat(StatType.HP), Action.target.CurrentHP / Action.target.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                            }else{
                                StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(Action.unit, BarkActionType.DoubleAttack, Action.target.displayName, Action.unit.CurrentHP / Action.unit.GetStat(StatType.HP), Action.target.CurrentHP / Action.target.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                            }
                        }
                    // And otherwise...
                    }else{
                        // How about taunting the enemy?
                        RandomBarkChance = Random.Range(0f,1f);
                        if(RandomBarkChance <= 1f){
                            yield return StartCoroutine(Singleton<UserInterfaceManager>.Instance.Say(Action.unit, BarkActionType.Counter, Action.target.displayName, Action.unit.CurrentHP / Action.unit.GetStat(StatType.HP), Action.target.CurrentHP / Action.target.GetStat(StatType.HP), 0f, false, UserInterfaceManager.ChatBubbleType.Combat));
                        }
                    }
                }
                
                // This should only occur in combat sequences that mix archery and swordfights (or AoEs in the future. Lol.)
                if(!IsMeleeRange){
                    if(TeamOnScreen != Action.unit.team){
                        TransitIsOver = false;
                        SwapImage = MapRulesCSV.FindCombatScape(Action.unit);
                        SwapTile = Action.unit.Location.type;

                        if(Action.unit.team == Unit.Team.Player){
                            SwapHero = Action.unit;
                            SwapEnemy = null;
                            CombatScapeANM.SetTrigger("SwapRequestForArcheryToHero");
                        }else{
                            SwapHero = null;
                            SwapEnemy = Action.unit;
                            CombatScapeANM.SetTrigger("SwapRequestForArcheryToEnemy");
                        }
                        // ANIM2
                        yield return StartCoroutine(WaitUntilTransitOver());
                    }
                }

                if(Action.unit.team == Unit.Team.Player){
                    AttackerAnimator = HeroAnimator;
                    // The communicator gets the damage dealt before this hit. The hit's potency is
                    // added to the total only afterwards, so moving the += above this call would
                    // count the current hit twice. Totals are kept per side: hero-to-enemy and
                    // enemy-to-hero.
                    HeroAnimatorSCR.SetDamagePreviously(TotalDamageToEnemy);  // IMPORTANT.
                    HeroAnimatorSCR.SetTargetUnit(Action.target);
                    HeroAnimatorSCR.SetThisUnit(Action.unit);
                    AttackSCR = HeroAnimatorSCR;

                    EnemyAnimatorSCR.SetTargetUnit(Action.unit);
                    EnemyAnimatorSCR.SetThisUnit(Action.target);

                    HeroAnimatorSCR.SetDamageTaken(Action.potency);
                    TotalDamageToEnemy += Action.potency;
                }else{
                    AttackerAnimator = EnemyAnimator;
                    EnemyAnimatorSCR.SetDamagePreviously(TotalDamageToHero);  // IMPORTANT.
                    EnemyAnimatorSCR.SetTargetUnit(Action.target);
                    EnemyAnimatorSCR.SetThisUnit(Action.unit);
                    AttackSCR = EnemyAnimatorSCR;

                    HeroAnimatorSCR.SetTargetUnit(Action.unit);
                    HeroAnimatorSCR.SetThisUnit(Action.target);
                    
                    EnemyAnimatorSCR.SetDamageTaken(Action.potency);
                    TotalDamageToHero += Action.potency;
                }

                // BG: If this is a ranged attack, refresh local setting.
                if(!IsMeleeRange){

                    SwapImage = MapRulesCSV.FindCombatScape(Action.target);
                    SwapTile = Action.target.Location.type;

                    if(Action.unit.team == Unit.Team.Player){
                        SwapHero = null;
                        SwapEnemy = Action.target;
                    }else{
                        SwapHero = Action.target;
                        SwapEnemy = null;
                    }
                    TeamOnScreen = Action.target.team;
                }


                // Cleared before the trigger so WaitUntilEventOver waits for this attack's own
                // event.
                CurrentStepOver = false;
                
                // Swipe trigger = animation to play
                switch(Action.result){

                    // BG_STEP Miss
                    case CombatSequence.Result.AttackMiss:

                        // A miss plays the normal Attack animation. CurrentAttackBlocked is the
                        // only thing that tells the animation side the hit did not land.
                        CurrentAttackBlocked = true;
                        // Cleared before each trigger so the communicator reports this swing's end
                        // and not an earlier one.
                        AttackSCR.ThisAnimOver = false;
                        AttackerAnimator.SetTrigger("Attack");

                    break;

                    // BG_STEP Critical
                    case CombatSequence.Result.AttackCritical:

                        CurrentAttackBlocked = false;
                        AttackSCR.ThisAnimOver = false;

                        // Well, yes. Someone hasto play the critical hit 'videos'.
                        if(Action.unit.team == Unit.Team.Player){
                            // A critical hit also focuses the scene camera on the attacker's side.
                            CombatScapeANM.SetTrigger("FocusOnHero");
                        }else{
                            CombatScapeANM.SetTrigger("FocusOnEnemy");
                        }
                        AttackerAnimator.SetTrigger("CriticalAttack");

                    break;

                    // BG_STEP Any attack that doesn't fail.
                    default:
                        CurrentAttackBlocked = false;
                        AttackSCR.ThisAnimOver = false;
                        AttackerAnimator.SetTrigger("Attack");
                    break;
                }

                // ANIM will overtake CurrentStepOver from this point on. Cause timeouts - the SCR will fail safely.
                yield return StartCoroutine(WaitUntilEventOver());
                
                // CLEANUP: Just in case, as always.
                LastActingUnit = Action.unit;
            }
        }

        // The second "Trigger" on the scene animator closes the scene that the first one opened.
        CombatScapeANM.SetTrigger("Trigger");

        // BG_STEP 4: Wait _just_ a little while, cause it feels somewow forced to hide the BG immediately afterwards.
        yield return new WaitForSeconds(.6f);


        // BG_STEP 5: Cleanup.
        UnitWindow.HideAllExcept(combatSequence[0].unit);

        yield return new WaitForSeconds(1f);    // Just a sec. Feel the pain.
        // Set last, after all waits. Callers polling this flag must not start another sequence
        // before it is true.
        CombatScapeOver = true; // THE END!
    }




    /* Do NOT use the two on the bottom! They're for the state-mashin' business.*/
    // Like our AnimTrigger
      IEnumerator WaitUntilTransitOver(float ExtraDelay = 0){
        float TimeAtStart = Time.time;

        while(!TransitIsOver){

            if(Time.time-TimeAtStart>10){
                Debug.LogWarning("Left a WaitUntilTransitOver due to timeout (10s). Investigate the source, plox.");
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(ExtraDelay);
    }


    // The way structured, raceconditions can't happen (it's all in one sequential chunk of actions).
    IEnumerator WaitUntilEventOver(string CombatLogText = "", float ExtraDelay = 0){

        float TimeAtStart = Time.time;

        while(!CurrentStepOver){

            if(Time.time-TimeAtStart>30){
                Debug.LogWarning("Left a WaitUntilEventIsOver due to timeout. Investigate the source, plox.");
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(ExtraDelay);
    }


    /// <summary>
    /// Reset the opposite trigger first, so a pending zoom request cannot fire after this one.
    /// </summary>
    void ChangeLensFoV_ZoomedIn(){
        
        CamAnimator.ResetTrigger("ZoomNormal");
        CamAnimator.SetTrigger("ZoomIn");
    }
    void ChangeLensFoV_Normal(){
        CamAnimator.ResetTrigger("ZoomIn");
        CamAnimator.SetTrigger("ZoomNormal");
    }
    
}

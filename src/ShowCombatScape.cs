using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State that plays the combat cutscene and waits for it to finish before resolving the round.
/// </summary>
public class ShowCombatScape : GameState
{
    CombatScapeController CombatScapeCTL;     // Controls the visuals for combat flow in and out.

    // Saves information about how to proceed with the combat sequence.
    List<CombatSequence.Action> combatSequence;

    public ShowCombatScape(StateMachine<GameState> parent) : base(parent)
    {

    }

    // Proceed to ResolveCombatRound once the combat scape is over
    public override void Tick()
    {
        if (CombatScapeCTL.CombatScapeOver)
        {
            // The flag is cleared before moving on so the next combat scape does not end at once
            // on its first tick.
            CombatScapeCTL.CombatScapeOver = false;
            stateMachine.GetState<ResolveCombatRound>().Enter(combatSequence);
        }
    }

    public void Enter(Unit activeUnit, Unit targetUnit, UnitAction action, List<CombatSequence.Action> combatSequence)
    {
        base.Enter();
        this.combatSequence = combatSequence;

        // If there's no CombatScapeController specified for this scene, see if we can find one
        if (!CombatScapeCTL)
        {
            CombatScapeCTL = GameObject.FindObjectOfType<CombatScapeController>();
        }

        // Start the combat cutscene
        CombatScapeCTL.StartCombatSequence(combatSequence);
    }
}

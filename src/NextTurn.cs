using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles selecting the next unit during combat.
/// Works hand-in-hand with the BeginRound state.
/// </summary>
public class NextTurn : GameState
{
	// Turn Order for this round
	List<Unit> turnOrder;
	Unit       currentUnit;

	// Cursor to follow the selected unit
	Cursor cursor;

	public NextTurn(StateMachine<GameState> parent) : base(parent)
	{
	}

	public override void Tick()
	{
	}

	/// <summary>Start selecting units for this round.</summary>
	/// <param name="turns">The units in the turn order, first to last</param>
	public void Enter(List<Unit> turns)
	{
		// Saves before the dead are pruned or the leader check runs, so every unit's turn starts
		// from a stored state, including turns that end in victory or defeat.
		base.Enter();
		// Save progress
		Singleton<ProgressManager>.Instance.SaveState();
		// Use a previous turn order or initialize a new one
		if (turns != null)
			turnOrder = turns;
		// Remove all dead units
		turnOrder.RemoveAll(u => u == null || u.Dead());
		// Did a leader of either team die?
		List<Unit> leaders = Singleton<UnitManager>.Instance.GetUnits().FindAll(x => x.IsLeader);
		// Defeat is checked before victory, so if both sides lose their last leader in the same
		// round the result is a defeat.
		if (!leaders.Exists(x => x.team == Unit.Team.Player))
		{
			stateMachine.GetState<CombatComplete>().Enter(CombatComplete.EndResult.Defeat);
			return;
		}
		if (!leaders.Exists(x => x.team != Unit.Team.Player))
		{
			stateMachine.GetState<CombatComplete>().Enter(CombatComplete.EndResult.Victory);
			return;
		}
		// Make sure there are events left, OR re-calculate the turn order
		if (turnOrder.Count <= 0)
		{
			// An empty order means the round is over; BeginRound builds a new order and hands it
			// back here.
			stateMachine.GetState<BeginRound>().Enter();
			return;
		}
		// Start a move in the cursor where the previous Unit was
		MapTile previousLocation = turnOrder[0].Location;
		// On the first turn of a combat there is no previous unit, so the cursor starts on the
		// unit that is about to act.
		if (currentUnit)
			previousLocation = currentUnit.Location;
		// Select Next Unit
		currentUnit = turnOrder[0];
		// The unit is taken off the front before buffs are processed, so a unit that dies or is
		// stunned here is never picked again this round.
		turnOrder.RemoveAt(0);
		// If the user hovered over any windows, hide them now before we transition
		UnitWindow.HideAll();
		// Process Buffs and Debuffs
		currentUnit.ProcessBuffsAndDebuffs();
		// re-check the target is alive again, after damage was dealt
		if (currentUnit.Dead())
		{
			currentUnit.Die();
			// Re-entering with null keeps the remaining turn order, so the next unit in line acts;
			// it also saves progress again.
			stateMachine.GetState<NextTurn>().Enter(null);
			return;
		}
		// Make sure the target isn't stunned from debuffs
		if (!currentUnit.AllowAction())
		{
			Debug.Log(currentUnit.displayName + " cannot act, turn skipped.");
			stateMachine.GetState<NextTurn>().Enter(null);
			return;
		}
		// Start up the cursor
		cursor = Singleton<GameplayManager>.Instance.Cursor;
		cursor.Show(true);
		cursor.Location.SetLocation(previousLocation);
		// This handler is removed again in Cursor_OnNavigationComplete; if the state is left
		// before the cursor arrives, it stays attached.
		cursor.Location.OnNavigationComplete += Cursor_OnNavigationComplete;
		Singleton<CameraManager>.Instance.SetTracking(cursor.transform);
		// Start moving
		cursor.Location.MoveTo(currentUnit.Location,false,Singleton<GameplayManager>.Instance.nextTurnSpeed);
	}

	/// <summary>Wait until the cursor selects a unit before moving forward.</summary>
	void Cursor_OnNavigationComplete()
	{
		cursor.Location.OnNavigationComplete -= Cursor_OnNavigationComplete;
		cursor.Show(false);
		// Show the unit's window
		UnitWindow.Show(currentUnit);
		// Choose which menu to show, depending on controller
		if (currentUnit.IsPlayerControlled)
		{
			// A player unit barks on its turn about 80% of the time; the last value passed is its
			// current HP divided by its max HP.
			float barkRoll = UnityEngine.Random.Range(0f, 1.0f);
			if(barkRoll <= 0.8f)
				Singleton<UserInterfaceManager>.Instance.SayNoWait(currentUnit, BarkActionType.MyTurn, string.Empty, currentUnit.CurrentHP/currentUnit.GetStat(StatType.HP, true));
			stateMachine.GetState<MovementPhase>().Enter(currentUnit);
		}
		else
			stateMachine.GetState<AiChooseAction>().Enter(currentUnit);
	}
}

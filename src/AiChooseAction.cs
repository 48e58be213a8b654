/*
 * Picks one move for an AI unit and hands it to AiDoMove, or skips to NextTurn when none is found.
 * Enter gathers the reachable tiles, and GenerateListOfPossibleMoves scores a defend move for each
 * open tile and an attack move for each enemy in basic-attack range of that tile, keeping the
 * highest score in shared fields. A roll against the insanity rate may swap in the last recorded
 * move instead; then a bark is chosen and the target is remembered for the next turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class AiChooseAction : GameState
{
    Unit currentUnit;
    /// <summary>
    /// Starts at -1000 on each Enter, and a move must beat it strictly, so when two scores are
    /// equal the earlier move stays best.
    /// </summary>
    float HighestScore;
    PossibleMove BestMove;
    /// <summary>
    /// Not random: every attack move overwrites it, and so does any defend move that sets a new
    /// high, so it ends as the last such move. It is never null when BestMove is not.
    /// </summary>
    PossibleMove RandomMove;

    List<PossibleMove> ListOfAllMoves = new List<PossibleMove>();

    public AiChooseAction(StateMachine<GameState> parent) : base(parent)
    { 
    }

    public override void Tick()
    {  
    }

    public void Enter(Unit unit)
    {
        base.Enter();

        currentUnit = unit;

        //get the currentUnit's movement range 
        List<MapTile> movementRange = Pathfinding.GetMovementTiles(currentUnit, null);
        // These fields outlive each turn, so they are reset here before any scoring.
        ListOfAllMoves.Clear();
        this.HighestScore = -1000;
        this.BestMove = null;
        this.RandomMove = null;

        //create/generate a list of possible destination locations
        //take a desiredAction, Move, AND Target
        foreach (MapTile tile in movementRange)
        {
            GenerateListOfPossibleMoves(tile);
        }

        if (BestMove == null)
        {
            stateMachine.GetState<NextTurn>().Enter(null);
            return;
        }

        float RandomInsanity = UnityEngine.Random.Range(0f, 1f);
        if (RandomInsanity < DifficultyManager.EnemyInsanityRate)
        {
            if (RandomMove.Target != BestMove.Target)
            {
                // The flag goes on the random move taken, so its bark tells of the change of plans.
                RandomMove.legendaryInsanity = true;
            }
            BestMove = RandomMove;
        }

        // The bark is chosen before AI_LastAttackedTarget is updated below, so it is compared
        // against the previous turn's target.
        BestMove.desiredBark = ChooseAppropriateBark(currentUnit, BestMove);

        // Defend moves target the unit itself, so they leave the remembered target, and its triple
        // score, unchanged.
        if (BestMove.Target && BestMove.Target != currentUnit)
        {
            currentUnit.AI_LastAttackedTarget = BestMove.Target;
        }

        stateMachine.GetState<AiDoMove>().Enter(currentUnit, BestMove);      

    }

    //store TileOfInterest in list, return list
    private void GenerateListOfPossibleMoves(MapTile tile)
    {
        Unit enemyLeader = FindEnemyLeader(currentUnit);
        Unit currentTarget = null;
        float predictedDamage = 0;

        //Movement Range Update
        float currentMovementRange = currentUnit.MaxMovement_WhenLeashIsNull;
        // The leash-alive range applies only while the unit this one is leashed to is at full HP.
        if (currentUnit.UnitLeashedTo && currentUnit.UnitLeashedTo.CurrentHP == currentUnit.UnitLeashedTo.GetStat(StatType.HP))
        {
            currentMovementRange = currentUnit.MaxMovement_WhenLeashAlive;
        }

        //create a TOI for the tile which is open
        if (tile.GetUnit() == null || tile.GetUnit() == currentUnit)
        {
            PossibleMove TOI = new PossibleMove();
            TOI.Destination = tile;
            TOI.DesiredAction = currentUnit.GetClass().defendAction;
            TOI.Target = currentUnit;
            // Example: a tile 3 across and 4 up from the enemy leader scores -ceil(5) = -5, plus
            // 10 when in range, giving 5. With no enemy leader the distance is 0.
            TOI.Score = -DistanceBetweenUnits(tile, enemyLeader);


            if (DistanceInTiles(tile, currentUnit) <= currentMovementRange)
            {
                TOI.Score += 10;
            }
            else if (currentUnit.Location == tile)
            {
                TOI.Score -= 100;
            }

            ListOfAllMoves.Add(TOI);
            if (TOI.Score > HighestScore)
            {
                HighestScore = TOI.Score;
                BestMove = TOI;
                RandomMove = TOI;
            }

            List<MapTile> attackRange = Pathfinding.GetTargetRange(tile, currentUnit.GetBasicAttack().minRange, currentUnit.GetBasicAttack().maxRange);

            foreach (MapTile attackTile in attackRange)
            {
                currentTarget = attackTile.GetUnit();
                if (currentTarget != null && currentTarget.team != currentUnit.team)
                {
                    TOI = new PossibleMove();
                    TOI.Destination = tile;
                    TOI.DesiredAction = currentUnit.GetBasicAttack();
                    TOI.Target = currentTarget;
                    // Example: landEffect 0 gives 10, and a predicted damage of 6 adds 60. A
                    // target at 12 of 40 HP (30%) adds 100, making 170. If it was the last target
                    // attacked, the 3x multiplier gives 510, before leader hatred and threat are
                    // applied.
                    TOI.Score = 10 / (1 - tile.type.landEffect);
                    predictedDamage = currentUnit.ExpectedDamageAgainst(currentTarget, DifficultyManager.EnemyLandEffectConsideration);

                    TOI.Score += 10 * predictedDamage;

                    // Only the first matching bonus applies: a kill adds 150 at any HP, and a
                    // target at a quarter HP or less gets 125 but not the lowHpTarget flag.
                    if (currentTarget.CurrentHP <= predictedDamage)
                    {
                        TOI.Score += 150;
                        TOI.potentialKillshot = true;
                    }
                    else if (currentTarget.CurrentHP / currentTarget.GetStat(StatType.HP) <= 0.25f)
                    {
                        TOI.Score += 125;
                    }
                    else if (currentTarget.CurrentHP / currentTarget.GetStat(StatType.HP) <= 0.5f)
                    {
                        TOI.Score += 100;
                        TOI.lowHpTarget = true;
                    }

                    TOI.Score *= (currentTarget == currentUnit.AI_LastAttackedTarget) ? 3 : 1;
                    TOI.Score *= (currentTarget.IsLeader) ? DifficultyManager.EnemyLeaderHatred : 1;
                    TOI.Score *= currentTarget.GetStat(StatType.ThreatMultiplier);
                  
                    ListOfAllMoves.Add(TOI);
                    if (TOI.Score > HighestScore)
                    {
                        HighestScore = TOI.Score;
                        BestMove = TOI;
                    }

                    // Set whether or not this score won, so an insanity swap picks the last enemy
                    // found.
                    RandomMove = TOI;
                }
            }
        }

    }

    //return the appropriate bark for the action, the given unit, and the target
    private BarkActionType ChooseAppropriateBark(Unit unit, PossibleMove action)
    {
        float rand = UnityEngine.Random.Range(0f, 1f);

        // Branch order matters: an attack on the remembered target returns Objection or Hype
        // before the insanity, kill or low-HP flags are read, so a killshot on that target never
        // gets KillShot.
        if (action.DesiredAction == unit.GetClass().defendAction)
        {
            if (unit.Location == action.Destination)
            {
                return BarkActionType.None;
            }
            else
            {
                // A defend move to another tile has a 20% chance of Anticipation; otherwise it
                // gets Hype.
                return (rand <= 0.2f ? BarkActionType.Anticipation : BarkActionType.Hype);
            }
        }
        else if (action.Target == unit.AI_LastAttackedTarget)
        {
            return (rand <= 0.8f ? BarkActionType.Objection : BarkActionType.Hype);
        }
        else if (action.legendaryInsanity == true && action.Target != unit.AI_LastAttackedTarget)
        {
            return BarkActionType.ChangeOfPlans;
        }
        else if (action.potentialKillshot == true)
        {
            return BarkActionType.KillShot;
        }
        else if (action.lowHpTarget == true)
        {
            return BarkActionType.Opportunity;
        }
        else if (action.Target.IsLeader == true && action.DesiredAction)
        {
            return BarkActionType.Leader;
        }
        else
        {
            return (rand <= 0.8f ? BarkActionType.Objection : BarkActionType.Hype);
        }

    }

    public override void Exit()
    {
        base.Exit();
    }

    //returns the unit the AI finds first
    private Unit FindEnemyLeader(Unit MyUnit)
    {
        // Returns the first leader of another team in list order, or null if there is none.
        return UnitManager.Instance.GetUnits().Find(x => x.IsLeader == true && x.team != MyUnit.team);
    }

    //returns the distance between two points
    private float DistanceBetweenUnits(MapTile tile, Unit TargetUnit)
    {
        float dist = 0;

        if (TargetUnit)
        {
            // Euclidean distance rounded up: offsets of 1 and 1 give 1.41, which becomes 2.
            dist = Mathf.Ceil(Mathf.Sqrt(Mathf.Pow(tile.x - TargetUnit.Location.x, 2) + Mathf.Pow(tile.y - TargetUnit.Location.y, 2)));
        }

        return dist;
    }

    private float DistanceInTiles(MapTile tile, Unit TargetUnit)
    {
        float dist = 0;

        if (TargetUnit)
        {
            dist = Mathf.Abs(tile.x - TargetUnit.Location.x) + Mathf.Abs(tile.y - TargetUnit.Location.y);
        }

        return dist;
    }
}

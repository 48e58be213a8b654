using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Wanders by picking a random reachable tile every moveDelay seconds, never leaving the area
/// within maxFromStart of the tile it stood on when it first moved.
/// </summary>
public class WanderingNpc : MonoBehaviour
{
    public int maxFromStart = 5;
    public float moveDelay = 3;
    public int rangePerMove = 1;
    public float speed = .5f;
    public bool activateOnMove = true;

    /// <summary>
    /// Both lists are rebuilt on every move attempt and kept only so OnDrawGizmos can show them.
    /// </summary>
    List<PathNode> currentRange;
    List<PathNode> areaLimits;

    /// <summary>
    /// Captured lazily on the first unpaused move, not in Start, so the wander area centres on
    /// wherever the character is at that moment.
    /// </summary>
    MapTile startPoint;
    Location mover;
    Animator ani;
    float lastMove;

    //For outside understanding, not to be messed with.
    public bool paused;

    private void Awake()
    {
        mover = GetComponent<Location>();
        ani = GetComponent<Animator>();
    }
    void Start()
    {
        //Set the last move to the time at start so that we don't immediately move on start.
        lastMove = Time.time;
        // Unsubscribed in OnDestroy; mover must still exist then or the unsubscribe throws.
        mover.OnNavigationComplete += Mover_OnNavigationComplete;
    }

    private void OnDestroy()
    {
        mover.OnNavigationComplete -= Mover_OnNavigationComplete;
    }

    private void Mover_OnNavigationComplete()
    {
        if (activateOnMove) ani.SetFloat("Activated", 0);
    }

    public void PauseWandering(bool paused)
    {
        this.paused = paused;
    }

    void Update()
    {
        //Check our timer to see if we need to move somewhere new.
        if (!paused && Time.time - lastMove > moveDelay)
        {
            //Dont set the start point while we are paused, because it means we move around and take multiple actions
            if (!startPoint) startPoint = mover.location;

            //Get the initial map range
            areaLimits = Pathfinding.GetExplorationRange(startPoint, maxFromStart);
            // The current tile is in this range and is removed next, so with rangePerMove 1 only
            // neighbours remain as choices.
            currentRange = Pathfinding.GetExplorationRange(mover.location, rangePerMove, true);
            //Remove current tile from options
            currentRange.RemoveAll(x=>x.mapTile==mover.location);

            //Remove those that are over the start range
            for (int i = currentRange.Count-1; i >= 0; i--)
            {
                // Keeps a step only if it also lies inside the start area, so a move can never
                // carry the character further than maxFromStart from startPoint.
                if (!areaLimits.Exists(x => x.mapTile == currentRange[i].mapTile))
                    currentRange.RemoveAt(i);
            }

            //Do we have a valid tile to go to?
            if (currentRange.Count > 0)
            {
                //Pick a random tile from what we have left
                PathNode random = currentRange[Random.Range(0,currentRange.Count)];

                // Reset to 0 by Mover_OnNavigationComplete, so the animator parameter is 1 only
                // while a move is in progress.
                if (activateOnMove) ani.SetFloat("Activated", 1);
                //Navigate to it
                mover.NavigateTo(random, false, speed);
            }
            //Reset the timer
            lastMove=Time.time;
        }
    }

    /// <summary>
    /// Red cubes mark the allowed area and cyan spheres the last candidate steps; nothing is drawn
    /// until the first move attempt.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (areaLimits != null)
        {
            Gizmos.color = Color.red;
            foreach (var item in areaLimits)
            {
                Gizmos.DrawWireCube(item.mapTile.transform.position, Vector3.one);
            }
        }
        if (currentRange != null)
        {
            Gizmos.color = Color.cyan;
            foreach (var item in currentRange)
            {
                Gizmos.DrawWireSphere(item.mapTile.transform.position, .5f);
            }
        }
    }
}

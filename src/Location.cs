/*
 * Moves an object across MapTiles one tile at a time and sets its facing triggers. NavigateTo asks
 * Pathfinding for a list of tiles. Update then moves toward movingToPoint each frame. On arrival
 * it takes the next tile from navigationPath, updates location and raises OnLocationChanged. It
 * raises OnNavigationComplete once the list is empty. MoveTo goes straight to a single tile, and
 * SetLocation teleports. While standing still, the object faces any transform set by TrackTarget
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Location : MonoBehaviour
{
    public delegate void LocationChange(MapTile newLocation);
    public delegate void NavigationComplete();
    
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
    };

    public event LocationChange OnLocationChanged;
    public event NavigationComplete OnNavigationComplete;

    /// <summary>
    /// The tile the object is on or heading to. Navigation advances it one tile at a time, while
    /// MoveTo sets it to the destination at once.
    /// </summary>
    public MapTile location;

    /// <summary>
    /// Set to movementSpeed times speedMult when a move starts, so later changes to movementSpeed
    /// do not affect a move already in progress.
    /// </summary>
    private float travelSpeed;
    public float movementSpeed = 4.0f;

    /// <summary>
    /// Tiles still to visit after movingToPoint, in order; index 0 is next.
    /// </summary>
    private List<MapTile> navigationPath = new List<MapTile>();
    public bool DoStepSound = false;
    private bool AutoFaceDownAtEnd = false;
    private bool DeactivateAtEnd = false;
    /// <summary>
    /// Suffix of the footstep object to play next; it switches between 2 and 3.
    /// </summary>
    private int LastStepSound = 2;

    private float LastStepTime;
    /// <summary>
    /// The current waypoint. Null means not moving, which IsMoving and Update rely on.
    /// </summary>
    private MapTile movingToPoint;
    private Animator ani;
    private Transform trackUnit;

    private void Awake()
    {
        ani = GetComponent<Animator>();
    }

    private void Update()
    {
        if (movingToPoint)
        {
            if (!ArrivedAt(movingToPoint))
            {
                if (DoStepSound) //make footstep sound every other step and match sound speed with movement speed
                {
                    // The interval gets shorter as speed rises: with movementSpeed 4 and Factor 1,
                    // a step sounds every 0.325 s. speedMult is not part of this timing.
                    if (Time.time - LastStepTime >= 1.3f / (movementSpeed * TimeManipulationManager.Factor))
                    {
                        GameObject.Find("Generic_FootStep" + LastStepSound.ToString()).GetComponent<AudioSource>().Play();
                        // 5 - 2 = 3 and 5 - 3 = 2 switch between the two sounds.
                        LastStepSound = 5 - LastStepSound;
                        LastStepTime = Time.time;
                    }
                }

                // Direction is measured before the step, toward the waypoint still ahead.
                Vector3 dir = (movingToPoint.transform.position - transform.position).normalized;

                // MoveTowards never overshoots the waypoint, so the 0.1 threshold in ArrivedAt is
                // eventually met.
                transform.position = Vector3.MoveTowards(transform.position, movingToPoint.transform.position,
                    travelSpeed * TimeManipulationManager.Factor * Time.deltaTime);

                if (ani)
                {
                    // The larger of |x| and |z| chooses left/right or up/down; a tie goes to
                    // up/down, and y is ignored.
                    if (Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
                    {
                        if (dir.x < 0)
                        {
                            ani.SetTrigger("FaceLeft");
                        }
                        else
                        {
                            ani.SetTrigger("FaceRight");
                        }
                    }
                    else
                    {
                        if (dir.z < 0)
                        {
                            ani.SetTrigger("FaceDown");
                        }
                        else
                        {
                            ani.SetTrigger("FaceUp");
                        }
                    }
                }
            }
            else
            {
                // Snap to the reached tile before aiming at the next one, so small position errors
                // do not add up along the path.
                if (navigationPath.Count > 0)
                {
                    transform.position = movingToPoint.transform.position;
                    // location changes when a tile becomes the target, not when it is reached.
                    movingToPoint = navigationPath[0];
                    navigationPath.RemoveAt(0);
                    location = movingToPoint;

                    if (OnLocationChanged != null)
                    {
                        OnLocationChanged(location);
                    }
                }
                else
                {
                    transform.position = movingToPoint.transform.position;
                    // Clearing the waypoint ends the movement. The end-of-path flags applied below
                    // are the ones stored by the most recent NavigateTo or MoveTo call with a
                    // MapTile.
                    movingToPoint = null;
                    if (AutoFaceDownAtEnd)
                    {
                        ani.SetTrigger("FaceDown");
                    }

                    if (DeactivateAtEnd)
                    {
                        ani.SetFloat("Activated", 0);
                    }

                    if (OnNavigationComplete != null)
                    {
                        OnNavigationComplete();
                    }
                }
            }
        }
        else
        {
            // Tracking applies only while standing still; during movement, facing follows the
            // path.
            if (trackUnit)
            {
                FaceTarget(trackUnit);
            }
        }
    }

    public void NavigateTo(PathNode dest, bool force = false, float speedMult = 1.0f)
    {
        // A move in progress is kept unless force is true.
        if (movingToPoint && !force)
        {
            return;
        }

        travelSpeed = movementSpeed * speedMult;
        // Starting from the current tile means Update first arrives there, then takes the first
        // tile of the new list.
        movingToPoint = location;
        navigationPath = Pathfinding.BuildMoveListTo(dest);
    }

    /// <summary>
    /// Unlike the PathNode overload, this one finds the path itself. The end-of-path flags are
    /// stored before the busy check, so a rejected call still changes them for the move in
    /// progress.
    /// </summary>
    public void NavigateTo(MapTile dest, bool force = false, float speedMult = 1.0f, bool avoidAllies = false,
        bool AutoFaceDownAtEnd = false, bool DeactivateAtEnd=false)
    {
        this.DeactivateAtEnd = DeactivateAtEnd;
        this.AutoFaceDownAtEnd = AutoFaceDownAtEnd;
        if (movingToPoint && !force)
        {
            return;
        }

        travelSpeed = movementSpeed * speedMult;
        movingToPoint = location;

        Unit u = GetComponent<Unit>();

        // Objects without a Unit component, and calls with avoidAllies, use
        // FindClearPathToDestination. Other units pass their EnemyOccupiedTiles result to
        // FindPathToDestination.
        if (!u)
        {
            navigationPath = Pathfinding.BuildMoveListTo(Pathfinding.FindClearPathToDestination(location, dest));
            return;
        }

        if (avoidAllies)
        {
            navigationPath = Pathfinding.BuildMoveListTo(Pathfinding.FindClearPathToDestination(location, dest));
            return;
        }

        var enemyTiles = Pathfinding.EnemyOccupiedTiles(u);

        navigationPath = Pathfinding.BuildMoveListTo(Pathfinding.FindPathToDestination(location, dest, enemyTiles, null));
    }

    /// <summary>
    /// Moves in a straight line to dest without pathfinding; location changes and OnLocationChanged
    /// fires at the start, not on arrival.
    /// </summary>
    public void MoveTo(MapTile dest, bool force = false, float speedMult = 1.0f, bool AutoFaceDownAtEnd = false,
        bool DeactivateAtEnd = false)
    {
        this.DeactivateAtEnd = DeactivateAtEnd;
        this.AutoFaceDownAtEnd = AutoFaceDownAtEnd;
        if (movingToPoint && !force)
        {
            return;
        }

        travelSpeed = movementSpeed * speedMult;

        movingToPoint = dest;
        location = movingToPoint;

        if (OnLocationChanged != null)
        {
            OnLocationChanged(location);
        }
    }

    /// <summary>
    /// Teleports the object: movement stops at once, and OnLocationChanged fires immediately.
    /// </summary>
    public void SetLocation(MapTile target)
    {
        movingToPoint = null;
        location = target;
        transform.position = target.transform.position;
        if (OnLocationChanged != null)
        {
            OnLocationChanged(location);
        }
    }

    public void FaceTarget(Transform unit)
    {
        Vector3 dir = (unit.position - transform.position).normalized;

        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
        {
            if (dir.x < 0)
            {
                FaceDirection(Direction.Left);
            }
            else
            {
                FaceDirection(Direction.Right);
            }
        }
        else
        {
            if (dir.z < 0)
            {
                FaceDirection(Direction.Down);
            }
            else
            {
                FaceDirection(Direction.Up);
            }
        }
    }

    public void TrackTarget(Transform unit)
    {
        trackUnit = unit;
    }

    /// <summary>
    /// All four triggers are reset first, so a trigger set earlier cannot fire after this one.
    /// </summary>
    public void FaceDirection(Direction dir)
    {
        ani.ResetTrigger("FaceUp");
        ani.ResetTrigger("FaceDown");
        ani.ResetTrigger("FaceLeft");
        ani.ResetTrigger("FaceRight");

        switch (dir)
        {
            case Direction.Up:
                ani.SetTrigger("FaceUp");
                break;
            case Direction.Down:
                ani.SetTrigger("FaceDown");
                break;
            case Direction.Left:
                ani.SetTrigger("FaceLeft");
                break;
            case Direction.Right:
                ani.SetTrigger("FaceRight");
                break;
        }
    }

    public bool IsMoving()
    {
        return movingToPoint != null;
    }

    private bool ArrivedAt(MapTile target)
    {
        // Arrival tolerance is 0.1 world units; Update then snaps the position exactly onto the
        // tile.
        return Vector3.Distance(target.transform.position, transform.position) < 0.1f;
    }
}

/*
 * Plays cutscene scripts. ScriptedEventSystem holds any number of ScriptedEvent scripts that
 * advance side by side: its Tick drops scripts that report inactive and ticks the rest. Each
 * ScriptedEvent is a first-in, first-out queue of CutsceneEvent steps. It starts the next step
 * once the current one reports IsComplete, calling Execute normally or Skip once the script's skip
 * flag has been raised by SkipAll, Skip or the leash-distance check. The CutsceneEvent subclasses
 * drive the UI, camera, cursor and unit animators, and through IsComplete they decide how long the
 * queue waits on them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ScriptedEvents
{
    /// <summary>
    /// A ScriptedEventSystem contains scripts containing commands that provide cutscene functionality.
    /// </summary>
    public class ScriptedEventSystem
    {
        /// <summary>
        /// Scripts advance together, not one after another; list order only decides which script
        /// Find and Exists reach first.
        /// </summary>
        private List<ScriptedEvent> scripts = new List<ScriptedEvent>();

        public ScriptedEventSystem() { }

        /// <summary>
        /// Walking backwards lets RemoveAt drop an entry without shifting the ones still to be
        /// visited. A script is removed only on a Tick in which it already reports inactive. So one
        /// whose last step finishes during its own Tick stays listed until the next call, and one
        /// added with no steps is removed without ever being ticked.
        /// </summary>
        public void Tick()
        {
            // Clean up finished scripts.
            for (int i = scripts.Count - 1; i >= 0; i--)
            {
                if (!scripts[i].IsActive())
                {
                    scripts.RemoveAt(i);
                }
                else
                {
                    scripts[i].Tick();
                }
            }
        }

        /// <summary>
        /// Steps must be added to the script before this system's next Tick, since a script with an
        /// empty queue and no current step is inactive and gets removed at once.
        /// </summary>
        public void Add(ScriptedEvent evt)
        {
            scripts.Add(evt);
        }

        /// <summary>
        /// This only raises each script's skip flag. The step already running still has to report
        /// complete before the steps behind it are passed to Skip on later Ticks.
        /// </summary>
        public void SkipAll()
        {
            for (int i = 0; i < scripts.Count; i++)
            {
                scripts[i].Skip();
            }
        }

        /// <summary>
        /// True while any listed script has queued steps or an unfinished current step; an empty
        /// system returns false.
        /// </summary>
        public bool IsActive()
        {
            for (int i = 0; i < scripts.Count; i++)
            {
                if (scripts[i].IsActive())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false if any listed script disables controls, and true for an empty list.
        /// Finished scripts still count until Tick removes them, so controls stay off for one more
        /// Tick after such a script ends.
        /// </summary>
        public bool PlayerControlsEnabled()
        {
            for (int i = 0; i < scripts.Count; i++)
            {
                if (!scripts[i].PlayerControlsEnabled())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An empty name never matches, not even a script whose name is empty. A null name passes
        /// the guard and matches scripts built without a name, whose name field stays null.
        /// Finished scripts still match until Tick removes them.
        /// </summary>
        public bool IsPlaying(string eventName)
        {
            if (eventName == string.Empty)
            {
                return false;
            }

            return scripts.Exists(x => x.name == eventName);
        }

        /// <summary>
        /// Returns the first script in list order with that name, or null when the name is empty or
        /// nothing matches.
        /// </summary>
        public ScriptedEvent GetScriptedEvent(string eventName)
        {
            if (eventName == string.Empty)
            {
                return null;
            }

            return scripts.Find(x => x.name == eventName);
        }
    }

    /// <summary>
    /// A ScriptedEvent contains events that will be performed in order, and may be played simultaneously with other ScriptedEvents.
    /// 
    /// A ScriptedEvent can also contain a name that other scripts can use to ensure that this script has fully played out.
    /// This is to help make cutscenes be played out in the proper order when dealing with ScriptedEvents that rely on things happening within the game's level.
    /// Especially if the level is changing due to dynamic generation.
    /// </summary>
    public class ScriptedEvent
    {
        /// <summary>
        /// Pending steps. The front step is taken off when it becomes current, so each step is
        /// started at most once.
        /// </summary>
        private List<CutsceneEvent> events = new List<CutsceneEvent>();
        /// <summary>
        /// The step most recently started. It stays set after completing until the next step
        /// replaces it, and IsActive reads it to tell a step still running from an idle script.
        /// </summary>
        private CutsceneEvent currentEvent = null;
        /// <summary>
        /// Once set it is never cleared, so every step started afterwards on this script is
        /// skipped.
        /// </summary>
        private bool skip = false;

        private bool playerControlsEnabled = true;

        /// <summary>
        /// Leash settings, set only by the leash constructor; while startLocation is null, Tick
        /// never checks distance.
        /// </summary>
        Unit player;
        Transform startLocation;
        float leashDistance;

        public string name;

        /// <summary>
        /// The name stays null, so IsPlaying and GetScriptedEvent can reach this script only when
        /// passed null.
        /// </summary>
        public ScriptedEvent(bool playerControlsEnabled = true)
        {
            skip = false;
            currentEvent = null;
            events.Clear();

            this.playerControlsEnabled = playerControlsEnabled;
        }

        public ScriptedEvent(string eventName, bool playerControlsEnabled = true)
        {
            this.name = eventName;

            skip = false;
            currentEvent = null;
            events.Clear();

            this.playerControlsEnabled = playerControlsEnabled;
        }

        /// <summary>
        /// When startLocation is given, player must be non-null too, because Tick reads
        /// player.transform whenever startLocation is set and the script is active and not
        /// skipping.
        /// </summary>
        public ScriptedEvent(string eventName, Unit player, Transform startLocation, float leashDistance, bool playerControlsEnabled = true)
        {
            this.name = eventName;
            this.player = player;
            this.startLocation = startLocation;
            this.leashDistance = leashDistance;

            this.playerControlsEnabled = playerControlsEnabled;
        }

        public void Tick()
        {
            // Leash check: with leashDistance 5 and the player 6 units from startLocation, the
            // script switches to skipping. Because of the skip and IsActive conditions, this fires
            // and logs at most once per script.
            if (!skip && IsActive() && startLocation != null && Vector3.Distance(startLocation.position, player.transform.position) > leashDistance)
            {
                Debug.Log("Skipping Event '" + name + "' due to distance.");
                // Open chat is closed at once, since raising the skip flag alone leaves the
                // current step untouched.
                UserInterfaceManager.Instance.InstantCloseAllChat();
                this.Skip();
            }

            // The while loop keeps starting steps within one Tick as long as each reports complete
            // straight after starting. For a queue of ShowCursor, CameraJumpEvent and
            // WaitEvent(2), the first two finish instantly under the base IsComplete. The wait is
            // then started, and the loop stops with it as the current step.
            if (currentEvent == null || currentEvent.IsComplete())
            {
                // Move event Execution to this while loop to Skip through unconditional events.
                // This prevents empty events from appearing to "click" inside of the UI
                while ((currentEvent == null || currentEvent.IsComplete()) && events.Count > 0)
                {
                    // Start next event.
                    currentEvent = events[0];
                    // Removing a step before running it means it is never started twice, even when
                    // it completes at once.
                    events.RemoveAt(0);

                    // Play the commands in order, skipping any that is optionable
                    if (!skip)
                    {
                        // Normal path: Execute starts the step's effect.
                        currentEvent.Execute();
                    }
                    else
                    {
                        // Skipped path: steps that do not override Skip, such as MessageEvent,
                        // WaitEvent and CameraJumpEvent, do nothing here. A skipped WaitEvent
                        // keeps delayUntil at 0, so it counts as complete as soon as Time.time is
                        // above 0.
                        currentEvent.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Null steps are dropped rather than queued.
        /// </summary>
        public void Add(CutsceneEvent evt)
        {
            if (evt != null)
            {
                events.Add(evt);
            }
        }

        /// <summary>
        /// Takes effect on the next Tick; calling it again changes nothing further.
        /// </summary>
        public void Skip()
        {
            skip = true;
        }

        /// <summary>
        /// For example, a script whose queue is empty but whose current WaitEvent has not elapsed
        /// is still active; a script with nothing added is not.
        /// </summary>
        public bool IsActive()
        {
            if (events.Count > 0)
            {
                return true;
            }
            if (currentEvent != null)
            {
                if (!currentEvent.IsComplete())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fixed at construction; ScriptedEventSystem.PlayerControlsEnabled combines this value
        /// across its listed scripts.
        /// </summary>
        public bool PlayerControlsEnabled()
        {
            return playerControlsEnabled;
        }
    }

    /// <summary>
    /// Base step: does nothing and is complete at once. Subclasses that do not override IsComplete
    /// therefore finish in the same Tick they start and let the queue move straight on.
    /// </summary>
    public class CutsceneEvent
    {
        public CutsceneEvent() { }

        public virtual void Execute() { }

        public virtual void Skip() { }

        public virtual bool IsComplete()
        {
            return true;
        }
    }

    /// <summary>
    /// Shows a unit's window and types a message out letter by letter. With fireAndForget the step
    /// completes at once, and the script moves on while the text is still showing.
    /// </summary>
    public class MessageEvent : CutsceneEvent
    {
        private Unit unit;
        private string message;
        private bool fireAndForget;
        private bool Ally;

        public MessageEvent(Unit unit, string message, bool Ally = false, bool fireAndForget = false)
        {
            this.unit = unit;
            this.message = message;
            this.fireAndForget = fireAndForget;
            this.Ally = Ally;
        }

        /// <summary>
        /// message is treated as a localization key and looked up before display.
        /// </summary>
        public override void Execute()
        {
            UnitWindow.Show(unit, false, Ally);
            UserInterfaceManager.Instance.RemoteLetterByLetter(unit, LocalizationManager.instance.GetLocalizedValue(message), 0, Ally);
        }

        /// <summary>
        /// Without fireAndForget, the script waits here until no chat bubble is on screen.
        /// </summary>
        public override bool IsComplete()
        {
            return !UserInterfaceManager.Instance.ChatBubbleOnScreen() || fireAndForget;
        }
    }

    /// <summary>
    /// Pauses the script for a number of seconds, counted from the Tick in which the step is
    /// executed.
    /// </summary>
    public class WaitEvent : CutsceneEvent
    {
        private float delay;
        private float delayUntil;

        public WaitEvent(float delay)
        {
            this.delay = delay;
        }

        public override void Execute()
        {
            // For example, delay 1.5 executed at Time.time 10 sets delayUntil to 11.5, and
            // IsComplete stays false until the time passes 11.5.
            delayUntil = Time.time + delay;
        }

        public override bool IsComplete()
        {
            return Time.time > delayUntil;
        }
    }

    /// <summary>
    /// Moves the camera to a unit, tile or transform at once. Skip is not overridden, so a skipped
    /// script leaves the camera where it is.
    /// </summary>
    public class CameraJumpEvent : CutsceneEvent
    {
        private Unit unit;
        private MapTile tile;
        private Transform target;

        public CameraJumpEvent(Unit unit)
        {
            this.unit = unit;
        }

        public CameraJumpEvent(MapTile tile)
        {
            this.tile = tile;
        }

        public CameraJumpEvent(Transform target)
        {
            this.target = target;
        }

        public override void Execute()
        {
            // Each constructor sets one target; unit is tried first, then tile, then target.
            if (unit)
            {
                CameraManager.Instance.SetLocation(unit.transform);
            }
            else if (tile)
            {
                CameraManager.Instance.SetLocation(tile.transform);
            }
            else
            {
                CameraManager.Instance.SetLocation(target);
            }
        }
    }

    /// <summary>
    /// Sets what the camera follows, checked in the order cursor, unit, tile, target.
    /// </summary>
    public class SetCameraTrackingEvent : CutsceneEvent
    {
        private Cursor cursor;
        private Unit unit;
        private MapTile tile;
        private Transform target;

        public SetCameraTrackingEvent(Cursor cursor)
        {
            this.cursor = cursor;
        }

        public SetCameraTrackingEvent(Unit unit)
        {
            this.unit = unit;
        }

        public SetCameraTrackingEvent(MapTile tile)
        {
            this.tile = tile;
        }

        public SetCameraTrackingEvent(Transform target)
        {
            this.target = target;
        }

        public override void Execute()
        {
            if (cursor)
            {
                CameraManager.Instance.SetTracking(cursor.transform);
            }
            else if (unit)
            {
                CameraManager.Instance.SetTracking(unit.transform);
            }
            else if (tile)
            {
                CameraManager.Instance.SetTracking(tile.transform);
            }
            else
            {
                CameraManager.Instance.SetTracking(target);
            }
        }

        public override void Skip()
        {
            Execute(); // set tracking should always execute even when skipping
        }
    }

    /// <summary>
    /// Shows or hides the gameplay cursor. Skip makes the same change, so visibility ends up the
    /// same whether or not the script was skipped.
    /// </summary>
    public class ShowCursor : CutsceneEvent
    {
        private bool show;

        public ShowCursor(bool show = true)
        {
            this.show = show;
        }

        public override void Skip()
        {
            Execute();
        }

        public override void Execute()
        {
            GameplayManager.Instance.Cursor.Show(show);
        }

    }

    /// <summary>
    /// Places the cursor instantly. A unit's tile is read when the step runs, not when it is built,
    /// so earlier steps that move the unit are taken into account.
    /// </summary>
    public class SetCursorLocation : CutsceneEvent
    {
        private Unit unit;
        private MapTile location;

        public SetCursorLocation(Unit unit)
        {
            this.unit = unit;
        }
        public SetCursorLocation(MapTile location)
        {
            this.location = location;
        }

        public override void Skip()
        {
            Execute();
        }

        public override void Execute()
        {
            if (unit)
            {
                GameplayManager.Instance.Cursor.Location.SetLocation(unit.Location);
            }
            else
            {
                GameplayManager.Instance.Cursor.Location.SetLocation(location);
            }
        }
    }

    /// <summary>
    /// Glides the cursor to a unit's tile or to a given tile at the given speed. When
    /// telegraphWithCursor is set, the cursor is shown for the move and its earlier activation
    /// state is restored when navigation completes.
    /// </summary>
    public class MoveCursor : CutsceneEvent
    {
        private Unit unit;
        private MapTile location;
        private bool fireAndForget;
        private float speed = 1;
        private bool telegraphWithCursor;

        /// <summary>
        /// Cursor activation state recorded by Execute before it may force the cursor visible, and
        /// restored by CursorMoveComplete.
        /// </summary>
        private bool initialCursorState;

        public MoveCursor(Unit unit, float speed = 1, bool fireAndForget = false, bool telegraphWithCursor = false)
        {
            this.unit = unit;
            this.speed = speed;
            this.fireAndForget = fireAndForget;
            this.telegraphWithCursor = telegraphWithCursor;
        }
        public MoveCursor(MapTile location, float speed = 1, bool fireAndForget = false, bool telegraphWithCursor = false)
        {
            this.location = location;
            this.speed = speed;
            this.fireAndForget = fireAndForget;
            this.telegraphWithCursor = telegraphWithCursor;
        }

        /// <summary>
        /// Skipping teleports the cursor; it neither changes visibility nor subscribes to the
        /// navigation callback.
        /// </summary>
        public override void Skip()
        {
            if (unit)
            {
                GameplayManager.Instance.Cursor.Location.SetLocation(unit.Location);
            }
            else
            {
                GameplayManager.Instance.Cursor.Location.SetLocation(location);
            }
        }

        public override void Execute()
        {
            // This is read before the cursor is shown; otherwise telegraphing would always restore
            // a visible cursor.
            initialCursorState = GameplayManager.Instance.Cursor.IsActivated();
            if (telegraphWithCursor)
            {
                GameplayManager.Instance.Cursor.Show(true);
            }
            if (unit)
            {
                GameplayManager.Instance.Cursor.Location.MoveTo(unit.Location, false, speed);
            }
            else
            {
                GameplayManager.Instance.Cursor.Location.MoveTo(location, false, speed);
            }

            // Subscribe to the cursor's notification when it completes navigation
            GameplayManager.Instance.Cursor.Location.OnNavigationComplete += this.CursorMoveComplete;
        }

        /// <summary>
        /// Unsubscribes itself first, so each Execute handles one completion.
        /// </summary>
        private void CursorMoveComplete()
        {
            GameplayManager.Instance.Cursor.Location.OnNavigationComplete -= this.CursorMoveComplete;
            if (telegraphWithCursor)
            {
                GameplayManager.Instance.Cursor.Show(initialCursorState);
            }
        }

        public override bool IsComplete()
        {
            // Completes once the cursor stops moving, or at once with fireAndForget.
            return !GameplayManager.Instance.Cursor.Location.IsMoving() || fireAndForget;
        }
    }

    /// <summary>
    /// Sets a unit's Activated animator value to 1 or 0; deactivating also fires FaceDown unless
    /// facedown is false. Skip applies the same change.
    /// </summary>
    public class ActivateUnit : CutsceneEvent
    {
        private Unit unit;
        private bool activated;
        private bool facedown;

        public ActivateUnit(Unit unit, bool activated, bool facedown = true)
        {
            this.unit = unit;
            this.activated = activated;
            this.facedown = facedown;
        }

        public override void Skip()
        {
            Execute();
        }

        public override void Execute()
        {
            if (activated)
            {
                unit.GetComponent<Animator>().SetFloat("Activated", 1);
            }
            else
            {
                unit.GetComponent<Animator>().SetFloat("Activated", 0);
                if (facedown)
                {
                    unit.GetComponent<Animator>().SetTrigger("FaceDown");
                }
            }
        }
    }

    /// <summary>
    /// Teleports a unit to a tile; skipping does the same.
    /// </summary>
    public class SetUnitLocation : CutsceneEvent
    {
        private Unit unit;
        private MapTile location;

        public SetUnitLocation(Unit unit, MapTile location)
        {
            this.unit = unit;
            this.location = location;
        }

        public override void Skip()
        {
            Execute();
        }

        public override void Execute()
        {
            unit.GetComponent<Location>().SetLocation(location);
        }
    }

    /// <summary>
    /// Moves a unit by dx, dy tiles from wherever it stands when the step runs, so earlier movement
    /// steps shift where this one ends. NavigateTo chooses Location.NavigateTo instead of
    /// Location.MoveTo.
    /// </summary>
    public class NavigateUnit : CutsceneEvent
    {
        private Unit unit;
        private int dx;
        private int dy;
        private float speed;

        private bool FireAndForget;
        private bool AutoFaceDownAtEnd;
        private bool NavigateTo;
        private bool DeactivateAtEnd;

        public NavigateUnit(Unit unit, int dx, int dy, float speed = 1, bool fireAndForget = false, bool AutoFaceDownAtEnd = false, bool NavigateTo = false, bool DeactivateAtEnd = false)
        {
            this.unit = unit;
            this.dx = dx;
            this.dy = dy;
            this.speed = speed;
            this.FireAndForget = fireAndForget;
            this.AutoFaceDownAtEnd = AutoFaceDownAtEnd;
            this.NavigateTo = NavigateTo;
            this.DeactivateAtEnd = DeactivateAtEnd;
        }

        public override void Execute()
        {
            // Step sounds are turned on for this walk; Skip leaves the flag unchanged.
            unit.GetComponent<Location>().DoStepSound = true;
            if (!NavigateTo)
            {
                unit.GetComponent<Location>().MoveTo(unit.Location.GetMapNodeOffset(dx, dy), false, speed, AutoFaceDownAtEnd, DeactivateAtEnd);
            }
            else
            {
                unit.GetComponent<Location>().NavigateTo(unit.Location.GetMapNodeOffset(dx, dy), false, speed, true, AutoFaceDownAtEnd, DeactivateAtEnd);
            }
        }

        /// <summary>
        /// Skipping only teleports to the same offset tile. AutoFaceDownAtEnd and DeactivateAtEnd
        /// are passed only to the movement calls, so they are not applied here.
        /// </summary>
        public override void Skip()
        {
            unit.GetComponent<Location>().SetLocation(unit.Location.GetMapNodeOffset(dx, dy));
        }

        public override bool IsComplete()
        {
            // Completes when the unit stops moving, or at once with FireAndForget.
            return !unit.GetComponent<Location>().IsMoving() || FireAndForget;
        }
    }

    /// <summary>
    /// Hides every unit window; Skip does the same.
    /// </summary>
    public class HideUnitWindow : CutsceneEvent
    {
        public HideUnitWindow() { }

        public override void Skip()
        {
            Execute();
        }

        public override void Execute()
        {
            UnitWindow.HideAll();
        }
    }

    /// <summary>
    /// Hides only the given unit's window; Skip does the same.
    /// </summary>
    public class HideSpecificWindow : CutsceneEvent
    {
        public Unit unit;
        public HideSpecificWindow(Unit unit)
        {
            this.unit = unit;
        }

        public override void Skip()
        {
            Execute();
        }

        public override void Execute()
        {
            UnitWindow.HideWindow(unit);
        }
    }
}

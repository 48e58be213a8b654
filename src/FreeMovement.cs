/*
 * A game state in which the player walks one unit around a tile map, talks to whatever unit stands
 * in front of it, and runs named cutscenes built from scripted steps. Enter binds the unit with
 * its Location mover and Animator, restores saved progress when it can, points the camera at the
 * unit and subscribes to the trigger manager's cutscene intents; Exit undoes the animator flag and
 * the subscription. Tick advances the scripted event system every frame and requests the village
 * intro on the first frame. A quick double press of Cancel skips that intro. Movement and Submit
 * are read only while the event system reports player controls enabled. PlayCutscene turns a name
 * into a step sequence and queues it unless an event with that name is already playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ScriptedEvents;
public class FreeMovement : GameState {
    /// <summary>
    /// The unit the player steers, set in Enter; talk cutscenes also pass it to the ScriptedEvent
    /// constructor, and ForestEvent points it at another unit with TrackTarget.
    /// </summary>
    private Unit currentUnit;
    private MapTile initialUnitPosition;
    /// <summary>
    /// The Location component of currentUnit; its location tile supplies the neighbours for
    /// movement, and MoveTo performs each step. Tick and Enter use it without a null check, so the
    /// unit passed to Enter must carry this component.
    /// </summary>
    private Location unitMover;
    /// <summary>
    /// Animator of currentUnit. Its layer-0 state name serves as the facing direction when Submit
    /// looks for a unit to talk to. Enter sets its Activated float to 1 and Exit sets it back to 0.
    /// </summary>
    private Animator unitAnimator;
    private Cursor cursor;
    
    /// <summary>
    /// One-shot guard for the intro request in Tick; it is set before TriggerEvent is called, so
    /// the request goes out once per instance of this state.
    /// </summary>
    private bool IntroPlayed = false;
    /// <summary>
    /// Time.time of the most recent Cancel press, used to spot a double press. Because it starts at
    /// 0, a single press before half a second of play time has passed already counts as the second
    /// press of a pair.
    /// </summary>
    private float lastHitCancel = 0;
    
    /// <summary>
    /// Each FreeMovement instance owns its own queue of cutscenes: PlayCutscene adds to it, Tick
    /// advances it, and its PlayerControlsEnabled answer gates all player input below.
    /// </summary>
    private ScriptedEventSystem scriptedEventSystem = new ScriptedEventSystem();
    /// <summary>
    /// The parent state machine goes to the GameState base; none of the fields are set until Enter
    /// runs.
    /// </summary>
    public FreeMovement(StateMachine<GameState> parent) : base(parent) {}
    /// <summary>
    /// Runs once per frame while this state is active. Order matters: events advance first, then
    /// the intro check, then the Cancel skip, and movement comes last.
    /// </summary>
    public override void Tick() {
        // Advancing the events before reading input means the PlayerControlsEnabled check further
        // down sees the state left by this frame's step.
        scriptedEventSystem.Tick();
        
        // On the very first Tick, the trigger manager is asked to fire "VillageIntro". Any
        // cutscene it starts through OnStartCutsceneIntent reaches PlayCutscene via the handler
        // that Enter subscribed.
        if (IntroPlayed == false) {
            IntroPlayed = true;
            Singleton<TriggerManager>.Instance.TriggerEvent("VillageIntro");
        }
        
        // A second Cancel press within 0.5 s of the previous one skips the intro. For example,
        // presses at 10.0 s and 10.3 s give 0.3 < 0.5 and skip, while 10.0 s and 10.6 s do not.
        // The timestamp updates on every press, so presses at 10.0, 10.4 and 10.8 qualify twice.
        if (Input.GetButtonDown("Cancel")) {
            if (Time.time - lastHitCancel < .5f) {
                // Only the event named "VillageIntro" can be skipped this way. When the lookup
                // returns null, the press does nothing except refresh lastHitCancel.
                var introEvent = scriptedEventSystem.GetScriptedEvent("VillageIntro");
                if (introEvent != null) {
                    // The UI manager's fastForward flag is set and every chat window is closed at
                    // once before the event's Skip is called, so no dialogue stays open behind the
                    // skipped steps.
                    Singleton<UserInterfaceManager>.Instance.fastForward = true;
                    Singleton<UserInterfaceManager>.Instance.InstantCloseAllChat();
                    introEvent.Skip();
                }
            }
            lastHitCancel = Time.time;
        }
        // While a cutscene has player controls disabled, both Submit and movement are ignored.
        // Cancel above is still read.
        if (scriptedEventSystem.PlayerControlsEnabled()) {
            // The target tile is derived from the animator's current state on layer 0. For
            // example, "Base_Walk_Left" picks the tile to the left of currentUnit.Location. In any
            // state other than the four walk states, activeTile stays null and the press does
            // nothing.
            if (Input.GetButtonDown("Submit")) {
                MapTile activeTile = null;
                if (unitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base_Walk_Front")) {
                    activeTile = currentUnit.Location.Down;
                } else if (unitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base_Walk_Back")) {
                    activeTile = currentUnit.Location.Up;
                } else if (unitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base_Walk_Left")) {
                    activeTile = currentUnit.Location.Left;
                } else if (unitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base_Walk_Right")) {
                    activeTile = currentUnit.Location.Right;
                }
                // The implicit bool of a Unity object is false both for null and for a destroyed
                // object, so off-map neighbours are skipped here.
                if (activeTile) {
                    // The neighbour's GameObject name is used as the cutscene key. Only names that
                    // match a case in PlayCutscene, such as "Leela" or "Surion", produce an event;
                    // other names fall through the switch and nothing is queued.
                    Unit unit = activeTile.GetUnit(null);
                    if (unit) {
                        PlayCutscene(unit.name);
                    }
                }
            }
            // Step sounds are switched on every frame that controls are enabled, before any MoveTo
            // is issued.
            unitMover.DoStepSound = true;
            // The four cases repeat one pattern for their direction. Any axis value other than
            // these four leaves the unit where it is, because the switch has no default.
            switch (InputManager.GetMajorAxis()) {
                case InputManager.Axis.Up:
                    // The facing trigger fires only while the mover is idle, so holding a
                    // direction mid-step does not re-fire it every frame. The move attempt below
                    // still runs either way.
                    if (!unitMover.IsMoving()) {
                        unitAnimator.SetTrigger("FaceUp");
                    }
                    // The neighbour tile must exist (at the map edge it is null) and must pass
                    // CanMoveToTile, meaning passable for this unit's class and empty. The later
                    // cases follow the same rule for down, left and right.
                    if (unitMover.location.Up && CanMoveToTile(currentUnit, unitMover.location.Up)) {
                        unitMover.MoveTo(unitMover.location.Up, false, 1.0f, false, false);
                    }
                    break;
                case InputManager.Axis.Down:
                    if (!unitMover.IsMoving()) {
                        unitAnimator.SetTrigger("FaceDown");
                    }
                    if (unitMover.location.Down && CanMoveToTile(currentUnit, unitMover.location.Down)) {
                        unitMover.MoveTo(unitMover.location.Down, false, 1.0f, false, false);
                    }
                    break;
                case InputManager.Axis.Left:
                    if (!unitMover.IsMoving()) {
                        unitAnimator.SetTrigger("FaceLeft");
                    }
                    if (unitMover.location.Left && CanMoveToTile(currentUnit, unitMover.location.Left)) {
                        unitMover.MoveTo(unitMover.location.Left, false, 1.0f, false, false);
                    }
                    break;
                case InputManager.Axis.Right:
                    if (!unitMover.IsMoving()) {
                        unitAnimator.SetTrigger("FaceRight");
                    }
                    if (unitMover.location.Right && CanMoveToTile(currentUnit, unitMover.location.Right)) {
                        unitMover.MoveTo(unitMover.location.Right, false, 1.0f, false, false);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Builds the step list for a named cutscene and queues it. All six units are looked up by name
    /// on every call, whichever case runs. For an unknown name, evt stays null and nothing is
    /// queued. The cases differ only in the steps they add, so a new cutscene needs a new case
    /// label that matches either a unit's GameObject name or a trigger name.
    /// </summary>
    private void PlayCutscene(string cutscene) {
        Unit amreen = Singleton<UnitManager>.Instance.GetUnitByName("Amreen");
        Unit leela = Singleton<UnitManager>.Instance.GetUnitByName("Leela");
        Unit surion = Singleton<UnitManager>.Instance.GetUnitByName("Surion");
        Unit lhinn = Singleton<UnitManager>.Instance.GetUnitByName("Lhinn");
        Unit varun = Singleton<UnitManager>.Instance.GetUnitByName("Varun");
        Unit paimon = Singleton<UnitManager>.Instance.GetUnitByName("Paimon");

        ScriptedEvent evt = null;
        switch (cutscene) {
            case "Surion":
                // Talk cutscenes use the longer constructor, which takes the player unit, the
                // partner's transform, 6f and true. Each one opens with the partner tracking the
                // player and closes by clearing that tracking. A 0.01 s wait comes next, and then
                // the partner is faced down.
                evt                         = new ScriptedEvent("SurionDialogue", currentUnit, surion.transform, 6f, true);
                evt.Add                     (new TrackTarget(surion, currentUnit));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_SurionTalk_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_SurionTalk_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_03_Surion", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_SurionTalk_04_Amreen", false, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_05_Surion", true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_06_Surion", true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_07_Surion", true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_08_Surion", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_SurionTalk_09_Amreen", false, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_10_Surion", true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_SurionTalk_11_Surion", true, false));
                evt.Add                     (new HideUnitWindow());
                evt.Add                     (new TrackTarget(surion, null));
                evt.Add                     (new WaitEvent(.01f));
                evt.Add                     (new FaceDirection(surion, Location.Direction.Down));
                break;
            case "Lhinn":
                evt                         = new ScriptedEvent("LhinnDialogue", currentUnit, lhinn.transform, 6f, true);
                evt.Add                     (new TrackTarget(lhinn, currentUnit));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LhinnTalk_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LhinnTalk_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_03_Lhinn", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LhinnTalk_04_Amreen", false, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_05_Lhinn", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LhinnTalk_06_Amreen", false, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_07_Lhinn", true, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_08_Lhinn", true, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_09_Lhinn", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LhinnTalk_10_Amreen", false, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_11_Lhinn", true, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_12_Lhinn", true, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_LhinnTalk_13_Lhinn", true, false));
                evt.Add                     (new HideUnitWindow());
                evt.Add                     (new TrackTarget(lhinn, null));
                evt.Add                     (new WaitEvent(.01f));
                evt.Add                     (new FaceDirection(lhinn, Location.Direction.Down));
                break;
            case "Varun":
                evt                         = new ScriptedEvent("VarunRant", currentUnit, varun.transform, 6f, true);
                evt.Add                     (new TrackTarget(varun, currentUnit));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_VarunTalk_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_VarunTalk_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_VarunTalk_03_Varun", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_VarunTalk_04_Amreen", false, false));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_VarunTalk_05_Varun", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_VarunTalk_06_Amreen", false, false));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_VarunTalk_07_Varun", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_VarunTalk_08_Amreen", false, false));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_VarunTalk_09_Varun", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_VarunTalk_10_Amreen", false, false));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_VarunTalk_11_Varun", true, false));
                evt.Add                     (new HideUnitWindow());
                evt.Add                     (new TrackTarget(varun, null));
                evt.Add                     (new WaitEvent(.01f));
                evt.Add                     (new FaceDirection(varun, Location.Direction.Down));
                break;
            case "Leela":
                evt                         = new ScriptedEvent("LeelaDialogue", currentUnit, leela.transform, 6f, true);
                // Leela's wandering is paused before she turns to the player and resumed after
                // tracking is cleared. Unlike the other talk cutscenes, this one sets no closing
                // facing.
                evt.Add                     (new PauseWandering(leela, true));
                evt.Add                     (new TrackTarget(leela, currentUnit));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LeelaTalk_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LeelaTalk_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_LeelaTalk_03_Leela", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LeelaTalk_04_Amreen", false, false));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_LeelaTalk_05_Leela", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LeelaTalk_06_Amreen", false, false));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_LeelaTalk_07_Leela", true, false));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_LeelaTalk_08_Leela", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_LeelaTalk_09_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                evt.Add                     (new TrackTarget(leela, null));
                evt.Add                     (new PauseWandering(leela, false));
                break;
            case "PaimonEvent":
                // The message keys here begin at 03, because PondEvent below uses the PaimonTalk
                // 01 and 02 keys.
                evt                         = new ScriptedEvent("PaimonEvent", currentUnit, paimon.transform, 6f, true);
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_03_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_04_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_05_Paimon", true, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_06_Paimon", true, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_07_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_08_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_09_Paimon", true, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_10_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_11_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_12_Paimon", true, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_13_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_14_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_15_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_16_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_PaimonTalk_17_Paimon", true, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "PondEvent":
                // Object interactions use the short constructor, which takes the name and a flag.
                // This one passes false, as do HomeEvent, ForestEvent, VillageIntro and
                // EndDemoEvent; the other object events pass true.
                evt                         = new ScriptedEvent("PondEvent", false);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_01_Amreen", false, false));
                evt.Add                     (new NavigateUnit(amreen, 0, -1, 1, false, false, false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_PaimonTalk_02_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "HomeEvent":
                evt                         = new ScriptedEvent("HomeEvent", false);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeEvent_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeEvent_02_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "HomeBedroomEvent":
                evt                         = new ScriptedEvent("HomeBedroomEvent", true);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeBedroomEvent_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeBedroomEvent_02_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            // Five names share one body, and the cutscene string becomes both the event name and
            // part of the message key. For example, "House3Event" queues an event named
            // "House3Event" with the key "Kuzumur_House3Event_01_Amreen". Because the names
            // differ, one house event playing does not block another.
            case "House1Event":
            case "House2Event":
            case "House3Event":
            case "House4Event":
            case "House5Event":
                evt                         = new ScriptedEvent(cutscene, true);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_" + cutscene + "_01_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "WindmillEvent":
                evt                         = new ScriptedEvent("WindmillEvent", true);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_WindmillEvent_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_WindmillEvent_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_WindmillEvent_03_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "HomeBookshelfEvent":
                evt                         = new ScriptedEvent("HomeBookshelfEvent", true);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeBookshelfEvent_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeBookshelfEvent_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_HomeBookshelfEvent_03_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "GardenEvent":
                evt                         = new ScriptedEvent("GardenEvent", true);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_GardenEvent_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_GardenEvent_02_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "BarEvent":
                evt                         = new ScriptedEvent("BarEvent", true);
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_BarEvent_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_BarEvent_02_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                break;
            case "ForestEvent":
                evt                         = new ScriptedEvent("ForestEvent", false);
                // Surion tracks the player, Amreen navigates, and then currentUnit tracks Surion
                // for the exchange. After the window is hidden, currentUnit's tracking is cleared
                // before the second navigation, and Surion's is cleared after it. The 0.01 s wait
                // sits between clearing Surion's tracking and setting his facing.
                evt.Add                     (new TrackTarget(surion, currentUnit));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_ForestEvent_01_Surion", true, false));
                evt.Add                     (new NavigateUnit(amreen, 0, 2, 1, true, false, false, false));
                evt.Add                     (new TrackTarget(currentUnit, surion));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_ForestEvent_02_Amreen", false, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_ForestEvent_03_Surion", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_ForestEvent_04_Amreen", false, false));
                evt.Add                     (new HideUnitWindow());
                                            
                evt.Add                     (new TrackTarget(currentUnit, null));
                evt.Add                     (new NavigateUnit(amreen, 0, -4, 1, true, false, false, false));
                evt.Add                     (new TrackTarget(surion, null));
                evt.Add                     (new WaitEvent(.01f));
                evt.Add                     (new FaceDirection(surion, Location.Direction.Right));
                break;
            // Setup runs while the screen is faded out: FadeScreen(0f, 0f, …) comes first, the
            // camera is aimed at the map tile indexed [38, 8], and the four villagers are placed
            // and faced. Leela's wandering is paused here and resumed only in the last step of
            // this event.
            case "VillageIntro":
                evt                         = new ScriptedEvent("VillageIntro", false);
                
                evt.Add                     (new FadeScreen(0f, 0f, true, false));
                evt.Add                     (new SetCameraTrackingEvent(Singleton<MapManager>.Instance[38, 8]));
                
                evt.Add                     (new ActivateUnit(amreen, false, true));
                evt.Add                     (new PauseWandering(leela, true));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Up));
                
                evt.Add                     (new SetUnitLocation(surion, Singleton<MapManager>.Instance[36, 7]));
                evt.Add                     (new FaceDirection(surion, Location.Direction.Right));
                evt.Add                     (new SetUnitLocation(leela, Singleton<MapManager>.Instance[40, 7]));
                evt.Add                     (new FaceDirection(leela, Location.Direction.Left));
                evt.Add                     (new SetUnitLocation(lhinn, Singleton<MapManager>.Instance[37, 8]));
                evt.Add                     (new FaceDirection(lhinn, Location.Direction.Down));
                evt.Add                     (new SetUnitLocation(varun, Singleton<MapManager>.Instance[39, 9]));
                
                evt.Add                     (new WaitEvent(.25f));
                // The fade back in comes after the cast is placed and has short waits on both
                // sides, so the placement steps happen before the screen becomes visible.
                evt.Add                     (new FadeScreen(1f, 2f, true, true));
                evt.Add                     (new WaitEvent(.25f));
                
                evt.Add                     (new ActivateUnit(amreen, true, true));
                evt.Add                     (new WaitEvent(.4f));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Left));
                evt.Add                     (new WaitEvent(.4f));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Up));
                evt.Add                     (new WaitEvent(.4f));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Right));
                evt.Add                     (new WaitEvent(.4f));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Up));
                evt.Add                     (new WaitEvent(.4f));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_Intro_02_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_03_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_Intro_04_Paimon", true, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_Intro_05_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_06_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_Intro_07_Paimon", true, false));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_08_Amreen", false, false));
                evt.Add                     (new HideSpecificWindow(paimon));
                
                // In the dialogue from here on, each speaker is usually activated before its line
                // and deactivated after it, with a 0.5 s gap. HideSpecificWindow then closes the
                // window of an earlier speaker, followed by a 0.15 s pause, before the next line
                // appears.
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new ActivateUnit(amreen, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(surion, true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_Intro_09_Surion", true, false));
                evt.Add                     (new ActivateUnit(surion, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(lhinn, true, false));
                evt.Add                     (new HideSpecificWindow(amreen));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_Intro_10_Lhinn", false, false));
                evt.Add                     (new ActivateUnit(lhinn, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(varun, true, false));
                evt.Add                     (new HideSpecificWindow(surion));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_Intro_11_Varun", true, false));
                evt.Add                     (new ActivateUnit(varun, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(leela, true, false));
                evt.Add                     (new HideSpecificWindow(lhinn));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_Intro_12_Leela", false, false));
                evt.Add                     (new ActivateUnit(leela, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(surion, true, false));
                evt.Add                     (new HideSpecificWindow(varun));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_Intro_13_Surion", true, false));
                evt.Add                     (new ActivateUnit(surion, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(lhinn, true, false));
                evt.Add                     (new HideSpecificWindow(leela));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_Intro_14_Lhinn", false, false));
                evt.Add                     (new ActivateUnit(lhinn, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(amreen, true, false));
                evt.Add                     (new HideSpecificWindow(lhinn));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_15_Amreen", false, false));
                evt.Add                     (new ActivateUnit(amreen, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(surion, true, false));
                evt.Add                     (new HideSpecificWindow(lhinn));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_Intro_16_Surion", true, false));
                evt.Add                     (new ActivateUnit(surion, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(lhinn, true, false));
                evt.Add                     (new HideSpecificWindow(amreen));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_Intro_17_Lhinn", false, false));
                evt.Add                     (new ActivateUnit(lhinn, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(surion, true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_Intro_18_Surion", true, false));
                evt.Add                     (new ActivateUnit(surion, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(lhinn, true, false));
                evt.Add                     (new MessageEvent(lhinn, "Kuzumur_Intro_19_Lhinn", false, false));
                evt.Add                     (new ActivateUnit(lhinn, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(varun, true, false));
                evt.Add                     (new HideSpecificWindow(lhinn));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_Intro_20_Varun", false, false));
                evt.Add                     (new ActivateUnit(varun, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(surion, true, false));
                evt.Add                     (new MessageEvent(surion, "Kuzumur_Intro_21_Surion", true, false));
                evt.Add                     (new ActivateUnit(surion, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(amreen, true, false));
                evt.Add                     (new HideSpecificWindow(varun));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_22_Amreen", false, false));
                evt.Add                     (new ActivateUnit(amreen, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(leela, true, false));
                evt.Add                     (new HideSpecificWindow(surion));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_Intro_23_Leela", true, false));
                evt.Add                     (new ActivateUnit(leela, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(amreen, true, false));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Right));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Intro_24_Amreen", false, false));
                evt.Add                     (new ActivateUnit(amreen, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(leela, true, false));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_Intro_25_Leela", true, false));
                evt.Add                     (new ActivateUnit(leela, false, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new ActivateUnit(amreen, true, false));
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Up));
                
                // After the dialogue, the camera returns to Amreen and all unit windows are hidden
                // before the villagers leave.
                evt.Add                     (new SetCameraTrackingEvent(amreen));
                evt.Add                     (new HideUnitWindow());
                
                // Each villager in turn is activated, given a 0.5 s pause, and then navigated
                // away. The NavigateUnit offsets and flags are passed as written, and Leela's call
                // differs from the others in its fifth argument.
                evt.Add                     (new ActivateUnit(surion, true, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new NavigateUnit(surion, -29, 11, 1, true, true, true, true));
                
                evt.Add                     (new ActivateUnit(lhinn, true, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new NavigateUnit(lhinn, -17, -2, 1, true, true, true, true));
                
                evt.Add                     (new ActivateUnit(varun, true, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new NavigateUnit(varun, -6, 7, 1, true, true, true, true));
                
                evt.Add                     (new ActivateUnit(leela, true, false));
                evt.Add                     (new WaitEvent(.5f));
                evt.Add                     (new NavigateUnit(leela, -8, 8, 1, false, true, true, true));
                // Once her navigation step is done, Leela is placed directly on the tile indexed
                // [18, 21], and only then is her wandering, paused at the start of the intro,
                // resumed.
                evt.Add                     (new SetUnitLocation(leela, Singleton<MapManager>.Instance[18, 21]));
                evt.Add                     (new PauseWandering(leela, false));
                break;
            case "EndDemoEvent":
                evt                         = new ScriptedEvent("EndDemoEvent", false);
                // The closing exchange interleaves lines with HideSpecificWindow and 0.15 s waits,
                // the same way the intro does, and ends by hiding all unit windows.
                evt.Add                     (new FaceDirection(amreen, Location.Direction.Down));
                evt.Add                     (new MessageEvent(amreen, "Kuzumur_Outro_01_Amreen", false, false));
                evt.Add                     (new MessageEvent(paimon, "Kuzumur_Outro_02_Paimon", true, false));
                evt.Add                     (new HideSpecificWindow(amreen));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(leela, "Kuzumur_Outro_03_Leela", false, false));
                evt.Add                     (new HideSpecificWindow(paimon));
                evt.Add                     (new WaitEvent(.15f));
                evt.Add                     (new MessageEvent(varun, "Kuzumur_Outro_04_Varun", true, false));
                evt.Add                     (new HideUnitWindow());
                break;
        }
        // An event is queued only when none with the same name is playing. A repeated Submit or
        // trigger intent for, say, "BarEvent" while BarEvent runs is dropped, whereas "BarEvent"
        // and "GardenEvent" can be queued together.
        if (evt != null && scriptedEventSystem.IsPlaying(evt.name) == false) {
            scriptedEventSystem.Add(evt);
        }
    }
    /// <summary>
    /// Handler for the trigger manager's OnStartCutsceneIntent. Enter adds it and Exit removes it,
    /// and it passes the intent's name straight to PlayCutscene.
    /// </summary>
    private void Trigger_StartCutsceneEvent(string cutscene) {
        PlayCutscene(cutscene);
    }
    /// <summary>
    /// Activates the state for a given unit; it takes the unit and calls base.Enter() rather than
    /// overriding it. The steps run in a fixed order: hide the land window, bind the unit and its
    /// components, restore progress if possible, start camera tracking, mark the animator active,
    /// and subscribe to cutscene intents. Calling Enter twice without Exit adds the handler twice,
    /// and each intent then reaches PlayCutscene twice.
    /// </summary>
    public void Enter(Unit unit) {
        base.Enter();
        Singleton<UserInterfaceManager>.Instance.ShowLandWindow(false);
        currentUnit = unit;
        unitMover = currentUnit.GetComponent<Location>();
        unitAnimator = currentUnit.GetComponent<Animator>();
        
        // The ProgressManager singleton is touched only when a scene object of that name exists.
        // RestoreState runs only when that manager reports it is restorable.
        if (GameObject.Find("ProgressManager")) {
            if (Singleton<ProgressManager>.Instance.IsRestorable()) {
                Singleton<ProgressManager>.Instance.RestoreState();
            }
        }
        // The camera follows the mover's transform, which is the same GameObject as currentUnit.
        Singleton<CameraManager>.Instance.SetTracking(unitMover.transform);
        // The animator is optional here; without one, the Activated float is simply not set.
        if (unitAnimator) {
            unitAnimator.SetFloat("Activated", 1f);
        }
        // From this point, cutscene intents raised by the trigger manager reach PlayCutscene. Exit
        // must remove this handler so that a later Enter does not add a second one.
        Singleton<TriggerManager>.Instance.OnStartCutsceneIntent += Trigger_StartCutsceneEvent;
    }
    /// <summary>
    /// A tile is enterable when its terrain cost for the unit's class type is not exactly 255f and
    /// no unit stands on it. For example, a cost of 2 on an empty tile returns true, while a cost
    /// of 255 returns false even on an empty tile. The exact float comparison means only the value
    /// 255 blocks movement.
    /// </summary>
    private bool CanMoveToTile(Unit unit, MapTile tile) {
        return tile.type.GetCost(unit.GetClass().type) != 255f && tile.GetUnit(null) == null;
    }
    /// <summary>
    /// Reverses Enter: the animator is marked inactive and turned to face down, the cutscene
    /// handler is removed, and every unit window is hidden. Scripted events that are still queued
    /// stay in scriptedEventSystem, but Tick no longer advances them while this state is not
    /// running.
    /// </summary>
    public override void Exit() {
        base.Exit();
        if (unitAnimator) {
            unitAnimator.SetFloat("Activated", 0f);
            unitAnimator.SetTrigger("FaceDown");
        }
        Singleton<TriggerManager>.Instance.OnStartCutsceneIntent -= Trigger_StartCutsceneEvent;
        UnitWindow.HideAll();
    }
}

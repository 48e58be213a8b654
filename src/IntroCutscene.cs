/*
 * Plays an opening cutscene as a single scripted event queue. Enter hides the land window, looks
 * up the units by name, and queues fades, music, dialogue, unit walks and cursor moves. It picks
 * shorter dialogue when ProgressManager reports a restore. Tick advances the queue each frame,
 * lets a quick double press of Cancel skip it, and enters BeginRound once the queue is no longer
 * active. Exit hides the cursor and shows the land window again.
 */
using UnityEngine;
using ScriptedEvents;

public class IntroCutscene : GameState
{

    /// <summary>
    /// Built in Enter and drained in Tick; it is rebuilt from scratch on every Enter.
    /// </summary>
    ScriptedEvent scriptedEvents;
    /// <summary>
    /// Time of the last Cancel press, used to detect a second press within half a second.
    /// </summary>
    float lastHitCancel;

    public IntroCutscene(StateMachine<GameState> parent) : base(parent)
    {

    }

    public override void Enter()
    {

        base.Enter();

        //Setting up variables
        Singleton<UserInterfaceManager>.Instance.ShowLandWindow(false);

        scriptedEvents = new ScriptedEvent(true);

        // Units are found by name in the scene, so these strings must match the names UnitManager
        // searches, numbered suffixes on the enemy units included.
        Unit amreen = Singleton<UnitManager>.Instance.GetUnitByName("Amreen");
        Unit leela = Singleton<UnitManager>.Instance.GetUnitByName("Leela");
        Unit surion = Singleton<UnitManager>.Instance.GetUnitByName("Surion");
        Unit lhinn = Singleton<UnitManager>.Instance.GetUnitByName("Lhinn");
        Unit varun = Singleton<UnitManager>.Instance.GetUnitByName("Varun");
        Unit paimon = Singleton<UnitManager>.Instance.GetUnitByName("Paimon");

        Unit urayuranCaptain = Singleton<UnitManager>.Instance.GetUnitByName("Urayuran Captain");
        Unit urayuranArcher1 = Singleton<UnitManager>.Instance.GetUnitByName("Urayuran Archer (7)");
        Unit urayuranArcher2 = Singleton<UnitManager>.Instance.GetUnitByName("Urayuran Archer (1)");
        Unit urayuranFootmen = Singleton<UnitManager>.Instance.GetUnitByName("Urayuran Soldier (1)");

        // Cursor pans in the cutscene reuse the gameplay turn-change speed.
        float cursorSpeed = Singleton<GameplayManager>.Instance.nextTurnSpeed;

        //Start of the event
        scriptedEvents.Add(new FadeScreen(0, 0, true, false));
        // The cursor is placed and the camera set to follow it while the screen is still faded
        // out, so the view is already framed when the fade-in starts.
        scriptedEvents.Add(new SetCursorLocation(amreen));
        scriptedEvents.Add(new SetCameraTrackingEvent(Singleton<GameplayManager>.Instance.Cursor));
        scriptedEvents.Add(new FadeMusicIn("IntroCutscene_Music", 2f, true));

        scriptedEvents.Add(new WaitEvent(1f));
        scriptedEvents.Add(new FadeScreen(1, 2, true, false));
        scriptedEvents.Add(new SendAnimTrigger("Map_Visual", "ShowRed", false)); //Map fade-in
        scriptedEvents.Add(new WaitEvent(2f));

        // A restore count above zero sends the replayed battle down a shorter exchange. The later
        // checks for a count of zero add extra lines only on the first start.
        if (Singleton<ProgressManager>.Instance.GetRestoreCount() > 0) //They're respawning...
        {
            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro2_01_Amreen", false));
            scriptedEvents.Add(new MessageEvent(varun, "Battle01_Intro2_02_Varun"));
            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro2_03_Amreen", false));
            // Hiding one speaker's window, then pausing briefly before the next speaker, is the
            // pattern used between exchanges throughout the queue.
            scriptedEvents.Add(new HideSpecificWindow(varun));
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(leela, "Battle01_Intro2_04_Leela"));
        }
        else //First time they're starting the battle
        {

            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro_01_Amreen", false));
            scriptedEvents.Add(new MessageEvent(varun, "Battle01_Intro_02_Varun"));
            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro_03_Amreen", false));
            scriptedEvents.Add(new HideSpecificWindow(amreen));
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(leela, "Battle01_Intro_04_Leela", false));
            scriptedEvents.Add(new HideSpecificWindow(varun));
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(paimon, "Battle01_Intro_05_Paimon"));
            scriptedEvents.Add(new HideSpecificWindow(leela));
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro_06_Amreen", false));
            scriptedEvents.Add(new MessageEvent(paimon, "Battle01_Intro_07_Paimon"));
            scriptedEvents.Add(new MessageEvent(paimon, "Battle01_Intro_08_Paimon"));
            scriptedEvents.Add(new MessageEvent(paimon, "Battle01_Intro_09_Paimon"));
            scriptedEvents.Add(new MessageEvent(paimon, "Battle01_Intro_10_Paimon"));
            scriptedEvents.Add(new MessageEvent(paimon, "Battle01_Intro_11_Paimon"));
            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro_12_Amreen", false));
            scriptedEvents.Add(new HideSpecificWindow(paimon));
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(leela, "Battle01_Intro_13_Leela"));
            scriptedEvents.Add(new HideSpecificWindow(leela));
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(varun, "Battle01_Intro_14_Varun"));

        }

        // Both dialogue branches meet here. One unit is disabled and the camera returns to the
        // cursor's transform before the party units are activated and walked in.
        scriptedEvents.Add(new DisableUnit(paimon));
        scriptedEvents.Add(new HideUnitWindow());
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new SetCameraTrackingEvent(Singleton<GameplayManager>.Instance.Cursor.transform));
        scriptedEvents.Add(new ActivateUnit(amreen,true));
        scriptedEvents.Add(new ActivateUnit(leela,true));
        scriptedEvents.Add(new ActivateUnit(varun, true));
        // Amreen and Varun walk in step.
        scriptedEvents.Add(new NavigateUnit(amreen, 0, -8, 1));
        scriptedEvents.Add(new NavigateUnit(varun, 0, -8, 1));

        if (Singleton<ProgressManager>.Instance.GetRestoreCount() == 0) //They're only commenting on this if it's their first time starting the map
        {

            scriptedEvents.Add(new NavigateUnit(leela, 0, -8, 1));
            scriptedEvents.Add(new WaitEvent(0.25f));
            scriptedEvents.Add(new MessageEvent(surion, "Battle01_Intro_15_Surion", false));
            scriptedEvents.Add(new MessageEvent(lhinn, "Battle01_Intro_16_Lhinn"));
            scriptedEvents.Add(new HideUnitWindow());

        }
        else
        {

            scriptedEvents.Add(new NavigateUnit(leela, 0, -8, 1,false));
            scriptedEvents.Add(new WaitEvent(0.5f));

        }

        scriptedEvents.Add(new NavigateUnit(amreen, -3, 0, 1, true, true));
        scriptedEvents.Add(new NavigateUnit(varun, -3, 0, 1, true, true));
        scriptedEvents.Add(new NavigateUnit(leela, -3, 0, 1, true, true));
        // Walking units are activated before their moves and deactivated once their moves are
        // queued; the second pair of units follows the same pattern below.
        scriptedEvents.Add(new ActivateUnit(amreen, false, true));
        scriptedEvents.Add(new ActivateUnit(leela, false, true));
        scriptedEvents.Add(new ActivateUnit(varun, false, true));
        scriptedEvents.Add(new ActivateUnit(lhinn, true, true));
        scriptedEvents.Add(new ActivateUnit(surion, true, true));

        scriptedEvents.Add(new NavigateUnit(lhinn, 0, -8, 1));
        scriptedEvents.Add(new WaitEvent(0.1f));
        scriptedEvents.Add(new SetCameraTrackingEvent(surion));
        scriptedEvents.Add(new NavigateUnit(surion, 0, -8, 1,false));
        scriptedEvents.Add(new NavigateUnit(lhinn, -3, 0, 1, true, true));
        scriptedEvents.Add(new WaitEvent(0.1f));
        scriptedEvents.Add(new NavigateUnit(surion, -3, 0, 1, false, true));
        scriptedEvents.Add(new ActivateUnit(lhinn, false, true));
        scriptedEvents.Add(new ActivateUnit(surion, false, true));
        scriptedEvents.Add(new SetCameraTrackingEvent(Singleton<GameplayManager>.Instance.Cursor.transform));
        scriptedEvents.Add(new SetCursorLocation(amreen));
        scriptedEvents.Add(new WaitEvent(0.25f));

        //Begin the map visualization
        scriptedEvents.Add(new FadeMusicOut("IntroCutscene_Music", 2f,true));
        // The cutscene music fades out while the map overlay is triggered and the map music fades
        // in, all queued back to back.
        scriptedEvents.Add(new SendAnimTrigger("Map_Visual", "Show", false));
        scriptedEvents.Add(new FadeMusicIn("Map_Music", 2f, true));

        if (Singleton<ProgressManager>.Instance.GetRestoreCount() == 0)
        {
            scriptedEvents.Add(new MessageEvent(amreen, "Battle01_Intro_16.5_Amreen", false));
            scriptedEvents.Add(new HideUnitWindow());
        }

        scriptedEvents.Add(new WaitEvent(0.4f));
        // Introduces the enemies one at a time: the cursor pans to each, a line is shown, its
        // window is hidden, with short pauses between. The captain is visited twice, at the start
        // and again after the archers.
        scriptedEvents.Add(new MoveCursor(urayuranCaptain, cursorSpeed, false));
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MessageEvent(urayuranCaptain, "Battle01_Intro_17_Captain", false));
        scriptedEvents.Add(new HideUnitWindow());
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MoveCursor(urayuranArcher1, cursorSpeed, false));
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MessageEvent(urayuranArcher1, "Battle01_Intro_18_Archer",false));
        scriptedEvents.Add(new HideUnitWindow());
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MoveCursor(urayuranArcher2, cursorSpeed, false));
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MessageEvent(urayuranArcher2, "Battle01_Intro_19_Archer2", false));
        scriptedEvents.Add(new HideUnitWindow());
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MoveCursor(urayuranCaptain, cursorSpeed, false));
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MessageEvent(urayuranCaptain, "Battle01_Intro_20_Captain", false));
        scriptedEvents.Add(new HideUnitWindow());
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MoveCursor(urayuranFootmen, cursorSpeed, false));
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MessageEvent(urayuranFootmen, "Battle01_Intro_21_Footmen", false));
        scriptedEvents.Add(new HideUnitWindow());
        scriptedEvents.Add(new WaitEvent(0.15f));
        scriptedEvents.Add(new MoveCursor(leela, cursorSpeed, false));
        scriptedEvents.Add(new WaitEvent(0.15f));

        // The camera follows this unit for its final lines and its walk, which close the cutscene.
        scriptedEvents.Add(new SetCameraTrackingEvent(leela));

        if (Singleton<ProgressManager>.Instance.GetRestoreCount() == 0) //They're only commenting on this if it's their first time starting the map
        {
            scriptedEvents.Add(new MessageEvent(surion, "Battle01_Intro_22_Surion", false));
            scriptedEvents.Add(new MessageEvent(lhinn, "Battle01_Intro_23_Lhinn"));
            scriptedEvents.Add(new HideUnitWindow());
            scriptedEvents.Add(new WaitEvent(0.15f));
            scriptedEvents.Add(new MessageEvent(leela, "Battle01_Intro_24_Leela", false));
        }


        scriptedEvents.Add(new ActivateUnit(leela, true));

        if (Singleton<ProgressManager>.Instance.GetRestoreCount() == 0) //They're only commenting on this if it's their first time starting the map
        {
            scriptedEvents.Add(new MessageEvent(leela, "Battle01_Intro_25_Leela", false));
        }

        scriptedEvents.Add(new NavigateUnit(leela, 0, -3, 1, false));
        scriptedEvents.Add(new ActivateUnit(leela, false, true));

        scriptedEvents.Add(new WaitEvent(0.5f));
        scriptedEvents.Add(new HideUnitWindow());

    }

    public override void Tick()
    {

        // The queue runs while it is active. Once it is inactive, BeginRound is entered and the
        // method returns, so no Cancel handling runs on that frame.
        if (scriptedEvents.IsActive())
        {
            scriptedEvents.Tick();
        }
        else
        {
            stateMachine.GetState<BeginRound>().Enter();
            return;
        }
  
        if (Input.GetButtonDown("Cancel"))
        {
            // Two Cancel presses less than 0.5 seconds apart trigger a skip. Presses at 10.0 and
            // 10.3 are 0.3 apart and skip; at 10.0 and 10.6 they do not, and 10.6 becomes the new
            // reference.
            if (Time.time - lastHitCancel < 0.5f)
            {
                // Fast-forward is switched on and every open chat closed at once before the rest
                // of the queue is skipped.
                Singleton<UserInterfaceManager>.Instance.fastForward = true;
                Singleton<UserInterfaceManager>.Instance.InstantCloseAllChat();
                scriptedEvents.Skip();
            }

            lastHitCancel = Time.time;
        }

    }
    public override void Exit()
    {

        base.Exit();

        // Hides the cursor used during the cutscene and restores the land window that Enter hid.
        Singleton<GameplayManager>.Instance.Cursor.Show(false);
        Singleton<UserInterfaceManager>.Instance.ShowLandWindow(true);

    }
}

/*
 * Plays out the end of a battle and then loads the next scene. Enter records the result, hides the
 * land window, plays the victory or defeat sound and queues a matching cutscene into
 * combatEndEvent. Tick advances that event every frame and loads a scene once the event is no
 * longer active, so the scene changes only after the whole cutscene has played. Escape plays no
 * sound of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * Ends the combat encounter, loads VillageMap on victory and WorldMap otherwise. Has the ability to customize the result code and react accordingly
 */
public class CombatComplete : GameState
{
    public enum EndResult
    {
        Victory,
        Defeat,
        Escape
    }

    /// <summary>
    /// Set in Enter and read by Tick on the frame the cutscene ends.
    /// </summary>
    EndResult reason;

    /// <summary>
    /// One instance serves the whole life of this state: each Build method appends to it and Tick
    /// drives it.
    /// </summary>
    private ScriptedEvents.ScriptedEvent combatEndEvent = new ScriptedEvents.ScriptedEvent(true);

    public CombatComplete(StateMachine<GameState> parent) : base(parent)
    {
    }

    public override void Tick()
    {
        combatEndEvent.Tick();

        // Checked right after the event's own Tick, so the scene loads on the first frame the
        // queued events have finished.
        if (!combatEndEvent.IsActive())
        {
            if (reason == EndResult.Victory)
            {
                //go to map
                SceneManager.LoadScene("VillageMap");
            }
            else
            {
                SceneManager.LoadScene("WorldMap");
            }
        }
    }

    public void Enter(EndResult reason)
    {
        base.Enter();

        UserInterfaceManager.Instance.ShowLandWindow(false);

        this.reason = reason;

        if (reason == EndResult.Defeat)
        {
            // Relies on a scene object with exactly this name that holds an AudioSource.
            GameObject.Find("Generic_Defeat").GetComponent<AudioSource>().Play();
            BuildFailureCutscene();
        }
        else if (reason == EndResult.Victory)
        {
            GameObject.Find("Generic_Victory").GetComponent<AudioSource>().Play();
            BuildVictoryCutscene();
        }
        else if (reason == EndResult.Escape)
        {
            BuildEscapeCutscene();
        }

    }

    #region Scripted Events

    /// <summary>
    /// Runs in queue order: fade the music, hide the unit window and cursor, wait, fade the screen,
    /// wait, show three message lines (the last from Paimon), then hide the window again.
    /// </summary>
    void BuildEscapeCutscene()
    {
        Unit amreen = GameObject.Find("Amreen").GetComponent<Unit>();
        Unit paimon = GameObject.Find("Paimon").GetComponent<Unit>();

        combatEndEvent.Add(new ScriptedEvents.FadeMusicOut("Map_Music"));
        combatEndEvent.Add(new ScriptedEvents.HideUnitWindow());
        combatEndEvent.Add(new ScriptedEvents.ShowCursor(false));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(1));
        combatEndEvent.Add(new ScriptedEvents.FadeScreen(0, 2));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(2));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(amreen, "Battle01_Escape_01_Amreen"));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(amreen, "Battle01_Escape_02_Amreen"));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(paimon, "Battle01_Escape_03_Paimon", true));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(0.15f));
        combatEndEvent.Add(new ScriptedEvents.HideUnitWindow());
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(1));
    }

    /// <summary>
    /// Has the same shape as the escape cutscene, with a longer screen fade, a longer final wait
    /// and the defeat lines.
    /// </summary>
    void BuildFailureCutscene()
    {
        Unit amreen = GameObject.Find("Amreen").GetComponent<Unit>();
        Unit paimon = GameObject.Find("Paimon").GetComponent<Unit>();

        combatEndEvent.Add(new ScriptedEvents.FadeMusicOut("Map_Music"));
        combatEndEvent.Add(new ScriptedEvents.HideUnitWindow());
        combatEndEvent.Add(new ScriptedEvents.ShowCursor(false));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(1));
        combatEndEvent.Add(new ScriptedEvents.FadeScreen(0, 4));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(3));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(amreen, "Battle01_Defeat_01_Amreen"));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(amreen, "Battle01_Defeat_02_Amreen", false, true));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(paimon, "Battle01_Defeat_03_Paimon", true));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(0.15f));
        combatEndEvent.Add(new ScriptedEvents.HideUnitWindow());
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(3));
    }

    /// <summary>
    /// Unlike the other cutscenes, it finds Amreen through UnitManager and sets the camera to track
    /// the cursor. It moves the cursor to Amreen before the outro lines, then to map tile [0, 29]
    /// before the fade.
    /// </summary>
    void BuildVictoryCutscene()
    {
        //Find the Amreen
        Unit amreen = UnitManager.Instance.GetUnitByName("Amreen");

        combatEndEvent.Add(new ScriptedEvents.FadeMusicOut("Map_Music"));
        combatEndEvent.Add(new ScriptedEvents.HideUnitWindow());
        combatEndEvent.Add(new ScriptedEvents.ShowCursor(false));
        combatEndEvent.Add(new ScriptedEvents.SetCameraTrackingEvent(GameplayManager.Instance.Cursor.transform));
        combatEndEvent.Add(new ScriptedEvents.MoveCursor(amreen, 1f));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(1));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(amreen, "Battle01_Outro_01_Amreen"));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(0.25f));
        combatEndEvent.Add(new ScriptedEvents.MessageEvent(amreen, "Battle01_Outro_02_Amreen"));
        combatEndEvent.Add(new ScriptedEvents.WaitEvent(0.25f));
        combatEndEvent.Add(new ScriptedEvents.HideUnitWindow());
        combatEndEvent.Add(new ScriptedEvents.MoveCursor(MapManager.Instance[0, 29], 0.5f, true));
        combatEndEvent.Add(new ScriptedEvents.FadeScreen(0, 4, false, true));
    }
    #endregion
}

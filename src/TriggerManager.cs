/*
 * Relays a cutscene name to every subscriber of OnStartCutsceneIntent; with no subscribers,
 * TriggerEvent does nothing.
 */
using UnityEngine;

public class TriggerManager : Singleton<TriggerManager>
{
    public delegate void StartCutsceneIntent(string cutscene);
    public event StartCutsceneIntent OnStartCutsceneIntent;

    public void TriggerEvent(string name)
    {
        if (OnStartCutsceneIntent != null)
        {
            OnStartCutsceneIntent(name);
        }
    }
}

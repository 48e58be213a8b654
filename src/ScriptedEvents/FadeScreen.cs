/*
 * Cutscene event that fades the FadeCanvas overlay to a target alpha, optionally covering the
 * interface too. It can hold the cutscene until the fader goes idle.
 */
using UnityEngine;

namespace ScriptedEvents
{
    public class FadeScreen : CutsceneEvent
    {
        private float screenAlpha;
        private float timeInSeconds;
        private bool includeInterface;
        private bool waitUntilCompleted;
        private Fade fader;
        
        public FadeScreen(float screenAlpha, float timeInSeconds = 1.0f, bool includeInterface = false, bool waitUntilCompleted = true)
        {
            this.screenAlpha = screenAlpha;
            this.timeInSeconds = timeInSeconds;
            this.includeInterface = includeInterface;
            this.waitUntilCompleted = waitUntilCompleted;
            // The fader is looked up once, at construction, so FadeCanvas must already exist when
            // the event is built.
            this.fader = GameObject.Find("FadeCanvas").GetComponent<Fade>();
        }

        public override void Skip()
        {
            fader.FadeTo(screenAlpha, 0f, includeInterface);
        }

        public override void Execute()
        {
            fader.FadeTo(screenAlpha, timeInSeconds, includeInterface);
        }

        public override bool IsComplete()
        {
            // With waitUntilCompleted false, the event counts as complete at once.
            return !fader.IsActive() || !waitUntilCompleted;
        }
    }
}

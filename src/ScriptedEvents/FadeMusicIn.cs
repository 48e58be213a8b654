/*
 * Cutscene event that finds a named object's MusicController and soft-starts it, over a set time
 * or instantly when skipped. Completion waits for the fade unless fire-and-forget is set.
 */
using UnityEngine;
using ScriptedEvents;

namespace ScriptedEvents
{
    public class FadeMusicIn : CutsceneEvent
    {
        private string Music;
        private float TimeForFade;
        private bool FireAndForget;
        private MusicController MyMusicCTR;
        
        public FadeMusicIn(string Music, float TimeForFade, bool fireAndForget = false)
        {
            this.Music = Music;
            this.TimeForFade = TimeForFade;
            this.FireAndForget = fireAndForget;
        }

        public override void Execute()
        {
            // The controller is looked up by object name at run time and stored so IsComplete can
            // poll it.
            MyMusicCTR = GameObject.Find(Music).GetComponent<MusicController>();
            MyMusicCTR.SoftStart(TimeForFade);
        }

        public override void Skip()
        {
            MyMusicCTR = GameObject.Find(Music).GetComponent<MusicController>();
            MyMusicCTR.SoftStart(0);
        }
    
        public override bool IsComplete()
        {
            return MyMusicCTR.FadeOver() || FireAndForget;
        }
    }
}

/*
 * Cutscene event that finds a named object's MusicController and soft-stops it, over two seconds
 * by default or instantly when skipped. Completion follows the fade unless fire-and-forget is set.
 */
using UnityEngine;
using ScriptedEvents;

namespace ScriptedEvents
{
    public class FadeMusicOut : CutsceneEvent
    {
        private string Music;
        private float TimeForFade;
        private bool FireAndForget;
        private MusicController MyMusicCTR;
        
        public FadeMusicOut(string Music, float TimeForFade = 2f, bool fireAndForget = false)
        {
            this.Music = Music;
            this.TimeForFade = TimeForFade;
            this.FireAndForget = fireAndForget;
        }

        public override void Execute()
        {
            MyMusicCTR = GameObject.Find(Music).GetComponent<MusicController>();
            MyMusicCTR.SoftStop(TimeForFade);
        }   

        public override void Skip()
        {
            MyMusicCTR = GameObject.Find(Music).GetComponent<MusicController>();
            // A zero fade time makes the stop immediate. The controller is still stored so
            // IsComplete can poll it.
            MyMusicCTR.SoftStop(0);
        }
    
        public override bool IsComplete()
        {
            return MyMusicCTR.FadeOver() || FireAndForget;
        }
    }
}

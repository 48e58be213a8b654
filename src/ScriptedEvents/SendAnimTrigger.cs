/*
 * Cutscene event that sets a named Animator trigger on an object found by name, or clears it when
 * reset is true.
 */
using UnityEngine;

namespace ScriptedEvents
{
    public class SendAnimTrigger : CutsceneEvent
    {
        private string Destination;
        private string Trigger;
        private bool reset;
        
        public SendAnimTrigger(string Destination, string Trigger, bool reset = false)
        {
            this.Destination = Destination;
            this.Trigger = Trigger;
            this.reset = reset;
        }

        public override void Skip()
		{
			this.Execute();
		}

        public override void Execute()
		{
			// The object is looked up on every call, so it must exist when the event runs.
			Animator animator = GameObject.Find(this.Destination).GetComponent<Animator>();
			
			if(!reset)
				animator.SetTrigger(this.Trigger);
			else
				animator.ResetTrigger(this.Trigger);
		}
    }
}

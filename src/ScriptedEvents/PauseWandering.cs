/*
 * Cutscene event that pauses or resumes a unit's WanderingNpc behaviour according to the stored
 * flag; skipping applies it too.
 */
using ScriptedEvents;
using UnityEngine;

namespace ScriptedEvents
{
    public class PauseWandering : CutsceneEvent
    {
		private Unit unit;
		private bool paused;
		
		public PauseWandering(Unit unit, bool paused) {
			this.unit = unit;
			this.paused = paused;
		}

		public override void Skip()
		{
			this.Execute();
		}

        public override void Execute()
		{
			// A missing unit, or a unit without a WanderingNpc, is ignored.
			if (!unit) return;
			WanderingNpc wanderer = unit.GetComponent<WanderingNpc>();
			if (!wanderer) return;
			wanderer.PauseWandering(paused);
		}
    }
}

/*
 * Cutscene event that makes a unit's Location track another unit's transform.
 */
using ScriptedEvents;
using UnityEngine;

namespace ScriptedEvents
{
    public class TrackTarget : CutsceneEvent
    {
		private Unit unit;
		private Unit target;
		
		public TrackTarget(Unit unit, Unit target) {
			this.unit = unit;
			this.target = target;
		}

		public override void Skip()
		{
			this.Execute();
		}

        public override void Execute()
		{
			// A null or destroyed target is passed on as null.
			unit.GetComponent<Location>().TrackTarget(target ? target.transform : null);
		}
    }
}

/*
 * Cutscene event that turns a unit's Location component toward a stored direction; skipping does
 * the same.
 */
using ScriptedEvents;
using UnityEngine;

namespace ScriptedEvents
{
    public class FaceDirection : CutsceneEvent
    {
		private Unit unit;
		private Location.Direction dir;
		
		public FaceDirection(Unit unit, Location.Direction dir) {
			this.unit = unit;
			this.dir = dir;
		}

		public override void Skip()
		{
			this.Execute();
		}

        public override void Execute()
		{
			// A missing unit or a missing Location makes this do nothing.
			if (!unit) return;
			Location unitLocation = unit.GetComponent<Location>();
			if (!unitLocation) return;
			unitLocation.FaceDirection(dir);
		}
    }
}

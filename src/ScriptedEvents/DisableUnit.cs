/*
 * Cutscene event that removes its unit through the UnitManager singleton; skipping does the same
 * removal.
 */
using ScriptedEvents;

namespace ScriptedEvents
{
    public class DisableUnit : CutsceneEvent
    {
		private Unit unit;

		public DisableUnit(Unit unit) {
			this.unit = unit;
		}
		
		public override void Skip()
		{
			this.Execute();
		}

		public override void Execute()
		{
			Singleton<UnitManager>.Instance.RemoveUnit(this.unit);
		}
    }
}

/*
 * Keeps a copy of player units' level, experience and bonus stats across scene loads and writes it
 * back on request. SaveState records each player-team unit under its name. RestoreState looks each
 * name up again, applies the saved values, resets HP and MP, and counts the restores. RestoreState
 * does nothing until SaveState has run once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressManager : Singleton<ProgressManager>
{
	private class UnitState
	{
		public int level;
		public int xp;
		public List<StatModifier> bonuses;
	}

	/// <summary>
	/// Keyed by unit name, so units that share a name share one entry.
	/// </summary>
	private Dictionary<string, UnitState> unitBackup;
	private bool backupInitialized = false;

	private int restoreCount = 0;

	private void Awake()
	{
		unitBackup = new Dictionary<string, UnitState>();
		// Keeps this object alive across scene loads, so the backup outlives the scene it was
		// taken in.
		DontDestroyOnLoad(this);
	}

	public void SaveState()
	{
		List<Unit> alliedUnits = UnitManager.Instance.GetUnits().FindAll(x => x.team == Unit.Team.Player);

		foreach(var u in alliedUnits)
		{
			if(!unitBackup.ContainsKey(u.name))
			{
				unitBackup[u.name] = new UnitState();
			}

			unitBackup[u.name].level = u.level;
			unitBackup[u.name].xp = u.GetExperience();
			// Stores a copy, so bonuses the unit gains after the save are not kept on a restore.
			unitBackup[u.name].bonuses = u.bonusStats.ConvertAll(x => new StatModifier { type = x.type, value = x.value });
		}

		backupInitialized = true;
	}

	public void RestoreState()
	{
		if(!backupInitialized)
			return;

		foreach(var kv in unitBackup)
		{
			Unit u = UnitManager.Instance.GetUnitByName(kv.Key);

			// Saved names with no matching unit in the current scene are skipped.
			if(u)
			{
				u.level = kv.Value.level;
				u.GiveExperience(kv.Value.xp);
				u.bonusStats = kv.Value.bonuses;

				// HP and MP are set from GetStat after level and bonuses are restored, so they use
				// the restored values.
				u.CurrentHP = u.GetStat(StatType.HP, true);
				u.CurrentMP = u.GetStat(StatType.MP, true);
			}
		}

		// Counted even when no saved unit was found.
		restoreCount++;
	}

	public bool IsRestorable()
	{
		return backupInitialized;
	}

	public int GetRestoreCount()
	{
		return restoreCount;
	}
}

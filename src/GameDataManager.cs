/*
 * Loads the move-cost table from a CSV asset on Awake and looks up a cost by terrain name as the
 * column and unit type as the row.
 */
using UnityEngine;

public class GameDataManager : Singleton<GameDataManager>
{
	public TextAsset moveCostData;

	private DataTable2D<TerrainType, UnitType, float> moveCost;

	protected GameDataManager()
	{
	}

	private void Awake()
	{
		// GetMoveCost needs this asset to be assigned.
		if(moveCostData)
		{
			moveCost = new DataTable2D<TerrainType, UnitType, float>();
			moveCost.LoadFromCSV(moveCostData.text);
		}
	}
	
	public float GetMoveCost(UnitType u, TerrainType t)
	{
		return moveCost[t.name, u.ToString()];
	}
}

/*
 * Checks that CSV text becomes a grid of strings and a keyed table of floats, and that
 * GameDataManager reads a move cost by unit type and terrain name.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

public class DataTableTests : EngineTest
{
	/// <summary>
	/// A header row of terrain names, a blank CRLF line, then two rows with LF endings.
	/// </summary>
	const string Csv = "Unit,Plains,Heavy Forest\r\n\r\nInfantry,1,2\nArcher,1,3\n";

	[Fact]
	public void MoveCostsAreReadFromTheTableByTerrainName()
	{
		GameDataManager data = null;
		Engine.Build(() =>
		{
			data = new GameObject("GameDataManager").AddComponent<GameDataManager>();
			data.moveCostData = new TextAsset(Csv);
		});
		TerrainType forest = ScriptableObject.CreateInstance<TerrainType>();
		forest.name = "Heavy Forest";
		Assert.Equal(3f, data.GetMoveCost(UnitType.Archer, forest));
	}

	[Fact]
	public void TablesDropBlankLinesAndSimplifyTheirKeys()
	{
		StringTable strings = new StringTable(Csv);
		// The blank line is dropped, leaving 3 columns and 3 rows. Indexing is column then row, so
		// [0, 2] is "Archer".
		Assert.Equal((3, 3), (strings.Width, strings.Height));
		Assert.Equal("Archer", strings[0, 2]);
		Assert.Throws<IndexOutOfRangeException>(() => strings[3, 0]);

		DataTable2D<string, string, float> table = new DataTable2D<string, string, float>();
		table.LoadFromCSV(Csv);
		// Keys match with case and spaces ignored, so "heavyforest" finds "Heavy Forest". The
		// first key names the column.
		Assert.Equal(2f, table["heavyforest", "INFANTRY"]);
		Assert.Throws<KeyNotFoundException>(() => table["Swamp", "Infantry"]);
	}
}

/*
 * Typed lookup table with two keys, filled from CSV text. LoadFromCSV reads the text through
 * StringTable, takes the first row as column names and the first column as row names, and converts
 * every other cell to D. The indexers then find a cell by those names, given either as strings or
 * as enum values whose names match the headers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

public class DataTable2D<ColumnType, RowType, D>
{
	Dictionary<string, int> rowKeys;
	Dictionary<string, int> colKeys;
	D[,] data;

	public DataTable2D()
	{
	}

	public void LoadFromCSV(string table)
	{
		StringTable st = new StringTable(table);

		rowKeys = new Dictionary<string, int>();
		colKeys = new Dictionary<string, int>();
		// The header row and column are not stored as data: a 4x3 CSV gives a 3x2 array, indexed
		// [column, row].
		data = new D[st.Width - 1, st.Height - 1];

		for(int j = 0; j < st.Height; j++)
		{
			for(int i = 0; i < st.Width; i++)
			{
				if(i == 0 && j == 0)
					continue;

				// If a name repeats, the later index wins.
				if(i == 0 && j != 0)
					rowKeys[Simplify(st[i,j])] = j - 1;
				else if(j == 0 && i != 0)
					colKeys[Simplify(st[i,j])] = i - 1;
				else if(i != 0 && j != 0)
					data[i - 1, j - 1] = (D)Convert.ChangeType(st[i,j], typeof(D));
			}
		}
	}

	/// <summary>
	/// Lower-cases the text and removes non-word characters, so "Heavy Armor" and "HeavyArmor" both
	/// become "heavyarmor".
	/// </summary>
	private string Simplify(string str)
	{
		return Regex.Replace(str.ToLower(), @"\W", string.Empty);
	}

	public void PrintTableData()
	{
		foreach(KeyValuePair<string, int> kv in colKeys)
		{
			Debug.Log("Column: " + kv.Key + "=" + kv.Value);
		}
		foreach(KeyValuePair<string, int> kv in rowKeys)
		{
			Debug.Log("Row: " + kv.Key + "=" + kv.Value);
		}
		for(int y = 0; y < data.GetLength(1); y++)
		{
			for(int x = 0; x < data.GetLength(0); x++)
			{
				Debug.Log("X" + x + "Y" + y + ":" + data[x,y]);
			}
		}
	}
		
	public D this[string x, string y]
	{
		// An unknown name throws KeyNotFoundException from the dictionary.
		get { return data[colKeys[Simplify(x)], rowKeys[Simplify(y)]]; }
		set	{ data[colKeys[Simplify(x)], rowKeys[Simplify(y)]] = value; }
	}

	public D this[ColumnType x, RowType y]
	{
		// Enum member names also go through Simplify, so they must match the headers after the
		// same rule.
		get { return this[Enum.GetName(typeof(ColumnType), x), Enum.GetName(typeof(RowType), y)]; }
		set { this[Enum.GetName(typeof(ColumnType), x), Enum.GetName(typeof(RowType), y)] = value; }
	}
}

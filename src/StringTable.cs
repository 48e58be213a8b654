/*
 * Splits CSV text into a grid of strings addressed as [column, row]. Lines are split on any
 * line-break style, with empty lines dropped. Cells are split on plain commas, with no handling of
 * quotes. The first line sets Width.
 */
using UnityEngine;
using System;

public class StringTable
{
	private string[,] _table;
	public int Width	{ get; private set; }
	public int Height	{ get; private set; }

	public StringTable()
	{
		Width = 0;
		Height = 0;
		_table = new string[0,0];
	}

	public StringTable(string data)
	{
		LoadFromCSV(data);
	}

	public string this[int x, int y]
	{
		// For example, "a,b\n1,2" gives Width 2 and Height 2, and [1,0] is "b".
		get { if(x < 0 || y < 0 || x >= Width || y >= Height) { throw new IndexOutOfRangeException("Array Index out of Bounds");} return _table[x, y]; }
		set { if(x < 0 || y < 0 || x >= Width || y >= Height) { throw new IndexOutOfRangeException("Array Index out of Bounds");} _table[x, y] = value; }
	}

	public void LoadFromCSV(string fileData)
	{
		string[] lines = fileData.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);

		Height = lines.Length;
		// A later row with fewer cells throws at cells[x], and extra cells are ignored. Empty text
		// throws at lines[0].
		Width = lines[0].Split(',').Length;
		_table = new string[Width, Height];

		for(int y = 0; y < Height; y++)
		{
			string[] cells = lines[y].Split(',');

			for(int x = 0; x < Width; x++)
			{
				this[x,y] = cells[x];
			}
		}
	}
}

/*
 * Loads a hint map of comma-separated integers from a Resources text asset into a [column, row]
 * grid. Rows are flipped so the last text line becomes row 0. It reads "level<n>h" when that asset
 * exists; otherwise it uses "level<n>" without its first line. GetTile and SetTile index the grid
 * directly.
 */
using UnityEngine;


public class MapDecoder2
{

	public int level = 0;
	public int rows;
	public int columns;
	private int[,] map;
	
	public MapDecoder2 ()
	{
	}
	
	public void LoadLevelFromResources (int level)
	{
		this.level = level;
		var hintText = Resources.Load<TextAsset>("level" + level + "h");
		string[] hintItems;
		if (hintText == null)
		{
			// previous version
			TextAsset levelText = Resources.Load<TextAsset>("level" + level);
			string[] levelItems = levelText.text.TrimEnd().Split('\n');
			string sLevelItems = string.Join("\n", levelItems, 1, levelItems.Length - 1);
			hintItems = sLevelItems.Split('\n');
		}
		else
		{
			hintItems = hintText.text.TrimEnd().Split('\n');
		}

		rows = hintItems.Length;
		string[] w = hintItems[0].Split(',');
		columns = w.Length;
		map = new int[columns, rows];

		for (int row = rows - 1; row >= 0; row--)
		{
			string[] objects = hintItems[row].Split(',');

			for (int col = columns - 1; col >= 0; col--)
			{
				map[col, rows - row - 1] = int.Parse(objects[col]);
			}
		}
	}
	
	public int GetTile (int x, int y)
	{
		return map[x, y];
	}

	public void SetTile (int x, int y, int value)
	{
		map[x, y] = value;
	}
}

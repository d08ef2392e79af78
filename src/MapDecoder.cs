using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// The play board of one level: its tile codes, its move limit, how far a tile can slide, and whether
/// every start tile is joined to an end tile of its colour.
/// </summary>
public class MapDecoder
{
	public delegate void LevelAction ();

	public event LevelAction LevelPlay;
	public event LevelAction LevelComplete;

	public int level = 0;
	public int rows;
	public int columns;
	public int maxMoves;
	private int[,] map;

	// Sides 0 up, 1 right, 2 down, 3 left; the opposite of side s is (s + 2) % 4.
	private static readonly int[] xStep = { 0, 1, 0, -1 };
	private static readonly int[] yStep = { 1, 0, -1, 0 };

	public MapDecoder ()
	{
	}

	public void LoadLevelFromResources (int level)
	{
		this.level = level;
		// "level{n}": the first line is the move limit, then the rows, top first.
		TextAsset levelText = Resources.Load<TextAsset>("level" + level);
		string[] levelItems = levelText.text.TrimEnd().Split('\n');
		maxMoves = int.Parse(levelItems[0]);

		rows = levelItems.Length - 1;
		string[] w = levelItems[1].Split(',');
		columns = w.Length;
		map = new int[columns, rows];

		for (int row = rows - 1; row >= 0; row--)
		{
			string[] objects = levelItems[row + 1].Split(',');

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

	/// <summary>
	/// The number of empty cells next to the cell in a straight line on that side, up to the edge.
	/// </summary>
	public int GetMoveLimit (Vector2 cell, int side)
	{
		int x = (int)cell.x + xStep[side];
		int y = (int)cell.y + yStep[side];
		int limit = 0;
		while (x >= 0 && x < columns && y >= 0 && y < rows && map[x, y] == 0)
		{
			limit++;
			x += xStep[side];
			y += yStep[side];
		}
		return limit;
	}

	/// <summary>
	/// tileDatas is the catalogue, indexed by tile code. Raises LevelComplete when every start is joined
	/// to an end of its colour, otherwise LevelPlay.
	/// </summary>
	public void CheckLevel (List<TileData> startTileDatas, List<TileData> tileDatas)
	{
		foreach (TileData start in startTileDatas)
		{
			if (!IsJoined(start, tileDatas))
			{
				if (LevelPlay != null)
					LevelPlay();
				return;
			}
		}

		if (LevelComplete != null)
			LevelComplete();
	}

	/// <summary>
	/// Follows the pipe of the start's colour out of its open side, cell by cell, until it reaches an end
	/// of that colour through the end's open side, or breaks off.
	/// </summary>
	private bool IsJoined (TileData start, List<TileData> tileDatas)
	{
		TileBehaviour startBehaviour = start.getData()[0];
		int x = (int)start.initPos.x;
		int y = (int)start.initPos.y;
		int side = (int)startBehaviour.behaviour.x;

		while (true)
		{
			x += xStep[side];
			y += yStep[side];
			if (x < 0 || x >= columns || y < 0 || y >= rows)
				return false;

			int entry = (side + 2) % 4;
			TileData next = tileDatas[map[x, y]];
			TileBehaviour pipe = next.getData().Find(b => b.type == startBehaviour.type && (b.behaviour.x == entry || b.behaviour.y == entry));
			if (pipe == null)
				return false;
			if (next.isEnd)
				return true;

			side = (int)(pipe.behaviour.x == entry ? pipe.behaviour.y : pipe.behaviour.x);
			if (side < 0)
				return false;
		}
	}
}

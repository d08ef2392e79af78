/*
 * Tests a map decoder through its level loading, its move limit per direction and its level check.
 * Board loads level 1 and then overwrites its lower-left 4x4 cells with SetTile. Check collects
 * the start tiles from the decoder's grid, runs CheckLevel with a TileData for every code from 0
 * to 61, and reports which of the LevelPlay and LevelComplete events fired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapDecoderTests
{
    /// <summary>A 4x4 board from rows written top first, laid over level 1.</summary>
    static MapDecoder Board(params string[] rows)
    {
        var map = new MapDecoder();
        map.LoadLevelFromResources(1);
        for (int line = 0; line < 4; line++)
            for (int x = 0; x < 4; x++)
                map.SetTile(x, 3 - line, int.Parse(rows[line].Split(',')[x]));
        return map;
    }

    static string Check(params string[] rows) { return Check(Board(rows)); }

    /// <summary>CheckLevel with the start tiles collected as GameView does, and what it raised.</summary>
    public static string Check(MapDecoder map)
    {
        var starts = new List<TileData>();
        for (int x = 0; x < map.columns; x++)
            for (int y = 0; y < map.rows; y++)
            {
                // Each start tile records its own cell in initPos, and starts are gathered column
                // by column from x = 0.
                var data = new TileData(map.GetTile(x, y)) { initPos = new Vector2(x, y) };
                if (data.isStart)
                    starts.Add(data);
            }
        // The result joins the names of the events raised, in the order they fire. It is "" if
        // neither fires and "playcomplete" if both do, so "complete" means only LevelComplete was
        // raised.
        string result = "";
        map.LevelPlay += () => result += "play";
        map.LevelComplete += () => result += "complete";
        map.CheckLevel(starts, Enumerable.Range(0, 62).Select(code => new TileData(code)).ToList());
        return result;
    }

    [Fact]
    public void LoadsTheFirstLineAsTheMoveLimitAndTheRowsTopFirst()
    {
        var map = new MapDecoder();
        map.LoadLevelFromResources(1);
        string[] lines = Resources.Load<TextAsset>("level1").text.Split('\n');
        Assert.Equal(int.Parse(lines[0]), map.maxMoves);
        Assert.Equal(1, map.level);
        // lines[1] is the top row, so its first code lands at (0, rows - 1), and lines[rows] is
        // the bottom row, read at y = 0.
        Assert.Equal(int.Parse(lines[1].Split(',')[0]), map.GetTile(0, map.rows - 1));
        Assert.Equal(int.Parse(lines[map.rows].Split(',')[map.columns - 1]), map.GetTile(map.columns - 1, 0));
        // The same file saved with a newline at its end loads the same rows, and so does its goal.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "level0.txt");
        // The copy is written as level0.txt into the Resources folder under the base directory,
        // where the level-0 loads below are expected to read it.
        File.WriteAllText(file, string.Join("\n", lines) + "\n");
        try
        {
            var saved = new MapDecoder();
            saved.LoadLevelFromResources(0);
            var goal = new MapDecoder2();
            goal.LoadLevelFromResources(0);
            Assert.Equal((map.rows, map.GetTile(0, 0)), (saved.rows, saved.GetTile(0, 0)));
            Assert.Equal(map.rows, goal.rows);
        }
        finally
        {
            // Deleting in finally removes the copy even when an assertion fails.
            File.Delete(file);
        }
    }

    [Fact]
    public void MoveLimitCountsTheEmptyCellsUpToTheEdgeOrTheNextTile()
    {
        MapDecoder map = Board("0,0,0,0", "1,0,0,61", "0,0,0,0", "0,0,2,0");
        Vector2 cell = new Vector2(0, 2);
        // Directions are 0 up, 1 right, 2 down and 3 left. From tile 1 at (0,2), going right
        // crosses (1,2) and (2,2) and stops at 61 on (3,2), which gives 2. Going left is 0 at the
        // edge. Going up reaches only (0,3), which gives 1, and going down reaches (0,1) and
        // (0,0), which gives 2.
        Assert.Equal(2, map.GetMoveLimit(cell, 1));
        Assert.Equal(0, map.GetMoveLimit(cell, 3));
        Assert.Equal(1, map.GetMoveLimit(cell, 0));
        Assert.Equal(2, map.GetMoveLimit(cell, 2));
        Assert.Equal(0, map.GetMoveLimit(new Vector2(2, 0), 2));
        Assert.Equal(1, map.GetMoveLimit(new Vector2(2, 0), 1));
    }

    [Fact]
    public void AJoinedPathCompletesTheLevel()
    {
        Assert.Equal("complete", Check("4,1,1,5", "2,0,0,7", "3,5,0,8", "0,3,1,6"));
        // The fixed start opens to the right and the fixed end to the left.
        Assert.Equal("complete", Check("0,0,0,0", "37,1,38,0", "0,0,0,0", "0,0,0,0"));
    }

    [Fact]
    public void APipeOfAnotherColourOrAnEndFacingAwayBreaksThePath()
    {
        // This is the first board with the 1 at (1,3) replaced by 9.
        Assert.Equal("play", Check("4,9,1,5", "2,0,0,7", "3,5,0,8", "0,3,1,6"));
        Assert.Equal("play", Check("0,0,0,0", "37,1,8,0", "0,0,0,0", "0,0,0,0"));
        // With no end tile, the pipe runs to the right edge.
        Assert.Equal("play", Check("0,0,0,0", "37,1,1,1", "0,0,0,0", "0,0,0,0"));
    }

    [Fact]
    public void APathRunsThroughACrossingTileOfItsColour()
    {
        // 25 is a vertical pipe of colour 0 over a horizontal pipe of colour 1.
        Assert.Equal("complete", Check("0,8,0,0", "45,25,46,0", "0,7,0,0", "0,0,0,0"));
        // 26 replaces the crossing tile 25, so the joined board above stays in play.
        Assert.Equal("play", Check("0,8,0,0", "45,26,46,0", "0,7,0,0", "0,0,0,0"));
    }

    [Fact]
    public void EveryStartMustBeJoined()
    {
        // Compared with the completing crossing board, 46 sits one cell further right behind a 1.
        Assert.Equal("play", Check("0,8,0,0", "45,25,1,46", "0,7,0,0", "0,0,0,0"));
    }
}

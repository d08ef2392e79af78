using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    static bool Complete(MapDecoder map)
    {
        var starts = new List<TileData>();
        for (int x = 0; x < map.columns; x++)
            for (int y = 0; y < map.rows; y++)
            {
                var data = new TileData(map.GetTile(x, y)) { initPos = new Vector2(x, y) };
                if (data.isStart)
                    starts.Add(data);
            }
        bool complete = false;
        map.LevelComplete += () => complete = true;
        map.CheckLevel(starts, Enumerable.Range(0, 62).Select(code => new TileData(code)).ToList());
        return complete;
    }

    [Fact]
    public void EveryLevelIsItsGoalScrambledByMovableTiles()
    {
        for (int level = 1; level <= GameData.Instance.GetMaxLevel(); level++)
        {
            var map = new MapDecoder();
            map.LoadLevelFromResources(level);
            var goal = new MapDecoder2();
            goal.LoadLevelFromResources(level);
            Assert.Equal((goal.rows, goal.columns), (map.rows, map.columns));
            Assert.False(Complete(map), "level " + level);
            for (int x = 0; x < map.columns; x++)
                for (int y = 0; y < map.rows; y++)
                {
                    int code = goal.GetTile(x, y);
                    if (code != 0 && !new TileData(code).canMove)
                        Assert.Equal(code, map.GetTile(x, y));
                    map.SetTile(x, y, code);
                }
            Assert.True(Complete(map), "goal " + level);
        }
    }

    [Fact]
    public void EveryLanguageHasEveryText()
    {
        foreach (string cid in "en de es fr it ja ko pt ru zh zh-rCN cs hu in nl pl ro sv th tr vi".Split(' '))
        {
            Localization.Instance.SetLanguage(cid);
            foreach (string key in new[] { "quit", "best_score", "score", "more", "restore", "help1", "share", "share2" })
                Assert.NotEqual("[" + key + "]", Localization.Instance.GetText(key));
            Assert.Equal(cid == "en", Localization.Instance.GetText("more") == "More games");
        }
    }
}

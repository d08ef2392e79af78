/*
 * Checks the shipped level data and translations. For every level, the start map and its goal map
 * must have the same size, the start must check as "play", and copying every goal tile onto the
 * start must make it check as "complete".
 */
using Xunit;

public class DataTests
{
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
            Assert.True(MapDecoderTests.Check(map) == "play", "level " + level);
            for (int x = 0; x < map.columns; x++)
                for (int y = 0; y < map.rows; y++)
                {
                    int code = goal.GetTile(x, y);
                    // Cells whose goal code is 0 are not checked against the start, and only tiles
                    // that can't move must already be in place.
                    if (code != 0 && !new TileData(code).canMove)
                        Assert.Equal(code, map.GetTile(x, y));
                    map.SetTile(x, y, code);
                }
            Assert.True(MapDecoderTests.Check(map) == "complete", "goal " + level);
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
            // Only English may read "More games", so every other language has its own word for
            // "more".
            Assert.Equal(cid == "en", Localization.Instance.GetText("more") == "More games");
        }
    }
}

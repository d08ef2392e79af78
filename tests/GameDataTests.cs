/*
 * Checks GameData's scores, stars, saved progress and level choice by firing GameController's
 * events directly, with no scene. The constructor wipes saved progress first, so each test starts
 * from nothing saved.
 */
using UnityEngine;
using Xunit;

public class GameDataTests
{
    // GameData subscribes to GameController's events when it is first used, as the scene's Awake calls do.
    public GameDataTests()
    {
        Fresh.Restart(true);
        Assert.NotNull(GameData.Instance);
    }

    /// <summary>Plays a level as GameView reports it: init, loaded, the moves, then complete.</summary>
    static GameData Finish(int level, int maxMoves, int moves)
    {
        GameData data = GameData.Instance;
        var map = new MapDecoder();
        // Level 1's tiles are reused for every level number, with the level and move limit set by
        // hand; the tiles are never moved, and only the PlayMove events count as moves.
        map.LoadLevelFromResources(1);
        map.level = level;
        map.maxMoves = maxMoves;
        GameController.LevelInit(map);
        GameController.LevelLoaded(map);
        for (int i = 0; i < moves; i++)
            GameController.PlayMove();
        GameController.LevelComplete(map);
        return data;
    }

    [Theory]
    [InlineData(6, 3, 170)]
    [InlineData(7, 2, 165)]
    [InlineData(10, 1, 150)]
    [InlineData(12, 0, 140)]
    [InlineData(35, 0, 50)]
    public void ScoreAndStarsFollowTheMovesLeft(int moves, int stars, int score)
    {
        GameData data = Finish(5, 10, moves);
        Assert.Equal(score, data.GetCurrLevelScore());
        Assert.Equal(stars, data.GetCurrLevelStar());
        Assert.Equal(score, data.GetLevelBestScore(5));
        Assert.Equal(stars, data.GetLevelStar(5));
    }

    [Fact]
    public void ALowerScoreKeepsTheBestAndTheStars()
    {
        Finish(2, 10, 2);
        GameData data = Finish(2, 10, 9);
        // The current score reflects the later 9-move run, while the best keeps the 2-move 136 and
        // its 3 stars.
        Assert.Equal(100 + 2 * 11, data.GetCurrLevelScore());
        Assert.Equal(100 + 2 * 18, data.GetLevelBestScore(2));
        Assert.Equal(3, data.GetLevelStar(2));
    }

    [Fact]
    public void TheCompletedLevelOnlyMovesForward()
    {
        Finish(3, 10, 0);
        // Finishing level 1 after level 3 leaves the completed level at 3, both in memory and in
        // PlayerPrefs.
        Assert.Equal(3, Finish(1, 10, 0).GetLevelComplete());
        Assert.Equal(3, PlayerPrefs.GetInt("level_complete"));
        Assert.Equal(4, Finish(4, 10, 0).GetLevelComplete());
    }

    [Fact]
    public void TheBestScoreSumStopsAtTheFirstUnscoredLevel()
    {
        Finish(1, 10, 0);
        Finish(2, 10, 0);
        Finish(4, 10, 0);
        // Levels 1 and 2 scored 120 and 140; level 3 is unscored, so level 4's score is left out
        // of the sum.
        Assert.Equal(120 + 140, GameData.Instance.GetBestScore());
    }

    [Fact]
    public void LevelsWrapAndSelectionsAreClampedToTheLast()
    {
        // 70 is past the last level, 66, so the selection is clamped to it, and the level after 66
        // wraps to 1.
        GameController.LevelSelect(70);
        Assert.Equal(66, GameData.Instance.GetCurrLevel());
        Assert.Equal(1, GameData.Instance.GetNextLevel());
        Assert.Equal(66, PlayerPrefs.GetInt("current_level"));
    }
}

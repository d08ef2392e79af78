/*
 * Plays the game through Play, which restarts it and wipes saved progress unless told wipe: false.
 * Each test sends scripted input to Do, such as clicks on a panel path, presses and releases,
 * drags from one board point to another, and keys, and searches the screen text Do returns. Side
 * effects such as sounds, ads, store calls and URLs are checked in the text Log returns. Tests
 * also read PlayerPrefs and GameData directly. Because singletons and the prefs file are shared,
 * tests run one at a time.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each thing the game does for the player, played through the example's scene and input.</summary>
public class GameTests
{
    /// <summary>
    /// Board1 is row y0 of level 1's start board as the screen text prints it, and Slid1 is the
    /// same row after the first slide; tests find the board's state by looking for these lines.
    /// </summary>
    const string Board1 = "    y0     0     2     0     7";
    const string Slid1 = "    y0     2     0     0     7";

    [Fact]
    public void StartShowsTheMenuOverTheCurrentBoard()
    {
        var play = new Play();
        string screen = play.Do();
        Assert.Contains("HomePanel/bestscoreText: Best score: 0", screen);
        Assert.Contains("HomePanel/soundToggle [toggle on, can press]", screen);
        Assert.Contains("FPSCounter/FPSText: 60.00 FPS", screen);
        Assert.Contains(Board1, screen);
        // The home screen draws the current level's board, but not the goal board.
        Assert.DoesNotContain("goal board", screen);
        Assert.Contains("immersive mode on", play.Log());
    }

    [Fact]
    public void PlayBuildsTheLevelAndItsGoal()
    {
        var play = new Play();
        // The start-up output is read away here, so the later Log check holds only what the click
        // adds.
        play.Log();
        string screen = play.Do("click HomePanel/startButton");
        Assert.Contains("GamePanel/levelText: LEVEL 1", screen);
        Assert.Contains("GamePanel/moveText: 0/7", screen);
        Assert.DoesNotContain("HomePanel", screen);
        // The goal preview under levelHint is built when the level starts, and here it has 12
        // children for level 1.
        Assert.Equal(12, play.host.gameView.levelHint.transform.childCount);
        Assert.Contains("sound soundStart", play.Log());
    }

    [Fact]
    public void ASlideMovesOneTileOverEmptyCellsAndCounts()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Log();
        // Far past the edge: the tile stops at the last empty cell.
        string screen = play.Do("drag -0.5 0.5 -4 0.7");
        Assert.Contains(Slid1, screen);
        // 1/7 is one move out of level 1's limit of 7.
        Assert.Contains("GamePanel/moveText: 1/7", screen);
        Assert.Contains("sound soundPush", play.Log());
        // The start tile is fixed, and a tile next to nothing empty stays.
        screen = play.Do("drag 1.5 0.5 0.5 0.5", "drag 1.5 1.5 1.5 0.5");
        Assert.Contains(Slid1, screen);
        // Row y1 is unchanged and the counter is still 1, so neither refused drag counted as a
        // move.
        Assert.Contains("    y1     4     1     1     5", screen);
        Assert.Contains("GamePanel/moveText: 1/7", screen);
        // Let go just past halfway to the next cell: the tile snaps to it, not back.
        screen = play.Do("drag -1.5 0.5 -0.93 0.5");
        Assert.Contains(Board1, screen);
        Assert.Contains("GamePanel/moveText: 2/7", screen);
    }

    [Fact]
    public void JoiningEveryStartWinsAndSaves()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        // Play.Win is a winning sequence for level 1; its 115 points and 3 stars are saved under
        // per-level keys, and level 1 is marked complete.
        string screen = play.Do(Play.Win);
        Assert.Contains("WonPanel/scoreText: Score: 115", screen);
        Assert.Contains("WonPanel/bestscoreText: Best score: 115", screen);
        Assert.Contains("WonPanel/star3 [image star]", screen);
        Assert.Contains("sound soundWin", play.Log());
        Assert.Equal(115, PlayerPrefs.GetInt("level_1score"));
        Assert.Equal(3, PlayerPrefs.GetInt("level_1star"));
        Assert.Equal(1, PlayerPrefs.GetInt("level_complete"));
    }

    [Fact]
    public void TheLastMoveWithoutAWinLoses()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        // Six of the seven losing moves leave no LostPanel; only the seventh, which uses up the
        // limit of 7, shows it.
        play.Do(Play.Lose[0], Play.Lose[1], Play.Lose[2], Play.Lose[3], Play.Lose[4], Play.Lose[5]);
        Assert.DoesNotContain("LostPanel", play.Do());
        play.Log();
        string screen = play.Do(Play.Lose[6]);
        Assert.Contains("LostPanel/bestscoreText: Best score: 0", screen);
        Assert.Contains("GamePanel/moveText: 7/7", screen);
        Assert.Contains("sound soundLost", play.Log());
        Assert.Contains(Slid1, play.Do(Play.SlideBack));
    }

    [Fact]
    public void NextPlaysTheFollowingLevel()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Do(Play.Win);
        string screen = play.Do("click WonPanel/playButton");
        Assert.Contains("GamePanel/levelText: LEVEL 2", screen);
        // The expected limit is read from level 2's own data rather than written as a fixed
        // number.
        Assert.Contains("GamePanel/moveText: 0/" + new MapDecoderOf(2).maxMoves, screen);
        Assert.DoesNotContain("WonPanel", screen);
    }

    [Fact]
    public void RetryStartsTheSameLevelAnew()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Do(Play.Lose);
        string screen = play.Do("click LostPanel/retryButton");
        Assert.Contains("GamePanel/moveText: 0/7", screen);
        Assert.Contains(Board1, screen);
        Assert.DoesNotContain("LostPanel", screen);
        // The retry from the pause panel is checked after one slide, so the counter and board
        // really have something to reset.
        play.Do(Play.Slide, "click GamePanel/pauseButton");
        screen = play.Do("click PausePanel/retryButton");
        Assert.Contains("GamePanel/moveText: 0/7", screen);
        Assert.Contains(Board1, screen);
        Assert.DoesNotContain("PausePanel", screen);
    }

    [Fact]
    public void PauseStopsDragsUntilResumeCloseOrEscape()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        // A slide sent while paused changes neither the counter nor the board, and the pause
        // button can't be pressed under the panel.
        string screen = play.Do("click GamePanel/pauseButton", Play.Slide);
        Assert.Contains("PausePanel/resumeButton [button, can press]", screen);
        Assert.Contains("GamePanel/pauseButton [button, can't press]", screen);
        Assert.Contains("GamePanel/moveText: 0/7", screen);
        Assert.Contains(Board1, screen);
        screen = play.Do("click PausePanel/resumeButton", Play.Slide);
        Assert.DoesNotContain("PausePanel", screen);
        Assert.Contains("GamePanel/moveText: 1/7", screen);
        // The close button and Escape also resume play, and the slide after each one counts: 2/7,
        // then 3/7.
        Assert.Contains("GamePanel/moveText: 2/7", play.Do("click GamePanel/pauseButton", "click PausePanel/closeButton", Play.SlideBack));
        Assert.Contains("GamePanel/moveText: 3/7", play.Do("click GamePanel/pauseButton", "key Escape", Play.Slide));
    }

    [Fact]
    public void HoldingHintShowsTheGoalAndCountsAsAMove()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        string screen = play.Do("press GamePanel/hintButton");
        Assert.Contains("goal board", screen);
        Assert.DoesNotContain(Board1, screen);
        // While hint is held, row y0 shows the goal's layout instead of Board1.
        Assert.Contains("    y0     2     0     0     7", screen);
        Assert.Contains("GamePanel/moveText: 1/7", screen);
        screen = play.Do("release GamePanel/hintButton");
        Assert.DoesNotContain("goal board", screen);
        Assert.Contains(Board1, screen);
        // Let go during a pause: the board is back when play resumes.
        play.Do("press GamePanel/hintButton", "click GamePanel/pauseButton", "release GamePanel/hintButton");
        screen = play.Do("click PausePanel/resumeButton");
        Assert.DoesNotContain("goal board", screen);
        Assert.Contains(Board1, screen);
        // A hint that takes the last move ends the game when it is let go.
        play.Do(Play.Lose[0], Play.Lose[1], Play.Lose[2], Play.Lose[3]);
        // The two earlier hints and these four moves make six moves; this hint is the seventh, yet
        // the loss waits for the release.
        Assert.DoesNotContain("LostPanel", play.Do("press GamePanel/hintButton"));
        Assert.Contains("LostPanel/bestscoreText", play.Do("release GamePanel/hintButton"));
        // Let go during a pause, that last move ends the game when play resumes.
        play = new Play();
        play.Do("click HomePanel/startButton");
        // Six moves, then a hint as the seventh, released while paused.
        play.Do(Play.Lose[..6]);
        play.Do("press GamePanel/hintButton", "click GamePanel/pauseButton", "release GamePanel/hintButton");
        Assert.Contains("LostPanel/bestscoreText", play.Do("click PausePanel/resumeButton"));
        // After the loss, a further slide leaves the counter at 7/7.
        Assert.Contains("GamePanel/moveText: 7/7", play.Do(Play.Slide));
    }

    [Fact]
    public void TheLevelPickerPlaysAReachedLevel()
    {
        var play = new Play();
        string screen = play.Do("click HomePanel/levelButton");
        // The first cloned button has no suffix and later ones are numbered #2 to #12. With
        // nothing completed, level 2 shows a locker and can't be pressed.
        Assert.Contains("LevelPanel/panel/levelButton(Clone)/levelText: 1", screen);
        Assert.Contains("LevelPanel/panel/levelButton(Clone)/scoreText: 0", screen);
        Assert.Contains("LevelPanel/panel/levelButton(Clone)/star1 [image nostar]", screen);
        Assert.Contains("LevelPanel/panel/levelButton(Clone)#2/locker [image]", screen);
        Assert.Contains("LevelPanel/panel/levelButton(Clone)#12/levelText: 12", screen);
        Assert.False(Play.CanPress("LevelPanel/panel/levelButton(Clone)#2"));
        screen = play.Do("click LevelPanel/panel/levelButton(Clone)");
        Assert.Contains("GamePanel/levelText: LEVEL 1", screen);
        Assert.DoesNotContain("LevelPanel", screen);
        Assert.DoesNotContain("HomePanel", screen);
    }

    [Fact]
    public void HelpShowsTheHelpTextAndRestoresOnIPhoneOnly()
    {
        var play = new Play();
        string screen = play.Do("click HomePanel/helpButton");
        Assert.Contains("HelpPanel/help1Text: Slide the tiles", screen);
        // The restore button appears only when Play runs as the iPhone platform.
        Assert.DoesNotContain("HelpPanel/restore", screen);
        Assert.Contains("HomePanel/startButton [button, can press]", play.Do("click HelpPanel/closeButton"));
        play = new Play(platform: RuntimePlatform.IPhonePlayer);
        screen = play.Do("click HomePanel/helpButton", "click HelpPanel/restoreButton");
        Assert.Contains("HelpPanel/restoreButton/restoreText: Restore purchases", screen);
        Assert.Contains("restore purchases", play.Log());
        // Escape closes the help panel back to home.
        Assert.Contains("HomePanel/startButton [button, can press]", play.Do("key Escape"));
    }

    [Fact]
    public void SoundOffSilencesAndIsKept()
    {
        var play = new Play();
        play.Do("click HomePanel/soundToggle", "click HomePanel/startButton");
        play.Do(Play.Win);
        // With sound toggled off, a whole level and win log no sound at all.
        Assert.DoesNotContain("sound ", play.Log());
        play = new Play(wipe: false);
        // A restart that keeps prefs shows the toggle still off.
        Assert.Contains("HomePanel/soundToggle [toggle off, can press]", play.Do());
    }

    [Fact]
    public void RemoveAdsStaysUnpaidUntilTheStoreSaysBought()
    {
        var play = new Play();
        Assert.True(Play.CanPress("HomePanel/removeadButton"));
        play.Do("click HomePanel/removeadButton");
        // Before the store reports the item bought, a click only logs "not paid" and the button
        // stays pressable.
        Assert.Contains("not paid", play.Log());
        Assert.True(Play.CanPress("HomePanel/removeadButton"));
        Assert.False(GameData.Instance.GetIAP(GameData.REMOVE_AD_ID));
        UM_InAppPurchaseManager.Client.SetPurchased(GameData.REMOVE_AD_ID, true);
        // Once the store client reports the purchase, a click records it in GameData and disables
        // the button.
        play.Do("click HomePanel/removeadButton");
        Assert.False(Play.CanPress("HomePanel/removeadButton"));
        Assert.True(GameData.Instance.GetIAP(GameData.REMOVE_AD_ID));
        // After a restart with kept prefs and the store reporting the purchase, starting a level
        // logs no banner and no ad loading.
        play = new Play(wipe: false, bought: true);
        play.Do("click HomePanel/startButton");
        string log = play.Log();
        Assert.DoesNotContain("ad banner", log);
        Assert.DoesNotContain("ads ready", log);
        Assert.False(Play.CanPress("HomePanel/removeadButton"));
    }

    [Fact]
    public void TheLeaderboardConnectsOnceAndShowsTheBestScore()
    {
        var play = new Play();
        play.Log();
        play.Do("click HomePanel/leaderboardButton");
        string log = play.Log();
        Assert.Contains("game service connected", log);
        // The first click connects, submits the best score of 0 to lb_connect and shows that
        // board.
        Assert.Contains("score 0 submitted to lb_connect", log);
        Assert.Contains("leaderboard lb_connect shown", log);
        play.Do("click HomePanel/leaderboardButton");
        log = play.Log();
        // The second click shows the board again without a new connect.
        Assert.DoesNotContain("connected", log);
        Assert.Contains("leaderboard lb_connect shown", log);
    }

    [Fact]
    public void EscapeAtHomeAsksBeforeQuitting()
    {
        var play = new Play();
        string screen = play.Do("key Escape");
        Assert.Contains("ExitPanel/text: Do you want to quit?", screen);
        // While the quit dialog is open, home buttons under it can't be pressed.
        Assert.Contains("HomePanel/startButton [button, can't press]", screen);
        screen = play.Do("click ExitPanel/noButton");
        Assert.DoesNotContain("ExitPanel", screen);
        Assert.Contains("HomePanel/startButton [button, can press]", screen);
        // The home board stays inert after No.
        screen = play.Do(Play.Win);
        Assert.Contains(Board1, screen);
        Assert.DoesNotContain("WonPanel", screen);
        play.Do("key Escape", "click ExitPanel/yesButton");
        // Yes on the exit dialog sets the host's quit flag.
        Assert.True(play.host.quit);
    }

    [Fact]
    public void ShareSendsTheLocalisedTextWithTheStoreLink()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Do(Play.Win);
        play.Log();
        play.Do("click WonPanel/shareButton");
        // The shared text is the localised share message followed by the store link.
        Assert.Contains("share \"Share\": I am playing this pipe puzzle. Can you beat my score? https://play.store.example/", play.Log());
    }

    [Fact]
    public void MoreGamesOpensTheStorePage()
    {
        var play = new Play(platform: RuntimePlatform.IPhonePlayer);
        play.Do("click HomePanel/startButton");
        play.Do(Play.Win);
        play.Log();
        play.Do("click WonPanel/moreButton");
        // On the iPhone platform, More opens the developer's store page through OpenURL.
        Assert.Contains("OpenURL https://apps.store.example/developer/", play.Log());
    }

    [Fact]
    public void TextsComeFromTheDeviceLanguage()
    {
        // The German UI culture makes the help text come out in German.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            string screen = new Play().Do("click HomePanel/helpButton");
            Assert.Contains("HelpPanel/help1Text: Schiebe die Teile", screen);
        }
        finally
        {
            // The culture is reset even on failure, so later tests don't inherit German.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        }
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Do(Play.Win);
        play.Do("click WonPanel/playButton");
        // The restart keeps prefs: the best score stays 115, and start resumes at level 2, which
        // Next had made current.
        play = new Play(wipe: false);
        Assert.Contains("HomePanel/bestscoreText: Best score: 115", play.Do());
        Assert.Contains("GamePanel/levelText: LEVEL 2", play.Do("click HomePanel/startButton"));
        string screen = play.Do("click GamePanel/pauseButton", "click PausePanel/homeButton", "click HomePanel/levelButton");
        Assert.Contains("LevelPanel/panel/levelButton(Clone)/star3 [image star]", screen);
        // Completing level 1 unlocks level 2's button, while level 3 stays locked.
        Assert.True(Play.CanPress("LevelPanel/panel/levelButton(Clone)#2"));
        Assert.False(Play.CanPress("LevelPanel/panel/levelButton(Clone)#3"));
    }

    [Fact]
    public void TheBannerShowsOnPlayHelpAndPickerAndHidesAtHome()
    {
        var play = new Play();
        play.Log();
        play.Do("click HomePanel/helpButton");
        // The banner shows on help, hides back at home, and shows again on the level picker.
        Assert.Contains("ad banner shown", play.Log());
        play.Do("click HelpPanel/closeButton");
        Assert.Contains("ad banner hidden", play.Log());
        play.Do("click HomePanel/levelButton");
        Assert.Contains("ad banner shown", play.Log());
    }

    [Fact]
    public void HomeFromTheWinLoseAndPausePanels()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Do(Play.Win);
        string screen = play.Do("click WonPanel/homeButton");
        Assert.Contains("HomePanel/startButton [button, can press]", screen);
        Assert.DoesNotContain("WonPanel", screen);
        Assert.DoesNotContain("GamePanel", screen);
        // Back at home, the GamePanel is gone but the board is still drawn.
        Assert.Contains("board (", screen);
        play.Do("click HomePanel/startButton");
        play.Do(Play.Lose);
        // From the lost screen, Escape goes home.
        Assert.Contains("HomePanel/startButton [button, can press]", play.Do("key Escape"));
        play.Do("click HomePanel/startButton", "click GamePanel/pauseButton");
        screen = play.Do("click PausePanel/homeButton");
        Assert.Contains("HomePanel/startButton [button, can press]", screen);
        // Going home from pause shows level 1's start row again.
        Assert.Contains(Board1, screen);
    }

    [Fact]
    public void TheFpsCounterShowsTheFrameRateInColour()
    {
        var play = new Play();
        Assert.Equal("60.00 FPS", Play.Get<Text>("FPSCounter/FPSText").text);
        // Before any frame passes, the counter reads 60.00 in black.
        Assert.Equal(Color.black, Play.Get<Text>("FPSCounter/FPSText").color);
        for (int frame = 0; frame < 4; frame++)
            PlayerLoop.Frame(0.2f);
        // Four frames of 0.2 s each take 0.8 s, which is 5 frames per second, shown in red.
        Assert.Equal("5.00 FPS", Play.Get<Text>("FPSCounter/FPSText").text);
        Assert.Equal(Color.red, Play.Get<Text>("FPSCounter/FPSText").color);
        // The exit dialog stops time, which reads 0.
        Assert.Contains("FPSCounter/FPSText: 0.00 FPS", play.Do("key Escape"));
    }
}

/// <summary>The move limit of a level as MapDecoder reads it.</summary>
class MapDecoderOf : MapDecoder
{
    /// <summary>
    /// The constructor loads the level's data, so maxMoves can be read straight after new.
    /// </summary>
    public MapDecoderOf(int level) { LoadLevelFromResources(level); }
}

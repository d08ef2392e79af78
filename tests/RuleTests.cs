/*
 * Tests game rules by driving the whole scene through Play's input lines and reading its screen
 * dump and log. Each test builds a new Play, which restarts the game and by default wipes the
 * saved progress. The tests cover the level picker's paging, locks, blanks and taps during its
 * slide-in, ad timing by pause and by game end, and text lookup for an unlisted language.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the game rests on: the level picker's pages and locks, the ad counts, the language fallback.</summary>
public class RuleTests
{
    /// <summary>
    /// The first clone has no suffix, and "#n" picks the nth button on the page.
    /// </summary>
    const string Button = "LevelPanel/panel/levelButton(Clone)";

    [Fact]
    public void ThePickerPagesStopAtTheEndsAndBlankNumbersPastTheLast()
    {
        var play = new Play();
        play.Do("click HomePanel/levelButton", "click LevelPanel/prevButton");
        Assert.Contains(Button + "#2/levelText: 2", play.Do());
        // Pages hold 12 numbers. Five clicks move from 1 to 61, and the sixth leaves the page
        // unchanged. #6 shows 66, and #7 would be 67, so it is blank.
        string screen = play.Do(Enumerable.Repeat("click LevelPanel/nextButton", 6).ToArray());
        Assert.Contains(Button + "/levelText: 61", screen);
        Assert.Contains(Button + "#6/levelText: 66", screen);
        Assert.Contains(Button + "#7 [button, can't press]", screen);
        Assert.Equal("", Play.Get<Text>(Button + "#7/levelText").text);
        Assert.Equal("blank", Play.Get<Image>(Button + "#7").sprite.name);
        // With wiped progress, level 61 is locked.
        Assert.Contains(Button + "/locker [image]", screen);
        screen = play.Do("click LevelPanel/prevButton");
        Assert.Contains(Button + "/levelText: 49", screen);
        Assert.Contains("HomePanel/startButton [button, can press]", play.Do("key Escape"));
    }

    [Fact]
    public void ThePickerTakesNoTapWhileItSlidesIn()
    {
        var play = new Play();
        Play.Get<Button>("HomePanel/levelButton").OnPointerClick(null);
        play.host.Run(0.1f);
        // The close tap comes 0.1 s after the open tap, while the picker is still sliding in. The
        // next two seconds show the tap was ignored.
        Play.Get<Button>("LevelPanel/closeButton").OnPointerClick(null);
        play.host.Run(2f);
        string screen = play.Do();
        Assert.DoesNotContain("HomePanel", screen);
        Assert.Contains("LevelPanel/closeButton [button, can press]", screen);
        // Next followed by prev returns to the first page, which shows the picker still works.
        Assert.Contains(Button + "#3/levelText: 3", play.Do("click LevelPanel/nextButton", "click LevelPanel/prevButton"));
        Assert.Contains("HomePanel/startButton [button, can press]", play.Do("click LevelPanel/closeButton"));
    }

    [Fact]
    public void ThePickerOpensFromTheLosePanelWithTheNextLevelReached()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        play.Do(Play.Win);
        play.Do("click WonPanel/homeButton", "click HomePanel/startButton");
        play.Do(Play.Lose);
        string screen = play.Do("click LostPanel/levelButton");
        // The first button shows the score kept from the level 1 win, and level 2, which the loss
        // was played on, is open.
        Assert.Contains(Button + "/scoreText: 115", screen);
        Assert.True(Play.CanPress(Button + "#2"));
        Assert.False(Play.CanPress(Button + "#3"));
        Assert.Contains("HomePanel/startButton [button, can press]", play.Do("click LevelPanel/closeButton"));
    }

    [Fact]
    public void AnInterstitialShowsOnEveryFourthPause()
    {
        var play = new Play();
        play.Do("click HomePanel/startButton");
        for (int pause = 1; pause <= 8; pause++)
        {
            play.Log();
            // Log is cleared before each pause, so only that pause's output is checked. Ads should
            // appear at pauses 4 and 8.
            play.Do("click GamePanel/pauseButton", "click PausePanel/resumeButton");
            Assert.Equal(pause % 4 == 0, play.Log().Contains("interstitial shown"));
        }
    }

    [Fact]
    public void AnInterstitialShowsOnEveryThirdWinOrLoss()
    {
        var play = new Play();
        for (int end = 1; end <= 3; end++)
        {
            play.Do("click HomePanel/startButton");
            play.Log();
            // The game ends are win, loss and win, and only the third shows an ad.
            play.Do(end == 2 ? Play.Lose : Play.Win);
            Assert.Equal(end == 3, play.Log().Contains("interstitial shown"));
            play.Do("key Escape");
        }
    }

    [Fact]
    public void AnUnlistedLanguageFallsBackToEnglishAndAMissingKeyShowsItsName()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("el-GR");
        try
        {
            Assert.Contains("HomePanel/bestscoreText: Best score: 0", new Play().Do());
            Assert.Equal("[no_such_key]", Localization.Instance.GetText("no_such_key"));
        }
        finally
        {
            // The culture is reset even if the assertion fails, so it cannot leak into later
            // tests.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        }
    }
}

/*
 * Drives the game through a test harness from a clean save and checks the start-up path: data
 * tables loaded, first-login state, and balances persisted across a quit and restart. It also
 * checks the screenshot coroutine, the Escape and R dialogs, and the daily bonus. Every test
 * begins with Harness.Start or StartClaimed. A restart reuses the directory returned by the first
 * start, so saved state carries over. Harness.NoErrors closes most tests.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Path prefixes of the instantiated dialog clones, joined with a child name to build tap
    /// targets such as "dialogDailyBonus(Clone)/day1".
    /// </summary>
    const string Exit = "dialogExit(Clone)/", Rate = "dialogRate(Clone)/", Bonus = "dialogDailyBonus(Clone)/";

    // Starts on a save whose last daily bonus (count 0-based) was claimed daysAgo days before now.
    static string StartClaimed(int count, int daysAgo)
    {
        string dir = Harness.Reset();
        PlayerPrefs.SetInt("BonusCount", count);
        // BonusTime holds Unix seconds as a string; 86400L keeps the product a long, so daysAgo 2
        // stores now minus 172800.
        PlayerPrefs.SetString("BonusTime", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - daysAgo * 86400L).ToString());
        // Prefs are written after Reset and before Start, so the game reads them as its initial
        // save.
        PlayerPrefs.Save();
        return Harness.Start(dir);
    }

    /// <summary>
    /// True when the harness finds a live object of type T, which is how the tests tell whether a
    /// dialog is showing.
    /// </summary>
    static bool Open<T>() where T : UnityEngine.Object
    {
        return Harness.Find<T>() != null;
    }

    [Fact]
    public void TheStartReachesTheMainMenuWithTheTablesAndProgressLoaded()
    {
        string dir = Harness.Start();
        Assert.True(Settings.isReadedData);
        Assert.Equal(30, AttributionInfo.normalModelData.Count);
        Assert.True(Settings.isFirstLogIn);
        string name = Settings.playerName;
        Settings.addDollarCnt(25);
        // Quitting persists the state that the second Start in the same directory reads back.
        Harness.Run("wait 1", "quit");
        Harness.NoErrors();

        Harness.Start(dir);
        Assert.False(Settings.isFirstLogIn);
        Assert.Equal(name, Settings.playerName);
        Harness.Run("wait 1");
        Assert.Equal(Settings.getDollarCnt().ToString(), GameObject.Find("UpPanel/dollarLabel").GetComponent<UILabel>().text);
        // The 525 includes the 25 added before the quit, so the balance survived the restart.
        Assert.Equal(525, Settings.getDollarCnt());
        Harness.NoErrors();
    }

    [Fact]
    public void AScreenshotIsWrittenToAFileAndItsTextureReleased()
    {
        Harness.Start();
        Platform platform = Harness.Find<Platform>();
        string path = null;
        // The callback receives the written file's path; the coroutine needs the following two
        // frames to finish.
        platform.StartCoroutine(platform.TakeScreenshot(null, p => path = p));
        Engine.Frames(2);
        Assert.True(System.IO.File.Exists(path));
        Assert.Single(Engine.Textures);
        // Exactly one texture was made, and it compares equal to null, meaning it was destroyed
        // after the file was written.
        Assert.True(Engine.Textures[0] == null);
        Harness.NoErrors();
    }

    [Fact]
    public void TodaysBonusIsPaidOnceAndNotAgainTheSameDay()
    {
        string dir = Harness.Start();
        Assert.True(Open<DialogDailyBonus>());
        // A fresh save shows the bonus dialog at start, and day 1 pays 100.
        Harness.Run("tap " + Bonus + "day1");
        Assert.False(Open<DialogDailyBonus>());
        Assert.Equal(100, DoodlePref.Instance.GetUserCoins());

        Harness.Run("key D");
        Assert.True(Open<DialogDailyBonus>());
        Harness.Run("tap " + Bonus + "day1", "quit");
        // A second claim on the same day leaves the coins at 100.
        Assert.Equal(100, DoodlePref.Instance.GetUserCoins());

        Harness.Start(dir);
        Harness.Run("wait 1");
        Assert.False(Open<DialogDailyBonus>());
        Assert.Equal(100, DoodlePref.Instance.GetUserCoins());
        Harness.NoErrors();
    }

    [Fact]
    public void EscapeOpensTheExitDialog()
    {
        string dir = Harness.Start();
        // The bonus dialog shown at start is closed first so Escape reaches the main menu.
        Harness.Run("tap " + Bonus + "buttonClose", "key Escape");
        Assert.True(Open<DialogExit>());
        Harness.Run("tap " + Exit + "buttonCancel");
        Assert.False(Open<DialogExit>());

        Harness.Run("key Escape", "tap " + Exit + "buttonMoreGame");
        Assert.Contains("internalMoreGames", AndroidActivity.Calls);
        Assert.False(Open<DialogExit>());

        Harness.Run("key Escape", "tap " + Exit + "buttonExit");
        Assert.True(Engine.HasQuit);
        Harness.NoErrors();
        // Restarting after the exit button still counts as a returning login.
        Harness.Start(dir);
        Assert.False(Settings.isFirstLogIn);
    }

    [Fact]
    public void RKeyOpensTheRateDialog()
    {
        Harness.Start();
        Harness.Run("tap " + Bonus + "buttonClose", "key R");
        Assert.True(Open<DialogRate>());
        Harness.Run("tap " + Rate + "buttonCancel");
        Assert.False(Open<DialogRate>());
        // Cancel must not request a rating.
        Assert.DoesNotContain("internalRating", AndroidActivity.Calls);

        Harness.Run("key R", "tap " + Rate + "buttonRate");
        Assert.False(Open<DialogRate>());
        Assert.Contains("internalRating", AndroidActivity.Calls);
        Harness.NoErrors();
    }

    [Fact]
    public void TheBonusGoesOnADayAfterTheLastClaimAndWrapsAfterTheSeventh()
    {
        // Claimed day 3 yesterday: day 4 is lit and pays; tapping a past day only closes.
        StartClaimed(2, 1);
        Assert.True(GameObject.Find(Bonus + "day4/light") != null);
        Assert.Null(GameObject.Find(Bonus + "day3/light"));
        Harness.Run("tap " + Bonus + "day3");
        Assert.False(Open<DialogDailyBonus>());
        Harness.Run("key D", "tap " + Bonus + "day4");
        // Day 4 pays 175 from a fresh balance of zero.
        Assert.Equal(175, DoodlePref.Instance.GetUserCoins());
        Assert.Equal(3, PlayerPrefs.GetInt("BonusCount"));

        // Claimed day 7 two days ago: the week starts again at day 1.
        StartClaimed(6, 2);
        Harness.Run("tap " + Bonus + "day1");
        Assert.Equal(100, DoodlePref.Instance.GetUserCoins());
        // After day 7 the count goes on to 7 instead of returning to 0, while the dialog offers
        // day 1 again.
        Assert.Equal(7, PlayerPrefs.GetInt("BonusCount"));

        // Claimed today: no dialog at the start, and one opened by D pays nothing.
        StartClaimed(3, 0);
        Harness.Run("wait 1");
        Assert.False(Open<DialogDailyBonus>());
        Harness.Run("key D", "tap " + Bonus + "day5");
        // Zero coins and an unchanged count show that the tap paid nothing.
        Assert.Equal(0, DoodlePref.Instance.GetUserCoins());
        Assert.Equal(3, PlayerPrefs.GetInt("BonusCount"));
        Harness.NoErrors();
    }
}

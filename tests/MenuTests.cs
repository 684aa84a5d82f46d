/*
 * Drives the menu scene with scripted taps, drags, waits and quits, then checks the screen kind,
 * panel positions, label texts and saved Settings. Returning builds a player past the first
 * tutorial step: it writes PlayerPrefs between two starts of the same save directory, then closes
 * the daily bonus panel so later taps reach the menu. Panels count as shown at local y 0 and as
 * parked at y 800. Most flows end in Harness.NoErrors, so any logged error fails the test even
 * when every assert passed.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    // A player past the first tutorial step (whose Play goes straight into the game), back on the
    // main menu with the daily bonus panel closed; upgradeStep is the upgrade tutorial's step.
    static string Returning(int upgradeStep = 0)
    {
        // A first start and quit give the directory a save. The tutorial keys are then written
        // into PlayerPrefs and saved, so the second start reads them.
        string dir = Harness.Start();
        Harness.Run("wait 1", "quit");
        PlayerPrefs.SetInt("TutorStep", 1);
        PlayerPrefs.SetInt("UpgradeTutorStep", upgradeStep);
        PlayerPrefs.Save();
        Harness.Start(dir);
        // After the second start the daily bonus panel lies over the menu; its back button clears
        // it.
        Harness.Run("tap DailyPanel/backButton");
        return dir;
    }

    static string Text(string path)
    {
        // GameObject.Find returns null for a missing path, so these helpers throw instead of
        // failing an assert.
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    static float Y(string path)
    {
        return GameObject.Find(path).transform.localPosition.y;
    }

    static ScreenKind Screen()
    {
        return GameState.Instance.getScreenKind();
    }

    static float Fill(UIProcessManager bars)
    {
        // Only the first bar of the group, the jump bar, is read.
        return bars.jumpBlueBar.fillAmount;
    }

    [Fact]
    public void MainMenuTurnsOpensSettingsCallsMoreGamesAndPlayFadesToTheRiders()
    {
        Returning();
        // A 100 pixel drag to the left turns the menu camera to 11.25 degrees around y, compared
        // to three decimals.
        Harness.Run("drag touchBg -100 0");
        Assert.Equal(11.25f, Camera.main.transform.localEulerAngles.y, 3);

        Harness.Run("tap MoreGames");
        // MoreGames is passed on to the Android side; AndroidActivity.Calls records each call by
        // name.
        Assert.Contains("internalMoreGames", AndroidActivity.Calls);

        Harness.Run("tap Settings");
        Assert.Equal(ScreenKind.SettingScreen, Screen());
        // The settings panel slides in to y 0 and its back button parks it again at 800.
        Assert.Equal(0, Y("SettingPanel"));
        Harness.Run("tap SettingPanel/backButton");
        Assert.Equal(800, Y("SettingPanel"));

        // Play fades for about 1 s. The menu then sits parked at 800, the rider screen is at 0 and
        // the first rider is Jack.
        Harness.Run("tap Play", "wait 1");
        Assert.Equal(ScreenKind.RoleSelctScreen, Screen());
        Assert.Equal(800, Y("MainMenu"));
        Assert.Equal(0, Y("Riders"));
        Assert.Equal("Jack", Text("Riders/LeftPart/PlayerData/nameLabel"));
        Harness.NoErrors();
    }

    [Fact]
    public void SettingsSwitchesFlipAndAreKeptAndTheTabsSwapThePages()
    {
        string dir = Harness.Start();
        // Each tap turns one switch off. The notification switch is also reported to Android as
        // "setNotificationStatus False".
        Harness.Run("tap Settings", "tap SettingPanel/musicButton", "tap SettingPanel/soundButton", "tap SettingPanel/notificationButton");
        Assert.False(Settings.isMusicOpen);
        Assert.False(Settings.isSoundOpen);
        Assert.False(Settings.isNotificationOpen);
        Assert.Contains("setNotificationStatus False", AndroidActivity.Calls);

        // The tabs slide Pages by a full 800 width in about 0.5 s: the staff list sits at -800 and
        // the options at 0.
        Harness.Run("tap SettingPanel/staffListLabel", "wait 0.5");
        Assert.Equal(-800, GameObject.Find("SettingPanel/Pages").transform.localPosition.x);
        Harness.Run("tap SettingPanel/optionLabel", "wait 0.5");
        Assert.Equal(0, GameObject.Find("SettingPanel/Pages").transform.localPosition.x);

        // Music goes back on before the quit, so after the restart the values come from the save.
        // A button x scale of -1 marks off and 1 marks on.
        Harness.Run("tap SettingPanel/musicButton", "quit");
        Harness.Start(dir);
        Harness.Run("wait 0.1");
        Assert.True(Settings.isMusicOpen);
        Assert.False(Settings.isSoundOpen);
        Assert.False(Settings.isNotificationOpen);
        Assert.Equal(-1, GameObject.Find("SettingPanel/soundButton").transform.localScale.x);
        Assert.Equal(1, GameObject.Find("SettingPanel/musicButton").transform.localScale.x);
        Harness.NoErrors();
    }

    [Fact]
    public void RiderSelectBrowsesBuysEquipsAndGoesOn()
    {
        Returning();
        // The right arrow moves to the next rider, and the data bars animate toward its values for
        // about 0.5 s while isActing is true.
        Harness.Run("tap Play", "wait 1", "tap Riders/rightButton");
        UIProcessManager bars = Harness.Find<UIRoleScreenManager>().playerData;
        Assert.True(bars.isActing());
        Harness.Run("wait 0.5");
        Assert.Equal("Leo", Text("Riders/LeftPart/PlayerData/nameLabel"));
        // Leo's jump bar ends at 43/55 of full, and his price reads 1000.
        Assert.Equal(43f / 55, Fill(bars), 3);
        Assert.Equal("1000", Text("Riders/priceLabel"));

        // Too few dollars: the dollar page of the shop, nothing charged.
        Harness.Run("tap Riders/buyButton");
        Assert.Equal(ScreenKind.ShopScreen, Screen());
        Assert.Equal("5,000", Text("ShopPanel/Pack1/count"));
        // The starting 500 dollars are left as they were.
        Assert.Equal(500, Settings.getDollarCnt());
        Harness.Run("tap Back", "wait 1");
        Assert.Equal(ScreenKind.RoleSelctScreen, Screen());

        // With 1500 dollars the buy charges 1000 and leaves 500. The label turns to EQUIP; the
        // next button then equips index 1 and the label reads NEXT.
        Settings.addDollarCnt(1000);
        Harness.Run("tap Riders/buyButton");
        Assert.Equal(500, Settings.getDollarCnt());
        Assert.True(Settings.isPlayerBought(1));
        Assert.Equal("EQUIP", Text("Riders/equipLabel"));
        Harness.Run("tap Riders/nextButton");
        Assert.Equal(1, Settings.curUsingPlayerIndex);
        Assert.Equal("NEXT", Text("Riders/equipLabel"));

        // Kai costs 80 gold: the gold page, nothing charged.
        Harness.Run("tap Riders/rightButton", "wait 0.5", "tap Riders/rightButton", "wait 0.5", "tap Riders/buyButton");
        // Two more steps right from Leo reach Kai. The shop opens on the gold page, whose Pack1
        // count differs from the dollar page's 5,000, and the 50 starting gold stay.
        Assert.Equal("Kai", Text("Riders/LeftPart/PlayerData/nameLabel"));
        Assert.Equal(ScreenKind.ShopScreen, Screen());
        Assert.NotEqual("5,000", Text("ShopPanel/Pack1/count"));
        Assert.Equal(50, Settings.getCointCnt());
        Harness.Run("tap Back", "wait 1");

        // The trick screen opens from riders and its back button returns. Next goes on to boards,
        // which slide in to y 0 after 1.5 s.
        Harness.Run("tap Riders/actionButton", "wait 0.5");
        Assert.Equal(ScreenKind.ActionSelectScreen, Screen());
        Harness.Run("tap Tricks/backButton", "wait 0.5", "tap Riders/nextButton", "wait 1.5");
        Assert.Equal(ScreenKind.BoardSelctScreen, Screen());
        Assert.Equal(0, Y("Boards"));
        Harness.NoErrors();
    }

    [Fact]
    public void BoardSelectBrowsesBuysUpgradesEquipsAndGoesOnToTheMap()
    {
        Returning();
        Harness.Run("tap Play", "wait 1", "tap Riders/nextButton", "wait 1.5");
        UIProcessManager bars = Harness.Find<UIBoardScreenManager>().boardShowManager.boardData;
        // Board 1's bar starts at 35/70.
        Assert.Equal(35f / 70, Fill(bars), 3);
        // The label is compared exactly, so "LV 1" here and "LV2" after the upgrade both fix the
        // spacing.
        Assert.Equal("LV 1", Text("Boards/curBoardLevelLabel"));

        // Board 2 costs 800 dollars: the dollar page, nothing charged.
        Harness.Run("tap Boards/rightArrow", "wait 0.5");
        // Board 2's bar is 38/70.
        Assert.Equal(38f / 70, Fill(bars), 3);
        Harness.Run("tap Boards/buyButton");
        Assert.Equal(ScreenKind.ShopScreen, Screen());
        Assert.Equal(500, Settings.getDollarCnt());
        Harness.Run("tap Back", "wait 1.5");

        // Back on the equipped board 1: to level 2 for 300 dollars, the bars rise to it.
        Harness.Run("tap Boards/buyButton");
        Assert.Equal(0, Y("Boards/Upgrade"));
        Assert.Equal("300", Text("Boards/upgradePrice"));
        Harness.Run("tap Boards/Upgrade/upgradeButton");
        // 500 - 300 = 200 dollars left, and boardLevels[0] becomes 2. The bars animate and reach
        // 37/70 after 0.5 s.
        Assert.Equal(200, Settings.getDollarCnt());
        Assert.Equal(2, Settings.boardLevels[0]);
        Assert.True(bars.isActing());
        Harness.Run("wait 0.5");
        Assert.Equal(37f / 70, Fill(bars), 3);
        Assert.Equal("LV2", Text("Boards/curBoardLevelLabel"));
        // Tapping the back background closes the overlay to 800.
        Harness.Run("tap Boards/Upgrade/backBg");
        Assert.Equal(800, Y("Boards/Upgrade"));

        // Board 5 for 60 gold, then equipped.
        Settings.addCoinCnt(100);
        // Four right arrows from index 0 reach board 5, index 4. The gold goes 50 + 100 = 150 and
        // the buy costs 60, leaving 90.
        for (int i = 0; i < 4; i++) Harness.Run("tap Boards/rightArrow", "wait 0.5");
        Harness.Run("tap Boards/buyButton");
        Assert.Equal(90, Settings.getCointCnt());
        Assert.Equal("EQUIP", Text("Boards/equipLabel"));
        Harness.Run("tap Boards/nextButton");
        Assert.Equal(4, Settings.curUsingBoardIndex);
        // Equipping index 4 sets model index 1, so board index and model index are kept apart.
        Assert.Equal(1, Settings.curUsingBoardModelIndex);

        Harness.Run("tap Boards/nextButton", "wait 1.5");
        Assert.Equal(ScreenKind.LevelSelectScreen, Screen());
        Assert.Equal(0, Y("LevelMap"));
        Harness.NoErrors();
    }

    [Fact]
    public void TrickScreenFollowsTheCentredTrickBuysUpgradesAndPlaysThePreview()
    {
        Returning();
        Harness.Run("tap Play", "wait 1", "tap Riders/actionButton", "wait 0.5");
        // The trick screen opens centred on the second of 18 tricks. A drag of -210 moves the
        // centre one trick on, to the third.
        Assert.Equal("2/18", Text("Tricks/actionIndexLabel"));
        Harness.Run("drag Tricks/ScrollView -210 0", "wait 0.5");
        Assert.Equal("3/18", Text("Tricks/actionIndexLabel"));
        Harness.Run("tap action 0", "tap action 2", "wait 0.5");
        // The label is 1-based, so "3/18" is trick index 2. Its foot mark is lit and the one at
        // index 1 is not. It costs 500.
        Assert.Equal("3/18", Text("Tricks/actionIndexLabel"));
        Assert.True(GameObject.Find("actionFoot 2/on").GetComponent<UISprite>().enabled);
        Assert.False(GameObject.Find("actionFoot 1/on").GetComponent<UISprite>().enabled);
        Assert.Equal("500", Text("Tricks/buyPriceLabel"));

        Harness.Run("tap Tricks/buyButton");
        // 500 - 500 leaves 0 dollars, and the trick is owned at level 1.
        Assert.Equal(0, Settings.getDollarCnt());
        Assert.Equal(1, Settings.getActionLevel(2));

        Settings.addDollarCnt(300);
        // With 300 added, the upgrade overlay shows 300. Buying brings the trick to level 2,
        // spends to 0, and the price for the next level becomes 600.
        Harness.Run("tap Tricks/upGradeButton");
        Assert.Equal(0, Y("TrickUpgrade"));
        Assert.Equal("300", Text("TrickUpgrade/priceLabel"));
        Harness.Run("tap TrickUpgrade/buyButton");
        Assert.Equal(0, Settings.getDollarCnt());
        Assert.Equal(2, Settings.getActionLevel(2));
        Assert.Equal("600", Text("TrickUpgrade/priceLabel"));
        Harness.Run("tap TrickUpgrade/backButton");
        Assert.Equal(800, Y("TrickUpgrade"));
        // Back parks the overlay at 800, and the screen's level label reads "LV.2".
        Assert.Equal("LV.2", Text("Tricks/CurLevel/levelLabel"));

        // The preview holds the trick until play, plays it once, then offers play again.
        ActionScreem3DActionShowManager preview = Harness.Find<ActionScreem3DActionShowManager>();
        Animation rider = GameObject.Find("TrickPreview/roleParent/Rider0(Clone)").GetComponent<Animation>();
        // The clip is found through the trick's kind, so the name follows whatever kind index 2
        // maps to.
        string clip = ABCtrlUtil.ActionNames[(int)ABCtrlUtil.getActionKind(2)];
        Assert.True(preview.playRender.enabled);
        Harness.Run("tap TrickPreview/playButton", "wait 0.5");
        Assert.False(preview.playRender.enabled);
        Assert.True(rider.IsPlaying(clip));
        // A time above zero shows the clip has advanced, not just been queued.
        Assert.True(rider[clip].time > 0);
        Harness.Run("wait 1");
        // After 1 s more the single play has ended and the play mark is back.
        Assert.True(preview.playRender.enabled);
        Harness.NoErrors();
    }

    [Fact]
    public void TheTutorialPointsAtPlayGoesOnIntoTheGameAndTheStepIsKept()
    {
        // On a fresh save, step 0 shows after 0.5 s: the hand shares Play's parent and the circle
        // is on.
        string dir = Harness.Start();
        Harness.Run("wait 0.5");
        TutorManager tutor = TutorManager.Instance;
        Transform play = GameObject.Find("MainMenu/Play").transform;
        Assert.True(tutor.isCurTutorStepShowing(0));
        Assert.Equal(play.parent, tutor.handTransform.parent);
        Assert.True(tutor.circle.enabled);

        Harness.Run("tap Play");
        // Play in step 0 moves the step to 1 and goes to loading with jumpScreenKind 1, not to the
        // rider screen.
        Assert.Equal(1, Settings.curTutorStep);
        Assert.Equal(1, UILoadingScreenManager.jumpScreenKind);
        Assert.NotEqual("MainScreen", Application.loadedLevelName);
        Harness.Run("quit");

        Harness.Start(dir);
        Harness.Run("wait 0.5");
        // After the restart step 1 was kept, and nothing is shown.
        Assert.Equal(1, TutorManager.Instance.curStep);
        Assert.False(TutorManager.Instance.IsShowingTutor());
        Harness.NoErrors();
    }

    [Fact]
    public void TheUpgradeTutorialLeadsThroughTheBoardUpgradeToTheMap()
    {
        Returning(2);
        TutorManager tutor = TutorManager.Instance;
        Harness.Run("tap Play", "wait 1", "tap Riders/nextButton", "wait 1.5");
        // Returning(2) starts the upgrade tutorial at step 2, which the board screen shows,
        // pointing at the buy button.
        Assert.True(tutor.isCurUpgradeTutorStepShowing(2));
        Assert.Equal(GameObject.Find("Boards/buyButton").transform.parent, tutor.handTransform.parent);

        Harness.Run("tap Boards/buyButton");
        Assert.True(tutor.isCurUpgradeTutorStepShowing(3));
        Assert.Equal(GameObject.Find("Boards/Upgrade/upgradeButton").transform.parent, tutor.handTransform.parent);
        // While step 3 shows, the back background does nothing and the overlay stays at y 0.
        Harness.Run("tap Boards/Upgrade/backBg");
        Assert.Equal(0, Y("Boards/Upgrade"));

        // Upgrading moves to step 4. Only then does the back background close the overlay, moving
        // on to step 5.
        Harness.Run("tap Boards/Upgrade/upgradeButton", "wait 0.5");
        Assert.True(tutor.isCurUpgradeTutorStepShowing(4));
        Harness.Run("tap Boards/Upgrade/backBg");
        Assert.True(tutor.isCurUpgradeTutorStepShowing(5));
        Assert.Equal(800, Y("Boards/Upgrade"));

        Harness.Run("tap Boards/nextButton", "wait 1.5");
        // Next leads to the map, where step 6 points at Chapter1.
        Assert.True(tutor.isCurUpgradeTutorStepShowing(6));
        Assert.Equal(GameObject.Find("LevelMap/Chapter1").transform.parent, tutor.handTransform.parent);

        // Start ends the tutorial (kept in the save) and loads the stage once the frame is over.
        Harness.Run("tap LevelMap/Chapter1", "wait 0.5");
        Assert.True(tutor.isCurUpgradeTutorStepShowing(7));
        Harness.Run("tap StartGame", "wait 1", "quit");
        // Step 8 is read back from PlayerPrefs after the quit, so it was saved.
        Assert.Equal(8, PlayerPrefs.GetInt("UpgradeTutorStep"));
        Harness.NoErrors();
    }

    [Fact]
    public void ChoosingWaitsForTheBarsAndTheListAndRefusesWhatCannotBePaid()
    {
        Returning();
        // A second browse while the bars still rise is ignored.
        Harness.Run("tap Play", "wait 1", "tap Riders/rightButton", "tap Riders/rightButton", "wait 0.5");
        // Only the first tap moved on, so the name is Leo, not the rider after him.
        Assert.Equal("Leo", Text("Riders/LeftPart/PlayerData/nameLabel"));

        // While the list is held the buttons wait; trick 7 (1200 dollars) opens the dollar page.
        Harness.Run("tap Riders/actionButton", "wait 0.5", "tap action 6", "wait 0.5");
        // While the list is pressed the buy tap is dropped and the screen stays. After the release
        // the same tap opens the 5,000 dollar page, leaving 500 dollars and the trick at level 0.
        Harness.Run("press Tricks/ScrollView", "tap Tricks/buyButton", "release Tricks/ScrollView");
        Assert.Equal(ScreenKind.ActionSelectScreen, Screen());
        Harness.Run("tap Tricks/buyButton");
        Assert.Equal(ScreenKind.ShopScreen, Screen());
        Assert.Equal("5,000", Text("ShopPanel/Pack1/count"));
        Assert.Equal(500, Settings.getDollarCnt());
        Assert.Equal(0, Settings.getActionLevel(6));
        Harness.NoErrors();
    }
}

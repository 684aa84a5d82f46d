/*
 * Checks the menu's map, back and escape navigation, shop, billing, daily offers, achievements,
 * journey rewards, daily bonus and hot sale. Returning sets tutorial steps and the unlock level
 * straight in Settings, then reloads the menu through the loading scene so the screens are built
 * from them. Billing is completed by AndroidActivity.MarkPaid after the purchase call is seen, and
 * nothing is credited before it. Timed features are tested by rewriting PlayerPrefs between a quit
 * and a restart of the same save directory, which moves their saved clocks.
 */
using System;
using UnityEngine;
using Xunit;

public class PanelTests
{
    // A player past the tutorials (unlocked up to the given level), back on the main menu.
    static void Returning(int unlock = 1)
    {
        Harness.Start();
        // Step 20 lies past every tutorial step these tests reach, so no tutorial blocks a tap.
        Settings.curTutorStep = Settings.curUpgradeTutorStep = 20;
        Settings.curUnlockLevel = unlock;
        // The menu is reloaded so it reads the edited Settings. The loop stops after 300 frames
        // even if the menu never loads.
        UILoadingScreenManager.loadMenuScreen();
        for (int i = 0; i < 300 && Application.loadedLevelName != "MainScreen"; i++) Engine.Frame();
        Harness.Run("wait 1");
    }

    static ScreenKind Screen { get { return GameState.Instance.getScreenKind(); } }

    static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

    /// <summary>
    /// The whole local position is compared with zero; parked panels sit at y 800.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path).transform.localPosition == Vector3.zero; }

    static void ToMap()
    {
        // Walks Play, riders and boards to the map, with waits long enough for each slide.
        Harness.Run("tap Play", "wait 1", "tap Riders/nextButton", "wait 2", "tap Boards/nextButton", "wait 2");
        Assert.Equal(ScreenKind.LevelSelectScreen, Screen);
    }

    [Fact]
    public void TheMapOpensUnlockedChaptersAndStartLoadsTheChaptersGameScene()
    {
        Returning(7);
        ToMap();
        UILevelShowManager stages = Harness.Find<UILevelShowManager>();
        Harness.Run("tap Chapter3");
        Assert.Equal(ScreenKind.LevelSelectScreen, Screen);
        // With unlock 7, Chapter3 is locked: the tap is ignored and the stage panel stays parked.
        Assert.False(Shown("StagePanel"));

        Harness.Run("tap Chapter2", "wait 1");
        Assert.Equal(ScreenKind.levelSmallWindowScreen, Screen);
        Assert.True(Shown("StagePanel"));
        Assert.Equal("2-2", stages.levelLabel.text);
        // Chapter2 opens on its highest open stage. Mission index 6 shows as "2-2" and index 5 as
        // "2-1", so chapter 1 holds indices 0 to 4.
        Assert.Equal(6, Settings.curUsingMissionIndex);
        // The aim score gets thousands separators and the time uses the clock format, 90 s as
        // 00:01:30.
        Assert.Equal(new[] { "1,500", "00:01:30", "10", "210" }, new[] { stages.aimScoreLabel.text, stages.timeLabel.text, stages.goldLabel.text, stages.dollarLabel.text });

        Harness.Run("tap Stage3");
        // Stage3 would be index 7, past the unlock, so the tap leaves the choice at 6.
        Assert.Equal(6, Settings.curUsingMissionIndex);
        Harness.Run("tap Stage1");
        Assert.Equal(5, Settings.curUsingMissionIndex);
        Assert.Equal("2-1", stages.levelLabel.text);
        Harness.NoErrors();

        Harness.Run("tap StartGame");
        Assert.Equal("loading", Application.loadedLevelName);
        // StartGame goes through "loading" with jumpScreenKind 2 and reaches chapter 2's scene
        // within 10 frames.
        Assert.Equal(2, UILoadingScreenManager.jumpScreenKind);
        for (int i = 0; i < 10 && Application.loadedLevelName == "loading"; i++) Engine.Frame();
        Assert.Equal("changjing2", Application.loadedLevelName);
    }

    [Fact]
    public void BackAndEscapeLeadToTheScreenBeforeAndFromTheMenuToTheExitScreen()
    {
        Returning(7);
        ToMap();
        // Chapter1, Shop and Achievements stack a history. Escape and Back each return one step
        // through it.
        Harness.Run("tap Chapter1", "tap Shop", "tap Achievements");
        Assert.Equal(ScreenKind.AchieveScreen, Screen);
        Harness.Run("key Escape");
        Assert.Equal(ScreenKind.ShopScreen, Screen);
        Assert.True(Shown("ShopPanel"));
        Harness.Run("tap UpPanel/Back");
        Assert.Equal(ScreenKind.levelSmallWindowScreen, Screen);
        Assert.True(Shown("StagePanel"));
        Harness.Run("tap UpPanel/Back", "wait 1");
        Assert.Equal(ScreenKind.LevelSelectScreen, Screen);
        Assert.False(Shown("StagePanel"));
        Harness.Run("key Escape", "wait 2");
        Assert.Equal(ScreenKind.BoardSelctScreen, Screen);
        // Escape on the map goes back to boards after the fade, and the map widget ends at alpha
        // 0.
        Assert.Equal(0, GameObject.Find("LevelMap").GetComponent<UIWidget>().alpha);
        Harness.Run("tap UpPanel/Back", "wait 2");
        Assert.Equal(ScreenKind.RoleSelctScreen, Screen);
        Harness.Run("tap UpPanel/Back", "wait 2");
        Assert.Equal(ScreenKind.MainScreen, Screen);

        Harness.Run("key Escape");
        // On the main menu Escape opens the exit panel. No closes it, and More Games on it calls
        // the Android side.
        Assert.Equal(ScreenKind.ExitScreen, Screen);
        Assert.True(Shown("ExitPanel"));
        Harness.Run("tap noButton");
        Assert.Equal(ScreenKind.MainScreen, Screen);
        Assert.False(Shown("ExitPanel"));
        Harness.Run("key Escape", "tap moreGameButton");
        Assert.Contains("internalMoreGames", AndroidActivity.Calls);

        Settings.addDollarCnt(1000);
        Settings.addCoinCnt(30);
        Harness.Run("wait 0.2");
        // The top bar counts toward a new balance: 0.2 s after +1000 the label is between 501 and
        // 1499, and it shows 1500 by 0.7 s. Gold reads 50 + 30 = 80.
        Assert.InRange(int.Parse(Text("UpPanel/dollarLabel")), 501, 1499);
        Harness.Run("wait 0.5");
        Assert.Equal("1500", Text("UpPanel/dollarLabel"));
        Assert.Equal("80", Text("UpPanel/goldLabel"));
        Harness.NoErrors();
        // Yes quits the engine, so it comes after the last error check.
        Harness.Run("tap yesButton");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void TheShopSellsDollarAndGoldPacksThroughBilling()
    {
        Returning();
        Harness.Run("tap Play", "wait 1", "tap Shop");
        Assert.Equal(ScreenKind.ShopScreen, Screen);
        Assert.Equal("13,000", Text("Pack2/count"));
        // The pack tap only asks billing for "coin_499". The 13,000 dollars arrive when MarkPaid
        // reports payment: 500 + 13000.
        Harness.Run("tap Pack2", "wait 1");
        Assert.Contains("internalBilling coin_499", AndroidActivity.Calls);
        Assert.Equal(500, Settings.getDollarCnt());
        AndroidActivity.MarkPaid("coin_499");
        Assert.Equal(13500, Settings.getDollarCnt());

        Harness.Run("tap goldTab");
        // The gold tab shows the gold packs in the same slots. Pack6, "gold_9999", adds 3500 to
        // the 50 gold.
        Assert.Equal("130", Text("Pack2/count"));
        Harness.Run("tap Pack6", "wait 1");
        Assert.Contains("internalBilling gold_9999", AndroidActivity.Calls);
        Assert.Equal(50, Settings.getCointCnt());
        AndroidActivity.MarkPaid("gold_9999");
        Assert.Equal(3550, Settings.getCointCnt());

        // The top bar's dollar counter opens the dollar page.
        Harness.Run("tap UpPanel/Back", "tap dollarButton");
        Assert.Equal(ScreenKind.ShopScreen, Screen);
        Assert.Equal("13,000", Text("Pack2/count"));
        Harness.NoErrors();
    }

    [Fact]
    public void ADailyOfferIsSoldOnceForItsPriceAndOneTooDearOpensItsCurrencysPacks()
    {
        Returning();
        SpecialShopItem[] offers = Harness.Find<UIShopManager>().offers;
        // flushDailyShop picks which offer a slot holds.
        offers[0].flushDailyShop(6);    // 5,000 dollars for 40 gold
        offers[1].flushDailyShop(0);    // the third rider for 2,000 dollars
        offers[2].flushDailyShop(5);    // the ninth board for 7,200 dollars
        Settings.addCoinCnt(50);
        Harness.Run("tap Play", "wait 1", "tap Shop", "tap Offer1", "tap Offer1", "tap Offer2");
        // Offer1 costs 40 of 100 gold, leaving 60, and adds 5000 dollars, making 5500. Tapping it
        // again, once sold out, does nothing. Offer2 takes 2000 dollars for rider index 2.
        Assert.Equal(new[] { 5500 - 2000, 60, 1 }, new[] { Settings.getDollarCnt(), Settings.getCointCnt(), Settings.playerLevels[2] });
        Assert.True(offers[0].soldOutSign.enabled && offers[1].soldOutSign.enabled);

        Harness.Run("tap goldTab", "tap Offer3");
        // Offer3 costs 7200 against 3500, so even from the gold tab it opens the dollar packs,
        // charges nothing and stays on sale.
        Assert.Equal(new[] { 3500, 0 }, new[] { Settings.getDollarCnt(), Settings.boardLevels[8] });
        Assert.Equal("13,000", Text("Pack2/count"));
        Assert.False(offers[2].soldOutSign.enabled);
        Harness.NoErrors();
    }

    [Fact]
    public void AnAchievementShowsItsProgressAndPaysEachLevelOnce()
    {
        Returning();
        // 2500 toward item 1's 5000 reads 50%. One unit on item 0 fills its level.
        Settings.addAchieveValue(1, 2500);
        Settings.addAchieveValue(0);
        Harness.Run("tap Play", "wait 1", "tap Achievements", "wait 0.5");
        Assert.True(Shown("AchievePanel"));
        Assert.Equal("Score 5000 points in total", Text("Item1/instruction"));
        Assert.Equal("50%", Text("Item1/processLabel"));
        Assert.Equal("100%", Text("Item0/processLabel"));

        Harness.Run("tap Item0/Button", "tap Item0/Button", "tap Item1/Button");
        // Item 0 pays 100 once, making 600, and a second tap is ignored. Item 1 at 50% pays
        // nothing. Item 0 moves to its next goal, where the one unit is 1 of 5, shown as 20%.
        Assert.Equal(600, Settings.getDollarCnt());
        Assert.Equal(1, Settings.achieveLevel[0]);
        Assert.Equal(0, Settings.achieveLevel[1]);
        Assert.Equal("Pass 5 missions", Text("Item0/instruction"));
        Assert.Equal("20%", Text("Item0/processLabel"));
        Harness.NoErrors();
    }

    [Fact]
    public void AJourneyRewardUnlocksWithItsMissionAndPaysOnce()
    {
        Returning();
        Settings.setMissionUnlock(17);
        Harness.Run("tap Play", "wait 1", "tap Riders/stepRewardButton");
        Assert.Equal(ScreenKind.StepRewardScreen, Screen);
        // Mission 17 opens the first five gifts. Gift1 pays 500 once, making 1000, and Gift2 adds
        // 20 gold, making 70.
        Harness.Run("tap Gift1", "tap Receive", "tap Receive");
        Assert.Equal(1000, Settings.getDollarCnt());
        Harness.Run("tap Gift2", "tap Receive");
        Assert.Equal(70, Settings.getCointCnt());

        Harness.Run("tap Gift5", "tap Receive");
        // Gift5 gives rider index 2 and opens the gift window with that rider's sprite; back
        // returns to the journey screen.
        Assert.Equal(1, Settings.playerLevels[2]);
        Assert.Equal(ScreenKind.GiftWindowScreen, Screen);
        Assert.Equal(GameDefine.charactorSprieName[2], Harness.Find<GiftWindowManger>().sign.spriteName);
        Harness.Run("tap GiftWindow/backButton");
        Assert.Equal(ScreenKind.StepRewardScreen, Screen);

        // Still locked: the sixth needs mission 21.
        Harness.Run("tap Gift6", "tap Receive");
        Assert.Equal(70, Settings.getCointCnt());
        // In this array -1 is locked, 0 open but unclaimed and 1 claimed: gifts 3 and 4 were never
        // taken.
        Assert.Equal(new[] { 1, 1, 0, 0, 1, -1, -1, -1 }, Settings.journeyGiftState);
        Harness.Run("tap JourneyPanel/backButton");
        Assert.Equal(ScreenKind.RoleSelctScreen, Screen);
        Harness.NoErrors();
    }

    [Fact]
    public void TheDailyBonusIsClaimedOnceADayForSevenDays()
    {
        string dir = Harness.Start();
        for (int day = 1; day <= 7; day++)
        {
            Harness.Run("tap DailyBonus");
            Assert.Equal(ScreenKind.DailyBonusScreen, Screen);
            // The second get tap is ignored. curBonusDay follows the loop day, and the window
            // shows that day's count.
            Harness.Run("tap getButton", "tap getButton");
            Assert.Equal(day, Settings.curBonusDay);
            Assert.Equal(ScreenKind.DailyBonusSmallWindowScreen, Screen);
            Assert.Equal(Text("Day" + day + "/count"), Text("DailyGiftWindow/countLabel"));
            Harness.Run("tap DailyGiftWindow/backButton", "tap DailyBonus");
            // Once claimed, the get button is gone when the panel reopens.
            Assert.Null(GameObject.Find("getButton"));
            Harness.NoErrors();

            // The next day.
            Harness.Run("quit");
            // BonusTime holds Unix seconds as text. Moving it back 86400 s makes the next start
            // count as a new day.
            PlayerPrefs.SetString("BonusTime", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400L).ToString());
            PlayerPrefs.Save();
            Harness.Start(dir);
        }
        // The starting 500 and the seven days.
        Assert.Equal(500 + 500 + 1000 + 1500 + 2000 + 2500 + 3000 + 5000, Settings.getDollarCnt());
        Harness.Run("tap DailyBonus");
        Assert.Null(GameObject.Find("getButton"));
        // After day 7 the panel has no get button and stays parked at y 800.
        Assert.Equal(new Vector3(0, 800, 0), GameObject.Find("DailyBonus").transform.localPosition);
    }

    [Fact]
    public void TheHotSaleCountsDownAcrossARestartAndAPaidPurchaseGrantsItsGifts()
    {
        string dir = Harness.Start();
        Harness.Run("wait 3");
        int left = Settings.hoteSailLeftTime;
        // A fresh hot sale starts near 48 h, 172800 s. After 3 s it shows 47:59 plus the seconds.
        Assert.InRange(left, 172796, 172798);
        Assert.Equal("47:59:" + (left % 60).ToString("00"), Text("HotSale/leftTimeLabel"));
        Harness.Run("quit");
        Harness.Start(dir);
        // After quit and restart the count goes on from the saved value, losing at most 2 s.
        Assert.InRange(Settings.hoteSailLeftTime, left - 2, left);

        Harness.Run("tap HotSale");
        Assert.Equal(ScreenKind.HotSailScreen, Screen);
        Harness.Run("tap HotSalePanel/buyButton", "wait 1");
        Assert.Contains("internalBilling hotsail_499", AndroidActivity.Calls);
        Assert.Equal(0, Settings.playerLevels[3]);
        AndroidActivity.MarkPaid("hotsail_499");
        Harness.Run("wait 0.1");
        // Nothing is given until payment. Then it gives rider 3, board 7, 100 gold and 10000
        // dollars on top of the starting 50 and 500, and removes the HotSale button.
        Assert.Equal(new[] { 1, 1, 100 + 50, 10000 + 500 }, new[] { Settings.playerLevels[3], Settings.boardLevels[7], Settings.getCointCnt(), Settings.getDollarCnt() });
        Assert.Null(GameObject.Find("HotSale"));
        Assert.False(Shown("HotSalePanel"));
        Assert.Equal(ScreenKind.GiftWindowScreen, Screen);
        Harness.Run("tap GiftWindow/backButton");
        // The gift window shows the gifts in turn: after one back it shows board 7's sprite.
        Assert.Equal(GameDefine.boardSprieName[7], Harness.Find<GiftWindowManger>().sign.spriteName);
        Harness.NoErrors();
    }

    [Fact]
    public void ThreeDailyOffersCountDownAndAreRenewedWhenTheirTimeRunsOut()
    {
        string dir = Harness.Start();
        Harness.Run("wait 2");
        for (int i = 0; i < 3; i++)
        {
            int left = Settings.curDailyShopLeftTime[i], sale = AttributionInfo.dailyShop[Settings.curDailyShopIndex[i]].SaleTime;
            // Each slot has counted 2 to 3 s down from its offer's SaleTime.
            Assert.InRange(left, sale - 3, sale - 2);
            // Minutes are not padded in the expected text: a SaleTime of 7200 with 7198 left reads
            // "1:59:58".
            Assert.Equal((sale / 3600 - 1) + ":59:" + left % 60, Text("Offer" + (i + 1) + "/leftTimeLabel"));
        }
        Harness.Run("quit");
        // A saved time of 1 runs slot 0 out about a second after the restart. Within 1.5 s it is
        // renewed, one second down from its new offer's SaleTime.
        PlayerPrefs.SetInt("DailyShopLeftTime0", 1);
        PlayerPrefs.Save();
        Harness.Start(dir);
        Assert.Equal(1, Settings.curDailyShopLeftTime[0]);
        Harness.Run("wait 1.5");
        Assert.Equal(AttributionInfo.dailyShop[Settings.curDailyShopIndex[0]].SaleTime - 1, Settings.curDailyShopLeftTime[0]);
        Harness.NoErrors();
    }

    [Fact]
    public void PurchasesGiftsAndUnlocksFollowTheirRules()
    {
        Harness.Start();
        // An unknown pack pays nothing; the cheapest packs pay without turning the ads off.
        AndroidActivity.MarkPaid("coin_1");
        AndroidActivity.MarkPaid("coin_199");
        AndroidActivity.MarkPaid("gold_199");
        // "coin_1" pays nothing. coin_199 and gold_199 add 5000 dollars and 50 gold to the
        // starting 500 and 50, with no setAdsFree call; coin_499 sends "setAdsFree True".
        Assert.Equal(new[] { 5500, 100 }, new[] { Settings.getDollarCnt(), Settings.getCointCnt() });
        Assert.DoesNotContain(AndroidActivity.Calls, c => c.StartsWith("setAdsFree"));
        AndroidActivity.MarkPaid("coin_499");
        Assert.Contains("setAdsFree True", AndroidActivity.Calls);

        // A board (or rider) is given once; when owned it is paid as its price instead.
        BoardAttribution board = AttributionInfo.boardData[2].getBoardInfo(0);
        int money = Settings.getDollarCnt() + Settings.getCointCnt();
        Assert.True(Settings.addGift(GiftKind.board, 2));
        Assert.False(Settings.addGift(GiftKind.board, 2));
        Assert.Equal(1, Settings.boardLevels[2]);
        // The second gift of an owned board returns false and pays the level-0 price. The sum of
        // both currencies is checked, so either one may carry it.
        Assert.Equal(money + board.price, Settings.getDollarCnt() + Settings.getCointCnt());

        // Passing a mission unlocks the journey rewards up to its level; the unlock never goes back.
        Settings.setMissionUnlock(9);
        Settings.setMissionUnlock(3);
        // Passing mission 9 leaves the unlock at 11, and a later 3 does not lower it. Only the
        // first three journey gifts open.
        Assert.Equal(11, Settings.curUnlockLevel);
        Assert.Equal(new[] { 0, 0, 0, -1, -1, -1, -1, -1 }, Settings.journeyGiftState);
    }

    [Fact]
    public void AnExpiredHotSaleLeavesTheMenuAndStopsCounting()
    {
        string dir = Harness.Start();
        Harness.Run("wait 1", "quit");
        // A saved time of 1 runs the sale out after the restart. The count stays at its last value
        // and the HotSale button parks at y 800.
        PlayerPrefs.SetInt("HoteSailLeftTime", 1);
        PlayerPrefs.Save();
        Harness.Start(dir);
        Harness.Run("wait 2");
        int left = Settings.hoteSailLeftTime;
        Assert.True(left <= 0);
        Harness.Run("wait 1");
        Assert.Equal(left, Settings.hoteSailLeftTime);
        Assert.Equal(new Vector3(0, 800, 0), GameObject.Find("HotSale").transform.localPosition);
        Harness.NoErrors();
    }
}

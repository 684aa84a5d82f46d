// The data tables as the program's start loads them, the progress kept between runs, and the
// rules of Settings that the menu's jobs rest on.
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with Harness.Start; one hands the returned value back to a later Start so that
/// run reads the earlier one's saved progress.
/// </summary>
public class DataTests
{
    [Fact]
    public void TheStartLoadsEveryTableAndAFirstPlayersProgress()
    {
        Harness.Start();
        // These counts pin the loaded table sizes; the level checks mean boards top out at 5 and
        // tricks at 6, which the levelling test relies on.
        Assert.Equal(10, AttributionInfo.boardData.Count);
        Assert.All(AttributionInfo.boardData, b => Assert.Equal(5, b.maxLevel));
        Assert.Equal(7, AttributionInfo.playerAttribution.Count);
        Assert.Equal(18, AttributionInfo.actionData.Count);
        Assert.All(AttributionInfo.actionData, a => Assert.Equal(6, a.maxLevel));
        Assert.Equal(11, AttributionInfo.achievementAttribution.Count);
        Assert.Equal(30, AttributionInfo.normalModelData.Count);
        Assert.Equal(8, AttributionInfo.dailyShop.Count);
        Assert.Equal(8, AttributionInfo.journeyGiftData.Count);

        // A first start owns the first rider and board and the tricks that cost nothing.
        Assert.True(Settings.isFirstLogIn);
        // A first start owns rider 0 and board 0; tricks 0 and 1 start at level 1 and trick 2 at
        // 0, so the levelling test treats trick 2 as not yet learnt.
        Assert.True(Settings.isPlayerBought(0) && Settings.isBoardBought(0));
        Assert.Equal(new[] { 1, 1, 0 }, new[] { Settings.getActionLevel(0), Settings.getActionLevel(1), Settings.getActionLevel(2) });
        Assert.Equal(1, Settings.curUnlockLevel);
    }

    [Fact]
    public void ProgressOfOneRunIsReadBackByTheNext()
    {
        string dir = Harness.Start();
        Engine.Frames(2);   // the menu starts; its GameState saves the progress on quit
        // A win's reward, then what the board, rider and trick screens and the win screen do.
        Assert.True(Settings.addDollarCnt(3000));
        Assert.True(Settings.addDollarCnt(-AttributionInfo.boardData[1].getBoardInfo(0).price) && Settings.BoardBuy(1));
        Assert.True(Settings.addDollarCnt(-AttributionInfo.playerAttribution[1].price) && Settings.PlayerBuy(1));
        Assert.True(Settings.addDollarCnt(-AttributionInfo.getCurActionInfo(0, Settings.getActionLevel(0)).price) && Settings.ActionLevelUp(0));
        Settings.isFirstPassedLevel[0] = true;
        Settings.setMissionUnlock(0);
        int dollars = Settings.getDollarCnt();
        Engine.Quit();

        // Starting with the same value reads back what the quit saved: trick 0 went from 1 to 2 by
        // the one level-up, and unlocking mission 0 lifted curUnlockLevel from 1 to 2.
        Harness.Start(dir);
        Assert.False(Settings.isFirstLogIn);
        Assert.Equal(dollars, Settings.getDollarCnt());
        Assert.True(Settings.isBoardBought(1) && Settings.isPlayerBought(1));
        Assert.Equal(2, Settings.getActionLevel(0));
        Assert.True(Settings.isFirstPassedLevel[0]);
        Assert.Equal(2, Settings.curUnlockLevel);
        Harness.NoErrors();
    }

    [Fact]
    public void SpendingMoreThanTheBalanceIsRefused()
    {
        Harness.Start();
        int dollars = Settings.getDollarCnt(), gold = Settings.getCointCnt();
        // One more than the balance is refused for both currencies and leaves them unchanged,
        // while exactly the balance is accepted and leaves 0.
        Assert.False(Settings.addDollarCnt(-dollars - 1));
        Assert.False(Settings.addCoinCnt(-gold - 1));
        Assert.Equal(dollars, Settings.getDollarCnt());
        Assert.Equal(gold, Settings.getCointCnt());
        Assert.True(Settings.addDollarCnt(-dollars));
        Assert.Equal(0, Settings.getDollarCnt());
    }

    [Fact]
    public void ABoardARiderAndATrickAreBoughtOnceAndLevelledToTheirLastRow()
    {
        Harness.Start();
        Assert.True(Settings.BoardBuy(1));
        Assert.False(Settings.BoardBuy(1));
        // Loops until the level-up is refused; board 1 starts at 1 once bought, so four upgrades
        // reach 5, whose row is index 4.
        while (Settings.BoardLevelUp(1)) { }
        Assert.Equal(5, Settings.getBoardLevel(1));
        Assert.Same(AttributionInfo.boardData[1].boardData[4], AttributionInfo.getCurBoardInfo(1));
        // With ten boards the indices run 0 to 9, so 10 is refused.
        Assert.False(Settings.BoardBuy(10));

        Assert.True(Settings.PlayerBuy(2));
        Assert.False(Settings.PlayerBuy(2));

        Assert.False(Settings.isHasAction(2));
        // Trick 2 goes from 0 to 6: the first step learns it and five more upgrade it, ending on
        // row index 5.
        while (Settings.ActionLevelUp(2)) { }
        Assert.Equal(6, Settings.getActionLevel(2));
        Assert.Same(AttributionInfo.actionData[2].actionData[5], AttributionInfo.getCurActionInfo(2));

        // Each counts toward its achievement: board unlocks, riders, board upgrades, tricks
        // learnt, trick upgrades.
        Assert.Equal(new float[] { 1, 1, 4, 1, 5 }, Settings.achieveValue[6..11]);
    }

    [Fact]
    public void AGiftOfEachKindIsPaidAndAnOwnedItemBecomesItsPrice()
    {
        Harness.Start();
        int dollars = Settings.getDollarCnt(), gold = Settings.getCointCnt();
        // Currency gifts are paid at once but return false; true marks only an item newly granted.
        Assert.False(Settings.addGift(GiftKind.dollar, 100));
        Assert.False(Settings.addGift(GiftKind.gold, 7));
        Assert.Equal(dollars + 100, Settings.getDollarCnt());
        Assert.Equal(gold + 7, Settings.getCointCnt());

        BoardAttribution board = AttributionInfo.boardData[2].getBoardInfo(0);
        Assert.True(Settings.addGift(GiftKind.board, 2));
        Assert.True(Settings.isBoardBought(2));
        // A repeat gift of an owned board returns false and is paid as the board's first-row price
        // in its giftKind, here dollars; riders follow the same rule below in gold.
        Assert.False(Settings.addGift(GiftKind.board, 2));
        Assert.Equal(GiftKind.dollar, board.giftKind);
        Assert.Equal(dollars + 100 + board.price, Settings.getDollarCnt());

        PlayerAttribution rider = AttributionInfo.playerAttribution[3];
        Assert.True(Settings.addGift(GiftKind.role, 3));
        Assert.True(Settings.isPlayerBought(3));
        Assert.False(Settings.addGift(GiftKind.role, 3));
        Assert.Equal(GiftKind.gold, rider.giftKind);
        Assert.Equal(gold + 7 + rider.price, Settings.getCointCnt());
    }

    [Fact]
    public void AnAchievementReportsOnlyTheStepThatReachesItsAim()
    {
        Harness.Start();
        AchievementAttribution tasks = AttributionInfo.achievementAttribution[5];
        // aimNum[0] - 1 stops one short, so false; the default step of 1 reaches the aim and
        // returns true; one more passes it and is false again.
        Assert.False(Settings.addAchieveValue(5, tasks.aimNum[0] - 1));
        Assert.True(Settings.addAchieveValue(5));
        Assert.False(Settings.addAchieveValue(5));
        // Claimed to its last level, nothing more counts.
        Settings.achieveLevel[5] = tasks.maxLevel;
        // With achieveLevel at maxLevel the 1000 is ignored, leaving aimNum[0] - 1 + 1 + 1.
        Assert.False(Settings.addAchieveValue(5, 1000));
        Assert.Equal(tasks.aimNum[0] + 1, Settings.achieveValue[5]);
    }
}

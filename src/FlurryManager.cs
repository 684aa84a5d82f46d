/*
 * Wraps analytics logging in named static methods: each builds a value string and passes it, with
 * a category string and an event string held in static fields, to Platform.FlurryLogEventMap.
 * Level, charge, store, LTO, view, chest and tutorial events each use their own category. The two
 * tutorial methods also read and set flags in Settings, so each step is sent once until those
 * flags are cleared.
 */
using UnityEngine;

public class FlurryManager
{
	//level数据统计
	static string LEVEL = "Level";
	//level开始
	static string level_start = "level_start";

	static string level_FirstWin = "level_FirstWin";

	static string level_FirstPlay = "level_FirstPlay";
	//level完成
	static string level_win = "level_win";
	//level失败
	static string level_fail = "level_fail";
	//通关重新开始
	static string level_winRestart = "level_winRestart";
	//失败重新开始
	static string level_failRestart = "level_failRestart";

	static string Level_fall = "Level_fall";

	static string level_pause = "level_pause";

	//付费点
	static string CHARGE = "Charge";

	static string gem_buy = "gem_buy";

	static string coin_buy = "coin_buy";

    //付费点
    static string STORE = "Store";
     
    static string role_purchase = "role_purchase";
     
    static string board_purchase = "board_purchase";
     
    static string board_upgrade = "board_upgrade";

    static string action_upgrade = "action_upgrade";
    //LTO的统计
    static string LTO = "LTO";

    static string LTO_show = "LTO_show";

    static string LTO_buy = "LTO_buy";

    static string LTO_success = "LTO_success";

    static string LTO_Level = "LTO_Level";

    //view的统计
    static string VIEW = "View";

    static string More_Game_click = "More_Game_click";

    static string daily_bonus = "daily_bonus";

    static string Ads_show = "Ads_show";

    static string CHEST = "chest";

    static string Sale_chest = "Sale_chest";
    //turorial的统计
    static string TUTORIAL = "Tutorial";

    static string Turorial_show = "Turorial_show";

    static string Turorial_Complete = "Turorial_Complete";
    //关卡开始
    public static void LevelStart(int index)
	{
		// index + string.Empty turns the int into its decimal text, so level 12 is logged with the
		// value "12"; the other level methods send the bare number the same way.
		Platform.FlurryLogEventMap(LEVEL, level_start, (index + string.Empty));
	}

	//关卡第一次成功
	public static void LevelFirstWin(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_FirstWin, index + string.Empty);
	}

	//关卡第一次开始
	public static void LevelFirstPlay(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_FirstPlay, index + string.Empty);
	}

	//关卡胜利
	public static void LevelWin(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_win, index + string.Empty);
	}
	
	//关卡失败
	public static void LevelFail(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_fail, index + string.Empty);
	}

	//重新开始
	public static void LevelWinRestart(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_winRestart, index + string.Empty);
	}
	
	//重新开始
	public static void LevelFailRestart(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_failRestart, index + string.Empty);
	}
	
	public static void LevelFall(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, Level_fall, index + string.Empty);
	}

	public static void LevelPause(int index)
	{
		Platform.FlurryLogEventMap(LEVEL, level_pause, index + string.Empty);
	}

	//宝石购买
	public static void GemBuy(int index)
	{
		// The value is the SKU string looked up in Platform.coinSkus, not the number itself, so
		// index must be a valid position there or the lookup throws before anything is logged.
		Platform.FlurryLogEventMap(CHARGE, gem_buy, Platform.coinSkus[index]);
	}

	//金币购买
	public static void CoinBuy(int index)
	{
		// Same lookup as GemBuy: both read Platform.coinSkus and differ only in the event name.
		Platform.FlurryLogEventMap(CHARGE, coin_buy, Platform.coinSkus[index]);
	}

    //购买角色
    public static void RolePurchase(int index)
    {
        // Store values carry an "ID :" prefix, so item 3 is logged as "ID :3".
        Platform.FlurryLogEventMap(STORE, role_purchase, "ID :" + index);
    }

    public static void BoardPurchase(int index)
    {
        Platform.FlurryLogEventMap(STORE, board_purchase, "ID :" + index);
    }

    public static void BoardUpgrade(int index)
    {
        Platform.FlurryLogEventMap(STORE, board_upgrade, "ID :" + index);
    }

    public static void ActionUpgrade(int index)
    {
        Platform.FlurryLogEventMap(STORE, action_upgrade, "ID :" + index);
    }

    public static void LTOShow()
    {
        // The LTO show, buy and success events carry no data, so a constant placeholder value is
        // sent.
        Platform.FlurryLogEventMap(LTO, LTO_show, "value");
    }

    public static void LTOBuy()
    {
        Platform.FlurryLogEventMap(LTO, LTO_buy, "value");
    }

    public static void LTOSuccess()
    {
        Platform.FlurryLogEventMap(LTO, LTO_success, "value");
    }

    public static void LTOLevel(int index)
    {
        // Only LTOLevel carries data in this category: level 4 is sent as "curLevel 4".
        Platform.FlurryLogEventMap(LTO, LTO_Level, "curLevel " + index);
    }

    public static void MoreGameClick()
    {
        Platform.FlurryLogEventMap(VIEW, More_Game_click, "Value");
    }

    public static void DailyBonus(int index)
    {
        // string.Empty + index gives the same decimal text as the level methods.
        Platform.FlurryLogEventMap(VIEW, daily_bonus, string.Empty + index);
    }

    public static void AdsShow()
    {
        Platform.FlurryLogEventMap(VIEW, Ads_show, "Value");
    }

    public static void SaleChest(int index)
    {
        Platform.FlurryLogEventMap(CHEST, Sale_chest, "Sale Chest:" + index);
    }

    //turorial 
    //show
    public static void TurorialShow(int step)
    {
        // The length test skips steps beyond the flag array, and the flag makes the event fire
        // once per step: a second call for step 2 finds tutorStart[2] already true and logs
        // nothing.
        if (step < Settings.tutorStart.Length && Settings.tutorStart[step] == false)
        {
            Settings.tutorStart[step] = true;

            // The logged step is one-based, so step 0 is reported as "show step:1".
            Platform.FlurryLogEventMap(TUTORIAL, Turorial_show, "show step:" + (step + 1));
        }
    }

    //finish
    public static void TurorialComplete(int step)
    {
        // Mirrors TurorialShow with the separate tutorFinished flags, so showing and finishing a
        // step are tracked independently.
        if (step < Settings.tutorFinished.Length && Settings.tutorFinished[step] == false)
        {
            Settings.tutorFinished[step] = true;

            Platform.FlurryLogEventMap(TUTORIAL, Turorial_Complete, "finish step:" + (step + 1));
        }
    }
}

/*
 * Holds the player's saved coins, limited-time sale deadline and sale purchase count, sound and
 * music switches and score, backed by PlayerPrefs. Instance creates the single object and runs
 * init, which loads the cached fields once. The coin and sale accessors call init again if needed
 * and write each change straight back. Score and the switches are not cached and go to PlayerPrefs
 * on every access.
 */
using UnityEngine;
using System;
/// <summary>
/// 系统配置存档类
/// </summary>
public class DoodlePref
{
    /// <summary>
    /// DateTime ticks are 100 ns long, so 864,000,000,000 ticks make 86,400 seconds, one day.
    /// </summary>
    public const long DAY = 864000000000;
    /// <summary>
    /// 单例
    /// </summary>
    private static DoodlePref _instance;
    /// <summary>
    /// 用户原本拥有的金币数量(无加成)
    /// </summary>
    int userCoins = 0;
    
    
    /// <summary>
    /// 已经初始化过了
    /// </summary>
    bool initiliazed = false;

    public bool isFirstOpen = false;
    /// <summary>
    /// 开始限时促销日期
    /// </summary>
    long timeOnSale;

    /// <summary>
    /// 限时促销使用次数
    /// </summary>
    int OnSaleBuyCount;

    public DoodlePref()
    {
        
    }
    /// <summary>
    /// 单例
    /// </summary>
    public static DoodlePref Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DoodlePref();
                _instance.init();
                Debug.Log("DPreferences initiliazed!");
            }
            return _instance;
        }
    }


    /// <summary>
    /// Returns whole seconds until the sale deadline, negative once it has passed; a deadline 90.7
    /// s away gives 90, because integer division truncates.
    /// </summary>
    public long GetTimeOnSaleLeft() {
        return (timeOnSale - DateTime.Now.Ticks) / (long)TimeSpan.TicksPerSecond;
    }

    public void init()
    {
        if(initiliazed) return;
        initiliazed = true;

        // A missing firstOpen key reads as 1, so the first launch starts a two-day sale window and
        // stores it; later launches reload it.
        isFirstOpen = PlayerPrefs.GetInt("firstOpen", 1) == 1;
        if (isFirstOpen) {
            timeOnSale = DateTime.Now.Ticks + 2*DAY;
            PlayerPrefs.SetString("timeOnSale", timeOnSale.ToString());
            PlayerPrefs.SetInt("firstOpen", 0);
        }
        else {
            // An absent saved deadline reads as an empty string and fails to parse, as does a
            // corrupt one, and either case restarts the two-day window from now.
            try {
                timeOnSale = long.Parse(PlayerPrefs.GetString("timeOnSale"));
            }
            catch (Exception exc) {
                Debug.Log(exc.StackTrace);
                timeOnSale = DateTime.Now.Ticks + 2*DAY;
                PlayerPrefs.SetString("timeOnSale", timeOnSale.ToString());
            }
        }
        OnSaleBuyCount = PlayerPrefs.GetInt("OnSaleBuyCount", 0);

        userCoins = PlayerPrefs.GetInt("UserCoins",0);
        
    }

    public int GetOnSaleBuyCount() {
        if (!initiliazed) {
            init();
        }

        return OnSaleBuyCount;
    }

    public void SetOnSaleBuyCount(int count) {
        if (!initiliazed) {
            init();
        }

        OnSaleBuyCount = count;
        PlayerPrefs.SetInt("OnSaleBuyCount", OnSaleBuyCount);
    }

    /// <summary>
    /// 原本拥有的金币数量,无加成
    /// </summary>
    /// <param name="coins"></param>
    public void AddCoins(int coins)
    {
        if (!initiliazed)
        {
            init();
        }
        // A negative amount spends coins; the new total is saved at once.
        userCoins += coins;
        PlayerPrefs.SetInt("UserCoins", userCoins);
    }

    /// <summary>
    /// 用户现在金币数量
    /// </summary>
    public int GetUserCoins()
    {
        if (!initiliazed)
        {
            init();
        }

        return userCoins;
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveCoins() {
        if (!initiliazed) {
            init();
        }

        PlayerPrefs.SetInt("UserCoins", userCoins);
    }
    
    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public bool IsMusicOn
    {
        get { return GetBoolValue("MusicOn"); }
        set { SetBoolValue("MusicOn", value); }
    }

    /// <summary>
    /// 游戏音效开关
    /// </summary>
    public bool IsSoundOn
    {
        get { return GetBoolValue("SoundOn"); }
        set { SetBoolValue("SoundOn", value); }
    }

    public int Score
    {
        get { return PlayerPrefs.GetInt("Score", 0); }
        set { PlayerPrefs.SetInt("Score", value); }
    }

    /// <summary>
    /// Unset keys read as the default, true, so music and sound start switched on.
    /// </summary>
    public static bool GetBoolValue(string key, bool defaultValue = true)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBoolValue(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}

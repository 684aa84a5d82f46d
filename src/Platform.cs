/*
 * Bridges the game to the hosting Android activity for billing, ads, notifications, sharing,
 * device info and server time, and keeps the daily-bonus streak. Each call into the activity is
 * skipped when currentActivity is null, which Init forces in debug builds, so callers then get
 * fixed fallbacks such as false, -1 or true. The singleton component survives scene loads.
 * OnPurchaseSuccess and HideFullScreenSmallFromAndroid are entry points that forward to the
 * registered listeners. The streak is read from PlayerPrefs once by InitDailyBonus and then judged
 * against day-sized buckets of the server time.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System;
using System.IO;

public class Platform : MonoBehaviour
{
    // For bonus days
    private const long XDAY = 1 * 24 * 3600L;

    /// <summary>
    /// Purchase listeners are combined, so several can be registered and each receives the SKU id.
    /// </summary>
    private OnPurcasePackageSuccess onPurcasePackageSuccess;

    private OnFullSCreenExitClosedListener onFullSCreenExitClosed;

    public void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
    {
        onPurcasePackageSuccess += listener;
    }

    public void UnRegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
    {
        onPurcasePackageSuccess -= listener;
    }

    /// <summary>
    /// Registering assigns rather than adds, replacing any previous ad-closed listener, while
    /// unregistering removes it.
    /// </summary>
    public void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action) {
        onFullSCreenExitClosed = action;
    }

    public void UnRegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action) {
        onFullSCreenExitClosed -= action;
    }


    /// <summary>
    /// skud id's
    /// </summary>
    public static string[] coinSkus = {"coin_199","coin_499","coin_999","coin_1999","coin_4999","coin_9999",
                                       "gold_199","gold_499","gold_999","gold_1999","gold_4999","gold_9999","hotsail_499"};

    /// <summary>
    /// how many coins the users gain of this amount of money
    /// </summary>
    public static int[] coinCount = {5000,13000,30000,65000,170000,350000,
                                     50,130,300,650,1700,3500,0};


    /// <summary>
    /// coinSkus, coinCount and adsFree are parallel 13-entry tables read by the same index in
    /// OnPurchaseSuccess; for example "gold_499" is index 7, giving 130 coins and removing ads.
    /// </summary>
    public static bool[] adsFree =    { false,true,true,true,true,true,
                                        false,true,true,true,true,true,true
    };

    public static bool isInited = false;

    // for every bonus days
    private static int bonusCount = 0;
    /// <summary>
    /// A bonusCount of -1 means no reward was ever claimed, and bonusTime holds the server time of
    /// the last claim as text. These statics hold 0 and "0" until InitDailyBonus loads the saved
    /// values.
    /// </summary>
    private static string bonusTime = "0";
    private static bool isInitedDailyTime = false;

    public void OnPurchaseSuccess(string skuId) {
        Debug.Log("on purchase success: " + skuId);
        // Listeners hear every non-null SKU, even ones missing from coinSkus; the table grants
        // rewards only on a match.
        if(skuId == null) return;
        if (onPurcasePackageSuccess != null)
        {
            onPurcasePackageSuccess(skuId);
        }

        for (int i = 0; i != coinSkus.Length; ++i) {
            if (skuId.Equals(coinSkus[i])) {
                // Indexes 0-5 add dollars, 6-11 add coins and 12 grants the hot-sale item. Any
                // entry flagged in adsFree also turns ads off, so "coin_199" gives 5000 dollars
                // but keeps ads.
                if (i < 6){
                    Settings.addDollarCnt(coinCount[i]);
                    FlurryManager.GemBuy(i);
                }
                else if(i<12){
                    FlurryManager.CoinBuy(i);
                    Settings.addCoinCnt(coinCount[i]);
                }
                else if(i==12){
                    FlurryManager.LTOSuccess();
                    FlurryManager.LTOLevel(Settings.curUnlockLevel);
                    Settings.addHotSail();
                }
                if (adsFree[i])
                    SetAdsFree();
                break;
            }
        }
    }

    public void HideFullScreenSmallFromAndroid() {
        Debug.Log("hide fullScreen small");
        // Forwards the ad-closed event to whichever listener was registered last, if there is one.
        if (onFullSCreenExitClosed != null) {
            onFullSCreenExitClosed.Invoke();
        }
    }
    

    private static Platform _instance;

    public static Platform Instance
    {
        get
        {
            // Reuses a Platform already in the scene; otherwise it creates one on a new object
            // kept across scene loads.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(Platform)) as Platform;
                if (_instance == null)
                {
                    var go = new GameObject("Platform");
                    _instance = go.AddComponent<Platform>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }

    }

    void Awake() {
        Debug.Log("Platform Awake========" + isInited);
        // The first Platform to wake becomes the instance, but Init runs in every Awake.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);  
        }
        Init();
    }

    public void Test()
    {
        Debug.Log("platform shit!");
    }

    public static AndroidJavaClass jc;
    public static AndroidJavaObject currentActivity;

    void Init()
    {
        isInited = true;
        Debug.Log("**************Platform Unity Init:" + Debug.isDebugBuild);
        // Debug builds run without the activity, so every native call falls back, and billing and
        // the bonus load are not started here.
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
            return;
        }
        if (currentActivity == null)
        {
            // Unity's UnityPlayer class exposes the running activity through its static
            // currentActivity field.
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        Debug.Log("**************Platform Unity InitX:" + currentActivity);
        InitDailyBonus();


        CreateBilling();
    }

    public void CreateBilling() {
        Debug.Log("Platform creteBilling");
        if(currentActivity != null) {
            // All SKUs are sent as one '#'-joined string, e.g.
            // "coin_199#coin_499#...#hotsail_499".
            currentActivity.Call("internalCreateBilling", String.Join("#", coinSkus));
        }
    }

    public static void Billing(string skuid) {
        Debug.Log("Platform Billing >_< id:[" + skuid + "]");
        if(currentActivity != null) {
            currentActivity.Call("internalBilling", skuid);
        }
    }

    public static void ShowFeatureView() {
        Debug.Log("Platform ShowFeatureView >_<");
        if (currentActivity != null) {
            currentActivity.Call("internalShowFeatureView");
        }
    }

    public static void HideFeatureView() { 
        if (currentActivity != null) {
            currentActivity.Call("internalHideFeatureView");
        }
    }

    public static bool IsFullScreenSmallReady() {
        Debug.Log("Platform IsFullScreenSmallReady >_<");
        if (currentActivity != null) {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
        }
        return false;
    }

    public static bool IsFullScreenSmallShowing() {
        if (currentActivity != null) {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

    public static void ShowFullScreenExitSmall() {
        Debug.Log("Platform ShowFullScreenExitSmall >_<");

        if (currentActivity != null) {
            currentActivity.Call("internalShowFullScreenExitSmall");
        }
        else {
            Debug.Log("No currentActivity");
        }
    }

    public static void ShowFullScreenSmall() {
        // The AdsShow event is logged only when an ad is ready, but the show request is sent
        // either way.
        if (IsFullScreenSmallReady())
        {
            FlurryManager.AdsShow();
        }
        Debug.Log("Platform ShowFullScreenSmall >_<");

        if (currentActivity != null) {
            currentActivity.Call("internalShowFullScreenSmall");
        }
    }

    public static void HideFullScreenSmall()
    {
        Debug.Log("Platform HideFullScreenSmall >_<");

        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFullScreenSmall");
        }
    }


    public static bool IsAdsFree() {
        Debug.Log("Platform IsAdsFree >_<" + currentActivity);
        if (currentActivity != null) {
            return currentActivity.Call<bool>("internalIsAdsFree");
        }
        return false;
    }

    public static void SetAdsFree() {
        Debug.Log("Platform SetAdsFree >_<" + currentActivity);
        if (currentActivity != null) {
            currentActivity.Call("setAdsFree", true);    
        }
    }

    public static long GetTimeLeft() {
        if (currentActivity != null) {
            // Returns -1 without the activity, which TestTest reads as the loading wait having
            // ended.
            return currentActivity.Call<long>("internalGetTimeLeft");
        }
        return -1;
    }

    /// <summary>
    /// 隐藏假加载
    /// </summary>
    public static void HideFakeLoading()
    {
        Debug.Log("Platform HideFaceLoading >_<" + currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
    }

    public static long GetServerTime() {
        Debug.Log("Platform GetServerTime >_<");
        if(currentActivity != null) {
            return currentActivity.Call<long>("internalGetServerTime");
        }
        return -1;
    }

    public static long GetSystemTime()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetSystemTime");
        }
        return -1;
    }

    public static void ShowMoreGames() {
        Debug.Log("Platform ShowMoreGames >_<");
        FlurryManager.MoreGameClick();
        if(currentActivity != null) {
            currentActivity.Call("internalMoreGames");
        }
        else {
            Debug.Log("No CurrentActivity");
        }
    }

    public static void Rating() {
        Debug.Log("Platform Rating >_<");
        MakeSureInstance();        
        if (currentActivity != null) {
            currentActivity.Call("internalRating");
        }
    }
    static void MakeSureInstance() {
        // Reading Instance creates a Platform if none exists yet; Test only logs.
        if (_instance != null) { 
            return;
        }
        Instance.Test();    
        
    }
    /// <summary>
    /// 检查连接
    /// </summary>
    /// <returns></returns>
    public static bool CheckNetworkAccess() {
        Debug.Log("platform CheckNetworkAccess");

        // Without the activity the network is assumed reachable.
        if (currentActivity != null) {
            return currentActivity.Call<bool>("CheckNetworkAccess");
        }
        return true;
    }

    public static void FlurryLogEvent(string eventName)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", eventName);
        }
    }

    public static void FlurryLogEventMap(string title, string name, string value)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap", title, name, value);
        }
    }

    static void InitDailyBonus() {
        // Loads the streak once per process; later calls return immediately.
        if (isInitedDailyTime) return;
        isInitedDailyTime = true;
        bonusCount = PlayerPrefs.GetInt("BonusCount", -1);
        bonusTime = PlayerPrefs.GetString("BonusTime", "0");
    }

    public static int GetBonusAlreadyGot() {
        return bonusCount;
    }

    public static bool IsSecondDay() {
        // Returns true when no claim exists yet or when the server time has crossed at least one
        // day boundary since the last claim, and false when the server time is unavailable. An
        // unparseable bonusTime counts as now, giving deltaDay 0.
        InitDailyBonus();
        long serverTime = GetServerTime();
        if (serverTime == -1) {
            return false;
        }

        long timeRecord = 0;
        if (!long.TryParse(bonusTime, out timeRecord)) {
            timeRecord = serverTime;
        }

        // Days are compared by bucket, not by elapsed time: with 86,400-unit days, times 86,399
        // and 86,401 are one day apart although only 2 units separate them.
        long deltaDay = serverTime / XDAY - timeRecord / XDAY;
        Debug.Log(timeRecord + ":" + serverTime + ":" + deltaDay);

        if (bonusCount == -1) return true;
        if (deltaDay < 1) return false;
        return true;
        
    }

    /// <summary>
    /// if next bonus IS available, return the bonus count
    /// </summary> 
    /// <returns></returns>
    public static int GetBonusCount() {

        // Does not call InitDailyBonus, so it reads whatever bonusCount and bonusTime already
        // hold. It returns 0 for the first claim ever, and -1 when the server time is missing or
        // the last claim falls in the current day. Otherwise it returns bonusCount + 1 however
        // many days were skipped, so a count of 2 claimed yesterday gives 3.
        long serverTime = GetServerTime();
        if (serverTime == -1)
        {
            return -1;
        }

        long timeRecord = 0;
        if (!long.TryParse(bonusTime, out timeRecord))
        {
            timeRecord = serverTime;
        }

        long deltaDay = serverTime / XDAY - timeRecord / XDAY;
        
        if (bonusCount == -1) return 0;
        if (deltaDay < 1) return -1;
        return bonusCount + 1;
    }

    public static void SetBonusCount() {
        long serverTime = GetServerTime();
        if (serverTime == -1) return;

        long timeRecord = 0;
        if (!long.TryParse(bonusTime, out timeRecord))
        {
            timeRecord = serverTime;
        }

        long deltaDay = serverTime / XDAY - timeRecord / XDAY;

        // The first claim starts the count at 0. Later claims add one only after a day boundary,
        // so a second claim on the same day changes nothing. Both values are saved at once.
        if (bonusCount == -1)
        {
            bonusCount = 0;
            bonusTime = serverTime.ToString();

            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
        else if (deltaDay > 0)
        {
            bonusCount += 1;
            bonusTime = serverTime.ToString();

            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
    }

    public static string GetPhoneModel() {
        if (currentActivity != null) {
            return currentActivity.Call<string>("getModel");
        }
        return string.Empty;
    }

    public static void ShareImage(string imagePath, string text, int extraData) {
        if (currentActivity != null) {
            currentActivity.Call("shareImage", imagePath, text, extraData);
        }
    }

    public static void ToastLong(string toastString) {
        if (currentActivity != null) {
            currentActivity.Call("showToastLong", toastString);
        }
    }

    public static void ToastShort(string toastString) {
        if (currentActivity != null) {
            currentActivity.Call("showToastShort", toastString);
        }
    }

    public IEnumerator TakeScreenshot(Action onStart, Action<string> onFinish) {
        // This is a coroutine, so it must be started with StartCoroutine. onStart runs first, and
        // reading waits until the end of the frame so the finished image is copied. The PNG is
        // written to persistentDataPath under a name taken from the file-time clock, and its path
        // goes to onFinish.
        if (onStart != null) {
            onStart();
        }
        yield return new WaitForEndOfFrame();
        ToastLong("Wait a moment, we are taking a photo..");
        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        // Encode texture into PNG
        var screenshot = tex.EncodeToPNG();
        // Release the texture; only the PNG bytes are used from here
        Destroy(tex);
        // Create a file name

        string imagePath = Application.persistentDataPath + "/" + DateTime.Now.ToFileTime().ToString() +".png";

        // Save screenshot as a file
        File.WriteAllBytes(imagePath, screenshot);
        if (onFinish != null) {
            onFinish(imagePath);
        }
    }

    public static long GetPhoneMemory() {
        Debug.Log("Platform GetPhoneMemory >_<");
        if (currentActivity != null) {
            return currentActivity.Call<long>("getPhoneMemory");
        }
        return 400;
    }

    public static int GetAPILevel() {
        Debug.Log("Platform GetAPILevel >_<");
        if (currentActivity != null) {
            return currentActivity.Call<int>("getAPILevel");
        }
        return 20;
    }

    public static void SetNotificationStatus(bool isNotificationOn) {
        Debug.Log("Platform SetNotification >_<" + currentActivity);
        if (currentActivity != null) {
            currentActivity.Call("setNotificationStatus", isNotificationOn);    
        }
    }

    public static bool IsNotificationOn() {
        Debug.Log("Platform IsNotificationOn >_<" + currentActivity);
        if (currentActivity != null) {
            return currentActivity.Call<bool>("isNotificationOn");
        }
        return true;
    }

    public static void SetNotificationAlarm() {
        Debug.Log("Platform SetNotificationAlarm >_<" + currentActivity);
        if (currentActivity != null) {
            currentActivity.Call("setNotificationAlarm");
        }
    }


    public void OnApplicationQuit() {
        Destroy(gameObject);
        // Clearing the static drops the reference to the object just destroyed.
        _instance = null;
    }
}

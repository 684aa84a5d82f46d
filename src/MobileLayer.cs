/*
 * Sorts the device once into a performance tier from screen width, system memory and graphics
 * memory, and keeps it in the static layer field. A fixed physics step and the tier tests are
 * derived from that field. Every public method calls init first, so the first call fixes the tier
 * for the rest of the process.
 */
using UnityEngine;

public class MobileLayer
{
    public const int NO_USE_MOBILE = -1;
    public const int SMALL_MOBILE = 0;
    public const int COMMON_MOBILE =1;
    public const int GOOD_MOBILE = 2;
    public const int BEST_MOBILE = 3;
    /// <summary>
    /// The tier tests compare with &lt;=, so the constants must stay in ascending order from
    /// weakest to strongest device.
    /// </summary>
    public static int layer = BEST_MOBILE;
    public static bool isInit;
    public static void init()
    {
        if (isInit)
        {
            return;
        }

        isInit = true;
        // The tests run in order and the first match wins. A 720-wide screen with 2048 MB of
        // memory and 64 MB of graphics memory reaches the third test and gets COMMON_MOBILE, while
        // 1024 MB and 128 MB give BEST_MOBILE.
        if (Screen.width <= 350)
        {
            layer = NO_USE_MOBILE;
        }
        else if (Screen.width <= 480 || SystemInfo.systemMemorySize < 512)
        {
            layer = SMALL_MOBILE;
        }
        else if (SystemInfo.systemMemorySize <= 350 || SystemInfo.graphicsMemorySize <= 64)
        {
            layer = COMMON_MOBILE;
        }
        else if (SystemInfo.systemMemorySize >= 850 && SystemInfo.graphicsMemorySize >= 110)
        {
            layer = BEST_MOBILE;
        }
        else
        {
            layer = GOOD_MOBILE;
        }
        Debug.Log("Screen.width: " + Screen.width + ":" + Screen.height + " size:" + SystemInfo.systemMemorySize + "layer: " + layer);
    }

    public static void setFps(bool isMainScreenUI)
    {
        init();
        if (isMainScreenUI)
        {
            // 0.04 s gives 25 physics steps per second, 0.03 s about 33 and 0.0167 s about 60; the
            // main screen always gets the slowest step whatever the tier.
            Time.fixedDeltaTime = 0.04f;
        }
        else if (isSamllPhone())
        {
            Time.fixedDeltaTime = 0.04f;
        }
        else if (isNormalPhone())
        {
            Time.fixedDeltaTime = 0.03f;
        }
        else
        {
            Time.fixedDeltaTime = 0.0167f;
        }
    }

    public static bool isCommonPhone()
    {
        init();
        return layer <= COMMON_MOBILE;
    }

    public static bool isNormalPhone()
    {
        init();
        return layer <= GOOD_MOBILE;
    }

    public static bool isSamllPhone()
    {
        init();
        return layer <= SMALL_MOBILE;
    }
}

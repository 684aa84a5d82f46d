// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject and for the game's Android
// activity behind them (no Java here): UnityPlayer's "currentActivity" is an AndroidActivity.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string method, params object[] args) { Answer(method, args, true); }

        // A call the object does not know answers the default value of the asked type.
        public T Call<T>(string method, params object[] args)
        {
            object r = Answer(method, args, false);
            return r is T ? (T)r : default(T);
        }

        internal virtual object Answer(string method, object[] args, bool isVoid) { return null; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string field)
        {
            object r = className == "com.unity3d.player.UnityPlayer" && field == "currentActivity" ? new AndroidActivity() : null;
            return r is T ? (T)r : default(T);
        }
    }

    // The activity's answers to Platform: times in seconds from the machine's clock, no ad ever
    // ready, fake loading already over (time left -1), the machine's network, analytics and toasts
    // to the log. Billing stays unpaid unless a test calls MarkPaid.
    public sealed class AndroidActivity : AndroidJavaObject
    {
        // Test hook: every request made that answers nothing (rating, more games, billing,
        // notifications, ...), as "method arg arg".
        public static readonly List<string> Calls = new List<string>();

        internal override object Answer(string method, object[] args, bool isVoid)
        {
            if (isVoid) Calls.Add(args.Length == 0 ? method : method + " " + string.Join(" ", args));
            switch (method)
            {
                case "internalGetServerTime":
                case "internalGetSystemTime": return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                case "internalGetTimeLeft": return -1L;
                case "CheckNetworkAccess": return NetworkInterface.GetIsNetworkAvailable();
                case "flurryLogEvent":
                case "flurryLogEventMap": Debug.Log("analytics: " + string.Join(" ", args)); break;
                case "showToastLong":
                case "showToastShort": Debug.Log("toast: " + args[0]); break;
            }
            return null;
        }

        // Test hook: the store reports the purchase of sku paid, as Android calls back the game.
        public static void MarkPaid(string sku)
        {
            GameObject.Find("Platform").SendMessage("OnPurchaseSuccess", sku);
        }
    }
}

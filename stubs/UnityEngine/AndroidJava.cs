// Stand-in of the game's Android activity behind AndroidJavaClass and AndroidJavaObject (not Android, no
// ad or payment service): ads are shown and finished at once, the pay plugin is ready, and a WeChat order
// stays unpaid unless a test marks it paid.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        protected virtual object Invoke(string methodName, object[] args)
        {
            // Any method that this stub does not handle throws a plain Exception; Unity throws an
            // AndroidJavaException for a Java method that is missing.
            throw new Exception("java.lang.NoSuchMethodError: " + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        /// <summary>
        /// The class name is only stored and checked in GetStatic; Unity looks the class up here
        /// and throws if Java has no such class.
        /// </summary>
        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)AndroidActivity.current;
            }
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }

    public class AndroidActivity : AndroidJavaObject
    {
        public static readonly AndroidActivity current = new AndroidActivity();

        public bool bannerShown;
        public int stopAdState, showVideoState, spotAdsShown, videosShown;
        readonly Dictionary<string, bool> paidOrders = new Dictionary<string, bool>();
        string orderId = "", payState = "";

        // For tests alone: the player paid this order.
        public void MarkPaid(string id)
        {
            paidOrders[id] = true;
        }

        protected override object Invoke(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "showBannerAd":
                    bannerShown = true;
                    return null;
                case "hideBannerAd":
                    bannerShown = false;
                    return null;
                case "showSpotAd":
                    spotAdsShown++;
                    stopAdState = 0;
                    return null;
                case "hideSpotAd":
                    return false;
                case "setStopAdState":
                    stopAdState = (int)args[0];
                    return null;
                case "returnStopAdState":
                    return stopAdState;
                case "showVideoAd":
                    videosShown++;
                    showVideoState = 0;
                    return null;
                case "setShowVideoState":
                    showVideoState = (int)args[0];
                    return null;
                case "returnShowVideoState":
                    return showVideoState;
                case "checkPlugin":
                    return "插件无问题";
                case "weixinPayAd":
                    orderId = Guid.NewGuid().ToString("N");
                    paidOrders[orderId] = false;
                    return null;
                case "returnOrderId":
                    return orderId;
                case "orderQuery":
                    payState = paidOrders.TryGetValue((string)args[0], out bool paid) && paid ? "SUCCESS" : "NOTPAY";
                    return null;
                case "returnPayState":
                    return payState;
            }
            return base.Invoke(methodName, args);
        }
    }
}

/*
 * Forwards payment calls to the current Android activity and saves the last order id in
 * PlayerPrefs under "orderId", where orderQuery reads it back. The calls guarded by a platform
 * check do nothing, or give empty strings, off Android.
 */
using System.Text;
using UnityEngine;

//此类用来操作微信支付。
public class BmobPay : MonoBehaviour 
{
    /// <summary>
    /// Static initializers run when the class is first used, so the activity is fetched at that
    /// point on every platform.
    /// </summary>
    static AndroidJavaClass mAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    static AndroidJavaObject mAndroidJavaObject = mAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
	
	// Use this for initialization
	void Start ()
	{
      
	}
	
	// Update is called once per frame
	void Update () 
	{
        
	}

    //初始化bmob支付插件。
    public static string checkPlugin()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            return mAndroidJavaObject.Call<string>("checkPlugin");
        }
        return string.Empty;
    }

    //微信支付。
    public static void weixinPayAd()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("weixinPayAd");
        }
        // Runs after the pay call on every platform, so off Android it overwrites "orderId" with
        // an empty string.
        saveOrderId();
    }

    //将订单Id存储到PlayerPrefs。
    public static void saveOrderId()
    {
        string s_OrderId = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            s_OrderId = mAndroidJavaObject.Call<string>("returnOrderId");
        }
        PlayerPrefs.SetString("orderId", s_OrderId);
    }

    //查询订单状态。
    public static void orderQuery()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("orderQuery", PlayerPrefs.GetString("orderId"));
        }
    }

    /// <summary>
    /// Unlike the other calls, this one has no platform check.
    /// </summary>
    public static string returnPayState()
    {
        return mAndroidJavaObject.Call<string>("returnPayState");
    }
}

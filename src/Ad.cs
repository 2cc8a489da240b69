using UnityEngine;

//此类用来操作广告。
public class Ad : MonoBehaviour
{
    /// <summary>
    /// The Android activity is fetched when a call below first goes to it, so the platform checks
    /// keep other platforms from needing it; the calls below go to that activity.
    /// </summary>
    static AndroidJavaClass mAndroidJavaClass;
    static AndroidJavaObject mActivity;
    static AndroidJavaObject mAndroidJavaObject
    {
        get
        {
            if (mActivity == null)
            {
                mAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                mActivity = mAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return mActivity;
        }
    }
	
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //广告：横幅广告。
    public static void showBanner()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("showBannerAd");
        }   
    }
    public static void hideBanner()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("hideBannerAd");
        }
    }

    //广告：插屏广告。
    public static void showSpotAd()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("showSpotAd");
        }
    }

    /// <summary>
    /// These calls have no platform check, so they need the Android activity.
    /// </summary>
    public static bool hideSpotAd()
    {
        return mAndroidJavaObject.Call<bool>("hideSpotAd");
    }

    public static bool returnSpotAdState()
    {
        // A state of 0 means the pause ad has finished.
        if (mAndroidJavaObject.Call<int>("returnStopAdState") == 0)
        {
            return true;
        }
        return false;
    }

    //0表示暂停广告结束了，-1表示开始显示暂停广告。
    public static void setStopAdState()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // -1 marks the pause ad as shown, per the note above.
            mAndroidJavaObject.Call("setStopAdState", -1);
        }
    }

    //视频广告
    public static void showVideo()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("showVideoAd");
        }
    }

    public static bool returnShowVideoState()
    {
        // A state of 0 counts as a finished video.
        if (mAndroidJavaObject.Call<int>("returnShowVideoState") == 0)
        {
            return true;
        }
        return false;
    }

    public static void setShowVideoState()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mAndroidJavaObject.Call("setShowVideoState", -1);
        }
    }
}

using System;
using UnityEngine;

public class CheckAppInstalled : MonoBehaviour
{
    public string bundleID = string.Empty;

    public string customParam = string.Empty;

    [NonSerialized]
    [HideInInspector]
    public bool     isInstalled = false;

    [NonSerialized]
    [HideInInspector]
    public Action<CheckAppInstalled> resultCallback = null;


    void Start()
    {
        isInstalled = false;
#if UNITY_ANDROID
        AndroidJavaObject launchIntent = null;
        try
        {
            // try to check
            AndroidJavaClass    jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject   joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject   packageManager = joCurrentActivity.Call<AndroidJavaObject>("getPackageManager");

            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception e)
        {
            // android check exception
            Debug.LogError("CheckAppInstalled exception " + e);
        }
        if (launchIntent != null)
        {
            isInstalled = true;
        }
#endif
        if (resultCallback != null)
        {
            resultCallback(this);
        }
        Destroy(gameObject);
    }
}

/*
 * Shows an Android toast with the given text by calling android.widget.Toast.makeText through
 * Unity's Java bridge, using the current activity's application context; any exception is
 * swallowed.
 */
using UnityEngine;
using System;

public class AndroidToast {
    public enum eToastType {
        eShort = 0,
        eLong = 1,
    }

    public static void Toast(string str, eToastType type) {
        Debug.Log("Toast:"+str);
        try {
            //======================带UnityPlayer的PlayerActivity的写法================
            //创建一个Java类
            AndroidJavaClass jclToast = new AndroidJavaClass("android.widget.Toast");
            AndroidJavaObject jclUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jclUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // The enum is cast to int, so eShort and eLong pass 0 and 1 as the toast duration.
            jclToast.CallStatic<AndroidJavaObject>("makeText", currentActivity.Call<AndroidJavaObject>("getApplicationContext"), str, (int)type).Call("show");

        } catch(Exception e) {
        }
    }
}

/*
 * Static helpers that return a millisecond timestamp and show fixed Android toast messages. Each
 * toast method gets the current activity from UnityPlayer, takes its application context and posts
 * a runnable with runOnUiThread that builds and shows a LENGTH_LONG toast. The toast methods work
 * only on an Android device, because the Java classes they look up are not available elsewhere.
 */
using System;
using UnityEngine;

public class GameTools
{
    /**
     * 获取13位时间戳
     */
    public static long timeInMillis()
    {
        // DateTime ticks are 100-nanosecond units. One second is 10,000,000 ticks, and dividing
        // that by 10000 gives 1000 milliseconds.
        var t1 = DateTime.UtcNow.Ticks;
        // UtcNow and this value count ticks from the same zero point, so their difference is the
        // UTC time since the Unix epoch, and the Kind of this value does not matter.
        var t0 = new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks;
        return (t1 - t0) / 10000;
    }

    /// <summary>
    /// 安卓toast自定义方法
    /// </summary>
    /// <param name="text"></param>
    public static void AndroidToast(string text)
    {
        // The activity, Toast class and context are fetched on the calling thread; only creating
        // and showing the toast runs on the Android UI thread.
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");
        //Toast必须在诶创建安卓线程中有调用
        //1 创建 Android线程
        jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            // The caller's text is placed between a fixed prefix and suffix, so passing a coin
            // count such as "50" puts that number in the middle of the message.
            Toast.CallStatic<AndroidJavaObject>("makeText", context, "您获得了" + text + "金币", Toast.GetStatic<int>("LENGTH_LONG")).Call("show");
        }));
    }
    
    public static void AndroidToastAgain()
    {
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");
        //Toast必须在诶创建安卓线程中有调用
        //1 创建 Android线程
        jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            //3调用Android线程方法
            //第一个参数是Android上下文 通过安卓的jar包调用静态方法
            Toast.CallStatic<AndroidJavaObject>("makeText", context, "您已经领取过该奖励!", Toast.GetStatic<int>("LENGTH_LONG")).Call("show");
        }));
    }
    
    /// <summary>
    /// Only the message text differs between this method and the other toast methods; the lookup
    /// and UI-thread steps are the same in each.
    /// </summary>
    public static void AndroidToastReward()
    {
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");
        //Toast必须在诶创建安卓线程中有调用
        //1 创建 Android线程
        jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            //3调用Android线程方法
            //第一个参数是Android上下文 通过安卓的jar包调用静态方法
            Toast.CallStatic<AndroidJavaObject>("makeText", context, "请上次领完24小时后再来领取！", Toast.GetStatic<int>("LENGTH_LONG")).Call("show");
        }));
    }

    public static void AndroidToastAdTips()
    {
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");
        //Toast必须在诶创建安卓线程中有调用
        //1 创建 Android线程
        jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            //3调用Android线程方法
            //第一个参数是Android上下文 通过安卓的jar包调用静态方法
            Toast.CallStatic<AndroidJavaObject>("makeText", context, "暂无广告！", Toast.GetStatic<int>("LENGTH_LONG")).Call("show");
        }));
    }
}

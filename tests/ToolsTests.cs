/*
 * Checks helpers with no Play scene. Toast texts reach the phone, and the time in milliseconds has
 * 13 digits. Entity loaded afresh reads a saved PlayerPrefs file, with absent keys left at 0. A
 * second AdsControl is refused while the first lives and takes over once the first is destroyed.
 */
using System;
using System.IO;
using System.Runtime.Loader;
using android.widget;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ToolsTests
{
    [Fact]
    public void ToastsReachThePhoneWithTheirText()
    {
        GameTools.AndroidToast("100");
        GameTools.AndroidToastAgain();
        GameTools.AndroidToastReward();
        GameTools.AndroidToastAdTips();

        // Only the last four toasts are compared, so toasts from earlier tests do not matter.
        Assert.Equal(new[] { "您获得了100金币", "您已经领取过该奖励!", "请上次领完24小时后再来领取！", "暂无广告！" }, Toast.shown.GetRange(Toast.shown.Count - 4, 4));
    }

    [Fact]
    public void TimeInMillisHasThirteenDigits()
    {
        Assert.Equal(13, GameTools.timeInMillis().ToString().Length);
    }

    [Fact]
    public void EntityHoldsWhatWasSavedBefore()
    {
        // A PlayerPrefs file of key=value lines, which PLAYERPREFS then points to.
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, new[] { "BestScore=321", "PlayCounter=7", "IsTutorial=100", "IsRateUsAble=100", "IsSoundSave=0.25", "IsItemMagneticAble=10", "achievement_miner=1" });
        System.Environment.SetEnvironmentVariable("PLAYERPREFS", path);

        // A new start of the program: the game's code loaded afresh reads Entity for the first time.
        Type entity = new AssemblyLoadContext("start", true).LoadFromAssemblyPath(typeof(Entity).Assembly.Location).GetType("Entity");
        // Reads a static field of the freshly loaded Entity type, not the one the tests already
        // use.
        object Saved(string name) => entity.GetField(name).GetValue(null);

        Assert.Equal(321, Saved("BestScore"));
        Assert.Equal(7, Saved("PlayCounter"));
        Assert.Equal(100, Saved("IsTutorial"));
        Assert.Equal(100, Saved("IsRateUsAble"));
        Assert.Equal(0.25f, Saved("IsSoundSave"));
        Assert.Equal(10, Saved("IsItemMagneticAble"));
        Assert.Equal(1, Saved("achievement_miner"));
        // A key absent from the file reads as 0.
        Assert.Equal(0, Saved("achievement_bomberman"));
    }

    [Fact]
    public void FirstManagerRegistersSecondIsRefused()
    {
        // An empty scene with no other objects, so the two managers are the only ones.
        Engine.AddScene("Empty", () => { });
        SceneManager.LoadScene("Empty");
        Engine.Frame();

        AdsControl first = new GameObject("First").AddComponent<AdsControl>();
        AdsControl second = new GameObject("Second").AddComponent<AdsControl>();

        // The first SetInstance succeeds. The second returns false while the first is alive.
        Assert.True(first.SetInstance());
        Assert.False(second.SetInstance());
        Assert.Same(first, AdsControl.Instance);

        Object.Destroy(first.gameObject);
        // After the first is destroyed and a frame runs, Instance moves to the second.
        Engine.Frame();
        Assert.Same(second, AdsControl.Instance);
    }
}

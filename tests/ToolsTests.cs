using System.IO;
using android.widget;
using UnityEngine;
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
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, new[] { "BestScore=321", "PlayCounter=7", "IsTutorial=100", "IsRateUsAble=100", "IsSoundSave=0.25", "IsItemMagneticAble=10", "achievement_miner=1" });
        System.Environment.SetEnvironmentVariable("PLAYERPREFS", path);

        // The static constructor is the first read at the program's start.
        typeof(Entity).TypeInitializer.Invoke(null, null);

        Assert.Equal(321, Entity.BestScore);
        Assert.Equal(7, Entity.PlayCounter);
        Assert.Equal(100, Entity.IsTutorial);
        Assert.Equal(100, Entity.IsRateUsAble);
        Assert.Equal(0.25f, Entity.IsSoundSave);
        Assert.Equal(10, Entity.IsItemMagneticAble);
        Assert.Equal(1, Entity.achievement_miner);
        Assert.Equal(0, Entity.achievement_bomberman);
    }

    [Fact]
    public void FirstManagerRegistersSecondIsRefused()
    {
        Engine.AddScene("Empty", () => { });
        SceneManager.LoadScene("Empty");
        Engine.Frame();

        AdsControl first = new GameObject("First").AddComponent<AdsControl>();
        AdsControl second = new GameObject("Second").AddComponent<AdsControl>();

        Assert.True(first.SetInstance());
        Assert.False(second.SetInstance());
        Assert.Same(first, AdsControl.Instance);

        Object.Destroy(first.gameObject);
        Engine.Frame();
        Assert.Same(second, AdsControl.Instance);
    }
}

/*
 * Drives the screens through Back, pause, home, restart, rate and rank. It reads which popups are
 * open and the cover and screen state afterwards. Ad and exit calls are checked through the last
 * PolyProxy call. The browser link is checked through captured console output.
 */
using System;
using System.IO;
using System.Linq;
using com.iwolong.ads.unity;
using UnityEngine;
using Xunit;

public class ScreenTests : PlayScene
{
    /// <summary>
    /// Names of active popups, in PopupObjs order rather than the order they opened.
    /// </summary>
    static string[] Open() => Scenes.popups.PopupObjs.Where(p => p.activeSelf).Select(p => p.name).ToArray();

    [Fact]
    public void BackClosesTheTopPopupFirstAndOpensExitOnTheMainScreen()
    {
        // With nothing open on the main screen, Back calls exitGame and opens the exit popup.
        Commands.Back();
        Assert.Equal("exitGame", PolyProxy.calls.Last());
        Assert.Equal(new[] { "Popup_GAME_EXIT" }, Open());
        Commands.Back();
        // The popup only reads as inactive after time runs, so each Back that closes one is
        // followed by a short Run.
        Run(0.3f);
        Assert.Empty(Open());

        StartGame();
        Commands.Back();
        Tap("BtnBack");
        // Back during play opened the pause popup, and BtnBack on it opened the title-exit popup
        // on top.
        Assert.Equal(new[] { "Popup_PAUSE", "Popup_TITLE_EXIT" }, Open());
        Commands.Back();
        Run(0.3f);
        Assert.Equal(new[] { "Popup_PAUSE" }, Open());
        Commands.Back();
        Run(0.3f);
        Assert.Empty(Open());
    }

    [Fact]
    public void HomeRestartAndBackToTitle()
    {
        StartGame();
        Tap("BtnPause");
        Tap("BtnHome");
        Run(1.5f);
        // The top cover rests at 200 on the main screen, against 740 once a game has started. All
        // twelve lowest rows are cleared.
        Assert.Equal(200f, Scenes.screen.CoverUp.localPosition.y);
        Assert.Equal(SCREEN_EVENT_TYPE.MAIN, Scenes.screen.CURRENT_SCREEN);
        Assert.All(Rows(12), row => Assert.Equal("........", row));

        StartGame();
        // Keeps the block of the first filled cell in the bottom row, to follow it through the
        // restart.
        Transform block = BlockAt(Enumerable.Range(0, 8).First(x => GameController.grid[x, 0] != null), 0);
        Tap("BtnPause");
        Tap("BtnReStart");
        Run(1f);
        // One second into the restart the old block has a Rigidbody2D. Five seconds later it is
        // destroyed and new rows are in place.
        Assert.NotNull(block.GetComponent<Rigidbody2D>());
        Run(5f);
        Assert.True(block == null);
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        Assert.All(Rows(2), row => Assert.Contains('#', row));

        Tap("BtnBack");
        Tap("BtnBackYes");
        Run(1.5f);
        Assert.Equal(200f, Scenes.screen.CoverUp.localPosition.y);
        Assert.Equal(SCREEN_EVENT_TYPE.MAIN, Scenes.screen.CURRENT_SCREEN);
    }

    [Fact]
    public void RateUsOpensAtItsPlayCountsUntilRated()
    {
        Entity.PlayCounter = 5;
        StartGame();
        Assert.True(Popup(POP_EVENT_TYPE.RATE_US).activeSelf);

        // Opening the store link writes a "[url]" line to the console, so output is captured
        // around the tap and then restored.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Tap("BtnRate");
        Console.SetOut(console);
        Assert.Equal("[url] market://details?id=" + Application.identifier, output.ToString().Trim());
        Assert.Equal(100, PlayerPrefs.GetInt("IsRateUsAble", 0));
        Run(0.4f);
        Assert.False(Popup(POP_EVENT_TYPE.RATE_US).activeSelf);

        Entity.PlayCounter = 10;
        // OnReview returns true when it does not ask. Rating saved IsRateUsAble as 100, so count
        // 10 no longer asks.
        Assert.True(Scenes.screen.OnReview());
    }

    [Fact]
    public void RateUsAsksOnlyAtPlayCountsFiveTenTwentyAndThirty()
    {
        foreach (var (count, asks) in new[] { (4, false), (5, true), (6, false), (10, true), (15, false), (20, true), (30, true), (31, false) })
        {
            Entity.PlayCounter = count;
            // OnReview is false exactly where asks is true, for example at 5 and 30 but not at 6
            // or 31.
            Assert.Equal(!asks, Scenes.screen.OnReview());
        }
    }

    [Fact]
    public void RankPanelOpensWithAnInterstitialAndCloses()
    {
        Tap("BtnRank");
        Assert.Equal("showInterstitialAd YOUR_INTERSTITIAL_AD_ID", PolyProxy.calls.Last());
        Assert.NotNull(GameObject.Find("RankPanel"));
        Tap("BtnRankClose");
        Assert.Null(GameObject.Find("RankPanel"));
    }
}

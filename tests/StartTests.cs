/*
 * Follows the program from Splash through Loading into Play. It checks camera size per screen
 * height and what the Start button does. It runs the tutorial for a fresh save, where the
 * constructor left IsTutorial at 0. It also scores one cleared row.
 */
using UnityEngine;
using Xunit;

public class StartTests : PlayScene
{
    [Fact]
    public void SplashLoadsLoadingAfterThreeSeconds()
    {
        Load("Splash");
        // The switch to Loading falls between 2.9 and 3.1 seconds.
        Run(2.9f);
        Assert.Equal("Splash", Engine.scene);
        Run(0.2f);
        Assert.Equal("Loading", Engine.scene);
    }

    [Fact]
    public void LoadingFillsTheBarFadesAndActivatesPlay()
    {
        Load("Loading");
        Transform bar = GameObject.Find("ProgressBar").transform;
        CanvasGroup canvas = GameObject.Find("Loading").GetComponent<CanvasGroup>();
        float barBefore = 0f, alphaBefore = 1f;
        // The loop saves the bar scale and alpha from the last frame spent in Loading. It stops at
        // 300 frames if Play never loads.
        for (int frame = 0; frame < 300 && Engine.scene == "Loading"; frame++)
        {
            barBefore = bar.localScale.x;
            alphaBefore = canvas.alpha;
            Engine.Frame();
        }
        Assert.Equal("Play", Engine.scene);
        // The bar is full and the fade nearly done on the frame before Play activates.
        Assert.Equal(1f, barBefore);
        Assert.True(alphaBefore < 0.1f);
    }

    [Fact]
    public void CameraSizeFollowsTheScreenRatio()
    {
        // Only the height changes. Each pair gives the orthographic size Play sets after loading
        // at that height.
        foreach (var (height, size) in new[] { (2340, 9.9f), (1920, 8.3f), (1350, 8.7f) })
        {
            Screen.height = height;
            Load("Play");
            Assert.Equal(size, Camera.main.orthographicSize);
        }
    }

    [Fact]
    public void StartOpensTheCoversPushesRowsAndShowsTheMagnetNoticeOnce()
    {
        Entity.IsTutorial = 100;
        Tap("BtnStart");
        // The play button's animator is turned off as soon as Start is tapped.
        Assert.False(Scenes.screen.PlayButtonInBox.GetComponent<Animator>().enabled);
        Run(3f);

        Assert.Equal(740f, Scenes.screen.CoverUp.localPosition.y);
        Assert.Equal(SCREEN_EVENT_TYPE.PLAY, Scenes.screen.CURRENT_SCREEN);
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        Assert.All(Rows(2), row => Assert.Contains('#', row));
        // On the first start the magnet notice opens, and IsItemMagneticAble is saved as 10 so the
        // second start below skips it.
        Assert.True(Popup(POP_EVENT_TYPE.ALERT_2).activeSelf);
        Assert.Equal(10, PlayerPrefs.GetInt("IsItemMagneticAble", 0));

        Tap("BtnAlertOk");
        Tap("BtnPause");
        Tap("BtnHome");
        Run(2f);
        Tap("BtnStart");
        Run(3f);
        Assert.False(Popup(POP_EVENT_TYPE.ALERT_2).activeSelf);
    }

    [Fact]
    public void TutorialPutsWrongDropsBackThenShowsTheMagnetNotice()
    {
        Tap("BtnStart");
        Run(3f);
        // Dropping the first tutorial block into column 2 is refused, and the block goes back to x
        // 5.
        Commands.Drag(5, 1, 2);
        Run(1f);
        Assert.Equal(5f, BlockAt(5, 1).position.x);

        // Each tutorial step lights the block at (x, y), which must then be dropped into column
        // target.
        foreach (var (x, y, target) in new[] { (5, 1, 3), (0, 1, 4), (2, 1, 3), (6, 4, 4) })
        {
            Assert.True(BlockAt(x, y).Find("Tuto_light").gameObject.activeSelf);
            Commands.Drag(x, y, target);
            Run(6f);
        }

        Assert.True(Popup(POP_EVENT_TYPE.ALERT_2).activeSelf);
        Assert.Equal(10, PlayerPrefs.GetInt("IsItemMagneticAble", 0));
        Assert.Equal(100, PlayerPrefs.GetInt("IsTutorial", 0));
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        // The tutorial leaves the score at 0.
        Assert.Equal(0, Game.CurrentScore);
        Assert.All(Rows(2), row => Assert.Contains('#', row));
    }

    [Fact]
    public void DropClearsTheRowScoresAndBringsUpANewRow()
    {
        // Block e sits at (0, 1). The bottom row's only gap is x 3.
        Board("e....ff.",
              "ccc.dddd");
        Commands.Drag(0, 1, 3);
        Run(1f);
        Assert.Equal("8", Game.UI_CurrentScore.text);
        // The fresh save holds BestScore 0, so the best score follows the new score of 8 and the
        // trophy shows.
        Assert.Equal("8", Game.UI_BestScore.text);
        Assert.True(Game.UI_BestTrophy.enabled);
        Run(3f);
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        Assert.All(Rows(2), row => Assert.Contains('#', row));
    }
}

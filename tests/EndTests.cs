/*
 * Checks how a game ends. After Lose, the score-guard popup offers a continue by reward video and
 * counts down. The continue is offered only once per game. When declined or run out, the result
 * screen follows, counts up the score and saves it. On a new best it also reports the score to
 * Social and shows an interstitial ad.
 */
using System.Linq;
using com.iwolong.ads.unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndTests : PlayScene
{
    /// <summary>
    /// Finds a named Text under the result screen of the given type, using the enum's value as the
    /// index into ResultObjs.
    /// </summary>
    static Text ResultText(SCREEN_EVENT_TYPE screen, string name) => Scenes.screen.ResultObjs[(int)screen].transform.Find(name).GetComponent<Text>();

    [Fact]
    public void GameOverDimsTheBoardAndTheRewardVideoContinuesWithRowsTwoToSevenCleared()
    {
        Lose();
        Assert.Equal(GAME_EVENT_TYPE.FINISH, Game.CURRENT_STATE);
        // At game over the board's blocks are drawn dimmed, at 0.4 alpha.
        Assert.Equal(0.4f, BlockAt(0, 0).Find("BlockImage").GetComponent<SpriteRenderer>().color.a);
        Assert.True(Popup(POP_EVENT_TYPE.SCORE_GUARD).activeSelf);
        Assert.Equal("5", Popup(POP_EVENT_TYPE.SCORE_GUARD).transform.Find("TextCounter").GetComponent<Text>().text);

        Tap("BtnContinueYes");
        // Accepting asks the ad SDK for a reward video at once, before any time passes.
        Assert.Equal("showRewardAd YOUR_REWARD_AD_ID", PolyProxy.calls.Last());
        Run(3f);
        Assert.False(Popup(POP_EVENT_TYPE.SCORE_GUARD).activeSelf);
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        // The last four of the ten rows are the bottom ones, each left with two blocks on the
        // left, and the six above them are empty.
        Assert.Equal(new[] { "##......", "##......", "##......", "##......" }, Rows(10).Skip(6));
        Assert.All(Rows(10).Take(6), row => Assert.Equal("........", row));

        Lose();
        // Losing a second time shows no popup and goes on to the game-over screen.
        Assert.False(Popup(POP_EVENT_TYPE.SCORE_GUARD).activeSelf);
        Run(4f);
        Assert.True(Scenes.screen.ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].activeSelf);
    }

    [Fact]
    public void ContinueCounterRunsOutAndEndsTheGame()
    {
        Lose();
        Run(3.5f);
        // After 3.5 s the counter, which started at 5, reads 1, and the game is still waiting at
        // FINISH.
        Assert.Equal("1", Popup(POP_EVENT_TYPE.SCORE_GUARD).transform.Find("TextCounter").GetComponent<Text>().text);
        Assert.Equal(GAME_EVENT_TYPE.FINISH, Game.CURRENT_STATE);
        Run(5f);
        Assert.False(Popup(POP_EVENT_TYPE.SCORE_GUARD).activeSelf);
        Assert.True(Scenes.screen.ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].activeSelf);
        // Once the counter runs out, the game-over result shows, and the screen state is back at
        // MAIN.
        Assert.Equal(SCREEN_EVENT_TYPE.MAIN, Scenes.screen.CURRENT_SCREEN);
    }

    static void EndWith(int score)
    {
        Lose();
        // Setting the score after Lose fixes what the result and the saved best will show.
        Game.CurrentScore = score;
        Tap("BtnContinueNo");
        // This declines the continue, then waits 5 s for the result to finish counting up.
        Run(5f);
    }

    [Fact]
    public void ResultCountsUpAndANewBestShowsTheRecordScreenSavesReportsAndShowsAnAd()
    {
        EndWith(40);
        Assert.True(Scenes.screen.ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].activeSelf);
        Assert.Equal("40", ResultText(SCREEN_EVENT_TYPE.GAMEOVER, "TextScore").text);
        // The first finished game saves a play count of 1 and its score as the best.
        Assert.Equal(1, PlayerPrefs.GetInt("PlayCounter", 0));
        Assert.Equal(40, PlayerPrefs.GetInt("BestScore", 0));

        Entity.IsTutorial = 100;
        Entity.IsItemMagneticAble = 10;
        Tap("ReBtnStart");
        Run(3f);
        // 50 beats the saved 40, so the second game ends on the new-record screen.
        EndWith(50);
        Assert.True(Scenes.screen.ResultObjs[(int)SCREEN_EVENT_TYPE.NEW_RECORD].activeSelf);
        Assert.Equal("50", ResultText(SCREEN_EVENT_TYPE.NEW_RECORD, "TextBest").text);
        Assert.Equal(50, PlayerPrefs.GetInt("BestScore", 0));
        Assert.Equal("leaderboard_best_score 50", Social.reported.Last());
        Assert.Equal("showInterstitialAd " + AdManagero.INTERSTITIAL_AD_POSTION_SUCCESS, PolyProxy.calls.Last());
    }
}

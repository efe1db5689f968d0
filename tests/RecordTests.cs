/*
 * Checks achievements and rank tiers. Each achievement is saved once to Entity and PlayerPrefs and
 * reported at 100. Calling the same recorder twice reports once. Moves that lift the score past a
 * rank show its tier text and call a rewarded video ad.
 */
using System.Linq;
using com.iwolong.ads.unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RecordTests : PlayScene
{
    [Fact]
    public void AchievementsAreSavedAndReportedAtTheirEvents()
    {
        // The bottom row is full except x 7 and holds bomb 1 at x 3. Block m sits at (6, 1).
        Board("...w....",
              "..y2z.m.",
              "aaa1bbb.");
        int before = Social.reported.Count;
        Game.CurrentScore = 795;
        // Drops m from column 6 into column 7, the one gap in the bottom row.
        Commands.Drag(6, 1, 7);
        Run(6f);
        Entity.PlayCounter = 99;
        Lose();
        Tap("BtnContinueNo");
        Run(3f);

        foreach (string name in new[] { "achievement_1st_block_remove", "achievement_bomberman", "achievement_elementary_level_license", "achievement_thank_you" })
        {
            Assert.Equal(1, (int)typeof(Entity).GetField(name).GetValue(null));
            Assert.Equal(1, PlayerPrefs.GetInt(name, 0));
            // Skipping the reports made before the moves, exactly one entry must read "name 100".
            Assert.Single(Social.reported.Skip(before), name + " 100");
        }
    }

    [Fact]
    public void AnAchievementIsRecordedOnlyOnce()
    {
        int reported = Social.reported.Count;
        Global.Instance.RecordAchievement_achievement_miner();
        Global.Instance.RecordAchievement_achievement_miner();
        // The second call adds no report, so only one entry follows the earlier count.
        Assert.Equal(new[] { "achievement_miner 100" }, Social.reported.Skip(reported));
        Assert.Equal(1, Entity.achievement_miner);
    }

    [Fact]
    public void PassingARankShowsItsTierWithAVideoAd()
    {
        // The four lower rows each have their only gap at x 4. Block m starts at (5, 4).
        Board(".....mno",
              "aaaa.bbb",
              "cccc.ddd",
              "eeee.fff",
              "gggg.hhh");
        Text tier = Game.UI_CurrentScore.transform.parent.parent.Find("GongXiPanel").Find("Text2").GetComponent<Text>();
        Game.CurrentScore = 95;
        Commands.Drag(5, 4, 4);
        Run(2f);
        Assert.Equal("您已进阶至青铜积木师,请继续加油！", tier.text);
        // The tier panel comes with a rewarded ad call.
        Assert.Equal("fullRewardAd YOUR_AD_UNIT_ID", PolyProxy.calls.Last());
        Tap("BtnGongXiClose");
        Assert.False(tier.transform.parent.gameObject.activeSelf);

        // A later move from a higher score must reopen the closed panel with the next tier's text.
        Game.CurrentScore = 295;
        Commands.Drag(6, 3, 4);
        Run(2f);
        Assert.Equal("您已进阶至白银积木师,请继续加油！", tier.text);
        Assert.True(tier.transform.parent.gameObject.activeSelf);
    }
}

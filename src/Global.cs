/*
 * Each public RecordAchievement_ method passes one Entity field by reference, with a key equal to
 * that field's name, to RecordAchievement, which records it at most once. RecordBoard hands a
 * score straight to the leaderboard, and go_market opens the store page for the running app's
 * identifier.
 */
using UnityEngine;

/// <summary>
/// Achievements, the leaderboard and the store page. Each achievement is recorded once: saved under
/// the same key Entity loads it from, and reported to the Play Games service.
/// </summary>
public class Global : SingletonComponent<Global>
{
    /// <summary>
    /// Leaderboard id passed to Social.ReportScore by RecordBoard.
    /// </summary>
    const string LEADERBOARD_BEST_SCORE = "leaderboard_best_score";

    /// <summary>
    /// The wrappers differ only in field and key; a new achievement needs an Entity field and a
    /// wrapper whose key matches the name Entity loads it under.
    /// </summary>
    public void RecordAchievement_achievement_1st_combo()
    {
        RecordAchievement(ref Entity.achievement_1st_combo, "achievement_1st_combo");
    }

    public void RecordAchievement_achievement_1st_block_remove()
    {
        RecordAchievement(ref Entity.achievement_1st_block_remove, "achievement_1st_block_remove");
    }

    public void RecordAchievement_achievement_bomberman()
    {
        RecordAchievement(ref Entity.achievement_bomberman, "achievement_bomberman");
    }

    public void RecordAchievement_achievement_miner()
    {
        RecordAchievement(ref Entity.achievement_miner, "achievement_miner");
    }

    public void RecordAchievement_achievement_5_combo_complete()
    {
        RecordAchievement(ref Entity.achievement_5_combo_complete, "achievement_5_combo_complete");
    }

    public void RecordAchievement_achievement_10_combo_complete()
    {
        RecordAchievement(ref Entity.achievement_10_combo_complete, "achievement_10_combo_complete");
    }

    public void RecordAchievement_achievement_15_combo_complete()
    {
        RecordAchievement(ref Entity.achievement_15_combo_complete, "achievement_15_combo_complete");
    }

    public void RecordAchievement_achievement_20_combo_complete()
    {
        RecordAchievement(ref Entity.achievement_20_combo_complete, "achievement_20_combo_complete");
    }

    public void RecordAchievement_achievement_elementary_level_license()
    {
        RecordAchievement(ref Entity.achievement_elementary_level_license, "achievement_elementary_level_license");
    }

    public void RecordAchievement_achievement_junior_level_license()
    {
        RecordAchievement(ref Entity.achievement_junior_level_license, "achievement_junior_level_license");
    }

    public void RecordAchievement_achievement_senior_level_license()
    {
        RecordAchievement(ref Entity.achievement_senior_level_license, "achievement_senior_level_license");
    }

    public void RecordAchievement_achievement_expert_level_license()
    {
        RecordAchievement(ref Entity.achievement_expert_level_license, "achievement_expert_level_license");
    }

    public void RecordAchievement_achievement_master_of_block()
    {
        RecordAchievement(ref Entity.achievement_master_of_block, "achievement_master_of_block");
    }

    public void RecordAchievement_achievement_god_of_block()
    {
        RecordAchievement(ref Entity.achievement_god_of_block, "achievement_god_of_block");
    }

    public void RecordAchievement_achievement_thank_you()
    {
        RecordAchievement(ref Entity.achievement_thank_you, "achievement_thank_you");
    }

    public void RecordAchievement_achievement_god_bless_you()
    {
        RecordAchievement(ref Entity.achievement_god_bless_you, "achievement_god_bless_you");
    }

    public void RecordAchievement_achievement_we_love_you_so_much()
    {
        RecordAchievement(ref Entity.achievement_we_love_you_so_much, "achievement_we_love_you_so_much");
    }

    /// <summary>
    /// Any nonzero value means already recorded: the first call with 0 sets the field to 1, saves
    /// it and reports, and every later call returns at once. Because ref reaches Entity's own
    /// field, the guard holds for the session without reading PlayerPrefs again.
    /// </summary>
    void RecordAchievement(ref int achievement, string key)
    {
        if (achievement != 0)
        {
            return;
        }
        achievement = 1;
        PlayerPrefs.SetInt(key, 1);
        // Progress 100 reports the achievement as complete. The field is already set and the
        // callback only logs, so a failed report is not retried here.
        Social.ReportProgress(key, 100, success => Debug.Log("ReportProgress " + key + " " + success));
    }

    /// <summary>
    /// Reports whatever score it is given on every call, with no check against a saved best; the
    /// callback only logs the outcome.
    /// </summary>
    public void RecordBoard(int score)
    {
        Social.ReportScore(score, LEADERBOARD_BEST_SCORE, success => Debug.Log("ReportScore " + score + " " + success));
    }

    public void go_market()
    {
        // The market: scheme asks Android to open the store app at this package's page.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}

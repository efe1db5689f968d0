/*
 * A static class that holds the game's global score, settings, ad and achievement values. Its
 * static constructor loads most of them from PlayerPrefs the first time any member is touched.
 * Assigning a field changes only memory and never writes PlayerPrefs.
 */
using UnityEngine;

public static class Entity
{
    /// <summary>
    /// Each PlayerPrefs key read in the constructor is the field's own name, so renaming a key here
    /// would drop the player's stored value.
    /// </summary>
    public static int BestScore;
    /// <summary>
    /// Not read from PlayerPrefs, so it starts at zero on every launch.
    /// </summary>
    public static int CurrentScore;

    public static int IsTutorial;
    public static int IsRateUsAble;
    public static int IsItemMagneticAble;
    /// <summary>
    /// The initializer runs before the static constructor, so the stored PlayerPrefs value replaces
    /// this 0.5 whenever one exists.
    /// </summary>
    public static float IsSoundSave = .5f;
    public static int PlayCounter;

    #region admob
    /// <summary>
    /// These flags and the counter are never loaded, so they reset to these defaults on every
    /// launch.
    /// </summary>
    public static bool google_login_flag = true;
    public static bool admob_banner_flag = true;
    public static bool admob_InterstitialAd_flag = true;
    public static int admob_InterstitialAd_counter = 0;
    public static bool admob_rewardAd_flag = true;
    #endregion

    #region achievement (not update.)
    public static int achievement_1st_combo;
    public static int achievement_1st_block_remove;

    public static int achievement_bomberman;
    public static int achievement_miner;

    public static int achievement_5_combo_complete;
    public static int achievement_10_combo_complete;
    public static int achievement_15_combo_complete;
    public static int achievement_20_combo_complete;

    public static int achievement_elementary_level_license;
    public static int achievement_junior_level_license;
    public static int achievement_senior_level_license;
    public static int achievement_expert_level_license;

    public static int achievement_master_of_block;
    public static int achievement_god_of_block;

    public static int achievement_thank_you;
    public static int achievement_god_bless_you;
    public static int achievement_we_love_you_so_much;
    #endregion

    /// <summary>
    /// Any key that is missing falls back to 0, or to 0.5 for sound, which means a first launch
    /// starts with no best score, tutorial flag or achievements.
    /// </summary>
    static Entity()
    {
        BestScore = PlayerPrefs.GetInt("BestScore", 0);
        PlayCounter = PlayerPrefs.GetInt("PlayCounter", 0);
        IsTutorial = PlayerPrefs.GetInt("IsTutorial", 0);
        IsRateUsAble = PlayerPrefs.GetInt("IsRateUsAble", 0);
        // Read with GetFloat, so it must also be saved with SetFloat; a value stored with SetInt
        // would not be found, and this would return 0.5.
        IsSoundSave = PlayerPrefs.GetFloat("IsSoundSave", .5f);
        IsItemMagneticAble = PlayerPrefs.GetInt("IsItemMagneticAble", 0);

        achievement_1st_combo = PlayerPrefs.GetInt("achievement_1st_combo", 0);
        achievement_1st_block_remove = PlayerPrefs.GetInt("achievement_1st_block_remove", 0);

        achievement_bomberman = PlayerPrefs.GetInt("achievement_bomberman", 0);
        achievement_miner = PlayerPrefs.GetInt("achievement_miner", 0);

        achievement_5_combo_complete = PlayerPrefs.GetInt("achievement_5_combo_complete", 0);
        achievement_10_combo_complete = PlayerPrefs.GetInt("achievement_10_combo_complete", 0);
        achievement_15_combo_complete = PlayerPrefs.GetInt("achievement_15_combo_complete", 0);
        achievement_20_combo_complete = PlayerPrefs.GetInt("achievement_20_combo_complete", 0);

        achievement_elementary_level_license = PlayerPrefs.GetInt("achievement_elementary_level_license", 0);
        achievement_junior_level_license = PlayerPrefs.GetInt("achievement_junior_level_license", 0);
        achievement_senior_level_license = PlayerPrefs.GetInt("achievement_senior_level_license", 0);
        achievement_expert_level_license = PlayerPrefs.GetInt("achievement_expert_level_license", 0);

        achievement_master_of_block = PlayerPrefs.GetInt("achievement_master_of_block", 0);
        achievement_god_of_block = PlayerPrefs.GetInt("achievement_god_of_block", 0);

        achievement_thank_you = PlayerPrefs.GetInt("achievement_thank_you", 0);
        achievement_god_bless_you = PlayerPrefs.GetInt("achievement_god_bless_you", 0);
        achievement_we_love_you_so_much = PlayerPrefs.GetInt("achievement_we_love_you_so_much", 0);
    }
}

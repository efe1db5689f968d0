/*
 * A singleton MonoBehaviour that forwards ad, login and exit requests to a static Android Java
 * proxy class through AndroidJavaClass.CallStatic, passing ad position strings from its constants.
 * Awake stores the instance and creates the proxy, so other scripts that go through instance
 * depend on this object having woken first. Messages from the Java side arrive in AndroidCallUnity
 * as JSON parsed into ADclass, and only the "onReward" function triggers game logic. The shared
 * bannerIsExist flag is set by BannerCall before it requests a banner and cleared by
 * CloseBannerCall.
 */
using UnityEngine;
using LitJson;
using UnityEngine.SceneManagement;

[System.Serializable]
public class ADclass
{
    /// <summary>
    /// Filled by JsonMapper from the JSON keys of the same names, so the Java side's key names must
    /// match these field names exactly.
    /// </summary>
    public string function;
    public string message;
    public string position;
}

public class AdManagero : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with two AdManagero objects the last one to wake wins.
    /// </summary>
    private static AdManagero _instance;

    public static AdManagero instance
    {
        get { return _instance; }
    }

    public AndroidJavaClass AdHandler;
    private ADclass aDclass;
    public bool gx = false;
    
    //Banner广告
    public const string BANNER_AD_POSTION = "132373";
    //游戏中暂停时调用插屏广告
    public const string INTERSTITIAL_AD_POSTION_PAUSE = "132375";
    //游戏失败时插屏广告
    public const string INTERSTITIAL_AD_POSTION_FAILED = "132376";
    //游戏胜利时插屏广告
    public const string INTERSTITIAL_AD_POSTION_SUCCESS = "132377";
    //游戏设置界面插屏广告
    public const string INTERSTITIAL_AD_POSTION_SETTING = "132378";
    //点击每日签到按钮
    public const string INTERSTITAL_AD_POSTION_DAILYREWARD = "132379";
    public const string INTERSTITAL_AD_POSTION_BUYGUN = "132380";
    public const string INTERSTITAL_AD_POSTION_GAMEAGIAN = "132381";
    public const string INTERSTITAL_AD_POSTION_DOUBLECOINREWARD = "126154";
    
    
    public const string REWARDS_AD_POSTION = "132382";
    public const string REWARDS_MOENY_AD_POSTION = "132383";
    
    public bool bannerIsExist = false;

    private void Awake()
    {
        _instance = this;
        // Every ad, login and exit method calls through AdHandler, so none of them may run before
        // this Awake.
        AdHandler = new AndroidJavaClass("com.iwolong.ads.unity.PolyProxy");
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the Back key arrives as Escape, and quitting goes to the Java side's exitGame
        // instead of Application.Quit.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            GameQuit();
        }
    }
    
    public void AndroidCallUnity(string msg)
    {
        // Malformed JSON makes LitJson throw here, before any branch runs.
        aDclass = JsonMapper.ToObject<ADclass>(msg);
        string function = aDclass.function;
        string rmessage = aDclass.message;
        string rposition = aDclass.position;


        if (function == "onReward")
        {
            // If the active scene has no ScreenManager, FindObjectOfType returns null and this
            // line throws.
            Object.FindObjectOfType<ScreenManager>().YesContinuePop();
        }
    }
    
    /// <summary>
    /// banner广告位关闭时回调接口
    /// </summary>
    /// <param name="msg"></param>
    public void CloseBannerCall(string msg)
    {
        // Clearing the flag lets BannerCall resume adding frame time toward its next 15-second
        // banner request.
        instance.bannerIsExist = false;
    }
    
    //授权
    public  void requestPermission()
    {
        // The name of AndroidCallUnity is passed as a string, so renaming that method would leave
        // this argument pointing at nothing.
        AdHandler.CallStatic("requestPermission","物体名字", "AndroidCallUnity");
    }
    //显示Banner
    public void Banner(string InteAdCodeId)
    {
        print("调用了Banner");
        AdHandler.CallStatic("showBannerAd", InteAdCodeId);
    }
    //显示插屏广告
    public void InterstitialAd(string InteAdCodeId)
    {
        AdHandler.CallStatic("showInterstitialAd", InteAdCodeId);
    }
    //*显示全屏视频
    public void fullVideoAd(string InteAdCodeId)
    {
        AdHandler.CallStatic("fullRewardAd", InteAdCodeId);//视频广告
    }
    //显示奖励视频
    public void RewardAd(string InteAdCodeId)
    {
        AdHandler.CallStatic("showRewardAd", InteAdCodeId);//视频广告
    }
    //登录接口
    public void Login()
    {
        AdHandler.CallStatic("login");
    }

    //退出游戏
    public void GameQuit()
    {
        AdHandler.CallStatic("exitGame");
    }
}

using UnityEngine;

/// <summary>
/// 简单调用解决banner广告自动关闭无法正常弹出的问题
/// </summary>
public class BannerCall : MonoBehaviour
{
    private float time;
    private float bannerTime;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the banner on the first frame, then again once 15 seconds have been counted while
        // no banner is up.
        if (time == 0 || time - bannerTime >= 15f)
        {
            // A small non-zero start keeps the zero check from firing every frame; bannerTime
            // matches it so the difference restarts at 0.
            time = 0.01f;
            bannerTime = time;
            AdManagero.instance.bannerIsExist = true;
            AdManagero.instance.Banner(AdManagero.BANNER_AD_POSTION);
            Debug.Log("UnityBanner调用");
        }
        if(!AdManagero.instance.bannerIsExist)
        {
            // Time only accumulates while the banner is closed, so 15 seconds means 15 seconds
            // without a banner.
            time += Time.deltaTime;
            Debug.Log("UnityBanner调用2");
        }
    }
}

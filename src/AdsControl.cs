/*
 * Shows the success-position interstitial through AdManagero's instance.
 */
using UnityEngine;

public class AdsControl : SingletonComponent<AdsControl>
{
    public void showAds()
    {
        AdManagero.instance.InterstitialAd(AdManagero.INTERSTITIAL_AD_POSTION_SUCCESS);
    }
}

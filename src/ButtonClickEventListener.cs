using UnityEngine;

public class ButtonClickEventListener : MonoBehaviour
{
    public GameObject rankPanel;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Shows an interstitial and opens the rank panel right away, without waiting for the ad to
    /// close.
    /// </summary>
    public void clickButton()
    {
        AdManagero.instance.InterstitialAd("YOUR_INTERSTITIAL_AD_ID");
        rankPanel.SetActive(true);
    }
    public void clickButton2()
    {
        rankPanel.SetActive(false);
    }

    /// <summary>
    /// Reward is granted later through AndroidCallUnity's "onReward" callback, not here.
    /// </summary>
    public void yes()
    {
        AdManagero.instance.RewardAd("YOUR_REWARD_AD_ID");
    }
}

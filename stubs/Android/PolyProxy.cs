// Stand-in for the ad SDK's Java proxy class com.iwolong.ads.unity.PolyProxy (ad services are not
// rebuilt). Each call is printed as "[ads] <call> <id>" and kept; a reward video is played at once
// and its reward sent back to the game object named AdManagero, as the SDK does.
using System;
using System.Collections.Generic;
using com.unity3d.player;

namespace com.iwolong.ads.unity
{
    public static class PolyProxy
    {
        public static readonly List<string> calls = new List<string>();

        static void Keep(string call)
        {
            calls.Add(call);
            Console.WriteLine("[ads] " + call);
        }

        public static void requestPermission(string gameObjectName, string methodName)
        {
            Keep("requestPermission " + gameObjectName + " " + methodName);
        }

        public static void showBannerAd(string id) { Keep("showBannerAd " + id); }
        public static void showInterstitialAd(string id) { Keep("showInterstitialAd " + id); }
        public static void fullRewardAd(string id) { Keep("fullRewardAd " + id); }
        public static void login() { Keep("login"); }
        public static void exitGame() { Keep("exitGame"); }

        public static void showRewardAd(string id)
        {
            Keep("showRewardAd " + id);
            UnityPlayer.UnitySendMessage("AdManagero", "AndroidCallUnity", "{\"function\":\"onReward\",\"message\":\"\",\"position\":\"" + id + "\"}");
        }

        /// <summary>
        /// For the host: the player closes the banner.
        /// </summary>
        public static void closeBanner()
        {
            UnityPlayer.UnitySendMessage("AdManagero", "CloseBannerCall", "");
        }
    }
}

/*
 * Checks, through the call log that PolyProxy keeps, that banner, login and permission requests
 * reach the ad SDK with their arguments. Each test starts on a scene that has already made its
 * first banner request.
 */
using System.Linq;
using com.iwolong.ads.unity;
using Xunit;

public class AdTests : PlayScene
{
    [Fact]
    public void BannerShowsAtTheFirstFrameAndAgainFifteenSecondsAfterItIsClosed()
    {
        Assert.Equal("showBannerAd 132373", PolyProxy.calls.Last());
        int calls = PolyProxy.calls.Count;
        Run(20f);
        Assert.Equal(calls, PolyProxy.calls.Count);

        PolyProxy.closeBanner();
        // After 14.9 s nothing new is logged, and the further 0.2 s crosses the 15 s mark, so the
        // banner request comes again.
        Run(14.9f);
        Assert.Equal(calls, PolyProxy.calls.Count);
        Run(0.2f);
        Assert.Equal("showBannerAd 132373", PolyProxy.calls.Last());
    }

    [Fact]
    public void LoginAndThePermissionRequestReachTheAdSdk()
    {
        Tap("BtnLogin");
        Assert.Equal("login", PolyProxy.calls.Last());
        AdManagero.instance.requestPermission();
        Assert.Equal("requestPermission 物体名字 AndroidCallUnity", PolyProxy.calls.Last());
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Purchasing;
using Xunit;

public class StoreAndCrossTests : SceneTest
{
    [Fact]
    public void APurchaseAnswersUnpaidAndPaysOnlyWhenTheTestSetsTheStore()
    {
        // By default the store stub fails the purchase.
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.roller.paint.noads'", run("click noAds"));

        // The flag is static, so the finally resets it and later tests see an unpaid store again.
        UnityPurchasing.paysForTest = true;
        try
        {
            Assert.Contains("ProcessPurchase: PASS. Product: 'com.roller.paint.noads'", run("click noAds"));
        }
        finally
        {
            UnityPurchasing.paysForTest = false;
        }
    }

    static void startThroughServer(string adJson)
    {
        // Port 0 lets the system pick a free port, which is read back to build the proxy address.
        // The scene's requests during the build go to that server.
        TcpListener server = CrossAdsServer.Start(0, adJson);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            Scene.build();
        }
        finally
        {
            // Clearing the proxy and stopping the listener after the build ends the server's
            // accept loop, since the pending accept then throws a SocketException.
            Environment.SetEnvironmentVariable("http_proxy", null);
            server.Stop();
        }
    }

    [Fact]
    public void TheServersAdShowsInItsFrameAndItsClickOpensItsUrl()
    {
        // Null makes the server answer with its bundled ad.json.
        startThroughServer(null);
        Assert.True(visible("crossAd"));
        Assert.True(visible("crossIcon"));
        Assert.Equal(450, CrossManager.instance.image.rectTransform.sizeDelta.y);

        Assert.Contains("OpenURL https://apps.example/color-hole", run("click crossAd"));
        Assert.False(visible("crossAdPanel"));
    }

    [Fact]
    public void AnAdThatIsNotPublishedShowsNothing()
    {
        // With yayinDurum set to "false", the manager still counts the ad as shown but activates
        // neither the panel nor the icon.
        startThroughServer("{\"id\":2,\"url\":\"https://apps.example/x\",\"banner\":\"banner.png\",\"yayinDurum\":\"false\",\"icon\":\"icon.png\"}");

        Assert.True(CrossManager.instance.isShown);
        Assert.False(visible("crossAdPanel"));
        Assert.False(visible("crossIconParent"));
    }
}

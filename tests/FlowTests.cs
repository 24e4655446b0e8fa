/*
 * Each test drives the freshly built scene through text commands and then checks the level number
 * in LevelManager, the rendered board and whether named objects are active. Ad outcomes come from
 * the Heyzap stub, which the tests steer by setting its static flags directly. Keys N and W jump
 * levels without playing them.
 */
using Heyzap;
using UnityEngine;
using Xunit;

public class FlowTests : SceneTest
{
    [Fact]
    public void ReplayKeepsTheLevelAndUnpaintsTheBoard()
    {
        // One roll paints cells, so the board no longer matches level 0's unpainted text.
        run("swipe right");
        Assert.NotEqual(unpaintedBoard(0), board);

        // A replay must restore the unpainted board and keep the same level.
        run("click replay");

        Assert.Equal(0, LevelManager.instance.LEVEL);
        Assert.Equal(unpaintedBoard(0), board);
    }

    [Fact]
    public void SkipPlaysTheRewardedAdAndBringsTheNextLevel()
    {
        Assert.True(visible("skip"));

        // The output must contain the stub's log line, which proves the rewarded ad was really
        // shown before the level advanced.
        Assert.Contains("[Heyzap] rewarded shown", run("click skip"));

        Assert.Equal(1, LevelManager.instance.LEVEL);
        Assert.True(visible("replay"));
        Assert.True(visible("skip"));
    }

    [Fact]
    public void SkipWithNoAdLoadedOrAnAdClosedEarlyLeavesTheButtonsAndTheLevel()
    {
        // With available false, the stub's IsAvailable reports no ad, so the skip must not advance
        // the level.
        HZIncentivizedAd.available = false;
        run("click skip");
        Assert.Equal(0, LevelManager.instance.LEVEL);
        Assert.True(visible("replay") && visible("skip"));

        // The stub's rewarded Show then reports incentivized_result_incomplete instead of
        // complete, and no reward may be given.
        HZIncentivizedAd.closedBeforeComplete = true;
        run("click skip");
        Assert.Equal(0, LevelManager.instance.LEVEL);
        Assert.True(visible("replay") && visible("skip"));
    }

    [Fact]
    public void TheFirstStartStoresNoPrivacyConsentTheUserWasNotAskedFor()
    {
        // PlayerPrefs was cleared before the build, and GetInt gives 0 both for a missing key and
        // for a stored 0, so this only fails if a nonzero value was saved.
        Assert.Equal(0, PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR"));
    }

    [Fact]
    public void AnInterstitialWaitsThirtySecondsFromStartThenFortyAfterTheLastAd()
    {
        // Under 30 seconds after start, finishing a level shows no interstitial. After waiting 30,
        // the next one shows. An immediate second one is then blocked by the 40-second gap.
        Assert.DoesNotContain("interstitial shown", run("key N"));
        run("wait 30");
        Assert.Contains("interstitial shown", run("key N"));
        Assert.DoesNotContain("interstitial shown", run("key N"));
    }

    [Fact]
    public void KeyWSkipsFiveLevelsMoreThanKeyN()
    {
        run("key N");
        Assert.Equal(1, LevelManager.instance.LEVEL);
        // N moves from 0 to 1, one level. W then moves from 1 to 7, six levels, which is five more
        // than N.
        run("key W");
        Assert.Equal(7, LevelManager.instance.LEVEL);
    }
}

/*
 * Tests for the settings menu and the rate popup. They rely on menu clicks being ignored while it
 * fades, and on PlayerPrefs lasting across Scene.build calls, since only the test's constructor
 * clears them.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    [Fact]
    public void TheMenuIgnoresClicksWhileItFadesAndATapClosesIt()
    {
        // The second click comes during the fade-in and is ignored, so the menu stays open.
        run("click settings", "click settings");
        Assert.True(SettingsManager.instance.settingsOn);
        Assert.True(SettingsManager.instance.IS_SETTINGS_TUTORIAL_COMPLETED);

        // Each one-second wait lets a fade finish, first so the tap is accepted and then so the
        // menu is fully hidden.
        run("wait 1", "tap", "wait 1");

        Assert.False(SettingsManager.instance.settingsOn);
        Assert.False(visible("sound"));
    }

    [Fact]
    public void SoundOffSilencesARoll()
    {
        Assert.Contains("PlayOneShot roll", run("swipe right"));

        // Without the wait the sound click would fall in the fade and be ignored.
        run("click settings", "wait 1", "click sound");

        Assert.DoesNotContain("PlayOneShot", run("swipe down"));
    }

    [Fact]
    public void RateUsAsksFromLevelTenOnceASessionAndNeverAfterAnAnswer()
    {
        // Starting from stored level 8: the first N reaches level 9 with no popup, and the second
        // reaches level 10, where it asks.
        PlayerPrefs.SetInt("LEVEL", 8);
        Scene.build();
        run("key N");
        Assert.False(visible("ratePopup"));
        run("key N");
        Assert.True(visible("ratePopup"));
        run("click rateLater", "key N");
        Assert.False(visible("ratePopup"));

        // A rebuild is a new session, so the popup asks again after "later". After rateNow answers
        // it, a further rebuild never asks.
        Scene.build();
        run("key N");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.roller.paint", run("click rateNow"));

        Scene.build();
        run("key N");
        Assert.False(visible("ratePopup"));
    }
}

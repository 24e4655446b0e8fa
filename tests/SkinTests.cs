/*
 * Tests for skins: unlocking by level and by days since first open, selecting a skin and the
 * colours it sets, and locked skins refusing selection. They read SkinManager's stored ids and the
 * colours on active renderers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkinTests : SceneTest
{
    [Fact]
    public void ReachingLevelFiveUnlocksSkinOneAndSelectingItRecolours()
    {
        run("key W");
        // Jumping levels with key W unlocks skin 1 and opens the unlocked panel.
        Assert.True(visible("skinUnlockedPanel"));
        Assert.Equal("   skins", SkinManager.instance.skinsText.text);

        PlayerController player = GameController.instance.myPlayerController;
        Color levelColor = player.playerColor;
        run("swipe right", "click use");

        Color skinColor = player.skinMainColorList[1];
        // Only active renderers count. None may keep the level colour, and at least one must carry
        // skin 1's main colour.
        var colors = Resources.FindObjectsOfTypeAll<MeshRenderer>().Where(r => r.gameObject.activeInHierarchy).Select(r => r.material.color).ToList();
        Assert.DoesNotContain(levelColor, colors);
        Assert.Contains(skinColor, colors);
        Assert.Equal(skinColor, player.trailRenderer.startColor);
        Assert.Equal(1, SkinManager.instance.LAST_SELECTED_SKIN_ID);
    }

    [Fact]
    public void ALockedSkinCantBeSelectedAndTheOpenPanelStopsSwipes()
    {
        // The skins panel is open and skin 1 is locked, so selection stays at 0 and the swipe
        // paints nothing.
        run("click skins", "click skin1", "swipe right");

        Assert.Equal(0, SkinManager.instance.LAST_SELECTED_SKIN_ID);
        Assert.Equal(unpaintedBoard(0), board);
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(2, false)]
    public void TheDayThreeSkinUnlocksAtStart(int daysSinceFirstOpen, bool unlocked)
    {
        // The first-open date is moved back by the given days before rebuilding. Three days unlock
        // the skin whose id appears as "_3_" in COMPLETED_SKIN_IDS, and two do not.
        PlayerPrefs.SetString("FIRST_OPEN_DATE", DateTime.Now.AddDays(-daysSinceFirstOpen).ToString());
        Scene.build();

        Assert.Equal(unlocked, SkinManager.instance.COMPLETED_SKIN_IDS.Contains("_3_"));
        Assert.Equal(unlocked, visible("skinUnlockedPanel"));
    }
}

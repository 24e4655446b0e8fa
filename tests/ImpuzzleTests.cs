/*
 * Tests for the puzzle grid mode: they enter it through the impuzzle and puzzle buttons, finish
 * items with key N, and check GameController's mode, ImpuzzlebleManager's progress and each grid
 * item's state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ImpuzzleTests : SceneTest
{
    /// <summary>
    /// Items with id 0 are left out, and the comparison in the first test relies on the remaining
    /// items coming back in id order.
    /// </summary>
    static ImpuzzlebleState[] gridStates() =>
        Resources.FindObjectsOfTypeAll<ImpuzzlebleGridItem>().Where(i => i.id > 0).Select(i => i.impuzzlebleState).ToArray();

    [Fact]
    public void CompletingTheCurrentItemMovesTheGridAndPlaysTheNext()
    {
        run("click impuzzle", "click puzzle 1");
        Assert.Equal(GameMode.IMPUZZLEBLE, GameController.instance.gameMode);
        Assert.True(visible("exitPuzzle"));
        Assert.False(visible("skip"));

        // Finishing item 1 marks it completed, makes item 2 current and leaves items 3 and 4 not
        // yet open.
        run("key N");

        Assert.Equal(1, ImpuzzlebleManager.instance.LAST_COMPLETED_LEVEL_ID);
        Assert.Equal(2, GameController.instance.lastPlayedImpuzzleLevel);
        Assert.Equal(new[] { ImpuzzlebleState.COMPLETED, ImpuzzlebleState.CURRENT, ImpuzzlebleState.NOTNOW, ImpuzzlebleState.NOTNOW }, gridStates());
    }

    [Fact]
    public void ANotNowItemOnlyWarns()
    {
        // Item 2 is not current on a fresh start, so clicking it only opens the warning panel and
        // stays in normal mode.
        run("click impuzzle", "click puzzle 2");

        Assert.True(visible("notNowPanel"));
        Assert.Equal(GameMode.NORMAL, GameController.instance.gameMode);
    }

    [Fact]
    public void CompletingTheLastImpuzzleLevelReturnsToNormalMode()
    {
        // With 3 stored as the last completed id, the rebuilt scene makes item 4 current, like
        // item 2 after item 1 in the first test.
        PlayerPrefs.SetInt("LAST_COMPLETED_LEVEL_ID", 3);
        Scene.build();

        run("click impuzzle", "click puzzle 4", "key N");

        Assert.Equal(GameMode.NORMAL, GameController.instance.gameMode);
        Assert.False(visible("exitPuzzle"));
        // Finishing the last item returns to normal play on level 0, unpainted.
        Assert.Equal(unpaintedBoard(0), board);
    }
}

/*
 * Tests for the rolling rule: a roll paints until it reaches a wall, and a level ends once every
 * floor cell is painted.
 */
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
    [Fact]
    public void PaintingTheWholeFirstLevelBringsTheSecondUnpainted()
    {
        // Level 0 needs all three rolls: after two it is still level 0, and the third finishes it.
        run("swipe right", "swipe down");
        Assert.Equal(0, LevelManager.instance.LEVEL);
        run("swipe left");

        Assert.Equal(1, LevelManager.instance.LEVEL);
        Assert.Equal(unpaintedBoard(1), board);
    }

    [Fact]
    public void ARollStopsOnTheLastFloorCellBeforeAWall()
    {
        // From (1, 0.5, 3) a right roll ends at x = 3, the last floor cell before a wall, keeping
        // the height of 0.5. Up and down are blocked at once, so they return the start.
        Vector3 start = new Vector3(1, 0.5f, 3);

        Assert.Equal(new Vector3(3, 0.5f, 3), LevelManager.instance.getPlayerMaxPositionToReach(start, Direction.RIGHT));
        Assert.Equal(start, LevelManager.instance.getPlayerMaxPositionToReach(start, Direction.UP));
        Assert.Equal(start, LevelManager.instance.getPlayerMaxPositionToReach(start, Direction.DOWN));
    }
}

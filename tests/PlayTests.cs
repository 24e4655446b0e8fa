using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayTests
{
    public PlayTests()
    {
        PlayerPrefs.DeleteAll();
        Scene.build();
    }

    [Fact]
    public void PaintingTheWholeFirstLevelBringsTheSecondUnpainted()
    {
        Scene.run("swipe right");
        Scene.run("swipe down");
        Assert.Equal(0, LevelManager.instance.LEVEL);
        Scene.run("swipe left");

        Assert.Equal(1, LevelManager.instance.LEVEL);
        Assert.Equal(LevelManager.instance.levelList[1].Trim().Replace('o', '@') + "\n", TextView.Render().Split("@ ball")[0]);
    }

    [Fact]
    public void ARollStopsOnTheLastFloorCellBeforeAWall()
    {
        Vector3 start = new Vector3(1, 0.5f, 3);

        Assert.Equal(new Vector3(3, 0.5f, 3), LevelManager.instance.getPlayerMaxPositionToReach(start, Direction.RIGHT));
        Assert.Equal(start, LevelManager.instance.getPlayerMaxPositionToReach(start, Direction.UP));
        Assert.Equal(start, LevelManager.instance.getPlayerMaxPositionToReach(start, Direction.DOWN));
    }
}

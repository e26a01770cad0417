using UnityEngine;
using Xunit;

[Collection("engine")]
public class RuleTests
{
    [Fact]
    public void ChangeTrapGapClampsBetweenFixedTimeAndTheStartValue()
    {
        EngineHost.Reset();
        var gc = new GameObject().AddComponent<GameController>();
        gc.FixedTime = 3;
        gc.WaitSave = 6;
        gc.maxSpawnWait = 5;
        gc.ChangeTrapGap(-4);
        Assert.Equal(3, gc.maxSpawnWait);
        gc.ChangeTrapGap(10);
        Assert.Equal(6, gc.maxSpawnWait);
        gc.ChangeTrapGap(-1.5f);
        Assert.Equal(4.5f, gc.maxSpawnWait);
    }
}

using Lockstep;
using UnityEngine;
using Xunit;

public class AIParamTests
{
    [Fact]
    public void HeroAssetGivesTheAttackReachAndDelay()
    {
        EngineLoop.Reset();
        var rosa = new AIParam();
        rosa.Load(1002);
        Assert.Equal(2560, rosa.AttackRadio);
        Assert.Equal(6, rosa.AttackDelay);
    }
}

using System.Collections.Generic;
using System.Linq;
using Lockstep;
using UnityEngine;
using Xunit;

public class GrowthTests
{
    [Fact]
    public void TheSkillTableHoldsEveryRowTheGameReadsAndTheExpTableItsWaves()
    {
        EngineLoop.Reset();
        var table = Resources.Load("Asset/PassiveSkillDatas") as PassiveSkillManager;
        table.Initialize();
        var ids = System.Enum.GetValues(typeof(PassiveAbilitiesID)).Cast<int>().ToList();
        foreach (int id in ids.Where(i => i < 2000))
            for (int level = 1; level <= 3; level++)
                Assert.Equal(PassiveSkillType.Ability, table.GetSkillParam(id, level).Type);
        Assert.Equal(ids.Where(i => i < 2000), table.GeneralSkills.Select(s => s.SkillID));
        Assert.Equal(ids.Where(i => i > 2000), new[] { 1001, 1002, 1003 }.SelectMany(h => table.GetHeroSkills(h)).Select(s => s.SkillID));
        Assert.Null(PassiveSkillManager.Instance.GetSkillParam(0, 0));

        ExpConfigLoader.getInstance().load((Resources.Load("Asset/ExpConfig") as TextAsset).bytes);
        var waves = ExpConfigLoader.getInstance().getAllCachedConfig();
        Assert.NotEmpty(waves);
        Assert.All(waves, w => Assert.Equal(w.Exp.Count, w.Count.Count));
        Assert.Equal(new[] { 5, 20 }, waves[0].Exp);
    }

    class Helper : BehaviourHelper
    {
        public BehaviourHelperManager Manager;
        public int Simulated;
        protected override void OnSimulate() { Simulated++; if (Manager != null) Manager.RemoveBehaviourHelper(this); }
    }

    [Fact]
    public void AHelperThatLeavesWhileSimulatingLetsTheNextOneRunThatFrame()
    {
        EngineLoop.Reset();
        var manager = new BehaviourHelperManager();
        manager.Setup();
        var go = new GameObject("helpers");
        var leaving = go.AddComponent<Helper>();
        var next = go.AddComponent<Helper>();
        leaving.Manager = manager;
        manager.EarlyInitialize(new BehaviourHelper[] { leaving, next });
        manager.Simulate();
        manager.Simulate();
        Assert.Equal(1, leaving.Simulated);
        Assert.Equal(2, next.Simulated);
    }
}

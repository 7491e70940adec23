using System.Linq;
using Lockstep;
using Servers;
using UnityEngine;
using Xunit;

public class HeroTests : StandIns
{
    [Theory]
    [InlineData(1001, 1229, 0)]
    [InlineData(1002, 1229, 0)]
    [InlineData(1003, 1229, 0)]
    [InlineData(1003, 3072, 360)]
    public void TheChosenHerosBasicAttackHitsTheFoeInReach(int heroId, long ahead, int exp)
    {
        Duel(heroId, ahead);
        Assert.Equal(heroId, hero.AgentID);
        if (exp > 0)
        {
            hero.AddExp(exp);
            Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[3] != 0));
        }
        Press("/Canvas/BtnAttack");
        Assert.True(RunUntil(() => foe.IsAttacked));
        Assert.Equal(200 - FixedMath.RoundToInt(hero.Damage.Value), Hp(foe));
        Assert.True(RunUntil(() => !foe.IsAttacked));
        Assert.Empty(EngineLoop.Exceptions);
    }

    static AgentLifeBar Bar(LSAgent agent)
    {
        return GameObject.Find("/Canvas/Hud_Players").GetComponentsInChildren<AgentLifeBar>(true).Single(b => b._agent == agent);
    }

    static int Hp(LSAgent agent) { return FixedMath.RoundToInt(agent.HP.CurrentHealth); }

    [Fact]
    public void BladesJumpLandsAheadAndSlamsTheFoeThere()
    {
        Duel(1001, 3072);
        Press("/Canvas/BtnSkill");
        Assert.True(RunUntil(() => hero.IsDamageImmunity));
        Assert.True(RunUntil(() => Hp(foe) < 200));
        Assert.Equal(140, Hp(foe));
        Assert.InRange(hero.Body.Position.x, 2048, 3072);
        Assert.False(hero.IsDamageImmunity);
    }

    [Fact]
    public void RosasSlowFieldSlowsTheFoeUntilItEnds()
    {
        Duel(1002, 3072);
        Press("/Canvas/BtnSkill");
        Assert.True(RunUntil(() => foe.Velocity.Value == 51));
        Assert.True(foe.IsHaveBuff(BuffType.RosaSlowDown));
        Assert.True(RunUntil(() => foe.Velocity.Value == 102));
        Assert.True(RunUntil(() => GameObject.Find("RosaSlowDown(Clone)") == null));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SamuraisParryTakesNoDamageAndHisCounterHitsBack(bool counter)
    {
        Duel(1003);
        if (counter)
        {
            hero.AddExp(100);
            Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[1] == 2005));
        }
        Press("/Canvas/BtnSkill");
        Assert.True(RunUntil(() => hero.SkillAbility.IsCasting));
        Order(CommandID.Attack, 0, 0);
        Assert.True(RunUntil(() => foe.AttackAbility.IsCasting) && RunUntil(() => !foe.AttackAbility.IsCasting));
        Assert.Equal(hero.HP.Value, hero.HP.CurrentHealth);
        if (counter)
        {
            Assert.True(RunUntil(() => Hp(foe) == 134));
            Assert.Equal(72, foe.Velocity.Value);
            Assert.True(RunUntil(() => foe.Velocity.Value == 102));
        }
        else
        {
            Assert.True(foe.IsAttacked);
            Assert.Equal(200, Hp(foe));
        }
    }

    [Fact]
    public void DamageNumbersAndLifeBarsFollowTheHeroes()
    {
        Duel(1001);
        Transform hud = GameObject.Find("/Canvas/Hud_Players").transform;
        Vector2 barAt = (Bar(foe).transform as RectTransform).anchoredPosition;
        Press("/Canvas/BtnAttack");
        Assert.True(RunUntil(() => hud.Find("DamageText(Clone)") != null));
        var text = hud.Find("DamageText(Clone)");
        Assert.Equal("-40", text.GetComponent<UnityEngine.UI.Text>().text);
        Assert.InRange((text as RectTransform).anchoredPosition.x - barAt.x, -30, 30);
        Assert.Equal(0.8f, Bar(foe).transform.Find("Bar").localScale.x, 3);
        Assert.Equal(1f, Bar(hero).transform.Find("Bar").localScale.x, 3);
        Assert.True(RunUntil(() => hud.Find("DamageText(Clone)") == null));
        Assert.True(RunUntil(() => !foe.IsAttacked));
        Order(CommandID.Move, 1024, 0);
        Assert.True(RunUntil(() => (Bar(foe).transform as RectTransform).anchoredPosition.x > barAt.x + 30));
    }

    [Fact]
    public void AHeroAtZeroHpDiesDropsExpAndIsRebornAtAFreeCell()
    {
        Duel(1001);
        hero.AddExp(100);
        Order(CommandID.SelectSkill, 1009, 1);
        Assert.True(RunUntil(() => foe.ObtainedPassiveSkills[0] == 1009));
        hero.HP.HealthAmount = FixedMath.One;
        int lost = 0;
        hero.RegisterLogicEvent(AgentLogicEvent.OnLostExp, new HeroAgent.OnLoseExp((ref int n) => lost = n));
        Order(CommandID.Attack, -1024, 0);
        Assert.True(RunUntil(() => hero.IsDead));
        Assert.False(Bar(hero).gameObject.activeSelf);
        Assert.Equal((hero.TotalExp + lost) * 30 / 100, lost);
        Assert.Contains(GameObject.Find("ItemNode").GetComponentsInChildren<ExpItem>(), i => (i.transform.position - hero.transform.position).magnitude < 1.5f);
        Assert.Equal(1, foe.nKilledTarget);
        Assert.Equal(1, hero.nDeath);
        Assert.Equal(122, foe.Velocity.Value);
        Assert.True(RunUntil(() => !hero.IsDead));
        Assert.True(Bar(hero).gameObject.activeSelf);
        Assert.Equal(hero.HP.Value, hero.HP.CurrentHealth);
        var grid = ManagerContext.GetManager(Managers.GridManager) as GridManager;
        Assert.False(grid.Grids[grid.GetGridX(hero.Body.Position.x), grid.GetGridY(hero.Body.Position.y)].Unwalkable);
        Assert.True(RunUntil(() => foe.Velocity.Value == 102));
    }

    [Fact]
    public void DamageCritsAndReachesOnlyLivingHeroesInItsSectorAndRange()
    {
        Duel(1001);
        DamageEffect blade = hero.AttackAbility.Damage;
        long damage = 40 * FixedMath.One;
        System.Func<long, int> hitAt = ahead =>
        {
            foe.Body.Position = hero.Body.Forward * ahead;
            Frames(2);
            int before = Hp(foe);
            blade.Setup(hero, damage, hero.Body.Position, hero.Body.Forward);
            blade.Apply();
            return before - Hp(foe);
        };
        Assert.Equal(40, hitAt(1229));
        Assert.Equal(0, hitAt(-1229));
        Assert.Equal(0, hitAt(2560));
        foe.IsDamageImmunity = true;
        Assert.Equal(0, hitAt(1229));
        foe.IsDamageImmunity = false;
        hero.CritProp._modifier = 100;
        Assert.Equal(80, hitAt(1229));
        Assert.NotNull(GameObject.Find("/Canvas/Hud_Players/DamageCritText(Clone)"));
    }

    [Fact]
    public void AStunStopsTheHeroEndsTheHitAndARepeatRestartsIt()
    {
        Duel(1003);
        Order(CommandID.Attack, 0, 0);
        Assert.True(RunUntil(() => hero.IsAttacked));
        hero.AddBuff(BuffType.Stunned, 10, new StunedBuff());
        Assert.True(hero.IsStuned && !hero.IsAttacked && !hero.IsAbleToMove);
        Assert.NotNull(hero.transform.Find("StunedPoint/buff_yunxuan(Clone)"));
        Frames(6);
        hero.AddBuff(BuffType.Stunned, 10, new StunedBuff());
        Frames(6);
        Assert.True(hero.IsStuned);
        Assert.True(RunUntil(() => !hero.IsStuned));
        Assert.True(hero.IsAbleToMove);
        Assert.Null(hero.transform.Find("StunedPoint/buff_yunxuan(Clone)"));
    }
}

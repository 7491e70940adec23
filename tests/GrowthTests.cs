/*
 * GrowthTests checks BehaviourHelperManager when a helper removes itself during Simulate.
 * GrowthBattleTests runs battles and checks exp items, map items, levels, passive offers and their
 * effects, and death. At reads a component's lockstep position, Active collects active components
 * under a node, LifeBar finds a hero's bar by name, and AtCentre puts the hero at the origin and
 * runs 12 frames. Fixed-point values use 1024 as one: the comments read 614 as ×0.6 and 1536 as
 * ×1.5. Each level fills one slot of ObtainedPassiveSkills, slot = level − 1, and the 2000s hold
 * the hero's own skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lockstep;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GrowthTests
{
    class Helper : BehaviourHelper
    {
        public BehaviourHelperManager Manager;
        public int Simulated;
        /// <summary>
        /// Counts each call and, when Manager is set, removes itself while the manager is
        /// simulating.
        /// </summary>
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
        // First call: leaving runs once and removes itself, and next still runs that frame. Second
        // call: only next runs, giving counts 1 and 2.
        manager.Simulate();
        manager.Simulate();
        Assert.Equal(1, leaving.Simulated);
        Assert.Equal(2, next.Simulated);
    }
}

/// <summary>Growth in a battle run from the start: items, exp and levels, the passive offers and their effects.</summary>
public class GrowthBattleTests : StandIns
{
    /// <summary>
    /// Reads the lockstep body's position, not the transform's.
    /// </summary>
    static Vector2d At(Component c) { return c.GetComponent<UnityLSBody>().InternalBody.Position; }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive objects, so items already
    /// taken are left out.
    /// </summary>
    static T[] Active<T>(string node) where T : Component { return GameObject.Find(node).GetComponentsInChildren<T>(); }

    static GameObject LifeBar(LSAgent hero, string part)
    {
        // First throws when no life bar shows the hero's name.
        return Active<AgentLifeBar>("Canvas/Hud_Players").Select(b => b.transform).First(b => b.Find("Name").GetComponent<Text>().text == hero.AgentName).Find(part).gameObject;
    }

    /// <summary>A battle whose hero stands at the centre, between the map items' places, with the exp in its reach taken.</summary>
    static HeroAgent AtCentre()
    {
        var hero = (HeroAgent)StartBattle(1001);
        // Runs 12 frames after the move, so the items within reach are taken before the test
        // begins.
        hero.Body.Position = Vector2d.zero;
        Frames(12);
        return hero;
    }

    [Fact]
    public void TheFirstExpWaveIsOnTheMapAndTheHerosMagnetPullsAnItemIn()
    {
        var hero = (HeroAgent)StartBattle(1001);
        ExpItem[] items = Active<ExpItem>("ItemNode");
        // The first wave holds 40 XP_01 clones and 5 XP_03 clones.
        Assert.Equal(new[] { 40, 5 }, new[] { "XP_01(Clone)", "XP_03(Clone)" }.Select(n => items.Count(i => i.name == n)));
        ExpItem nearest = items.OrderBy(i => (At(i) - hero.Body.Position).FastMagnitude()).First();
        Assert.True(Walk(hero, () => At(nearest), () => !nearest.gameObject.activeSelf));
        // XP_01 is worth 5 and XP_03 worth 20, counted over every item now inactive.
        Assert.Equal(items.Where(i => !i.gameObject.activeSelf).Sum(i => i.name == "XP_01(Clone)" ? 5 : 20), hero.TotalExp);
        // The bar fills at TotalExp / 100, so 5 exp gives 0.05.
        Assert.Equal(hero.TotalExp / 100f, LifeBar(hero, "Exp").GetComponent<Image>().fillAmount);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MapItemsFillTheirPlacesSpeedUpAndHealTheHeroTheyFlyToAndComeBack()
    {
        var hero = AtCentre();
        long half = hero.HP.Value / 2;
        hero.HP.TakeDamage(half);
        Func<AdsorbableItemBase[]> items = () => Active<AdsorbableItemBase>("ItemNodeBase");
        // Four items sit at ±2048 on each axis; both sides are sorted by x then y so that they
        // compare as sets.
        Assert.True(RunUntil(() => items().Length == 4));
        var places = new[] { new Vector2d(2048, 0), new Vector2d(-2048, 0), new Vector2d(0, 2048), new Vector2d(0, -2048) };
        Assert.Equal(places.OrderBy(p => p.x).ThenBy(p => p.y), items().Select(At).OrderBy(p => p.x).ThenBy(p => p.y));

        var speed = items().OfType<SpeedUpItem>().OrderBy(i => (At(i) - hero.Body.Position).FastMagnitude()).First();
        Vector2d speedPlace = At(speed);
        Assert.True(Walk(hero, () => speedPlace, () => hero.IsHaveBuff((int)BuffType.SpeedUp)));
        // The SpeedUp buff puts speed at 1.5 × its base.
        Assert.Equal(hero.Velocity._base * 3 / 2, hero.Velocity.Value);
        var heal = items().OfType<HPItem>().OrderBy(i => (At(i) - hero.Body.Position).FastMagnitude()).First();
        Assert.True(Walk(hero, () => At(heal), () => hero.HP.CurrentHealth > half));
        // The heal adds 307/1024 of full health, about 30%, on top of the half left.
        Assert.Equal(half + hero.HP.Value * 307 / 1024, hero.HP.CurrentHealth);
        // The speed item comes back to its own place.
        Assert.True(RunUntil(() => items().Select(At).Contains(speedPlace), 4));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ThePanelOffersThreeGeneralPassivesAndTheChoiceTravelsAsSelectSkillToEveryClient()
    {
        var hero = (HeroAgent)StartBattle(1001);
        string[] offered = Enumerable.Range(1, 3).Select(i => GameObject.Find("Canvas/SelectSkillPanel/Skill" + i).GetComponent<Image>().sprite.name).ToArray();
        Assert.Equal(3, offered.Distinct().Count());
        // Each sprite name, with its first 5 characters dropped, must be a PassiveAbilitiesID
        // below 2000, so only general passives are offered.
        Assert.All(offered, o => Assert.True(Enum.IsDefined(typeof(PassiveAbilitiesID), o.Substring(5)) && (int)Enum.Parse(typeof(PassiveAbilitiesID), o.Substring(5)) < 2000));
        Click("Canvas/SelectSkillPanel/Skill2");
        // Clicking Skill2 chooses offered[1].
        int chosen = (int)Enum.Parse(typeof(PassiveAbilitiesID), offered[1].Substring(5));
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[0] != 0));
        Assert.Equal(chosen, hero.ObtainedPassiveSkills[0]);
        Assert.Equal(1, hero.FindPassiveAbility(chosen).Level);
        Assert.Null(GameObject.Find("Canvas/SelectSkillPanel"));
        Assert.Equal(offered[1] + "_Small", GameObject.Find("Canvas/SelectedSkillPanel/SelectedSkill(Clone)").GetComponent<Image>().sprite.name);

        Restart(); // the same player's next run catches up from the round's frames, as every client does
        StartGame(EngineLoop.DeviceId);
        // After the replay, slot 0 holds the same choice and the panel is not offered again.
        Assert.True(RunUntil(() => LocalAgent() != null && ((HeroAgent)LocalAgent()).ObtainedPassiveSkills[0] == chosen, 8));
        Assert.Equal(1, ((HeroAgent)LocalAgent()).FindPassiveAbility(chosen).Level);
        Assert.Null(GameObject.Find("Canvas/SelectSkillPanel"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ExpRaisesTheLevelAndEachEvenLevelLearnsTheHerosOwnSkillShownOnItsButton()
    {
        var hero = AtCentre();
        // 99 exp keeps level 1, and the 100th reaches level 2 with 0 exp into it. Health there is
        // 225280, that is 220 units.
        hero.AddExp(99 - hero.TotalExp);
        Assert.Equal(1, hero.Level);
        hero.AddExp(1); // as the items and kills give it
        Assert.Equal(new object[] { 2, 0, 225280L, 225280L }, new object[] { hero.Level, hero.ExpOfLevel, hero.HP.Value, hero.HP.CurrentHealth });
        Assert.Equal("2", LifeBar(hero, "Level").GetComponent<Text>().text);
        // Level 2 learns ThreeAttacks into slot 1, and the attack button's icon changes to it.
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[1] == (int)PassiveAbilitiesID.ThreeAttacks));
        Assert.Equal("Icon_ThreeAttacks", GameObject.Find("Canvas/BtnAttack/Image1001").GetComponent<Image>().sprite.name);
        Assert.True(GameObject.Find("Canvas/BtnAttackShengji").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.BtnShengji"));
        Assert.True(RunUntil(() => GameObject.Find("Canvas/BtnAttackShengji") == null, 1));

        // 120 exp finishes level 2, 140 finishes level 3, and 10 remain into level 4, which learns
        // RefreshCDWhenKill in slot 3.
        hero.AddExp(120 + 140 + 10);
        Assert.Equal(new[] { 4, 10 }, new[] { hero.Level, hero.ExpOfLevel });
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[3] == (int)PassiveAbilitiesID.RefreshCDWhenKill));
        Assert.Equal("Icon_RefreshCDWhenKill", GameObject.Find("Canvas/BtnSkill/Image1001").GetComponent<Image>().sprite.name);
        Assert.NotNull(GameObject.Find("Canvas/BtnSkillShengji"));
        hero.AddExp(1000);
        // The level stops at MaxLevel 5.
        Assert.Equal(new[] { 5, 5 }, new[] { hero.MaxLevel, hero.Level });
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void OffersWaitTheirTurnAndASkillIsTakenOnlyAtAFreeReachedLevelOfItsKind()
    {
        var hero = AtCentre();
        hero.ObtainPassiveSkill(2001, 1); // a hero skill at an odd level
        hero.ObtainPassiveSkill(1001, 2); // a level not reached
        hero.ObtainPassiveSkill(1011, 1); // no such skill
        // The added exp brings pending offers for levels 1 and 3.
        hero.AddExp(220);
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[1] != 0));
        SelectSkillHandler[] offer = Active<SelectSkillHandler>("Canvas/SelectSkillPanel");
        Assert.All(offer, h => Assert.Equal(1, h.Level)); // level 3's offer waits behind level 1's
        // Taking 1001 at level 1 moves the panel on to level 3's offer.
        hero.ObtainPassiveSkill(1001, 1);
        Assert.All(offer, h => Assert.Equal(3, h.Level));
        hero.ObtainPassiveSkill(1003, 1); // level 1 is taken
        hero.ObtainPassiveSkill(1003, 2); // a general skill at an even level
        hero.ObtainPassiveSkill(1001, 3); // the same skill again goes up a level
        // 1001 fills slots 0 and 2, and 2001 was learned at level 2.
        Assert.Equal(new[] { 1001, 2001, 1001, 0, 0 }, hero.ObtainedPassiveSkills);
        Assert.Equal(2, hero.FindPassiveAbility(1001).Level);
        Assert.Null(hero.FindPassiveAbility(1003));
        // Level 3's 245760 plus 20480 for each of 1001's two levels.
        Assert.Equal(245760L + 40960L, hero.HP.Value);
        Assert.Equal("2", GameObject.Find("Canvas/SelectedSkillPanel/SelectedSkill(Clone)/Level").GetComponent<Text>().text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EachGeneralPassiveChangesWhatItNames()
    {
        var hero = AtCentre();
        long hp = hero.HP.Value, speed = hero.Velocity.Value, damage = hero.Damage.Value;
        // Clears slot 0 before each call, so every id is taken at level 1.
        Action<int> take = id => { hero.ObtainedPassiveSkills[0] = 0; hero.ObtainPassiveSkill(id, 1); }; // level 1's slot freed for each
        take(1001);
        take(1003);
        take(1008);
        take(1010);
        take(1004);
        // 1001 adds 20 HP units, 1003 adds 10 speed, 1008 adds 4 damage units, 1010 sets crit to
        // 10, and 1004 sets stun probability to 10.
        Assert.Equal(new[] { hp + 20480, speed + 10, damage + 4096, 10, 10 },
            new[] { hero.HP.Value, hero.Velocity.Value, hero.Damage.Value, hero.CritProp.Value, ((StunAbility)hero.FindPassiveAbility(1004)).Probability });
        take(1005);
        int had = hero.TotalExp;
        hero.AddExp(50);
        // With 1005, 50 exp counts as 55.
        Assert.Equal(had + 55, hero.TotalExp);
        take(1002);
        hero.HP.TakeDamage(20480);
        Assert.True(RunUntil(() => hero.HP.CurrentHealth > hero.HP.Value - 20480));
        // With 1002, the first regeneration after the hit restores 4096, that is 4 units.
        Assert.Equal(hero.HP.Value - 20480 + 4096, hero.HP.CurrentHealth);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ASpeedPassiveLostAtDeathNoLongerSpeedsUpAKill()
    {
        var hero = AtCentre();
        // 520 total exp, enough for level 5.
        hero.AddExp(520 - hero.TotalExp);
        hero.ObtainPassiveSkill((int)PassiveAbilitiesID.IncreaseSpeedWhenKill, 5);
        Assert.NotNull(hero.FindPassiveAbility(1009));
        hero.BeKilled(hero); // 30% lost: reborn at level 4
        Assert.True(RunUntil(() => !hero.IsDead));
        // The level-5 slot is lost along with the level, so 1009 is gone.
        Assert.Null(hero.FindPassiveAbility(1009));
        long speed = hero.Velocity.Value;
        hero.KillAgent(hero);
        Assert.Equal(speed, hero.Velocity.Value);
    }

    [Fact]
    public void DyingLosesExpAndLevelsAndDropsItemsTheKillerPicksUp()
    {
        Duel(1001);
        Frames(12); // what lay in reach of the two at the centre is pulled in
        hero.AddExp(360 - hero.TotalExp);
        int foeHad = foe.TotalExp;
        hero.ObtainPassiveSkill(1007, 1);
        // The order gives the foe 1006, as the wait below checks.
        Order(CommandID.SelectSkill, 1006, 1);
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[3] == 2002 && foe.ObtainedPassiveSkills[0] == 1006));
        foe.HP.TakeDamage(51200);
        hero.HP.HealthAmount = FixedMath.One;
        Order(CommandID.Attack, -1024, 0);
        Assert.True(RunUntil(() => hero.IsDead));
        // 30% of 360 lost, less 30% of that (1007): 76; the killer gets 20% of it, and heals 15% of its 40 damage (1006)
        Assert.Equal(new object[] { 284, foeHad + 15, 156L << 10 }, new object[] { hero.TotalExp, foe.TotalExp, foe.HP.CurrentHealth });
        // FastMagnitude is compared with 1280², so only drops within 1280 of the hero count.
        ExpItem[] drops = Active<ExpItem>("ItemNode").Where(i => i.name == "XP_03(Clone)" && (At(i) - hero.Body.Position).FastMagnitude() < 1280L * 1280).ToArray();
        Assert.Equal(4, drops.Length); // 120% of 76 in 20s
        Assert.True(RunUntil(() => !foe.AttackAbility.IsCasting));
        // Sends the foe toward the drops.
        Order(CommandID.Move, -1024, 0);
        Assert.True(RunUntil(() => drops.All(i => !i.gameObject.activeSelf), 2));
        Assert.True(foe.TotalExp >= foeHad + 15 + 4 * 20);
        Order(CommandID.Move, 0, 0);

        Assert.True(RunUntil(() => !hero.IsDead));
        // 284 = 100 + 120 + 64, so the hero is reborn at level 3 with 64 into it, and slots from
        // level 4 up are cleared.
        Assert.Equal(new[] { 3, 64 }, new[] { hero.Level, hero.ExpOfLevel });
        Assert.Equal(new[] { 1007, 2001, 0, 0, 0 }, hero.ObtainedPassiveSkills);
        Assert.NotNull(GameObject.Find("Canvas/BtnSkillJiangji"));
        // The skill icon goes back to the base jump.
        Assert.True(RunUntil(() => GameObject.Find("Canvas/BtnSkill/Image1001").GetComponent<Image>().sprite.name == "IC_Skills_Blade_Jump", 1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BladesOwnPassivesChainThreeHitsEndingInACritAndRefreshTheJumpOnAKill()
    {
        Duel(1001);
        // Level 2 brings 2001.
        hero.AddExp(100);
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[1] == 2001));
        var cooldowns = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            Press("Canvas/BtnAttack");
            Assert.True(RunUntil(() => hero.AttackAbility.IsCasting));
            Assert.True(RunUntil(() => !hero.AttackAbility.IsCasting));
            cooldowns.Add(hero.AttackAbility.CurrentCoolDown);
        }
        // The first two hits leave no cooldown.
        Assert.Equal(new[] { 0, 0 }, cooldowns.Take(2));
        // 200 − 44 − 44 − 88 = 24: the third hit does double damage.
        Assert.Equal(200 - 44 - 44 - 88, FixedMath.RoundToInt(foe.HP.CurrentHealth));

        // 360 exp in total reaches level 4 and 2002.
        hero.AddExp(260);
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[3] == 2002));
        foe.Body.Position = hero.Body.Forward * 3072L; // where the jump lands
        Press("Canvas/BtnSkill");
        Assert.True(RunUntil(() => foe.IsDead));
        // Killing with the jump resets its cooldown to 0.
        Assert.Equal(0, hero.SkillAbility.CurrentCoolDown);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RosasOwnPassivesFireThreeLighterBallsAndDetonateOnASlowedFoe()
    {
        Duel(1002, 3072);
        hero.AddExp(100);
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[1] == 2003));
        Press("Canvas/BtnAttack");
        Assert.True(RunUntil(() => foe.HP.CurrentHealth < foe.HP.Value));
        Assert.Equal(foe.HP.Value - FixedMath.Mul(hero.Damage.Value, 614), foe.HP.CurrentHealth); // the middle ball of three, x0.6

        hero.AddExp(260);
        Assert.True(RunUntil(() => hero.ObtainedPassiveSkills[3] == 2004));
        Press("Canvas/BtnSkill");
        // Waits for the slow to land and the cast to end before the detonating attack.
        Assert.True(RunUntil(() => foe.IsHaveBuff(BuffType.RosaSlowDown) && !hero.SkillAbility.IsCasting));
        long before = foe.HP.CurrentHealth;
        Press("Canvas/BtnAttack");
        Assert.True(RunUntil(() => foe.HP.CurrentHealth < before));
        Assert.Equal(before - FixedMath.Mul(hero.Damage.Value, 1536), foe.HP.CurrentHealth); // x1.5 in the blast
        Assert.Empty(EngineLoop.Exceptions);
    }
}

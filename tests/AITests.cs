/*
 * Runs battles with AI players switched on through the StandIns helpers and checks the AI heroes:
 * that they fill a round and come to fight, that their state switches on health, level and
 * distance thresholds, and that a rejoining client sees the same AI positions frame by frame. Each
 * test sets GameServer switches before it starts a battle.
 */
using System.Collections.Generic;
using System.Linq;
using Lockstep;
using Servers;
using UnityEngine;
using Xunit;
using State = Lockstep.BaseAILogic.AIState;

/// <summary>Issue 11: AI players in rounds.</summary>
public class AITests : StandIns
{
    static List<HeroAgent> Agents()
    {
        return (ManagerContext.GetManager(Managers.AgentManager) as AgentManager).Agents.Cast<HeroAgent>().ToList();
    }

    [Fact]
    public void ARoundWithOnePersonFillsWithAIHeroesThatRoamAndComeToFight()
    {
        GameServer.AIPlayers = true;
        var me = StartBattle(1001) as HeroAgent;
        List<HeroAgent> ais = Agents().Where(a => a != me).ToList();
        Assert.Equal(5, ais.Count);
        Assert.All(ais, a => Assert.True(a.PlayerUIN >= 20000 && a.PlayerUIN < 30000 && a.AgentID >= 1001 && a.AgentID <= 1003 && a.GetComponent<BaseAILogic>() != null));

        var spawns = ais.Select(a => a.Body.Position).ToList();
        // Putting this player two units from an AI draws it to fight; the run ends once this
        // player has lost health and no AI stands where it spawned.
        me.Body.Position = ais[0].Body.Position + new Vector2d(FixedMath.Create(2), 0);
        Assert.True(RunUntil(() => me.HP.CurrentHealth < me.HP.Value && ais.Select(a => a.Body.Position).Intersect(spawns).Count() == 0, 8));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AIStatesChangeOnTheirThresholds()
    {
        GameServer.AIPlayers = true;
        var me = StartBattle(1001) as HeroAgent; // from here no frame runs: only the AI under test is simulated
        List<HeroAgent> ais = Agents().Where(a => a != me).ToList();
        HeroAgent ai = ais.First(a => a.GetComponent<RecoverHpWhenMotionless>() == null);
        // The other AIs go ten units off, so the only hero near the one under test is this player.
        foreach (HeroAgent other in ais.Where(a => a != ai)) other.Body.Position = ai.Body.Position + new Vector2d(FixedMath.Create(10), 0);
        System.Func<int, State> step = frames =>
        {
            for (int i = 0; i < frames; i++) ai.Simulate();
            return ai.GetComponent<BaseAILogic>()._aiState;
        };
        // Sets health to percent of the maximum: percent 59 of a maximum of 1000 gives 590.
        System.Action<HeroAgent, int> hp = (h, percent) => h.HP.HealthAmount = h.HP.Value * percent / 100;
        System.Action<long> foeAt = d => me.Body.Position = ai.Body.Position + new Vector2d(d, 0);
        const long InReach = 2970, OutOfReach = 3200; // 3 units, beyond every hero's attack range

        foeAt(OutOfReach);
        Assert.Equal(State.AIState_Wonder, step(12));
        foeAt(InReach);
        // With the foe in reach the AI still wanders at 59% health and attacks at 61%, so the
        // attack threshold lies between them; at 19% it runs away.
        hp(ai, 59);
        Assert.Equal(State.AIState_Wonder, step(12));
        hp(ai, 61);
        Assert.Equal(State.AIState_Attack, step(6));
        hp(ai, 19);
        Assert.Equal(State.AIState_Runaway, step(1));
        hp(ai, 100);
        // Then the foe's health decides: at 11% the AI keeps running, at 9% it turns to attack.
        hp(me, 11);
        Assert.Equal(State.AIState_Runaway, step(12));
        hp(me, 9);
        Assert.Equal(State.AIState_Attack, step(12));

        hp(me, 100);
        while (me.Level <= ai.Level) me.AddExp(100);
        foeAt(OutOfReach);
        Assert.Equal(State.AIState_Wonder, step(1));
        foeAt(InReach);
        Assert.Equal(State.AIState_Runaway, step(12));
        foeAt(OutOfReach);
        Assert.Equal(State.AIState_Wonder, step(12));

        ai.AddExp(400);
        step(1);
        Assert.True(ai.Level >= 3);
        // The first Level passive skills alternate by kind, id over 1000: kind 1 at even
        // positions, kind 2 at odd.
        Assert.All(ai.ObtainedPassiveSkills.Take(ai.Level).Select((id, l) => id / 1000), (kind, l) => Assert.Equal(l % 2 == 0 ? 1 : 2, kind));
    }

    /// <summary>Each AI hero's position at each simulated frame, from the next battle on.</summary>
    static Dictionary<string, Vector2d> RecordAIMoves()
    {
        var moves = new Dictionary<string, Vector2d>();
        // Each agent created with a BaseAILogic gets a per-frame hook storing its position under a
        // frame:global-id key.
        EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameGlobalEvent.OnCreateAgent, e =>
        {
            var agent = (LSAgent)e.data;
            var lsm = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            if (agent.GetComponent<BaseAILogic>() != null)
                agent.RegisterLogicEvent<LSAgent.OnSimulateFunction>(AgentLogicEvent.OnSimulate, () => moves[lsm.FrameCount + ":" + agent.GlobalID] = agent.Body.Position);
        });
        return moves;
    }

    [Fact]
    public void AClientThatRejoinsTheRoundSeesTheSameAIMoves()
    {
        GameServer.AIPlayers = true;
        GameServer.RoundSeconds = 30;
        Dictionary<string, Vector2d> first = RecordAIMoves();
        StartBattle(1002);
        // The condition never holds, so this runs the whole limit of 2.
        RunUntil(() => false, 2);

        Restart();
        Dictionary<string, Vector2d> second = RecordAIMoves();
        StartGame(EngineLoop.DeviceId);
        // After the restart the client rejoins with the same device id and waits until every frame
        // and agent recorded first is recorded again.
        Assert.True(RunUntil(() => first.Keys.All(second.ContainsKey), 8));
        Assert.True(first.Values.Distinct().Count() > 20);
        Assert.All(first, m => Assert.Equal(m.Value, second[m.Key]));
    }
}

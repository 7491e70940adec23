using System.Linq;
using Lockstep;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle's jobs, run from the start: AppRoot, the lobby, Start, MainScene on the stand-in servers.</summary>
public class BattleTests : StandIns
{
    static T Manager<T>(Managers m) where T : class { return ManagerContext.GetManager(m) as T; }

    [Fact]
    public void MainSceneLoadsTheBattleStartsAndTheLocalHeroJoinsAtAFreeCell()
    {
        LSAgent hero = StartBattle(1001, "Joiner");
        var lsm = Manager<LockstepManager>(Managers.LockstepManager);
        Assert.True(RunUntil(() => lsm.InfuenceFrameCount >= 30));
        Assert.True(lsm.GameStarted);
        Assert.Equal(GameStateCenter.Instance.nSeatID, hero.GlobalID);
        Assert.Equal(new object[] { 1001, "Joiner" }, new object[] { hero.AgentID, hero.AgentName });

        var grid = Manager<GridManager>(Managers.GridManager);
        int x = grid.GetGridX(hero.Body.Position.x), y = grid.GetGridY(hero.Body.Position.y);
        Assert.Equal(hero.Body.Position.x, grid.GetWorldX(x));
        Assert.Equal(hero.Body.Position.y, grid.GetWorldY(y));
        Assert.False(grid.Grids[x, y].Unwalkable);
        Assert.Equal(64 * 64 - 4 * 25, grid.AvailableGridsCount);
        Assert.Equal(hero.Body.PositionalTransform.position + new Vector3(0, 12, -9), Camera.main.transform.position);
        Assert.Empty(EngineLoop.Exceptions);
    }
}

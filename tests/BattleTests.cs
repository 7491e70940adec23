/*
 * Runs whole battles through the StandIns helpers and checks them by logic frame, UI object and
 * relayed record. Two recorders feed most assertions. EachFrame samples a value on a
 * CoreTimerManager callback, keyed by LockstepManager.InfuenceFrameCount. FramesHeard keeps every
 * FrameData the network hub delivers, decoded into record strings keyed by frame number.
 * FirstFrameWith finds the earliest frame holding a local-seat record with a given prefix, so a
 * test can line up what was sent with what the simulation did on that frame. Most tests end by
 * asserting that EngineLoop.Exceptions is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lockstep;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle's jobs, run from the start: AppRoot, the lobby, Start, MainScene on the stand-in servers.</summary>
public class BattleTests : StandIns
{
    /// <summary>
    /// Looks the manager up by its Managers key and casts it with `as`, so asking for the wrong T
    /// gives null rather than throwing.
    /// </summary>
    static T Manager<T>(Managers m) where T : class { return ManagerContext.GetManager(m) as T; }

    /// <summary>From the next logic frame on, the state after each frame, by the number of frames run.</summary>
    static Dictionary<int, T> EachFrame<T>(Func<T> state)
    {
        // The dictionary is returned at once and filled later by the timer callback as frames run,
        // so callers poll it through RunUntil; a second sample with the same frame count
        // overwrites the first.
        var seen = new Dictionary<int, T>();
        var lsm = Manager<LockstepManager>(Managers.LockstepManager);
        // The key is read when the callback fires, so it is the number of frames already
        // simulated, and the value is the state after that frame.
        Manager<CoreTimerManager>(Managers.CoreTimerManager).In(0, () => seen[lsm.InfuenceFrameCount] = state(), 0, 1);
        return seen;
    }

    /// <summary>The records of each frame the game hears from now on, by frame number.</summary>
    static Dictionary<int, List<string>> FramesHeard()
    {
        var heard = new Dictionary<int, List<string>>();
        // The listener stays registered for the rest of the test; a later FrameData with the same
        // FrameCount replaces the earlier entry.
        NetworkEventManager.Instance.AddEventListener((int)NetworkEvent.FrameData, e =>
        {
            var f = (FrameData)e.data;
            // Only the first nDataLen bytes of Data are decoded, so any buffer bytes past the used
            // length are left out of the records.
            heard[f.FrameCount] = Records(f.Data.Take(f.nDataLen).ToArray());
        });
        return heard;
    }

    static int FirstFrameWith(Dictionary<int, List<string>> heard, string record)
    {
        // A match needs the "seat:prefix" form with the local nSeatID, so other seats' records
        // never count. Min throws InvalidOperationException when no frame matches, which fails the
        // calling test.
        return heard.Where(f => f.Value.Any(r => r.StartsWith(GameStateCenter.Instance.nSeatID + ":" + record))).Min(f => f.Key);
    }

    [Fact]
    public void MainSceneLoadsTheBattleStartsAndTheLocalHeroJoinsAtAFreeCell()
    {
        LSAgent hero = StartBattle(1001, "Joiner");
        var lsm = Manager<LockstepManager>(Managers.LockstepManager);
        Assert.True(RunUntil(() => lsm.InfuenceFrameCount >= 30));
        Assert.True(lsm.GameStarted);
        // The local hero's GlobalID has to equal the seat id that GameStateCenter holds for this
        // client.
        Assert.Equal(GameStateCenter.Instance.nSeatID, hero.GlobalID);
        Assert.Equal(new object[] { 1001, "Joiner" }, new object[] { hero.AgentID, hero.AgentName });

        var grid = Manager<GridManager>(Managers.GridManager);
        // Turning the position into a cell and back again gives the same coordinates, so the hero
        // stands exactly on a cell's world point.
        int x = grid.GetGridX(hero.Body.Position.x), y = grid.GetGridY(hero.Body.Position.y);
        Assert.Equal(hero.Body.Position.x, grid.GetWorldX(x));
        Assert.Equal(hero.Body.Position.y, grid.GetWorldY(y));
        Assert.False(grid.Grids[x, y].Unwalkable);
        // 64 × 64 cells less 4 × 25 blocked ones: 4096 − 100 = 3996 free cells.
        Assert.Equal(64 * 64 - 4 * 25, grid.AvailableGridsCount);
        // The camera sits 12 up and 9 back in z from the hero's transform.
        Assert.Equal(hero.Body.PositionalTransform.position + new Vector3(0, 12, -9), Camera.main.transform.position);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void DraggingTheJoystickMovesTheHeroAndReleasingStopsItOnTheFramesTheRelayDelivered()
    {
        LSAgent hero = StartBattle(1001);
        hero.Body.Position = new Vector2d(0, -4 * FixedMath.One); // open ground, clear of the pillars and item places
        var heard = FramesHeard();
        var velocity = EachFrame(() => hero.Body.Velocity);
        var position = EachFrame(() => hero.Body.Position);
        var stick = GameObject.Find("Canvas/JoyStick").GetComponent<JoyStick>();
        // The pointer is 100 units to the right of the stick's centre, a drag along +x only.
        var at = new PointerEventData(null) { position = (Vector2)stick.transform.position + new Vector2(100, 0) };
        stick.OnPointerDown(at);
        stick.OnDrag(at);
        Assert.True(RunUntil(() => velocity.Values.Any(v => v.x != 0)));
        // A condition that is never true makes RunUntil run until its limit, so this is a fixed
        // wait, and its result is ignored.
        RunUntil(() => false, 0.3);
        stick.OnPointerUp(at);
        // Waits for the frame carrying the local stop record and for three more sampled frames, so
        // velocity[stop + 3]'s neighbour position[stop + 3] exists below.
        Assert.True(RunUntil(() => heard.Any(f => f.Value.Contains(GameStateCenter.Instance.nSeatID + ":04-00-00") && velocity.ContainsKey(f.Key + 3))));

        // go is the first frame with any "04-" record from this seat, and stop is the first with
        // "04-00-00".
        int go = FirstFrameWith(heard, "04-"), stop = FirstFrameWith(heard, "04-00-00");
        // Velocity changes exactly on the delivered frames: zero before go, hero.Velocity.Value
        // along +x from go through stop − 1, and zero from stop on.
        Assert.Equal(new Vector2d(), velocity[go - 1]);
        Assert.Equal(new Vector2d(hero.Velocity.Value, 0), velocity[go]);
        Assert.Equal(velocity[go], velocity[stop - 1]);
        Assert.Equal(new Vector2d(), velocity[stop]);
        // Displacement is velocity × frames moved. For example, go = 10 and stop = 25 give 15
        // frames. Sampling at stop + 3 also shows that nothing drifts after the stop.
        Assert.Equal(position[go - 1] + velocity[go] * (stop - go), position[stop + 3]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheLocalHeroWalkedIntoATreesCellMakesItSeeThroughAndWalkingOutRestoresIt()
    {
        LSAgent hero = StartBattle(1001);
        hero.Body.Position = new Vector2d(7 * FixedMath.Half, 4 * FixedMath.One); // open ground south of Tree2 (3.5, 6.5), whose cells are z 7 to 9
        // Lets the moved position take effect before the walk begins.
        Frames(2);
        var tree = GameObject.Find("Map/Tree2").GetComponent<MeshRenderer>().material;
        // The body's y is the transform's z, which is why the tree's band of cells is checked on
        // position.z.
        Func<Vector2d> north = () => new Vector2d(7 * FixedMath.Half, 12 * FixedMath.One);
        // Alpha drops to 0.5 while the hero is inside the band of cells, then returns to 1 once it
        // has crossed past z 9.
        Assert.True(Walk(hero, north, () => tree.GetFloat("_Alpha") == 0.5f));
        Assert.InRange(hero.Body.PositionalTransform.position.z, 7f, 9f);
        Assert.True(Walk(hero, north, () => tree.GetFloat("_Alpha") == 1f));
        Assert.True(hero.Body.PositionalTransform.position.z >= 9f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheAttackAndSkillButtonsSendTheirCommandsAndTheHerosAbilitiesFire()
    {
        StartBattle(1001);
        var heard = FramesHeard();
        Press("Canvas/BtnAttack");
        // The CDMask child is there only during the cooldown, so it must appear and then go away.
        Assert.True(RunUntil(() => GameObject.Find("Canvas/BtnAttack/CDMask") != null));
        Assert.True(RunUntil(() => GameObject.Find("Canvas/BtnAttack/CDMask") == null));
        Press("Canvas/BtnSkill");
        Assert.True(RunUntil(() => GameObject.Find("Canvas/BtnSkill/CDMask") != null));
        // Just after the press, the skill's cooldown text reads 5.
        Assert.Equal("5", GameObject.Find("Canvas/BtnSkill/CDText").GetComponent<Text>().text);
        // The record with prefix "06-" is heard in an earlier frame than the one with prefix "08".
        Assert.True(FirstFrameWith(heard, "06-") < FirstFrameWith(heard, "08"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheCountdownShowsTheSecondsLeftEveryTwentyFrames()
    {
        StartBattle(1001);
        var text = GameObject.Find("Canvas/Topbar/TxtCountDown").GetComponent<Text>();
        var shown = EachFrame(() => text.text);
        // More than 40 samples span at least two 20-frame steps of the countdown.
        Assert.True(RunUntil(() => shown.Count > 40));
        // Integer division does the stepping. Frames 0 to 19 show 180 seconds as "3:00". Frame 41
        // gives 41 / 20 = 2, so 178 seconds, shown as "2:58".
        Assert.All(shown, f => Assert.Equal((180 - f.Key / 20) / 60 + ":" + ((180 - f.Key / 20) % 60).ToString("00"), f.Value));
    }

    [Fact]
    public void TheRoundEndsAtFpsTimesDurationFramesWithTheGameOverEvent()
    {
        // Set before StartBattle so that this round uses it: two seconds of 20 frames each ends
        // the round at frame 40.
        Servers.GameServer.RoundSeconds = 2;
        StartBattle(1001);
        var lsm = Manager<LockstepManager>(Managers.LockstepManager);
        int endedAt = -1;
        GameGlobalEventManager.Instance.AddEventListener((int)GameGlobalEvent.GameEnd, e => endedAt = lsm.InfuenceFrameCount);
        Assert.True(RunUntil(() => endedAt >= 0));
        Assert.Equal(40, endedAt);
        // Once the round has ended, GameStarted is false again.
        Assert.False(lsm.GameStarted);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static string Positions()
    {
        return string.Join(" ", Manager<AgentManager>(Managers.AgentManager).Agents.Select(a => a.GlobalID + ":" + a.Body.Position.x + "," + a.Body.Position.y));
    }

    [Fact]
    public void ALateClientOfTheRoundCatchesUpFromItsFramesToTheSamePositionsFrameByFrame()
    {
        StartBattle(1001);
        // Records every agent's position per frame, as "id:x,y" strings, during the first run.
        var before = EachFrame(Positions);
        var stick = GameObject.Find("Canvas/JoyStick").GetComponent<JoyStick>();
        // The pointer is 30 right and 80 up, a diagonal drag.
        var at = new PointerEventData(null) { position = (Vector2)stick.transform.position + new Vector2(30, 80) };
        stick.OnPointerDown(at);
        stick.OnDrag(at);
        RunUntil(() => false, 1);
        stick.OnPointerUp(at);
        RunUntil(() => false, 0.5);

        Restart();
        // Rejoins with the same device id, so the server treats it as the same player in the
        // running round.
        StartGame(EngineLoop.DeviceId);
        Dictionary<int, string> after = null;
        Dictionary<int, List<string>> heard = null;
        // The recorders are attached only when MainScene loads, so sampling starts with the
        // rejoined simulation.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "MainScene") { after = EachFrame(Positions); heard = FramesHeard(); } };
        // Waits until the replay has reached the last frame sampled before the restart.
        Assert.True(RunUntil(() => after != null && after.ContainsKey(before.Keys.Max())));
        Assert.All(before, f => Assert.Equal(f.Value, after[f.Key]));
        // Exactly one local record with prefix "02-" appears among all the frames the rejoined
        // client heard.
        Assert.Single(heard.Values.SelectMany(r => r), r => r.StartsWith(GameStateCenter.Instance.nSeatID + ":02-"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AClientThatResumesAfterAPauseCatchesUpAtOnce()
    {
        StartBattle(1001);
        var lsm = Manager<LockstepManager>(Managers.LockstepManager);
        int caughtUp = -1;
        NetworkEventManager.Instance.AddEventListener((int)NetworkEvent.ResumeFinish, e => caughtUp = lsm.InfuenceFrameCount);
        int paused = lsm.InfuenceFrameCount;
        // Real time passes while the app is paused, so frames pile up on the relay meanwhile.
        EngineLoop.ApplicationPause(true);
        Thread.Sleep(1500);
        EngineLoop.ApplicationPause(false);
        Assert.True(RunUntil(() => caughtUp >= 0));
        // The resume completes at least 25 frames past the pause; the message shows both counts
        // when it fails.
        Assert.True(caughtUp >= paused + 25, paused + " -> " + caughtUp);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheTopBarCountsTheLocalHerosKillsAndDeathsAndShowsTheRelaysRtt()
    {
        Duel(1001);
        // One unit of health, so a single attack kills the foe and TxtKill reads 1.
        foe.HP.HealthAmount = FixedMath.One;
        Press("Canvas/BtnAttack");
        Assert.True(RunUntil(() => GameObject.Find("Canvas/Topbar/TxtKill").GetComponent<Text>().text == "1"));
        // Waits for the foe to respawn before setting up the second exchange.
        Assert.True(RunUntil(() => !foe.IsDead));
        // The foe is placed 1229 fixed units ahead of the hero along its Forward direction.
        foe.Body.Position = hero.Body.Position + hero.Body.Forward * 1229L;
        hero.HP.HealthAmount = FixedMath.One;
        // With the hero at one unit of health, the attack ordered here is expected to end in the
        // hero's death, counted in TxtDeath.
        Order(CommandID.Attack, -1024, 0);
        Assert.True(RunUntil(() => GameObject.Find("Canvas/Topbar/TxtDeath").GetComponent<Text>().text == "1"));
        // The Wifi text shows FrameDataWrapper's RTT followed by "ms", and the green icon is
        // present.
        Assert.Equal(FrameDataWrapper.GetRTT() + "ms", GameObject.Find("Canvas/Topbar/TxtWifi").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("Canvas/Topbar/Wifi_green"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}

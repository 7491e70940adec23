/*
 * Builds the game's managers without a scene and checks frame intake, simulation stepping, the
 * grid and pathfinding. The constructor resets EngineLoop and creates Canvas/Hud_Players. It then
 * runs ManagerContext.Setup, registers the executors, sets an 8 by 8 GridSettings, and calls
 * Initialize and LateInitialize, in that order. xUnit builds a new instance for each test, so each
 * test starts from this state. Record and Deliver encode relay frames by hand with TdrWriteBuf and
 * pass them to CommandManager.ProcessPacket. Executor captures each FrameAction, so tests see what
 * LockstepManager.Simulate dispatched and in which order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lockstep;
using tsf4g_tdr_csharp;
using UnityEngine;
using Xunit;

/// <summary>The rules the battle's jobs rest on, through the game's own managers (set up as GameManager sets them up).</summary>
public class CoreRuleTests
{
    /// <summary>Takes the frame actions of one command id, as the scene's executors do.</summary>
    class Executor : ICommandExecutor
    {
        readonly int id;
        readonly List<FrameAction> ran;
        public Executor(CommandID id, List<FrameAction> ran) { this.id = (int)id; this.ran = ran; }
        public void Setup() { }
        public int GetExcecuteID() { return id; }
        /// <summary>
        /// Every executor adds to the same list, so the list's order is the dispatch order across
        /// all command ids.
        /// </summary>
        public void ExecuteCommand(FrameAction action) { ran.Add(action); }
    }

    readonly List<FrameAction> ran = new List<FrameAction>();
    readonly LockstepManager lsm;

    public CoreRuleTests()
    {
        // Resets EngineLoop first, so the objects created below belong to a fresh run.
        EngineLoop.Reset();
        // The Hud_Players object under Canvas is in place before ManagerContext.Setup runs.
        new GameObject("Hud_Players").transform.SetParent(new GameObject("Canvas").transform);
        ManagerContext.Setup();
        lsm = Manager<LockstepManager>(Managers.LockstepManager);
        // Registers one executor for each command id listed here.
        lsm.InitializeExecutors(new[] { CommandID.UserEnter, CommandID.Move, CommandID.Attack, CommandID.Casting, CommandID.SelectSkill }
            .Select(id => (ICommandExecutor)new Executor(id, ran)).ToArray());
        // Gives 16 × 16 cells, 512 fixed units apart, with cell 8 at world 0 (see the grid tests
        // below).
        Manager<GridManager>(Managers.GridManager).Settings = new GridSettings(8, 8, 512);
        ManagerContext.Initialize();
        ManagerContext.LateInitialize();
    }

    static T Manager<T>(Managers m) where T : class { return ManagerContext.GetManager(m) as T; }

    /// <summary>One record as a client's relay frames it: seat, length, then the command's varints (a string: length and UTF-8).</summary>
    static byte[] Record(int seat, params object[] fields)
    {
        // 256-byte buffers hold the short records these tests build.
        byte[] body = new byte[256], record = new byte[256];
        var w = new TdrWriteBuf(ref body, body.Length);
        foreach (object f in fields)
        {
            // A string goes in as a varint of its UTF-8 byte count followed by the bytes. Any
            // other field, CommandID included, is converted to int and written as a varint.
            if (f is string s)
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(s);
                w.writeVarInt32(utf8.Length);
                w.writeBytes(ref utf8, utf8.Length);
            }
            else w.writeVarInt32(System.Convert.ToInt32(f));
        }
        // The outer record is: seat varint, body-length varint, then the body; it is trimmed to
        // the bytes actually written.
        var r = new TdrWriteBuf(ref record, record.Length);
        r.writeVarInt32(seat);
        r.writeVarInt32(w.getUsedSize());
        r.writeBytes(ref body, w.getUsedSize());
        return record.Take(r.getUsedSize()).ToArray();
    }

    static void Deliver(int frame, params byte[][] records)
    {
        // The three trailing bytes lie past the length passed, so only the records fall inside the
        // packet.
        byte[] data = records.SelectMany(r => r).Concat(new byte[] { 9, 9, 9 }).ToArray();
        Manager<CommandManager>(Managers.CommandManager).ProcessPacket(frame, data, data.Length - 3);
    }

    [Fact]
    public void ProcessPacketTurnsEachRecordIntoAnActionOfItsSeatInOrder()
    {
        Deliver(1,
            Record(4, CommandID.UserEnter, 1002, 10001, unchecked((int)4000000000u), "名字"),
            Record(2, CommandID.Move, -724, 724),
            Record(2, CommandID.Attack, 0, -1024),
            Record(5, 9, 1, 2),
            Record(5, CommandID.SelectSkill, 2001, 2),
            Record(0, CommandID.Casting));
        // Simulate returns true when it has run at least one frame.
        Assert.True(lsm.Simulate());

        // Six records give five actions: the record with command 9 from seat 5 produces none.
        Assert.Equal(new[] { 4, 2, 2, 5, 0 }, ran.Select(a => a.playerId));
        JoinGameCommond join = ran[0].com.joinGameCom;
        // 4000000000 does not fit an int, so it is sent as its unchecked value −294967296 and
        // comes back as the uint 4000000000.
        Assert.Equal(new object[] { 1002, 10001, 4000000000u, "名字" }, new object[] { join.heroId, join.playerId, join.playerUIN, join.nickName });
        Assert.Equal(new[] { -724, 724, 0, -1024 }, new[] { ran[1].com.moveCom.Direction.x, ran[1].com.moveCom.Direction.y, ran[2].com.attackCom.Direction.x, ran[2].com.attackCom.Direction.y });
        Assert.Equal(new[] { 2001, 2 }, new[] { ran[3].com.SelectSkillCom.id, ran[3].com.SelectSkillCom.level });
        Assert.NotNull(ran[4].com.useSkillCom);
    }

    [Fact]
    public void FramesRunInTheirOrderOnceEveryFrameBeforeThemHasComeAndEachOnlyOnce()
    {
        // Frames 3 and 2 arrive before frame 1, so nothing can run yet and NextFrame stays at 1.
        Deliver(3, Record(3, CommandID.Casting));
        Deliver(2, Record(2, CommandID.Casting));
        Assert.False(lsm.Simulate());
        Assert.Equal(1, Manager<FrameManager>(Managers.FrameManager).NextFrame);

        Deliver(1);
        // A second delivery for frame 2, from seat 7. Once the empty frame 1 has arrived,
        // NextFrame moves past all three frames to 4.
        Deliver(2, Record(7, CommandID.Casting));
        Assert.Equal(4, Manager<FrameManager>(Managers.FrameManager).NextFrame);
        // A single step runs frames 1 to 3, seat 2 then seat 3. The later frame-2 record from seat
        // 7 is not run.
        Assert.True(lsm.Simulate());
        Assert.Equal(3, lsm.InfuenceFrameCount);
        Assert.Equal(new[] { 2, 3 }, ran.Select(a => a.playerId));
        Assert.False(lsm.Simulate());
    }

    [Fact]
    public void ALongCatchUpRunsTenFramesAStepUnlessAllAreAsked()
    {
        // 25 empty frames wait to be run.
        for (int f = 1; f <= 25; f++) Deliver(f);
        Assert.True(lsm.Simulate());
        Assert.Equal(10, lsm.InfuenceFrameCount);
        // Simulate(true) runs the remaining 15 frames in one call, where a plain call stopped
        // after 10.
        Assert.True(lsm.Simulate(true));
        Assert.Equal(25, lsm.InfuenceFrameCount);
    }

    [Fact]
    public void CellsAreTheNearestToAPositionOnBothSidesOfTheOrigin()
    {
        var grid = Manager<GridManager>(Managers.GridManager);
        // Cells round to the nearest, with cell 8 at 0: −307 / 512 ≈ −0.6 becomes 7, ±200 becomes
        // 8, 300 becomes 9, −4096 becomes 0, and 3700 / 512 ≈ 7.2 becomes 15.
        Assert.Equal(new[] { 7, 8, 8, 9, 0, 15 }, new[] { -307, -200, 200, 300, -4096, 3700 }.Select(p => grid.GetGridX(p)));
        Assert.Equal(new[] { -512L, 0, 512 }, new[] { 7, 8, 9 }.Select(c => grid.GetWorldY(c)));
    }

    static void Block(GridManager grid, params int[] xy)
    {
        // Takes (x, y) pairs and adds an obstacle to each cell.
        for (int i = 0; i < xy.Length; i += 2) grid.Grids[xy[i], xy[i + 1]].AddObstacle();
    }

    static string Cells(SimplePathNode[] path)
    {
        return path == null ? null : string.Join(" ", path.Select(n => n.x + "," + n.y));
    }

    [Fact]
    public void APathGoesStraightWhenItCanAndAroundBlockedCellsOtherwise()
    {
        var grid = Manager<GridManager>(Managers.GridManager);
        // The returned path leaves out the start cell, ends on the target, and takes diagonal
        // steps.
        Assert.Equal("2,1 3,2 4,2 5,3", Cells(grid.GetPath(1, 1, 5, 3)));

        // Walls off column 3 for rows 0 to 4, which leaves 256 − 5 = 251 free cells.
        Block(grid, 3, 0, 3, 1, 3, 2, 3, 3, 3, 4);
        Assert.Equal(16 * 16 - 5, grid.AvailableGridsCount);
        Assert.DoesNotContain(grid.Grids[3, 2], grid.AvailableGrids.Take(grid.AvailableGridsCount));
        // The path goes around the top of the wall, through row 5.
        Assert.Equal("2,3 2,4 3,5 4,4 4,3 5,2", Cells(grid.GetPath(1, 2, 5, 2)));
    }

    [Fact]
    public void OnAWideGridACellKeepsItsColumnAndRowAndLeavesTheFreeCellsWhenBlocked()
    {
        var grid = Manager<GridManager>(Managers.GridManager);
        grid.Settings = new GridSettings(100, 100, 512); // 200 x 200 cells
        // LateInitialize rebuilds the cells from the new settings.
        grid.LateInitialize();
        GridNode far = grid.Grids[199, 190];
        Assert.Equal(new[] { 199, 190 }, new[] { far.GridX, far.GridY });
        Block(grid, 199, 190);
        Assert.Equal(200 * 200 - 1, grid.AvailableGridsCount);
        Assert.DoesNotContain(far, grid.AvailableGrids.Take(grid.AvailableGridsCount));
    }

    [Fact]
    public void NoPathLeadsToABlockedWalledOffOrOffGridCell()
    {
        var grid = Manager<GridManager>(Managers.GridManager);
        // A blocked target gives null.
        Block(grid, 9, 9);
        Assert.Null(grid.GetPath(1, 1, 9, 9));
        // Eight blocked cells ring (13, 12), so it can't be reached.
        Block(grid, 12, 11, 13, 11, 14, 11, 12, 12, 14, 12, 12, 13, 13, 13, 14, 13);
        Assert.Null(grid.GetPath(1, 1, 13, 12));
        // Column 16 is off a grid that runs from 0 to 15.
        Assert.Null(grid.GetPath(1, 1, 16, 3));
        Assert.Equal("2,1", Cells(grid.GetPath(1, 1, 2, 1)));
    }
}

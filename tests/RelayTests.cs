using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Lockstep;
using Servers;
using tsf4g_tdr_csharp;
using UnityEngine;
using Xunit;

public class RelayTests : StandIns
{
    static ulong lastRoundId = 90000;
    readonly List<string> heard = new List<string>();
    readonly List<byte[]> frames = new List<byte[]>();

    public RelayTests()
    {
        NetworkEventManager hub = NetworkEventManager.Instance;
        hub.RemoveAllEventListeners();
        hub.AddEventListener((int)NetworkEvent.FrameData, e =>
        {
            var f = (FrameData)e.data;
            heard.Add("frame " + f.FrameCount);
            frames.Add(f.Data.Take(f.nDataLen).ToArray());
        });
        hub.AddEventListener((int)NetworkEvent.LoadingFrameFinish, e => heard.Add("loaded " + ((TCMD_LOAD_FRAME)e.data).m_uiAllLoadFrameNum));
        hub.AddEventListener(NetworkEventType.CONNECT_RELAY_SERVER_SUCCEED, e => heard.Add("online"));
        hub.AddEventListener(NetworkEventType.CONNECT_RELAY_SERVER_FAILED, e => heard.Add("failed " + ((BaseDataWrapper<short>)e.data).value));
        hub.AddEventListener(NetworkEventType.REQUIRE_RELOGIN, e => heard.Add("relogin"));
        hub.AddEventListener(NetworkEventType.ROUND_BREAK, e => heard.Add("break"));
        new GameObject("AppRoot").AddComponent<RelaySvr>();
    }

    static Round NewRound(int seconds)
    {
        var round = new Round { Id = ++lastRoundId, DurationSeconds = seconds, Seed = 77 };
        round.Players.Add(new RoundPlayer { Uin = 5001, Seat = 0, Token = 11 });
        round.Players.Add(new RoundPlayer { Uin = 5002, Seat = 1, Token = 12 });
        Rounds.Add(round);
        return round;
    }

    static void Connect(uint uin, short token, Round round)
    {
        GameStateCenter.Instance.ullRoundID = round.Id;
        RelaySvr.ConnectRelaySvr(uin, (ushort)token, new List<GameStateCenter.RelaySvrAddress> {
            new GameStateCenter.RelaySvrAddress { strIP = "127.0.0.1", lstPorts = new List<ushort> { 1, (ushort)RelayPort } } });
    }

    static void Pinned(byte[] bytes, Action<IntPtr> use)
    {
        GCHandle h = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        use(h.AddrOfPinnedObject());
        h.Free();
    }

    [Fact]
    public void FramesAreCopiedAndEventsReachTheIdsTheirListenersUse()
    {
        var big = new byte[1500];
        big[1499] = 9;
        Pinned(big, p => RelaySvr.OnRecvFrameData(3, p, 1500));
        Pinned(new byte[] { 1, 2 }, p => RelaySvr.OnRecvFrameData(4, p, 2));
        Pinned(new byte[] { 8, 0, 0, 0, 8, 0, 0, 0 }, p => RelaySvr.OnTLSClientEventCallBack((short)ENetworkEvent.E_LSC_EVENT_TYPE_LOAD_SUCCESS, p, 8));
        foreach (ENetworkEvent ev in new[] { ENetworkEvent.E_LSC_EVENT_TYPE_ONLINE, ENetworkEvent.E_LSC_EVENT_TYPE_JOIN_FAILED,
            ENetworkEvent.ENetworkEvent_CannotFindGameRound, ENetworkEvent.E_LSC_EVENT_TYPE_REQURIED_RELOGIN, ENetworkEvent.E_LSC_EVENT_TYPE_OFFLINE })
            RelaySvr.OnTLSClientEventCallBack((short)ev, IntPtr.Zero, 0);

        Assert.Equal(new[] { "frame 3", "frame 4", "loaded 8", "online", "failed 1", "failed 8", "relogin", "break" }, heard);
        Assert.Equal(9, frames[0][1499]);
        Assert.Equal(new byte[] { 1, 2 }, frames[1]);
    }

    [Fact]
    public void TwoClientsInOneRoundGetTheSameFramesWithEachOthersCommands()
    {
        Round round = NewRound(30);
        Connect(5001, 11, round);
        Assert.True(RunUntil(() => heard.Contains("online") && RelaySvr.GetLoadReadyFrameNum() >= 3));
        GameStateCenter.Instance.nSeatID = 0;
        FrameDataWrapper.SendFrameMsg(new byte[] { 1, 2 }, 2, CommandType.E_LS_CMDID_PLAYER_MOVE);

        Stream other = Join(5002, 12, round);
        byte[] move = Message(2, 2, 2, 2, 4, 3, 4); // a move from seat 1: varint 1, varint 2, payload 3 4
        other.Write(move, 0, move.Length);
        var otherFrames = new List<byte[]>();
        while (otherFrames.SelectMany(Records).Count() < 2)
        {
            byte[] msg = Read(other);
            if (msg[0] == 2) otherFrames.Add(msg.Skip(9).ToArray());
        }
        RunUntil(() => RelaySvr.GetLoadReadyFrameNum() >= otherFrames.Count);
        for (int i = 0; i < otherFrames.Count; i++) FrameDataWrapper.FetchFrameData();

        Assert.Equal(otherFrames, frames);
        Assert.Equal(new[] { "0:01-02", "1:03-04" }, frames.SelectMany(Records).OrderBy(r => r));
    }
}

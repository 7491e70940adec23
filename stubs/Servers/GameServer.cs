// Stand-in for the game server: TCP on 127.0.0.1. After the gateway's text block it reads packets
// (CCSHead, then MsgHead + length + body, XTEA-CTR-encrypted with the player's key when the body flag
// says so) and answers login, hello, logout and join round. It starts a round when its seats are full or
// the wait is over, with AI players in the empty seats, sends each player the start notify (seat, relay token,
// the relay stand-in's address, round settings, the players and their heroes) and, once the relay has finished
// the round, the board.
// Replies and notifies are plain (body flag 0); a reply carries its request's message id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FrontierSvr;
using TCPConnect;
using tsf4g_tdr_csharp;

namespace Servers
{
    public static class GameServer
    {
        /// <summary>Seats of a round: play mode 1 is three against three (a test may seat fewer).</summary>
        public static int MaxPlayers = 6;
        /// <summary>Seconds a round lasts (GameControl's example: 180 s, 3600 frames at 20 FPS).</summary>
        public static int RoundSeconds = 180;
        const ushort Login = 33901, Logout = 33902, Hello = 33907;
        const double BoardWaitSeconds = 5;
        /// <summary>Whether a round's empty seats go to AI players, whose uins the game keeps for AI: [20000, 30000).</summary>
        public static bool AIPlayers = true;
        const uint AIMinUin = 20000;

        static readonly object gate = new object();
        static readonly Dictionary<uint, Connection> online = new Dictionary<uint, Connection>();
        static readonly List<Round> started = new List<Round>();
        static readonly Dictionary<ulong, DateTime> finishedAt = new Dictionary<ulong, DateTime>();
        static readonly HashSet<ulong> boarded = new HashSet<ulong>();
        static readonly Random random = new Random();
        static Round waiting;
        static DateTime waitingSince;
        static ulong lastRoundId;
        public static int RelayPort;
        /// <summary>Seconds a round waits for more players before it starts.</summary>
        public static double RoundWait;

        class Connection
        {
            public NetworkStream Stream;
            public Account Player;
        }

        /// <summary>Starts listening; answers the port it listens on.</summary>
        public static int Start(int port, int relayServerPort, double roundWaitSeconds)
        {
            RelayPort = relayServerPort;
            RoundWait = roundWaitSeconds;
            Tcp.Spawn(() => { while (true) { Thread.Sleep(100); try { lock (gate) Tick(); } catch (Exception e) { Console.WriteLine("[game server] " + e); } } });
            return Tcp.Listen(port, Serve);
        }

        /// <summary>The results recorded for this uin in the finished rounds, from the balance its client sent.</summary>
        public static List<Lockstep.BalanceInfo> Results(uint uin)
        {
            lock (gate)
            {
                return started.Where(r => r.Finished).Select(r => Result(r, r.Players.Find(p => p.Uin == uin)))
                    .Where(b => b != null).ToList();
            }
        }

        static Lockstep.BalanceInfo Result(Round round, RoundPlayer player)
        {
            if (player == null) return null;
            RoundPlayer reporter = player.Balance != null ? player : round.Players.Find(p => p.Balance != null);
            if (reporter == null) return null;
            var balance = ProtoBuf.Serializer.Deserialize<Lockstep.ReqBalance>(new MemoryStream(reporter.Balance));
            return balance.reqInfo.Find(b => b.nUIN == player.Uin);
        }

        /// <summary>Drops the player's connection, as a broken link would.</summary>
        public static void Drop(uint uin)
        {
            lock (gate) { Connection c; if (online.TryGetValue(uin, out c)) c.Stream.Close(); }
        }

        static void Serve(TcpClient client)
        {
            var conn = new Connection { Stream = client.GetStream() };
            try
            {
                string gateway = string.Empty;
                while (!gateway.EndsWith("\r\n\r\n"))
                {
                    int c = conn.Stream.ReadByte();
                    if (c < 0) throw new IOException("closed");
                    gateway += (char)c;
                }
                byte[] head = new byte[2];
                while (Tcp.ReadFully(conn.Stream, head))
                {
                    byte[] packet = new byte[Math.Max(head[0] << 8 | head[1], 2)];
                    head.CopyTo(packet, 0);
                    if (!Tcp.ReadFully(conn.Stream, packet, 2)) break;
                    lock (gate) Handle(conn, packet);
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException)) Console.WriteLine("[game server] " + e);
            }
            lock (gate)
            {
                if (conn.Player != null && online.ContainsKey(conn.Player.Uin) && online[conn.Player.Uin] == conn) online.Remove(conn.Player.Uin);
                if (waiting != null && conn.Player != null) waiting.Players.RemoveAll(p => p.Uin == conn.Player.Uin);
            }
            client.Close();
        }

        static void Handle(Connection conn, byte[] packet)
        {
            var src = new TdrReadBuf(ref packet, packet.Length);
            var ccs = new CCSHead();
            if (ccs.unpack(ref src) != 0) return;
            int bodyStart = src.getUsedSize();
            if ((ccs.m_byBodyFlag & 1) != 0)
            {
                Account sender = Accounts.Find(ccs.m_iUin);
                Crypt(packet, bodyStart, sender != null ? sender.EncKey : new byte[16]);
            }
            var msgHead = new MsgHead();
            short bodyLen = 0;
            if (msgHead.unpack(ref src) != 0 || src.readInt16(ref bodyLen) != 0) return;
            switch (msgHead.m_shMsgID)
            {
                case Login:
                    var login = new CReqLoginXGame();
                    if (login.unpack(ref src) != 0) return;
                    Account a = Accounts.Find(login.dwUin);
                    bool known = a != null && ((byte[])(object)login.szSession).SequenceEqual(a.Session);
                    Round playing = known ? Rounds.Unfinished(a.Uin) : null;
                    if (known)
                    {
                        conn.Player = a;
                        online[a.Uin] = conn;
                    }
                    Send(conn, Login, SvrMsgType.eumSvrMsgTypeResponse, new CRspLoginXGame
                    {
                        iResultID = known ? 0 : (int)EnCodeResult.EN_CODE_CLIENT_INVALID_UIN,
                        iPlayerID = known ? (int)a.Uin : 0, iPlayMode = 1, ullRoundID = playing != null ? playing.Id : 0,
                    });
                    break;
                case Hello:
                    Send(conn, Hello, SvrMsgType.eumSvrMsgTypeResponse, new CRspHelloXGame());
                    break;
                case Logout:
                    var logout = new CReqLogoutXGame();
                    if (logout.unpack(ref src) != 0) return;
                    if (conn.Player != null) online.Remove(conn.Player.Uin);
                    conn.Player = null;
                    Send(conn, Logout, SvrMsgType.eumSvrMsgTypeResponse, new CRspLogoutXGame { chLogoutReason = logout.chLogoutReason });
                    break;
                case MessageID.MSGID_XGAME_REQ_JOIN_ROUND:
                    var join = new CReqJoinRoundXGame();
                    if (join.unpack(ref src) != 0) return;
                    Join(conn, join.iRoleID);
                    break;
            }
        }

        static void Join(Connection conn, int heroId)
        {
            Round rejoin = conn.Player != null ? Rounds.Unfinished(conn.Player.Uin) : null;
            EnCodeResult result = conn.Player == null ? EnCodeResult.EN_CODE_CLIENT_NOT_FOUND_PLAYER
                : heroId == -1 && rejoin == null ? EnCodeResult.EN_CODE_CLIENT_NOT_FOUND_ROUND
                : heroId != -1 && rejoin != null ? EnCodeResult.EN_CODE_SVR_ROUND_OBJ_REPEAT : EnCodeResult.EN_CODE_RESULT_OK;
            Send(conn, MessageID.MSGID_XGAME_REQ_JOIN_ROUND, SvrMsgType.eumSvrMsgTypeResponse, new CRspJoinRoundXGame { iResultID = (int)result });
            if (result != EnCodeResult.EN_CODE_RESULT_OK) return;
            if (rejoin != null)
            {
                NotifyStart(rejoin, rejoin.Players.Find(p => p.Uin == conn.Player.Uin));
                return;
            }
            if (waiting == null)
            {
                waiting = new Round { Id = ++lastRoundId, MaxPlayers = MaxPlayers, DurationSeconds = RoundSeconds };
                waitingSince = DateTime.UtcNow;
            }
            if (!waiting.Players.Exists(p => p.Uin == conn.Player.Uin))
            {
                waiting.Players.Add(new RoundPlayer { Uin = conn.Player.Uin, HeroId = heroId, Token = (short)random.Next(1, short.MaxValue) });
            }
            if (waiting.Players.Count >= waiting.MaxPlayers) StartRound();
        }

        /// <summary>Every 0.1 s: starts the waiting round once its wait is over and sends the boards of finished rounds.</summary>
        static void Tick()
        {
            if (waiting != null && waiting.Players.Count > 0 && (DateTime.UtcNow - waitingSince).TotalSeconds >= RoundWait) StartRound();
            foreach (Round r in started.Where(r => r.Finished && !boarded.Contains(r.Id)).ToList())
            {
                if (!finishedAt.ContainsKey(r.Id)) finishedAt[r.Id] = DateTime.UtcNow;
                if (r.Players.Exists(p => !p.IsAI && p.Balance == null) && (DateTime.UtcNow - finishedAt[r.Id]).TotalSeconds < BoardWaitSeconds) continue;
                boarded.Add(r.Id);
                SendBoard(r);
            }
        }

        static void StartRound()
        {
            Round r = waiting;
            waiting = null;
            while (AIPlayers && r.Players.Count < r.MaxPlayers)
                r.Players.Add(new RoundPlayer { Uin = (uint)(AIMinUin + r.Players.Count), HeroId = 1001 + random.Next(3), IsAI = true });
            for (int i = 0; i < r.Players.Count; i++) r.Players[i].Seat = (short)i;
            r.Seed = random.Next();
            Rounds.Add(r);
            started.Add(r);
            foreach (RoundPlayer p in r.Players) NotifyStart(r, p);
        }

        static void NotifyStart(Round r, RoundPlayer player)
        {
            Connection conn;
            if (!online.TryGetValue(player.Uin, out conn)) return;
            byte[] ip = Encoding.ASCII.GetBytes("127.0.0.1");
            int[] cfg = new int[3];
            cfg[(int)CfgAttrIndex.ATTR_MAX_PLAYER_NUM] = r.MaxPlayers;
            cfg[(int)CfgAttrIndex.ATTR_ROUND_DURATION] = r.DurationSeconds;
            cfg[(int)CfgAttrIndex.ATTR_FPS] = r.Fps;
            Send(conn, MessageID.MSGID_XGAME_START_NOTIFY, SvrMsgType.eumSvrMsgTypeNotify, new CRspEnterRoundXGame
            {
                iPlayMode = 1, ullRoundID = r.Id, nSeatID = player.Seat, nRelayToken = player.Token,
                chRelayConnAddrNum = 1,
                astRelayConnAddr = new[] { new TGameRelayConnAddr { nProtocolType = 1, nIPLen = (short)ip.Length, szIP = (sbyte[])(object)ip, chPortNum = 1, Port = new[] { (ushort)RelayPort } } },
                bCfgAttrNum = (byte)cfg.Length, CfgAttr = cfg,
                nEnterRoundNum = (short)r.Players.Count,
                astEnterRoundInfo = r.Players.Select(p => new TEnterRoundInfo { iPlayerID = (int)p.Uin, bIntAttrNum = 1, IntAttr = new[] { p.HeroId } }).ToArray(),
            });
        }

        /// <summary>The end-round board: per player its rank, score, kills, best kill streak and deaths.</summary>
        static void SendBoard(Round r)
        {
            var board = new CRspRoundBoardXGame { iPlayMode = 1, ullRoundID = r.Id, nRoundBoardNum = (short)r.Players.Count };
            board.astRoundBoardInfo = r.Players.Select(p =>
            {
                Lockstep.BalanceInfo b = Result(r, p);
                int[] attr = b != null ? new[] { b.nRank, b.nScore, b.nKilled, b.nContinuousKilled, b.nDeath } : new int[0];
                return new TBoardRoundInfo { iPlayerID = (int)p.Uin, dwUin = p.Uin, bIntAttrNum = (byte)attr.Length, IntAttr = attr };
            }).ToArray();
            foreach (RoundPlayer p in r.Players)
            {
                Connection conn;
                if (online.TryGetValue(p.Uin, out conn)) Send(conn, MessageID.MSGID_XGAME_END_ROUND, SvrMsgType.eumSvrMsgTypeNotify, board);
            }
        }

        static void Send(Connection conn, ushort msgId, SvrMsgType type, tsf4g_csharp_interface msg)
        {
            byte[] packet = new byte[8192];
            var dest = new TdrWriteBuf(ref packet, packet.Length);
            var ccs = new CCSHead { m_iUin = conn.Player != null ? conn.Player.Uin : 0 };
            ccs.pack(ref dest);
            new MsgHead { m_shMsgID = msgId, m_shMsgType = (short)type, m_bSrcFE = 1 }.pack(ref dest);
            byte[] body = new byte[packet.Length];
            int bodyLen = 0;
            msg.pack(ref body, body.Length, ref bodyLen);
            dest.writeInt16((short)(bodyLen + 2));
            dest.writeBytes(ref body, bodyLen);
            int total = dest.getUsedSize();
            ccs.packLength(ref packet, packet.Length, (ushort)total);
            try
            {
                conn.Stream.Write(packet, 0, total);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }

        /// <summary>XTEA in counter mode, as libFRONTIER4GS's enCryptData4GS: the key zero-padded to 16 bytes.</summary>
        static void Crypt(byte[] data, int offset, byte[] key)
        {
            byte[] key16 = new byte[16];
            Array.Copy(key, key16, Math.Min(key.Length, 16));
            uint[] k = new uint[4];
            for (int i = 0; i < 4; i++) k[i] = (uint)(key16[4 * i] << 24 | key16[4 * i + 1] << 16 | key16[4 * i + 2] << 8 | key16[4 * i + 3]);
            int count = data.Length - offset;
            for (int b = 0; b * 8 < count; b++)
            {
                uint v0 = 0, v1 = (uint)b, sum = 0;
                for (int round = 0; round < 32; round++)
                {
                    v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + k[sum & 3]);
                    sum += 0x9E3779B9;
                    v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + k[(sum >> 11) & 3]);
                }
                for (int i = b * 8; i < count && i < b * 8 + 8; i++) data[offset + i] ^= (byte)((i % 8 < 4 ? v0 : v1) >> (24 - 8 * (i % 4)));
            }
        }
    }
}

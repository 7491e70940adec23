// Stand-in for the relay server (lockstep frames), TCP on 127.0.0.1. It admits the uin and token the game-server
// stand-in issued for a round (Rounds), runs the round's frame clock from its first admission and sends every
// client the same frames, the first with the UserEnter of the round's AI players; the wire is the one
// stubs/native/relaylib.c describes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Lockstep;
using tsf4g_tdr_csharp;

namespace Servers
{
    public static class RelayServer
    {
        const byte Hello = 1, Data = 2, Ping = 3, Resume = 4;
        const byte Load = 1, Frame = 2, Pong = 3, Refused = 4, Relogin = 5;
        const byte JoinFailed = 1, CannotFindGameRound = 8; // ENetworkEvent ids

        class Peer
        {
            public TcpClient Client;
            public RoundPlayer Player;
        }

        class Relay
        {
            public Round Round;
            public readonly List<byte[]> Frames = new List<byte[]>();
            public readonly List<Peer> Peers = new List<Peer>();
            public readonly MemoryStream Pending = new MemoryStream();
        }

        static readonly Dictionary<ulong, Relay> relays = new Dictionary<ulong, Relay>();

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the port.</summary>
        public static int Start(int port)
        {
            return Tcp.Listen(port, Serve);
        }

        static void Serve(TcpClient client)
        {
            var peer = new Peer { Client = client };
            Relay relay = null;
            try
            {
                Stream s = client.GetStream();
                byte[] head = new byte[5], body;
                while (Tcp.ReadFully(s, head))
                {
                    body = new byte[BE(head, 1, 4)];
                    if (!Tcp.ReadFully(s, body)) break;
                    if (head[0] == Hello && relay == null)
                    {
                        if ((relay = Admit(peer, body)) == null) break;
                    }
                    else if (head[0] == Ping) Send(peer, Pong, body);
                    else if (relay == null) break;
                    else if (head[0] == Resume) lock (relay) SendLoad(relay, peer);
                    else if (head[0] == Data && body[0] == (int)CommandType.E_LS_CMDID_BALANCE_INFO)
                        peer.Player.Balance = new ArraySegment<byte>(body, 1, body.Length - 1).ToArray();
                    else if (head[0] == Data)
                        lock (relay) if (!relay.Round.Finished) relay.Pending.Write(body, 2, body.Length - 2);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            if (relay != null) lock (relay) relay.Peers.Remove(peer);
            client.Close();
        }

        /// <summary>Admits the round's player with this uin and token, or refuses it (null).</summary>
        static Relay Admit(Peer peer, byte[] hello)
        {
            uint uin = (uint)BE(hello, 0, 4);
            ushort token = (ushort)BE(hello, 4, 2);
            Round round = Rounds.Find(BE(hello, 6, 8));
            peer.Player = round == null ? null : round.Players.Find(p => p.Uin == uin && (ushort)p.Token == token);
            if (round == null || round.Finished || peer.Player == null)
            {
                Send(peer, Refused, new[] { round == null || round.Finished ? CannotFindGameRound : JoinFailed });
                return null;
            }
            Relay relay;
            lock (relays)
            {
                if (!relays.TryGetValue(round.Id, out relay))
                {
                    relays[round.Id] = relay = new Relay { Round = round };
                    if (round.Seed == 0) round.Seed = new Random().Next(1, int.MaxValue);
                    foreach (RoundPlayer ai in round.Players.FindAll(p => p.IsAI))
                        relay.Pending.Write(UserEnter(ai.Seat, ai.HeroId, ai.Uin, "AI " + ai.Seat));
                    Tcp.Spawn(() => Clock(relay));
                }
            }
            lock (relay)
            {
                foreach (Peer old in relay.Peers.FindAll(p => p.Player == peer.Player))
                {
                    Send(old, Relogin, new byte[0]);
                    old.Client.Close();
                    relay.Peers.Remove(old);
                }
                relay.Peers.Add(peer);
                SendLoad(relay, peer);
            }
            return relay;
        }

        /// <summary>A frame's record of a player's UserEnter: seat, length, then the command as CommandManager.OnJoinGame writes it.</summary>
        public static byte[] UserEnter(short seat, int heroId, uint uin, string nick)
        {
            byte[] name = Encoding.UTF8.GetBytes(nick), payload = new byte[64], record = new byte[80];
            var w = new TdrWriteBuf(ref payload, payload.Length);
            foreach (int v in new[] { (int)CommandID.UserEnter, heroId, (int)uin, (int)uin, name.Length }) w.writeVarInt32(v);
            w.writeBytes(ref name, name.Length);
            int len = w.getUsedSize();
            w = new TdrWriteBuf(ref record, record.Length);
            w.writeVarInt32(seat);
            w.writeVarInt32(len);
            w.writeBytes(ref payload, len);
            return new ArraySegment<byte>(record, 0, w.getUsedSize()).ToArray();
        }

        /// <summary>The seed and the frames so far; the live frames follow.</summary>
        static void SendLoad(Relay relay, Peer peer)
        {
            Send(peer, Load, Join(BigEndian(relay.Round.Seed), BigEndian(relay.Frames.Count)));
            for (int i = 0; i < relay.Frames.Count; i++) Send(peer, Frame, Join(BigEndian(i + 1), relay.Frames[i]));
        }

        /// <summary>Every 1/FPS s from the round's start, a frame of the commands received since the last one.</summary>
        static void Clock(Relay relay)
        {
            Round round = relay.Round;
            Stopwatch watch = Stopwatch.StartNew();
            for (int n = 1; n <= round.Fps * round.DurationSeconds; n++)
            {
                long wait = n * 1000L / round.Fps - watch.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait);
                lock (relay)
                {
                    byte[] frame = relay.Pending.ToArray();
                    relay.Pending.SetLength(0);
                    relay.Frames.Add(frame);
                    foreach (Peer p in relay.Peers) Send(p, Frame, Join(BigEndian(n), frame));
                }
            }
            lock (relay) round.Finished = true;
        }

        static void Send(Peer peer, byte type, byte[] body)
        {
            try
            {
                lock (peer) peer.Client.GetStream().Write(Join(new[] { type }, BigEndian(body.Length), body), 0, body.Length + 5);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
        }

        static ulong BE(byte[] b, int at, int n)
        {
            ulong v = 0;
            for (int i = 0; i < n; i++) v = v << 8 | b[at + i];
            return v;
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static byte[] Join(params byte[][] parts)
        {
            var m = new MemoryStream();
            foreach (byte[] p in parts) m.Write(p, 0, p.Length);
            return m.ToArray();
        }
    }
}

// Stand-in servers: the rounds that the game-server stand-in starts, shared with the relay stand-in, which
// admits a round's players by uin and token, runs its frame clock and keeps the balances each client sends.
using System.Collections.Generic;

namespace Servers
{
    public class RoundPlayer
    {
        public uint Uin;
        public short Seat;
        public short Token;
        public int HeroId;
        public bool IsAI;
        /// <summary>The balance (ReqBalance) this player's client sent at the end, as received.</summary>
        public byte[] Balance;
    }

    public class Round
    {
        public ulong Id;
        public int Seed;
        public int MaxPlayers;
        public int DurationSeconds;
        public int Fps = 20;
        public readonly List<RoundPlayer> Players = new List<RoundPlayer>();
        /// <summary>Set by the relay when the round has run FPS x duration frames.</summary>
        public bool Finished;
    }

    public static class Rounds
    {
        static readonly Dictionary<ulong, Round> byId = new Dictionary<ulong, Round>();

        public static void Add(Round round) { lock (byId) byId[round.Id] = round; }

        public static Round Find(ulong id)
        {
            lock (byId) { Round r; return byId.TryGetValue(id, out r) ? r : null; }
        }

        /// <summary>The unfinished round this uin plays in, if any.</summary>
        public static Round Unfinished(uint uin)
        {
            lock (byId)
                foreach (var r in byId.Values)
                    if (!r.Finished && r.Players.Exists(p => p.Uin == uin)) return r;
            return null;
        }
    }
}

// Stand-in servers: the player accounts that the sign-in stand-in creates and the game-server stand-in
// checks: uin, nickname, and the session and encryption keys of the last sign-in, kept in memory.
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Servers
{
    public class Account
    {
        public uint Uin;
        public string Nick = string.Empty;
        public bool Registered;
        public byte[] Session;
        public byte[] EncKey;
    }

    public static class Accounts
    {
        static readonly Dictionary<string, Account> byUserId = new Dictionary<string, Account>();
        static readonly Dictionary<uint, Account> byUin = new Dictionary<uint, Account>();
        static uint nextUin = 10001;

        /// <summary>An unknown user id becomes a new player; every sign-in issues a new session and key.</summary>
        public static Account SignIn(string userId)
        {
            lock (byUin)
            {
                Account a;
                if (!byUserId.TryGetValue(userId, out a))
                {
                    a = new Account { Uin = nextUin++ };
                    byUserId[userId] = a;
                    byUin[a.Uin] = a;
                }
                a.Session = RandomNumberGenerator.GetBytes(16);
                a.EncKey = RandomNumberGenerator.GetBytes(16);
                return a;
            }
        }

        public static Account Find(uint uin)
        {
            lock (byUin) { Account a; return byUin.TryGetValue(uin, out a) ? a : null; }
        }
    }
}

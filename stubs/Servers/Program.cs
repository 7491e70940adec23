// Stand-in servers: the sign-in service (HTTP), the game server (TCP) and the relay in one console
// program, listening on 127.0.0.1 with the ports given as arguments (port 0: any free port).
using System;
using System.Globalization;
using System.Threading;

namespace Servers
{
    static class Program
    {
        static void Main(string[] args)
        {
            GameServer.RoundSeconds = (int)Arg(args, "--round-seconds", 180);
            int relayPort = RelayServer.Start((int)Arg(args, "--relay-port", 18082));
            int gamePort = GameServer.Start((int)Arg(args, "--game-port", 18081), relayPort, Arg(args, "--round-wait", 5));
            int signinPort = SignInServer.Start((int)Arg(args, "--signin-port", 18080), gamePort, (uint)Arg(args, "--min-version", 0));
            Console.WriteLine("sign-in http://127.0.0.1:" + signinPort + ", game server 127.0.0.1:" + gamePort + ", relay 127.0.0.1:" + relayPort);
            Thread.Sleep(Timeout.Infinite);
        }

        static double Arg(string[] args, string name, double fallback)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? double.Parse(args[i + 1], CultureInfo.InvariantCulture) : fallback;
        }
    }
}

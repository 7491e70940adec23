// Stand-in for the sign-in service (the game's "CGI"): HTTP GET on 127.0.0.1 answering TaptapLogin,
// IOGameRegister and FrontierGame_QueryPlayerProfile with JSON, over the in-memory accounts and the
// results recorded for the rounds the game-server stand-in started.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Servers
{
    public static class SignInServer
    {
        const string Cgi = "/cgi-bin/CommonMobileCGI/";
        static int gamePort;
        /// <summary>The lowest clientversion signed in; older clients are told to update.</summary>
        public static uint MinVersion;

        /// <summary>Starts listening; answers the port it listens on.</summary>
        public static int Start(int port, int gameServerPort, uint minClientVersion)
        {
            gamePort = gameServerPort;
            MinVersion = minClientVersion;
            return Tcp.Listen(port, Serve);
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string body = request.Length > 1 ? Answer(new Uri("http://127.0.0.1" + request[1])) : null;
                    byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (body != null ? "200 OK" : "404 Not Found") +
                        "\r\nContent-Type: application/json\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[sign-in] " + e.Message);
            }
        }

        static string Answer(Uri uri)
        {
            var query = HttpUtility.ParseQueryString(uri.Query);
            uint uin, version;
            uint.TryParse(query["uin"], out uin);
            uint.TryParse(query["clientversion"], out version);
            switch (uri.AbsolutePath)
            {
                case Cgi + "TaptapLogin":
                    if (version < MinVersion)
                    {
                        return JsonSerializer.Serialize(new { result = 16, resultstr = "old version", versionurl = "http://127.0.0.1/download", versiontip = "A new version is available" });
                    }
                    Account a = Accounts.SignIn(query["userid"] ?? string.Empty);
                    return JsonSerializer.Serialize(new
                    {
                        result = 0, resultstr = string.Empty, newplayer = a.Registered ? 0 : 1,
                        nick = Convert.ToBase64String(Encoding.UTF8.GetBytes(Uri.EscapeDataString(a.Nick))), headurl = string.Empty,
                        myuin = a.Uin, skey = Convert.ToBase64String(a.Session), enckey = Convert.ToBase64String(a.EncKey),
                        coin = 0, exp = 0, svr_addr = "127.0.0.1:" + gamePort,
                    });
                case Cgi + "IOGameRegister":
                    Account player = Accounts.Find(uin);
                    string name = Encoding.UTF8.GetString(Convert.FromBase64String(query["nick"] ?? string.Empty));
                    if (player == null) return JsonSerializer.Serialize(new { result = 1, resultstr = "unknown uin" });
                    if (name.Length < 1 || name.Length > 14) return JsonSerializer.Serialize(new { result = 9, resultstr = "invalid nickname length" });
                    player.Nick = name;
                    player.Registered = true;
                    return JsonSerializer.Serialize(new { result = 0, resultstr = string.Empty });
                case Cgi + "FrontierGame_QueryPlayerProfile":
                    int rounds = 0, kills = 0, combo = 0, firsts = 0;
                    long best = 0;
                    foreach (Lockstep.BalanceInfo r in GameServer.Results(uin))
                    {
                        rounds++;
                        kills += r.nKilled;
                        combo = Math.Max(combo, r.nContinuousKilled);
                        firsts += r.nRank == 1 ? 1 : 0;
                        best = Math.Max(best, r.nScore);
                    }
                    Account known = Accounts.Find(uin);
                    return JsonSerializer.Serialize(new
                    {
                        ret = known != null ? 0 : 1, newuser_flag = known != null && known.Registered ? 0 : 1,
                        total_round = rounds, total_kill = kills, continue_kill = combo, rank1_num = firsts, score = best,
                    });
            }
            return null;
        }
    }
}

// Stand-in servers: what the three servers share on TCP, listening on 127.0.0.1 and reading whole messages.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Servers
{
    static class Tcp
    {
        /// <summary>Listens on 127.0.0.1:port (0 picks a free port), serves each client on its own thread; answers the port.</summary>
        public static int Listen(int port, System.Action<TcpClient> serve)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Spawn(() => { while (true) { TcpClient c = listener.AcceptTcpClient(); Spawn(() => serve(c)); } });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public static void Spawn(ThreadStart run) { new Thread(run) { IsBackground = true }.Start(); }

        /// <summary>Fills buffer from offset on; false when the stream ends first.</summary>
        public static bool ReadFully(Stream stream, byte[] buffer, int offset = 0)
        {
            for (int n; offset < buffer.Length; offset += n)
                if ((n = stream.Read(buffer, offset, buffer.Length - offset)) <= 0) return false;
            return true;
        }
    }
}

// Stand-in servers (loopback only): the HTTP answers the game asks for (HttpStandIn)
// and the stand-in game server for the Photon stand-in client (GameServer). Not the product.
using System;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int httpPort = Setting("HTTP_PORT", 8080);
            int gamePort = Setting("PHOTON_PORT", 5055);
            HttpStandIn.Start(httpPort);
            GameServer.Start(gamePort);
            Console.WriteLine("servers: http on 127.0.0.1:" + httpPort + ", game server on 127.0.0.1:" + gamePort);
            Thread.Sleep(Timeout.Infinite);
        }

        static int Setting(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }
    }
}

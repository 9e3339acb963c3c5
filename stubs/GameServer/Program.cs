// Stand-in of the game's servers: started on its own, port from the first argument or GAMESERVER_PORT (default 5080).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMESERVER_PORT");
            var server = new StandInServer();
            var url = server.Start(string.IsNullOrEmpty(port) ? 5080 : int.Parse(port));
            Console.WriteLine("Game servers' stand-in listening at " + url);
            Console.WriteLine("Point the game's hosts here with UNITY_WEB_HOST_MAP=" + server.HostMap("<api host>", "<old api host>"));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

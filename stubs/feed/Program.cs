// Command line of the feed stand-in (see FeedServer.cs): mono feed.exe <port> <folder>
using System;
using System.Threading;

namespace Feed
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono feed.exe <port> <folder>");
                return 2;
            }
            FeedServer.Start(port, args[1]);
            Console.WriteLine("feed: serving " + args[1] + " on http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

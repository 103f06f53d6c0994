// Stand-in for the weather services the programs fetch from (the *.example hosts and
// www.cpc.noaa.gov), which cannot be reached from here. A small HTTP server on 127.0.0.1 that
// answers each GET from a file under a folder: <folder>/<url-decoded path>, with "?" and the raw
// query appended when the request has one, e.g. GET /v3/metars?metarIds=KJFK&hoursStr=4 is
// answered from <folder>/v3/metars?metarIds=KJFK&hoursStr=4; an address that names a folder is
// answered from index.html in it. No file gives 404. It holds no answers of its own.
// Run as "mono feed.exe <port> <folder>", or in-process through FeedServer.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Feed
{
    public sealed class FeedServer
    {
        private readonly TcpListener listener;
        private readonly string folder;

        private FeedServer(int port, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static FeedServer Start(int port, string folder)
        {
            FeedServer server = new FeedServer(port, folder);
            server.listener.Start();
            new Thread(server.AcceptLoop) { IsBackground = true, Name = "feed" }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(delegate { Answer(client); });
            }
        }

        /// <summary>
        /// Reads the request line and headers, then sends the file (or 404) and closes the connection.
        /// </summary>
        private void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    if (requestLine.Length < 2 || requestLine[0] != "GET")
                    {
                        Send(stream, "405 Method Not Allowed", new byte[0]);
                        return;
                    }
                    Send(stream, FileFor(requestLine[1]));
                }
                catch (IOException)
                {
                }
            }
        }

        private string FileFor(string target)
        {
            int query = target.IndexOf('?');
            string path = Uri.UnescapeDataString(query < 0 ? target : target.Substring(0, query));
            string file = Path.Combine(folder, path.TrimStart('/') + (query < 0 ? string.Empty : target.Substring(query)));
            // A folder's own address (e.g. a listing that also has files under it) is answered from its index.html.
            return Directory.Exists(file) ? Path.Combine(file, "index.html") : file;
        }

        private static void Send(Stream stream, string file)
        {
            if (File.Exists(file))
            {
                Send(stream, "200 OK", File.ReadAllBytes(file));
            }
            else
            {
                Send(stream, "404 Not Found", new byte[0]);
            }
        }

        private static void Send(Stream stream, string status, byte[] body)
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}

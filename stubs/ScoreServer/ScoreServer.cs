/******
 * Stand-in for the game's online high-score server, which can't be had here. It listens on
 * 127.0.0.1 at the port given on its command line and answers the two requests the game makes,
 * also when they come as a proxy request with the absolute URL (http_proxy=http://127.0.0.1:PORT):
 *   .../set.php?n=NAME&s=POINTS&g=1  stores one score;
 *   .../get.php?g=1                   returns the best ten, highest first, "points name\n" each.
 * The scores live as long as the process.
 ******/

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ScoreServer
{
    public class Program
    {
        private static List<KeyValuePair<int, string>> m_scores = new List<KeyValuePair<int, string>>();

        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Score server stand-in listening on 127.0.0.1:{0}", args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread t = new Thread(Serve);
                t.IsBackground = true;
                t.Start(client);
            }
        }

        /// <summary>
        /// Answers requests on one connection until the client closes it or asks to.
        /// </summary>
        private static void Serve(object o)
        {
            using (TcpClient client = (TcpClient)o)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                bool keepAlive = true;
                while (keepAlive)
                {
                    string requestLine = reader.ReadLine();
                    if (string.IsNullOrEmpty(requestLine))
                        return;
                    string[] parts = requestLine.Split(' ');
                    keepAlive = parts.Length > 2 && parts[2] == "HTTP/1.1";
                    for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
                    {
                        string h = header.ToLowerInvariant();
                        if (h.StartsWith("connection:") || h.StartsWith("proxy-connection:"))
                            keepAlive = !h.EndsWith("close");
                    }

                    int status;
                    string body = Answer(new Uri(new Uri("http://127.0.0.1/"), parts.Length > 1 ? parts[1] : "/"), out status);
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {2}\r\nConnection: {3}\r\n\r\n",
                        status, status == 200 ? "OK" : status == 400 ? "Bad Request" : "Not Found", data.Length, keepAlive ? "keep-alive" : "close");
                    byte[] headData = Encoding.ASCII.GetBytes(head);
                    stream.Write(headData, 0, headData.Length);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
            }
        }

        private static string Answer(Uri url, out int status)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in url.Query.TrimStart('?').Split('&'))
            {
                string[] kv = pair.Split(new char[] { '=' }, 2);
                if (kv.Length == 2)
                    query[kv[0]] = WebUtility.UrlDecode(kv[1]);
            }

            status = 200;
            if (url.AbsolutePath.EndsWith("/set.php"))
            {
                string name;
                int points;
                if (!query.TryGetValue("n", out name) || !query.ContainsKey("s") || !int.TryParse(query["s"], out points))
                {
                    status = 400;
                    return "";
                }
                lock (m_scores)
                {
                    m_scores.Add(new KeyValuePair<int, string>(points, name));
                }
                return "";
            }
            if (url.AbsolutePath.EndsWith("/get.php"))
            {
                StringBuilder list = new StringBuilder();
                lock (m_scores)
                {
                    List<KeyValuePair<int, string>> best = new List<KeyValuePair<int, string>>(m_scores);
                    best.Sort((a, b) => b.Key.CompareTo(a.Key));
                    for (int i = 0; i < best.Count && i < 10; i++)
                        list.AppendFormat("{0} {1}\n", best[i].Key, best[i].Value);
                }
                return list.ToString();
            }
            status = 404;
            return "";
        }
    }
}

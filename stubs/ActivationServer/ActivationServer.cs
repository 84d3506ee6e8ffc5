// Stand-in for the activation server (activation.example/scripts/android/*.php). A small HTTP
// server on this machine's loopback that answers check.php, activate.php and upgradeToHigherOrder.php
// in the JSON the licence code parses. It holds no keys and no activations, so it refuses every
// request. The code reaches it through the standard proxy setting: http_proxy=http://127.0.0.1:<port>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ActivationServerStub
{
    public static class ActivationServer
    {
        static TcpListener s_Listener;

        /// <summary>Every request line received, in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        /// <summary>Starts the server once and returns its port (0 picks a free one).</summary>
        public static int Start(int port = 0)
        {
            if (s_Listener == null)
            {
                s_Listener = new TcpListener(IPAddress.Loopback, port);
                s_Listener.Start();
                new Thread(Serve) { IsBackground = true, Name = "activation-server" }.Start();
            }
            return ((IPEndPoint)s_Listener.LocalEndpoint).Port;
        }

        static void Serve()
        {
            while (true)
            {
                TcpClient client = s_Listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        static void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                lock (Requests) Requests.Add(requestLine);

                string[] parts = requestLine.Split(' ');
                string target = parts.Length > 1 ? parts[1] : "/";
                Uri uri = new Uri(target.StartsWith("/") ? "http://activation.example" + target : target);
                int status;
                string body = Answer(uri.AbsolutePath, Query(uri.Query), out status);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: application/json\r\nContent-Length: "
                              + bytes.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        static Dictionary<string, string> Query(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                values[WebUtility.UrlDecode(key)] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return values;
        }

        /// <summary>The server's answer: a request missing what its script needs is an error; any other is refused.</summary>
        static string Answer(string path, Dictionary<string, string> query, out int status)
        {
            status = 200;
            string[] needed;
            string refusal;
            switch (path)
            {
                case "/scripts/android/activate.php":
                    needed = new[] { "key", "auth", "type", "package" };
                    refusal = "KEY_NOT_FOUND";
                    break;
                case "/scripts/android/check.php":
                case "/scripts/android/upgradeToHigherOrder.php":
                    needed = new[] { "ID", "auth", "type", "package", "verif", "r" };
                    refusal = "NOT_ACTIVATED";
                    break;
                default:
                    status = 404;
                    return "{\"error\":true,\"activated\":false,\"id\":0,\"metadata\":\"NOT_FOUND\"}";
            }
            foreach (string name in needed)
                if (!query.ContainsKey(name))
                    return "{\"error\":true,\"activated\":false,\"id\":0,\"metadata\":\"MISSING_" + name.ToUpperInvariant() + "\"}";
            return "{\"error\":false,\"activated\":false,\"id\":0,\"metadata\":\"" + refusal + "\"}";
        }
    }
}

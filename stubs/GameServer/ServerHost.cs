// Stand-in for the game's HTTP server (*.php endpoints): the listener on 127.0.0.1 and the program. Not the real server.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    public static class ServerHost
    {
        public static string DataFile;   // --data FILE: state is read from it at start and written after each POST
        static readonly object Gate = new object();
        static State state;
        static HttpListener listener;
        static Thread loop;
        static int port;

        public static int Start(int port = 0)
        {
            lock (Gate)
            {
                if (listener != null) return ServerHost.port;
                state ??= State.Load(DataFile);
                if (port == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                ServerHost.port = port;
                var l = listener;
                loop = new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServer" };
                loop.Start();
                return port;
            }
        }

        public static void Stop()
        {
            HttpListener l;
            lock (Gate)
            {
                l = listener;
                listener = null;
            }
            if (l == null) return;
            l.Close();
            loop?.Join(2000);
        }

        public static void ResetState()
        {
            lock (Gate)
            {
                state = new State();
                state.Save(DataFile);
            }
        }

        static void Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
            }
        }

        static void Answer(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string name = req.Url.Segments[^1];
            string text;
            int status = 200;
            if (req.Url.AbsolutePath == "/")
                text = "ok";
            else
            {
                NameValueCollection form = ReadForm(req);
                lock (Gate)
                {
                    state ??= new State();
                    text = Endpoints.Handle(state, name, form, DateTime.UtcNow);
                    if (text != null && req.HttpMethod == "POST") state.Save(DataFile);
                }
                if (text == null)
                {
                    status = 404;
                    text = "not found";
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        // Query string plus the body, urlencoded or multipart/form-data (text fields only).
        static NameValueCollection ReadForm(HttpListenerRequest req)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(req.Url.Query);
            if (!req.HasEntityBody) return form;
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            string type = req.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
            {
                string boundary = "--" + type.Substring(b + 9).Trim('"', ' ');
                foreach (string part in body.Split(boundary))
                {
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    int n = part.IndexOf("name=\"", StringComparison.Ordinal);
                    if (split < 0 || n < 0 || n > split) continue;
                    string key = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    string value = part.Substring(split + 4);
                    form[key] = value.EndsWith("\r\n") ? value[..^2] : value;
                }
            }
            else
                form.Add(HttpUtility.ParseQueryString(body));
            return form;
        }
    }

    public static class Program
    {
        // dotnet run --project stubs/GameServer -- [PORT] [--data FILE]
        // Runs until killed (Ctrl+C); it never reads stdin, so a redirected stdin that closes does not stop it.
        public static void Main(string[] args)
        {
            int port = 5080;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) ServerHost.DataFile = args[++i];
                else if (int.TryParse(args[i], out int p)) port = p;
            }
            port = ServerHost.Start(port);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/" + (ServerHost.DataFile != null ? " (data: " + ServerHost.DataFile + ")" : ""));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
